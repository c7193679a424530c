/*
 * Records and reads the login state of a user in a system through stored procedures. A write
 * passes the current login's IP, date and password data, and a read maps one row into a
 * LoginStateModel.
 */
namespace DALNETEC.SqlServerProvider
{
    using System;
    using KudySharp.Data;
    using DALNETEC.Core.Data.IProvider;
    using DALNETEC.Core.Models;

    public sealed class LoginStateProvider : ProviderBase, ILoginStateProvider
    {
        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string nowLoginIp, DateTime nowLoginDate, string password, string passwordSalt)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_LoginState_AddOrEditByUserIdAndSystemId", userId, systemId, nowLoginIp, nowLoginDate, password, passwordSalt);
            // Unlike the other providers, only a return value of exactly 2 counts as success, so 1
            // or any other number gives false.
            return Convert.ToInt32(returnValue) == 2;
        }

        public LoginStateModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return this.GetModel<LoginStateModel>(this.GetLoginStateModel, "SP_DALNETEC_LoginState_GetByUserIdAndSystemId", userId, systemId);
        }

        private LoginStateModel GetLoginStateModel(DataReader reader)
        {
            // Both IP columns have surrounding whitespace trimmed before they reach the model.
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
