/*
 * Writes operation-log entries and returns filtered, paged log listings. Add calls a stored
 * procedure and treats a positive return value as success. GetPagedList builds a
 * PagedSqlParameters object and appends a clause for each filter that was supplied. It then hands
 * the object to ProviderBase.GetPagedList, which maps each row through GetOperationLogModel.
 */
using System;
using KudySharp.Data;
using KudySharp.Utility;
using Dalnetec.IDataProvider;
using Dalnetec.Model;

namespace Dalnetec.SqlServerProvider {
    /// <summary>
    /// 操作日志数据提供器
    /// </summary>
    public sealed class OperationLogProvider : ProviderBase, IOperationLogProvider {
        /// <inheritdoc />
        public bool Add(Guid systemId, Guid userId, string userIp, string title, string content) {
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_OperationLog_Add", systemId, userId, userIp, title, content);
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public IPagedList<OperationLogModel> GetPagedList(Guid? systemId, string userName, string userIp, string title, string content, int pageSize, int pageIndex) {
            // Rows are ordered by CreateDate descending, newest first. ProviderBase replaces the
            // page size given here with 10 if it lies outside 1 to 50.
            PagedSqlParameters pagedSqlParameters = new PagedSqlParameters {
                SelectExpression = "*",
                FromExpression = "[dbo].[OperationLog]",
                MasterTable = "[dbo].[OperationLog]",
                MasterPrimaryKey = "[Id]",
                AutoIncrementKeyMode = false,
                WhereExpression = String.Empty,
                OrderExpression = "[CreateDate]",
                Descending = true,
                MaxPageIndex = 0,
                PageSize = pageSize,
                PageIndex = pageIndex
            };
            // Each supplied filter appends a clause starting with AND, and null or empty filters
            // add nothing. For a userName of "ab" plus a systemId, the result is " AND [UserName]
            // LIKE '%ab%' AND [SystemId]='...'", with the Guid in its hyphenated 36-character
            // form.
            if (!String.IsNullOrEmpty(userName)) {
                pagedSqlParameters.WhereExpression += " AND [UserName] LIKE '%" + SqlServerHelper.EscapeLike(userName) + "%'";
            }
            if (systemId.HasValue) {
                // The Guid is formatted into the quoted literal with its default ToString, so this
                // value does not go through an escape helper.
                pagedSqlParameters.WhereExpression += " AND [SystemId]='" + systemId.Value + "'";
            }
            if (!String.IsNullOrEmpty(userIp)) {
                // UserIp is matched exactly rather than by substring, so an address fragment does
                // not match.
                pagedSqlParameters.WhereExpression += " AND [UserIp]='" + SqlServerHelper.EscapeEqual(userIp) + "'";
            }
            if (!String.IsNullOrEmpty(title)) {
                pagedSqlParameters.WhereExpression += " AND [Title] LIKE '%" + SqlServerHelper.EscapeLike(title) + "%'";
            }
            if (!String.IsNullOrEmpty(content)) {
                pagedSqlParameters.WhereExpression += " AND [Content] LIKE '%" + SqlServerHelper.EscapeLike(content) + "%'";
            }
            return this.GetPagedList(this.GetOperationLogModel, pagedSqlParameters);
        }
        /// <summary>
        /// 转换操作日志
        /// </summary>
        /// <param name="reader">数据源</param>
        private OperationLogModel GetOperationLogModel(DataReader reader) {
            return new OperationLogModel {
                Id = reader.GetGuid("Id"),
                SystemId = reader.GetGuid("SystemId"),
                UserId = reader.GetGuid("UserId"),
                UserName = reader.GetString("UserName").Trim(),
                UserIp = reader.GetString("UserIp").Trim(),
                Title = reader.GetString("Title"),
                Content = reader.GetString("Content"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
