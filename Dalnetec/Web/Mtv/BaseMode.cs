/*
 * Shared base for the site's modes. Initialize adds page meta tags and, when the service context
 * holds a language, uses it as the page language. SetTip and SetRefresh store ready-made script
 * snippets under the ViewData keys __tip and __refresh for views to write out. The two permission
 * checks ask ServiceContext.Current whether the signed-in user lacks a permission.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using KudySharp.Utility;
using KudySharp.Web.Mtv;
using Dalnetec.Business;
using Dalnetec.Model;
using Dalnetec.SingleSignOn;

namespace Dalnetec.Web.Mtv
{
    public class BaseMode : Mode
    {
        protected override void Initialize(HttpContext httpContext)
        {
            this.AddMeta(new Dictionary<string, object> { { "name", "Author" }, { "content", "author@mail.example" } });
            this.AddMeta(new Dictionary<string, object> { { "http-equiv", "X-UA-Compatible" }, { "content", "IE=EmulateIE7" } });

            var language = ServiceContext.Current.GetLanguage();
            // A null or empty language keeps the mode's default language.
            if (!string.IsNullOrEmpty(language))
            {
                this.Language = language;
            }
        }

        protected void SetTip(string tip)
        {
            SetTip(tip, false);
        }

        protected void SetTip(string tip, bool success)
        {
            // The tip is encoded for the quoted script string, so a single quote or line break
            // in it stays part of the text.
            ViewData["__tip"] = "<script type=\"text/javascript\">top.jBox.tip('" + HttpUtility.JavaScriptStringEncode(tip) + "', '" + (success ? "success" : "error") + "');</script>";
        }

        protected void SetRefresh(int seconds, string url)
        {
            // The delay is turned into milliseconds for setTimeout, so 3 seconds gives 3000.
            ViewData["__refresh"] = "<script type=\"text/javascript\">window.setTimeout(function () { goUrl('" + url + "'); }, " + (seconds * 1000).ToString() + ");</script>";
        }

        protected bool IsCheckBoxPermissionInvalid(string permissionCode)
        {
            // Returns true when the check-box permission is not granted.
            return !(ServiceContext.Current.GetCheckBoxPermissionValue(permissionCode));
        }

        protected bool IsTreeViewPermissionInvalid(string permissionCode, params Guid[] ids)
        {
            permissionCode.ThrowsIfNullOrEmpty("permissionCode");

            // With no ids, or with Guid.Empty as the first id, nothing is checked and the request
            // counts as allowed.
            if (ids == null || ids.Length == 0 || ids[0] == Guid.Empty)
                return false;

            var grantedIds = ServiceContext.Current.GetTreeViewPermissionValue<Guid>(permissionCode, list =>
            {
                // Expansion runs only on a non-empty granted list. A Guid.Empty entry stands for
                // all systems and is replaced by every system id. Any other code with granted ids
                // throws.
                if (list.Count > 0)
                {
                    switch (permissionCode.ToLower())
                    {
                        case "manage_role_scope":
                            if (list.Exists(id => id == Guid.Empty))
                            {
                                list = SystemService.GetAll().Select(p => p.Id).ToList();
                            }
                            break;
                        case "manage_permission_scope":
                            if (list.Exists(id => id == Guid.Empty))
                            {
                                list = SystemService.GetAll().Select(p => p.Id).ToList();
                            }
                            break;
                        default:
                            throw new Exception("Unknown permissionCode: " + permissionCode);
                    }
                }
                return list;
            });

            var result = false;
            // Nothing granted means every request is refused. Otherwise one missing id is enough:
            // with A and B granted, the ids A and C give true at C.
            if (grantedIds.Count == 0)
            {
                result = true;
            }
            else
            {
                foreach (var id in ids)
                {
                    if (!(grantedIds.Exists(i => i == id)))
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }
    }
}
