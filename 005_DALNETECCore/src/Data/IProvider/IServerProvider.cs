using System;
using System.Collections.Generic;
using System.ServiceModel;
using DALNETEC.Core.Models;

namespace DALNETEC.Core.Data.IProvider
{
    /// <summary>
    /// A tree of server groups and servers. The isGroup flag tells the two apart.
    /// </summary>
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
        List<ServerModel> GetByIds(Guid[] ids);

        /// <summary>
        /// Returns the listed nodes together with their whole tree.
        /// </summary>
        [OperationContract]
        List<ServerModel> GetWholeTreeByIds(Guid[] ids);

        /// <summary>
        /// All groups below the parent, at any depth.
        /// </summary>
        [OperationContract]
        List<ServerModel> GetAllGroupsByParentId(Guid parentId);

        [OperationContract]
        List<ServerModel> GetAllGroupsAndServersByParentId(Guid parentId);

        /// <summary>
        /// Only the direct children of the parent.
        /// </summary>
        [OperationContract]
        List<ServerModel> GetDirectGroupsAndServersByParentId(Guid parentId);
    }
}
