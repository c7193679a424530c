// 代替 KudySharp 框架 Mtv 的特性与过滤器接口（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;
using System.Web;

namespace KudySharp.Web.Mtv
{
    /// <summary>Marks a Mode class as routable: /{class name without "Mode"}/{action}.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ModeAttribute : Attribute
    {
    }

    /// <summary>Marks a public method of a Mode as an action.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ActionAttribute : Attribute
    {
    }

    /// <summary>Base of filters put on an action or a Mode class (IAuthorizationFilter, IExceptionFilter).</summary>
    public abstract class FilterAttribute : Attribute
    {
    }

    /// <summary>A filter subclass of this is found by MtvFramework.RegisterModeAssemblies and applies to every action.</summary>
    public abstract class GlobalFilterAttribute : FilterAttribute
    {
    }

    public interface IAuthorizationFilter
    {
        void OnAuthorization(AuthorizationContext filterContext);
    }

    public interface IExceptionFilter
    {
        void OnException(ExceptionContext filterContext);
    }

    /// <summary>A filter that sets FilterResult stops the action: the delegate runs instead.</summary>
    public class AuthorizationContext
    {
        public AuthorizationContext(Mode mode)
        {
            Mode = mode;
        }

        public Mode Mode { get; private set; }

        public Action FilterResult { get; set; }
    }

    /// <summary>When a filter sets ExceptionHandled, FilterResult (if any) runs instead of rethrowing.</summary>
    public class ExceptionContext
    {
        public ExceptionContext(HttpContext httpContext, Exception exception)
        {
            HttpContext = httpContext;
            Exception = exception;
        }

        public HttpContext HttpContext { get; private set; }

        public Exception Exception { get; private set; }

        public bool ExceptionHandled { get; set; }

        public Action FilterResult { get; set; }
    }
}
