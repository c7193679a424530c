using System;
using System.ServiceModel;
using DALNETEC.Core.Models;

namespace DALNETEC.Core.Modules
{
    /// <summary>
    /// The service contract(WCF) of user api service.
    /// </summary>
    [ServiceContract]
    public interface IUserApiService
    {
        /// <summary>
        /// Login.
        /// </summary>
        [OperationContract]
        LoginedUserModel Login(Guid systemId, string userName, string password, string loginIp, DateTime loginDate);

        /// <summary>
        /// Login by user id and password salt.
        /// </summary>
        [OperationContract]
        LoginedUserModel AutoLogin(Guid systemId, Guid userId, string passwordSalt, string loginIp, DateTime loginDate);

        /// <summary>
        /// Change user's password.
        /// </summary>
        [OperationContract]
        bool ChangePassword(string userName, string oldPassword, string newPassword);

        /// <summary>
        /// Add operation log.
        /// </summary>
        [OperationContract]
        bool AddOperationLog(Guid systemId, Guid userId, string userIp, string title, string content);
    }
}
