/*
 * Supplies the shared plumbing that every SQL Server provider uses: a connection string and
 * helpers that run a named stored procedure through SqlServerHelper. Write calls return the value
 * left in the first parameter after execution. Read calls pass a DataReader through a
 * caller-supplied mapping delegate to build one model, a list or a paged list.
 */
namespace DALNETEC.SqlServerProvider
{
    using System;
    using System.Collections.Generic;
    using KudySharp.Data;
    using KudySharp.Utility;
    using DALNETEC.Core.Modules;

    public abstract class ProviderBase
    {
        protected virtual string ConnectionString
        {
            get { return ZENVIVOConfigs.DALNETEC_Db_ConnectionString; }
        }

        protected virtual object ExecuteNonQueryWithReturnValueParameter(string spName, params object[] parameterValues)
        {
            // The parameter set is built with the flag true here and false in the read helpers.
            // The same set object goes to ExecuteNonQuery, so index 0 can be read after the call.
            // Convert.ToInt32 turns a null there into 0.
            var spParameterSet = SqlServerHelper.GetSpParameterSet(this.ConnectionString, spName, true, parameterValues);
            SqlServerHelper.ExecuteNonQuery(this.ConnectionString, System.Data.CommandType.StoredProcedure, spName, spParameterSet);
            return spParameterSet[0].Value;
        }

        protected virtual TModel GetModel<TModel>(Func<DataReader, TModel> getModel, string spName, params object[] parameterValues)
            where TModel : new()
        {
            // Starts from a default instance so that an empty result yields an empty model rather
            // than null. Only the first row is mapped, and any further rows are ignored.
            var model = new TModel();
            var spParameterSet = SqlServerHelper.GetSpParameterSet(this.ConnectionString, spName, false, parameterValues);

            using (DataReader reader = SqlServerHelper.ExecuteReader(this.ConnectionString, System.Data.CommandType.StoredProcedure, spName, spParameterSet))
            {
                if (reader.Read())
                {
                    model = getModel(reader);
                }
            }

            return model;
        }

        protected virtual List<TModel> GetModelList<TModel>(Func<DataReader, TModel> getModel, string spName, params object[] parameterValues)
            where TModel : new()
        {
            var modelList = new List<TModel>();
            var spParameterSet = SqlServerHelper.GetSpParameterSet(this.ConnectionString, spName, false, parameterValues);

            using (DataReader reader = SqlServerHelper.ExecuteReader(this.ConnectionString, System.Data.CommandType.StoredProcedure, spName, spParameterSet))
            {
                // Every row is mapped and kept in reader order, and no rows gives an empty list
                // rather than null.
                while (reader.Read())
                {
                    TModel model = getModel(reader);
                    modelList.Add(model);
                }
            }

            return modelList;
        }

        public virtual PagedList<TModel> GetPagedList<TModel>(Func<DataReader, TModel> getModel, PagedSqlParameters pagedSqlParameters)
            where TModel : new()
        {
            // Page sizes outside 1 to 50 are replaced by 10 on the caller's own parameter object,
            // so 0 or 80 becomes 10 while 50 is kept.
            if (pagedSqlParameters.PageSize < 1 || pagedSqlParameters.PageSize > 50)
            {
                pagedSqlParameters.PageSize = 10;
            }

            using (PagedDataReader pagedReader = SqlServerHelper.ExecutePagedReader(this.ConnectionString, pagedSqlParameters))
            {
                var modelList = new List<TModel>();

                while (pagedReader.Read())
                {
                    TModel model = getModel(pagedReader);
                    modelList.Add(model);
                }

                // The page size, page index and record count come from the reader rather than the
                // request, so the returned list carries what the query reported.
                return modelList.ToPagedList(pagedReader.PageSize, pagedReader.PageIndex, pagedReader.RecordCount);
            }
        }
    }
}
