/*
 * Handles action exceptions that nothing has handled yet. It logs each one with the raw request
 * URL when error logging is on. If the friendly error page setting is on, it marks the exception
 * handled and sets a result that clears the server error and transfers to the static 500 page.
 */
using System;
using KudySharp.Web.Mtv;
using Dalnetec.Business;
using Dalnetec.Utility;

namespace Dalnetec.Web.Mtv.Filters
{
    public class ExceptionFilterAttribute : GlobalFilterAttribute, IExceptionFilter
    {
        public virtual void OnException(ExceptionContext filterContext)
        {
            if (filterContext.ExceptionHandled)
            {
                return; 
            }

            if (LogManager.Default.IsErrorEnabled)
            {
                LogManager.Default.Error(filterContext.Exception, filterContext.HttpContext.Request.RawUrl);
            }

            if (DalnetecConfigs.Dalnetec_ShowFriendlyErrorPage)
            {
                filterContext.ExceptionHandled = true;
                filterContext.FilterResult = () =>
                {
                    filterContext.HttpContext.Server.ClearError();
                    filterContext.HttpContext.Server.Transfer("~/ThemeViews/500.html");
                };
            }
        }
    }
}
