/*
 * Manages permission groups belonging to a system through stored procedures on top of
 * ProviderBase. Writes report success as a positive procedure return value. Reads go through
 * GetPermissionGroupModel, using GetModel for one row or GetModelList for all rows.
 */
namespace DALNETEC.SqlServerProvider
{
    using System;
    using System.Collections.Generic;
    using KudySharp.Data;
    using DALNETEC.Core.Data.IProvider;
    using DALNETEC.Core.Models;

    public sealed class PermissionGroupProvider : ProviderBase, IPermissionGroupProvider
    {
        public bool Add(Guid systemId, string name)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_PermissionGroup_Add", systemId, name);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool EditById(Guid id, string name)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_PermissionGroup_EditById", id, name);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool DeleteByIds(Guid[] ids)
        {
            // All ids travel as a single string made by SqlServerHelper.ToCommaString, so one
            // procedure call covers the whole batch.
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_PermissionGroup_DeleteByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool SetOrderByIds(Guid[] ids)
        {
            // The ids are passed as one string in the order given, and that string is the
            // procedure's only input.
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_PermissionGroup_SetOrderByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(returnValue) > 0;
        }

        public PermissionGroupModel GetById(Guid id)
        {
            // When no group matches, the result is a default-constructed model rather than null,
            // because GetModel falls back to new TModel().
            return this.GetModel(this.GetPermissionGroupModel, "SP_DALNETEC_PermissionGroup_GetById", id);
        }

        public List<Guid> GetSystemIdsByIds(Guid[] ids)
        {
            // Maps each row to just its SystemId, so the list has one entry per row the procedure
            // returns, duplicates included.
            return this.GetModelList(reader => reader.GetGuid("SystemId"), "SP_DALNETEC_PermissionGroup_GetSystemIdsByIds", SqlServerHelper.ToCommaString(ids));
        }

        public List<PermissionGroupModel> GetAllBySystemId(Guid systemId)
        {
            return this.GetModelList(this.GetPermissionGroupModel, "SP_DALNETEC_PermissionGroup_GetAllBySystemId", systemId);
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
