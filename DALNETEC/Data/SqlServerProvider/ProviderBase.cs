/*
 * Shared base for the SQL Server providers. Each helper resolves a stored procedure's parameters
 * from the configured connection string, fills them with the given values and runs the procedure.
 * Subclasses pass a procedure name and a row-mapping delegate, while the base handles execution
 * and disposes the reader.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using KudySharp.Data;
using KudySharp.Utility;
using DALNETEC.Core;

namespace DALNETEC.Data.SqlServerProvider
{
    public abstract class ProviderBase
    {
        /// <summary>
        /// Virtual so a subclass can use another database. Every helper reads it again on each
        /// call.
        /// </summary>
        protected virtual string ConnectionString => SiteConfigs.DALNETEC_Db_ConnectionString;

        /// <summary>
        /// Builds the parameter set with the flag set to true, runs the procedure, then returns the
        /// first parameter's value. Callers convert that value to int as the procedure's result.
        /// </summary>
        protected virtual object ExecuteNonQueryWithReturnValueParameter(string spName, params object[] parameterValues)
        {
            var parameters = SqlServerHelper.GetSpParameterSet(ConnectionString, spName, true, parameterValues);
            SqlServerHelper.ExecuteNonQuery(ConnectionString, System.Data.CommandType.StoredProcedure, spName, parameters);
            return parameters[0].Value;
        }

        protected virtual TModel GetModel<TModel>(Func<DataReader, TModel> getModel, string spName, params object[] parameterValues) where TModel : new()
        {
            // Starts from a new TModel so that a missing row returns an empty model rather than
            // null. Only the first row is read, and any extra rows are ignored.
            var model = new TModel();
            var parameters = SqlServerHelper.GetSpParameterSet(ConnectionString, spName, false, parameterValues);
            using (var reader = SqlServerHelper.ExecuteReader(ConnectionString, System.Data.CommandType.StoredProcedure, spName, parameters))
            {
                if(reader.Read())
                    model = getModel(reader);
            }
            return model;
        }

        protected virtual List<TModel> GetModelList<TModel>(Func<DataReader, TModel> getModel, string spName, params object[] parameterValues) where TModel : new()
        {
            // Returns an empty list, never null, when the procedure yields no rows.
            var modelList = new List<TModel>();
            var parameters = SqlServerHelper.GetSpParameterSet(ConnectionString, spName, false, parameterValues);
            using (var reader = SqlServerHelper.ExecuteReader(ConnectionString, System.Data.CommandType.StoredProcedure, spName, parameters))
            {
                while (reader.Read())
                {
                    var model = getModel(reader);
                    modelList.Add(model);
                }
            }
            return modelList;
        }

        public virtual PagedList<TModel> GetPagedList<TModel>(Func<DataReader, TModel> getModel, PagedSqlParameters pagedSqlParameters) where TModel : new()
        {
            // Out-of-range page sizes fall back to 10: 0 or 51 becomes 10, while 1 and 50 are
            // kept. This changes the caller's own parameters object.
            if (pagedSqlParameters.PageSize < 1 || pagedSqlParameters.PageSize > 50)
                pagedSqlParameters.PageSize = 10;
            using (var reader = SqlServerHelper.ExecutePagedReader(ConnectionString, pagedSqlParameters))
            {
                var modelList = new List<TModel>();
                while (reader.Read())
                {
                    var model = getModel(reader);
                    modelList.Add(model);
                }
                // Page size, page index and total count come from the reader, not from the
                // request.
                return modelList.ToPagedList(reader.PageSize, reader.PageIndex, reader.RecordCount);
            }
        }
    }
}
