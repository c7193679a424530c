/*
 * Exposes permission item operations (adding, editing, deleting, ordering, and looking items up by
 * id, system or permission group) as a service over whatever IPermissionItemProvider the data
 * provider manager returns. Each method passes its arguments through unchanged and wraps the call
 * in ZenvivoUtils.TryFunc with the class's shared logger. How a failure is handled is left to that
 * helper. The service keeps no state besides the logger.
 */
namespace Dalnetec.Zenvivo
{
    using System;
    using System.Collections.Generic;
    using Dalnetec.Data;
    using Dalnetec.IDataProvider;
    using Dalnetec.Model;
    using Dalnetec.Utility;

    public sealed class PermissionItemProviderService : IPermissionItemProvider
    {
        /// <summary>
        /// One logger for the whole class, shared by every call and passed to each TryFunc wrapper.
        /// </summary>
        private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();

        public bool Add(Guid permissionGroupId, string code, string displayName, PermissionItemDisplayStyle displayStyle, string jsonDataUrl, string jsonDataConst)
        {
            // The provider is looked up again on every call rather than cached here, so each call
            // uses whatever the manager returns at that moment.
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IPermissionItemProvider>().Add(permissionGroupId, code, displayName, displayStyle, jsonDataUrl, jsonDataConst));
        }

        public bool EditById(Guid id, Guid permissionGroupId, string code, string displayName, PermissionItemDisplayStyle displayStyle, string jsonDataUrl, string jsonDataConst)
        {
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IPermissionItemProvider>().EditById(id, permissionGroupId, code, displayName, displayStyle, jsonDataUrl, jsonDataConst));
        }

        public bool DeleteByIds(Guid[] ids)
        {
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IPermissionItemProvider>().DeleteByIds(ids));
        }

        public bool SetOrderByIds(Guid[] ids)
        {
            // The array is handed on as given, and the underlying provider decides what the order
            // of the ids means.
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IPermissionItemProvider>().SetOrderByIds(ids));
        }

        public PermissionItemModel GetById(Guid id)
        {
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IPermissionItemProvider>().GetById(id));
        }

        public PermissionItemModel GetBySystemIdAndCode(Guid systemId, string code)
        {
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IPermissionItemProvider>().GetBySystemIdAndCode(systemId, code));
        }

        /// <summary>
        /// Arguments reach the provider with no checks here, including null or empty arrays.
        /// </summary>
        public IList<Guid> GetSystemIdsByIds(Guid[] ids)
        {
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IPermissionItemProvider>().GetSystemIdsByIds(ids));
        }

        public IList<PermissionItemModel> GetAllBySystemId(Guid systemId)
        {
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IPermissionItemProvider>().GetAllBySystemId(systemId));
        }

        public IList<PermissionItemModel> GetAllByPermissionGroupId(Guid permissionGroupId)
        {
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IPermissionItemProvider>().GetAllByPermissionGroupId(permissionGroupId));
        }
    }
}
