/*
 * Serves system records (add, edit, delete, reorder, fetch) by forwarding each ISystemProvider
 * call to the provider resolved from DataProviderManager at call time. Every forward runs inside
 * ModuleUtils.TryFunc with the shared logger. A module class binds this service to ISystemProvider
 * for the module framework.
 */
using System;
using KudySharp.Frameworks.ModuleFramework;
using DALNETEC.Core.Data;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.Enums;
using DALNETEC.Core.Models;
using System.Collections.Generic;
using DALNETEC.Core;

#region Module Init

namespace DALNETEC.Core.Modules
{
    #region Service
    public sealed class SystemProviderService : ISystemProvider
    {
        #region Private Variables & Constructor

        /// <summary>
        /// Static, so every instance logs through one logger.
        /// </summary>
        private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();
        public SystemProviderService()
        {
        }

        #endregion

        #region Service Member


        public bool Add(string name, string description)
        {
            // The provider is resolved inside the lambda on every call and is never cached in a
            // field.
            return ModuleUtils.TryFunc(logger, () =>
            {
                return DataProviderManager.Get<ISystemProvider>().Add(name, description);
            });
        }

        public bool EditById(Guid id, string name, string description)
        {
            return ModuleUtils.TryFunc(logger, () =>
            {
                return DataProviderManager.Get<ISystemProvider>().EditById(id, name, description);
            });
        }

        public bool DeleteByIds(Guid[] ids)
        {
            return ModuleUtils.TryFunc(logger, () =>
            {
                return DataProviderManager.Get<ISystemProvider>().DeleteByIds(ids);
            });
        }

        /// <summary>
        /// The ids array passes through unchanged, and the resolved provider decides how its order
        /// is stored.
        /// </summary>
        public bool SetOrderByIds(Guid[] ids)
        {
            return ModuleUtils.TryFunc(logger, () =>
            {
                return DataProviderManager.Get<ISystemProvider>().SetOrderByIds(ids);
            });
        }

        public SystemModel GetById(Guid id)
        {
            return ModuleUtils.TryFunc(logger, () =>
            {
                return DataProviderManager.Get<ISystemProvider>().GetById(id);
            });
        }

        public List<SystemModel> GetAll()
        {
            return ModuleUtils.TryFunc(logger, () =>
            {
                return DataProviderManager.Get<ISystemProvider>().GetAll();
            });
        }

        #endregion
    }

    #endregion
    #region Module

    /// <summary>
    /// The generic arguments pair the module with the ISystemProvider interface and with this
    /// service as its implementation.
    /// </summary>
    [Module(ServiceName = "SystemProviderService", ServiceDescription = "")]
    public class SystemProviderModule : ProviderModuleBase<SystemProviderModule, ISystemProvider, SystemProviderService>
    {
        /// <summary>
        /// Fixed token the module exposes through its Token override.
        /// </summary>
        public override string Token => "33b1038e9cf6b4e4bb959b7d79f998c6dc56db21647732";
    }

    #endregion
}

#endregion
