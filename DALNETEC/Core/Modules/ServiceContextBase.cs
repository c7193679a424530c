/*
 * Provides a per-application singleton context that logs users in and out through the user API
 * service, keeps the logged-in user and a permission value cache, and reads typed permission
 * values. In a web request the user and the cache live in the session and a login cookie; outside
 * one they live in instance fields of the singleton. The User getter restores a lost session from
 * the cookie by decrypting the salt, then the user id with that salt, and calling AutoLogin. Every
 * service call goes through CreateChannel, which stamps the system id and caller IP onto the
 * channel context, and each user returned by the service passes through AlterLoginedUser before
 * being stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using KudySharp;
using KudySharp.Frameworks.ModuleFramework;
using KudySharp.Utility;
using KudySharp.Web;
using KudySharp.Web.Mtv;
using DALNETEC.Core.Models;

namespace DALNETEC.Core.Modules
{
    /// <summary>
    /// Base class of service context.
    /// </summary>
    public abstract class ServiceContextBase<TContext>
        where TContext : ServiceContextBase<TContext>, new()
    {
        #region Instance.

        /// <summary>
        /// The one shared instance per closed generic type TContext, created lazily by Current.
        /// </summary>
        private static TContext instance = null;

        /// <summary>
        /// Lock object that serialises the first creation of the instance.
        /// </summary>
        private static object syncRoot = new object();

        /// <summary>
        /// Gets the single instance of the current service context.
        /// </summary>
        public static TContext Current
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from each
                // creating an instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            // Relies on the new() constraint, so every derived context needs a
                            // public parameterless constructor.
                            instance = new TContext();
                        }
                    }
                }
                return instance;
            }
        }

        #endregion Instance.

        #region Properties.

        /// <summary>
        /// Gets the system id of the current service context.
        /// </summary>
        public abstract Guid SystemId
        {
            // Supplied by each derived context and passed into every service call and into the
            // channel context by CreateChannel.
            get;
        }

        /// <summary>
        /// Gets the user's ip address of the current service context.
        /// </summary>
        public virtual string UserIpAddress
        {
            get
            {
                // Inside a web request the client address is taken from the request; the fallbacks
                // below apply only when there is no HttpContext.
                if (HttpContext.Current != null)
                {
                    return WebUtils.GetIpAddress();
                }
                string ip = "unknown";
                // Outside a request, asks two external web endpoints in turn for the public
                // address, keeping a reply only if Utils.IsIpAddress accepts it. If neither works,
                // the first address of the local host's DNS entry is used. Nothing is cached, so
                // each read repeats these network calls.
                try
                {
                    using(WebClient wc = new WebClient())
                    {
                        try { ip = wc.DownloadString("http://www.coridc.com/ip"); } catch { }
                        if (!Utils.IsIpAddress(ip))
                        {
                            try { ip = wc.DownloadString("http://fw.qq.com/ipaddress"); } catch { }
                        }
                        if (!Utils.IsIpAddress(ip))
                        {
                            // Reached only when neither web reply was a valid address, so the loop
                            // takes the first address in the list and stops.
                            IPAddress[] ips = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
                            foreach (var item in ips)
                            {
                                if (!Utils.IsIpAddress(ip))
                                {
                                    ip = item.ToString();
                                    break;
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // Any failure outside the inner per-request try blocks, such as a DNS error,
                    // yields "unknown" instead of an exception.
                    ip = "unknown";
                }
                return ip;
            }
        }

        /// <summary>
        /// Gets the cookie domain of the current service context.
        /// </summary>
        public virtual string CookieDomain
        {
            get
            {
                // Passed as the domain to every CookieHelper call here; derived contexts override
                // it to share the login and language cookies across hosts.
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets expiration time(days) of remember me of login.
        /// </summary>
        public virtual int LoginRememberMeDays
        {
            get
            {
                // Only read by Login, which also falls back to 14 when an override returns zero or
                // a negative number.
                return 14;
            }
        }

        /// <summary>
        /// Gets a value indicating whether user is logined of the current service context.
        /// </summary>
        public bool IsUserLogined
        {
            get
            {
                // A user counts as logged in when its profile id is not the empty Guid, which is
                // the case for the blank model that User returns on failure.
                return this.User.Profile.Id != Guid.Empty;
            }
        }

        /// <summary>
        /// Gets the logined user of the current service context.
        /// </summary>
        public LoginedUserModel User
        {
            get
            {
                HttpContext context = HttpContext.Current;
                if (context == null)
                {
                    // Outside a web request the user is the instance field set by Login, Logout
                    // and RefreshLoginedUser, shared by every caller of the singleton.
                    return loginedUser;
                }
                // The session entry under UserKey is tried first; the cookie path below runs only
                // when the session has no user, such as after it expires.
                object result = context.Session[UserKey];
                if (result == null)
                {
                    string salt;
                    string userId;
                    IDictionary<string, string> values = CookieHelper.GetValues(UserKey);
                    if (values.TryGetValue(SaltKey, out salt) && values.TryGetValue(UserIdKey, out userId))
                    {
                        // The salt must be decrypted first because it is the key for decrypting
                        // the user id, mirroring how Login wrote the two cookie values.
                        salt = SiteUtils.AESDecrypt(salt);
                        userId = SiteUtils.AESDecrypt(userId, salt);
                        if (!string.IsNullOrEmpty(salt) && !string.IsNullOrEmpty(userId))
                        {
                            string loginIp = this.UserIpAddress;
                            DateTime loginDate = DateTime.Now;
                            try
                            {
                                // Re-authenticates with the stored id and salt; any exception is
                                // swallowed so a bad cookie or unreachable service leaves the
                                // visitor logged out rather than failing the request.
                                result = this.CreateChannel<UserApiModule, IUserApiService, LoginedUserModel>(
                                    client => client.AutoLogin(this.SystemId, new Guid(userId), salt, loginIp, loginDate));
                            }
                            catch
                            {
                            }
                            if (result != null)
                            {
                                // The restored user is altered and cached in the session, so later
                                // reads skip the cookie and the service call.
                                result = this.AlterLoginedUser((LoginedUserModel)result);
                                context.Session[UserKey] = result;
                            }
                        }
                    }
                }
                // Never returns null: if neither session nor cookie produced a user, a new blank
                // LoginedUserModel is returned.
                return result as LoginedUserModel ?? new LoginedUserModel();
            }
        }

        #endregion Properties.

        #region Service Methods andlers.

        /// <summary>
        /// Login.
        /// </summary>
        /// <param name="userName">The username of user.</param>
        /// <param name="password">The password of user.</param>
        /// <param name="rememberMe">Indicate is remember me.</param>
        public bool Login(string userName, string password, bool rememberMe)
        {
            LoginedUserModel loginedUser = null;
            string loginIp = this.UserIpAddress;
            DateTime loginDate = DateTime.Now;
            try
            {
                // The IP and date are captured before the call so the lambda passes fixed values
                // to the service.
                loginedUser = this.CreateChannel<UserApiModule, IUserApiService, LoginedUserModel>(
                    client => client.Login(this.SystemId, userName, password, loginIp, loginDate));
            }
            catch (Exception ex)
            {
                // The exception text is left on the channel context for the caller to show, and
                // the method then returns false because loginedUser is still null.
                ChannelContext.Current.ReturnMessage = ex.Message;
            }
            if (loginedUser != null)
            {
                HttpContext context = HttpContext.Current;
                if (context == null)
                {
                    // Outside a web request only the instance field is set; no session or cookie
                    // is written.
                    this.loginedUser = this.AlterLoginedUser(loginedUser);
                }
                else
                {
                    loginedUser = this.AlterLoginedUser(loginedUser);
                    context.Session[UserKey] = loginedUser;
                    // Example: an override returning 30 keeps the cookie for 30 days, while 0 or
                    // -5 gives 14 days.
                    TimeSpan rememberTimeSpan = TimeSpan.FromDays(
                        this.LoginRememberMeDays > 0
                        ? this.LoginRememberMeDays : 14);
                    var values = new Dictionary<string, object>();
                    // The salt is encrypted with the default key and the user id with the salt as
                    // key, so the User getter must decrypt them in that same order.
                    values[SaltKey] = SiteUtils.AESEncrypt(loginedUser.Profile.PasswordSalt);
                    values[UserIdKey] = SiteUtils.AESEncrypt(loginedUser.Profile.Id.ToString(), loginedUser.Profile.PasswordSalt);
                    // Without rememberMe the cookie gets CookieHelper.InBrowserProcess as its
                    // lifetime instead of the remember-me span.
                    TimeSpan timeout = rememberMe ? rememberTimeSpan : CookieHelper.InBrowserProcess;
                    CookieHelper.SetValues(this.CookieDomain, UserKey, values, timeout);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Logout.
        /// </summary>
        public void Logout()
        {
            HttpContext context = HttpContext.Current;
            if (context != null)
            {
                // Clearing the whole session drops the cached user and the session permission
                // cache; removing the cookie stops User from logging back in automatically.
                context.Session.Clear();
                CookieHelper.Remove(this.CookieDomain, UserKey);
            }
            else
            {
                loginedUser = new LoginedUserModel();
            }
            // Resets the instance-level permission cache used outside web requests.
            this.permissionValueCache = ReadFreeCache<string, object>.Create(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Refresh logined user.
        /// </summary>
        public void RefreshLoginedUser()
        {
            if (!this.IsUserLogined)
            {
                return;
            }
            // Reads the current user, which may itself come from the cookie path of User.
            LoginedUserModel loginedUser = this.User;
            string loginIp = this.UserIpAddress;
            DateTime loginDate = DateTime.Now;
            try
            {
                // AutoLogin with the stored id and salt fetches fresh profile and permissions; on
                // failure the method returns and the old user stays in place.
                loginedUser = this.CreateChannel<UserApiModule, IUserApiService, LoginedUserModel>(
                    client => client.AutoLogin(this.SystemId, loginedUser.Profile.Id, loginedUser.Profile.PasswordSalt, loginIp, loginDate));
            }
            catch
            {
                return;
            }
            if (loginedUser != null)
            {
                loginedUser = this.AlterLoginedUser(loginedUser);
                HttpContext context = HttpContext.Current;
                if (context != null)
                {
                    // Session.Clear removes every session entry, including the session permission
                    // cache, before the fresh user is stored, so permission values are computed
                    // again from the new data.
                    context.Session.Clear();
                    context.Session[UserKey] = loginedUser;
                }
                else
                {
                    this.loginedUser = loginedUser;
                }
                // Also resets the instance-level cache; a null result from the service leaves
                // everything unchanged.
                this.permissionValueCache = ReadFreeCache<string, object>.Create(StringComparer.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Change password.
        /// </summary>
        public bool ChangePassword(string oldPassword, string newPassword)
        {
            // Returns false without calling the service when nobody is logged in; the user name
            // comes from the current profile rather than from the caller.
            if (!this.IsUserLogined)
            {
                return false;
            }
            string userIp = this.UserIpAddress;
            string userName = this.User.Profile.UserName;
            bool success = false;
            try
            {
                success = this.CreateChannel<UserApiModule, IUserApiService, bool>(
                    client => client.ChangePassword(userName, oldPassword, newPassword));
            }
            catch (Exception ex)
            {
                // As in Login, the failure message goes to the channel context and false is
                // returned.
                ChannelContext.Current.ReturnMessage = ex.Message;
            }
            return success;
        }

        /// <summary>
        /// Add operation log.
        /// </summary>
        public void AddOperationLog(string title, object content)
        {
            // Logging is skipped silently for anonymous callers.
            if (!this.IsUserLogined)
            {
                return;
            }
            // System id, user id and IP are read and the content serialised to JSON on the calling
            // thread, so the queued work item needs only this model.
            var log = new OperationLogModel
            {
                SystemId = this.SystemId,
                UserId = this.User.Profile.Id,
                UserIp = this.UserIpAddress,
                Title = title,
                Content = content.ConvertToJsonStringEx(),
            };
            // The service call runs on a pooled thread, so AddOperationLog returns before the log
            // is written and its failures are never seen by the caller.
            ManagedThreadPool.QueueUserWorkItem(AddOperationLogImpl, log);
        }

        /// <summary>
        /// Work item for AddOperationLog; it goes through the singleton Current because it is
        /// static, and it swallows all exceptions from the service call.
        /// </summary>
        private static void AddOperationLogImpl(object state)
        {
            var log = state as OperationLogModel;
            if (log != null)
            {
                try
                {
                    Current.CreateChannel<UserApiModule, IUserApiService>(
                        client => client.AddOperationLog(log.SystemId, log.UserId, log.UserIp, log.Title, log.Content));
                }
                catch
                {
                }
            }
        }

        #endregion Service Methods andlers.

        #region Protected methods.

        /// <summary>
        /// Alter an logined user.
        /// </summary>
        protected virtual LoginedUserModel AlterLoginedUser(LoginedUserModel rowUser)
        {
            // Rewraps the permissions in a case-insensitive dictionary so GetPermissionValue finds
            // codes regardless of case; Login, User and RefreshLoginedUser each pass the service's
            // user through here before storing it.
            rowUser.Permissions = new Dictionary<string, PermissionValueModel>(rowUser.Permissions, StringComparer.OrdinalIgnoreCase);
            return rowUser;
        }

        #endregion Protected methods.

        #region Permission value cache.

        /// <summary>
        /// Logged-in user used only when there is no HttpContext; starts as a blank model so User
        /// never returns null.
        /// </summary>
        private LoginedUserModel loginedUser = new LoginedUserModel();

        /// <summary>
        /// Permission value cache used only when there is no HttpContext; Logout and
        /// RefreshLoginedUser replace it with an empty one.
        /// </summary>
        private ReadFreeCache<string, object> permissionValueCache = ReadFreeCache<string, object>.Create(StringComparer.OrdinalIgnoreCase);

        private ReadFreeCache<string, object> PermissionValueCache
        {
            get
            {
                // Throws when nobody is logged in, so the cached getters below fail for anonymous
                // callers instead of caching values for a blank user.
                if (this.User.Profile.Id == Guid.Empty)
                {
                    throw new Exception("No logined user.");
                }
                HttpContext context = HttpContext.Current;
                if (context == null)
                {
                    return permissionValueCache;
                }
                // In a web request each session has its own cache, created on first use and
                // discarded by Session.Clear in Logout and RefreshLoginedUser.
                ReadFreeCache<string, object> result = context.Session["___PermissionValueCache"] as ReadFreeCache<string, object>;
                if (result == null)
                {
                    result = ReadFreeCache<string, object>.Create(StringComparer.OrdinalIgnoreCase);
                    context.Session["___PermissionValueCache"] = result;
                }
                return result;
            }
        }

        #endregion Permission value cache.

        #region Permission value getters.

        /// <summary>
        /// Get a permission value.
        /// </summary>
        /// <param name="permissionCode">The code of permission.</param>
        public PermissionValueModel GetPermissionValue(string permissionCode)
        {
            "permissionCode".ThrowsIfNullOrEmpty(permissionCode);
            PermissionValueModel permission;
            // The lookup is case-insensitive because AlterLoginedUser rebuilt the dictionary; an
            // unknown code throws rather than returning null.
            if (this.User.Permissions.TryGetValue(permissionCode, out permission))
            {
                return permission;
            }
            throw new Exception("PermissionCode \"" + permissionCode + "\" does not exist.");
        }

        /// <summary>
        /// Get a CheckBox permission value.
        /// </summary>
        /// <param name="permissionCode">The code of permission.</param>
        public bool GetCheckBoxPermissionValue(string permissionCode)
        {
            "permissionCode".ThrowsIfNullOrEmpty(permissionCode);
            var permission = this.GetPermissionValue(permissionCode);
            // A code defined with another display style throws, which keeps each getter tied to
            // one style.
            if (permission.DisplayStyle != PermissionItemDisplayStyle.CheckBox)
            {
                throw new Exception("DisplayStyle of permission code \"" + permissionCode + "\" is not CheckBox.");
            }
            // Not cached: the stored string is converted on every call, with false passed as the
            // default argument.
            return permission.Value.StringToBool(false);
        }

        /// <summary>
        /// Get a TextBox permission value.
        /// </summary>
        /// <param name="permissionCode">The code of permission.</param>
        /// <typeparam name="T">Type of value.</typeparam>
        public T GetTextBoxPermissionValue<T>(string permissionCode)
        {
            // Uses default(T) as the default value, e.g. 0 for int and null for string.
            return this.GetTextBoxPermissionValue<T>(permissionCode, default(T));
        }

        /// <summary>
        /// Get a TextBox permission value.
        /// </summary>
        /// <param name="permissionCode">The code of permission.</param>
        /// <param name="defaultValue">The default value of permission.</param>
        /// <typeparam name="T">Type of value.</typeparam>
        public T GetTextBoxPermissionValue<T>(string permissionCode, T defaultValue)
        {
            "permissionCode".ThrowsIfNullOrEmpty(permissionCode);
            // The key joins user name, code, type name and default value, so the same code read as
            // different types or defaults gets separate entries; e.g. user "admin", code
            // "MaxRows", int, default 0 gives "admin_MaxRows_System.Int32_0".
            string cacheKey = string.Format(
                "{0}_{1}_{2}_{3}",
                this.User.Profile.UserName,
                permissionCode,
                typeof(T).FullName,
                defaultValue);
            // The lambda only runs when the key is not yet in the cache, so the style check and
            // conversion happen once per key until the cache is reset.
            var result = this.PermissionValueCache.Get(
                cacheKey,
                key =>
                {
                    var permission = this.GetPermissionValue(permissionCode);
                    if (permission.DisplayStyle != PermissionItemDisplayStyle.TextBox)
                    {
                        throw new Exception("DisplayStyle of permission code \"" + permissionCode + "\" is not TextBox.");
                    }
                    return permission.Value.StringTo(defaultValue);
                });
            return (T)result;
        }

        /// <summary>
        /// Get a DropDownList permission value.
        /// </summary>
        /// <param name="permissionCode">The code of permission.</param>
        /// <typeparam name="T">Type of value.</typeparam>
        public T GetDropDownListPermissionValue<T>(string permissionCode)
        {
            // Uses default(T) as the default value, like the TextBox overload.
            return this.GetDropDownListPermissionValue<T>(permissionCode, default(T));
        }

        /// <summary>
        /// Get a DropDownList permission value.
        /// </summary>
        /// <param name="permissionCode">The code of permission.</param>
        /// <param name="defaultValue">The default value of permission.</param>
        /// <typeparam name="T">Type of value.</typeparam>
        public T GetDropDownListPermissionValue<T>(string permissionCode, T defaultValue)
        {
            "permissionCode".ThrowsIfNullOrEmpty(permissionCode);
            // Same key scheme as the TextBox getter; the two getters share one cache, but a code
            // has only one display style, so the style check keeps their entries apart.
            string cacheKey = string.Format(
                "{0}_{1}_{2}_{3}",
                this.User.Profile.UserName,
                permissionCode,
                typeof(T).FullName,
                defaultValue);
            var result = this.PermissionValueCache.Get(
                cacheKey,
                key =>
                {
                    var permission = this.GetPermissionValue(permissionCode);
                    if (permission.DisplayStyle != PermissionItemDisplayStyle.DropDownList)
                    {
                        throw new Exception("DisplayStyle of permission code \"" + permissionCode + "\" is not DropDownList.");
                    }
                    return permission.Value.StringTo(defaultValue);
                });
            return (T)result;
        }

        /// <summary>
        /// Get a TreeView permission value.
        /// </summary>
        /// <param name="permissionCode">The code of permission.</param>
        /// <typeparam name="T">Type of value.</typeparam>
        public List<T> GetTreeViewPermissionValue<T>(string permissionCode)
        {
            // Passing null means the parsed values are returned as they are.
            return this.GetTreeViewPermissionValue<T>(permissionCode, null);
        }

        /// <summary>
        /// Get a TreeView permission value.
        /// </summary>
        /// <param name="permissionCode">The code of permission.</param>
        /// <param name="rectifyValues">The action to rectify values.</param>
        /// <typeparam name="T">Type of value.</typeparam>
        public List<T> GetTreeViewPermissionValue<T>(string permissionCode, Func<List<T>, List<T>> rectifyValues)
        {
            "permissionCode".ThrowsIfNullOrEmpty(permissionCode);
            // The third key part names the rectifier by declaring type and method name only, so
            // two delegates over the same method share one cache entry even if they capture
            // different data; without a rectifier it is empty.
            string cacheKey = string.Format(
                "{0}_{1}_{2}",
                this.User.Profile.UserName,
                permissionCode,
                rectifyValues == null ? string.Empty : rectifyValues.Method.DeclaringType.FullName + "." + rectifyValues.Method.Name);
            var result = this.PermissionValueCache.Get(
                cacheKey,
                key =>
                {
                    var permission = this.GetPermissionValue(permissionCode);
                    if (permission.DisplayStyle != PermissionItemDisplayStyle.TreeView)
                    {
                        throw new Exception("DisplayStyle of permission code \"" + permissionCode + "\" is not TreeView.");
                    }
                    List<T> checkedValues = null;
                    // An empty stored value gives an empty list, and the rectifier is not called.
                    if (string.IsNullOrEmpty(permission.Value))
                    {
                        checkedValues = new List<T>();
                    }
                    else
                    {
                        var values = new List<T>();
                        // Splits on commas and drops empty pieces; e.g. "1,,3" read as int gives
                        // [1, 3].
                        foreach (var value in permission.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            values.Add(value.StringTo<T>());
                        }
                        if (rectifyValues == null)
                        {
                            // Identity rectifier, so the parsed list is returned unchanged when
                            // none was given.
                            rectifyValues = v => v;
                        }
                        checkedValues = rectifyValues(values);
                    }
                    return checkedValues;
                });
            return (List<T>)result;
        }

        #endregion Permission value getters.

        #region Language setting.

        /// <summary>
        /// Gets a language.
        /// </summary>
        public string GetLanguage()
        {
            // The language cookie is per user name, so each account keeps its own choice on the
            // same browser.
            return CookieHelper.Get("DALNETEC_Language_" + this.User.Profile.UserName);
        }

        /// <summary>
        /// Sets a language.
        /// </summary>
        public void SetLanguage(string lang)
        {
            List<KudySharp.Web.Mtv.Config.LanguageConfigElement> languages =
                MtvFramework.Config.Languages.ToList();
            // Only a language configured in MtvFramework, compared case-insensitively, is stored;
            // any other value is ignored without error.
            if (languages.Exists(l => string.Equals(l.Name, lang, StringComparison.OrdinalIgnoreCase)))
            {
                // Written with CookieHelper.Infinite so the choice does not expire with the login
                // cookie.
                CookieHelper.Set(
                    this.CookieDomain,
                    "DALNETEC_Language_" + this.User.Profile.UserName,
                    lang,
                    CookieHelper.Infinite);
            }
        }

        #endregion Language setting.

        #region Unified service methods and handlers

        /// <summary>
        /// Used both as the session key for the user and as the login cookie name; SaltKey and
        /// UserIdKey are the value names inside that cookie.
        /// </summary>
        private const string UserKey = "DALNETEC_User";
        private const string SaltKey = "Salt";
        private const string UserIdKey = "UserId";
        private const string LanguageKey = "DALNETEC_Language";

        /// <summary>
        /// Create channel and call method of the specified client.
        /// </summary>
        public void CreateChannel<TModule, TChannel>(Action<TChannel> action)
        {
            // The IP is resolved once, before the channel is created, so the lookup is not
            // repeated inside the callback.
            string ipAddress = this.UserIpAddress;
            ModuleUtils.CreateChannel<TModule, TChannel>(
                client =>
                {
                    // System id and caller IP are set on DALNETECChannelContext just before the
                    // action runs, so every service call made through here carries them.
                    DALNETECChannelContext.SystemId = this.SystemId;
                    DALNETECChannelContext.UserIpAddress = ipAddress;
                    action(client);
                });
        }

        /// <summary>
        /// Create channel and call method of the specified client.
        /// </summary>
        public TResult CreateChannel<TModule, TChannel, TResult>(Func<TChannel, TResult> action)
        {
            // Same as the void overload, but returns the action's result to the caller.
            string ipAddress = this.UserIpAddress;
            return ModuleUtils.CreateChannel<TModule, TChannel, TResult>(
                client =>
                {
                    DALNETECChannelContext.SystemId = this.SystemId;
                    DALNETECChannelContext.UserIpAddress = ipAddress;
                    return action(client);
                });
        }

        #endregion Unified service methods and handlers
    }
}
