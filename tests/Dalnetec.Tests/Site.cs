/*
 * Drives the running site over HTTP for the tests and also calls the user API directly. SignIn
 * logs in through the API and turns the returned profile into the site's user cookie, so that
 * later requests on the same Site act as that user. ApiLogin and UserApi are also used on their
 * own to check whether a login succeeds. Get and Post both go through Send, which uses the
 * instance's CookieContainer, so cookies the server sets carry over between calls.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Dalnetec.Model;
using Dalnetec.Utility;
using Dalnetec.Zenvivo;

namespace Dalnetec.Tests
{
    /// <summary>
    /// 测试辅助：通过 HTTP 访问 start.sh 启动的网站，以及直接调用 ZENVIVO 主机上的用户 API
    /// </summary>
    public class Site
    {
        public static readonly Guid DalnetecSystemId = new Guid("1806e0e0-1984-4a84-b409-b0f1f8ddf0fe");
        public static readonly Guid RdmSystemId = new Guid("43cf750f-bf55-415f-926d-72639fae3953");
        /// <summary>
        /// Every request URL is this value followed by a path, and the paths passed in start with
        /// '/'.
        /// </summary>
        public static readonly string BaseUrl = ConfigurationManager.AppSettings["Dalnetec.SiteUrl"];

        /// <summary>
        /// There is one container per instance, so each Site is a separate browser session and a
        /// new Site() starts signed out.
        /// </summary>
        public readonly CookieContainer Cookies = new CookieContainer();

        /// <summary>
        /// 以 IUserApiService.Login 登录，再写入 ServiceContext.Login 所写的 Dalnetec_User Cookie
        /// </summary>
        public static Site SignIn(string userName, string password)
        {
            var user = ApiLogin(userName, password);
            // A null user means the API refused the login, and the reason is read from the channel
            // context.
            if (user == null)
                throw new InvalidOperationException("login failed: " + DalnetecChannelContext.Current.ReturnMessage);
            var site = new Site();
            // The salt is encrypted with the default key, and the user id is encrypted with the
            // salt as its key. Both are URL-encoded so that any characters reserved in form
            // encoding survive in the cookie value.
            string value = "Salt=" + WebUtility.UrlEncode(AppUtils.AESEncrypt(user.Profile.PasswordSalt))
                + "&UserId=" + WebUtility.UrlEncode(AppUtils.AESEncrypt(user.Profile.Id.ToString(), user.Profile.PasswordSalt));
            site.Cookies.Add(new Uri(BaseUrl), new Cookie("Dalnetec_User", value));
            return site;
        }

        public static LoginedUserModel ApiLogin(string userName, string password)
        {
            return UserApi(p => p.Login(DalnetecSystemId, userName, password, "127.0.0.1", DateTime.Now));
        }

        public static T UserApi<T>(Func<IUserApiService, T> call)
        {
            return ZenvivoUtils.CreateChannel<UserApiModule, IUserApiService, T>(p =>
            {
                // The system id is set on the current channel context inside the callback and
                // before the call runs.
                DalnetecChannelContext.Current.SystemId = DalnetecSystemId;
                return call(p);
            });
        }

        public string Get(string path)
        {
            int status;
            return Send(path, null, out status);
        }

        public string Post(string path, params string[] nameValues)
        {
            int status;
            return Send(path, nameValues, out status);
        }

        /// <summary>
        /// 发送请求，不跟随跳转；nameValues 为 null 时发 GET，否则以表单 POST（名、值交替）
        /// </summary>
        public string Send(string path, string[] nameValues, out int status)
        {
            var request = (HttpWebRequest)WebRequest.Create(BaseUrl + path);
            request.CookieContainer = Cookies;
            request.AllowAutoRedirect = false;
            // A null array means GET. A non-null array, even an empty one, makes a POST. The array
            // must alternate name and value with an even count, or reading i + 1 throws. Example:
            // {"a", "x y", "b", "1"} gives the body a=x+y&b=1.
            if (nameValues != null)
            {
                var form = new StringBuilder();
                for (int i = 0; i < nameValues.Length; i += 2)
                    form.Append(form.Length > 0 ? "&" : "").Append(WebUtility.UrlEncode(nameValues[i])).Append('=').Append(WebUtility.UrlEncode(nameValues[i + 1]));
                byte[] body = Encoding.UTF8.GetBytes(form.ToString());
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                using (var stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                response = (HttpWebResponse)ex.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                // Redirects are not followed, so a 302 is reported here with its own body.
                status = (int)response.StatusCode;
                return reader.ReadToEnd();
            }
        }
    }
}
