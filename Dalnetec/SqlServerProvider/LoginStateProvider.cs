/*
 * Records and reads the per-user, per-system login state through stored procedures on
 * ProviderBase. The add-or-edit call passes the current login IP and time along with the password
 * and salt, and the read maps the login count plus the current and last login IP and date.
 */
using System;
using KudySharp.Data;
using Dalnetec.IDataProvider;
using Dalnetec.Model;

namespace Dalnetec.SqlServerProvider {
    /// <summary>
    /// 登录状态数据提供器
    /// </summary>
    public sealed class LoginStateProvider : ProviderBase, ILoginStateProvider {
        /// <inheritdoc />
        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string nowLoginIp, DateTime nowLoginDate, string password, string passwordSalt) {
            object result = this.ExecuteNonQueryWithReturnValueParameter("SP_Dalnetec_LoginState_AddOrEditByUserIdAndSystemId", userId, systemId, nowLoginIp, nowLoginDate, password, passwordSalt);
            // Success here requires a return value of exactly 2, unlike the greater-than-zero test
            // the other providers use; a result of 1 or 3 gives false.
            return Convert.ToInt32(result) == 2;
        }
        /// <inheritdoc />
        public LoginStateModel GetByUserIdAndSystemId(Guid userId, Guid systemId) {
            // When no row exists, the base returns a new LoginStateModel with default values
            // rather than null.
            return this.GetModel(this.GetLoginStateModel, "SP_Dalnetec_LoginState_GetByUserIdAndSystemId", userId, systemId);
        }
        /// <summary>
        /// 转换登录状态
        /// </summary>
        /// <param name="reader">数据源</param>
        private LoginStateModel GetLoginStateModel(DataReader reader) {
            return new LoginStateModel {
                UserId = reader.GetGuid("UserId"),
                SystemId = reader.GetGuid("SystemId"),
                LoginCount = reader.GetInt32("LoginCount"),
                NowLoginIp = reader.GetString("NowLoginIp").Trim(),
                LastLoginIp = reader.GetString("LastLoginIp").Trim(),
                NowLoginDate = reader.GetDateTime("NowLoginDate"),
                LastLoginDate = reader.GetDateTime("LastLoginDate"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
