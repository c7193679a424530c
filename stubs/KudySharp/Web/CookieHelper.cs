// 代替 KudySharp 框架的 CookieHelper（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace KudySharp.Web
{
    /// <summary>
    /// Reads and writes cookies of the current request. Values are URL-encoded, so base64 text
    /// (with = + /) and '&amp;' survive. A cookie written earlier in the same request is read back
    /// from the response, so a login or logout is seen at once.
    /// </summary>
    public static class CookieHelper
    {
        /// <summary>No Expires: the cookie lives as long as the browser process.</summary>
        public static readonly TimeSpan InBrowserProcess = TimeSpan.Zero;

        /// <summary>Practically never expires (100 years; adding it to now does not overflow).</summary>
        public static readonly TimeSpan Infinite = TimeSpan.FromDays(36500);

        public static string Get(string name)
        {
            var cookie = Find(name);
            return cookie == null ? null : HttpUtility.UrlDecode(cookie.Value ?? string.Empty);
        }

        public static void Set(string name, string value, TimeSpan expires, string domain)
        {
            Write(name, HttpUtility.UrlEncode(value ?? string.Empty), expires, domain);
        }

        /// <summary>A missing cookie gives an empty collection; a missing key gives null.</summary>
        public static NameValueCollection GetValues(string name)
        {
            var result = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            var cookie = Find(name);
            if (cookie == null || string.IsNullOrEmpty(cookie.Value))
                return result;

            foreach (var pair in cookie.Value.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                if (eq < 0)
                    result[HttpUtility.UrlDecode(pair)] = string.Empty;
                else
                    result[HttpUtility.UrlDecode(pair.Substring(0, eq))] = HttpUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return result;
        }

        public static void SetValues(string name, NameValueCollection values, TimeSpan expires, string domain)
        {
            var text = new StringBuilder();
            if (values != null)
            {
                foreach (string key in values.AllKeys)
                {
                    if (key == null) continue;
                    if (text.Length > 0) text.Append('&');
                    text.Append(HttpUtility.UrlEncode(key)).Append('=').Append(HttpUtility.UrlEncode(values[key] ?? string.Empty));
                }
            }
            Write(name, text.ToString(), expires, domain);
        }

        public static void Remove(string name, string domain)
        {
            var cookie = NewCookie(name, string.Empty, domain);
            cookie.Expires = DateTime.Now.AddYears(-1);
            HttpContext.Current.Response.Cookies.Set(cookie);
        }

        private static void Write(string name, string value, TimeSpan expires, string domain)
        {
            var cookie = NewCookie(name, value, domain);
            if (expires > TimeSpan.Zero)
                cookie.Expires = DateTime.Now.Add(expires);
            HttpContext.Current.Response.Cookies.Set(cookie);
        }

        private static HttpCookie NewCookie(string name, string value, string domain)
        {
            var cookie = new HttpCookie(name, value) { Path = "/", HttpOnly = true };
            if (!string.IsNullOrEmpty(domain))
                cookie.Domain = domain;
            return cookie;
        }

        // The response's cookie (set in this request) wins over the request's; a removed one
        // (expired) counts as missing. AllKeys is checked first because the indexer of the
        // response collection creates a cookie.
        private static HttpCookie Find(string name)
        {
            var context = HttpContext.Current;
            if (context == null) return null;

            var responseCookies = context.Response.Cookies;
            if (Array.IndexOf(responseCookies.AllKeys, name) >= 0)
            {
                var written = responseCookies[name];
                if (written.Expires != DateTime.MinValue && written.Expires < DateTime.Now)
                    return null;
                return written;
            }
            return context.Request.Cookies[name];
        }
    }
}
