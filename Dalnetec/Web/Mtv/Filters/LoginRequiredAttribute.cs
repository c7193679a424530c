/*
 * Authorization filter that treats the request as not logged in when the current service user's
 * profile id is Guid.Empty, and only then assigns a FilterResult delegate. Logged-in requests get
 * no result assigned. The constructor flag chooses the reply: a JSON callback for AJAX-style
 * actions, or an HTML script for page actions.
 */
using System;
using KudySharp.Web.Mtv;
using Dalnetec.Business;
using Dalnetec.SingleSignOn;

namespace Dalnetec.Web.Mtv.Filters
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class LoginRequiredAttribute : FilterAttribute, IAuthorizationFilter
    {
        /// <summary>
        /// Set once through the constructor; false by default.
        /// </summary>
        private bool _isJsonCallbackResult;

        public LoginRequiredAttribute()
            : this(false)
        {
        }

        public LoginRequiredAttribute(bool isJsonCallbackResult)
        {
            IsJsonCallbackResult = isJsonCallbackResult;
        }

        public bool IsJsonCallbackResult
        {
            get { return _isJsonCallbackResult; }
            set { _isJsonCallbackResult = value; }
        }

        public void OnAuthorization(AuthorizationContext filterContext)
        {
            if (ServiceContext.Current.User.Profile.Id == Guid.Empty)
            {
                if (IsJsonCallbackResult)
                {
                    // Code 0 marks failure, the same code the actions use for their own failure
                    // replies.
                    filterContext.FilterResult = delegate
                    {
                        filterContext.Mode.JsonCallbackResult(0, "还没登录或登录已失效！");
                    };
                }
                else
                {
                    filterContext.FilterResult = delegate
                    {
                        string loginUrl = filterContext.Mode.Url.Action("Login", "Account");
                        // Replacing window.top's location sends the whole browser window to the
                        // login action, not just a frame, and adds no history entry.
                        string script = "<script type=\"text/javascript\">window.top.location.replace(\"" + loginUrl + "\");</script>";
                        filterContext.Mode.TextResult(script);
                    };
                }
            }
        }
    }
}
