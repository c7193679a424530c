/*
 * Implements IPermissionItemProvider as a thin forwarding layer: each method looks up the
 * registered IPermissionItemProvider through DataProviderManager and passes its arguments straight
 * to the same-named method. Every call runs inside ModuleUtils.TryFunc with the shared class
 * logger, and TryFunc's return value is what the caller receives. The module class below ties this
 * service type to the provider interface, so the framework can expose it under a service name.
 */
using System;
using System.Collections.Generic;
using DALNETEC.Core;
using DALNETEC.Core.Data;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.Models;
using Logger = DALNETEC.Core.LogManager.Logger;
using Module = KudySharp.Frameworks.ModuleFramework.ModuleAttribute;

namespace DALNETEC.Core.Modules
{
    /// <summary>
    /// Holds no per-instance state, and the provider is resolved again on every call instead of
    /// being cached.
    /// </summary>
    public sealed class PermissionItemProviderService : IPermissionItemProvider
    {
        /// <summary>
        /// Static, so one logger is shared by all instances and handed to every TryFunc call.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public bool Add(Guid permissionGroupId, string code, string displayName, PermissionItemDisplayStyle displayStyle, string jsonDataUrl, string jsonDataConst)
        {
            // The lambda delays both the provider lookup and the call until TryFunc invokes it, so
            // the lookup also runs under TryFunc's handling.
            return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<IPermissionItemProvider>().Add(permissionGroupId, code, displayName, displayStyle, jsonDataUrl, jsonDataConst));
        }

        public bool EditById(Guid id, Guid permissionGroupId, string code, string displayName, PermissionItemDisplayStyle displayStyle, string jsonDataUrl, string jsonDataConst)
        {
            return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<IPermissionItemProvider>().EditById(id, permissionGroupId, code, displayName, displayStyle, jsonDataUrl, jsonDataConst));
        }

        public bool DeleteByIds(Guid[] ids)
        {
            return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<IPermissionItemProvider>().DeleteByIds(ids));
        }

        public bool SetOrderByIds(Guid[] ids)
        {
            // The ids array is forwarded as given, and any meaning of its element order is left to
            // the provider.
            return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<IPermissionItemProvider>().SetOrderByIds(ids));
        }

        public PermissionItemModel GetById(Guid id)
        {
            return ModuleUtils.TryFunc<PermissionItemModel>(logger, () => DataProviderManager.Get<IPermissionItemProvider>().GetById(id));
        }

        public PermissionItemModel GetBySystemIdAndCode(Guid systemId, string code)
        {
            return ModuleUtils.TryFunc<PermissionItemModel>(logger, () => DataProviderManager.Get<IPermissionItemProvider>().GetBySystemIdAndCode(systemId, code));
        }

        public List<Guid> GetSystemIdsByIds(Guid[] ids)
        {
            return ModuleUtils.TryFunc<List<Guid>>(logger, () => DataProviderManager.Get<IPermissionItemProvider>().GetSystemIdsByIds(ids));
        }

        public List<PermissionItemModel> GetAllBySystemId(Guid systemId)
        {
            return ModuleUtils.TryFunc<List<PermissionItemModel>>(logger, () => DataProviderManager.Get<IPermissionItemProvider>().GetAllBySystemId(systemId));
        }

        public List<PermissionItemModel> GetAllByPermissionGroupId(Guid permissionGroupId)
        {
            return ModuleUtils.TryFunc<List<PermissionItemModel>>(logger, () => DataProviderManager.Get<IPermissionItemProvider>().GetAllByPermissionGroupId(permissionGroupId));
        }
    }

    /// <summary>
    /// Registers PermissionItemProviderService under this service name, and the base class is
    /// parameterised by the module type itself, the provider interface and the service type.
    /// </summary>
    [Module(ServiceName = "PermissionItemProviderService", ServiceDescription = "")]
    public class PermissionItemProviderModule : ProviderModuleBase<
        PermissionItemProviderModule,
        IPermissionItemProvider,
        PermissionItemProviderService>
    {
        /// <summary>
        /// Returns a fixed token string for this module through the Token override.
        /// </summary>
        public override string Token { get { return "<MODULE_TOKEN>"; } }
    }
}
