/*
 * WCF contract for named permission groups inside a system: create, rename, delete and reorder
 * them by id arrays, and read one group, all of a system's groups, or the system ids owning a set
 * of groups.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Dalnetec.Model;

namespace Dalnetec.IDataProvider
{
    [ServiceContract]
    public interface IPermissionGroupProvider
    {
        [OperationContract]
        bool Add(Guid systemId, string name);

        [OperationContract]
        bool EditById(Guid id, string name);

        [OperationContract]
        bool DeleteByIds(Guid[] ids);

        [OperationContract]
        bool SetOrderByIds(Guid[] ids);

        [OperationContract]
        PermissionGroupModel GetById(Guid id);

        [OperationContract]
        IList<Guid> GetSystemIdsByIds(Guid[] ids);

        [OperationContract]
        IList<PermissionGroupModel> GetAllBySystemId(Guid systemId);
    }
}
