/*
 * Exception filter that marks an unhandled exception as handled and writes its message chain into
 * the response as HTML. Each message is shown in red, followed by a closing rule. If an earlier
 * filter has already set ExceptionHandled, it does nothing.
 */
using System;
using KudySharp.Web.Mtv;

namespace DALNETEC.Web.Mtv.Filters
{
    /// <summary>
    /// 自定义 异常Filter
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class MyExceptionFilterAttribute : FilterAttribute, IExceptionFilter
    {
        /// <summary>
        /// 触发异常事件
        /// </summary>
        public virtual void OnException(ExceptionContext filterContext)
        {
            //当异常未处理时才处理异常  
            if (!filterContext.ExceptionHandled)
            {
                //处理异常并保存处理结果  
                filterContext.ExceptionHandled = true;
                // ExceptionHandled is set first, so any later exception filter sees the exception
                // as already dealt with.
                filterContext.Mode.Response.Write("<br />MyExceptionFilter OnException :");
                //获取异常并输入详细说明  
                Exception exception = filterContext.Exception;
                // A do-while loop expects the first exception to be present; it writes one line
                // for the outer exception and one for each inner one.
                do
                {
                    filterContext.Mode.Response.Write("<br /><b>&nbsp;&nbsp;&nbsp;&nbsp;Exception Message:</b> <font color=\"red\">" + exception.Message + "</font>");
                    // For example, an exception that wraps one inner exception produces two
                    // message lines, and the loop stops once InnerException is null.
                    exception = exception.InnerException;
                }
                while (exception != null);
                filterContext.Mode.Response.Write("<br /><hr />");
            }
        }
    }
}
