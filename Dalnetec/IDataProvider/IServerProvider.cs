/*
 * WCF contract for a tree of servers and server groups: Add takes a parent id and an isGroup flag,
 * so groups and servers share one hierarchy. Reads return single nodes, lists by id, whole trees
 * for given ids, or the groups, or groups and servers, beneath a parent, either all levels or
 * direct children.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Dalnetec.Model;

namespace Dalnetec.IDataProvider
{
    [ServiceContract]
    public interface IServerProvider
    {
        [OperationContract]
        bool Add(Guid parentId, string name, bool isGroup);

        [OperationContract]
        bool EditById(Guid id, string name);

        [OperationContract]
        bool DeleteByIds(Guid[] ids);

        [OperationContract]
        bool SetOrderByIds(Guid[] ids);

        [OperationContract]
        ServerModel GetById(Guid id);

        [OperationContract]
        IList<ServerModel> GetByIds(Guid[] ids);

        [OperationContract]
        IList<ServerModel> GetWholeTreeByIds(Guid[] ids);

        [OperationContract]
        IList<ServerModel> GetAllGroupsByParentId(Guid parentId);

        [OperationContract]
        IList<ServerModel> GetAllGroupsAndServersByParentId(Guid parentId);

        [OperationContract]
        IList<ServerModel> GetDirectGroupsAndServersByParentId(Guid parentId);
    }
}
