/*
 * Manages permission groups, each belonging to a system with a name and a sort order, by calling
 * one stored procedure per operation through ProviderBase. Writes count a positive procedure
 * result as success. Reads map rows to PermissionGroupModel, and GetSystemIdsByIds returns only
 * the owning system of each matched group.
 */
using System;
using System.Collections.Generic;
using KudySharp.Data;
using DALNETEC.Data.IProvider;
using DALNETEC.Models;

namespace DALNETEC.Data.SqlServerProvider
{
    public sealed class PermissionGroupProvider : ProviderBase, IPermissionGroupProvider
    {
        public bool Add(Guid systemId, string name)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_PermissionGroup_Add", systemId, name);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool EditById(Guid id, string name)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_PermissionGroup_EditById", id, name);
            return Convert.ToInt32(returnValue) > 0;
        }

        /// <summary>
        /// The whole id array is sent as one string built by ToCommaString, so all ids go in a
        /// single call.
        /// </summary>
        public bool DeleteByIds(Guid[] ids)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_PermissionGroup_DeleteByIds", ids.ToCommaString());
            return Convert.ToInt32(returnValue) > 0;
        }

        /// <summary>
        /// Uses the same single-string form as delete, and the ids are joined in array order.
        /// </summary>
        public bool SetOrderByIds(Guid[] ids)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_PermissionGroup_SetOrderByIds", ids.ToCommaString());
            return Convert.ToInt32(returnValue) > 0;
        }

        /// <summary>
        /// When no row matches, a default-constructed model is returned, not null.
        /// </summary>
        public PermissionGroupModel GetById(Guid id)
        {
            return GetModel(GetPermissionGroupModel, "SP_DALNETEC_PermissionGroup_GetById", id);
        }

        public List<Guid> GetSystemIdsByIds(Guid[] ids)
        {
            // The lambda reads only SystemId, giving one Guid per returned row; duplicates are not
            // removed here.
            return GetModelList(reader => reader.GetGuid("SystemId"), "SP_DALNETEC_PermissionGroup_GetSystemIdsByIds", ids.ToCommaString());
        }

        public List<PermissionGroupModel> GetAllBySystemId(Guid systemId)
        {
            return GetModelList(GetPermissionGroupModel, "SP_DALNETEC_PermissionGroup_GetAllBySystemId", systemId);
        }

        private PermissionGroupModel GetPermissionGroupModel(DataReader reader)
        {
            return new PermissionGroupModel
            {
                Id = reader.GetGuid("Id"),
                SystemId = reader.GetGuid("SystemId"),
                Name = reader.GetString("Name"),
                Order = reader.GetInt32("Order"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
