/*
 * Action filter that writes an HTML marker line into the response just before and just after the
 * action runs. This makes the order of filter calls visible on the page.
 */
using System;
using KudySharp.Web.Mtv;

namespace DALNETEC.Web.Mtv.Filters
{
    /// <summary>
    /// 自定义 MyActionFilter1
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class MyActionFilter1Attribute : ActionFilterAttribute
    {
        /// <summary>
        /// 当动作被执行前调用
        /// </summary>
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Runs before the action, so this text comes ahead of anything the action writes.
            filterContext.Mode.Response.Write("<br />MyActionFilter1 OnActionExecuting<hr />");
        }
        /// <summary>
        /// 当动作被执行完成后调用
        /// </summary>
        public override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            // Runs after the action, so this text follows the action's own output.
            filterContext.Mode.Response.Write("<br />MyActionFilter1 OnActionExecuted<hr />");
        }
    }
}
