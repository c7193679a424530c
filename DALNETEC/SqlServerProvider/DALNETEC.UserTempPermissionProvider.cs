/*
 * Stores and reads one temporary permission record per user and system pair through stored
 * procedures over ProviderBase. The write sends the permission string together with an enabled
 * flag and a begin and end date. The read maps the single returned row.
 */
namespace DALNETEC.SqlServerProvider
{
    using System;
    using KudySharp.Data;
    using DALNETEC.Core.Data.IProvider;
    using DALNETEC.Core.Models;

    public sealed class UserTempPermissionProvider : ProviderBase, IUserTempPermissionProvider
    {
        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string permissionJsonData, bool enabled, DateTime beginDate, DateTime endDate)
        {
            // All six values go to the procedure by position in this order, and success means a
            // positive return value.
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_UserTempPermission_AddOrEditByUserIdAndSystemId", userId, systemId, permissionJsonData, enabled, beginDate, endDate);
            return Convert.ToInt32(returnValue) > 0;
        }

        public UserTempPermissionModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            // No matching record yields a default UserTempPermissionModel rather than null.
            return this.GetModel<UserTempPermissionModel>(this.GetUserTempPermissionModel, "SP_DALNETEC_UserTempPermission_GetByUserIdAndSystemId", userId, systemId);
        }

        private UserTempPermissionModel GetUserTempPermissionModel(DataReader reader)
        {
            return new UserTempPermissionModel
            {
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
