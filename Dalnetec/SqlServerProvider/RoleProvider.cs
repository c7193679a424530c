/*
 * Implements IRoleProvider on top of SQL Server stored procedures, with one procedure per
 * operation. Write methods pass their arguments by position to
 * ExecuteNonQueryWithReturnValueParameter from ProviderBase and turn the procedure's return value
 * into a bool. Read methods hand a procedure name, its arguments and a row-mapping delegate to
 * GetModel or GetModelList. GetRoleModel is the shared mapper that turns one reader row into a
 * RoleModel, so every procedure that returns roles must produce the columns it reads.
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
    public sealed class RoleProvider : ProviderBase, IRoleProvider
    {
        /// <summary>
        /// The arguments go to SP_Dalnetec_Role_Add by position rather than by name, so the order
        /// systemId, name, description must match the procedure's parameter order.
        /// </summary>
        public bool Add(Guid systemId, string name, string description)
        {
            var result = ExecuteNonQueryWithReturnValueParameter(
                "SP_Dalnetec_Role_Add"
                , systemId
                , name
                , description
                );

            // The return value is read as an integer and any positive value counts as success: a
            // return of 1 gives true, while 0 or -1 gives false; every write method in this class
            // follows the same rule.
            return Convert.ToInt32(result) > 0 ? true : false;
        }

        public bool EditById(Guid id, string name, string description)
        {
            var result = ExecuteNonQueryWithReturnValueParameter(
                "SP_Dalnetec_Role_EditById"
                , id
                , name
                , description
                );

            return Convert.ToInt32(result) > 0 ? true : false;
        }

        public bool SetPermissionJsonDataById(Guid id, string permissionJsonData)
        {
            var result = ExecuteNonQueryWithReturnValueParameter(
                "SP_Dalnetec_Role_SetPermissionJsonDataById"
                , id
                , permissionJsonData
                );

            return Convert.ToInt32(result) > 0 ? true : false;
        }

        /// <summary>
        /// The whole id array reaches the procedure as one value, the result of
        /// SqlServerHelper.ToCommaString, rather than as one parameter per id.
        /// </summary>
        public bool DeleteByIds(Guid[] ids)
        {
            var result = ExecuteNonQueryWithReturnValueParameter(
                "SP_Dalnetec_Role_DeleteByIds"
                , SqlServerHelper.ToCommaString(ids)
                );

            return Convert.ToInt32(result) > 0 ? true : false;
        }

        /// <summary>
        /// Sends its ids as the same single ToCommaString value as DeleteByIds, and likewise
        /// reports success only for a positive return value.
        /// </summary>
        public bool SetOrderByIds(Guid[] ids)
        {
            var result = ExecuteNonQueryWithReturnValueParameter(
                "SP_Dalnetec_Role_SetOrderByIds"
                , SqlServerHelper.ToCommaString(ids)
                );

            return Convert.ToInt32(result) > 0 ? true : false;
        }

        public RoleModel GetById(Guid id)
        {
            return GetModel(GetRoleModel,
                "SP_Dalnetec_Role_GetById"
                , id
                );
        }

        /// <summary>
        /// Maps each row with an inline lambda that reads only the SystemId column, so this
        /// procedure needs to return just that column, unlike the queries that build a RoleModel.
        /// </summary>
        public IList<Guid> GetSystemIdsByIds(Guid[] ids)
        {
            return GetModelList(reader => reader.GetGuid("SystemId"),
                "SP_Dalnetec_Role_GetSystemIdsByIds"
                , SqlServerHelper.ToCommaString(ids)
                );
        }

        public IList<RoleModel> GetAllBySystemId(Guid systemId)
        {
            return GetModelList(GetRoleModel,
                "SP_Dalnetec_Role_GetAllBySystemId"
                , systemId
                );
        }
        
        public IList<RoleModel> GetAllBySystemIdAndUserId(Guid systemId, Guid userId)
        {
            return GetModelList(GetRoleModel,
                "SP_Dalnetec_Role_GetAllBySystemIdAndUserId"
                , systemId
                , userId
                );
        }

        /// <summary>
        /// Row mapper shared by GetById, GetAllBySystemId and GetAllBySystemIdAndUserId. It reads
        /// columns by name, so renaming a column in any of those procedures' result sets breaks all
        /// three methods, and Order must come back as a 32-bit integer to match GetInt32.
        /// </summary>
        private RoleModel GetRoleModel(DataReader reader)
        {
            return new RoleModel
            {
                Id = reader.GetGuid("Id"),
                SystemId = reader.GetGuid("SystemId"),
                Name = reader.GetString("Name"),
                Description = reader.GetString("Description"),
                PermissionJsonData = reader.GetString("PermissionJsonData"),
                Order = reader.GetInt32("Order"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
