/*
 * Links and unlinks a user and a role through two stored procedures, each returning true when the
 * procedure's return value is positive.
 */
namespace DALNETEC.SqlServerProvider
{
    using System;
    using KudySharp.Data;
    using DALNETEC.Core.Data.IProvider;
    using DALNETEC.Core.Models;

    public sealed class UserRoleMappingProvider : ProviderBase, IUserRoleMappingProvider
    {
        public bool Add(Guid userId, Guid roleId)
        {
            // Arguments are passed by position, so swapping userId and roleId here would send each
            // one to the other's procedure parameter.
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_UserRoleMapping_Add", userId, roleId);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool DeleteByUserIdAndRoleId(Guid userId, Guid roleId)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_UserRoleMapping_DeleteByUserIdAndRoleId", userId, roleId);
            return Convert.ToInt32(returnValue) > 0;
        }
    }
}
