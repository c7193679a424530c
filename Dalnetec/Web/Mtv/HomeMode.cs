/*
 * Serves the signed-in user's own pages: the index and welcome views, switching the interface
 * language, reloading the signed-in user and changing the password. Each action is marked
 * LoginRequired and hands the real work to ServiceContext.Current, answering with a view, a
 * redirect or a JSON callback.
 */
using System;
using Dalnetec.Business;
using Dalnetec.Model;
using Dalnetec.Zenvivo;
using Dalnetec.SingleSignOn;
using Dalnetec.Web.Mtv.Filters;
using KudySharp.Frameworks.WcfModuleFramework;
using KudySharp.Utility;
using KudySharp.Web.Mtv;

namespace Dalnetec.Web.Mtv
{
    [Mode]
    public class HomeMode : BaseMode
    {
        [Action]
        [LoginRequired]
        public void Index()
        {
            ViewResult();
        }

        [Action]
        [LoginRequired]
        public void SetLanguage(string lang)
        {
            ServiceContext.Current.SetLanguage(lang);
            Url.RedirectToIndex();
        }

        [Action]
        [LoginRequired]
        public object Welcome(bool refreshLoginedUser)
        {
            // When refreshLoginedUser is true the user is reloaded and a JSON callback with status
            // 1 is returned instead of the view, so one action serves both the page and a refresh
            // request.
            if (refreshLoginedUser)
            {
                ServiceContext.Current.RefreshLoginedUser();

                return JsonCallbackResult(1, "刷新成功！");
            }
            else
            {
                return ViewResult();
            }
        }

        [Action]
        [LoginRequired]
        public void EditPassword(string password, string newPassword, string newPasswordConfirm)
        {
            // A GET only renders the form, while a POST runs the checks in order and only the
            // first one that fails sets a tip.
            if (IsPost)
            {
                if (password.IsNullOrEmpty())
                {
                    SetTip("请输入原始密码！");
                }
                else if (newPassword.IsNullOrEmpty())
                {
                    SetTip("请输入新密码！");
                }
                else if (newPassword != newPasswordConfirm)
                {
                    SetTip("两次新密码不一致！");
                }
                else
                {
                    // If ChangePassword returns false,
                    // DalnetecChannelContext.Current.ReturnMessage is appended to the failure tip.
                    // Only a success is written to the operation log.
                    if (ServiceContext.Current.ChangePassword(password, newPassword))
                    {
                        ServiceContext.Current.AddOperationLog("修改密码", "修改密码");

                        SetTip("修改成功！", true);
                    }
                    else
                    {
                        SetTip("修改失败！" + DalnetecChannelContext.Current.ReturnMessage);
                    }
                }
            }

            // This runs for both GET and POST, so the form is shown again with whatever tip was
            // set.
            ViewResult();
        }
    }
}
