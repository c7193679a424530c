/*
 * Forwards permission-item operations to IPermissionItemProvider via
 * ServiceContext.Current.CreateChannel; each method opens one channel and returns the provider's
 * result unchanged. Items sit under a permission group: Add and EditById take a permissionGroupId.
 * The read methods fetch items by item id, by system plus code, by system, or by group.
 * GetSystemIdsByIds is the only method with local logic, and it returns an empty list for empty
 * input without calling the provider.
 */
using System;
using System.Collections.Generic;

using DALNETEC.Core;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.Models;
using DALNETEC.Core.Modules;
using KudySharp.Utility;

namespace DALNETEC.Business
{
    public static class PermissionItemService
    {
        /// <summary>
        /// 添加
        /// </summary>
        public static bool Add(Guid permissionGroupId, string code, string displayName, PermissionItemDisplayStyle displayStyle, string jsonDataUrl, string jsonDataConst)
        {
            // displayStyle, jsonDataUrl and jsonDataConst are passed through without any check, so
            // this method neither requires nor clears either JSON string.
            return ServiceContext.Current.CreateChannel<PermissionItemProviderModule, IPermissionItemProvider, bool>(client =>
                client.Add(permissionGroupId, code, displayName, displayStyle, jsonDataUrl, jsonDataConst));
        }

        /// <summary>
        /// 根据Id编辑
        /// <see cref="PermissionItemModel.UpdateTimeStamp"/>
        /// </summary>
        public static bool EditById(Guid id, Guid permissionGroupId, string code, string displayName, PermissionItemDisplayStyle displayStyle, string jsonDataUrl, string jsonDataConst)
        {
            // permissionGroupId is sent along with the other fields, so every edit supplies the
            // group the item belongs to rather than leaving it implied.
            return ServiceContext.Current.CreateChannel<PermissionItemProviderModule, IPermissionItemProvider, bool>(client =>
                client.EditById(id, permissionGroupId, code, displayName, displayStyle, jsonDataUrl, jsonDataConst));
        }

        /// <summary>
        /// 根据Ids删除
        /// </summary>
        public static bool DeleteByIds(Guid[] ids)
        {
            // A null or empty array is forwarded to the provider without the guard that
            // GetSystemIdsByIds applies.
            return ServiceContext.Current.CreateChannel<PermissionItemProviderModule, IPermissionItemProvider, bool>(client =>
                client.DeleteByIds(ids));
        }

        /// <summary>
        /// 根据Ids批量设置Order
        /// </summary>
        public static bool SetOrderByIds(Guid[] ids)
        {
            // Only ids travel to the provider, so their position in the array is the only ordering
            // information it gets.
            return ServiceContext.Current.CreateChannel<PermissionItemProviderModule, IPermissionItemProvider, bool>(client =>
                client.SetOrderByIds(ids));
        }

        /// <summary>
        /// 根据Id获取
        /// </summary>
        public static PermissionItemModel GetById(Guid id)
        {
            return ServiceContext.Current.CreateChannel<PermissionItemProviderModule, IPermissionItemProvider, PermissionItemModel>(client =>
                client.GetById(id));
        }

        /// <summary>
        /// 根据SystemId和Code获取
        /// </summary>
        public static PermissionItemModel GetBySystemIdAndCode(Guid systemId, string code)
        {
            // Both systemId and code go to the provider, so a code is looked up in the scope of
            // one system; a null code is passed through.
            return ServiceContext.Current.CreateChannel<PermissionItemProviderModule, IPermissionItemProvider, PermissionItemModel>(client =>
                client.GetBySystemIdAndCode(systemId, code));
        }

        /// <summary>
        /// 根据Ids获取PermissionItem的SystemId
        /// 如果Ids为空列表，则直接返回空列表，不访问服务
        /// </summary>
        public static List<Guid> GetSystemIdsByIds(Guid[] ids)
        {
            // Because of this guard, an empty batch costs no channel and yields a new, modifiable
            // empty list rather than whatever the provider would return.
            if (ids == null || ids.Length == 0)
            {
                return new List<Guid>();
            }
            else
            {
                return ServiceContext.Current.CreateChannel<PermissionItemProviderModule, IPermissionItemProvider, List<Guid>>(client =>
                    client.GetSystemIdsByIds(ids));
            }
        }

        /// <summary>
        /// 根据SystemId获取所有权限项
        /// <see cref="PermissionGroupModel.Order"/>
        /// <see cref="PermissionItemModel.Order"/>
        /// </summary>
        public static List<PermissionItemModel> GetAllBySystemId(Guid systemId)
        {
            // The summary points at both group Order and item Order, but this method does no
            // sorting itself, so the list keeps the provider's order.
            return ServiceContext.Current.CreateChannel<PermissionItemProviderModule, IPermissionItemProvider, List<PermissionItemModel>>(client =>
                client.GetAllBySystemId(systemId));
        }

        /// <summary>
        /// 根据PermissionGroupId获取该组的所有权限项
        /// <see cref="PermissionItemModel.Order"/>
        /// </summary>
        public static List<PermissionItemModel> GetAllByPermissionGroupId(Guid permissionGroupId)
        {
            // This is narrower than GetAllBySystemId, because only the items of one group are
            // requested.
            return ServiceContext.Current.CreateChannel<PermissionItemProviderModule, IPermissionItemProvider, List<PermissionItemModel>>(client =>
                client.GetAllByPermissionGroupId(permissionGroupId));
        }
    }
}
