using System;
using System.ServiceModel;
using DALNETEC.Models;

namespace DALNETEC.Core.Modules
{
    /// <summary>
    ///     用户模块的服务接口。
    /// </summary>
    [ServiceContract(Namespace = "http://dalnetec.example/DALNETEC_UserModule_1_0_0")]
    public interface IUserModuleService
    {
        /// <summary>
        ///     使用ChannelContext.CreateClient创建的客户端与服务端进行通信时，调用该方法提交登录请求。
        /// </summary>
        /// <param name="systemId">系统ID。</param>
        /// <param name="userName">用户名。</param>
        /// <param name="password">密码。</param>
        /// <param name="loginIp">登录IP。</param>
        /// <param name="loginDate">登录日期时间。</param>
        /// <returns>登录成功则返回当前登录用户的信息，否则返回null。</returns>
        [OperationContract]
        LoginedUserModel Login(Guid systemId, string userName, string password, string loginIp, DateTime loginDate);

        /// <summary>
        ///     自动登录。
        /// </summary>
        /// <param name="systemId">系统ID。</param>
        /// <param name="userName">用户名。</param>
        /// <param name="password">密码。</param>
        /// <returns>登录成功则返回当前登录用户的信息，否则返回null。</returns>
        [OperationContract]
        LoginedUserModel AutoLogin(Guid systemId, string userName, string password);

        /// <summary>
        ///     修改用户密码。
        /// </summary>
        /// <param name="userName">用户名。</param>
        /// <param name="oldPassword">旧的密码。</param>
        /// <param name="newPassword">新的密码。</param>
        /// <returns>修改成功则返回true，否则返回false。</returns>
        [OperationContract]
        bool ChangePassword(string userName, string oldPassword, string newPassword);

        /// <summary>
        ///     添加操作日志。
        /// </summary>
        /// <param name="systemId">系统编号。</param>
        /// <param name="userId">用户编号。</param>
        /// <param name="userIp">用户IP。</param>
        /// <param name="title">标题（30个字内）。</param>
        /// <param name="content">内容（3000个字内）。</param>
        /// <returns>添加成功则返回true，否则返回false。</returns>
        [OperationContract]
        bool AddOperationLog(Guid systemId, Guid userId, string userIp, string title, string content);
    }
}
