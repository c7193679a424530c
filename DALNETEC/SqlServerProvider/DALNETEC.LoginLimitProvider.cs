/*
 * Stores and reads one login-limit record per user and system pair through stored procedures,
 * building on ProviderBase. A write passes every setting in one call. A read maps the single
 * returned row into a LoginLimitModel through GetLoginLimitModel.
 */
namespace DALNETEC.SqlServerProvider
{
    using System;
    using KudySharp.Data;
    using DALNETEC.Core.Data.IProvider;
    using DALNETEC.Core.Models;

    public sealed class LoginLimitProvider : ProviderBase, ILoginLimitProvider
    {
        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, bool loginEnabled, bool ipLimited, string allowedIpSet, bool timeLimited, TimeSpan allowedBeginTimeOfDay, TimeSpan allowedEndTimeOfDay)
        {
            // The two time-of-day bounds are sent as text from TimeSpan.ToString, so 8 hours 30
            // minutes goes as "08:30:00". The result below is true only when the procedure's
            // return value is positive.
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_LoginLimit_AddOrEditByUserIdAndSystemId", userId, systemId, loginEnabled, ipLimited, allowedIpSet, timeLimited, allowedBeginTimeOfDay.ToString(), allowedEndTimeOfDay.ToString());
            return Convert.ToInt32(returnValue) > 0;
        }

        public LoginLimitModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return this.GetModel<LoginLimitModel>(this.GetLoginLimitModel, "SP_DALNETEC_LoginLimit_GetByUserIdAndSystemId", userId, systemId);
        }

        private LoginLimitModel GetLoginLimitModel(DataReader reader)
        {
            // Columns are read by name, and the two time bounds come back as TimeSpan values
            // rather than the strings used for writing.
            return new LoginLimitModel
            {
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
