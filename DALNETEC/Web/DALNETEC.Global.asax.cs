/*
 * Sets up the web application: at start it registers assemblies with the Mtv framework, and on an
 * unhandled error it finds the innermost exception and picks a response. HTTP 403 and 404 errors
 * go to a static not-found page when friendly error pages are configured. Any other non-HTTP
 * exception is logged, with the request URL when there is one, and under the same setting is sent
 * to a static server-error page.
 */
using System;
using System.Web;
using KudySharp.Web.Mtv;
using DALNETEC.Core;

namespace DALNETEC.Web
{
    public class Global : System.Web.HttpApplication
    {
        protected void Application_Start(Object sender, EventArgs e)
        {
        	MtvFramework.RegisterModeAssemblies();
        }

        protected void Application_End(Object sender, EventArgs e)
        {
        }
        protected void Application_Error(Object sender, EventArgs e)
        {
            HttpApplication application = (HttpApplication)sender;
            HttpContext context = application.Context;
            try
            {
                Exception original = context.Server.GetLastError();
                // Walks the InnerException links to the innermost exception, so a wrapped 404 is
                // still seen as an HttpException.
                for (; original.InnerException != null; original = original.InnerException);

                HttpException raisedHttpException = original as HttpException;
                if (raisedHttpException != null)
                {
                    // 这是一个Web服务器错误，根据配置文件显示友好的错误页
                    // 获取Http错误代码
                    int error = raisedHttpException.GetHttpCode();
                    // HTTP errors with other codes are neither logged nor redirected here.
                    if ((error == 403 || error == 404) && AppConfigs.DALNETEC_ShowFriendlyErrorPage)
                    {
                        // The error is cleared before the transfer so ASP.NET does not also render
                        // its own error page.
                        context.Server.ClearError();
                        context.Server.Transfer("~/ThemeViews/404.html");
                    }
                }

                else
                {
                    //记录日志
                    if (LogManager.Default.IsErrorEnabled)
                    {
                        if (context.Request.RawUrl == null)
                        {
                            LogManager.Default.Error(original);
                        }
                        else
                        {
                            LogManager.Default.Error(original, context.Request.RawUrl);
                        }
                    }

                        if (AppConfigs.DALNETEC_ShowFriendlyErrorPage)
                        {
                            context.Server.ClearError();
                            context.Server.Transfer("~/ThemeViews/500.html");
                        }
                }
            }
            catch
            {
            }

        }
    }
}
