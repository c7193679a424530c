/*
 * Forwards each server parameter operation to whatever IServerParameterProvider
 * DataProviderManager returns, wrapping every call in ZenvivoUtils.TryFunc with this class's
 * logger. The service holds no state of its own, and the provider is looked up again on each call
 * rather than cached.
 */
using System.Collections.Generic;
using System;
using Dalnetec.Data;
using Dalnetec.IDataProvider;
using Dalnetec.Utility;

namespace Dalnetec.Zenvivo
{
    public sealed class ServerParameterProviderService : IServerParameterProvider
    {
        /// <summary>
        /// Static, so all instances share it; every method here hands this same logger to TryFunc.
        /// </summary>
        private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();

        public bool Add(Guid serverId, string name, string value)
        {
            return ZenvivoUtils.TryFunc(logger, () =>
            {
                return DataProviderManager.Get<IServerParameterProvider>().Add(serverId, name, value);
            });
        }

        public bool EditById(Guid id, string name, string value)
        {
            return ZenvivoUtils.TryFunc(logger, () =>
            {
                return DataProviderManager.Get<IServerParameterProvider>().EditById(id, name, value);
            });
        }

        /// <summary>
        /// The ids array is passed through unchanged, so null or empty input is handled by the
        /// provider.
        /// </summary>
        public bool DeleteByIds(Guid[] ids)
        {
            return ZenvivoUtils.TryFunc(logger, () =>
            {
                return DataProviderManager.Get<IServerParameterProvider>().DeleteByIds(ids);
            });
        }

        /// <summary>
        /// The array's order is handed to the provider as given; this method neither sorts nor
        /// checks it.
        /// </summary>
        public bool SetOrderByIds(Guid[] ids)
        {
            return ZenvivoUtils.TryFunc(logger, () =>
            {
                return DataProviderManager.Get<IServerParameterProvider>().SetOrderByIds(ids);
            });
        }

        public Model.ServerParameterModel GetById(Guid id)
        {
            return ZenvivoUtils.TryFunc(logger, () =>
            {
                return DataProviderManager.Get<IServerParameterProvider>().GetById(id);
            });
        }

        public Model.ServerParameterModel GetByServerIdAndName(Guid serverId, string name)
        {
            return ZenvivoUtils.TryFunc(logger, () =>
            {
                return DataProviderManager.Get<IServerParameterProvider>().GetByServerIdAndName(serverId, name);
            });
        }

        public IList<Model.ServerParameterModel> GetAllByServerId(Guid serverId)
        {
            return ZenvivoUtils.TryFunc(logger, () =>
            {
                return DataProviderManager.Get<IServerParameterProvider>().GetAllByServerId(serverId);
            });
        }
    }
}
