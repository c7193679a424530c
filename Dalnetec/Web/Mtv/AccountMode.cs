using System;
using System.Web;
using KudySharp.Utility;
using KudySharp.Web.Mtv;
using KudySharp.Utility.VerifyImage;
using KudySharp.Frameworks.WcfModuleFramework;
using Dalnetec.Business;
using Dalnetec.Model;
using Dalnetec.SingleSignOn;
using Dalnetec.Zenvivo;

namespace Dalnetec.Web.Mtv
{
    [ModeAttribute]
    public class AccountMode : BaseMode
    {
        [Action]
        public object Login(string userName, string password, bool rememberMe, string verifyCode)
        {
            if (this.IsPost)
            {
                // Both sides are lower-cased, so the picture code is not case-sensitive.
                verifyCode = verifyCode.ToLower();
                var authCode = this.Session["VerifyCode"];
                // Every post uses the code up, whether the guess was wrong or the sign-in
                // succeeded or failed, so each try needs a new picture.
                this.Session["VerifyCode"] = null;
                // Code 2 means no picture was issued for this session, such as when it expired or
                // was used up by an earlier post.
                if (authCode == null)
                {
                    return this.JsonCallbackResult(2);
                }
                else if (!authCode.ToString().ToLower().Equals(verifyCode))
                {
                    return this.JsonCallbackResult(3);
                }
                else if (ServiceContext.Current.Login(userName, password, rememberMe))
                {
                     ServiceContext.Current.AddOperationLog("登录", "登录系统");
                    return this.JsonCallbackResult(1);
                }
                else
                {
                    // The reason text comes from the sign-on channel of the login call just made.
                    return this.JsonCallbackResult(0, DalnetecChannelContext.Current.ReturnMessage);
                }
            }
            else
            {
                // Someone already signed in is sent on to the index instead of the login form.
                if (ServiceContext.Current.User.Profile.Id != Guid.Empty)
                {
                    this.Url.RedirectToIndex();
                }

                return this.ViewResult();
            }
        }

        [Action]
        public void Logout()
        {
            // The log is written before logout, while the user is still known.
            ServiceContext.Current.AddOperationLog("退出", "退出系统");
            ServiceContext.Current.Logout();
            this.Url.RedirectToAction("login", "account");
        }

        [Action]
        public void VerifyImage()
        {
            VerifyImageInfo verifyImageInfo = VerifyImageGenerator.Generate();
            // Each new picture replaces the stored code, so only the latest picture shown is
            // valid.
            this.Session["VerifyCode"] = verifyImageInfo.VerifyString;
            this.FileContentResult(verifyImageInfo.ImageData, verifyImageInfo.ContentType);
        }
    }
}
