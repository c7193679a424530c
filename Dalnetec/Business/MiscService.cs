/*
 * Pairs each permission group of a system with its items. All groups and all items for the system
 * are loaded once; then, for each group, the items whose PermissionGroupId matches are copied over
 * in the order the item list returns them. Groups without items still appear with an empty list,
 * and items that point at no listed group are left out.
 */
using System;
using System.Collections.Generic;
using Dalnetec.Model;


namespace Dalnetec.Business
{
    // 杂项方法
    public static class MiscService
    {
        public static List<PermissionGroupItemsModel> GetPermissionGroupItemsBySystemId(Guid systemId)
        {
            List<PermissionGroupItemsModel> groupItemsList = new List<PermissionGroupItemsModel>();
            List<PermissionGroupModel> groupList = PermissionGroupService.GetAllBySystemId(systemId);
            List<PermissionItemModel> itemList = PermissionItemService.GetAllBySystemId(systemId);
            foreach (PermissionGroupModel group in groupList) {
                PermissionGroupItemsModel groupItems = new PermissionGroupItemsModel() {
                    Group = group
                };
                foreach (PermissionItemModel item in itemList) {
                    if (item.PermissionGroupId == group.Id) {
                        // Relies on PermissionGroupItemsModel creating its Items list, since
                        // nothing here initializes it.
                        groupItems.Items.Add(item);
                    }
                }
                groupItemsList.Add(groupItems);
            }
            return groupItemsList;
        }
    }
}
