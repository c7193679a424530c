/*
 * Implements the server lookup contract by passing each call to a data provider. Every method
 * resolves its provider from DataProviderManager inside a lambda and runs that lambda through
 * ModuleUtils.TryFunc with the class logger. Server lookups go to IServerProvider, and parameter
 * lookups go to IServerParameterProvider.
 */
using KudySharp.Frameworks.ModuleFramework;
using System;
using System.Collections.Generic;
using DALNETEC.Core.Data;
using DALNETEC.Core.Models;
using DALNETEC.Core.Data.IProvider;

namespace DALNETEC.Core.Modules
{
    public class ServerApiService : IServerApiService
    {

        /// <summary>
        /// One logger is shared by all instances and handed to every TryFunc call.
        /// </summary>
        private static DALNETEC.Core.LogManager.Logger logger = DALNETEC.Core.LogManager.GetCurrentClassLogger();

        public ServerModel GetServerById(Guid id)
        {
            // The provider is fetched inside the lambda, so resolving it happens within the same
            // TryFunc call as the query.
            return ModuleUtils.TryFunc<ServerModel>(logger, () => DataProviderManager.Get<IServerProvider>().GetById(id));
        }

        public List<ServerModel> GetServerByIds(Guid[] ids)
        {
            return ModuleUtils.TryFunc<List<ServerModel>>(logger, () => DataProviderManager.Get<IServerProvider>().GetByIds(ids));
        }

        public List<ServerModel> GetServerWholeTreeByIds(Guid[] ids)
        {
            return ModuleUtils.TryFunc<List<ServerModel>>(logger, () => DataProviderManager.Get<IServerProvider>().GetWholeTreeByIds(ids));
        }

        public List<ServerModel> GetAllServerGroupsAndServersByParentId(Guid parentId)
        {
            return ModuleUtils.TryFunc<List<ServerModel>>(logger, () => DataProviderManager.Get<IServerProvider>().GetAllGroupsAndServersByParentId(parentId));
        }

        public ServerParameterModel GetServerParameterById(Guid id)
        {
            return ModuleUtils.TryFunc<ServerParameterModel>(logger, () => DataProviderManager.Get<IServerParameterProvider>().GetById(id));
        }

        public List<ServerParameterModel> GetAllServerParametersByServerId(Guid serverId)
        {
            return ModuleUtils.TryFunc<List<ServerParameterModel>>(logger, () => DataProviderManager.Get<IServerParameterProvider>().GetAllByServerId(serverId));
        }

    }
}
