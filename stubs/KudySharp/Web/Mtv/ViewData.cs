// 代替 KudySharp 框架 Mtv 的 ViewData / State（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;
using System.Collections.Generic;
using System.Web;

namespace KudySharp.Web.Mtv
{
    /// <summary>Values an action hands to its view; a missing key reads as null. Keys ignore case.</summary>
    public class ViewDataDictionary
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ViewDataDictionary(HttpContext httpContext)
        {
            State = new FormState(httpContext);
        }

        public object this[string key]
        {
            get { object value; return values.TryGetValue(key, out value) ? value : null; }
            set { values[key] = value; }
        }

        public bool ContainsKey(string key)
        {
            return values.ContainsKey(key);
        }

        /// <summary>Values of form fields by field name, for the view to pre-fill its controls.</summary>
        public FormState State { get; private set; }
    }

    /// <summary>
    /// Form field values by name: what the action stored, else (on a POST) the posted value, else null.
    /// </summary>
    public class FormState
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly HttpContext httpContext;

        internal FormState(HttpContext httpContext)
        {
            this.httpContext = httpContext;
        }

        public string this[string name]
        {
            get
            {
                string value;
                if (values.TryGetValue(name, out value))
                    return value;
                if (httpContext != null && string.Equals(httpContext.Request.HttpMethod, "POST", StringComparison.OrdinalIgnoreCase))
                    return httpContext.Request.Unvalidated.Form[name];
                return null;
            }
            set { values[name] = value; }
        }
    }
}
