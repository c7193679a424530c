/*
 * Reads and writes permission items through SQL Server stored procedures, one per method. The
 * write methods pass their arguments straight to the procedure and treat a positive numeric return
 * value as success. Methods that take several ids send the Guid array as one comma string. The
 * reads share the GetPermissionItemModel mapper, except GetSystemIdsByIds, which reads a single
 * column.
 */
using System;
using System.Collections.Generic;
using DALNETEC.Core.Data.IProvider;

using DALNETEC.Core.Models;
using KudySharp.Data;

namespace DALNETEC.SqlServerProvider
{
    /// <summary>
    /// 权限项数据接口的SQL Server实现
    /// </summary>
    public sealed class PermissionItemProvider : ProviderBase, IPermissionItemProvider
    {
        public bool Add(Guid permissionGroupId, string code, string displayName, PermissionItemDisplayStyle displayStyle, string jsonDataUrl, string jsonDataConst)
        {
            object resultObj = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_PermissionItem_Add",
                permissionGroupId, code, displayName, displayStyle, jsonDataUrl, jsonDataConst);
            // A null result converts to 0 and so gives false, as in the other write methods here.
            return Convert.ToInt32(resultObj) > 0;
        }

        public bool EditById(Guid id, Guid permissionGroupId, string code, string displayName, PermissionItemDisplayStyle displayStyle, string jsonDataUrl, string jsonDataConst)
        {
            object resultObj = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_PermissionItem_EditById",
                id, permissionGroupId, code, displayName, displayStyle, jsonDataUrl, jsonDataConst);
            return Convert.ToInt32(resultObj) > 0;
        }

        public bool DeleteByIds(Guid[] ids)
        {
            // All ids travel in one string parameter built by ToCommaString, so a single procedure
            // call handles the whole array.
            object resultObj = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_PermissionItem_DeleteByIds",
                SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(resultObj) > 0;
        }

        public bool SetOrderByIds(Guid[] ids)
        {
            // The array is sent as one ordered string, so the procedure receives the ids in the
            // same sequence as the array.
            object resultObj = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_PermissionItem_SetOrderByIds",
                SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(resultObj) > 0;
        }

        public PermissionItemModel GetById(Guid id)
        {
            return GetModel(GetPermissionItemModel, "SP_DALNETEC_PermissionItem_GetById", id);
        }

        /// <summary>
        /// Unlike GetById, this looks an item up by its owning system and its code, not by its own
        /// Id.
        /// </summary>
        public PermissionItemModel GetBySystemIdAndCode(Guid systemId, string code)
        {
            return GetModel(GetPermissionItemModel, "SP_DALNETEC_PermissionItem_GetBySystemIdAndCode", systemId, code);
        }

        public List<Guid> GetSystemIdsByIds(Guid[] ids)
        {
            // The inline mapper reads only the SystemId column, so each returned row yields one
            // Guid, not a full model.
            return GetModelList(reader => reader.GetGuid("SystemId"), "SP_DALNETEC_PermissionItem_GetSystemIdsByIds", SqlServerHelper.ToCommaString(ids));
        }

        public List<PermissionItemModel> GetAllBySystemId(Guid systemId)
        {
            return GetModelList(GetPermissionItemModel, "SP_DALNETEC_PermissionItem_GetAllBySystemId", systemId);
        }

        public List<PermissionItemModel> GetAllByPermissionGroupId(Guid permissionGroupId)
        {
            return GetModelList(GetPermissionItemModel, "SP_DALNETEC_PermissionItem_GetAllByPermissionGroupId", permissionGroupId);
        }

        private PermissionItemModel GetPermissionItemModel(DataReader reader)
        {
            return new PermissionItemModel()
            {
                Id = reader.GetGuid("Id"),
                PermissionGroupId = reader.GetGuid("PermissionGroupId"),
                Code = reader.GetString("Code"),
                DisplayName = reader.GetString("DisplayName"),
                DisplayStyle = (PermissionItemDisplayStyle)reader.GetByte("DisplayStyle"),
                JsonDataUrl = reader.GetString("JsonDataUrl"),
                JsonDataConst = reader.GetString("JsonDataConst"),
                Order = reader.GetInt32("Order"),
                CreateDate = reader.GetDateTime("CreateDate")
            };
        }
    }
}
