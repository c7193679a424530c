/*
 * Manages permission groups belonging to a system: add, rename, delete, reorder and lookup, each
 * mapped to one stored procedure. Write methods return true on a positive return value. Reads use
 * GetModel for a single group and GetModelList for lists, with GetPermissionGroupModel turning
 * each row into a model.
 */
using System;
using System.Collections.Generic;
using KudySharp.Data;
using Dalnetec.IDataProvider;
using Dalnetec.Model;

namespace Dalnetec.SqlServerProvider {
    /// <summary>
    /// 权限组数据提供器
    /// </summary>
    public sealed class PermissionGroupProvider : ProviderBase, IPermissionGroupProvider {
        /// <inheritdoc />
        public bool Add(Guid systemId, string name) {
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_PermissionGroup_Add", systemId, name);
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public bool EditById(Guid id, string name) {
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_PermissionGroup_EditById", id, name);
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public bool DeleteByIds(Guid[] ids) {
            // SqlServerHelper.ToCommaString joins the id array into one string, so the procedure
            // receives a single argument however many ids are given.
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_PermissionGroup_DeleteByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public bool SetOrderByIds(Guid[] ids) {
            // This sends the same single comma-joined argument as DeleteByIds. No separate order
            // values are passed, only the ids.
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_PermissionGroup_SetOrderByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public PermissionGroupModel GetById(Guid id) {
            // An unknown id yields a default PermissionGroupModel from GetModel rather than null,
            // so a null check does not detect a miss.
            return this.GetModel(this.GetPermissionGroupModel, "SP_Dalnetec_PermissionGroup_GetById", id);
        }
        /// <inheritdoc />
        public IList<Guid> GetSystemIdsByIds(Guid[] ids) {
            // The lambda reads only the SystemId column, giving one Guid per returned row.
            return this.GetModelList(reader => reader.GetGuid("SystemId"), "SP_Dalnetec_PermissionGroup_GetSystemIdsByIds", SqlServerHelper.ToCommaString(ids));
        }
        /// <inheritdoc />
        public IList<PermissionGroupModel> GetAllBySystemId(Guid systemId) {
            return this.GetModelList(this.GetPermissionGroupModel, "SP_Dalnetec_PermissionGroup_GetAllBySystemId", systemId);
        }
        /// <summary>
        /// 转换权限组
        /// </summary>
        /// <param name="reader">数据源</param>
        private PermissionGroupModel GetPermissionGroupModel(DataReader reader) {
            return new PermissionGroupModel {
                Id = reader.GetGuid("Id"),
                SystemId = reader.GetGuid("SystemId"),
                Name = reader.GetString("Name"),
                Order = reader.GetInt32("Order"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
