/*
 * Server side of the user module: every public operation works through providers from
 * DataProviderManager, logs any exception when error logging is enabled, and rethrows it. Login
 * and AutoLogin share one path: IsLoginValid checks the system, the user's status and per-system
 * login limits, then CreateLoginedUser gathers roles, the merged permission map and the login
 * state. Most rejections return null or false and explain themselves through
 * ChannelContext.Current.ReturnMessage. Permissions start from every item defined for the system,
 * and UnionPermissions folds in the temporary, user and role grants.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using LogManager;
using KudySharp.Frameworks.ModuleFramework;
using KudySharp.Utility;
using DALNETEC.Models;

namespace DALNETEC.Core.Modules
{
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated by reflection.")]
	public class UserModuleService : IUserModuleService
	{
		#region Private Static Fields

		private static Logger logger = LogManager.GetCurrentClassLogger();

		#endregion

		#region IUserModuleService Members

		/// <summary>
		/// Verifies the password, then has the login-state provider record this login together with
		/// a freshly generated password and salt pair before the result is built.
		/// </summary>
		public LoginedUserModel Login(Guid systemId, string userName, string password, string loginIp, DateTime loginDate)
		{
			try
			{
				SystemModel system = DALNETEC.Data.DataProviderManager.Get<DALNETEC.Data.IProvider.ISystemProvider>().GetById(systemId);
				UserModel user = DALNETEC.Data.DataProviderManager.Get<DALNETEC.Data.IProvider.IUserProvider>().GetByUserName(userName);

				if (!IsLoginValid(system, user, loginIp, loginDate))
				{
					return (null);
				}

				// The stored Password is checked with VerifyHashInHexString over the plain
				// password followed by the user's salt, using SHA1.
				if (!Crypto.VerifyHashInHexString(password + user.PasswordSalt, "SHA1", user.Password))
				{
					ChannelContext.Current.ReturnMessage = "密码不正确。";
					return (null);
				}

				string rowPassword;
				string rowPasswordSalt;
				SiteUtils.CreateUserPasswordAndSalt(password, out rowPassword, out rowPasswordSalt);
				bool rowPasswordChanged = DALNETEC.Data.DataProviderManager.Get<DALNETEC.Data.IProvider.ILoginStateProvider>().AddOrEditByUserIdAndSystemId(user.Id, system.Id, loginIp, loginDate, rowPassword, rowPasswordSalt);
				// When the provider reports the pair changed, the in-memory user takes it, so the
				// salt sent back, which the client writes into its cookie, is the new one.
				if (rowPasswordChanged)
				{
					user.Password = rowPassword;
					user.PasswordSalt = rowPasswordSalt;
				}
				// Built after the login state is written, so LoginState in the result reflects
				// this login.
				return (CreateLoginedUser(system, user));
			}
			catch (Exception ex)
			{
				if (logger.IsErrorEnabled)
				{
					logger.Error(ex);
				}
				throw (ex);
			}
		}

		/// <summary>
		/// Cookie-based login with no password: the salt from the cookie must equal the user's
		/// current PasswordSalt, and a mismatch returns null without a message. After that it runs
		/// the same checks and model building as Login, without touching login state.
		/// </summary>
		public LoginedUserModel AutoLogin(Guid systemId, Guid userId, string passwordSalt, string loginIp, DateTime loginDate)
		{
			try
			{
				SystemModel system = DALNETEC.Data.DataProviderManager.Get<DALNETEC.Data.IProvider.ISystemProvider>().GetById(systemId);
				UserModel user = DALNETEC.Data.DataProviderManager.Get<DALNETEC.Data.IProvider.IUserProvider>().GetById(userId);

				if (user.PasswordSalt != passwordSalt)
				{
					return (null);
				}

				if (!IsLoginValid(system, user, loginIp, loginDate))
				{
					return (null);
				}

				return (CreateLoginedUser(system, user));
			}
			catch (Exception ex)
			{
				if (logger.IsErrorEnabled)
				{
					logger.Error(ex);
				}
				throw (ex);
			}
		}

		/// <summary>
		/// Looks the user up by name and checks the old password the same way Login does. It then
		/// stores a newly generated pair, returning the provider's own success flag.
		/// </summary>
		public bool ChangePassword(string userName, string oldPassword, string newPassword)
		{
			try
			{
				DALNETEC.Models.UserModel user = DALNETEC.Data.DataProviderManager.Get<DALNETEC.Data.IProvider.IUserProvider>().GetByUserName(userName);
				if (user.Id == Guid.Empty)
				{
					ChannelContext.Current.ReturnMessage = "用户不存在。";
					return (false);
				}

				if (!Crypto.VerifyHashInHexString(oldPassword + user.PasswordSalt, "SHA1", user.Password))
				{
					ChannelContext.Current.ReturnMessage = "原密码不正确。";
					return (false);
				}

				string rowPassword;
				string rowPasswordSalt;
				SiteUtils.CreateUserPasswordAndSalt(newPassword, out rowPassword, out rowPasswordSalt);
				return (DALNETEC.Data.DataProviderManager.Get<DALNETEC.Data.IProvider.IUserProvider>().EditPasswordByUserName(userName, rowPassword, rowPasswordSalt));
			}
			catch (Exception ex)
			{
				if (logger.IsErrorEnabled)
				{
					logger.Error(ex);
				}
				throw (ex);
			}
		}

		public bool AddOperationLog(Guid systemId, Guid userId, string userIp, string title, string content)
		{
			try
			{
				return (DALNETEC.Data.DataProviderManager.Get<DALNETEC.Data.IProvider.IOperationLogProvider>().Add(systemId, userId, userIp, title, content));
			}
			catch (Exception ex)
			{
				if (logger.IsErrorEnabled)
				{
					logger.Error(ex);
				}
				throw (ex);
			}
		}

		#endregion

		#region Private Instance Methods

		/// <summary>
		/// A missing system or user is recognised by an empty Id. Checks run in the order system,
		/// user, status, then limits, and each rejection sets ReturnMessage and returns false.
		/// </summary>
		private bool IsLoginValid(SystemModel system, UserModel user, string loginIp, DateTime loginDate)
		{
			if (system.Id == Guid.Empty)
			{
				ChannelContext.Current.ReturnMessage = "系统不存在。";
				return (false);
			}

			if (user.Id == Guid.Empty)
			{
				ChannelContext.Current.ReturnMessage = "用户不存在。";
				return (false);
			}

			if (user.Status != UserStatus.Enabled)
			{
				ChannelContext.Current.ReturnMessage = "用户已被禁用。";
				return (false);
			}

			LoginLimitModel loginLimit = DALNETEC.Data.DataProviderManager.Get<DALNETEC.Data.IProvider.ILoginLimitProvider>().GetByUserIdAndSystemId(user.Id, system.Id);
			// Limits apply only when a row exists for this exact user and system; with none, login
			// is allowed.
			if (loginLimit.UserId == user.Id && loginLimit.SystemId == system.Id)
			{
				if (!loginLimit.LoginEnabled)
				{
					ChannelContext.Current.ReturnMessage = "没有权限登录。";
					return (false);
				}

				if (loginLimit.IpLimited)
				{
					List<string> allowedIpList = loginLimit.AllowedIpSet.Split('|').Where(ip => !string.IsNullOrEmpty(ip)).ToList();
					if (allowedIpList.Count == 0 || !allowedIpList.Exists(ip => ip == loginIp))
					{
						ChannelContext.Current.ReturnMessage = string.Format("IP({0})不在允许的登录IP范围。", loginIp);
						return (false);
					}
				}

				if (loginLimit.TimeLimited)
				{
					// 以本机时间检查，不信客户端传来的登录时间
					TimeSpan loginTimeOfDay = DateTime.Now.TimeOfDay;
					TimeSpan allowedBeginTimeOfDay = loginLimit.AllowedBeginTimeOfDay;
					TimeSpan allowedEndTimeOfDay = loginLimit.AllowedEndTimeOfDay;
					// Both ends are inclusive: with 08:00-18:00, 18:00:00 passes and 18:00:01
					// fails.
					if (!(allowedBeginTimeOfDay <= loginTimeOfDay && loginTimeOfDay <= allowedEndTimeOfDay))
					{
						ChannelContext.Current.ReturnMessage = string.Format("只允许时间段（{0}-{1}）登录。", allowedBeginTimeOfDay, allowedEndTimeOfDay);
						return (false);
					}
				}
			}
			return (true);
		}

		/// <summary>
		/// Merges the temporary grant, the user grant and then each role, in that order. Because
		/// TextBox and DropDownList keep the first non-blank value, earlier sources win for those
		/// styles.
		/// </summary>
		private Dictionary<string, PermissionValueModel> GetUserPermissions(Guid systemId, Guid userId, List<RoleModel> roles)
		{
			Dictionary<string, PermissionValueModel> permissions = new Dictionary<string, PermissionValueModel>(StringComparer.OrdinalIgnoreCase);
			List<PermissionItemModel> permissionItems = DALNETEC.Data.DataProviderManager.Get<DALNETEC.Data.IProvider.IPermissionItemProvider>().GetAllBySystemId(systemId);
			foreach (PermissionItemModel permissionItem in permissionItems)
			{
				// Dictionary.Add throws if two items share a code, ignoring case.
				permissions.Add(permissionItem.Code, new PermissionValueModel()
				{
					Code = permissionItem.Code,
					DisplayName = permissionItem.DisplayName,
					DisplayStyle = permissionItem.DisplayStyle,
					Value = (permissionItem.DisplayStyle == PermissionItemDisplayStyle.CheckBox ? "false" : string.Empty),
				});
			}

			UserTempPermissionModel userTempPermission = DALNETEC.Data.DataProviderManager.Get<DALNETEC.Data.IProvider.IUserTempPermissionProvider>().GetByUserIdAndSystemId(userId, systemId);
			// The temporary grant counts only while enabled and while server time is between
			// BeginDate and EndDate, both inclusive.
			if (userTempPermission.UserId == userId && userTempPermission.SystemId == systemId && userTempPermission.Enabled &&
				userTempPermission.BeginDate <= DateTime.Now && DateTime.Now <= userTempPermission.EndDate)
			{
				UnionPermissions(permissions, userTempPermission.PermissionJsonData);
			}

			UserPermissionModel userPermission = DALNETEC.Data.DataProviderManager.Get<DALNETEC.Data.IProvider.IUserPermissionProvider>().GetByUserIdAndSystemId(userId, systemId);
			if (userPermission.UserId == userId && userPermission.SystemId == systemId)
			{
				UnionPermissions(permissions, userPermission.PermissionJsonData);
			}

			foreach (var role in roles)
			{
				UnionPermissions(permissions, role.PermissionJsonData);
			}
			return (permissions);
		}

		[SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.Exception.#ctor(System.String)", Justification = "No schedule for design.")]
		private void UnionPermissions(Dictionary<string, PermissionValueModel> to, string fromJsonData)
		{
			// Empty JSON is treated as an empty object, so an absent grant merges nothing.
			if (string.IsNullOrEmpty(fromJsonData))
			{
				fromJsonData = "{}";
			}

			var from = ObjectSerializer.ConvertFromJsonStringEx<Dictionary<string, PermissionValueModel>>(fromJsonData);
			foreach (var rowPermissionFrom in from)
			{
				PermissionValueModel itemTo;
				if (to.TryGetValue(rowPermissionFrom.Key, out itemTo))
				{
					switch (itemTo.DisplayStyle)
					{
						// CheckBox merges as OR: once the value reads true, later sources cannot
						// reset it; while it is false, the incoming value replaces it.
						case PermissionItemDisplayStyle.CheckBox:
							if (!itemTo.Value.StringToBool(false))
							{
								itemTo.Value = rowPermissionFrom.Value.Value;
							}
							break;
						// The incoming value is taken only when IsNullOrTrimedEmpty reports the
						// current value blank.
						case PermissionItemDisplayStyle.TextBox:
						case PermissionItemDisplayStyle.DropDownList:
							if (itemTo.Value.IsNullOrTrimedEmpty())
							{
								itemTo.Value = rowPermissionFrom.Value.Value;
							}
							break;
						// TreeView merges as a set union of trimmed, non-empty entries: "a,b" with
						// "b, c" gives the set {a, b, c}.
						case PermissionItemDisplayStyle.TreeView:
							HashSet<string> toSave = new HashSet<string>();
							HashSet<string> tempSet = new HashSet<string>();
							string tempString = string.Empty;
							Array.ForEach(itemTo.Value.Split(','), s => { if ((tempString = s.Trim()) != string.Empty) { toSave.Add(tempString); } });
							Array.ForEach(rowPermissionFrom.Value.Value.Split(','), s => { if ((tempString = s.Trim()) != string.Empty) { toSave.Add(tempString); } });
							itemTo.Value = string.Join(",", toSave.Union(tempSet).ToArray());
							break;
						default:
							// Any other display style aborts the merge, and with it the login, via
							// the rethrow in the caller.
							throw (new Exception("Unknown PermissionItemDisplayStyle."));
					}
					to[rowPermissionFrom.Key] = itemTo;
				}
				else
				{
					// Codes absent from the system's items are added with the incoming model as
					// is.
					to.Add(rowPermissionFrom.Key, rowPermissionFrom.Value);
				}
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0", Justification = "Internal method called by IUserModuleService.Login or IUserModuleService.AutoLogin.")]
		private LoginedUserModel CreateLoginedUser(SystemModel system, UserModel user)
		{
			// Roles are loaded first because the permission merge folds in each role's grant.
			List<RoleModel> roles = DALNETEC.Data.DataProviderManager.Get<DALNETEC.Data.IProvider.IRoleProvider>().GetAllBySystemIdAndUserId(system.Id, user.Id);
			Dictionary<string, PermissionValueModel> permissions = GetUserPermissions(system.Id, user.Id, roles);
			LoginStateModel loginState = DALNETEC.Data.DataProviderManager.Get<DALNETEC.Data.IProvider.ILoginStateProvider>().GetByUserIdAndSystemId(user.Id, system.Id);
			return (new LoginedUserModel()
			{
				Profile = user,
				Roles = roles,
				Permissions = permissions,
				LoginState = loginState,
			});
		}

		#endregion
	}
}
