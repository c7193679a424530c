/*
 * Adds and removes links between a user and a role through two stored procedures, each reporting
 * success when ProviderBase returns a positive value.
 */
using System;
using Dalnetec.IDataProvider;

namespace Dalnetec.SqlServerProvider {
    /// <summary>
    /// 用户角色映射数据提供器
    /// </summary>
    public sealed class UserRoleMappingProvider : ProviderBase, IUserRoleMappingProvider {
        /// <inheritdoc />
        public bool Add(Guid userId, Guid roleId) {
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_UserRoleMapping_Add", userId, roleId);
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public bool DeleteByUserIdAndRoleId(Guid userId, Guid roleId) {
            // The pair of ids identifies the link, so no separate mapping id is needed.
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_UserRoleMapping_DeleteByUserIdAndRoleId", userId, roleId);
            return Convert.ToInt32(result) > 0;
        }
    }
}
