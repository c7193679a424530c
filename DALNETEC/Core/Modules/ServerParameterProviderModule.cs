/*
 * Registers a module whose service handles server parameter operations by forwarding each call to
 * the IServerParameterProvider that DataProviderManager returns at call time. Every method wraps
 * its single delegated call in ModuleUtils.TryFunc with one static logger shared by all instances,
 * and returns whatever that wrapper returns.
 */
using KudySharp.Frameworks.ModuleFramework;
using DALNETEC.Core.Data;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.Models;
using System;
using System.Collections.Generic;

namespace DALNETEC.Core.Modules
{
    /// <summary>
    /// The generic arguments pair this module with IServerParameterProvider and with the service
    /// class below that implements it.
    /// </summary>
    [Module(ServiceName = "ServerParameterProviderService", ServiceDescription = "")]
    public class ServerParameterProviderModule : ProviderModuleBase<ServerParameterProviderModule, IServerParameterProvider, ServerParameterProviderService>
    {
        #region Overrides of ModuleBase

        public override string Token { get { return "863733e41af595d181da8c33183bcc0727aff370737364"; } }

        #endregion
    }

    /// <summary>
    /// Holds no per-instance state, so instances are interchangeable; the provider is looked up
    /// again inside every call rather than stored in a field.
    /// </summary>
    public sealed class ServerParameterProviderService : IServerParameterProvider
    {
        #region 静态字段

        /// <summary>
        /// 日志
        /// </summary>
        private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Implementation of IServerParameterProvider

        public bool Add(System.Guid serverId, string name, string value)
        {
            return ModuleUtils.TryFunc<bool>(logger, () =>
                DataProviderManager.Get<IServerParameterProvider>().Add(serverId, name, value)
            );
        }

        public bool EditById(System.Guid id, string name, string value)
        {
            return ModuleUtils.TryFunc<bool>(logger, () =>
                DataProviderManager.Get<IServerParameterProvider>().EditById(id, name, value)
            );
        }

        public bool DeleteByIds(Guid[] ids)
        {
            return ModuleUtils.TryFunc<bool>(logger, () =>
                DataProviderManager.Get<IServerParameterProvider>().DeleteByIds(ids)
            );
        }

        /// <summary>
        /// Passes the id array through unchanged, so the order of its elements is the only ordering
        /// input the provider receives.
        /// </summary>
        public bool SetOrderByIds(Guid[] ids)
        {
            return ModuleUtils.TryFunc<bool>(logger, () =>
                DataProviderManager.Get<IServerParameterProvider>().SetOrderByIds(ids)
            );
        }

        public ServerParameterModel GetById(Guid id)
        {
            return ModuleUtils.TryFunc<ServerParameterModel>(logger, () =>
                DataProviderManager.Get<IServerParameterProvider>().GetById(id)
            );
        }

        /// <summary>
        /// Looks a parameter up by the pair of server id and parameter name, whereas GetById uses
        /// the parameter's own id.
        /// </summary>
        public ServerParameterModel GetByServerIdAndName(System.Guid serverId, string name)
        {
            return ModuleUtils.TryFunc<ServerParameterModel>(logger, () =>
                DataProviderManager.Get<IServerParameterProvider>().GetByServerIdAndName(serverId, name)
            );
        }

        public List<ServerParameterModel> GetAllByServerId(Guid serverId)
        {
            return ModuleUtils.TryFunc<List<ServerParameterModel>>(logger, () =>
                DataProviderManager.Get<IServerParameterProvider>().GetAllByServerId(serverId)
            );
        }

        #endregion
    }
}
