/*
 * Reads and writes per-user, per-system login restrictions through stored procedures run by
 * ProviderBase: an enabled flag, an IP allow set and a daily time window. The save path counts a
 * positive procedure result as success. The read path maps at most one row to a LoginLimitModel.
 */
using System;
using KudySharp.Data;
using DALNETEC.Data.IProvider;
using DALNETEC.Models;

namespace DALNETEC.Data.SqlServerProvider
{
    public sealed class LoginLimitProvider : ProviderBase, ILoginLimitProvider
    {
        public bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, bool loginEnabled, bool ipLimited, string allowedIpSet, bool timeLimited, TimeSpan allowedBeginTimeOfDay, TimeSpan allowedEndTimeOfDay)
        {
            // Both time-of-day bounds are sent as strings from TimeSpan.ToString, so 8 hours 30
            // minutes becomes "08:30:00". The values are passed in this order, which must match
            // the procedure's parameters.
            var returnValue = ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_LoginLimit_AddOrEditByUserIdAndSystemId", userId, systemId, loginEnabled, ipLimited, allowedIpSet, timeLimited, allowedBeginTimeOfDay.ToString(), allowedEndTimeOfDay.ToString());
            // A null result converts to 0 and so gives false.
            return Convert.ToInt32(returnValue) > 0;
        }

        public LoginLimitModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return GetModel(GetLoginLimitModel, "SP_DALNETEC_LoginLimit_GetByUserIdAndSystemId", userId, systemId);
        }

        /// <summary>
        /// Maps the current reader row. The two time bounds are read back as TimeSpan values even
        /// though they are written as strings.
        /// </summary>
        private LoginLimitModel GetLoginLimitModel(DataReader reader)
        {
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
