/*
 * WCF contract that stores and reads one login-limit record per user and system: login enabled, an
 * allowed IP set, and an allowed time-of-day window.
 */
using System;
using System.ServiceModel;
using Dalnetec.Model;

namespace Dalnetec.IDataProvider
{
    [ServiceContract]
    public interface ILoginLimitProvider
    {
        [OperationContract]
        bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, bool loginEnabled, bool ipLimited, string allowedIpSet, bool timeLimited, TimeSpan allowedBeginTimeOfDay, TimeSpan allowedEndTimeOfDay);
        [OperationContract]
        LoginLimitModel GetByUserIdAndSystemId(Guid userId, Guid systemId);
    }
}
