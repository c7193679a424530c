/*
 * Implements the server-tree operations of IServerProvider by forwarding each call, with its
 * arguments unchanged, to the IServerProvider that DataProviderManager returns at the moment of
 * the call. Every forward runs inside ModuleUtils.TryFunc with the class's one static logger,
 * which is the only state the service holds. ServerProviderModule joins this service to
 * IServerProvider through ProviderModuleBase and registers it under a service name.
 */
using System;
using System.Collections.Generic;

using DALNETEC.Core.Data;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.Models;

using KudySharp.Frameworks.ModuleFramework;

namespace DALNETEC.Core.Modules
{
    /// <summary>
    /// Adds no logic of its own: results come straight from the provider returned by
    /// DataProviderManager, so behaviour on empty id arrays or unknown ids is whatever that
    /// provider and TryFunc produce.
    /// </summary>
    public sealed class ServerProviderService : IServerProvider
    {
        /// <summary>
        /// Static, so every instance passes the same logger to TryFunc.
        /// </summary>
        private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The provider is looked up again on each call rather than cached, so a provider swapped
        /// in DataProviderManager is picked up by the next call.
        /// </summary>
        public Boolean Add(Guid parentId, String name, Boolean isGroup)
        {
            return ModuleUtils.TryFunc<Boolean>(logger, () =>
            {
                return DataProviderManager.Get<IServerProvider>().Add(parentId, name, isGroup);
            });
        }

        public Boolean EditById(Guid id, String name)
        {
            return ModuleUtils.TryFunc<Boolean>(logger, () =>
            {
                return DataProviderManager.Get<IServerProvider>().EditById(id, name);
            });
        }

        public Boolean DeleteByIds(Guid[] ids)
        {
            return ModuleUtils.TryFunc<Boolean>(logger, () =>
            {
                return DataProviderManager.Get<IServerProvider>().DeleteByIds(ids);
            });
        }

        /// <summary>
        /// Passes the ids array through unchanged, so the caller's element order is what reaches
        /// the provider.
        /// </summary>
        public Boolean SetOrderByIds(Guid[] ids)
        {
            return ModuleUtils.TryFunc<Boolean>(logger, () =>
            {
                return DataProviderManager.Get<IServerProvider>().SetOrderByIds(ids);
            });
        }

        public ServerModel GetById(Guid id)
        {
            return ModuleUtils.TryFunc<ServerModel>(logger, () =>
            {
                return DataProviderManager.Get<IServerProvider>().GetById(id);
            });
        }

        public List<ServerModel> GetByIds(Guid[] ids)
        {
            return ModuleUtils.TryFunc<List<ServerModel>>(logger, () =>
            {
                return DataProviderManager.Get<IServerProvider>().GetByIds(ids);
            });
        }

        public List<ServerModel> GetWholeTreeByIds(Guid[] ids)
        {
            return ModuleUtils.TryFunc<List<ServerModel>>(logger, () =>
            {
                return DataProviderManager.Get<IServerProvider>().GetWholeTreeByIds(ids);
            });
        }
        
        public List<ServerModel> GetAllGroupsByParentId(Guid parentId)
        {
            return ModuleUtils.TryFunc<List<ServerModel>>(logger, () =>
            {
                return DataProviderManager.Get<IServerProvider>().GetAllGroupsByParentId(parentId);
            });
        }

        public List<ServerModel> GetAllGroupsAndServersByParentId(Guid parentId)
        {
            return ModuleUtils.TryFunc<List<ServerModel>>(logger, () =>
            {
                return DataProviderManager.Get<IServerProvider>().GetAllGroupsAndServersByParentId(parentId);
            });
        }

        public List<ServerModel> GetDirectGroupsAndServersByParentId(Guid parentId)
        {
            return ModuleUtils.TryFunc<List<ServerModel>>(logger, () =>
            {
                return DataProviderManager.Get<IServerProvider>().GetDirectGroupsAndServersByParentId(parentId);
            });
        }
    }

    /// <summary>
    /// The attribute supplies the service name, and the generic arguments pair the module with its
    /// interface and implementation.
    /// </summary>
    [Module(ServiceName = "ServerProviderService", ServiceDescription = "")]
    public class ServerProviderModule : ProviderModuleBase<ServerProviderModule, IServerProvider, ServerProviderService>
    {
        /// <summary>
        /// The same fixed string is returned on every call.
        /// </summary>
        public override string Token
        {
            get { return "a02d101a9e89065bad1a285f06ae02b63d411f82646664657132"; }
        }
    }
}
