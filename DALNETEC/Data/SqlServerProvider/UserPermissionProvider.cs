/*
 * Saves and loads one permission JSON string per user and system through two stored procedures,
 * and maps the result row to UserPermissionModel.
 */
using System;
using KudySharp.Data;
using DALNETEC.Data.IProvider;
using DALNETEC.Models;

namespace DALNETEC.Data.SqlServerProvider
{
    public sealed class UserPermissionProvider : ProviderBase, IUserPermissionProvider
    {
        /// <summary>
        /// 添加或修改单个用户在某个系统里的权限数据
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="systemId">系统Id</param>
        /// <param name="permissionJsonData">权限JSON数据</param>
        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string permissionJsonData)
        {
            // A positive result means success; a null result converts to 0 and gives false.
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_UserPermission_AddOrEditByUserIdAndSystemId", userId, systemId, permissionJsonData);
            return Convert.ToInt32(returnValue) > 0;
        }

        /// <summary>
        /// 查询单个用户在某个系统里的权限
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="systemId">系统Id</param>
        public UserPermissionModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            // With no stored row the caller gets a default-constructed model, not null.
            return GetModel(GetUserPermissionModel, "SP_DALNETEC_UserPermission_GetByUserIdAndSystemId", userId, systemId);
        }

        private UserPermissionModel GetUserPermissionModel(DataReader reader)
        {
            return new UserPermissionModel
            {
                UserId = reader.GetGuid("UserId"),
                SystemId = reader.GetGuid("SystemId"),
                PermissionJsonData = reader.GetString("PermissionJsonData"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
