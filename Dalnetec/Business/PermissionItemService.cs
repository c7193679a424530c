/*
 * Forwards permission-item operations to an IPermissionItemProvider through
 * ServiceContext.Current.CreateChannel. Its type arguments name the provider module, the contract
 * and the result type. The lambda receives the proxy, and its return value becomes the method's
 * result. No method keeps state between calls, and each call goes through one CreateChannel
 * invocation. Sequence results are turned into lists inside the lambda, so each list is complete
 * before CreateChannel returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Dalnetec.Zenvivo;
using Dalnetec.Model;
using Dalnetec.IDataProvider;
using Dalnetec.SingleSignOn;


namespace Dalnetec.Business
{
    public static class PermissionItemService
    {
        #region 服务端功能微调

        /// <summary>
        /// Only forwards the values; the boolean result comes from the provider, and nothing is
        /// checked here.
        /// </summary>
        public static bool Add(Guid permissionGroupId, string code, string displayName, PermissionItemDisplayStyle displayStyle, string jsonDataUrl, string jsonDataConst)
        {
            return ServiceContext.Current.CreateChannel<PermissionItemProviderModule, IPermissionItemProvider, bool>(proxy => {
                return proxy.Add(permissionGroupId, code, displayName, displayStyle, jsonDataUrl, jsonDataConst);
            });
        }

        /// <summary>
        /// Takes the same fields as Add plus the id of the item to change; permissionGroupId is
        /// sent on every edit as well.
        /// </summary>
        public static bool EditById(Guid id, Guid permissionGroupId, string code, string displayName, PermissionItemDisplayStyle displayStyle, string jsonDataUrl, string jsonDataConst)
        {
            return ServiceContext.Current.CreateChannel<PermissionItemProviderModule, IPermissionItemProvider, bool>(proxy => {
                return proxy.EditById(id, permissionGroupId, code, displayName, displayStyle, jsonDataUrl, jsonDataConst);
            });
        }

        public static bool DeleteByIds(Guid[] ids)
        {
            return ServiceContext.Current.CreateChannel<PermissionItemProviderModule, IPermissionItemProvider, bool>(proxy => {
                return proxy.DeleteByIds(ids);
            });
        }

        /// <summary>
        /// The ids are passed on in the caller's order without change, so that order is what the
        /// provider receives.
        /// </summary>
        public static bool SetOrderByIds(Guid[] ids)
        {
            return ServiceContext.Current.CreateChannel<PermissionItemProviderModule, IPermissionItemProvider, bool>(proxy => {
                return proxy.SetOrderByIds(ids);
            });
        }

        public static PermissionItemModel GetById(Guid id)
        {
            return ServiceContext.Current.CreateChannel<PermissionItemProviderModule, IPermissionItemProvider, PermissionItemModel>(proxy => {
                return proxy.GetById(id);
            });
        }

        public static PermissionItemModel GetBySystemIdAndCode(Guid systemId, string code)
        {
            return ServiceContext.Current.CreateChannel<PermissionItemProviderModule, IPermissionItemProvider, PermissionItemModel>(proxy => {
                return proxy.GetBySystemIdAndCode(systemId, code);
            });
        }

        public static List<Guid> GetSystemIdsByIds(Guid[] ids)
        {
            // A null or empty array returns an empty list at once, without calling CreateChannel,
            // so this case gives callers a list rather than null.
            if (ids == null || ids.Length == 0) return new List<Guid>();
            return ServiceContext.Current.CreateChannel<PermissionItemProviderModule, IPermissionItemProvider, List<Guid>>(proxy => {
                return proxy.GetSystemIdsByIds(ids).ToList();
            });
        }

        public static List<PermissionItemModel> GetAllBySystemId(Guid systemId)
        {
            return ServiceContext.Current.CreateChannel<PermissionItemProviderModule, IPermissionItemProvider, List<PermissionItemModel>>(proxy => {
                return proxy.GetAllBySystemId(systemId).ToList();
            });
        }

        /// <summary>
        /// 得到某个权限项分组的所有权限项
        /// </summary>
        public static List<PermissionItemModel> GetAllByPermissionGroupId(Guid permissionGroupId)
        {
            return ServiceContext.Current.CreateChannel<PermissionItemProviderModule, IPermissionItemProvider, List<PermissionItemModel>>(proxy => proxy.GetAllByPermissionGroupId(permissionGroupId).ToList());
        }

        #endregion
    }
}
