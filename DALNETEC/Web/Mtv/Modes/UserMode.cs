/*
 * User administration: add, edit, delete, batch delete and list the users held by ConfigService.
 * Every action first calls HasUserPermission, which lets the request go on only for users who hold
 * UserPermissions.User and otherwise leaves a denial result set. Add and Edit change data only on
 * POST and always render their view with a tip in ViewData. Delete and BatchDelete reply with JSON
 * callbacks, using 1 with success messages and 0 with failures. The account named siteowner is
 * refused for edit and single delete, and is filtered out of batch deletes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using KudySharp.Utility;
using KudySharp.Web.Mtv;
using DALNETEC.Business;
using DALNETEC.Config;

namespace DALNETEC.Web.Mtv.Modes
{
    /// <summary>
    /// 用户管理界面
    /// </summary>
    [Mode]
    public class UserMode : BaseMode
    {
        /// <summary>
        /// 添加用户
        /// </summary>
        [Action]
        public void Add(string userName, string password, string passwordConfirm, UserPermissions permissions)
        {
            // HasUserPermission has already written the denial page, so the action just returns.
            if (!HasUserPermission(false))
            {
                return;
            }
            if (IsPost)
            {
                // The name is normalized before it is validated and looked up, so null becomes
                // empty and "  Bob " becomes "bob".
                userName = (userName ?? string.Empty).Trim().ToLower();

                if (userName.IsNullOrEmpty())
                {
                    ViewData["tip"] = "请输入用户！";
                }
                else if (!Regex.IsMatch(userName, @"^[A-Za-z0-9_]{3,18}$"))
                {
                    ViewData["tip"] = "用户只能由3-18个字母、数字或下划线组成！";
                }
                else if (password.IsNullOrEmpty())
                {
                    ViewData["tip"] = "请输入密码！";
                }
                else if (passwordConfirm != password)
                {
                    ViewData["tip"] = "两次密码不一致！";
                }
                else if (ConfigService.GetUserByUserName(userName) != null)
                {
                    ViewData["tip"] = "用户已存在！";
                }
                else
                {
                    var user = new UserConfigEntity() { UserName = userName, Permissions = permissions, Password = password };
                    if (ConfigService.AddUser(user))
                    {
                        ViewData["tip"] = "添加成功！";
                        // After a successful add, the page is set to refresh to the user list.
                        SetRefresh(1, Url.Action("List", "User"));
                    }
                    else
                    {
                        ViewData["tip"] = "添加失败！";
                    }
                }
            }
            ViewResult();
        }

        /// <summary>
        /// 修改用户
        /// </summary>
        [Action]
        public void Edit(string userName, string newPassword, string newPasswordConfirm, UserPermissions permissions)
        {
            if (!HasUserPermission(false))
            {
                return;
            }

            // The user is loaded before the POST check, because the GET form also needs it as its
            // view model.
            var user = ConfigService.GetUserByUserName(userName);
            if (user == null || user.UserName.IsNullOrEmpty())
            {
                // Requests a redirect to the list when no user, or a user with an empty name, is
                // found.
                Url.RedirectToAction("List", "User");
            }

            if (IsPost)
            {
                // The new password is optional: the confirmation is checked only when one is
                // entered.
                if (!newPassword.IsNullOrEmpty() && newPassword != newPasswordConfirm)
                {
                    ViewData["tip"] = "两次新密码不一致！";
                }
                else if (user.UserName == "siteowner")
                {
                    ViewData["tip"] = "siteowner是默认管理员，不能编辑！";
                }
                else
                {
                    // Permissions are always replaced with the posted value, while the password
                    // changes only when a new one was given.
                    user.Permissions = permissions;
                    if (!newPassword.IsNullOrEmpty())
                    {
                        user.Password = newPassword;
                    }
                    //编辑
                    if (ConfigService.EditUser(user))
                    {
                        ViewData["tip"] = "编辑成功！";
                        SetRefresh(1, Url.Action("List", "User"));
                    }
                    else
                    {
                        ViewData["tip"] = "编辑失败！";
                    }
                }
            }
            // The loaded user is passed to the view on both GET and POST.
            ViewResult(user);
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        [Action]
        public object Delete(string userName)
        {
            //权限检测
            if (!HasUserPermission(true))
            {
                // Returns null because CheckUserPermissions has already set the JSON denial
                // (ajaxRequest is true).
                return null;
            }

            var user = ConfigService.GetUserByUserName(userName);
            if (user == null)
            {
                return JsonCallbackResult(0, "用户不存在！");
            }
            // siteowner is refused before any delete call is made.
            if (user.UserName == "siteowner")
            {
                return JsonCallbackResult(0, "siteowner是默认管理员，不能删除！");
            }

            if (ConfigService.DeleteUserByUserName(user.UserName))
            {
                return JsonCallbackResult(1, "删除成功！");
            }

            return JsonCallbackResult(0, "删除失败！");
        }

        /// <summary>
        /// 批量删除用户
        /// </summary>
        [Action]
        public object BatchDelete(string userNames)
        {
            //权限检测
            if (!HasUserPermission(true))
            {
                return null;
            }

            // Names arrive as one comma-separated string, for example "a,siteowner,b".
            var nameList = (userNames ?? string.Empty).Split(',').ToList();
            // Drops exact, case-sensitive matches of siteowner, so "a,siteowner,b" leaves
            // ["a","b"] and "siteowner" alone leaves an empty list.
            var validNameList = nameList.Where(name => !name.Equals("siteowner")).ToList();
            if (validNameList.Count == 0)
            {
                return JsonCallbackResult(0, "请选择至少一个用户！");
            }

            // The reported count is the number the service returns, not the size of the list sent
            // to it.
            var deleteCount = ConfigService.BatchDeleteUserByUserName(validNameList);
            return JsonCallbackResult(1, string.Format("删除成功！共删除{0}个用户！", deleteCount));
        }

        /// <summary>
        /// 用户列表
        /// </summary>
        [Action]
        public void List()
        {
            if (!HasUserPermission(false))
            {
                return;
            }
            // Passes the configured user collection straight to the view.
            ViewResult(ConfigService.DALNETECConfig.Users);
        }

        /// <summary>
        /// 检测用户是否具有用户管理权限，没有时输出提示
        /// </summary>
        private bool HasUserPermission(bool ajaxRequest)
        {
            // Returns true at once for users who hold UserPermissions.User.
            if (ServiceContext.Current.User.HasPermissions(UserPermissions.User))
            {
                return true;
            }
            // Writes the denial (JSON for Ajax, a script page otherwise) and returns false so that
            // the calling action stops.
            CheckUserPermissions(UserPermissions.User, ajaxRequest);
            return false;
        }
    }
}
