/*
 * WCF service contract listing six lookups: servers by a single id, by an id array, as whole trees
 * from an id array, or as groups and servers under a parent id, plus server parameters by id or by
 * server id.
 */
using DALNETEC.Core.Models;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace DALNETEC.Core.Modules
{
    [ServiceContract]
    public interface IServerApiService
    {
        [OperationContract]
        ServerModel GetServerById(Guid id);

        [OperationContract]
        List<ServerModel> GetServerByIds(Guid[] ids);

        [OperationContract]
        List<ServerModel> GetServerWholeTreeByIds(Guid[] ids);

        [OperationContract]
        List<ServerModel> GetAllServerGroupsAndServersByParentId(Guid parentId);

        [OperationContract]
        ServerParameterModel GetServerParameterById(Guid id);

        [OperationContract]
        List<ServerParameterModel> GetAllServerParametersByServerId(Guid serverId);
    }
}
