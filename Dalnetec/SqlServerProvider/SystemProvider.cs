/*
 * Handles the system records that the other providers key by systemId: add, edit, delete, reorder
 * and read. Each method runs one stored procedure through ProviderBase and treats a positive
 * return value as success. GetSystemModel maps rows for both the single read and the list read.
 */
using System;
using System.Collections.Generic;
using KudySharp.Data;
using Dalnetec.IDataProvider;
using Dalnetec.Model;

namespace Dalnetec.SqlServerProvider {
    /// <summary>
    /// 系统数据提供器
    /// </summary>
    public sealed class SystemProvider : ProviderBase, ISystemProvider {
        /// <inheritdoc />
        public bool Add(string name, string description) {
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_System_Add", name, description);
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public bool EditById(Guid id, string name, string description) {
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_System_EditById", id, name, description);
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public bool DeleteByIds(Guid[] ids) {
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_System_DeleteByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public bool SetOrderByIds(Guid[] ids) {
            // The ids arrive as one comma-joined string, and no order numbers are passed alongside
            // them.
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_System_SetOrderByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public SystemModel GetById(Guid id) {
            // A miss gives a default SystemModel rather than null.
            return this.GetModel(this.GetSystemModel, "SP_Dalnetec_System_GetById", id);
        }
        /// <inheritdoc />
        public IList<SystemModel> GetAll() {
            // No parameter values are given, so the params array passed to GetModelList is empty.
            return this.GetModelList(this.GetSystemModel, "SP_Dalnetec_System_GetAll");
        }
        /// <summary>
        /// 转换系统
        /// </summary>
        /// <param name="reader">数据源</param>
        private SystemModel GetSystemModel(DataReader reader) {
            return new SystemModel {
                Id = reader.GetGuid("Id"),
                Name = reader.GetString("Name"),
                Description = reader.GetString("Description"),
                Order = reader.GetInt32("Order"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
