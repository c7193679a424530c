/*
 * WCF contract storing one permission JSON string per user and system, written by add-or-edit and
 * read back as a UserPermissionModel.
 */
using System;
using System.ServiceModel;
using Dalnetec.Model;

namespace Dalnetec.IDataProvider
{
    [ServiceContract]
    public interface IUserPermissionProvider
    {
        [OperationContract]
        bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string permissionJsonData);

        [OperationContract]
        UserPermissionModel GetByUserIdAndSystemId(Guid userId, Guid systemId);
    }
}
