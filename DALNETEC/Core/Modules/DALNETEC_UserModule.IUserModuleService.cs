/*
 * Service contract for the user module, called over a channel by ServiceContextBase: password
 * login and cookie-based auto-login return a LoginedUserModel or null, alongside password change
 * and operation-log recording.
 */
using System;
using System.ServiceModel;
using DALNETEC.Models;

namespace DALNETEC.Core.Modules
{
	[ServiceContract(Namespace="http://dalnetec.services.example/DALNETEC_UserModule")]
	public interface IUserModuleService
	{
		[OperationContract]
		LoginedUserModel Login(Guid systemId, string userName, string password, string loginIp, DateTime loginDate);

		[OperationContract]
		LoginedUserModel AutoLogin(Guid systemId, Guid userId, string passwordSalt, string loginIp, DateTime loginDate);

		[OperationContract]
		bool ChangePassword(string userName, string oldPassword, string newPassword);

		[OperationContract]
		bool AddOperationLog(Guid systemId, Guid userId, string userIp, string title, string content);
	}
}
