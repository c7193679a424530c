/*
 * Defines four display styles for a permission item, each stored as one byte, and a text, value
 * and selected triple for drop-down options.
 */
using System;

namespace Dalnetec.Model
{
    [Serializable]
    public enum PermissionItemDisplayStyle : byte
    {
        /// <summary>
        /// CheckBox is zero, so default(PermissionItemDisplayStyle) is CheckBox.
        /// </summary>
        CheckBox = 0,
        TextBox = 1,
        DropDownList = 2,
        TreeView = 3,
    }

    [Serializable]
    public class PermissionDropDownListOption
    {
        public string text { get; set; }
        public string value { get; set; }
        public bool selected { get; set; }

        // Methods
        public PermissionDropDownListOption()
            : this(string.Empty, string.Empty, false)
        { }
        /// <summary>
        /// Both shorter overloads chain into the three-argument constructor; the parameterless one
        /// gives empty strings and false.
        /// </summary>
        public PermissionDropDownListOption(string text, string value)
            : this(text, value, false)
        { }
        public PermissionDropDownListOption(string text, string value, bool selected)
        {
            this.text = text;
            this.value = value;
            this.selected = selected;
        }
    }
}
