/*
 * Hooks the ASP.NET application lifecycle: startup registers mode assemblies with the Mtv
 * framework, and the error handler reduces each unhandled error to its innermost exception. HTTP
 * 403 and 404 errors go to a 404 page, and other exceptions are logged and sent to a 500 page,
 * with both pages used only when friendly error pages are enabled.
 */
using System;
using Dalnetec.Business;
using Dalnetec.Utility;
using KudySharp.Web.Mtv;
using System.Web;

namespace Dalnetec.Web
{
    public class Global : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            MtvFramework.RegisterModeAssemblies();
        }

        protected void Application_End(object sender, EventArgs e)
        {
            //  Code that runs on application shutdown
        }

        protected void Application_Error(object sender, EventArgs e)
        {
            HttpApplication app = (HttpApplication)sender;
            HttpContext appContext = app.Context;

            // Any exception raised inside the handler, including one from Server.Transfer, is
            // swallowed so that error handling never throws again.
            try
            {
                Exception lastError = appContext.Server.GetLastError();
                // Unwrapping lets an HttpException buried inside a wrapper exception still be
                // recognized by its status code.
                while (lastError.InnerException != null)
                {
                    lastError = lastError.InnerException;
                }

                if (lastError is HttpException)
                {
                    HttpException httpError = lastError as HttpException;

                    int errorCode = httpError.GetHttpCode();

                    // HttpExceptions with other codes, such as 500, are neither logged nor
                    // redirected here.
                    if (errorCode == 403 || errorCode == 404)
                    {
                        if (DalnetecConfigs.Dalnetec_ShowFriendlyErrorPage)
                        {
                            // The error is cleared before the transfer so ASP.NET does not render
                            // its own error page afterward.
                            appContext.Server.ClearError();
                            appContext.Server.Transfer("~/ThemeViews/404.html");
                        }
                    }
                }
                else
                {
                    if (LogManager.Default.IsErrorEnabled)
                    {
                        // The request URL is added to the log entry when one is available.
                        if (appContext.Request.RawUrl == null)
                            LogManager.Default.Error(lastError);
                        else
                            LogManager.Default.Error(lastError, appContext.Request.RawUrl);
                    }

                    if (DalnetecConfigs.Dalnetec_ShowFriendlyErrorPage)
                    {
                        appContext.Server.ClearError();
                        appContext.Server.Transfer("~/ThemeViews/500.html");
                    }
                }
            }
            catch { }
        }
    }
}
