// 代替 KudySharp 框架的 SqlServerHelper（无包源提供）：只含项目调用到的成员，行为按调用方推定。
//
// 这里没有 SQL Server：命令经 MySqlConnector 在 MariaDB 上执行，每次打开连接后设
// sql_mode='MSSQL'（[dbo].[User] 即数据库 dbo 的表 User；反斜杠在字符串字面量中仍是转义符）。
// 调用方传入的是 System.Data.SqlClient.SqlParameter，执行前逐个复制成 MySqlConnector 的参数。
//
// 存储过程的参数取自 information_schema.PARAMETERS（按过程缓存），参数值按位置填入：
// null -> DBNull，枚举 -> 其数值，Guid -> "D" 格式字符串，bool -> 1/0，其余原样。
// CommandType.StoredProcedure 执行为 CALL 名称(?, ...)，参数按顺序传入。
//
// 返回值约定（代替 SQL Server 的 RETURN 状态）：有返回值的存储过程最后执行
//     SELECT <int> AS ReturnValue;
// 即过程产生的【最后一个】结果集的第一行第一列就是返回值。ExecuteNonQuery 把它（转成 int）
// 写入 Direction 为 ReturnValue 的参数（GetSpParameterSet(..., true, ...) 返回数组的 [0]）；
// 最后一个结果集没有行、或过程不产生结果集时，返回值为 0（同 SQL Server 未写 RETURN 时）。
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using MySqlConnector;

namespace KudySharp.Data
{
    public static class SqlServerHelper
    {
        /// <summary>
        /// 缓存：连接字符串 + 过程名 -> 输入参数名（按声明顺序）
        /// </summary>
        private static readonly ConcurrentDictionary<string, string[]> parameterCache
            = new ConcurrentDictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 取存储过程的参数（每次返回新的 SqlParameter），并把 parameterValues 按位置填入。
        /// includeReturnValueParameter 为 true 时 [0] 是 @RETURN_VALUE（Direction = ReturnValue）。
        /// 值的个数与过程的参数个数不同时抛出 ArgumentException。
        /// </summary>
        public static SqlParameter[] GetSpParameterSet(string connectionString, string spName, bool includeReturnValueParameter, params object[] parameterValues)
        {
            string[] names = parameterCache.GetOrAdd(connectionString + "\n" + spName, k => DiscoverSpParameters(connectionString, spName));
            object[] values = parameterValues ?? new object[0];
            if (values.Length != names.Length)
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    "Stored procedure '{0}' has {1} parameter(s) but {2} value(s) were given.", spName, names.Length, values.Length));

            List<SqlParameter> result = new List<SqlParameter>();
            if (includeReturnValueParameter)
                result.Add(new SqlParameter("@RETURN_VALUE", SqlDbType.Int) { Direction = ParameterDirection.ReturnValue });
            for (int i = 0; i < names.Length; i++)
                result.Add(new SqlParameter("@" + names[i], ToDbValue(values[i])));
            return result.ToArray();
        }

        /// <summary>
        /// 执行命令并返回受影响的行数；Direction 为 ReturnValue 的参数得到返回值（见文件头的约定）
        /// </summary>
        public static int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (MySqlConnection connection = OpenConnection(connectionString))
            using (MySqlCommand command = CreateCommand(connection, commandType, commandText, commandParameters))
            using (MySqlDataReader reader = command.ExecuteReader())
            {
                object returnValue = null;
                do
                {
                    if (reader.FieldCount > 0)
                        returnValue = reader.Read() ? reader.GetValue(0) : null;
                } while (reader.NextResult());

                if (commandParameters != null)
                {
                    foreach (SqlParameter parameter in commandParameters)
                    {
                        if (parameter.Direction == ParameterDirection.ReturnValue)
                        {
                            parameter.Value = returnValue == null || returnValue == DBNull.Value
                                ? 0 : Convert.ToInt32(returnValue, CultureInfo.InvariantCulture);
                            break;
                        }
                    }
                }
                return reader.RecordsAffected;
            }
        }

        /// <summary>
        /// 执行命令，返回读取第一个结果集的 DataReader；它拥有连接，Dispose 时关闭
        /// </summary>
        public static DataReader ExecuteReader(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            MySqlConnection connection = OpenConnection(connectionString);
            try
            {
                MySqlCommand command = CreateCommand(connection, commandType, commandText, commandParameters);
                return new DataReader(command.ExecuteReader(), connection);
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }

        /// <summary>
        /// 传统分页：先 SELECT COUNT(*) 得到总记录数，把页码限制在 1 到总页数（至少 1 页），再执行
        /// SELECT {SelectExpression} FROM {FromExpression} WHERE 1=1{WhereExpression}
        /// ORDER BY {OrderExpression}[ DESC] LIMIT 每页数 OFFSET (页码-1)*每页数。
        /// 返回的读取器带有实际使用的 PageSize、PageIndex、RecordCount。
        /// </summary>
        public static PagedDataReader ExecutePagedReader(string connectionString, PagedSqlParameters pagedSqlParameters)
        {
            PagedSqlParameters p = pagedSqlParameters;
            int pageSize = Math.Max(1, p.PageSize);
            string fromWhere = " FROM " + p.FromExpression + " WHERE 1=1" + (p.WhereExpression ?? "");

            MySqlConnection connection = OpenConnection(connectionString);
            try
            {
                int recordCount;
                using (MySqlCommand countCommand = new MySqlCommand("SELECT COUNT(*)" + fromWhere, connection))
                {
                    recordCount = Convert.ToInt32(countCommand.ExecuteScalar(), CultureInfo.InvariantCulture);
                }
                int pageCount = recordCount < 1 ? 1 : (recordCount + pageSize - 1) / pageSize;
                int pageIndex = Math.Min(Math.Max(1, p.PageIndex), pageCount);

                StringBuilder sql = new StringBuilder();
                sql.Append("SELECT ").Append(p.SelectExpression).Append(fromWhere);
                if (!string.IsNullOrEmpty(p.OrderExpression))
                {
                    sql.Append(" ORDER BY ").Append(p.OrderExpression);
                    if (p.Descending)
                        sql.Append(" DESC");
                }
                sql.Append(" LIMIT ").Append(pageSize.ToString(CultureInfo.InvariantCulture))
                   .Append(" OFFSET ").Append(((long)(pageIndex - 1) * pageSize).ToString(CultureInfo.InvariantCulture));

                MySqlCommand command = new MySqlCommand(sql.ToString(), connection);
                return new PagedDataReader(command.ExecuteReader(), connection, pageSize, pageIndex, recordCount);
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }

        /// <summary>
        /// 按原顺序以逗号连接（Guid 为 "D" 格式）；null 或空集合得到 ""
        /// </summary>
        public static string ToCommaString<T>(IEnumerable<T> values)
        {
            return values == null ? "" : string.Join(",", values);
        }

        /// <summary>
        /// 用于拼入 LIKE '...' 的文本：单引号加倍，% 与 _ 按字面匹配，反斜杠按字面匹配
        /// （MariaDB 在字符串字面量和 LIKE 中都把反斜杠当转义符）。null 得到 ""。
        /// </summary>
        public static string EscapeLike(string value)
        {
            if (value == null)
                return "";
            StringBuilder sb = new StringBuilder(value.Length + 8);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append(@"\\\\"); break; // 字面量得到 \\，LIKE 得到 \
                    case '%': sb.Append(@"\\%"); break;    // 字面量得到 \%，LIKE 得到 %
                    case '_': sb.Append(@"\\_"); break;
                    case '\'': sb.Append("''"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 用于拼入 = '...' 的文本：单引号和反斜杠加倍。null 得到 ""。
        /// </summary>
        public static string EscapeEqual(string value)
        {
            if (value == null)
                return "";
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private static MySqlConnection OpenConnection(string connectionString)
        {
            MySqlConnection connection = new MySqlConnection(connectionString);
            try
            {
                connection.Open();
                using (MySqlCommand command = new MySqlCommand("SET sql_mode='MSSQL'", connection))
                {
                    command.ExecuteNonQuery();
                }
                return connection;
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }

        private static MySqlCommand CreateCommand(MySqlConnection connection, CommandType commandType, string commandText, SqlParameter[] commandParameters)
        {
            MySqlCommand command = new MySqlCommand { Connection = connection };
            List<string> placeholders = new List<string>();
            if (commandParameters != null)
            {
                foreach (SqlParameter parameter in commandParameters)
                {
                    if (parameter.Direction == ParameterDirection.ReturnValue)
                        continue;
                    string name = commandType == CommandType.StoredProcedure
                        ? "@p" + placeholders.Count.ToString(CultureInfo.InvariantCulture)
                        : parameter.ParameterName;
                    placeholders.Add(name);
                    command.Parameters.AddWithValue(name, parameter.Value ?? DBNull.Value);
                }
            }
            command.CommandText = commandType == CommandType.StoredProcedure
                ? "CALL " + commandText + "(" + string.Join(", ", placeholders) + ")"
                : commandText;
            return command;
        }

        private static string[] DiscoverSpParameters(string connectionString, string spName)
        {
            // [dbo].[Name]、dbo.Name 或 Name；没有库名时用连接的当前库
            string[] parts = spName.Replace("[", "").Replace("]", "").Replace("`", "").Split('.');
            string name = parts[parts.Length - 1];
            string schema = parts.Length > 1 ? parts[parts.Length - 2] : null;

            using (MySqlConnection connection = OpenConnection(connectionString))
            {
                using (MySqlCommand command = new MySqlCommand(
                    "SELECT COUNT(*) FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = IFNULL(@schema, DATABASE())"
                    + " AND ROUTINE_NAME = @name AND ROUTINE_TYPE = 'PROCEDURE'", connection))
                {
                    command.Parameters.AddWithValue("@schema", (object)schema ?? DBNull.Value);
                    command.Parameters.AddWithValue("@name", name);
                    if (Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture) == 0)
                        throw new ArgumentException("Stored procedure '" + spName + "' was not found.", "spName");
                }
                List<string> names = new List<string>();
                using (MySqlCommand command = new MySqlCommand(
                    "SELECT PARAMETER_NAME FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = IFNULL(@schema, DATABASE())"
                    + " AND SPECIFIC_NAME = @name AND ROUTINE_TYPE = 'PROCEDURE' ORDER BY ORDINAL_POSITION", connection))
                {
                    command.Parameters.AddWithValue("@schema", (object)schema ?? DBNull.Value);
                    command.Parameters.AddWithValue("@name", name);
                    using (MySqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            names.Add(reader.GetString(0));
                    }
                }
                return names.ToArray();
            }
        }

        private static object ToDbValue(object value)
        {
            if (value == null || value == DBNull.Value)
                return DBNull.Value;
            if (value is Enum)
                return Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture);
            if (value is Guid)
                return ((Guid)value).ToString("D");
            if (value is bool)
                return (bool)value ? 1 : 0;
            return value;
        }
    }
}
