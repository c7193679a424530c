/*
 * Exposes role operations as a module service: adding, editing, setting permission JSON, deleting,
 * reordering, and lookups by id, system and user. Each RoleProviderService method gets the
 * registered IRoleProvider from DataProviderManager and runs the call through ModuleUtils.TryFunc
 * with the shared class logger. RoleProviderModule connects this service to the module framework
 * through its generic base, which names RoleProviderService as the implementation.
 */
using System;
using System.Collections.Generic;
using KudySharp.Frameworks.ModuleFramework;
using DALNETEC.Core.Data;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.LogManager;
using DALNETEC.Core.Models;

namespace DALNETEC.Core.Modules
{
    [Module(ServiceName = "RoleProviderService", ServiceDescription = "")]
    public class RoleProviderModule : ProviderModuleBase<RoleProviderModule, IRoleProvider, RoleProviderService>
    {
        public override string Token { get { return "YOUR_MODULE_TOKEN"; } }
    }

    /// <summary>
    /// Implements IRoleProvider itself and forwards each call to whichever IRoleProvider
    /// DataProviderManager returns.
    /// </summary>
    public sealed class RoleProviderService : IRoleProvider
    {
        /// <summary>
        /// Static, so one logger is shared by every instance and every call, and each TryFunc
        /// wrapper is given the same one.
        /// </summary>
        static Logger logger = LogManager.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The provider is looked up inside the lambda, so the lookup runs within TryFunc on every
        /// call rather than once when the service is built.
        /// </summary>
        public bool Add(Guid systemId, string name, string description) { return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<IRoleProvider>().Add(systemId, name, description)); }

        public bool EditById(Guid id, string name, string description) { return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<IRoleProvider>().EditById(id, name, description)); }

        public bool SetPermissionJsonDataById(Guid id, string permissionJsonData) { return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<IRoleProvider>().SetPermissionJsonDataById(id, permissionJsonData)); }

        public bool DeleteByIds(Guid[] ids) { return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<IRoleProvider>().DeleteByIds(ids)); }

        public bool SetOrderByIds(Guid[] ids) { return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<IRoleProvider>().SetOrderByIds(ids)); }

        public RoleModel GetById(Guid id) { return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<IRoleProvider>().GetById(id)); }

        public List<Guid> GetSystemIdsByIds(Guid[] ids) { return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<IRoleProvider>().GetSystemIdsByIds(ids)); }

        public List<RoleModel> GetAllBySystemId(Guid systemId) { return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<IRoleProvider>().GetAllBySystemId(systemId)); }

        public List<RoleModel> GetAllBySystemIdAndUserId(Guid systemId, Guid userId) { return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<IRoleProvider>().GetAllBySystemIdAndUserId(systemId, userId)); }
    }
}
