/*
 * Saves and reads one permission JSON string per user and system pair through stored procedures on
 * ProviderBase. The add-or-edit call reports success on a positive return value. The read maps the
 * first row, or returns a default model when none exists.
 */
using System;
using KudySharp.Data;
using Dalnetec.IDataProvider;
using Dalnetec.Model;

namespace Dalnetec.SqlServerProvider {
    /// <summary>
    /// 用户权限数据提供器
    /// </summary>
    public sealed class UserPermissionProvider : ProviderBase, IUserPermissionProvider {
        /// <inheritdoc />
        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string permissionJsonData) {
            // The JSON text is passed as it is; this provider neither parses nor validates it.
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_UserPermission_AddOrEditByUserIdAndSystemId", userId, systemId, permissionJsonData);
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public UserPermissionModel GetByUserIdAndSystemId(Guid userId, Guid systemId) {
            return this.GetModel(this.GetUserPermissionModel, "SP_Dalnetec_UserPermission_GetByUserIdAndSystemId", userId, systemId);
        }
        /// <summary>
        /// 转换用户权限
        /// </summary>
        /// <param name="reader">数据源</param>
        private UserPermissionModel GetUserPermissionModel(DataReader reader) {
            return new UserPermissionModel {
                UserId = reader.GetGuid("UserId"),
                SystemId = reader.GetGuid("SystemId"),
                PermissionJsonData = reader.GetString("PermissionJsonData"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
