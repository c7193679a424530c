/*
 * Page and AJAX actions for administering users: paged listing, add, edit, view, delete and status
 * changes, plus per-system editors for login limits, role assignments, permissions and temporary
 * permissions. Each action is guarded by LoginRequired and then by a named permission code checked
 * through IsCheckBoxPermissionInvalid. A failed check is reported as a tip, a text result or a
 * JSON callback. Validation runs as else-if chains, so each post shows one message, and each
 * successful service write is followed by an AddOperationLog entry. The per-system editors take a
 * userId and systemId pair, write on POST, then reload data for the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using KudySharp.Web.Mtv;
using KudySharp.Utility;
using Dalnetec.Business;
using Dalnetec.SingleSignOn;
using Dalnetec.Model;
using Dalnetec.Web.Mtv.Filters;

namespace Dalnetec.Web.Mtv
{
    [Mode]
    public class UserMode : BaseMode
    {
        /// <summary>
        /// pageSize and pageIndex declare defaults of 10 and 1 through DefaultValue; userName and
        /// the nullable gender and status are passed as they are to GetPagedList.
        /// </summary>
        [Action, LoginRequired]
        public void List(string userName, UserGender? gender, UserStatus? status, [DefaultValue(10)]int pageSize, [DefaultValue(1)]int pageIndex)
        {
            PagedList<UserModel> listData;
            if (IsCheckBoxPermissionInvalid("view_user"))
            {
                SetTip("没有权限！");
                // A denied caller gets an empty PagedList built with the requested page size and
                // index, so the view still has paging values to render.
                listData = new PagedList<UserModel>(new List<UserModel>(), pageSize, pageIndex);
            }
            else
            {
                listData = UserService.GetPagedList(userName, gender, status, pageSize, pageIndex);
            }
            ViewResult(listData);
        }

        [Action, LoginRequired]
        public void Add(string userName, string password, string passwordConfirm, UserGender gender, string realName, string email, string mobile, UserStatus status)
        {
            if (IsPost)
            {
                // The name is normalised before any check: null becomes empty, then it is trimmed
                // and lowercased, so " Bob_1 " becomes "bob_1". That form is used for the pattern
                // check and the existence lookup.
                userName = (userName ?? String.Empty).Trim().ToLower();
                // Checks run in this order and the first failure sets the only tip: permission,
                // empty name, pattern, empty password, spaces, confirmation, existing user. The
                // pattern allows 3 to 18 letters, digits or underscores, so "ab" fails on length
                // and "a.b" on the dot. Both the ASCII space and the ideographic space U+3000 are
                // rejected anywhere in the password.
                if (IsCheckBoxPermissionInvalid("add_user")) SetTip("没有权限！");
                else if (userName.IsNullOrTrimedEmpty()) SetTip("请输入用户！");
                else if (!Regex.IsMatch(userName, @"^[A-Za-z0-9_]{3,18}$")) SetTip("用户只能由3-18个字母、数字或下划线组成！");
                else if (password.IsNullOrTrimedEmpty()) SetTip("请输入密码！");
                else if (password.IndexOf(" ") > -1 || password.IndexOf("　") > -1) SetTip("密码不能包含空格符号！");
                else if (passwordConfirm != password) SetTip("两次密码不一致！");
                else if (UserService.GetByUserName(userName).Id != Guid.Empty) SetTip("用户已存在！");
                else
                {
                    // The conversion runs only after validation, so the existence lookup used the
                    // name before Utils.StringToDbcCase.
                    userName = Utils.StringToDbcCase(userName);
                    password = Utils.StringToDbcCase(password);
                    if (UserService.Add(userName, password, gender, realName, email, mobile, status))
                    {
                        // The log entry leaves out the password.
                        ServiceContext.Current.AddOperationLog("新增用户", new { UserName = userName, Gender = gender, RealName = realName, Email = email, Mobile = mobile, Status = status });
                        SetTip("新增成功！", true);
                        SetRefresh(1, Url.Action("List", "User"));
                    }
                    else SetTip("新增失败！");
                }
            }
            ViewResult();
        }

        [Action, LoginRequired]
        public void Edit(Guid id, string newPassword, string newPasswordConfirm, UserGender gender, string realName, string email, string mobile, UserStatus status)
        {
            // The user is loaded before the POST branch and passed to the view, so the form shows
            // the stored values; the stored Password and PasswordSalt are also handed to EditById.
            UserModel user = UserService.GetById(id);
            if (user.Id == Guid.Empty) Url.RedirectToAction("List", "User");
            if (IsPost)
            {
                // Only the new password is trimmed here, and the confirmation is compared after
                // its own trim. An empty new password skips the comparison, so "" with a
                // confirmation of "x" passes validation.
                newPassword = (newPassword ?? String.Empty).Trim();
                if (IsCheckBoxPermissionInvalid("edit_user")) SetTip("没有权限！");
                else if (!newPassword.IsNullOrTrimedEmpty() && newPassword != (newPasswordConfirm ?? String.Empty).Trim()) SetTip("两次新密码不一致！");
                else
                {
                    // The new password, which may be empty, is converted and sent together with
                    // the stored password and salt.
                    newPassword = Utils.StringToDbcCase(newPassword);
                    if (UserService.EditById(id, newPassword, user.Password, user.PasswordSalt, gender, realName, email, mobile, status))
                    {
                        // The log uses the stored UserName and records no password value.
                        ServiceContext.Current.AddOperationLog("编辑用户", new { UserName = user.UserName, Gender = gender, RealName = realName, Email = email, Mobile = mobile, Status = status });
                        SetTip("编辑成功！", true);
                        SetRefresh(1, Url.Action("List", "User"));
                    }
                    else SetTip("编辑失败！");
                }
            }
            ViewResult(user);
        }

        [Action, LoginRequired(true)]
        public object Delete(Guid[] ids)
        {
            // A null ids array becomes an empty one, so it gets the nothing-selected reply after
            // the permission check.
            Guid[] myids = ids ?? new Guid[] {};
            if (IsCheckBoxPermissionInvalid("delete_user")) return JsonCallbackResult(0, "没有权限！");
            if (myids.Length == 0) return JsonCallbackResult(0, "没有选择数据！");
            if (UserService.DeleteByIds(ids))
            {
                ServiceContext.Current.AddOperationLog("删除用户", new { Ids = ids });
                return JsonCallbackResult(1, "删除成功！");
            }
            return JsonCallbackResult(0, "删除失败！");
        }

        [Action, LoginRequired(true)]
        public object SetStatus(Guid[] ids, UserStatus status)
        {
            Guid[] myids = ids ?? new Guid[] { };
            // Status changes reuse the edit_user permission code rather than a separate one.
            if (IsCheckBoxPermissionInvalid("edit_user")) return JsonCallbackResult(0, "没有权限！");
            if (myids.Length == 0) return JsonCallbackResult(0, "没有选择数据！");
            if (UserService.SetStatusByIds(ids, status))
            {
                ServiceContext.Current.AddOperationLog("设置用户状态", new { Ids = ids, Status = status });
                return JsonCallbackResult(1, "设置成功！");
            }
            else return JsonCallbackResult(0, "设置失败！");
        }

        [Action, LoginRequired]
        public object View(Guid id)
        {
            // The empty UserModel is replaced by the stored user once the permission check passes.
            UserModel user = new UserModel();
            if (IsCheckBoxPermissionInvalid("view_user"))
            {
                // A denied caller gets plain text instead of a view.
                return TextResult("没有权限！");
            }
            else user = UserService.GetById(id);
            return ViewResult(user);
        }

        /// <summary>
        /// Saves one login-limit record per user and system pair through
        /// AddOrEditByUserIdAndSystemId, then reloads that record for the view.
        /// </summary>
        [Action, LoginRequired]
        public void EditLoginLimit(Guid userId, Guid systemId, bool loginEnabled, bool ipLimited, string allowedIpSet,
            bool timeLimited, TimeSpan allowedBeginTimeOfDay, TimeSpan allowedEndTimeOfDay)
        {
            if (IsPost)
            {
                // The IP set is only checked for presence, not format. The time window needs begin
                // strictly before end, so 08:00 to 18:00 passes while 09:00 to 09:00 or 20:00 to
                // 06:00 is rejected. Neither check applies when its limit flag is off.
                if (IsCheckBoxPermissionInvalid("edit_user_loginlimit")) SetTip("没有权限！");
                else if (systemId == Guid.Empty) SetTip("请选择系统！");
                else if (ipLimited && string.IsNullOrEmpty(allowedIpSet)) SetTip("请输入允许登录的IP集！");
                else if (timeLimited && allowedBeginTimeOfDay >= allowedEndTimeOfDay) SetTip("结束时间必须比开始时间大！");
                else
                {
                    if (LoginLimitService.AddOrEditByUserIdAndSystemId(userId, systemId,
                        loginEnabled, ipLimited, allowedIpSet, timeLimited, allowedBeginTimeOfDay, allowedEndTimeOfDay))
                    {
                        ServiceContext.Current.AddOperationLog("编辑登录限制", new { UserId = userId, SystemId = systemId, LoginEnabled = loginEnabled, IpLimited = ipLimited, AllowedIpSet = allowedIpSet, TimeLimited = timeLimited, AllowedBeginTimeOfDay = allowedBeginTimeOfDay, AllowedEndTimeOfDay = allowedEndTimeOfDay });
                        SetTip("编辑成功！", true);
                    }
                    else SetTip("编辑失败！");
                }
            }
            // The record is loaded after the POST branch, so the view reflects what was just
            // saved; on GET it shows the stored limit for the pair.
            LoginLimitModel item = LoginLimitService.GetByUserIdAndSystemId(userId, systemId);
            ViewData["UserName"] = UserService.GetById(userId).UserName;
            ViewResult(item);
        }

        [Action, LoginRequired]
        public void EditRole(Guid userId, Guid systemId, Guid[] roleIds)
        {
            // These are the roles the user holds in this system now; they are the baseline for the
            // diff below.
            List<RoleModel> rightRoles = RoleService.GetAllBySystemIdAndUserId(systemId, userId);
            if (IsPost)
            {
                // A post with no roles selected means every role the user holds in this system is
                // removed.
                Guid[] postedRoleIds = roleIds ?? new Guid[] { };
                if (IsCheckBoxPermissionInvalid("edit_user_role")) SetTip("没有权限！");
                else if (systemId == Guid.Empty) SetTip("请选择系统！");
                else
                {
                    // anyChanged records whether any add or delete ran. execResult is combined
                    // with &=, which does not short-circuit, so the remaining calls still run
                    // after a failure and the overall result is false if any of them returned
                    // false.
                    bool anyChanged = false;
                    bool execResult = true;
                    List<object> addLogs = new List<object>();
                    List<object> deleteLogs = new List<object>();
                    // Posted ids not already held are added. With held {A, B} and posted {B, C}, C
                    // is added here and A is deleted in the next loop.
                    foreach (Guid roleId in postedRoleIds)
                    {
                        if (rightRoles.Exists(role => role.Id == roleId)) continue;
                        anyChanged = true;
                        execResult &= UserRoleMappingService.Add(userId, roleId);
                        addLogs.Add(new { UserId = userId, SystemId = systemId, RoleId = roleId });
                    }
                    // Held roles missing from the post are removed.
                    foreach (RoleModel role in rightRoles)
                    {
                        if (postedRoleIds.ToList().Exists(roleId => roleId == role.Id)) continue;
                        anyChanged = true;
                        execResult &= UserRoleMappingService.DeleteByUserIdAndRoleId(userId, role.Id);
                        deleteLogs.Add(new { UserId = userId, SystemId = systemId, RoleId = role.Id });
                    }
                    // A post with no differences counts as success and is still logged; otherwise
                    // success needs every add and delete to have returned true.
                    if (!anyChanged || (anyChanged && execResult))
                    {
                        ServiceContext.Current.AddOperationLog("编辑用户角色", new { UserId = userId, SystemId = systemId, RoleIds = roleIds, Add = addLogs, Delete = deleteLogs });
                        SetTip("保存成功！", true);
                    }
                    else SetTip("保存失败！");
                }
            }
            // Roles are reloaded after the save, so the right list shows the mapping as stored and
            // the left list holds every system role not in it.
            List<RoleModel> allRoles = RoleService.GetAllBySystemId(systemId).ToList();
            rightRoles = RoleService.GetAllBySystemIdAndUserId(systemId, userId).ToList();
            List<RoleModel> leftRoles = allRoles.Where(r => !rightRoles.Exists(p => p.Id == r.Id)).ToList();
            ViewData["UserName"] = UserService.GetById(userId).UserName;
            ViewData["LeftRoles"] = leftRoles;
            ViewData["RightRoles"] = rightRoles;
            // True only when a system was chosen and that system has no roles at all.
            ViewData["NoSystemRoles"] = (systemId != Guid.Empty && allRoles.Count == 0);
            ViewResult();
        }

        [Action, LoginRequired]
        public void EditPermission(Guid userId, Guid systemId)
        {
            // The stored permissions and the system's permission groups are loaded first; the
            // groups drive parsing of the post and are also handed to the view.
            UserPermissionModel item = UserPermissionService.GetByUserIdAndSystemId(userId, systemId);
            List<PermissionGroupItemsModel> permissionGroupItems = MiscService.GetPermissionGroupItemsBySystemId(systemId);
            if (IsPost)
            {
                if (IsCheckBoxPermissionInvalid("edit_user_permission")) SetTip("没有权限！");
                else if (userId == Guid.Empty) SetTip("用户不存在！");
                else if (systemId == Guid.Empty) SetTip("请选择系统！");
                else
                {
                    // The form values are read against the system's permission groups into a
                    // dictionary keyed by code, which is saved and logged whole.
                    Dictionary<string, PermissionValueModel> permissionValues = PermissionUtils.GetPostedPermissionValues(Request.Form, permissionGroupItems);
                    if (UserPermissionService.AddOrEditByUserIdAndSystemId(userId, systemId, permissionValues))
                    {
                        ServiceContext.Current.AddOperationLog("编辑用户权限", new { UserId = userId, SystemId = systemId, PermissionValues = permissionValues });
                        SetTip("编辑成功！", true);
                    }
                    else SetTip("编辑失败！");
                }
            }
            else
            {
                // Only on GET are the stored values copied into ViewData.State by permission code
                // for the form; a POST does not fill the state from the stored item.
                var permissionDictionary = HtmlUtils.ToPermissionDictionary(item);
                foreach (PermissionValueModel p in permissionDictionary.Values)
                {
                    ViewData.State[p.Code] = p.Value;
                }
            }
            ViewData["UserName"] = UserService.GetById(userId).UserName;
            ViewData["PermissionGroupItems"] = permissionGroupItems;
            // True only when a system was chosen and it defines no permission groups.
            ViewData["NoSystemPermissions"] = (systemId != Guid.Empty && permissionGroupItems.Count == 0);
            ViewResult(item);
        }

        [Action, LoginRequired]
        public void EditTempPermission(Guid userId, Guid systemId, bool enabled, DateTime beginDate, DateTime endDate)
        {
            UserTempPermissionModel item = UserTempPermissionService.GetByUserIdAndSystemId(userId, systemId);
            List<PermissionGroupItemsModel> permissionGroupItems = MiscService.GetPermissionGroupItemsBySystemId(systemId);
            if (IsPost)
            {
                // The date order is only enforced when enabled, and it compares the posted values
                // before they are widened to whole days. A begin of 15:00 and an end of 08:00 on
                // the same day is therefore rejected.
                if (IsCheckBoxPermissionInvalid("edit_user_temppermission")) SetTip("没有权限！");
                else if (userId == Guid.Empty) SetTip("用户不存在！");
                else if (systemId == Guid.Empty) SetTip("请选择系统！");
                else if (enabled && beginDate > endDate) SetTip("结束时间必须大于或等于开始时间！");
                else
                {
                    Dictionary<string, PermissionValueModel> permissionValues = PermissionUtils.GetPostedPermissionValues(Request.Form, permissionGroupItems);
                    // Both dates are widened to whole days even when disabled: begin goes to
                    // midnight and end to 23:59:00 of its day, so a posted end at 08:00 becomes
                    // 23:59 that same day.
                    beginDate = new DateTime(beginDate.Year, beginDate.Month, beginDate.Day, 0, 0, 0);
                    endDate = new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 0);
                    if (UserTempPermissionService.AddOrEditByUserIdAndSystemId(userId, systemId, permissionValues, enabled, beginDate, endDate))
                    {
                        ServiceContext.Current.AddOperationLog("编辑用户临时权限", new { UserId = userId, SystemId = systemId, Enabled = enabled, BeginDate = beginDate, EndDate = endDate, PermissionValues = permissionValues });
                        SetTip("编辑成功！", true);
                    }
                    else SetTip("编辑失败！");
                }
            }
            else
            {
                // As in EditPermission, stored values seed ViewData.State only on GET.
                var permissionDictionary = HtmlUtils.ToPermissionDictionary(item);
                foreach (PermissionValueModel p in permissionDictionary.Values)
                {
                    ViewData.State[p.Code] = p.Value;
                }
            }
            ViewData["UserName"] = UserService.GetById(userId).UserName;
            ViewData["PermissionGroupItems"] = permissionGroupItems;
            ViewData["NoSystemPermissions"] = (systemId != Guid.Empty && permissionGroupItems.Count == 0);
            ViewResult(item);
        }
    }
}
