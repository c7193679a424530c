/*
 * Base class for the site's modes. Initialize adds two meta tags to every page, and
 * CheckUserPermissions replies to a user who lacks a permission with either a JSON callback or a
 * script page.
 */
using System.Collections.Generic;
using System.Web;
using DALNETEC.Business;
using DALNETEC.Config;
using KudySharp;
using KudySharp.Web.Mtv;

namespace DALNETEC.Web.Mtv.Modes
{
    /// <summary>
    /// Mode基类
    /// </summary>
    public class BaseMode : Mode
    {
        /// <summary>
        /// 初始化Mode
        /// </summary>
        protected override void Initialize(HttpContext httpContext)
        {
            // Adds an Author meta tag with a contact value.
            AddMeta(new Dictionary<string, object>() { { "name", "Author" }, { "content", "webmaster@site.example" } });
            // Asks Internet Explorer to render in IE7 compatibility mode.
            AddMeta(new Dictionary<string, object>() { { "http-equiv", "X-UA-Compatible" }, { "content", "IE=EmulateIE7" } });
        }

        /// <summary>
        /// 检测用户是否具有指定权限
        /// </summary>
        protected void CheckUserPermissions(UserPermissions permissions)
        {
            // Uses the non-Ajax form, so a denial is shown as a text page.
            CheckUserPermissions(permissions, false);
        }

        /// <summary>
        /// 检测用户是否具有指定权限
        /// </summary>
        protected void CheckUserPermissions(UserPermissions permissions, bool ajaxRequest)
        {
            //如果具有权限，直接返回
            if (ServiceContext.Current.User.HasPermissions(permissions))
            {
                // When the user has the permission, no result is set and the caller continues
                // normally.
                return;
            }

            //Ajax请求
            if (ajaxRequest)
            {
                // Ajax callers get a JSON callback with status 0 and the name of the missing
                // permission.
                JsonCallbackResult(0, string.Format("你没有{0}的权限！", permissions.ToText()));
                return;
            }
            else
            {
                // The page reloads the top window after 1500 ms. The method only sets a result, so
                // a caller must check permissions itself if it needs to stop, as
                // UserMode.HasUserPermission does.
                TextResult(string.Format("<script>window.setTimeout('top.location.reload()', 1500);</script><br /><br /><br /><center>你没有{0}的权限！</center>", permissions.ToText()));
            }
        }
    }
}
