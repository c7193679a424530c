/*
 * Stores and reads one permission JSON text for each pair of user and system in SQL Server through
 * stored procedures, and maps the row that is read back with GetUserPermissionModel.
 */
using System;
using DALNETEC.Core.Data.IProvider;

using DALNETEC.Core.Models;
using KudySharp.Data;

namespace DALNETEC.SqlServerProvider
{
    /// <summary>
    /// 用户权限数据接口的SQL Server实现
    /// </summary>
    public sealed class UserPermissionProvider : ProviderBase, IUserPermissionProvider
    {
        /// <summary>
        /// One procedure call both inserts and updates, keyed by userId and systemId; a positive
        /// return value means success, and a null result converts to 0 and gives false.
        /// </summary>
        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string permissionJsonData)
        {
            object resultObj = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_UserPermission_AddOrEditByUserIdAndSystemId",
                userId, systemId, permissionJsonData);
            return Convert.ToInt32(resultObj) > 0;
        }

        public UserPermissionModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return GetModel(GetUserPermissionModel, "SP_DALNETEC_UserPermission_GetByUserIdAndSystemId", userId, systemId);
        }

        private UserPermissionModel GetUserPermissionModel(DataReader reader)
        {
            return new UserPermissionModel()
            {
                UserId = reader.GetGuid("UserId"),
                SystemId = reader.GetGuid("SystemId"),
                PermissionJsonData = reader.GetString("PermissionJsonData"),
                CreateDate = reader.GetDateTime("CreateDate")
            };
        }
    }
}
