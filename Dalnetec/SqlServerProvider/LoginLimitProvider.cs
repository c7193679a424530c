/*
 * Persists and loads one login-limit record per user and system pair through stored procedures,
 * with ProviderBase handling the connection, parameter building and row reading. Writes go through
 * a single add-or-edit procedure and report success from its return value; reads map the first
 * returned row with GetLoginLimitModel.
 */
using System;
using KudySharp.Data;
using Dalnetec.IDataProvider;
using Dalnetec.Model;

namespace Dalnetec.SqlServerProvider {
    /// <summary>
    /// 登录限制数据提供器
    /// </summary>
    public sealed class LoginLimitProvider : ProviderBase, ILoginLimitProvider {
        /// <inheritdoc />
        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, bool loginEnabled, bool ipLimited, string allowedIpSet, bool timeLimited, TimeSpan allowedBeginTimeOfDay, TimeSpan allowedEndTimeOfDay) {
            // The two TimeSpan bounds are sent as strings from TimeSpan.ToString, so 8 hours 30
            // minutes goes as "08:30:00". Values are passed by position with no names, so their
            // order must match the procedure's parameters.
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_LoginLimit_AddOrEditByUserIdAndSystemId", userId, systemId, loginEnabled, ipLimited, allowedIpSet, timeLimited, allowedBeginTimeOfDay.ToString(), allowedEndTimeOfDay.ToString());
            // Any positive return value counts as success; zero or a negative value gives false.
            return Convert.ToInt32(result) > 0;
        }
        /// <inheritdoc />
        public LoginLimitModel GetByUserIdAndSystemId(Guid userId, Guid systemId) {
            return this.GetModel(this.GetLoginLimitModel, "SP_Dalnetec_LoginLimit_GetByUserIdAndSystemId", userId, systemId);
        }
        /// <summary>
        /// 转换登录限制
        /// </summary>
        /// <param name="reader">数据源</param>
        private LoginLimitModel GetLoginLimitModel(DataReader reader) {
            // Columns are read by name, so these names must match the procedure's result set.
            return new LoginLimitModel {
                UserId = reader.GetGuid("UserId"),
                SystemId = reader.GetGuid("SystemId"),
                LoginEnabled = reader.GetBoolean("LoginEnabled"),
                IpLimited = reader.GetBoolean("IpLimited"),
                AllowedIpSet = reader.GetString("AllowedIpSet"),
                TimeLimited = reader.GetBoolean("TimeLimited"),
                AllowedBeginTimeOfDay = reader.GetTimeSpan("AllowedBeginTimeOfDay"),
                AllowedEndTimeOfDay = reader.GetTimeSpan("AllowedEndTimeOfDay"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
