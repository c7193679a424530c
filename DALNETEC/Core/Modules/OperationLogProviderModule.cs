/*
 * Exposes operation-log storage as a module service. The module class ties IOperationLogProvider
 * to OperationLogProviderService through ProviderModuleBase, and the service hands each call to
 * the provider DataProviderManager returns for that interface. Every call runs through
 * ModuleUtils.TryFunc with one shared logger.
 */
using System;

using KudySharp.Utility;
using KudySharp.Frameworks.ModuleFramework;
using KudySharp.Frameworks.ScheduleFramework;

using DALNETEC.Core;
using DALNETEC.Core.Data;
using DALNETEC.Core.Models;
using DALNETEC.Core.Data.IProvider;

namespace DALNETEC.Core.Modules {
    [Module(ServiceName = "OperationLogProviderService", ServiceDescription = "")]
    public class OperationLogProviderModule : ProviderModuleBase<OperationLogProviderModule, IOperationLogProvider, OperationLogProviderService> {

        public override string Token {
            get { return "34719750799d21758364b4aeff9f6febfe4425dc3372"; }
        }

    }

    public sealed class OperationLogProviderService : IOperationLogProvider {

        /// <summary>
        /// Static, so all service instances write to one logger.
        /// </summary>
        private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();

        public bool Add(Guid systemId, Guid userId, string userIp, string title, string content) {
            return ModuleUtils.TryFunc<bool>(logger, () => {
                // The provider is looked up again on every call rather than held in a field.
                return DataProviderManager.Get<IOperationLogProvider>().Add(systemId, userId, userIp, title, content);
            });
        }

        public PagedList<OperationLogModel> GetPagedList(Guid? systemId, string userName, string userIp, string title, string content, int pageSize, int pageIndex) {
            return ModuleUtils.TryFunc<PagedList<OperationLogModel>>(logger, () => {
                // A null systemId and the paging values pass to the provider unchanged.
                return DataProviderManager.Get<IOperationLogProvider>().GetPagedList(systemId, userName, userIp, title, content, pageSize, pageIndex);
            });
        }

    }

}
