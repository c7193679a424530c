/*
 * Stores and reads one temporary permission record per user and system pair. The write call
 * reports success only when its returned value, converted to Int32, is greater than zero. The read
 * maps one row into a UserTempPermissionModel through GetUserTempPermissionModel.
 */
using System;
using System.Text;
using KudySharp.Data;
using DALNETEC.Data.IProvider;
using DALNETEC.Models;

namespace DALNETEC.Data.SqlServerProvider
{
    public sealed class UserTempPermissionProvider : ProviderBase, IUserTempPermissionProvider
    {
        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string permissionJsonData, bool enabled, DateTime beginDate, DateTime endDate)
        {
            // No branch here picks insert or update, so that choice is made inside the stored
            // procedure.
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_UserTempPermission_AddOrEditByUserIdAndSystemId", 
                userId, systemId, permissionJsonData, enabled, beginDate, endDate);
            // A returned value of 1 gives true, and 0 or less gives false.
            return Convert.ToInt32(returnValue) > 0;
        }


        public UserTempPermissionModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return this.GetModel(GetUserTempPermissionModel, "SP_DALNETEC_UserTempPermission_GetByUserIdAndSystemId", userId, systemId);
        }

        /// <summary>
        /// PermissionJsonData is kept as a string and not parsed here, and BeginDate and EndDate
        /// are copied as read, with no check against the current time.
        /// </summary>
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
