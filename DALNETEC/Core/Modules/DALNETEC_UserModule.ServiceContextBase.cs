/*
 * Client-side login context that reaches the user module through a channel built from the
 * DALNETEC_ZENVIVO host:port setting. User resolves the current user: outside a web request from
 * an instance field, inside one from session, and when the session is empty by auto-login from the
 * encrypted salt and user-id cookie. Login stores the user in session and writes that cookie.
 * Logout and RefreshSession clear the session. The permission getters read User.Permissions and
 * cache typed values per session, keyed by user name and code. Subclasses supply SystemId and
 * ClientIpAddress and are reached through the lazily created Current instance.
 */
using System;
using KudySharp.Frameworks.ModuleFramework;
using KudySharp.Utility;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using KudySharp.Web;
using DALNETEC.Models;

namespace DALNETEC.Core.Modules
{
	/// <summary>
	/// 服务上下文基类。
	/// <para>统一处理用户认证、获取当前用户权限。</para>
	/// <para>子类若希望重新登录后刷新权限等，应该重载RectifyLoginedUser方法。</para>
	/// </summary>
	public abstract class ServiceContextBase<TContext> where TContext : ServiceContextBase<TContext>, new()
	{
		#region Private Const Fields

		/// <summary>
		/// Used both as the session key for the resolved user and as the name of the cookie holding
		/// the encrypted salt and user id.
		/// </summary>
		private const string UserKey = "DALNETEC_User";
		private const string SaltKey = "Salt";
		private const string UserIdKey = "UserId";
		private const string UserNameKey = "UserName";
		private const string PasswordKey = "Password";

		#endregion

		#region Private Static Fields

		/// <summary>
		/// Static fields of a generic class exist once per closed type, so each TContext subclass
		/// gets its own lock and singleton.
		/// </summary>
		private static object syncRoot = new object();
		private static TContext instance = default(TContext);

		#endregion
		
		/// <summary>
		/// Holds the user when there is no HttpContext; since Current hands out one instance, every
		/// such caller shares it.
		/// </summary>
		private LoginedUserModel loginedUser = new LoginedUserModel();
		/// <summary>
		/// Permission value cache for calls made outside a web request; web requests keep theirs in
		/// session instead.
		/// </summary>
		private ReadFreeCache<string, object> permissionValueCache = ReadFreeCache<string, object>.Create(StringComparer.OrdinalIgnoreCase);

		#region Public Static Properties

		[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "Must be instantiated by implicit subclass.")]
		public static TContext Current
		{
			get
			{
				if (instance == null)
				{
					lock (syncRoot)
					{
						// Checked again under the lock so threads that passed the first check
						// together still create only one instance.
						if (instance == null)
						{
							instance = new TContext();
						}
					}
				}
				return (instance);
			}
		}

		#endregion

		#region Public Instance Properties

		public abstract Guid SystemId { get; }
		public abstract string ClientIpAddress { get; }

		public virtual int LoginRememberMeDays
		{
			// Login treats a zero or negative override as 14 days.
			get { return (14); }
		}

		public bool IsUserLogined
		{
			// User never returns null; an empty profile Id marks an anonymous caller.
			get { return (User.Profile.Id != Guid.Empty); }
		}

		public LoginedUserModel User
		{
			get
			{
				var context = System.Web.HttpContext.Current;
				// Outside a web request the user lives only in the instance field, and no session
				// or cookie is consulted.
				if (context == null)
				{
					return (this.loginedUser);
				}

				// A resolved user is cached in session, so the cookie and the remote AutoLogin are
				// tried only when the session lacks it, for example after RefreshSession.
				object user = context.Session[UserKey];
				if (user == null)
				{
					var cookieValues = CookieHelper.GetValues(UserKey);
					string salt;
					string userId;
					if (cookieValues.TryGetValue(SaltKey, out salt) && cookieValues.TryGetValue(UserIdKey, out userId))
					{
						// The salt is decrypted first because it is the key for the user id,
						// reversing the two AESEncrypt calls in Login.
						salt = DALNETEC.Core.Modules.SiteUtils.AESDecrypt(salt);
						userId = DALNETEC.Core.Modules.SiteUtils.AESDecrypt(userId, salt);
						// If either decrypted value is empty, auto-login is skipped and the caller
						// stays anonymous.
						if (!string.IsNullOrEmpty(salt) && !string.IsNullOrEmpty(userId))
						{
							string loginIp = ClientIpAddress;
							if (string.IsNullOrEmpty(loginIp))
							{
								loginIp = WebUtils.GetIpAddress();
							}
							DateTime loginDate = DateTime.Now;
							// The setting is read as host:port; for "svc:9000" the channel goes to
							// host "svc" on port 9000.
							string[] channelInfo = DALNETEC.Core.Modules.SiteConfigs.DALNETEC_ZENVIVO.Split(':');
							// Any failure, including a bad port or a channel error, is ignored:
							// user stays null, nothing is written to session, and the next access
							// tries again.
							try
							{
								ModuleClient.CreateChannel<UserModule, IUserModuleService>(channelInfo[0], int.Parse(channelInfo[1]), client =>
								{
									user = client.AutoLogin(this.SystemId, new Guid(userId), salt, loginIp, loginDate);
								});
							}
							catch { }
							if (user != null)
							{
								// Rectified before storing so the session copy already has the
								// case-insensitive permission map.
								user = RectifyLoginedUser((LoginedUserModel)user);
								context.Session[UserKey] = user;
							}
						}
					}
				}
				return ((user as LoginedUserModel) ?? new LoginedUserModel());
			}
		}

		#endregion

		#region Public Instance Methods

		/// <summary>
		/// Calls the remote Login and on success keeps the user: in the instance field outside a
		/// web request, otherwise in session plus a cookie that lets User auto-login later. Returns
		/// false when the service returns null or the call throws; a thrown message goes to
		/// ChannelContext.Current.ReturnMessage.
		/// </summary>
		public bool Login(string userName, string password, bool rememberMe)
		{
			LoginedUserModel user = null;
			string loginIp = ClientIpAddress;
			if (string.IsNullOrEmpty(loginIp))
			{
				loginIp = WebUtils.GetIpAddress();
			}
			DateTime loginDate = DateTime.Now;
			string[] channelInfo = DALNETEC.Core.Modules.SiteConfigs.DALNETEC_ZENVIVO.Split(':');
			try
			{
				ModuleClient.CreateChannel<UserModule, IUserModuleService>(channelInfo[0], int.Parse(channelInfo[1]), client =>
				{
					user = client.Login(this.SystemId, userName, password, loginIp, loginDate);
				});
			}
			catch (Exception ex)
			{
				ChannelContext.Current.ReturnMessage = ex.Message;
			}

			if (user != null)
			{
				var context = System.Web.HttpContext.Current;
				if (context == null)
				{
					this.loginedUser = (RectifyLoginedUser(user));
				}
				else
				{
					user = RectifyLoginedUser(user);
					context.Session[UserKey] = user;
					TimeSpan validMaxAge = TimeSpan.FromDays(this.LoginRememberMeDays > 0 ? this.LoginRememberMeDays : 14);
					Dictionary<string, object> cookieValues = new Dictionary<string, object>();
					// The cookie carries the encrypted salt and the user id encrypted with that
					// salt; AutoLogin on the service accepts it only while that salt equals the
					// user's stored PasswordSalt.
					cookieValues[SaltKey] = DALNETEC.Core.Modules.SiteUtils.AESEncrypt(user.Profile.PasswordSalt);
					cookieValues[UserIdKey] = DALNETEC.Core.Modules.SiteUtils.AESEncrypt(user.Profile.Id.ToString(), user.Profile.PasswordSalt);
					// Without rememberMe the cookie gets CookieHelper.InBrowserProcess as its age
					// instead of the remember-me days.
					TimeSpan maxAge = rememberMe ? validMaxAge : CookieHelper.InBrowserProcess;
					CookieHelper.SetValues(DALNETEC.Core.Modules.SiteConfigs.DALNETEC_CookieDomain, UserKey, cookieValues, maxAge);
				}
				return (true);
			}
			return (false);
		}

		/// <summary>
		/// Clearing the session drops both the user and the session permission cache, and removing
		/// the cookie stops User from auto-logging in again. Outside a web request nothing is
		/// changed.
		/// </summary>
		public void Logout()
		{
			var context = System.Web.HttpContext.Current;
			if (context != null)
			{
				context.Session.Clear();
				CookieHelper.Remove(DALNETEC.Core.Modules.SiteConfigs.DALNETEC_CookieDomain, UserKey);
			}
		}

		/// <summary>
		/// Keeps the cookie, so the next User access repeats AutoLogin and reloads roles and
		/// permissions from the service.
		/// </summary>
		public void RefreshSession()
		{
			var context = System.Web.HttpContext.Current;
			if (context != null)
			{
				context.Session.Clear();
			}
		}

		/// <summary>
		/// Returns false for an anonymous caller, or when the service reports failure or throws;
		/// the user name comes from the current profile, not from the caller.
		/// </summary>
		public bool ChangePassword(string oldPassword, string newPassword)
		{
			if (this.User.Profile.Id == Guid.Empty)
			{
				return (false);
			}
			string userName = this.User.Profile.UserName;
			bool success = false;
			string[] channelInfo = DALNETEC.Core.Modules.SiteConfigs.DALNETEC_ZENVIVO.Split(':');
			try
			{
				ModuleClient.CreateChannel<UserModule, IUserModuleService>(channelInfo[0], int.Parse(channelInfo[1]), client =>
				{
					success = client.ChangePassword(userName, oldPassword, newPassword);
				});
			}
			catch (Exception ex)
			{
				ChannelContext.Current.ReturnMessage = ex.Message;
			}
			return (success);
		}

		/// <summary>
		/// Does nothing for an anonymous caller. Content is serialized to JSON on the calling
		/// thread, then the remote call runs on ManagedThreadPool so the caller does not wait for
		/// it.
		/// </summary>
		public void AddOperationLog(string title, object content)
		{
			if (this.User.Profile.Id != Guid.Empty)
			{
				string userIp = ClientIpAddress;
				if (string.IsNullOrEmpty(userIp))
				{
					userIp = WebUtils.GetIpAddress();
				}
				OperationLogModel log = new OperationLogModel()
				{
					SystemId = this.SystemId,
					UserId = this.User.Profile.Id,
					UserIp = userIp,
					Title = title,
					Content = ObjectSerializer.ConvertToJsonStringEx(content),
				};
				ManagedThreadPool.QueueUserWorkItem(AddOperationLogImpl, log);
			}
		}

		/// <summary>
		/// Static and fed only through the log object, since it runs on a pool thread; any failure
		/// is dropped.
		/// </summary>
		private static void AddOperationLogImpl(object state)
		{
			var log = state as OperationLogModel;
			if (log != null)
			{
				string[] channelInfo = DALNETEC.Core.Modules.SiteConfigs.DALNETEC_ZENVIVO.Split(':');
				try
				{
					ModuleClient.CreateChannel<UserModule, IUserModuleService>(channelInfo[0], int.Parse(channelInfo[1]), client =>
					{
						client.AddOperationLog(log.SystemId, log.UserId, log.UserIp, log.Title, log.Content);
					});
				}
				catch { }
			}
		}

		#endregion

		#region Protected Instance Methods

		/// <summary>
		/// Rebuilds Permissions with an OrdinalIgnoreCase comparer so codes match regardless of
		/// case, whatever comparer the received dictionary carried. Overrides that refresh
		/// permissions should keep this step; a null Permissions makes the Dictionary constructor
		/// throw.
		/// </summary>
		protected virtual LoginedUserModel RectifyLoginedUser(LoginedUserModel rowUser)
		{
			rowUser.Permissions = new Dictionary<string, PermissionValueModel>(rowUser.Permissions, StringComparer.OrdinalIgnoreCase);
			return (rowUser);
		}

		#endregion

		#region Private Instance Properties

		/// <summary>
		/// Throws when no one is logged in. In a web request the cache lives in session under its
		/// own key, so Session.Clear in Logout or RefreshSession discards it; outside one the
		/// instance cache is used and is never cleared.
		/// </summary>
		private ReadFreeCache<string, object> PermissionValueCache
		{
			get
			{
				if (this.User.Profile.Id == Guid.Empty)
				{
					throw (new Exception("No logined user."));
				}

				var context = System.Web.HttpContext.Current;
				if (context == null)
				{
					return (this.permissionValueCache);
				}

				var cache = context.Session["___PermissionValueCache"] as ReadFreeCache<string, object>;
				if (cache == null)
				{
					cache = ReadFreeCache<string, object>.Create(StringComparer.OrdinalIgnoreCase);
					context.Session["___PermissionValueCache"] = cache;
				}
				return (cache);
			}
		}

		#endregion

		#region Public Instance Methods

		/// <summary>
		/// Looks the code up in the current user's map, case-insensitively after
		/// RectifyLoginedUser; an unknown code throws rather than returning a default.
		/// </summary>
		public PermissionValueModel GetPermissionValue(string permissionCode)
		{
			permissionCode.ThrowsIfNullOrEmpty("permissionCode");

			PermissionValueModel ret;
			if (this.User.Permissions.TryGetValue(permissionCode, out ret))
			{
				return (ret);
			}
			throw (new Exception("PermissionCode \"" + permissionCode + "\" does not exist."));
		}

		public bool GetCheckBoxPermissionValue(string permissionCode)
		{
			permissionCode.ThrowsIfNullOrEmpty("permissionCode");

			PermissionValueModel model = GetPermissionValue(permissionCode);
			if (model.DisplayStyle != PermissionItemDisplayStyle.CheckBox)
			{
				throw (new Exception("DisplayStyle of permission code \"" + permissionCode + "\" is not CheckBox."));
			}

			// CheckBox values are not cached; each call rereads the map and parses Value with
			// StringToBool, falling back to false.
			return (model.Value.StringToBool(false));
		}

		public T GetTextBoxPermissionValue<T>(string permissionCode)
		{
			return (GetTextBoxPermissionValue(permissionCode, default(T)));
		}

		public T GetTextBoxPermissionValue<T>(string permissionCode, T defaultValue)
		{
			permissionCode.ThrowsIfNullOrEmpty("permissionCode");

			// The key includes user name, type and default, so user alice reading MaxRows as int
			// with default 10 uses "alice_MaxRows_System.Int32_10"; the same code read with
			// another type or default is cached separately.
			string cacheKey = string.Format("{0}_{1}_{2}_{3}", this.User.Profile.UserName, permissionCode, typeof(T).FullName, defaultValue);
			// The factory runs only when the key is missing, so the DisplayStyle check and the
			// conversion happen once per key per cache.
			var ret = this.PermissionValueCache.Get(cacheKey, key =>
			{
				var model = GetPermissionValue(permissionCode);
				if (model.DisplayStyle != PermissionItemDisplayStyle.TextBox)
				{
					throw (new Exception("DisplayStyle of permission code \"" + permissionCode + "\" is not TextBox."));
				}

				return (model.Value.StringTo<T>(defaultValue));
			});
			return ((T)ret);
		}

		public T GetDropDownListPermissionValue<T>(string permissionCode)
		{
			return (GetDropDownListPermissionValue(permissionCode, default(T)));
		}

		public T GetDropDownListPermissionValue<T>(string permissionCode, T defaultValue)
		{
			permissionCode.ThrowsIfNullOrEmpty("permissionCode");

			// Same keying as the TextBox variant; only the required DisplayStyle differs.
			string cacheKey = string.Format("{0}_{1}_{2}_{3}", this.User.Profile.UserName, permissionCode, typeof(T).FullName, defaultValue);
			var ret = this.PermissionValueCache.Get(cacheKey, key =>
			{
				var model = GetPermissionValue(permissionCode);
				if (model.DisplayStyle != PermissionItemDisplayStyle.DropDownList)
				{
					throw (new Exception("DisplayStyle of permission code \"" + permissionCode + "\" is not DropDownList."));
				}

				return (model.Value.StringTo<T>(defaultValue));
			});
			return ((T)ret);
		}

		public List<T> GetTreeViewPermissionValue<T>(string permissionCode)
		{
			return (GetTreeViewPermissionValue<T>(permissionCode, null));
		}

		public List<T> GetTreeViewPermissionValue<T>(string permissionCode, Func<List<T>, List<T>> rectifyValues)
		{
			permissionCode.ThrowsIfNullOrEmpty("permissionCode");

			// The rectify delegate is identified by its method's declaring type and name, so
			// closures of one method over different captured values share one cached list; without
			// a delegate the last part is empty.
			string cacheKey = string.Format("{0}_{1}_{2}", this.User.Profile.UserName, permissionCode, rectifyValues == null ? string.Empty : rectifyValues.Method.DeclaringType.FullName + "." + rectifyValues.Method.Name);
			var ret = this.PermissionValueCache.Get(cacheKey, key =>
			{
				var model = GetPermissionValue(permissionCode);
				if (model.DisplayStyle != PermissionItemDisplayStyle.TreeView)
				{
					throw (new Exception("DisplayStyle of permission code \"" + permissionCode + "\" is not TreeView."));
				}

				List<T> checkedValues = null;
				// An empty Value yields an empty list without calling rectifyValues.
				if (string.IsNullOrEmpty(model.Value))
				{
					checkedValues = new List<T>();
				}
				else
				{
					List<T> values = new List<T>();
					// Empty entries are skipped; for T int, "1,,3" becomes [1, 3] before
					// rectification.
					foreach (string rowValue in model.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
					{
						values.Add(rowValue.StringTo<T>());
					}
					if (rectifyValues == null)
					{
						rectifyValues = v => v;
					}
					checkedValues = rectifyValues(values);
				}
				return (checkedValues);
			});
			return ((List<T>)ret);
		}

		#endregion
	}
}
