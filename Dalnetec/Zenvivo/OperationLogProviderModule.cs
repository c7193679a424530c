/*
 * Exposes operation-log writing and paged querying as a service by forwarding both calls to the
 * IOperationLogProvider that DataProviderManager returns, each wrapped in ZenvivoUtils.TryFunc
 * with the class's shared logger.
 */
using System;
using Dalnetec.Zenvivo;
using Dalnetec.Model;
using Dalnetec.Data;
using Dalnetec.IDataProvider;

using KudySharp.Utility;
using Dalnetec.Utility;

namespace Dalnetec.Zenvivo
{
    #region Property

    public sealed class OperationLogProviderModule
        : DalnetecProviderModuleBase<IOperationLogProvider, OperationLogProviderService>
    {
        public override string Token
        {
            get { return "ea65a09a237c15a7ccdfb8058ec783c408201f4e34354141394441454132"; }
        }

        public override string ServiceName
        {
            // Returns the service class name as a literal, so renaming OperationLogProviderService
            // does not change this value.
            get { return "OperationLogProviderService"; }
        }
    }

    #endregion

    #region Operate

    public sealed class OperationLogProviderService : IOperationLogProvider
    {
        /// <summary>
        /// Static, so one logger instance is handed to TryFunc by both methods.
        /// </summary>
        private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        ///添加一条数据
        /// </summary>
        public bool Add(Guid systemId, Guid userId, string userIp, string title, string content)
        {
            // The provider is looked up again on every call rather than cached.
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IOperationLogProvider>().Add(systemId, userId, userIp, title, content));
        }

        /// <summary>
        ///获取数据列表
        /// </summary>
        public IPagedList<OperationLogModel> GetPagedList(Guid? systemId, string userName, string userIp, string title, string content, int pageSize, int pageIndex)
        {
            // Filters and paging values pass through unchanged, including a null systemId, keeping
            // pageSize before pageIndex.
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IOperationLogProvider>().GetPagedList(systemId, userName, userIp, title, content, pageSize, pageIndex));
        }
    }

    #endregion
}
