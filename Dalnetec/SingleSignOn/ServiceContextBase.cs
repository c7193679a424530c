/*
 * Provides a per-application singleton that tracks the signed-in user of a single sign-on client,
 * both inside ASP.NET requests and outside them. Login and AutoLogin calls go through
 * CreateChannel to the remote user API service. In a web request the user and a permission-value
 * cache live in the session, with an encrypted cookie used to restore the user; without an
 * HttpContext they live in instance fields. The permission getters read from the user's permission
 * dictionary and memoise converted values in that cache, which Logout and RefreshLoginedUser
 * reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;
using System.Net;
using System.Collections.Specialized;
using KudySharp;
using KudySharp.Web;
using KudySharp.Web.Mtv;
using KudySharp.Utility;
using KudySharp.Frameworks.WcfModuleFramework;
using Dalnetec.Model;
using Dalnetec.Utility;
using Dalnetec.Zenvivo;

namespace Dalnetec.SingleSignOn
{
    /// <summary>
    /// The self-referencing constraint lets each derived context expose a typed Current singleton
    /// created through its parameterless constructor.
    /// </summary>
    public abstract class ServiceContextBase<TContext>
        where TContext : ServiceContextBase<TContext>, new()
    {
        /// <summary>
        /// Cookie name and session key under which the signed-in user is stored.
        /// </summary>
        private const string UserKey = "Dalnetec_User";
        /// <summary>
        /// Sub-key of the user cookie that holds the encrypted password salt.
        /// </summary>
        private const string SaltKey = "Salt";
        /// <summary>
        /// Sub-key of the user cookie that holds the user id, encrypted with the salt as the key.
        /// </summary>
        private const string UserIdKey = "UserId";
        private const string LanguageKey = "Dalnetec_Language";

        /// <summary>
        /// Built lazily by NullUser and kept for the lifetime of the instance.
        /// </summary>
        private LoginedUserModel nullUser = null;
        /// <summary>
        /// Holds the signed-in user only when there is no HttpContext; web requests use the session
        /// instead.
        /// </summary>
        private LoginedUserModel loginedUser = new LoginedUserModel();
        /// <summary>
        /// Permission-value cache for calls made without an HttpContext; in requests a per-session
        /// cache is used.
        /// </summary>
        private ReadFreeCache<string, object> permissionValueCache
            = ReadFreeCache<string, object>.Create(StringComparer.OrdinalIgnoreCase);

        static object syncRoot = new object();
        static TContext instance = null;
        public static TContext Current
        {
            get
            {
                // Double-checked locking: the outer test avoids taking the lock once the instance
                // exists, and the inner test stops two threads that both saw null from creating
                // two instances.
                if (instance == null)
                {
                    lock (ServiceContextBase<TContext>.syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new TContext();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Sent with every login, auto-login and log call, and copied into the channel context by
        /// CreateChannel.
        /// </summary>
        public abstract Guid SystemId { get; }

        public virtual string UserIpAddress
        {
            get
            {
                var context = HttpContext.Current;
                // Inside a request the client address comes from WebUtils. Outside one, the
                // process looks up its own address: two external web lookups, then the local DNS
                // host entry.
                if (context != null)
                {
                    string ip = WebUtils.GetIpAddress();
                    if (string.IsNullOrEmpty(ip))
                        ip = "unknown";
                    return ip;
                }
                else
                {
                    string ip = "unknown";
                    try
                    {
                        using (var wc = new WebClient())
                        {
                            // A failed download is swallowed, so ip keeps its previous value and
                            // the IsIpAddress check below decides whether to try the next source.
                            try { ip = wc.DownloadString("http://www.coridc.com/ip"); } catch { }
                            if (!Utils.IsIpAddress(ip))
                            {
                                try { ip = wc.DownloadString("http://fw.qq.com/ipaddress"); } catch { }
                                if (!Utils.IsIpAddress(ip))
                                {
                                    // Last fallback takes the first address of the local host that
                                    // passes IsIpAddress. If none does, ip keeps whatever the last
                                    // download returned.
                                    var ipEntry = Dns.GetHostEntry(Dns.GetHostName());
                                    foreach (var ipaddress in ipEntry.AddressList)
                                    {
                                        if (Utils.IsIpAddress(ipaddress.ToString()))
                                        {
                                            ip = ipaddress.ToString();
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any failure in the lookup chain, such as a DNS error, yields "unknown"
                        // rather than an exception.
                        ip = "unknown";
                    }

                    return ip;
                }
            }
        }


        public virtual string CookieKey
        {
            get { return UserKey; }
        }
        public virtual string CookieDomain
        {
            get { return string.Empty; }
        }
        /// <summary>
        /// Login uses 14 days when an override returns zero or a negative number.
        /// </summary>
        public virtual int LoginRememberMeDays
        {
            get { return 14; }
        }

        /// <summary>
        /// A user whose profile id is the empty Guid counts as anonymous.
        /// </summary>
        public bool IsUserLogined
        {
            get { return this.User.Profile.Id != Guid.Empty; }
        }

        LoginedUserModel NullUser
        {
            get
            {
                // Passed through AlterLoginedUser so that its permission dictionary has the same
                // case-insensitive comparer as real users.
                return nullUser ?? (nullUser = this.AlterLoginedUser(new LoginedUserModel()));
            }
        }
        /// <summary>
        /// Outside a request this returns the instance field. In a request it returns NullUser when
        /// there is no user cookie, the session copy if present, and otherwise attempts an
        /// auto-login from the cookie.
        /// </summary>
        public LoginedUserModel User
        {
            get
            {
                var context = HttpContext.Current;

                if (context == null)
                    return this.loginedUser;

                // Reads the cookie named by the UserKey constant, not by the overridable
                // CookieKey.
                var cookieContent = CookieHelper.GetValues(UserKey);

                if (cookieContent.Count == 0)
                    return this.NullUser;

                object user = context.Session[UserKey];

                if (user == null)
                {
                    var salt = cookieContent[SaltKey];
                    var userId = cookieContent[UserIdKey];

                    if (!string.IsNullOrEmpty(salt) && !string.IsNullOrEmpty(userId))
                    {
                        // These steps reverse the encryption done in Login. The salt is decrypted
                        // with the default key, then the user id is decrypted using that salt as
                        // the key.
                        salt = AppUtils.AESDecrypt(salt);
                        userId = AppUtils.AESDecrypt(userId, salt);

                        if (!string.IsNullOrEmpty(salt) && !string.IsNullOrEmpty(userId))
                        {
                            Func<IUserApiService, LoginedUserModel> action = null;
                            var loginIp = this.UserIpAddress;
                            var loginDate = DateTime.Now;

                            // If the remote call throws, NullUser is returned without being stored
                            // in the session, so the next access retries the auto-login.
                            try
                            {
                                action = proxy => proxy.AutoLogin(this.SystemId, new Guid(userId), salt, loginIp, loginDate);
                                user = this.CreateChannel<UserApiModule, IUserApiService, LoginedUserModel>(action);
                            }
                            catch
                            {
                                return this.NullUser;
                            }

                            if (user != null)
                            {
                                user = this.AlterLoginedUser(user as LoginedUserModel);
                            }
                            else
                            {
                                user = this.NullUser;
                            }

                            // The result is stored even when it is NullUser, so a rejected
                            // auto-login is not retried until the session entry is cleared.
                            context.Session[UserKey] = user;
                        }
                    }
                }

                // Also covers the case where the cookie exists but its values are empty or fail to
                // decrypt, which leaves user null.
                return (user as LoginedUserModel) ?? this.NullUser;
            }
        }

        /// <summary>
        /// Returns true only when the service returns a user. On an exception the message goes into
        /// the channel context and the method returns false, with no state changed.
        /// </summary>
        public bool Login(string userName, string password, bool rememberMe)
        {
            LoginedUserModel rowUser = null;
            var loginIp = this.UserIpAddress;
            var loginDate = DateTime.Now;

            try
            {
                Func<IUserApiService, LoginedUserModel> action = proxy => proxy.Login(this.SystemId, userName, password, loginIp, loginDate);
                rowUser = this.CreateChannel<UserApiModule, IUserApiService, LoginedUserModel>(action);
            }
            catch (Exception exp)
            {
                DalnetecChannelContext.Current.ReturnMessage = exp.Message;
            }

            if (rowUser != null)
            {
                var context = HttpContext.Current;
                // Without an HttpContext the user is kept only in the instance field, and no
                // cookie is written.
                if (context == null)
                {
                    this.loginedUser = this.AlterLoginedUser(rowUser);
                }
                else
                {
                    rowUser = this.AlterLoginedUser(rowUser);
                    context.Session[UserKey] = rowUser;

                    NameValueCollection cookieContent = new NameValueCollection();
                    // The salt is encrypted with the default key, and the user id is encrypted
                    // with the plain salt. User decrypts them in the same order.
                    cookieContent[SaltKey] = AppUtils.AESEncrypt(rowUser.Profile.PasswordSalt);
                    cookieContent[UserIdKey] = AppUtils.AESEncrypt(rowUser.Profile.Id.ToString(), rowUser.Profile.PasswordSalt);

                    // For example, an override returning 30 gives a 30-day cookie, and one
                    // returning 0 gives 14 days.
                    var loginRemeberMeSpan = TimeSpan.FromDays(this.LoginRememberMeDays > 0 ? this.LoginRememberMeDays : 14);
                    // Without rememberMe the cookie lasts only for the browser session.
                    var expires = rememberMe ? loginRemeberMeSpan : CookieHelper.InBrowserProcess;

                    CookieHelper.SetValues(UserKey, cookieContent, expires, this.CookieDomain);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// In a request this clears the session user, the session permission cache and the cookie.
        /// Outside a request it resets the field to NullUser.
        /// </summary>
        public void Logout()
        {
            var context = HttpContext.Current;
            if (context != null)
            {
                context.Session[UserKey] = null;
                // This session key must match the one read in PermissionValueCache.
                context.Session["___PermissionValueCache"] = null;
                CookieHelper.Remove(UserKey, this.CookieDomain);
            }
            else
            {
                this.loginedUser = this.NullUser;
            }

            // The field cache is replaced in both branches, though only requests without an
            // HttpContext read it.
            this.permissionValueCache = ReadFreeCache<string, object>.Create(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Re-runs AutoLogin with the current profile id and salt to reload the profile and
        /// permissions. It does nothing when no user is signed in or when the call throws.
        /// </summary>
        public void RefreshLoginedUser()
        {
            if (!this.IsUserLogined)
                return;

            Func<IUserApiService, LoginedUserModel> action = null;
            var user = this.User;
            var loginIp = this.UserIpAddress;
            var loginDate = DateTime.Now;

            try
            {
                action = proxy => proxy.AutoLogin(this.SystemId, user.Profile.Id, user.Profile.PasswordSalt, loginIp, loginDate);
                user = this.CreateChannel<UserApiModule, IUserApiService, LoginedUserModel>(action);
            }
            catch
            {
                return;
            }

            if (user != null)
            {
                user = this.AlterLoginedUser(user);
                var context = HttpContext.Current;
                if (context != null)
                {
                    context.Session[UserKey] = user;
                    // Cached permission values may be based on the old permissions, so they are
                    // dropped.
                    context.Session["___PermissionValueCache"] = null;
                }
                else
                {
                    this.loginedUser = user;
                    this.permissionValueCache = ReadFreeCache<string, object>.Create(StringComparer.OrdinalIgnoreCase);
                }
            }
        }

        /// <summary>
        /// Returns false when no user is signed in or when the call throws; in the second case the
        /// exception message is put into the channel context.
        /// </summary>
        public bool ChangePassword(string oldPassword, string newPassword)
        {
            var ret = false;
            if (!this.IsUserLogined)
                return ret;

            Func<IUserApiService, bool> action = null;
            var ipAddress = this.UserIpAddress;
            var userName = this.User.Profile.UserName;

            try
            {
                action = proxy => proxy.ChangePassword(userName, oldPassword, newPassword);
                ret = this.CreateChannel<UserApiModule, IUserApiService, bool>(action);
            }
            catch (Exception exp)
            {
                DalnetecChannelContext.Current.ReturnMessage = exp.Message;
            }

            return ret;
        }

        /// <summary>
        /// The log entry is built on the calling thread, including the JSON-serialized content and
        /// the IP, so the queued work item needs no request state.
        /// </summary>
        public void AddOperationLog(string title, object content)
        {
            if (!this.IsUserLogined)
                return;

            var log = new OperationLogModel()
            {
                SystemId = this.SystemId,
                UserId = this.User.Profile.Id,
                UserIp = this.UserIpAddress,
                Title = title,
                Content = ObjectSerializer.ConvertToJsonStringEx(content)
            };

            // The call to the service is queued in the background; the caller does not wait and
            // gets no result or error.
            ManagedThreadPool.QueueUserWorkItem(new WaitCallback(AddOperationLogImpl), log);
        }

        /// <summary>
        /// Static because it runs on a pool thread; it reaches the service through the Current
        /// singleton. Exceptions are swallowed so a failed log write cannot affect the worker.
        /// </summary>
        static void AddOperationLogImpl(object state)
        {
            Action<IUserApiService> action = null;
            var log = state as OperationLogModel;

            if (log != null)
            {
                try
                {
                    action = proxy => proxy.AddOperationLog(log.SystemId, log.UserId, log.UserIp, log.Title, log.Content);
                    ServiceContextBase<TContext>.Current.CreateChannel<UserApiModule, IUserApiService>(action);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Every user obtained from the service or used as NullUser passes through here. The
        /// permissions are copied into a case-insensitive dictionary, and overrides can adjust the
        /// user further. A null Permissions makes the Dictionary constructor throw.
        /// </summary>
        protected virtual LoginedUserModel AlterLoginedUser(LoginedUserModel rowUser)
        {
            rowUser.Permissions = new Dictionary<string, PermissionValueModel>(rowUser.Permissions, StringComparer.OrdinalIgnoreCase);
            return rowUser;
        }

        /// <summary>
        /// Throws when no user is signed in. The cache is per session in a request and per instance
        /// otherwise.
        /// </summary>
        ReadFreeCache<string, object> PermissionValueCache
        {
            get
            {
                if (this.User.Profile.Id == Guid.Empty)
                {
                    throw new Exception("No logined user.");
                }

                var context = HttpContext.Current;
                if (context == null)
                {
                    return this.permissionValueCache;
                }
                else
                {
                    var cache = context.Session["___PermissionValueCache"] as ReadFreeCache<string, object>;
                    if (cache == null)
                    {
                        cache = ReadFreeCache<string, object>.Create(StringComparer.OrdinalIgnoreCase);
                        context.Session["___PermissionValueCache"] = cache;
                    }

                    return cache;
                }
            }
        }


        /// <summary>
        /// Lookup ignores case because AlterLoginedUser swapped the comparer. An unknown code
        /// throws instead of returning null.
        /// </summary>
        public PermissionValueModel GetPermissionValue(string permissionCode)
        {
            permissionCode.ThrowsIfNullOrEmpty("permissionCode");

            PermissionValueModel permissionValue;
            if (this.User.Permissions.TryGetValue(permissionCode, out permissionValue))
                return permissionValue;

            throw new Exception("PermissionCode \"" + permissionCode + "\" does not exist.");
        }


        /// <summary>
        /// Not cached; it converts the raw value on every call and throws when the permission is
        /// not shown as a CheckBox.
        /// </summary>
        public bool GetCheckBoxPermissionValue(string permissionCode)
        {
            permissionCode.ThrowsIfNullOrEmpty("permissionCode");

            var permissionValue = this.GetPermissionValue(permissionCode);

            if (permissionValue.DisplayStyle != PermissionItemDisplayStyle.CheckBox)
                throw new Exception("DisplayStyle of permission code \"" + permissionCode + "\" is not CheckBox.");

            return permissionValue.Value.StringToBool();
        }

        public T GetTextBoxPermissionValue<T>(string permissionCode)
        {
            return this.GetTextBoxPermissionValue<T>(permissionCode, default(T));
        }
        /// <summary>
        /// The cache key includes the user name, code, type and default; for example user "admin",
        /// code "MaxRows", int, default 10 gives "___admin_MaxRows_System.Int32_10". Calls with
        /// different defaults are cached separately.
        /// </summary>
        public T GetTextBoxPermissionValue<T>(string permissionCode, T defaultValue)
        {
            permissionCode.ThrowsIfNullOrEmpty("permissionCode");
            var key = string.Format("___{0}_{1}_{2}_{3}", this.User.Profile.UserName, permissionCode, typeof(T).FullName, defaultValue);

            // The lambda supplies the converted value for the key. Because the result is memoised,
            // a changed permission is only seen after RefreshLoginedUser or Logout clears the
            // cache.
            var ret = this.PermissionValueCache.Get(key, k =>
            {
                var permissionValue = this.GetPermissionValue(permissionCode);
                if (permissionValue.DisplayStyle != PermissionItemDisplayStyle.TextBox)
                    throw new Exception("DisplayStyle of permission code \"" + permissionCode + "\" is not TextBox.");

                return permissionValue.Value.StringTo<T>(defaultValue);
            });

            return (T)ret;
        }

        public T GetDropDownListPermissionValue<T>(string permissionCode)
        {
            return this.GetDropDownListPermissionValue<T>(permissionCode, default(T));
        }
        /// <summary>
        /// Works the same way as GetTextBoxPermissionValue but requires the DropDownList display
        /// style.
        /// </summary>
        public T GetDropDownListPermissionValue<T>(string permissionCode, T defaultValue)
        {
            permissionCode.ThrowsIfNullOrEmpty("permissionCode");
            var key = string.Format("___{0}_{1}_{2}_{3}", this.User.Profile.UserName, permissionCode, typeof(T).FullName, defaultValue);

            var ret = this.PermissionValueCache.Get(key, k =>
            {
                var permissionValue = this.GetPermissionValue(permissionCode);
                if (permissionValue.DisplayStyle != PermissionItemDisplayStyle.DropDownList)
                    throw new Exception("DisplayStyle of permission code \"" + permissionCode + "\" is not DropDownList.");

                return permissionValue.Value.StringTo<T>(defaultValue);
            });

            return (T)ret;
        }


        public List<T> GetTreeViewPermissionValue<T>(string permissionCode)
        {
            return this.GetTreeViewPermissionValue<T>(permissionCode, null);
        }
        /// <summary>
        /// The value is a comma-separated list converted item by item to T. The cache key names
        /// alterValues only by its declaring type and method, so different delegates over the same
        /// method share one cached list.
        /// </summary>
        public List<T> GetTreeViewPermissionValue<T>(string permissionCode, Func<List<T>, List<T>> alterValues)
        {
            permissionCode.ThrowsIfNullOrEmpty("permissionCode");
            var key = string.Format("___{0}_{1}_{2}", this.User.Profile.UserName, permissionCode, alterValues == null ? string.Empty : alterValues.Method.DeclaringType.FullName + "." + alterValues.Method.Name);

            var ret = this.PermissionValueCache.Get(key, k =>
            {
                var permissionValue = this.GetPermissionValue(permissionCode);
                if (permissionValue.DisplayStyle != PermissionItemDisplayStyle.TreeView)
                    throw new Exception("DisplayStyle of permission code \"" + permissionCode + "\" is not TreeView.");

                List<T> values = null;
                // An empty value yields an empty list without calling alterValues.
                if (string.IsNullOrEmpty(permissionValue.Value))
                {
                    values = new List<T>();
                }
                else
                {
                    var parsedValues = new List<T>();
                    // Empty entries are dropped, so "3,,5" parses to the two items 3 and 5.
                    var strArr = permissionValue.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var str in strArr)
                    {
                        parsedValues.Add(str.StringTo<T>());
                    }

                    if (alterValues == null)
                    {
                        // The identity function is used when no alterValues is given, so the
                        // parsed list is returned unchanged.
                        alterValues = v => v;
                    }
                    values = alterValues(parsedValues);
                }

                return values;
            });

            return (List<T>)ret;
        }


        public string GetLanguage()
        {
            // The language cookie is named per user, so an anonymous visitor uses the suffix of
            // NullUser's user name.
            return CookieHelper.Get(LanguageKey + "_" + this.User.Profile.UserName);
        }

        public void SetLanguage(string lang)
        {
            // The cookie is written only when lang matches a configured language name, ignoring
            // case. Otherwise the call does nothing. The value is stored as passed, not as the
            // configured name.
            var rowLang = MtvFramework.Config.Languages.ToList().Find(l => string.Equals(l.Name, lang, StringComparison.OrdinalIgnoreCase));
            if (rowLang != null)
            {
                CookieHelper.Set(LanguageKey + "_" + this.User.Profile.UserName, lang, CookieHelper.Infinite, this.CookieDomain);
            }
        }

        /// <summary>
        /// The IP is read before the channel opens. Each call then copies SystemId and that IP into
        /// the channel context before the action runs.
        /// </summary>
        public void CreateChannel<TModule, TChannel>(Action<TChannel> action) where TModule : IModule, new()
        {
            var ipAddress = this.UserIpAddress;

            ZenvivoUtils.CreateChannel<TModule, TChannel>(proxy =>
            {
                var context = DalnetecChannelContext.Current;
                context.SystemId = this.SystemId;
                context.UserIpAddress = ipAddress;
                action(proxy);
            });
        }

        /// <summary>
        /// Same as the overload above, but returns the action's result to the caller.
        /// </summary>
        public TResult CreateChannel<TModule, TChannel, TResult>(Func<TChannel, TResult> action) where TModule : IModule, new()
        {
            var ipAddress = this.UserIpAddress;

            return ZenvivoUtils.CreateChannel<TModule, TChannel, TResult>(proxy =>
            {
                var context = DalnetecChannelContext.Current;
                context.SystemId = this.SystemId;
                context.UserIpAddress = ipAddress;
                return action(proxy);
            });
        }
    }
}
