/*
 * Adds operation log entries and runs paged searches over them. Each call is forwarded through
 * ServiceContext.Current.CreateChannel to an IOperationLogProvider, and the search result is
 * shaped into a PagedList inside that call.
 */
using System;
using KudySharp.Utility;
using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Zenvivo;

namespace Dalnetec.Business
{
    /// <summary>
    /// 操作日志相关业务实现
    /// </summary>
    public static class OperationLogService
    {
        #region 成员添加

        /// <summary>
        /// 添加一条操作记录
        /// </summary>
        public static Boolean Add(Guid systemId, Guid userId, String userIp, String title, String content)
        {
            // Every argument goes to the provider unchanged, and its Boolean result is returned
            // directly.
            return
                ServiceContext.Current.CreateChannel<OperationLogProviderModule, IOperationLogProvider, Boolean>(
                    proxy => proxy.Add(systemId, userId, userIp, title, content));
        }

        #endregion

        #region 查询操作日志

        /// <summary>
        /// 查询指定搜索条件的分页记录
        /// </summary>
        /// <param name="userName">要匹配的操作人名称，null/empty表示不过滤该属性，支持通配符*%</param>
        /// <param name="title">要匹配的标题，null/empty表示不过滤该属性，支持通配符*%</param>
        public static PagedList<OperationLogModel> GetPagedList(Guid? systemId, String userName, String userIp, String title, String content,
            Int32 pageSize, Int32 pageIndex)
        {
            // A null systemId is passed on as null. The provider's page result is converted with
            // ToPagedList inside the lambda, so the caller receives the already converted list.
            return
                ServiceContext.Current.CreateChannel<OperationLogProviderModule, IOperationLogProvider, PagedList<OperationLogModel>>(
                    proxy => proxy.GetPagedList(systemId, userName, userIp, title, content, pageSize, pageIndex).ToPagedList());
        }
        #endregion
    }
}
