/*
 * Serves user login, auto-login, password change and operation logging for named systems, with
 * data reads and writes going through providers from Data.DataProviderManager. Each public method
 * runs its body inside ZenvivoUtils.TryFunc with the class logger. On a rejection it sets
 * DalnetecChannelContext.Current.ReturnMessage and returns null or false. Login and AutoLogin
 * share IsLoginValid for the system, user and limit checks, then CreateLoginedUser, which loads
 * roles, merged permissions and login state. UserApiModule registers this service with a token, a
 * name and a shared channel verifier.
 */
namespace Dalnetec.Zenvivo
{
    using KudySharp.Utility;
    using Dalnetec.Model;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;


    public class UserApiService : IUserApiService
    {
        /// <summary>
        /// One logger for the class, shared by every call and passed to each TryFunc wrapper.
        /// </summary>
        private static Utility.LogManager.Logger logger = Utility.LogManager.GetCurrentClassLogger();

        public LoginedUserModel Login(Guid systemId, string userName, string password, string loginIp, DateTime loginDate)
        {
            return ZenvivoUtils.TryFunc<LoginedUserModel>(
                logger,
                () =>
                {
                    // The code treats a record whose Id is Guid.Empty as not found; IsLoginValid
                    // checks that for both lookups.
                    var system = Data.DataProviderManager.Get<IDataProvider.ISystemProvider>().GetById(systemId);
                    var user = Data.DataProviderManager.Get<IDataProvider.IUserProvider>().GetByUserName(userName);

                    // Limits are checked before the password, so a disabled or blocked user is
                    // told that even when the password is right.
                    if (!IsLoginValid(system, user, loginIp, loginDate))
                        return null;
                    // The stored hash is SHA1 over the password followed by its salt, compared as
                    // a hex string.
                    if (!KudySharp.Utility.Crypto.VerifyHashInHexString(password + user.PasswordSalt, "SHA1", user.Password))
                    {
                        DalnetecChannelContext.Current.ReturnMessage = "密码不正确。";
                        return null;
                    }

                    string newUserPassword, newUserPasswordSalt;
                    // Each successful login rehashes the same password with a new salt and saves
                    // it in the login state for this user and system.
                    Utility.AppUtils.CreateUserPasswordAndSalt(password, out newUserPassword, out newUserPasswordSalt);
                    bool result = Data.DataProviderManager.Get<IDataProvider.ILoginStateProvider>().
                        AddOrEditByUserIdAndSystemId(user.Id, system.Id, loginIp, loginDate, newUserPassword, newUserPasswordSalt);
                    // The profile returned to the caller carries the new hash and salt only when
                    // the provider reports the save succeeded; otherwise it keeps the old pair.
                    if (result)
                    {
                        user.Password = newUserPassword;
                        user.PasswordSalt = newUserPasswordSalt;
                    }

                    return CreateLoginedUser(system, user);
                });
        }

        public LoginedUserModel AutoLogin(Guid systemId, Guid userId, string passwordSalt, string loginIp, DateTime loginDate)
        {
            return ZenvivoUtils.TryFunc<LoginedUserModel>(
                logger,
                () =>
                {
                    // No password is checked here; the salt the caller kept from an earlier login
                    // acts as the credential.
                    var system = Data.DataProviderManager.Get<IDataProvider.ISystemProvider>().GetById(systemId);
                    var user = Data.DataProviderManager.Get<IDataProvider.IUserProvider>().GetById(userId);

                    // An exact string comparison, done before IsLoginValid.
                    if (user.PasswordSalt != passwordSalt)
                        return null;
                    if (!IsLoginValid(system, user, loginIp, loginDate))
                        return null;

                    return CreateLoginedUser(system, user);
                });
        }

        public bool ChangePassword(string userName, string oldPassword, string newPassword)
        {
            return ZenvivoUtils.TryFunc<bool>(
                logger,
                () =>
                {
                    var user = Data.DataProviderManager.Get<IDataProvider.IUserProvider>().GetByUserName(userName);
                    // An unknown user name comes back as a record with an empty Id rather than
                    // null, going by this check.
                    if (user.Id == Guid.Empty)
                    {
                        DalnetecChannelContext.Current.ReturnMessage = "用户不存在。";
                        return false;
                    }
                    if (!KudySharp.Utility.Crypto.VerifyHashInHexString(
                        oldPassword + user.PasswordSalt, "SHA1", user.Password))
                    {
                        DalnetecChannelContext.Current.ReturnMessage = "原密码不正确。";
                        return false;
                    }

                    string newUserPassword, newUserPasswordSalt;
                    // The new password gets a freshly generated salt, and both are stored by user
                    // name.
                    Utility.AppUtils.CreateUserPasswordAndSalt(newPassword, out newUserPassword, out newUserPasswordSalt);
                    return Data.DataProviderManager.Get<IDataProvider.IUserProvider>().EditPasswordByUserName(
                        userName, newUserPassword, newUserPasswordSalt);
                });
        }

        public bool AddOperationLog(Guid systemId, Guid userId, string userIp, string title, string content)
        {
            // The arguments go to the provider unchecked; the result is whatever its Add reports.
            return ZenvivoUtils.TryFunc<bool>(
                logger,
                () =>
                {
                    return Data.DataProviderManager.Get<IDataProvider.IOperationLogProvider>().Add(
                        systemId, userId, userIp, title, content);
                });
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure sets its message and returns false:
        /// system exists, user exists, user status is Natural, then any login limit for this user
        /// and system.
        /// </summary>
        private bool IsLoginValid(SystemModel system, UserModel user, string loginIp, DateTime loginDate)
        {
            if (system.Id == Guid.Empty)
            {
                DalnetecChannelContext.Current.ReturnMessage = "系统不存在。";
                return false;
            }
            if (user.Id == Guid.Empty)
            {
                DalnetecChannelContext.Current.ReturnMessage = "用户不存在。";
                return false;
            }
            if (user.Status != UserStatus.Natural)
            {
                DalnetecChannelContext.Current.ReturnMessage = "用户已被禁用。";
                return false;
            }

            var loginLimit = Data.DataProviderManager.Get<IDataProvider.ILoginLimitProvider>().
                GetByUserIdAndSystemId(user.Id, system.Id);
            // A limit counts as present only when the returned record's ids match; otherwise no
            // login, IP or time limit applies.
            if (loginLimit.UserId == user.Id && loginLimit.SystemId == system.Id)
            {
                if (!loginLimit.LoginEnabled)
                {
                    DalnetecChannelContext.Current.ReturnMessage = "没有权限登录。";
                    return false;
                }

                if (loginLimit.IpLimited)
                {
                    var allowedIpList = loginLimit.AllowedIpSet.Split(
                        new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    if (allowedIpList.Count == 0 || !allowedIpList.Exists(ip => ip == loginIp))
                    {
                        DalnetecChannelContext.Current.ReturnMessage = String.Format(
                            "IP({0})不在允许的登录IP范围。", loginIp);
                        return false;
                    }
                }

                if (loginLimit.TimeLimited)
                {
                    // 以本机时间检查，不信调用方传来的登录时间
                    var timeOfDay = DateTime.Now.TimeOfDay;
                    var allowedBeginTimeOfDay = loginLimit.AllowedBeginTimeOfDay;
                    var allowedEndTimeOfDay = loginLimit.AllowedEndTimeOfDay;
                    // Both bounds are inclusive. With a window of 08:00-18:00, a call at 18:00:30
                    // server time is rejected.
                    if (!(allowedBeginTimeOfDay <= timeOfDay && timeOfDay <= allowedEndTimeOfDay))
                    {
                        DalnetecChannelContext.Current.ReturnMessage = String.Format(
                            "只允许时间段（{0}-{1}）登录。", allowedBeginTimeOfDay, allowedEndTimeOfDay);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the effective permission set. It starts from every permission item of the system
        /// with a default value, then folds in, in order, the active temporary permission, the user
        /// permission and each role.
        /// </summary>
        private Dictionary<String, PermissionValueModel> GetUserPermissions(Guid systemId, Guid userId, IList<RoleModel> roles)
        {
            // Codes are compared case-insensitively, so "Edit" and "edit" are the same entry. A
            // repeated code among the system items makes Add throw.
            var permissions = new Dictionary<string, PermissionValueModel>(StringComparer.OrdinalIgnoreCase);

            // 取得系统所有权限

            var allPermissions = Data.DataProviderManager.Get<IDataProvider.IPermissionItemProvider>().
                GetAllBySystemId(systemId);
            foreach (var p in allPermissions)
            {
                // CheckBox items start as "false" and all other styles as an empty string, which
                // is the "unset" state the merge rules test for.
                permissions.Add(p.Code, new PermissionValueModel()
                {
                    Code = p.Code,
                    DisplayName = p.DisplayName,
                    DisplayStyle = p.DisplayStyle,
                    Value = p.DisplayStyle == PermissionItemDisplayStyle.CheckBox ? "false" : String.Empty,
                });
            }

            // 合并临时权限

            var userTempPermission = Data.DataProviderManager.Get<IDataProvider.IUserTempPermissionProvider>().
                GetByUserIdAndSystemId(userId, systemId);
            // The temporary permission applies only when its ids match, it is enabled, and the
            // current local time lies within BeginDate..EndDate inclusive.
            if (userTempPermission.UserId == userId &&
                userTempPermission.SystemId == systemId &&
                userTempPermission.Enabled &&
                userTempPermission.BeginDate <= DateTime.Now &&
                DateTime.Now <= userTempPermission.EndDate)
            {
                UnionPermissions(permissions, userTempPermission.PermissionJsonData);
            }

            // 合并用户权限

            var userPermission = Data.DataProviderManager.Get<IDataProvider.IUserPermissionProvider>().
                GetByUserIdAndSystemId(userId, systemId);
            if (userPermission.UserId == userId && userPermission.SystemId == systemId)
            {
                UnionPermissions(permissions, userPermission.PermissionJsonData);
            }

            // 合并角色权限

            foreach (var role in roles)
            {
                UnionPermissions(permissions, role.PermissionJsonData);
            }

            return permissions;
        }

        /// <summary>
        /// Merges a JSON dictionary of permission values into the target. Because earlier sources
        /// fill values first, they take precedence for single-valued styles.
        /// </summary>
        private void UnionPermissions(Dictionary<string, PermissionValueModel> to, string fromJsonData)
        {
            if (String.IsNullOrEmpty(fromJsonData))
                return;

            var from = KudySharp.Utility.ObjectSerializer.ConvertFromJsonStringEx<Dictionary<string, PermissionValueModel>>(fromJsonData);
            foreach (var kvp in from)
            {
                PermissionValueModel permValue;
                // A code that already exists is merged by its DisplayStyle; a code the system does
                // not define is added as given, and later sources then merge into it.
                if (to.TryGetValue(kvp.Key, out permValue))
                {
                    string tempString;
                    switch (permValue.DisplayStyle)
                    {
                        case PermissionItemDisplayStyle.CheckBox:
                            {
                                // Once a checkbox is true it stays true. With "false", then
                                // "true", then "false", the result is "true", because the second
                                // source sets it and the third is ignored.
                                if (!KudySharp.Utility.Utils.StringToBool(permValue.Value, false))
                                {
                                    permValue.Value = kvp.Value.Value;
                                }
                            }
                            break;
                        case PermissionItemDisplayStyle.TextBox:
                        case PermissionItemDisplayStyle.DropDownList:
                            {
                                // The first non-blank text or dropdown value wins, and later
                                // sources cannot overwrite it.
                                if (permValue.Value.IsNullOrTrimedEmpty())
                                {
                                    permValue.Value = kvp.Value.Value;
                                }
                            }
                            break;
                        // Tree values are comma-separated lists merged as a set union of trimmed,
                        // non-empty items. "a, b" merged with "b,c" gives the items a, b and c.
                        case PermissionItemDisplayStyle.TreeView:
                            {
                                var toSave = new HashSet<string>();
                                permValue.Value.Split(',').ForEach(s =>
                                {
                                    if ((tempString = s.Trim()) != String.Empty)
                                    {
                                        toSave.Add(tempString);
                                    }
                                });

                                var setB = new HashSet<string>();
                                kvp.Value.Value.Split(',').ForEach(s =>
                                {
                                    if ((tempString = s.Trim()) != String.Empty)
                                    {
                                        toSave.Add(tempString);
                                    }
                                });

                                permValue.Value = String.Join(",", toSave.Union(setB).ToArray());
                            }
                            break;
                        default:
                            {
                                // A style outside the four handled ones stops the whole merge with
                                // an exception.
                                throw new Exception("Unknown PermissionItemDisplayStyle.");
                            }
                    }
                    to[kvp.Key] = permValue;
                }
                else
                {
                    to.Add(kvp.Key, kvp.Value);
                }
            }
        }

        /// <summary>
        /// Called only after validation, so both ids refer to existing records. The login state it
        /// reads is the one Login may have just saved.
        /// </summary>
        private LoginedUserModel CreateLoginedUser(SystemModel system, UserModel user)
        {
            var roles = Data.DataProviderManager.Get<IDataProvider.IRoleProvider>().GetAllBySystemIdAndUserId(system.Id, user.Id);
            var permissions = GetUserPermissions(system.Id, user.Id, roles);
            var loginState = Data.DataProviderManager.Get<IDataProvider.ILoginStateProvider>().GetByUserIdAndSystemId(user.Id, system.Id);

            return new LoginedUserModel()
            {
                Profile = user,
                Roles = roles,
                Permissions = permissions,
                LoginState = loginState,
            };
        }
    }

    public sealed class UserApiModule : DalnetecModuleBase<IUserApiService, UserApiService>
    {
        public override string Token { get { return "63cc084dc5977355d9fd05811d1184afde00d82445343643453139423038"; } }
        public override string ServiceName { get { return "UserApiService"; } }
        public override string ServiceDescription { get { return "提供主数据管理系统的用户相关接口服务"; } }
        /// <summary>
        /// One static verifier instance is shared by all module instances.
        /// </summary>
        public override KudySharp.Frameworks.WcfModuleFramework.IChannelVerifier ChannelVerifier => _apiChannelVerifier;
        private static readonly DalnetecApiChannelVerifier _apiChannelVerifier = new DalnetecApiChannelVerifier();
    }
}
