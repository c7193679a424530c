/*
 * WCF contract linking users to roles: add one user–role pair, or delete it by both ids.
 */
using System;
using System.ServiceModel;

namespace Dalnetec.IDataProvider
{
    [ServiceContract]
    public interface IUserRoleMappingProvider
    {
        [OperationContract]
        bool Add(Guid userId, Guid roleId);

        [OperationContract]
        bool DeleteByUserIdAndRoleId(Guid userId, Guid roleId);
    }
}
