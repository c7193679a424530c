/*
 * Writes operation log entries and pages through them with optional filters. Add hands its values
 * to a stored procedure. GetPagedList builds a WHERE fragment from the filters and lets
 * ProviderBase run a paged query over the OperationLog table, newest first.
 */
using System;
using KudySharp.Data;
using KudySharp.Utility;
using DALNETEC.Data.IProvider;
using DALNETEC.Models;

namespace DALNETEC.Data.SqlServerProvider
{
    public sealed class OperationLogProvider : ProviderBase, IOperationLogProvider
    {
        public bool Add(Guid systemId, Guid userId, string userIp, string title, string content)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_OperationLog_Add", systemId, userId, userIp, title, content);
            return Convert.ToInt32(returnValue) > 0;
        }

        public PagedList<OperationLogModel> GetPagedList(Guid? systemId, string userName, string userIp, string title, string content, int pageSize, int pageIndex)
        {
            // Rows are ordered by CreateDate descending. ProviderBase later resets any PageSize
            // outside 1..50 to 10.
            var parameters = new PagedSqlParameters()
            {
                SelectExpression = "*",
                FromExpression = "[dbo].[OperationLog]",
                MasterTable = "[dbo].[OperationLog]",
                MasterPrimaryKey = "[Id]",
                AutoIncrementKeyMode = false,
                WhereExpression = string.Empty,
                OrderExpression = "[CreateDate]",
                Descending = true,
                MaxPageIndex = 0,
                PageSize = pageSize,
                PageIndex = pageIndex,
            };
            // Each filter that is set appends a clause starting with " AND", in this order; with
            // no filters the expression stays empty. For userName "bob" and a systemId, it becomes
            // " AND [UserName] LIKE '%bob%' AND [SystemId]='<guid>'". Null and empty strings both
            // skip their filter, and text goes through the helper's escaping before it is placed
            // inside quotes.
            if (!string.IsNullOrEmpty(userName))
                parameters.WhereExpression += string.Format(" AND [UserName] LIKE '%{0}%'", SqlServerHelper.EscapeLike(userName));
            // The Guid is written in its default hyphenated form inside quotes.
            if (systemId.HasValue)
                parameters.WhereExpression += string.Format(" AND [SystemId]='{0}'", systemId.Value);
            // The IP is matched exactly, not as a substring, so it uses the equality escape rather
            // than the LIKE one.
            if (!string.IsNullOrEmpty(userIp))
                parameters.WhereExpression += string.Format(" AND [UserIp]='{0}'", SqlServerHelper.EscapeEqual(userIp));
            if (!string.IsNullOrEmpty(title))
                parameters.WhereExpression += string.Format(" AND [Title] LIKE '%{0}%'", SqlServerHelper.EscapeLike(title));
            if (!string.IsNullOrEmpty(content))
                parameters.WhereExpression += string.Format(" AND [Content] LIKE '%{0}%'", SqlServerHelper.EscapeLike(content));
            return GetPagedList(GetOperationLogModel, parameters);
        }

        /// <summary>
        /// UserName and UserIp are trimmed; Title and Content are kept as stored.
        /// </summary>
        private OperationLogModel GetOperationLogModel(DataReader reader)
        {
            return new OperationLogModel
            {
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
