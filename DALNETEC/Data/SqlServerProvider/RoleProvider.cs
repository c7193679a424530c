/*
 * Manages roles per system, each with a name, a description, permission JSON and a sort order,
 * through stored procedures run by ProviderBase. Write methods count a positive procedure result
 * as success. Read methods map rows through GetRoleModel, and GetAllBySystemIdAndUserId passes
 * both a system and a user to its procedure.
 */
using System;
using System.Collections.Generic;
using KudySharp.Data;
using DALNETEC.Data.IProvider;
using DALNETEC.Models;

namespace DALNETEC.Data.SqlServerProvider
{
    public sealed class RoleProvider : ProviderBase, IRoleProvider
    {
        public bool Add(Guid systemId, string name, string description)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_Role_Add", systemId, name, description);
            return Convert.ToInt32(returnValue) > 0;
        }

        /// <summary>
        /// EditById sends only name and description, not the permission JSON.
        /// </summary>
        public bool EditById(Guid id, string name, string description)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_Role_EditById", id, name, description);
            return Convert.ToInt32(returnValue) > 0;
        }

        /// <summary>
        /// In this class the permission JSON is written only through this method, separately from
        /// the role's name and description.
        /// </summary>
        public bool SetPermissionJsonDataById(Guid id, string permissionJsonData)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_Role_SetPermissionJsonDataById", id, permissionJsonData);
            return Convert.ToInt32(returnValue) > 0;
        }

        /// <summary>
        /// All ids travel as one string built by ToCommaString.
        /// </summary>
        public bool DeleteByIds(Guid[] ids)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_Role_DeleteByIds", ids.ToCommaString());
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool SetOrderByIds(Guid[] ids)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_Role_SetOrderByIds", ids.ToCommaString());
            return Convert.ToInt32(returnValue) > 0;
        }

        public RoleModel GetById(Guid id)
        {
            return GetModel(GetRoleModel, "SP_DALNETEC_Role_GetById", id);
        }

        /// <summary>
        /// Returns the owning system of each role row the procedure yields, one Guid per row.
        /// </summary>
        public List<Guid> GetSystemIdsByIds(Guid[] ids)
        {
            return GetModelList(reader => reader.GetGuid("SystemId"), "SP_DALNETEC_Role_GetSystemIdsByIds", ids.ToCommaString());
        }

        public List<RoleModel> GetAllBySystemId(Guid systemId)
        {
            return GetModelList(GetRoleModel, "SP_DALNETEC_Role_GetAllBySystemId", systemId);
        }

        /// <summary>
        /// Passes both the system id and the user id. The result holds one RoleModel per returned
        /// row, or is an empty list.
        /// </summary>
        public List<RoleModel> GetAllBySystemIdAndUserId(Guid systemId, Guid userId)
        {
            return GetModelList(GetRoleModel, "SP_DALNETEC_Role_GetAllBySystemIdAndUserId", systemId, userId);
        }

        /// <summary>
        /// Unlike the user and log mappers, no string column is trimmed here.
        /// </summary>
        private RoleModel GetRoleModel(DataReader reader)
        {
            return new RoleModel
            {
                Id = reader.GetGuid("Id"),
                SystemId = reader.GetGuid("SystemId"),
                Name = reader.GetString("Name"),
                Description = reader.GetString("Description"),
                PermissionJsonData = reader.GetString("PermissionJsonData"),
                Order = reader.GetInt32("Order"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
