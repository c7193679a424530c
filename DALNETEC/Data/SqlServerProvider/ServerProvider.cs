/*
 * Wraps the SQL Server stored procedures for server entries. Write methods call
 * ExecuteNonQueryWithReturnValueParameter and report success only when the returned value,
 * converted to Int32, is greater than zero. Read methods pass GetServerModel, a procedure name and
 * arguments to GetModel or GetModelList, so every row becomes a ServerModel. Id arrays are sent as
 * one string built by SqlServerHelper.ToCommaString, not as one argument per id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using KudySharp.Data;
using DALNETEC.Data.IProvider;
using DALNETEC.Models;

namespace DALNETEC.Data.SqlServerProvider
{
    public sealed class ServerProvider : ProviderBase, IServerProvider
    {
        public bool Add(Guid parentId, string name, bool isGroup)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_Server_Add", parentId, name, isGroup);
            // A returned value of 1 gives true, while 0 or any negative value gives false, and the
            // same rule applies to every write method here.
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool EditById(Guid id, Guid parentId, string name)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_Server_EditById", id, parentId, name);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool DeleteByIds(Guid[] ids)
        {
            // The whole array becomes one argument, so the procedure receives a single value
            // however many ids are passed.
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_Server_DeleteByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool SetOrderByIds(Guid[] ids)
        {
            // Uses the same single-string argument form as DeleteByIds, and success follows the
            // same greater-than-zero rule.
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_Server_SetOrderByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(returnValue) > 0;
        }


        public ServerModel GetById(Guid id)
        {
            return this.GetModel(GetServerModel, "SP_DALNETEC_Server_GetById", id);
        }

        public List<ServerModel> GetByIds(Guid[] ids)
        {
            return this.GetModelList(GetServerModel, "SP_DALNETEC_Server_GetByIds", SqlServerHelper.ToCommaString(ids));
        }

        /// <summary>
        /// Differs from GetByIds only in the procedure called, and rows are mapped the same way.
        /// </summary>
        public List<ServerModel> GetWholeTreeByIds(Guid[] ids)
        {
            return this.GetModelList(GetServerModel, "SP_DALNETEC_Server_GetWholeTreeByIds", SqlServerHelper.ToCommaString(ids));
        }

        public List<ServerModel> GetAllGroupsByParentId(Guid parentId)
        {
            return this.GetModelList(GetServerModel, "SP_DALNETEC_Server_GetAllGroupsByParentId", parentId);
        }

        public List<ServerModel> GetAllGroupsAndServersByParentId(Guid parentId)
        {
            return this.GetModelList(GetServerModel, "SP_DALNETEC_Server_GetAllGroupsAndServersByParentId", parentId);
        }

        /// <summary>
        /// The three parent-id reads differ only in the procedure they call, so which rows come
        /// back is decided inside each procedure.
        /// </summary>
        public List<ServerModel> GetDirectGroupsAndServersByParentId(Guid parentId)
        {
            return this.GetModelList(GetServerModel, "SP_DALNETEC_Server_GetDirectGroupsAndServersByParentId", parentId);
        }


        /// <summary>
        /// Every read method above shares this mapper, so each of their result sets must supply all
        /// six columns with these names.
        /// </summary>
        private ServerModel GetServerModel(DataReader reader)
        {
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
