/*
 * Records and reads each user's login state per system through stored procedures. The result row
 * is mapped to a LoginStateModel holding the login count and the current and previous login IP and
 * date.
 */
using System;
using KudySharp.Data;
using DALNETEC.Data.IProvider;
using DALNETEC.Models;

namespace DALNETEC.Data.SqlServerProvider
{
    public sealed class LoginStateProvider : ProviderBase, ILoginStateProvider
    {
        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string nowLoginIp, DateTime nowLoginDate, string password, string passwordSalt)
        {
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_LoginState_AddOrEditByUserIdAndSystemId", userId, systemId, nowLoginIp, nowLoginDate, password, passwordSalt);
            // Success here means a result of exactly 2. A result of 1, or any other value, returns
            // false, unlike the positive-value test the other providers use.
            return Convert.ToInt32(returnValue) == 2;
        }

        public LoginStateModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return GetModel(GetLoginStateModel, "SP_DALNETEC_LoginState_GetByUserIdAndSystemId", userId, systemId);
        }

        private LoginStateModel GetLoginStateModel(DataReader reader)
        {
            return new LoginStateModel
            {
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
