/*
 * Blocks requests from anyone not logged in by sending them to Account/Login, with the requested
 * URL passed along as returnUrl. OnAuthorization reads the current user from ServiceContext, and
 * IsEnabled turns the filter off for the account mode.
 */
using KudySharp.Web.Mtv;
using System;
using DALNETEC.Business;
using DALNETEC.Config;

namespace DALNETEC.Web.Mtv.Filters
{
    /// <summary>
    /// 授权过滤特性
    /// </summary>
    public class LoginRequiredAttribute : GlobalFilterAttribute, IAuthorizationFilter
    {
        /// <summary>
        /// 初始化该类实例
        /// </summary>
        public LoginRequiredAttribute()
        {
            // Sets the filter's Order to zero; how this ranks against other filters is decided by
            // the base framework.
            Order = 0;
        }
        /// <summary>
        /// 授权验证，未登录时跳转到登录页
        /// </summary>
        public virtual void OnAuthorization(AuthorizationContext filterContext)
        {
            //登录判断
            var user = ServiceContext.Current.User;
            // A user counts as logged in only if both UserName and Password are non-empty.
            if (string.IsNullOrEmpty(user.UserName) || string.IsNullOrEmpty(user.Password))
            {
                // The redirect is stored as a delegate in FilterResult rather than run here; the
                // current raw URL is encoded into returnUrl.
                filterContext.FilterResult = () => filterContext.Mode.Url.RedirectToAction("Login", "Account", new { returnUrl = filterContext.Mode.Url.Encode(filterContext.Mode.Request.RawUrl) });
            }
        }

        /// <summary>
        /// 获取过滤器是否启动
        /// </summary>
        public override bool IsEnabled(ModeContext modeContext)
        {
            //如果是account这个Mode则不使用过滤
            if (modeContext.MtvParameter.ModeValue.ToLower() == "account")
                return false;

            // The redirect goes to the Account mode, so excluding that mode keeps the Login action
            // itself reachable and stops it redirecting to itself.
            return base.IsEnabled(modeContext);
        }
    }
}
