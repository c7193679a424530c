// 代替 KudySharp 框架 Mtv 的视图页基类（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace KudySharp.Web.Mtv
{
    /// <summary>
    /// Base of the views (.aspx under ~/ThemeViews/Default/{Mode}/{Action}.aspx): the Mode that
    /// called ViewResult, its model, ViewData and Url. A view requested directly answers 404.
    /// </summary>
    public class ViewPage : System.Web.UI.Page
    {
        public Mode Mode
        {
            get { return Context.Items[Mtv.Mode.ItemKey] as Mode; }
        }

        public object Model
        {
            get { return Mode.Model; }
        }

        public ViewDataDictionary ViewData
        {
            get { return Mode.ViewData; }
        }

        public UrlHelper Url
        {
            get { return Mode.Url; }
        }

        /// <summary>The Mode's metas as &lt;meta .../&gt; tags.</summary>
        public string MetaTags
        {
            get
            {
                var html = new StringBuilder();
                foreach (IDictionary<string, object> attributes in Mode.Metas)
                {
                    html.Append("<meta");
                    foreach (var attribute in attributes)
                        html.Append(' ').Append(attribute.Key).Append("=\"")
                            .Append(HttpUtility.HtmlAttributeEncode(attribute.Value == null ? string.Empty : attribute.Value.ToString()))
                            .Append('"');
                    html.Append(" />");
                }
                return html.ToString();
            }
        }

        protected override void OnPreInit(System.EventArgs e)
        {
            if (Mode == null)
                throw new HttpException(404, "Not found");
            base.OnPreInit(e);
        }
    }
}
