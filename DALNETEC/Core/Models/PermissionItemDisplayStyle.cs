/*
 * Display kinds for a permission item; byte values 0 to 3 follow declaration order.
 */
using System;

namespace DALNETEC.Core.Models
{
    [Serializable]
    public enum PermissionItemDisplayStyle : byte
    {
        CheckBox,

        TextBox,

        DropDownList,

        TreeView
    }
}
