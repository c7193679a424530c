// 代替 KudySharp 框架的 WebUtils（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System.Web;

namespace KudySharp.Web
{
    public static class WebUtils
    {
        /// <summary>The bare client IP of the current request (REMOTE_ADDR); null without a request.</summary>
        public static string GetIpAddress()
        {
            var context = HttpContext.Current;
            return context == null ? null : context.Request.UserHostAddress;
        }
    }
}
