/*
 * Adds, edits, deletes, orders and reads system records through stored procedures over
 * ProviderBase. Each write returns whether its procedure's return value was positive, and reads
 * map rows through GetSystemModel.
 */
namespace DALNETEC.SqlServerProvider
{
    using System;
    using System.Collections.Generic;
    using KudySharp.Data;
    using DALNETEC.Core.Data.IProvider;
    using DALNETEC.Core.Models;

    public sealed class SystemProvider : ProviderBase, ISystemProvider
    {
        public bool Add(string name, string description)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_System_Add", name, description);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool EditById(Guid id, string name, string description)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_System_EditById", id, name, description);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool DeleteByIds(Guid[] ids)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_System_DeleteByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool SetOrderByIds(Guid[] ids)
        {
            // The ids are sent as one string in the order they appear in the array.
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_System_SetOrderByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(returnValue) > 0;
        }

        public SystemModel GetById(Guid id)
        {
            // If the id does not exist, the result is a default SystemModel rather than null.
            return this.GetModel<SystemModel>(this.GetSystemModel, "SP_DALNETEC_System_GetById", id);
        }

        public List<SystemModel> GetAll()
        {
            // Calls the procedure with an empty params array, and the result list is empty when no
            // rows exist.
            return this.GetModelList<SystemModel>(this.GetSystemModel, "SP_DALNETEC_System_GetAll");
        }

        private SystemModel GetSystemModel(DataReader reader)
        {
            // Each row is mapped by column name, and Description is read as it is, without
            // trimming.
            return new SystemModel
            {
                Id = reader.GetGuid("Id"),
                Name = reader.GetString("Name"),
                Description = reader.GetString("Description"),
                Order = reader.GetInt32("Order"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
