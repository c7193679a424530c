/*
 * Implements IServerProvider on top of SQL Server stored procedures for a tree of servers and
 * groups, where each row carries a ParentId and an IsGroup flag. Writes go through
 * ExecuteNonQueryWithReturnValueParameter and report success when the procedure's return value is
 * positive. Reads pass a procedure name and its arguments, together with the GetServerModel
 * mapper, to GetModel or GetModelList. Any id array is turned into one value by
 * SqlServerHelper.ToCommaString before it is sent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Zenvivo;
using System.Data;
using KudySharp.Data;

namespace Dalnetec.SqlServerProvider
{
    public sealed class ServerProvider : ProviderBase, IServerProvider
    {
        /// <summary>
        /// The values are matched to SP_Dalnetec_Server_Add by position, so the order parentId,
        /// name, isGroup must stay aligned with the procedure's parameters.
        /// </summary>
        public bool Add(Guid parentId, string name, bool isGroup)
        {
            var result = ExecuteNonQueryWithReturnValueParameter(
                "SP_Dalnetec_Server_Add"
                , parentId
                , name
                , isGroup
                );

            // A return value of 1 gives true, while 0 or any negative value gives false; the other
            // write methods use the same test.
            return Convert.ToInt32(result) > 0 ? true : false;
        }

        /// <summary>
        /// Only the name is sent, so this call cannot change a row's parent or its group flag.
        /// </summary>
        public bool EditById(Guid id, string name)
        {
            var result = ExecuteNonQueryWithReturnValueParameter(
                "SP_Dalnetec_Server_EditById"
                , id
                , name
                );

            return Convert.ToInt32(result) > 0 ? true : false;
        }

        /// <summary>
        /// The ids travel as one ToCommaString value, not as one parameter per id; SetOrderByIds
        /// and the id-based reads below send them the same way.
        /// </summary>
        public bool DeleteByIds(Guid[] ids)
        {
            var result = ExecuteNonQueryWithReturnValueParameter(
                "SP_Dalnetec_Server_DeleteByIds"
                , SqlServerHelper.ToCommaString(ids)
                );

            return Convert.ToInt32(result) > 0 ? true : false;
        }

        public bool SetOrderByIds(Guid[] ids)
        {
            var result = ExecuteNonQueryWithReturnValueParameter(
                "SP_Dalnetec_Server_SetOrderByIds"
                , SqlServerHelper.ToCommaString(ids)
                );

            return Convert.ToInt32(result) > 0 ? true : false;
        }

        public ServerModel GetById(Guid id)
        {
            return GetModel(GetServerModel,
                "SP_Dalnetec_Server_GetById"
                , id
                );
        }

        public IList<ServerModel> GetByIds(Guid[] ids)
        {
            return GetModelList(GetServerModel,
                "SP_Dalnetec_Server_GetByIds"
                , SqlServerHelper.ToCommaString(ids)
                );
        }


        public IList<ServerModel> GetWholeTreeByIds(Guid[] ids)
        {
            return GetModelList(GetServerModel,
                "SP_Dalnetec_Server_GetWholeTreeByIds"
                , SqlServerHelper.ToCommaString(ids)
                );
        }

        /// <summary>
        /// This method and the two after it differ only in which procedure they call. Any choice
        /// between groups and servers, or between direct and deeper children, is made inside the
        /// procedure, since no filtering happens here.
        /// </summary>
        public IList<ServerModel> GetAllGroupsByParentId(Guid parentId)
        {
            return GetModelList(GetServerModel,
                "SP_Dalnetec_Server_GetAllGroupsByParentId"
                , parentId
                );
        }

        public IList<ServerModel> GetAllGroupsAndServersByParentId(Guid parentId)
        {
            return GetModelList(GetServerModel,
                "SP_Dalnetec_Server_GetAllGroupsAndServersByParentId"
                , parentId
                );
        }

        public IList<ServerModel> GetDirectGroupsAndServersByParentId(Guid parentId)
        {
            return GetModelList(GetServerModel,
                "SP_Dalnetec_Server_GetDirectGroupsAndServersByParentId"
                , parentId
                );
        }

        /// <summary>
        /// Row mapper for every server read in this class, from GetById through the three
        /// parent-based queries. It reads columns by name, so each of those procedures must return
        /// Id, ParentId, IsGroup, Name, Order and CreateDate with types that fit the matching
        /// reader calls.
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
