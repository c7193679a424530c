/*
 * Turns enum values into Chinese display text, builds the drop-down lists that search and edit
 * forms use, parses stored permission JSON into dictionaries and orders permission items for
 * display. The select-list builders take their labels from the ToText methods and their values
 * from the enums' ToString names, so a posted option value is an enum member name. Search lists
 * start with an entry whose value is empty and take no selected value, while edit lists take the
 * value to preselect. GetOrderedItems builds on GetItemsByDisplayStyle, and the three
 * ToPermissionDictionary overloads repeat one parse-and-copy routine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using Dalnetec.Model;
using KudySharp.Utility;
using KudySharp.Web.Mtv.Html;


namespace Dalnetec.Business
{
    public static class HtmlUtils
    {
        #region 可检索类型的HTML代码翻译方法

        /// <summary>
        /// Maps each UserGender member to its label; any other value, such as an unlisted integer
        /// cast to the enum, throws. Adding a member therefore needs a case here, or the select
        /// lists that call this method will throw.
        /// </summary>
        public static string ToText(this UserGender gender)
        {
            switch (gender) {
                case UserGender.Male: return "男";
                case UserGender.Female: return "女";
                default: throw new Exception("Wrong value of UserGender.");
            }
        }

        /// <summary>
        /// Follows the same pattern as the gender mapping: Natural and Disabled have labels, and
        /// every other value throws.
        /// </summary>
        public static string ToText(this UserStatus status)
        {
            switch (status) {
                case UserStatus.Natural: return "正常";
                case UserStatus.Disabled: return "禁用";
                default: throw new Exception("Wrong value of UserStatus.");
            }
        }

        /// <summary>
        /// Covers the four display styles that GetOrderedItems and
        /// GetPermissionItemDisplayStyleSelectList enumerate, so a new style needs a case here and
        /// an entry in both of those methods.
        /// </summary>
        public static string ToText(this PermissionItemDisplayStyle displayStyle)
        {
            switch (displayStyle) {
                case PermissionItemDisplayStyle.CheckBox: return "单选框";
                case PermissionItemDisplayStyle.TextBox: return "文本框";
                case PermissionItemDisplayStyle.DropDownList: return "下拉框";
                case PermissionItemDisplayStyle.TreeView: return "树视图";
                default: throw new Exception("Wrong value of PermissionItemDisplayStyle.");
            }
        }

        #endregion


        #region 扩展方法

        /// <summary>
        /// A null role and a role with no JSON both fall back to parsing "{}", so either case
        /// yields an empty dictionary rather than a failure.
        /// </summary>
        public static Dictionary<string, PermissionValueModel> ToPermissionDictionary(this RoleModel role)
        {
            // 不关心role参数是否为null
            string json = @"{}";
            if (role != null && !string.IsNullOrEmpty(role.PermissionJsonData)) {
                json = role.PermissionJsonData;
            }
            Dictionary<string, PermissionValueModel> data = ObjectSerializer.ConvertFromJsonStringEx<Dictionary<string, PermissionValueModel>>(json);
            // The parsed entries are copied into a dictionary keyed with OrdinalIgnoreCase, so a
            // lookup for "Edit" finds an entry stored as "edit". JSON holding two keys that differ
            // only in case makes this constructor throw ArgumentException.
            Dictionary<string, PermissionValueModel> dict = new Dictionary<string, PermissionValueModel>(data, StringComparer.OrdinalIgnoreCase);
            return dict;
        }

        /// <summary>
        /// Applies the same null/empty fallback and case-insensitive copy as the RoleModel
        /// overload, reading the user's own permission JSON.
        /// </summary>
        public static Dictionary<string, PermissionValueModel> ToPermissionDictionary(this UserPermissionModel userPermission)
        {
            // 不关心userPermission参数是否为null
            string json = @"{}";
            if (userPermission != null && !string.IsNullOrEmpty(userPermission.PermissionJsonData)) {
                json = userPermission.PermissionJsonData;
            }
            Dictionary<string, PermissionValueModel> data = ObjectSerializer.ConvertFromJsonStringEx<Dictionary<string, PermissionValueModel>>(json);
            Dictionary<string, PermissionValueModel> dict = new Dictionary<string, PermissionValueModel>(data, StringComparer.OrdinalIgnoreCase);
            return dict;
        }

        /// <summary>
        /// Repeats the same routine for temporary permissions; the three overloads must be kept in
        /// step if the parsing changes.
        /// </summary>
        public static Dictionary<string, PermissionValueModel> ToPermissionDictionary(this UserTempPermissionModel userTempPermission)
        {
            // 不关心userTempPermission参数是否为null
            string json = @"{}";
            if (userTempPermission != null && !string.IsNullOrEmpty(userTempPermission.PermissionJsonData)) {
                json = userTempPermission.PermissionJsonData;
            }
            Dictionary<string, PermissionValueModel> data = ObjectSerializer.ConvertFromJsonStringEx<Dictionary<string, PermissionValueModel>>(json);
            Dictionary<string, PermissionValueModel> dict = new Dictionary<string, PermissionValueModel>(data, StringComparer.OrdinalIgnoreCase);
            return dict;
        }

        #endregion


        #region 检索处使用的SelectList分类方法

        /// <summary>
        /// Text and value are the same number string, so the posted value can be parsed straight
        /// back into a page size.
        /// </summary>
        public static SelectList GetPageSizeSelectListForSearch()
        {
            return new SelectListItem[] {
                new SelectListItem("10", "10"),
                new SelectListItem("20", "20"),
                new SelectListItem("50", "50")
            }.ToSelectList();
        }

        public static SelectList GetUserGenderSelectListForSearch()
        {
            // The first entry's empty value is what a search form posts when no gender is chosen.
            return new List<SelectListItem>() {
                new SelectListItem("不限", ""),
                new SelectListItem(UserGender.Male.ToText(), UserGender.Male.ToString()),
                new SelectListItem(UserGender.Female.ToText(), UserGender.Female.ToString())
            }.ToSelectList();
        }

        /// <summary>
        /// Unlike the search variant, this list has no empty entry; selectedValue is handed to
        /// ToSelectList to mark the preselected option.
        /// </summary>
        public static SelectList GetUserGenderSelectList(object selectedValue)
        {
            return new List<SelectListItem>() {
                new SelectListItem(UserGender.Male.ToText(), UserGender.Male.ToString()),
                new SelectListItem(UserGender.Female.ToText(), UserGender.Female.ToString())
            }.ToSelectList(selectedValue);
        }

        public static SelectList GetUserStatusSelectListForSearch()
        {
            // As in the gender search list, the leading entry carries an empty value for an
            // unrestricted search.
            return new List<SelectListItem>() {
                new SelectListItem("不限", ""),
                new SelectListItem(UserStatus.Natural.ToText(), UserStatus.Natural.ToString()),
                new SelectListItem(UserStatus.Disabled.ToText(), UserStatus.Disabled.ToString())
            }.ToSelectList();
        }

        public static SelectList GetUserStatusSelectList(object selectedValue)
        {
            return new List<SelectListItem>() {
                new SelectListItem(UserStatus.Natural.ToText(), UserStatus.Natural.ToString()),
                new SelectListItem(UserStatus.Disabled.ToText(), UserStatus.Disabled.ToString())
            }.ToSelectList(selectedValue);
        }

        public static SelectList GetSystemSelectList(object selectedValue)
        {
            // "Id" and "Name" are passed as strings, so the compiler would not catch a rename of
            // those properties on the system model.
            return SystemService.GetAll().ToSelectList("Id", "Name", selectedValue);
        }

        public static SelectList GetRoleSelectList(Guid systemId, object selectedValue)
        {
            // Only roles of the given system are listed, using the same string-named Id and Name
            // fields.
            return RoleService.GetAllBySystemId(systemId).ToSelectList("Id", "Name", selectedValue);
        }

        public static SelectList GetPermissionGroupSelectList(Guid systemId, object selectedValue)
        {
            return PermissionGroupService.GetAllBySystemId(systemId).ToSelectList("Id", "Name", selectedValue);
        }

        public static SelectList GetPermissionItemDisplayStyleSelectList(object selectedValue)
        {
            return new List<SelectListItem>() {
                new SelectListItem(PermissionItemDisplayStyle.CheckBox.ToText(), PermissionItemDisplayStyle.CheckBox.ToString()),
                new SelectListItem(PermissionItemDisplayStyle.TextBox.ToText(), PermissionItemDisplayStyle.TextBox.ToString()),
                new SelectListItem(PermissionItemDisplayStyle.DropDownList.ToText(), PermissionItemDisplayStyle.DropDownList.ToString()),
                new SelectListItem(PermissionItemDisplayStyle.TreeView.ToText(), PermissionItemDisplayStyle.TreeView.ToString())
            }.ToSelectList(selectedValue);
        }

        #endregion


        #region 权限项的组织方法

        /// <summary>
        /// Groups items by style in the fixed order CheckBox, TextBox, DropDownList, TreeView,
        /// keeping the original order within each style. For example, [TextBox A, CheckBox B,
        /// TreeView C, CheckBox D] becomes [B, D, A, C]. Items with any other style are left out,
        /// and Union also drops repeated elements.
        /// </summary>
        public static List<PermissionItemModel> GetOrderedItems(this PermissionGroupItemsModel permissionGroupItems)
        {
            // 为了HTML格式一致，按照以下固定顺序进行排序
            return GetItemsByDisplayStyle(permissionGroupItems, PermissionItemDisplayStyle.CheckBox)
                .Union(GetItemsByDisplayStyle(permissionGroupItems, PermissionItemDisplayStyle.TextBox))
                .Union(GetItemsByDisplayStyle(permissionGroupItems, PermissionItemDisplayStyle.DropDownList))
                .Union(GetItemsByDisplayStyle(permissionGroupItems, PermissionItemDisplayStyle.TreeView))
                .ToList();
        }

        public static List<PermissionItemModel> GetItemsByDisplayStyle(this PermissionGroupItemsModel permissionGroupItems, PermissionItemDisplayStyle displayStyle)
        {
            // Where keeps the source order, and a null Items list makes this line throw
            // ArgumentNullException.
            IEnumerable<PermissionItemModel> items = permissionGroupItems.Items.Where(p => p.DisplayStyle == displayStyle);
            return items.ToList();
        }

        /// <summary>
        /// Applies the same filter to a bare list, for callers that hold the items without their
        /// group.
        /// </summary>
        public static List<PermissionItemModel> GetItemsByDisplayStyle(this List<PermissionItemModel> permissionItems, PermissionItemDisplayStyle displayStyle)
        {
            IEnumerable<PermissionItemModel> items = permissionItems.Where(p => p.DisplayStyle == displayStyle);
            return items.ToList();
        }

        #endregion
    }
}
