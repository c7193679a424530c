/*
 * Maintains a tree of servers and server groups through stored procedures over ProviderBase, where
 * each node records its ParentId and whether it is a group. Writes succeed on a positive procedure
 * return value. The read methods differ only in which procedure they call, and they share
 * GetServerModel for row mapping.
 */
namespace DALNETEC.SqlServerProvider
{
    using System;
    using System.Collections.Generic;
    using KudySharp.Data;
    using DALNETEC.Core.Data.IProvider;
    using DALNETEC.Core.Models;

    public sealed class ServerProvider : ProviderBase, IServerProvider
    {
        public bool Add(Guid parentId, string name, bool isGroup)
        {
            // The isGroup flag is set only here, because EditById below changes nothing but the
            // name.
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_Server_Add", parentId, name, isGroup);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool EditById(Guid id, string name)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_Server_EditById", id, name);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool DeleteByIds(Guid[] ids)
        {
            // The whole id batch is sent as one string from SqlServerHelper.ToCommaString.
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_Server_DeleteByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool SetOrderByIds(Guid[] ids)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_Server_SetOrderByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(returnValue) > 0;
        }

        public ServerModel GetById(Guid id)
        {
            return this.GetModel<ServerModel>(this.GetServerModel, "SP_DALNETEC_Server_GetById", id);
        }

        public List<ServerModel> GetByIds(Guid[] ids)
        {
            // Returns rows for the listed ids through one procedure, while GetWholeTreeByIds calls
            // a separate procedure with the same single-string input.
            return this.GetModelList<ServerModel>(this.GetServerModel, "SP_DALNETEC_Server_GetByIds", SqlServerHelper.ToCommaString(ids));
        }

        public List<ServerModel> GetWholeTreeByIds(Guid[] ids)
        {
            return this.GetModelList<ServerModel>(this.GetServerModel, "SP_DALNETEC_Server_GetWholeTreeByIds", SqlServerHelper.ToCommaString(ids));
        }

        public List<ServerModel> GetAllGroupsByParentId(Guid parentId)
        {
            // This method and the next two each take only a parent id. What separates their
            // results lies in the procedure each one names.
            return this.GetModelList<ServerModel>(this.GetServerModel, "SP_DALNETEC_Server_GetAllGroupsByParentId", parentId);
        }

        public List<ServerModel> GetAllGroupsAndServersByParentId(Guid parentId)
        {
            return this.GetModelList<ServerModel>(this.GetServerModel, "SP_DALNETEC_Server_GetAllGroupsAndServersByParentId", parentId);
        }

        public List<ServerModel> GetDirectGroupsAndServersByParentId(Guid parentId)
        {
            return this.GetModelList<ServerModel>(this.GetServerModel, "SP_DALNETEC_Server_GetDirectGroupsAndServersByParentId", parentId);
        }

        private ServerModel GetServerModel(DataReader reader)
        {
            // ParentId is read with GetGuid like Id, so the mapping expects a Guid in that column
            // for every node.
            return new ServerModel
            {
                Id = reader.GetGuid("Id"),
                ParentId = reader.GetGuid("ParentId"),
                IsGroup = reader.GetBoolean("IsGroup"),
                Name = reader.GetString("Name"),
                Order = reader.GetInt32("Order"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
