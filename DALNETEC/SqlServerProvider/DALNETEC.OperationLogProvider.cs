/*
 * Writes and pages operation-log rows in SQL Server. Add passes its five values to a stored
 * procedure and reads success from the numeric return value. GetPagedList describes the query as a
 * PagedSqlParameters object, adds one WHERE clause for each filter the caller supplies, and hands
 * it with the GetOperationLogModel mapper to the inherited paging routine.
 */
using System;
using DALNETEC.Core.Data.IProvider;
using KudySharp.Utility;

using DALNETEC.Core.Models;
using KudySharp.Data;

namespace DALNETEC.SqlServerProvider
{
    /// <summary>
    /// 操作日志数据接口的SQL Server实现
    /// </summary>
    public sealed class OperationLogProvider : ProviderBase, IOperationLogProvider
    {
        public bool Add(Guid systemId, Guid userId, string userIp, string title, string content)
        {
            object resultObj = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_OperationLog_Add",
                systemId, userId, userIp, title, content);
            // Convert.ToInt32 maps a null result to 0, so a null, zero or negative return value
            // all yield false.
            return Convert.ToInt32(resultObj) > 0;
        }

        public PagedList<OperationLogModel> GetPagedList(Guid? systemId, string userName, string userIp, string title, string content, int pageSize, int pageIndex)
        {
            // Rows are always ordered by CreateDate, newest first, and the table and key settings
            // are fixed; only the page size and page index come from the caller.
            PagedSqlParameters parameters = new PagedSqlParameters()
            {
                SelectExpression = "*",
                FromExpression = "[dbo].[OperationLog]",
                MasterTable = "[dbo].[OperationLog]", MasterPrimaryKey = "[Id]", AutoIncrementKeyMode = false,
                WhereExpression = string.Empty,
                OrderExpression = "[CreateDate]",
                Descending = true, MaxPageIndex = 0, PageSize = pageSize, PageIndex = pageIndex
            };
            // Each filter is skipped when null or empty and otherwise appends a clause that starts
            // with " AND ", so the supplied filters combine; if escaping leaves "ab" and "x"
            // unchanged, userName "ab" with title "x" gives " AND [UserName] LIKE '%ab%' AND
            // [Title] LIKE '%x%'".
            if (!string.IsNullOrEmpty(userName))
            {
                parameters.WhereExpression += " AND [UserName] LIKE '%" + SqlServerHelper.EscapeLike(userName) + "%'";
            }
            if (systemId != null)
            {
                // SystemId is matched exactly on the Guid's default string form, while name, title
                // and content use substring matches.
                parameters.WhereExpression += " AND [SystemId]='" + systemId.Value.ToString() + "'";
            }
            if (!string.IsNullOrEmpty(userIp))
            {
                parameters.WhereExpression += " AND [UserIp]='" + SqlServerHelper.EscapeEqual(userIp) + "'";
            }
            if (!string.IsNullOrEmpty(title))
            {
                parameters.WhereExpression += " AND [Title] LIKE '%" + SqlServerHelper.EscapeLike(title) + "%'";
            }
            if (!string.IsNullOrEmpty(content))
            {
                parameters.WhereExpression += " AND [Content] LIKE '%" + SqlServerHelper.EscapeLike(content) + "%'";
            }
            return GetPagedList(GetOperationLogModel, parameters);
        }

        /// <summary>
        /// UserName and UserIp are trimmed of surrounding whitespace, while Title and Content are
        /// returned as read.
        /// </summary>
        private OperationLogModel GetOperationLogModel(DataReader reader)
        {
            return new OperationLogModel()
            {
                Id = reader.GetGuid("Id"),
                SystemId = reader.GetGuid("SystemId"),
                UserId = reader.GetGuid("UserId"),
                UserName = reader.GetString("UserName").Trim(),
                UserIp = reader.GetString("UserIp").Trim(),
                Title = reader.GetString("Title"),
                Content = reader.GetString("Content"),
                CreateDate = reader.GetDateTime("CreateDate")
            };
        }
    }
}
