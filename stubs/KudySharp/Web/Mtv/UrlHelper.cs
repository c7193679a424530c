// 代替 KudySharp 框架 Mtv 的 Url 帮助类（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;
using System.ComponentModel;
using System.Text;
using System.Web;

namespace KudySharp.Web.Mtv
{
    /// <summary>URLs of actions (/{mode}/{action}?query) and files, and the redirects of a Mode.</summary>
    public class UrlHelper
    {
        private readonly Mode mode;

        internal UrlHelper(Mode mode)
        {
            this.mode = mode;
        }

        public string Action(string action, string mode)
        {
            return Action(action, mode, null);
        }

        /// <summary>The properties of routeValues (an anonymous object) become the query string.</summary>
        public string Action(string action, string mode, object routeValues)
        {
            var url = new StringBuilder(VirtualPathUtility.ToAbsolute("~/" + mode + "/" + action));
            if (routeValues != null)
            {
                char separator = '?';
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(routeValues))
                {
                    var value = property.GetValue(routeValues);
                    url.Append(separator).Append(HttpUtility.UrlEncode(property.Name)).Append('=')
                       .Append(HttpUtility.UrlEncode(value == null ? string.Empty : value.ToString()));
                    separator = '&';
                }
            }
            return url.ToString();
        }

        /// <summary>Resolves "~/"; with absolute, adds the scheme and host of the current request.</summary>
        public string Content(string virtualPath, bool absolute)
        {
            var path = VirtualPathUtility.ToAbsolute(virtualPath);
            if (absolute)
                path = mode.Request.Url.GetLeftPart(UriPartial.Authority) + path;
            return path;
        }

        public string Content(string virtualPath)
        {
            return Content(virtualPath, false);
        }

        /// <summary>The public URL of a file of the theme: ~/ThemeViews/Default/relativePath.</summary>
        public string ThemeFile(string relativePath)
        {
            return VirtualPathUtility.ToAbsolute("~/ThemeViews/" + MtvFramework.Theme + "/" + relativePath.TrimStart('/'));
        }

        public string Encode(string text)
        {
            return HttpUtility.UrlEncode(text);
        }

        /// <summary>A 302 to the action; the rest of the action runs but writes nothing more.</summary>
        public void RedirectToAction(string action, string mode)
        {
            this.mode.Redirect(Action(action, mode));
        }

        /// <summary>A 302 to the site's index (/ = Home/Index).</summary>
        public void RedirectToIndex()
        {
            mode.Redirect(VirtualPathUtility.ToAbsolute("~/"));
        }
    }
}
