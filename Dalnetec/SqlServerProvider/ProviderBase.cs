/*
 * Provides the shared data-access helpers that every SQL Server provider here inherits. Each
 * helper reads ConnectionString, asks SqlServerHelper for the stored procedure's parameter set
 * filled with the given values, and then executes it. Non-query calls return the first parameter's
 * value, GetModel maps at most one row, GetModelList maps every row, and GetPagedList runs a paged
 * query built from PagedSqlParameters. The caller supplies the row mapping as a function over the
 * open DataReader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using KudySharp.Data;
using KudySharp.Utility;
using Dalnetec.Zenvivo;

namespace Dalnetec.SqlServerProvider {
    /// <summary>
    /// Provider抽象基类
    /// </summary>
    public abstract class ProviderBase {
        /// <summary>
        /// 获取数据库连接字符串
        /// </summary>
        protected virtual string ConnectionString {
            get {
                // The getter is evaluated on every helper call, and derived classes can override
                // it to use a different connection string.
                return ZenvivoConfigs.Dalnetec_Db_ConnectionString;
            }
        }
        /// <summary>
        /// 执行不返回数据集(一个返回值参数)的存储过程,返回返回值参数的值
        /// </summary>
        /// <param name="spName">存储过程名称</param>
        /// <param name="parameterValues">存储过程的参数值</param>
        protected virtual object ExecuteNonQueryWithReturnValueParameter(string spName, params object[] parameterValues) {
            // 通过存储过程的名称获取它的参数
            SqlParameter[] commandParameters = SqlServerHelper.GetSpParameterSet(this.ConnectionString, spName, true, parameterValues);
            // 执行不返回数据集对象的SQL字符串命令
            SqlServerHelper.ExecuteNonQuery(this.ConnectionString, CommandType.StoredProcedure, spName, commandParameters);
            // 返回ReturnValue值
            return commandParameters[0].Value;
        }
        /// <summary>
        /// 执行返回对象的存储过程
        /// </summary>
        /// <param name="getModel">转换方法</param>
        /// <param name="spName">存储过程名称</param>
        /// <param name="parameterValues">存储过程的参数值</param>
        protected virtual TModel GetModel<TModel>(Func<DataReader, TModel> getModel, string spName, params object[] parameterValues) where TModel : new() {
            // The model starts as a default instance, so a procedure that returns no rows yields
            // an empty model rather than null. Only the first row is mapped; any further rows are
            // ignored.
            TModel model = new TModel();
            // 通过存储过程的名称获取它的参数
            SqlParameter[] commandParameters = SqlServerHelper.GetSpParameterSet(this.ConnectionString, spName, false, parameterValues);
            // The using block disposes the reader once mapping is done, even if getModel throws.
            using (DataReader reader = SqlServerHelper.ExecuteReader(this.ConnectionString, CommandType.StoredProcedure, spName, commandParameters)) {
                if (reader.Read()) {
                    model = getModel(reader);
                }
            }
            return model;
        }
        /// <summary>
        /// 执行返回对象集合的存储过程
        /// </summary>
        /// <param name="getModel">转换方法</param>
        /// <param name="spName">存储过程名称</param>
        /// <param name="parameterValues">存储过程的参数值</param>
        protected virtual IList<TModel> GetModelList<TModel>(Func<DataReader, TModel> getModel, string spName, params object[] parameterValues) where TModel : new() {
            List<TModel> list = new List<TModel>();
            // 通过存储过程的名称获取它的参数
            SqlParameter[] commandParameters = SqlServerHelper.GetSpParameterSet(this.ConnectionString, spName, false, parameterValues);
            using (DataReader reader = SqlServerHelper.ExecuteReader(this.ConnectionString, CommandType.StoredProcedure, spName, commandParameters)) {
                // Every row is mapped in order. An empty result gives an empty list, never null.
                while (reader.Read()) {
                    TModel model = getModel(reader);
                    list.Add(model);
                }
            }
            return list;
        }
        /// <summary>
        /// 获取分页结果集
        /// </summary>
        /// <param name="getModel">转换方法</param>
        /// <param name="pagedSqlParameters">分页参数</param>
        /// <returns>返回分页后的结果集合</returns>
        public virtual PagedList<TModel> GetPagedList<TModel>(Func<DataReader, TModel> getModel, PagedSqlParameters pagedSqlParameters) where TModel : new() {
            // Page sizes below 1 or above 50 are reset to 10, so 0 or 100 becomes 10 while 50 is
            // kept. The reset is written into the caller's PagedSqlParameters object.
            if (pagedSqlParameters.PageSize < 1 || pagedSqlParameters.PageSize > 50) {
                pagedSqlParameters.PageSize = 10;
            }
            using (PagedDataReader reader = SqlServerHelper.ExecutePagedReader(this.ConnectionString, pagedSqlParameters)) {
                List<TModel> list = new List<TModel>();
                while (reader.Read()) {
                    TModel model = getModel(reader);
                    list.Add(model);
                }
                // Page size, index and record count come from the reader rather than the request,
                // so the returned list reflects the values the query reported.
                return list.ToPagedList(reader.PageSize, reader.PageIndex, reader.RecordCount);
            }
        }
    }
}
