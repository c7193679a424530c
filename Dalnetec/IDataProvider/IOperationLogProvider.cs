/*
 * WCF contract for writing operation-log entries by system, user and IP, and for paging through
 * them filtered by system, user name, IP, title and content.
 */
using System;
using System.ServiceModel;
using KudySharp.Utility;
using Dalnetec.Model;

namespace Dalnetec.IDataProvider
{
    [ServiceContract]
    public interface IOperationLogProvider
    {
        [OperationContract]
        bool Add(Guid systemId, Guid userId, string userIp, string title, string content);

        [OperationContract]
        IPagedList<OperationLogModel> GetPagedList(Guid? systemId, string userName, string userIp, string title, string content, int pageSize, int pageIndex);
    }
}
