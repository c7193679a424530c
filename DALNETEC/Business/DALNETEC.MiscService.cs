/*
 * Builds, for one system, a list that pairs each permission group with the permission items whose
 * PermissionGroupId equals the group's Id. All groups and all items are fetched once and matched
 * in memory, so the result follows the order in which groups are returned. Items matching no
 * returned group are dropped.
 */
using System;
using System.Collections.Generic;
using System.Web;
using KudySharp;
using KudySharp.Utility;
using DALNETEC.Core;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.Models;
using DALNETEC.Core.Modules;

namespace DALNETEC.Business
{
    public static class MiscService
    {
        public static List<PermissionGroupItemsModel> GetPermissionGroupItemsBySystemId(Guid systemId)
        {
            var result = new List<PermissionGroupItemsModel>();
            List<PermissionGroupModel> groups = PermissionGroupService.GetAllBySystemId(systemId);
            List<PermissionItemModel> items = PermissionItemService.GetAllBySystemId(systemId);
            foreach (var group in groups)
            {
                var groupItems = new PermissionGroupItemsModel { Group = group };
                // This is a full scan of the items for every group, so the cost is groups times
                // items. A group with no matching item is still added.
                foreach (var item in items)
                {
                    if (item.PermissionGroupId == group.Id)
                    {
                        groupItems.Items.Add(item);
                    }
                }
                result.Add(groupItems);
            }
            return result;
        }
    }
}
