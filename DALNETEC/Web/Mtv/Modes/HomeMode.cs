/*
 * Front-end home pages: Index and Welcome just render their views, and EditPassword lets the
 * logged-in user change their own password. On POST the checks run in a fixed order and only the
 * first failure is reported in ViewData["tip"]. When every check passes, the new password is set
 * on the current user from ServiceContext and saved through ConfigService.EditUser. The view is
 * rendered on GET and POST alike.
 */
using System;
using System.Web;
using DALNETEC.Business;
using KudySharp.Utility;
using KudySharp.Web.Mtv;


namespace DALNETEC.Web.Mtv.Modes
{
    /// <summary>
    /// 网站前台首页
    /// </summary>
    [Mode]
    public class HomeMode : BaseMode
    {
        /// <summary>
        /// 首页
        /// </summary>
        [Action]
        public void Index()
        {
            ViewResult();
        }

        /// <summary>
        /// 欢迎界面
        /// </summary>
        [Action]
        public void Welcome()
        {
            ViewResult();
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        [Action]
        public void EditPassword(string password, string newPassword, string newPasswordConfirm)
        {
            // On GET no check is made and the empty form is rendered.
            if (IsPost)
            {
                var currentUser = ServiceContext.Current.User;
                // Checks run in order (original present, new present, confirmation matches,
                // original correct); for example, an empty original password reports only that
                // message.
                if (password.IsNullOrEmpty())
                {
                    ViewData["tip"] = "请输入原始密码！";
                }
                else if (newPassword.IsNullOrEmpty())
                {
                    ViewData["tip"] = "请输入新密码！";
                }
                else if (newPassword != newPasswordConfirm)
                {
                    ViewData["tip"] = "两次新密码不一致！";
                }
                else if (password != currentUser.Password)
                {
                    ViewData["tip"] = "原始密码错误！";
                }
                else
                {
                    // The new password is set on the shared current user object before it is
                    // saved.
                    currentUser.Password = newPassword;
                    //编辑
                    if (ConfigService.EditUser(currentUser))
                    {
                        ViewData["tip"] = "修改成功！";
                    }
                    else
                    {
                        ViewData["tip"] = "修改失败！";
                    }
                }
            }
            // The same view is shown after a POST so the tip in ViewData can be displayed.
            ViewResult();
        }
    }
}
