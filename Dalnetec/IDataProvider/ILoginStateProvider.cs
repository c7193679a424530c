/*
 * WCF contract that records and reads a user's login state in a system: current login IP and date,
 * plus a password and its salt.
 */
using System;
using System.ServiceModel;
using Dalnetec.Model;

namespace Dalnetec.IDataProvider
{
    [ServiceContract]
    public interface ILoginStateProvider
    {
        [OperationContract]
        bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string nowLoginIp, DateTime nowLoginDate, string password, string passwordSalt);
        [OperationContract]
        LoginStateModel GetByUserIdAndSystemId(Guid userId, Guid systemId);
    }
}
