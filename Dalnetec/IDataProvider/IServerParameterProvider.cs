/*
 * WCF contract for name–value parameters attached to a server: add, edit, delete and reorder them,
 * and read one by id, one by server id and name, or all of a server's parameters.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Dalnetec.Model;

namespace Dalnetec.IDataProvider
{
    [ServiceContract]
    public interface IServerParameterProvider
    {
        [OperationContract]
        bool Add(Guid serverId, string name, string value);

        [OperationContract]
        bool EditById(Guid id, string name, string value);

        [OperationContract]
        bool DeleteByIds(Guid[] ids);

        [OperationContract]
        bool SetOrderByIds(Guid[] ids);

        [OperationContract]
        ServerParameterModel GetById(Guid id);

        [OperationContract]
        ServerParameterModel GetByServerIdAndName(Guid serverId, string name);

        [OperationContract]
        IList<ServerParameterModel> GetAllByServerId(Guid serverId);
    }
}
