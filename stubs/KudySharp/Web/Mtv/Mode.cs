// 代替 KudySharp 框架 Mtv 的 Mode 基类（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Newtonsoft.Json;

namespace KudySharp.Web.Mtv
{
    /// <summary>
    /// Base of the routable classes ([Mode]). One instance serves one request: MtvFramework sets the
    /// context, calls Initialize, runs the filters and then the action. The first result method
    /// called (or a redirect) writes the response; later result calls have no effect.
    /// </summary>
    public class Mode
    {
        internal const string ItemKey = "KudySharp.Web.Mtv.Mode";

        private readonly List<IDictionary<string, object>> metas = new List<IDictionary<string, object>>();
        private HttpContext httpContext;
        private bool resultWritten;

        public Mode()
        {
            Language = MtvFramework.Config.Languages.Select(l => l.Name).FirstOrDefault();
        }

        internal void Attach(HttpContext context, string modeName, string actionName)
        {
            httpContext = context;
            ModeName = modeName;
            ActionName = actionName;
            Url = new UrlHelper(this);
            ViewData = new ViewDataDictionary(context);
        }

        internal void CallInitialize()
        {
            Initialize(httpContext);
        }

        /// <summary>Called before the filters and the action of every request.</summary>
        protected virtual void Initialize(HttpContext httpContext)
        {
        }

        /// <summary>The Mode's name in URLs and view paths: the class name without "Mode".</summary>
        public string ModeName { get; private set; }

        public string ActionName { get; private set; }

        /// <summary>The model given to ViewResult.</summary>
        public object Model { get; private set; }

        /// <summary>The UI language (one of MtvFramework.Config.Languages); the first configured by default.</summary>
        public string Language { get; set; }

        public UrlHelper Url { get; private set; }

        public ViewDataDictionary ViewData { get; private set; }

        public bool IsPost
        {
            get { return string.Equals(httpContext.Request.HttpMethod, "POST", StringComparison.OrdinalIgnoreCase); }
        }

        public HttpRequest Request
        {
            get { return httpContext.Request; }
        }

        public HttpSessionState Session
        {
            get { return httpContext.Session; }
        }

        /// <summary>The meta tags of the page: each dictionary is one tag's attributes.</summary>
        public IList<IDictionary<string, object>> Metas
        {
            get { return metas; }
        }

        protected void AddMeta(IDictionary<string, object> attributes)
        {
            metas.Add(attributes);
        }

        /// <summary>Renders ~/ThemeViews/Default/{Mode}/{Action}.aspx through Server.Execute.</summary>
        public object ViewResult()
        {
            return ViewResult(null);
        }

        public object ViewResult(object model)
        {
            if (!BeginResult()) return null;
            Model = model;
            httpContext.Items[ItemKey] = this;
            SetContentType("text/html");
            httpContext.Server.Execute("~/ThemeViews/" + MtvFramework.Theme + "/" + ModeName + "/" + ActionName + ".aspx");
            return null;
        }

        /// <summary>data as JSON with its member names as they are; a string is sent as it is.</summary>
        public object JsonResult(object data)
        {
            if (!BeginResult()) return null;
            var text = data as string ?? JsonConvert.SerializeObject(data);
            SetContentType("application/json");
            httpContext.Response.Write(text);
            return null;
        }

        public object JsonCallbackResult(int code)
        {
            return JsonCallbackResult(code, null);
        }

        /// <summary>Answers {"result":code,"message":"..."} (a null message as "").</summary>
        public object JsonCallbackResult(int code, string message)
        {
            return JsonResult(JsonConvert.SerializeObject(new { result = code, message = message ?? string.Empty }));
        }

        /// <summary>The text as it is, as HTML.</summary>
        public object TextResult(string text)
        {
            if (!BeginResult()) return null;
            SetContentType("text/html");
            httpContext.Response.Write(text);
            return null;
        }

        public object FileContentResult(byte[] data, string contentType)
        {
            if (!BeginResult()) return null;
            httpContext.Response.ContentType = contentType;
            httpContext.Response.BinaryWrite(data);
            return null;
        }

        internal void Redirect(string url)
        {
            if (!BeginResult()) return;
            httpContext.Response.Redirect(url, false);
        }

        // Mono leaves the charset out of Content-Type unless it is set.
        private void SetContentType(string contentType)
        {
            httpContext.Response.ContentType = contentType;
            httpContext.Response.Charset = httpContext.Response.ContentEncoding.WebName;
        }

        private bool BeginResult()
        {
            if (resultWritten) return false;
            resultWritten = true;
            return true;
        }
    }
}
