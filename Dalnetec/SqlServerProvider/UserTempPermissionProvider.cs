/*
 * Saves and reads a time-bounded permission record per user and system. The record holds a JSON
 * permission string, an enabled flag, and begin and end dates. Writes use one add-or-edit stored
 * procedure through ProviderBase; reads map the first row with GetUserTempPermissionModel.
 */
using System;
using KudySharp.Data;
using Dalnetec.IDataProvider;
using Dalnetec.Model;

namespace Dalnetec.SqlServerProvider {
    /// <summary>
    /// 用户临时权限数据提供器
    /// </summary>
    public sealed class UserTempPermissionProvider : ProviderBase, IUserTempPermissionProvider {
        /// <inheritdoc />
        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string permissionJsonData, bool enabled, DateTime beginDate, DateTime endDate) {
            // The dates are passed as DateTime values, whereas the login-limit times are sent as
            // strings.
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_UserTempPermission_AddOrEditByUserIdAndSystemId", userId, systemId, permissionJsonData, enabled, beginDate, endDate);
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public UserTempPermissionModel GetByUserIdAndSystemId(Guid userId, Guid systemId) {
            // A missing record gives a default UserTempPermissionModel from GetModel rather than
            // null.
            return this.GetModel(this.GetUserTempPermissionModel, "SP_Dalnetec_UserTempPermission_GetByUserIdAndSystemId", userId, systemId);
        }
        /// <summary>
        /// 转换用户临时权限
        /// </summary>
        /// <param name="reader">数据源</param>
        private UserTempPermissionModel GetUserTempPermissionModel(DataReader reader) {
            return new UserTempPermissionModel {
                UserId = reader.GetGuid("UserId"),
                SystemId = reader.GetGuid("SystemId"),
                PermissionJsonData = reader.GetString("PermissionJsonData"),
                Enabled = reader.GetBoolean("Enabled"),
                BeginDate = reader.GetDateTime("BeginDate"),
                EndDate = reader.GetDateTime("EndDate"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
