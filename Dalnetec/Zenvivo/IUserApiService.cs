namespace Dalnetec.Zenvivo
{
    using Dalnetec.Model;
    using System;
    using System.ServiceModel;

    /// <summary>
    /// WCF service contract. Parameter names and order shape the wire messages, so renaming or
    /// reordering them breaks clients built against this contract. AutoLogin authenticates with the
    /// salt returned by an earlier login instead of a password, and login times are passed in by
    /// the caller.
    /// </summary>
    [ServiceContract]
    public interface IUserApiService
    {
        /// <summary>
        /// 登录。
        /// </summary>
        /// <param name="systemId">系统Id。</param>
        /// <param name="userName">用户名。</param>
        /// <param name="password">密码。</param>
        /// <param name="loginIp">登录IP。</param>
        /// <param name="loginDate">登录时间。</param>
        [OperationContract]
        LoginedUserModel Login(Guid systemId, string userName, string password, string loginIp, DateTime loginDate);

        /// <summary>
        /// 自动登录。
        /// </summary>
        /// <param name="systemId">系统Id。</param>
        /// <param name="userId">用户Id。</param>
        /// <param name="passwordSalt">上次登录时返回的密码盐。</param>
        /// <param name="loginIp">登录IP。</param>
        /// <param name="loginDate">登录时间。</param>
        [OperationContract]
        LoginedUserModel AutoLogin(Guid systemId, Guid userId, string passwordSalt, string loginIp, DateTime loginDate);

        /// <summary>
        /// 修改密码。
        /// </summary>
        /// <param name="userName">用户名。</param>
        /// <param name="oldPassword">原密码。</param>
        /// <param name="newPassword">新密码。</param>
        [OperationContract]
        bool ChangePassword(string userName, string oldPassword, string newPassword);

        /// <summary>
        /// 添加操作日志。
        /// </summary>
        /// <param name="systemId">系统Id。</param>
        /// <param name="userId">用户Id。</param>
        /// <param name="userIp">用户IP。</param>
        /// <param name="title">日志标题。</param>
        /// <param name="content">日志内容。</param>
        [OperationContract]
        bool AddOperationLog(Guid systemId, Guid userId, string userIp, string title, string content);
    }
}
