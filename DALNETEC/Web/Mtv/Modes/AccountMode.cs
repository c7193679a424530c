/*
 * Signs a user in after a picture check and a name and password match, and signs them out.
 * VerifyImage stores the picture's answer in the session; Login reads and clears it on every post,
 * so each try needs a fresh picture, then replies with a numeric code: 2 no stored answer, 3 wrong
 * answer, 0 bad name or password, 1 signed in. The signed-in user lives in
 * ServiceContext.Current.User, which Logout sets back to null.
 */
using System;
using System.Web;
using DALNETEC.Business;
using DALNETEC.Config;
using KudySharp.Web.Mtv;
using KudySharp.Utility.VerifyImage;

namespace DALNETEC.Web.Mtv.Modes
{
    /// <summary>
    ///账号管理界面
    /// </summary>
    [Mode]
    public class AccountMode : BaseMode
    {
        /// <summary>
        /// 登陆
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="password">密码</param>
        /// <param name="verifyCode">验证码</param>
        [Action]
        public object Login(string userName, string password, string verifyCode)
        {
            //验证
            if (IsPost)
            {
                //验证码(先做不区分大小写处理，如以后真有该需求...)
                verifyCode = verifyCode.ToLower();
                var sessionCode = Session["VerifyCode"];
                //验证码只用一次
                Session["VerifyCode"] = null;
                if (sessionCode == null)
                {
                    return JsonCallbackResult(2);
                }
                if (!sessionCode.ToString().ToLower().Equals(verifyCode))
                {
                    return JsonCallbackResult(3);
                }

                //用户名密码
                var user = (ConfigService.GetUserByUserName(userName) ?? new UserConfigEntity());
                // A bad name and a wrong password both give code 0, so the caller cannot tell
                // which one failed.
                if (string.IsNullOrEmpty(user.UserName) || password != user.Password)
                {
                    return JsonCallbackResult(0);
                }

                //登陆
                ServiceContext.Current.User = user;
                return JsonCallbackResult(1);
            }
            return ViewResult();
        }

        /// <summary>
        /// 退出系统
        /// </summary>
        [Action]
        public void Logout()
        {
            ServiceContext.Current.User = null;
            Url.RedirectToAction("login", "account");
        }

        /// <summary>
        /// 登陆时显示的验证码
        /// </summary>
        [Action]
        public void VerifyImage()
        {
            var resultInfo = VerifyImageGenerator.Generate(VerifyImageOptions.Math);
            // A new picture overwrites the stored answer, so only the latest one shown is valid.
            Session["VerifyCode"] = resultInfo.VerifyString;
            FileContentResult(resultInfo.ImageData, resultInfo.ContentType);
        }
    }
}
