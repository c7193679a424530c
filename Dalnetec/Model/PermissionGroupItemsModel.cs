/*
 * Pairs a PermissionGroupModel with a PermissionItemModel list. Only Items is initialized, as an
 * empty list, while Group starts null, and the type has [Serializable] but no [DataContract].
 */
using System;
using System.Collections.Generic;

namespace Dalnetec.Model
{
    /// <summary>
    /// 权限组及其权限项（仅用于网站）
    /// </summary>
    [Serializable]
    public class PermissionGroupItemsModel
    {
        public PermissionGroupModel Group { get; set; }
        public List<PermissionItemModel> Items { get; set; }

        public PermissionGroupItemsModel()
        {
            this.Items = new List<PermissionItemModel>();
        }
    }
}
