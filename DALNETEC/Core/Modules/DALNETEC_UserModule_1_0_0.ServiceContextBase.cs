/*
 * Gives each application one lazily created context of type TContext that wraps
 * UserModuleServiceProxy. Subclasses supply the system ID and client IP, and every login, logout,
 * password or log call forwards them to the proxy. The logged-in user is not cached here but
 * fetched from the proxy on each read of User, so it follows the session and cookie state.
 */
using System;
using KudySharp.Frameworks.ModuleFramework;
using DALNETEC.Models;

namespace DALNETEC.Core.Modules
{
    public abstract class ServiceContextBase<TContext> where TContext : ServiceContextBase<TContext>, new()
    {
        private static readonly object syncRoot = new object();
        /// <summary>
        /// The field is volatile so a thread that sees a non-null reference outside the lock also
        /// sees a fully constructed instance.
        /// </summary>
        private static volatile ServiceContextBase<TContext> instance;

        /// <summary>
        ///     获取或初始化当前的应用程序服务上下文。
        /// </summary>
        public static ServiceContextBase<TContext> Current
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Checked again under the lock so two threads that both saw null create
                        // only one TContext.
                        if (instance == null)
                            instance = new TContext();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        ///     获取当前系统ID。
        /// </summary>
        public abstract Guid SystemId { get; }

        /// <summary>
        ///     获取客户端IP地址。
        /// </summary>
        public abstract string ClientIpAddress { get; }

        /// <summary>
        ///     获取已登录用户的登录信息。
        /// </summary>
        public LoginedUserModel User
        {
            get { return UserModuleServiceProxy.GetLoginedUser(SystemId); }
        }

        /// <summary>
        ///     提交登录请求。
        /// </summary>
        public bool Login(string userName, string password, bool rememberMe)
        {
            return UserModuleServiceProxy.Login(
                SystemId, userName, password, ClientIpAddress, rememberMe
            );
        }

        /// <summary>
        ///     退出登录状态。
        /// </summary>
        public void Logout()
        {
            UserModuleServiceProxy.Logout();
        }

        /// <summary>
        ///     修改当前登录用户的登录密码。
        /// </summary>
        public bool ChangePassword(string oldPassword, string newPassword)
        {
            // The user name comes from the current login, so this needs a logged-in user, and each
            // read of User goes back to the proxy.
            return UserModuleServiceProxy.ChangePassword(
                User.Profile.UserName, oldPassword, newPassword
            );
        }

        /// <summary>
        ///     添加操作日志。
        /// </summary>
        /// <param name="title">标题（30个字内）。</param>
        /// <param name="content">内容（3000个字内）。</param>
        public void AddOperationLog(string title, string content)
        {
            UserModuleServiceProxy.AddOperationLog(SystemId, User.Profile.Id, ClientIpAddress, title, content);
        }
    }
}
