/*
 * Adds or removes a single link between a user and a role through stored procedures, and reports
 * success when the procedure returns a positive value.
 */
using System;
using DALNETEC.Data.IProvider;

namespace DALNETEC.Data.SqlServerProvider
{
    public sealed class UserRoleMappingProvider : ProviderBase, IUserRoleMappingProvider
    {
        public bool Add(Guid userId, Guid roleId)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_UserRoleMapping_Add", userId, roleId);
            return Convert.ToInt32(returnValue) > 0;
        }

        /// <summary>
        /// Removes only the one pair matched by both ids.
        /// </summary>
        public bool DeleteByUserIdAndRoleId(Guid userId, Guid roleId)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_UserRoleMapping_DeleteByUserIdAndRoleId", userId, roleId);
            return Convert.ToInt32(returnValue) > 0;
        }
    }
}
