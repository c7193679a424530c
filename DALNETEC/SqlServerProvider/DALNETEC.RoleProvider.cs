/*
 * Manages roles within a system through stored procedures over ProviderBase, including a
 * permission string stored on each role. Every write returns true when its procedure's return
 * value is positive. Reads map rows with GetRoleModel, and batch operations pass their ids as one
 * comma string.
 */
namespace DALNETEC.SqlServerProvider
{
    using System;
    using System.Collections.Generic;
    using KudySharp.Data;
    using DALNETEC.Core.Data.IProvider;
    using DALNETEC.Core.Models;

    public sealed class RoleProvider : ProviderBase, IRoleProvider
    {
        public bool Add(Guid systemId, string name, string description)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_Role_Add", systemId, name, description);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool EditById(Guid id, string name, string description)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_Role_EditById", id, name, description);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool SetPermissionJsonDataById(Guid id, string permissionJsonData)
        {
            // The permission text is passed through as given, and nothing in this class parses or
            // checks it.
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_Role_SetPermissionJsonDataById", id, permissionJsonData);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool DeleteByIds(Guid[] ids)
        {
            // Deleting several roles takes one procedure call with the ids joined by
            // SqlServerHelper.ToCommaString. The boolean says only whether the return value was
            // positive, not how many rows were removed.
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_Role_DeleteByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool SetOrderByIds(Guid[] ids)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_Role_SetOrderByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(returnValue) > 0;
        }

        public RoleModel GetById(Guid id)
        {
            // A missing id yields a RoleModel with default fields rather than null.
            return this.GetModel(this.GetRoleModel, "SP_DALNETEC_Role_GetById", id);
        }

        public List<Guid> GetSystemIdsByIds(Guid[] ids)
        {
            // Returns one SystemId per row the procedure yields for the given role ids, and this
            // code does not remove duplicates.
            return this.GetModelList(reader => reader.GetGuid("SystemId"), "SP_DALNETEC_Role_GetSystemIdsByIds", SqlServerHelper.ToCommaString(ids));
        }

        public List<RoleModel> GetAllBySystemId(Guid systemId)
        {
            return this.GetModelList(this.GetRoleModel, "SP_DALNETEC_Role_GetAllBySystemId", systemId);
        }

        public List<RoleModel> GetAllBySystemIdAndUserId(Guid systemId, Guid userId)
        {
            // Takes both the system id and the user id. An empty list, not null, comes back when
            // no role matches.
            return this.GetModelList(this.GetRoleModel, "SP_DALNETEC_Role_GetAllBySystemIdAndUserId", systemId, userId);
        }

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
