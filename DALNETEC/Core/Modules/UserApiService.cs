/*
 * Implements login, auto-login, password change and operation logging against data providers
 * obtained from DataProviderManager. Each public method runs its body inside ModuleUtils.TryFunc
 * with the class logger. Login and AutoLogin share two helpers. IsLoginValid checks the system,
 * the user's status and any per-user login limit, and CreateLoginedUser gathers roles, merged
 * permissions and login state. On failure a method returns null or false and puts a user-facing
 * message on ChannelContext.Current.ReturnMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DALNETEC.Core.Data.IProvider;
using KudySharp.Frameworks.ModuleFramework;
using KudySharp.Utility;
using DALNETEC.Core.Models;
using DALNETEC.Core.Data;

namespace DALNETEC.Core.Modules
{
    public class UserApiService : IUserApiService
    {
        private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();

        #region IUserApiService Members

        /// <summary>
        /// Looks up the system and user, runs the shared checks, then verifies the password as a
        /// hex SHA1 hash of the password followed by the user's stored salt. The order matters
        /// because IsLoginValid rejects an unknown user before its hash and salt fields are read
        /// here.
        /// </summary>
        public LoginedUserModel Login(Guid systemId, string userName, string password, string loginIp, DateTime loginDate)
        {
            return ModuleUtils.TryFunc(logger, () =>
            {
                var system = DataProviderManager.Get<ISystemProvider>().GetById(systemId);
                var user = DataProviderManager.Get<IUserProvider>().GetByUserName(userName);

                if (!IsLoginValid(system, user, loginIp, loginDate))
                {
                    return null;
                }

                bool pwdValidWithUserSalt = Crypto.VerifyHashInHexString(password + user.PasswordSalt, "SHA1", user.Password);
                if (!pwdValidWithUserSalt)
                {
                    ChannelContext.Current.ReturnMessage = "密码不正确。";
                    return null;
                }

                // On success a fresh hash and salt are made from the plain password and saved in
                // the login state for this user and system. The returned profile carries the new
                // pair only if that save reported success.
                string passwordHash, passwordSalt;
                SiteUtils.CreateUserPasswordAndSalt(password, out passwordHash, out passwordSalt);
                bool ok = DataProviderManager.Get<ILoginStateProvider>().AddOrEditByUserIdAndSystemId(user.Id, system.Id, loginIp, loginDate, passwordHash, passwordSalt);
                if (ok)
                {
                    user.Password = passwordHash;
                    user.PasswordSalt = passwordSalt;
                }

                // The login state packed into the result is read after the save above, so it
                // reflects this login.
                return CreateLoginedUser(system, user);
            });
        }

        /// <summary>
        /// Skips the password check. Instead, the caller's salt must equal the salt on the stored
        /// user record. That comparison runs before the system and limit checks, and a mismatch
        /// returns null without setting ReturnMessage.
        /// </summary>
        public LoginedUserModel AutoLogin(Guid systemId, Guid userId, string passwordSalt, string loginIp, DateTime loginDate)
        {
            return ModuleUtils.TryFunc(logger, () =>
            {
                var system = DataProviderManager.Get<ISystemProvider>().GetById(systemId);
                var user = DataProviderManager.Get<IUserProvider>().GetById(userId);

                if (user.PasswordSalt != passwordSalt)
                {
                    return null;
                }

                if (!IsLoginValid(system, user, loginIp, loginDate))
                {
                    return null;
                }

                return CreateLoginedUser(system, user);
            });
        }

        /// <summary>
        /// Checks only that the user exists and that the old password matches. Account status and
        /// login limits are not consulted. The new hash and salt are saved by user name, and the
        /// provider's bool is the result.
        /// </summary>
        public bool ChangePassword(string userName, string oldPassword, string newPassword)
        {
            return ModuleUtils.TryFunc(logger, () =>
            {
                var user = DataProviderManager.Get<IUserProvider>().GetByUserName(userName);
                // An empty Id is treated as no such user.
                if (user.Id == Guid.Empty)
                {
                    ChannelContext.Current.ReturnMessage = "用户不存在。";
                    return false;
                }

                if (!Crypto.VerifyHashInHexString(oldPassword + user.PasswordSalt, "SHA1", user.Password))
                {
                    ChannelContext.Current.ReturnMessage = "原密码不正确。";
                    return false;
                }

                string passwordHash, passwordSalt;
                SiteUtils.CreateUserPasswordAndSalt(newPassword, out passwordHash, out passwordSalt);
                return DataProviderManager.Get<IUserProvider>().EditPasswordByUserName(userName, passwordHash, passwordSalt);
            });
        }

        /// <summary>
        /// Passes straight through to the operation log provider.
        /// </summary>
        public bool AddOperationLog(Guid systemId, Guid userId, string userIp, string title, string content)
        {
            return ModuleUtils.TryFunc(logger, () => DataProviderManager.Get<IOperationLogProvider>().Add(systemId, userId, userIp, title, content));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Checks run in a fixed order: the system exists, the user exists, the user's status is
        /// Natural, then the login limit. The first failure sets its message and returns false.
        /// </summary>
        private bool IsLoginValid(SystemModel system, UserModel user, string loginIp, DateTime loginDate)
        {
            if (system.Id == Guid.Empty)
            {
                ChannelContext.Current.ReturnMessage = "系统不存在。";
                return false;
            }

            if (user.Id == Guid.Empty)
            {
                ChannelContext.Current.ReturnMessage = "用户不存在。";
                return false;
            }

            if (user.Status != UserStatus.Natural)
            {
                ChannelContext.Current.ReturnMessage = "用户已被禁用。";
                return false;
            }

            var limit = DataProviderManager.Get<ILoginLimitProvider>().GetByUserIdAndSystemId(user.Id, system.Id);
            // A limit applies only when the returned record matches both ids. Otherwise the user
            // has no limits and passes.
            if (limit.UserId == user.Id && limit.SystemId == system.Id)
            {
                if (!limit.LoginEnabled)
                {
                    ChannelContext.Current.ReturnMessage = "没有权限登录。";
                    return false;
                }

                if (limit.IpLimited)
                {
                    // The login IP must exactly equal one entry of the '|'-separated list.
                    // IpLimited with an empty list blocks every IP.
                    var ipList = limit.AllowedIpSet.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    if (ipList.Count == 0 || !ipList.Exists(ip => ip == loginIp))
                    {
                        ChannelContext.Current.ReturnMessage = string.Format("IP({0})不在允许的登录IP范围。", loginIp);
                        return false;
                    }
                }

                if (limit.TimeLimited)
                {
                    // 以本机时间检查，不信调用方传来的登录时间
                    var now = DateTime.Now.TimeOfDay;
                    var begin = limit.AllowedBeginTimeOfDay;
                    var end = limit.AllowedEndTimeOfDay;
                    // Both ends are inclusive. With 08:00 to 18:00, a login at 18:00:00 passes and
                    // one at 18:00:01 fails.
                    if (!(begin <= now && now <= end))
                    {
                        ChannelContext.Current.ReturnMessage = string.Format("只允许时间段（{0}-{1}）登录。", begin, end);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a case-insensitive map from permission code to value. Each of the system's items
        /// is seeded with a default: "false" for check boxes and empty for other styles. Sources
        /// are then merged in order: active temporary permissions, user-specific permissions, then
        /// each role. Because UnionPermissions keeps a check box that is already true and a
        /// non-blank text or list value, earlier sources win for those styles, while tree values
        /// accumulate.
        /// </summary>
        private Dictionary<string, PermissionValueModel> GetUserPermissions(Guid systemId, Guid userId, List<RoleModel> roles)
        {
            var retVal = new Dictionary<string, PermissionValueModel>(StringComparer.OrdinalIgnoreCase);
            var allPermissionItems = DataProviderManager.Get<IPermissionItemProvider>().GetAllBySystemId(systemId);
            foreach (var item in allPermissionItems)
            {
                // Add throws when two items share a code that differs only in case, because of the
                // comparer.
                retVal.Add(item.Code, new PermissionValueModel
                {
                    Code = item.Code,
                    DisplayName = item.DisplayName,
                    DisplayStyle = item.DisplayStyle,
                    Value = (item.DisplayStyle == PermissionItemDisplayStyle.CheckBox ? "false" : string.Empty)
                });
            }


            var tempData = DataProviderManager.Get<IUserTempPermissionProvider>().GetByUserIdAndSystemId(userId, systemId);
            // Temporary permissions count only when the record matches both ids, is enabled, and
            // DateTime.Now lies within BeginDate to EndDate inclusive.
            if (tempData.UserId == userId && tempData.SystemId == systemId && tempData.Enabled && tempData.BeginDate <= DateTime.Now && DateTime.Now <= tempData.EndDate)
            {
                UnionPermissions(retVal, tempData.PermissionJsonData);
            }

            var specialData = DataProviderManager.Get<IUserPermissionProvider>().GetByUserIdAndSystemId(userId, systemId);
            if (specialData.UserId == userId && specialData.SystemId == systemId)
            {
                UnionPermissions(retVal, specialData.PermissionJsonData);
            }

            foreach (var item in roles)
            {
                UnionPermissions(retVal, item.PermissionJsonData);
            }

            return retVal;
        }

        /// <summary>
        /// Merges one JSON-serialized map of code to PermissionValueModel into the target. Null or
        /// empty JSON changes nothing. Each entry is merged by the DisplayStyle of the target's
        /// entry, not the incoming one.
        /// </summary>
        private void UnionPermissions(Dictionary<string, PermissionValueModel> to, string fromJsonData)
        {
            if (string.IsNullOrEmpty(fromJsonData))
            {
                return;
            }

            var permissions = ObjectSerializer.ConvertFromJsonStringEx<Dictionary<string, PermissionValueModel>>(fromJsonData);
            foreach (var permission in permissions)
            {
                PermissionValueModel localPm;
                string tempString;
                if (to.TryGetValue(permission.Key, out localPm))
                {
                    switch (localPm.DisplayStyle)
                    {
                        case PermissionItemDisplayStyle.CheckBox:
                            // A check box is overwritten only while its current value does not
                            // read as true via Utils.StringToBool with false passed as fallback.
                            // Once true, later sources leave it as is.
                            if (!KudySharp.Utility.Utils.StringToBool(localPm.Value, false))
                            {
                                localPm.Value = permission.Value.Value;
                            }
                            break;
                        case PermissionItemDisplayStyle.TextBox:
                        case PermissionItemDisplayStyle.DropDownList:
                            // Text and list values are filled only while the current value is
                            // blank per IsNullOrTrimedEmpty, so the first non-blank source wins.
                            if (localPm.Value.IsNullOrTrimedEmpty())
                            {
                                localPm.Value = permission.Value.Value;
                            }
                            break;
                        case PermissionItemDisplayStyle.TreeView:
                            // Tree values are comma lists merged as sets of trimmed, non-empty
                            // entries. For example, current "a, b" and incoming "b,,c" give a, b
                            // and c once each, joined with commas.
                            var toSave = new HashSet<string>();
                            localPm.Value.Split(new char[] { ',' }).ForEach(s => { if ((tempString = s.Trim()) != string.Empty) { toSave.Add(tempString); } });
                            var fromValues = new HashSet<string>();
                            permission.Value.Value.Split(new char[] { ',' }).ForEach(s => { if ((tempString = s.Trim()) != string.Empty) { fromValues.Add(tempString); } });
                            localPm.Value = string.Join(",", toSave.Union(fromValues).ToArray());
                            break;
                        default:
                            // A style outside the handled cases raises an exception out of this
                            // merge.
                            throw new Exception("Unknown PermissionItemDisplayStyle.");
                    }

                    // Writes the merged entry back, so the map holds the updated value whether the
                    // model is a reference or a value type.
                    to[permission.Key] = localPm;
                }
                else
                {
                    // Codes not seeded from the system's items are taken over as given, style
                    // included, and later sources merge into them.
                    to.Add(permission.Key, permission.Value);
                }
            }
        }

        /// <summary>
        /// Loads the user's roles for this system, builds the merged permissions from them, and
        /// reads the current login state, then packages all three with the user as profile.
        /// </summary>
        private LoginedUserModel CreateLoginedUser(SystemModel system, UserModel user)
        {
            var roles = DataProviderManager.Get<IRoleProvider>().GetAllBySystemIdAndUserId(system.Id, user.Id);
            var permissions = GetUserPermissions(system.Id, user.Id, roles);
            var loginState = DataProviderManager.Get<ILoginStateProvider>().GetByUserIdAndSystemId(user.Id, system.Id);
            return new LoginedUserModel
            {
                Profile = user,
                Roles = roles,
                Permissions = permissions,
                LoginState = loginState
            };
        }

        #endregion
    }
}
