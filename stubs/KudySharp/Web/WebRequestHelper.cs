// 代替 KudySharp 框架的 WebRequestHelper（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System.IO;
using System.Net;
using System.Text;

namespace KudySharp.Utility
{
    public static class WebRequestHelper
    {
        /// <summary>GET of an absolute URL with the given Referer (no cookies); the body decoded with encoding.</summary>
        public static string HttpGet(string url, string referer, Encoding encoding)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            if (!string.IsNullOrEmpty(referer))
                request.Referer = referer;

            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), encoding ?? Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
