/*
 * WCF contract for roles scoped to a system, each with a name, a description, and permission data
 * held as a JSON string that is set through its own call rather than by EditById. Roles are listed
 * per system or per system and user, and id arrays drive bulk delete, reorder and the lookup of
 * owning system ids.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Dalnetec.Model;

namespace Dalnetec.IDataProvider
{
    [ServiceContract]
    public interface IRoleProvider
    {
        [OperationContract]
        bool Add(Guid systemId, string name, string description);

        [OperationContract]
        bool EditById(Guid id, string name, string description);

        [OperationContract]
        bool SetPermissionJsonDataById(Guid id, string permissionJsonData);

        [OperationContract]
        bool DeleteByIds(Guid[] ids);

        [OperationContract]
        bool SetOrderByIds(Guid[] ids);

        [OperationContract]
        RoleModel GetById(Guid id);

        [OperationContract]
        IList<Guid> GetSystemIdsByIds(Guid[] ids);

        [OperationContract]
        IList<RoleModel> GetAllBySystemId(Guid systemId);

        [OperationContract]
        IList<RoleModel> GetAllBySystemIdAndUserId(Guid systemId, Guid userId);
    }
}
