/*
 * Stores and queries permission items, each tied to a permission group, through one stored
 * procedure per operation. Add and EditById pass the display style enum alongside the code,
 * display name and two JSON strings. Reads come back through GetModel or GetModelList and are
 * mapped by GetPermissionItemModel, which casts the stored DisplayStyle byte back to the enum.
 * Lists can be fetched by system or by group, and GetSystemIdsByIds returns only the SystemId
 * column.
 */
using System;
using System.Collections.Generic;
using KudySharp.Data;
using Dalnetec.IDataProvider;
using Dalnetec.Model;

namespace Dalnetec.SqlServerProvider {
    /// <summary>
    /// 权限项数据提供器
    /// </summary>
    public sealed class PermissionItemProvider : ProviderBase, IPermissionItemProvider {
        /// <inheritdoc />
        public bool Add(Guid permissionGroupId, string code, string displayName, PermissionItemDisplayStyle displayStyle, string jsonDataUrl, string jsonDataConst) {
            // Values are passed by position with no names, so their order must follow the
            // procedure's parameter list. The displayStyle argument is passed as the enum value
            // itself.
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_PermissionItem_Add", permissionGroupId, code, displayName, displayStyle, jsonDataUrl, jsonDataConst);
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public bool EditById(Guid id, Guid permissionGroupId, string code, string displayName, PermissionItemDisplayStyle displayStyle, string jsonDataUrl, string jsonDataConst) {
            // Because permissionGroupId is sent with the other fields, an edit can move an item to
            // a different group.
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_PermissionItem_EditById", id, permissionGroupId, code, displayName, displayStyle, jsonDataUrl, jsonDataConst);
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public bool DeleteByIds(Guid[] ids) {
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_PermissionItem_DeleteByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public bool SetOrderByIds(Guid[] ids) {
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_PermissionItem_SetOrderByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public PermissionItemModel GetById(Guid id) {
            return this.GetModel(this.GetPermissionItemModel, "SP_Dalnetec_PermissionItem_GetById", id);
        }
        /// <inheritdoc />
        public PermissionItemModel GetBySystemIdAndCode(Guid systemId, string code) {
            // The mapped model carries no SystemId, so the system serves only as a lookup key
            // here. A miss returns a default model rather than null.
            return this.GetModel(this.GetPermissionItemModel, "SP_Dalnetec_PermissionItem_GetBySystemIdAndCode", systemId, code);
        }
        /// <inheritdoc />
        public IList<Guid> GetSystemIdsByIds(Guid[] ids) {
            return this.GetModelList(reader => reader.GetGuid("SystemId"), "SP_Dalnetec_PermissionItem_GetSystemIdsByIds", SqlServerHelper.ToCommaString(ids));
        }
        /// <inheritdoc />
        public IList<PermissionItemModel> GetAllBySystemId(Guid systemId) {
            // Returns an empty list, not null, when the system has no items.
            return this.GetModelList(this.GetPermissionItemModel, "SP_Dalnetec_PermissionItem_GetAllBySystemId", systemId);
        }
        /// <inheritdoc />
        public IList<PermissionItemModel> GetAllByPermissionGroupId(Guid permissionGroupId) {
            return this.GetModelList(this.GetPermissionItemModel, "SP_Dalnetec_PermissionItem_GetAllByPermissionGroupId", permissionGroupId);
        }
        /// <summary>
        /// 转换权限项
        /// </summary>
        /// <param name="reader">数据源</param>
        private PermissionItemModel GetPermissionItemModel(DataReader reader) {
            return new PermissionItemModel {
                Id = reader.GetGuid("Id"),
                PermissionGroupId = reader.GetGuid("PermissionGroupId"),
                Code = reader.GetString("Code"),
                DisplayName = reader.GetString("DisplayName"),
                DisplayStyle = (PermissionItemDisplayStyle) reader.GetByte("DisplayStyle"),
                JsonDataUrl = reader.GetString("JsonDataUrl"),
                JsonDataConst = reader.GetString("JsonDataConst"),
                Order = reader.GetInt32("Order"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
