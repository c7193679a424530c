/*
 * Stores named parameters attached to servers through stored procedures, built on ProviderBase.
 * Writes convert the procedure's return value to a bool. Single lookups go through GetModel and
 * lists through GetModelList, and both use GetServerParameterModel to map rows.
 */
namespace DALNETEC.SqlServerProvider
{
    using System;
    using System.Collections.Generic;
    using KudySharp.Data;
    using DALNETEC.Core.Data.IProvider;
    using DALNETEC.Core.Models;

    public sealed class ServerParameterProvider : ProviderBase, IServerParameterProvider
    {
        public bool Add(Guid serverId, string name, string value)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_ServerParameter_Add", serverId, name, value);
            // Convert.ToInt32 turns the returned value into a number, and any value of 1 or more
            // counts as success.
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool EditById(Guid id, string name, string value)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_ServerParameter_EditById", id, name, value);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool DeleteByIds(Guid[] ids)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_ServerParameter_DeleteByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool SetOrderByIds(Guid[] ids)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_ServerParameter_SetOrderByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(returnValue) > 0;
        }

        public ServerParameterModel GetById(Guid id)
        {
            // A missing id yields a ServerParameterModel with default fields rather than null.
            return this.GetModel(this.GetServerParameterModel, "SP_DALNETEC_ServerParameter_GetById", id);
        }

        public ServerParameterModel GetByServerIdAndName(Guid serverId, string name)
        {
            // Looks a parameter up by its server and name together, and if several rows come back,
            // only the first is mapped.
            return this.GetModel(this.GetServerParameterModel, "SP_DALNETEC_ServerParameter_GetByServerIdAndName", serverId, name);
        }

        public List<ServerParameterModel> GetAllByServerId(Guid serverId)
        {
            // Yields an empty list when the server has no parameters.
            return this.GetModelList(this.GetServerParameterModel, "SP_DALNETEC_ServerParameter_GetAllByServerId", serverId);
        }

        private ServerParameterModel GetServerParameterModel(DataReader reader)
        {
            // Name and Value are read as stored, without trimming.
            return new ServerParameterModel
            {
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
