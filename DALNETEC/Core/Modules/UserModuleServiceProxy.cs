/*
 * Acts as the web application's client for the user module. It calls the remote service over a
 * channel to the host and port read from SiteConfigs.DALNETEC_ZENVIVO, and keeps the logged-in
 * user in the ASP.NET session under one key. A successful login also writes an encrypted cookie
 * holding the salt, user name and password. GetLoginedUser later uses that cookie to sign in again
 * through AutoLogin when the session is empty. Operation logs are sent on a pooled worker thread,
 * so their failures never reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Web;
using KudySharp.Frameworks.ModuleFramework;
using KudySharp.Utility;
using KudySharp.Web;
using DALNETEC.Models;

namespace DALNETEC.Core.Modules
{
    internal static class UserModuleServiceProxy
    {
        /// <summary>
        /// This is the shared name of the session entry and of the cookie, and the three keys below
        /// name the values inside that cookie.
        /// </summary>
        private const string UserKey = "DALNETEC_User";
        private const string SaltKey = "Salt";
        private const string UserNameKey = "UserName";
        private const string PasswordKey = "Password";

        public static LoginedUserModel GetLoginedUser(Guid systemId)
        {
            HttpContext context = HttpContext.Current;
            // 后台线程不受支持。
            if (context == null)
                return new LoginedUserModel();

            object user;
            user = context.Session[UserKey];
            if (user == null)
            {
                IDictionary<string, string> cookieValues;
                string salt;
                string userName;
                string password;
                cookieValues = CookieHelper.GetValues(UserKey);
                // All three cookie values must be present; otherwise the user stays logged out.
                if (cookieValues.TryGetValue(SaltKey, out salt) &&
                    cookieValues.TryGetValue(UserNameKey, out userName) &&
                    cookieValues.TryGetValue(PasswordKey, out password))
                {
                    // The salt is decrypted first because it is the key for the other two values.
                    salt = SiteUtils.AESDecrypt(salt);
                    userName = SiteUtils.AESDecrypt(userName, salt);
                    password = SiteUtils.AESDecrypt(password, salt);
                    if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
                    {

                        // The setting is split at ':', so host:9000 gives host and port 9000.
                        string[] hostAndPort = SiteConfigs.DALNETEC_ZENVIVO.Split(':');
                        string host = hostAndPort[0];
                        int port = int.Parse(hostAndPort[1]);
                        ModuleClient.CreateChannel<UserModule, IUserModuleService>(
                            host,
                            port,
                            client => user = client.AutoLogin(systemId, userName, password)
                            );
                        // Only a successful auto login is cached, so a failing cookie is tried
                        // again on the next call.
                        if (user != null)
                            context.Session[UserKey] = user;
                    }
                }
            }

            // Anything other than a LoginedUserModel, including a failed auto login, yields an
            // empty model rather than null.
            return user as LoginedUserModel ?? new LoginedUserModel();
        }

        public static bool Login(Guid systemId, string userName, string password, string loginIp, bool rememberMe)
        {
            LoginedUserModel user = null;
            // Without a given IP the current request's address is used, and the login date is the
            // local time of this web server.
            if (string.IsNullOrEmpty(loginIp))
                loginIp = WebUtils.GetIpAddress();
            DateTime loginDate = DateTime.Now;

            string[] hostAndPort = SiteConfigs.DALNETEC_ZENVIVO.Split(':');
            try
            {
                string host = hostAndPort[0];
                int port = int.Parse(hostAndPort[1]);
                ModuleClient.CreateChannel<UserModule, IUserModuleService>(
                    host,
                    port,
                    client => user = client.Login(
                        systemId, userName, password, loginIp, loginDate
                        ));
            }
            catch (Exception ex)
            {
                // The remote error message is kept for the caller before the exception is
                // rethrown.
                ChannelContext.Current.ReturnMessage = ex.Message;
                throw ex;
            }

            HttpContext context = HttpContext.Current;
            // 后台线程不受支持。
            if (user != null && context != null)
            {
                context.Session[UserKey] = user;
                var cookieValues = new Dictionary<string, object>
                {
                    { SaltKey,     SiteUtils.AESEncrypt(user.Profile.PasswordSalt) },
                    { UserNameKey, SiteUtils.AESEncrypt(userName, user.Profile.PasswordSalt) },
                    { PasswordKey, SiteUtils.AESEncrypt(password, user.Profile.PasswordSalt) }
                };
                // With rememberMe the cookie expires after seven days; otherwise its lifetime is
                // CookieHelper.InBrowserProcess.
                var expires = rememberMe ?
                    TimeSpan.FromDays(7) :
                    CookieHelper.InBrowserProcess;
                CookieHelper.SetValues(SiteConfigs.DALNETEC_CookieDomain, UserKey, cookieValues, expires);
            }

            return user != null;
        }


        public static void Logout()
        {
            HttpContext context = HttpContext.Current;
            // 后台线程不受支持。
            if (context != null)
            {
                context.Session[UserKey] = null;
                CookieHelper.Remove(SiteConfigs.DALNETEC_CookieDomain, UserKey);
            }
        }

        public static bool ChangePassword(string userName, string oldPassword, string newPassword)
        {
            bool success = false;
            string[] hostAndPort = SiteConfigs.DALNETEC_ZENVIVO.Split(':');
            // Unlike Login, no exception is caught here, and false is returned if the call does
            // not set success.
            ModuleClient.CreateChannel<UserModule, IUserModuleService>(
                hostAndPort[0],
                int.Parse(hostAndPort[1]),
                client => success = client.ChangePassword(userName, oldPassword, newPassword)
                );
            return success;
        }

        public static void AddOperationLog(Guid systemId, Guid userId, string userIp, string title, string content)
        {
            if (string.IsNullOrEmpty(userIp))
                userIp = WebUtils.GetIpAddress();

            // The IP and all other values are captured into the model before queuing, so the
            // worker needs nothing from the request.
            var log = new OperationLogModel
            {
                SystemId = systemId,
                UserId = userId,
                UserIp = userIp,
                Title = title,
                Content = content
            };
            // 使用异步添加确保对性能影响最小。
            ManagedThreadPool.QueueUserWorkItem(AddOperationLogImpl, log);
        }

        private static void AddOperationLogImpl(object state)
        {
            var log = state as OperationLogModel;
            if (log == null) return;

            string[] hostAndPort = SiteConfigs.DALNETEC_ZENVIVO.Split(':');
            // Any failure while sending the log, including a bad host setting, is swallowed so the
            // worker thread never throws.
            try
            {
                string host = hostAndPort[0];
                int port = int.Parse(hostAndPort[1]);
                ModuleClient.CreateChannel<UserModule, IUserModuleService>(
                    host,
                    port,
                    client => client.AddOperationLog(
                        log.SystemId, log.UserId, log.UserIp, log.Title, log.Content
                        ));
            }
            catch
            {
                // ignore.
            }
        }
    }
}
