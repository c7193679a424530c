/*
 * Pass-through to the operation log provider: each method opens a channel through
 * ServiceContext.Current for OperationLogProviderModule and returns the provider call's result
 * unchanged. Add records one entry for a user and IP, and GetPagedList returns one page of
 * entries.
 */
using System;
using KudySharp.Utility;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.Models;
using DALNETEC.Core.Modules;

namespace DALNETEC.Business
{
    public static class OperationLogService
    {
        public static bool Add(Guid systemId, Guid userId, string userIp, string title, string content)
        {
            return ServiceContext.Current.CreateChannel<OperationLogProviderModule, IOperationLogProvider, bool>(
                client => client.Add(systemId, userId, userIp, title, content));
        }

        /// <summary>
        /// Filters and paging values are forwarded as given, including a null systemId, so the
        /// provider alone decides how they filter.
        /// </summary>
        public static PagedList<OperationLogModel> GetPagedList(Guid? systemId, string userName, string userIp, string title, string content, int pageSize, int pageIndex)
        {
            return ServiceContext.Current.CreateChannel<OperationLogProviderModule, IOperationLogProvider, PagedList<OperationLogModel>>(
                client => client.GetPagedList(systemId, userName, userIp, title, content, pageSize, pageIndex));
        }
    }
}
