/*
 * Manages the systems that other records refer to, through stored procedures run by ProviderBase.
 * Writes count a positive procedure result as success, and GetById and GetAll map rows to
 * SystemModel.
 */
using System;
using System.Collections.Generic;
using KudySharp.Data;
using DALNETEC.Data.IProvider;
using DALNETEC.Models;

namespace DALNETEC.Data.SqlServerProvider
{
    public sealed class SystemProvider : ProviderBase, ISystemProvider
    {
        public bool Add(string name, string description)
        {
            // Add sends only name and description; Id, Order and CreateDate are seen only when
            // read back.
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_System_Add", name, description);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool EditById(Guid id, string name, string description)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_System_EditById", id, name, description);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool DeleteByIds(Guid[] ids)
        {
            // The ids are joined into one string by ToCommaString and sent in a single call.
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_System_DeleteByIds", ids.ToCommaString());
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool SetOrderByIds(Guid[] ids)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_System_SetOrderByIds", ids.ToCommaString());
            return Convert.ToInt32(returnValue) > 0;
        }

        public SystemModel GetById(Guid id)
        {
            return GetModel(GetSystemModel, "SP_DALNETEC_System_GetById", id);
        }

        /// <summary>
        /// GetAll passes no parameter values, so the params array is empty.
        /// </summary>
        public List<SystemModel> GetAll()
        {
            return GetModelList(GetSystemModel, "SP_DALNETEC_System_GetAll");
        }

        private SystemModel GetSystemModel(DataReader reader)
        {
            // No string column is trimmed here.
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
