/*
 * Implements the user contract on the server side. It checks credentials against stored salted
 * SHA1 hashes, applies per-system login limits, and builds the logged-in user from role, user and
 * temporary permissions merged in that order. Login and AutoLogin share one private method that
 * differs only in whether login state is written. Expected failures set
 * ChannelContext.Current.ReturnMessage and return null or false, while exceptions are logged at
 * error level and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KudySharp.Frameworks.ModuleFramework;
using KudySharp.Utility;
using DALNETEC.Data.IProvider;
using DALNETEC.Models;
using DALNETEC.Data;

namespace DALNETEC.Core.Modules
{
    /// <summary>
    ///     用户模块的服务实现。
    /// </summary>
    public class UserModuleService : IUserModuleService
    {
        private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        ///     使用ChannelContext.CreateClient创建的客户端与服务端进行通信时，调用该方法提交登录请求。
        /// </summary>
        /// <param name="systemId">系统ID。</param>
        /// <param name="userName">用户名。</param>
        /// <param name="loginDate">登录日期时间。</param>
        /// <param name="password">密码。</param>
        /// <param name="loginIp">登录IP。</param>
        /// <returns>登录成功则返回当前登录用户的信息，否则返回null。</returns>
        public LoginedUserModel Login(Guid systemId, string userName, string password, string loginIp, DateTime loginDate)
        {
            return Login(systemId, userName, password, loginIp, loginDate, false);
        }

        /// <summary>
        /// Passes no IP and DateTime.MinValue because those values are only used when recording
        /// login state, which automatic login skips.
        /// </summary>
        public LoginedUserModel AutoLogin(Guid systemId, string userName, string password)
        {
            return Login(systemId, userName, password, null, DateTime.MinValue, true);
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        public bool ChangePassword(string userName, string oldPassword, string newPassword)
        {
            try
            {
                UserModel user = DataProviderManager.Get<IUserProvider>().GetByUserName(userName);
                // A missing user comes back as a model whose Id is Guid.Empty, not as null, so
                // that is the test for existence.
                if (user.Id == Guid.Empty)
                {
                    ChannelContext.Current.ReturnMessage = "用户不存在。";
                    return false;
                }
                // The old password plus the stored salt is hashed with SHA1 and compared to the
                // stored hex hash.
                if (!Crypto.VerifyHashInHexString(oldPassword + user.PasswordSalt, "SHA1", user.Password))
                {
                    ChannelContext.Current.ReturnMessage = "原密码不正确。";
                    return false;
                }
                string password, salt;
                // A new salt and hash are produced for the new password and stored together, and
                // the result is whatever the provider reports.
                SiteUtils.CreateUserPasswordAndSalt(newPassword, out password, out salt);
                return DataProviderManager.Get<IUserProvider>().EditPasswordByUserName(userName, password, salt);
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled) logger.Error(ex);
                throw ex;
            }
        }

        public bool AddOperationLog(Guid systemId, Guid userId, string userIp, string title, string content)
        {
            try
            {
                return DataProviderManager.Get<IOperationLogProvider>().Add(systemId, userId, userIp, title, content);
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled) logger.Error(ex);
                throw ex;
            }
        }

        private LoginedUserModel Login(Guid systemId, string userName, string password, string loginIp, DateTime loginDate, bool autoLogin)
        {
            try
            {
                // Both records are fetched before either is checked. Checks then run in a fixed
                // order (system, user, status, password, login limit), and the first failure
                // decides the message.
                SystemModel system = DataProviderManager.Get<ISystemProvider>().GetById(systemId);
                UserModel user = DataProviderManager.Get<IUserProvider>().GetByUserName(userName);
                if (system.Id == Guid.Empty)
                {
                    ChannelContext.Current.ReturnMessage = "系统不存在。";
                    return null;
                }
                if (user.Id == Guid.Empty)
                {
                    ChannelContext.Current.ReturnMessage = "用户不存在。";
                    return null;
                }
                if (user.Status != UserStatus.Normal)
                {
                    ChannelContext.Current.ReturnMessage = "用户已被禁用。";
                    return null;
                }
                if (!Crypto.VerifyHashInHexString(password + user.PasswordSalt, "SHA1", user.Password))
                {
                    ChannelContext.Current.ReturnMessage = "密码不正确。";
                    return null;
                }
                LoginLimitModel loginLimit = DataProviderManager.Get<ILoginLimitProvider>().GetByUserIdAndSystemId(user.Id, system.Id);
                // A limit row counts only if it belongs to this user and system; otherwise no
                // limit applies and login goes on.
                if (loginLimit.UserId == user.Id && loginLimit.SystemId == system.Id)
                {
                    if (!loginLimit.LoginEnabled)
                    {
                        ChannelContext.Current.ReturnMessage = "没有权限登录。";
                        return null;
                    }
                    var ipLimited = loginLimit.IpLimited; // 未使用
                    if (loginLimit.TimeLimited)
                    {
                        // 以本机时间检查，不信客户端传来的登录时间
                        var time = DateTime.Now.TimeOfDay;
                        var begin = loginLimit.AllowedBeginTime.TimeOfDay;
                        var end = loginLimit.AllowedEndTime.TimeOfDay;
                        // Both ends are inclusive: with 08:00 to 18:00, a login at 18:00:00 passes
                        // and one at 18:00:01 is refused.
                        if (!(begin <= time && time <= end))
                        {
                            ChannelContext.Current.ReturnMessage = String.Format("只能在允许时间段（{0}-{1}）登录。", begin, end);
                            return null;
                        }
                    }
                }
                string lastPassword, lastPasswordSalt;
                // Only an interactive login records the IP, the date and a freshly salted hash of
                // the password in the login state for this user and system.
                if (!autoLogin)
                {
                    SiteUtils.CreateUserPasswordAndSalt(password, out lastPassword, out lastPasswordSalt);
                    DataProviderManager.Get<ILoginStateProvider>()
                        .AddOrEditByUserIdAndSystemId(user.Id, system.Id, loginIp, loginDate, lastPassword, lastPasswordSalt);
                }

                var roles = DataProviderManager.Get<IRoleProvider>().GetAllBySystemIdAndUserId(system.Id, user.Id);
                // Keys are compared case-insensitively, so 'Edit' and 'edit' from different
                // sources merge into one entry.
                var permissions = new Dictionary<string, PermissionValueModel>(StringComparer.OrdinalIgnoreCase);
                // Roles go in first, then the user's own permissions, then temporary ones, and
                // each later source can only widen what is already there.
                foreach (var item in roles)
                    UnionPermissions(permissions, item.PermissionJsonData);

                var userPermission = DataProviderManager.Get<IUserPermissionProvider>().GetByUserIdAndSystemId(user.Id, system.Id);
                // As with limits, the user and temporary permission rows are merged only when both
                // ids match.
                if (userPermission.UserId == user.Id && userPermission.SystemId == system.Id)
                    UnionPermissions(permissions, userPermission.PermissionJsonData);

                var userTempPermission = DataProviderManager.Get<IUserTempPermissionProvider>().GetByUserIdAndSystemId(user.Id, system.Id);
                if (userTempPermission.UserId == user.Id && userTempPermission.SystemId == system.Id)
                    UnionPermissions(permissions, userTempPermission.PermissionJsonData);

                return new LoginedUserModel
                {
                    Profile = user,
                    Roles = roles,
                    Permissions = permissions
                };
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled) logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Merges a JSON object of permission values into the target map. A null or empty string
        /// counts as an empty object, and keys not yet in the target are added as they are.
        /// </summary>
        private static void UnionPermissions(
            Dictionary<string, PermissionValueModel> to, string fromJsonData)
        {
            if (string.IsNullOrEmpty(fromJsonData))
                fromJsonData = "{}";
            var from = ObjectSerializer.ConvertFromJsonStringEx<Dictionary<string, PermissionValueModel>>(fromJsonData);
            foreach (var p in from)
            {
                PermissionValueModel itemTo;
                if (to.TryGetValue(p.Key, out itemTo))
                {
                    switch (itemTo.DisplayStyle)
                    {
                        // For a checkbox the target keeps any value other than false and otherwise
                        // takes the incoming one, so true from any source wins.
                        case PermissionItemDisplayStyle.Checkbox:
                            if (itemTo.Value.ToLower() == "false")
                                itemTo.Value = p.Value.Value;
                            break;
                        // For multiple choices both comma-separated lists are trimmed, blanks are
                        // dropped and duplicates merged: 'a,b' and 'b, c' give a, b and c.
                        case PermissionItemDisplayStyle.MultiEnum:
                            var toSave = new HashSet<string>();
                            string tempString;
                            itemTo.Value.Split(',').ForEach(s => { if ((tempString = s.Trim()) != String.Empty) toSave.Add(tempString); });
                            var toRemove = new HashSet<string>();
                            p.Value.Value.Split(',').ForEach(s => { if ((tempString = s.Trim()) != String.Empty) toSave.Add(tempString); });
                            itemTo.Value = String.Join(",", toSave.Union(toRemove).ToArray());
                            break;
                        default:
                            // Any other display style for a key present in both sources aborts the
                            // whole login with an exception.
                            throw new Exception("Unknown PermissionItemDisplayStyle.");
                    }
                    to[p.Key] = itemTo;
                }
                else
                    to.Add(p.Key, p.Value);
            }
        }
    }
}
