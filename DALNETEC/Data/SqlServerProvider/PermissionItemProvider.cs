/*
 * Manages permission items, each tied to a permission group, with a code, a display name, a
 * display style and a JSON data source given as a URL or as a constant. Every operation is a
 * stored procedure run through ProviderBase. Writes return true for a positive result, and reads
 * map rows through GetPermissionItemModel. Items can be looked up by id, by system and code, by
 * system, or by group.
 */
using System;
using System.Collections.Generic;
using KudySharp.Data;
using DALNETEC.Data.IProvider;
using DALNETEC.Models;

namespace DALNETEC.Data.SqlServerProvider
{
    public sealed class PermissionItemProvider : ProviderBase, IPermissionItemProvider
    {
        /// <summary>
        /// displayStyle is passed as the enum value itself and later read back from the
        /// DisplayStyle column as a byte.
        /// </summary>
        public bool Add(Guid permissionGroupId, string code, string displayName, PermissionItemDisplayStyle displayStyle, string jsonDataUrl, string jsonDataConst)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_PermissionItem_Add", permissionGroupId, code, displayName, displayStyle, jsonDataUrl, jsonDataConst);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool EditById(Guid id, Guid permissionGroupId, string code, string displayName, PermissionItemDisplayStyle displayStyle, string jsonDataUrl, string jsonDataConst)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_PermissionItem_EditById", id, permissionGroupId, code, displayName, displayStyle, jsonDataUrl, jsonDataConst);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool DeleteByIds(Guid[] ids)
        {
            // All ids travel as one string built by ToCommaString.
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_PermissionItem_DeleteByIds", ids.ToCommaString());
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool SetOrderByIds(Guid[] ids)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_PermissionItem_SetOrderByIds", ids.ToCommaString());
            return Convert.ToInt32(returnValue) > 0;
        }

        public PermissionItemModel GetById(Guid id)
        {
            return GetModel(GetPermissionItemModel, "SP_DALNETEC_PermissionItem_GetById", id);
        }

        public PermissionItemModel GetBySystemIdAndCode(Guid systemId, string code)
        {
            // Looks an item up by system plus code. As with GetById, no match gives an empty model
            // rather than null.
            return GetModel(GetPermissionItemModel, "SP_DALNETEC_PermissionItem_GetBySystemIdAndCode", systemId, code);
        }

        public List<Guid> GetSystemIdsByIds(Guid[] ids)
        {
            // Reads only SystemId from each row, giving one Guid per returned item row.
            return GetModelList(reader => reader.GetGuid("SystemId"), "SP_DALNETEC_PermissionItem_GetSystemIdsByIds", ids.ToCommaString());
        }

        public List<PermissionItemModel> GetAllBySystemId(Guid systemId)
        {
            return GetModelList(GetPermissionItemModel, "SP_DALNETEC_PermissionItem_GetAllBySystemId", systemId);
        }

        /// <summary>
        /// Lists the items of a single group, whereas GetAllBySystemId spans every group of a
        /// system.
        /// </summary>
        public List<PermissionItemModel> GetAllByPermissionGroupId(Guid permissionGroupId)
        {
            return GetModelList(GetPermissionItemModel, "SP_DALNETEC_PermissionItem_GetAllByPermissionGroupId", permissionGroupId);
        }

        private PermissionItemModel GetPermissionItemModel(DataReader reader)
        {
            // The byte is cast to PermissionItemDisplayStyle without a check, so an undefined
            // number yields an enum value with no name.
            return new PermissionItemModel
            {
                Id = reader.GetGuid("Id"),
                PermissionGroupId = reader.GetGuid("PermissionGroupId"),
                Code = reader.GetString("Code"),
                DisplayName = reader.GetString("DisplayName"),
                DisplayStyle = (PermissionItemDisplayStyle)reader.GetByte("DisplayStyle"),
                JsonDataUrl = reader.GetString("JsonDataUrl"),
                JsonDataConst = reader.GetString("JsonDataConst"),
                Order = reader.GetInt32("Order"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
