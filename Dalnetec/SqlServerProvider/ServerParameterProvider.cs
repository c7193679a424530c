/*
 * Keeps name and value parameters attached to a server, with one stored procedure each for add,
 * edit, delete, reorder and read. Writes succeed on a positive return value from ProviderBase.
 * Reads go through GetModel or GetModelList, and GetServerParameterModel maps each row, including
 * its Order column.
 */
using System;
using System.Collections.Generic;
using KudySharp.Data;
using Dalnetec.IDataProvider;
using Dalnetec.Model;

namespace Dalnetec.SqlServerProvider {
    /// <summary>
    /// 服务器参数数据提供器
    /// </summary>
    public sealed class ServerParameterProvider : ProviderBase, IServerParameterProvider {
        /// <inheritdoc />
        public bool Add(Guid serverId, string name, string value) {
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_ServerParameter_Add", serverId, name, value);
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public bool EditById(Guid id, string name, string value) {
            // Only the name and value change; serverId is not sent, so the parameter stays with
            // its server.
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_ServerParameter_EditById", id, name, value);
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public bool DeleteByIds(Guid[] ids) {
            // The ids reach the procedure as one comma-joined string built by
            // SqlServerHelper.ToCommaString.
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_ServerParameter_DeleteByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public bool SetOrderByIds(Guid[] ids) {
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_ServerParameter_SetOrderByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public ServerParameterModel GetById(Guid id) {
            return this.GetModel(this.GetServerParameterModel, "SP_Dalnetec_ServerParameter_GetById", id);
        }
        /// <inheritdoc />
        public ServerParameterModel GetByServerIdAndName(Guid serverId, string name) {
            // Looks up by server and name together. When no row matches, the result is a default
            // ServerParameterModel rather than null.
            return this.GetModel(this.GetServerParameterModel, "SP_Dalnetec_ServerParameter_GetByServerIdAndName", serverId, name);
        }
        /// <inheritdoc />
        public IList<ServerParameterModel> GetAllByServerId(Guid serverId) {
            // Returns an empty list when the server has no parameters.
            return this.GetModelList(this.GetServerParameterModel, "SP_Dalnetec_ServerParameter_GetAllByServerId", serverId);
        }
        /// <summary>
        /// 转换服务器参数
        /// </summary>
        /// <param name="reader">数据源</param>
        private ServerParameterModel GetServerParameterModel(DataReader reader) {
            return new ServerParameterModel {
                Id = reader.GetGuid("Id"),
                ServerId = reader.GetGuid("ServerId"),
                Name = reader.GetString("Name"),
                Value = reader.GetString("Value"),
                Order = reader.GetInt32("Order"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
