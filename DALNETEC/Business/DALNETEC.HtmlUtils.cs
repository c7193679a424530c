/*
 * Turns user, status and permission enums into display labels and builds SelectList sets for
 * search forms and edit forms. It also parses the permission JSON stored on roles, user
 * permissions and temporary user permissions into case-insensitive dictionaries, and orders
 * permission items by display style. The enum select lists reuse the ToText methods for their text
 * and the enum member names for their values, so a label change in ToText shows up in every list
 * built from it. GetOrderedItems builds on GetItemsByDisplayStyle, calling it once for each of the
 * four styles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALNETEC.Core.Models;
using KudySharp.Web.Mtv.Html;
using KudySharp.Utility;

namespace DALNETEC.Business
{
    public static class HtmlUtils
    {
        /// <summary>
        /// Only Male and Female map to labels; any other value, such as an integer cast to
        /// UserGender, throws.
        /// </summary>
        public static string ToText(this UserGender gender)
        {
            switch (gender) {
                case UserGender.Male:
                    return "男";
                case UserGender.Female:
                    return "女";
                default:
                    throw new Exception("Wrong value of UserGender.");
            }
        }

        /// <summary>
        /// Values other than Normal and Disabled leave the switch without returning and reach the
        /// throw below it.
        /// </summary>
        public static string ToText(this UserStatus status)
        {
            switch (status) {
                case UserStatus.Normal:
                    return "正常";
                case UserStatus.Disabled:
                    return "禁用";
            }
            throw new Exception("Wrong value of UserStatus.");
        }

        /// <summary>
        /// Each of the four styles has its own label; any other value falls out of the switch to
        /// the throw.
        /// </summary>
        public static string ToText(this PermissionItemDisplayStyle displayStyle)
        {
            switch (displayStyle) {
                case PermissionItemDisplayStyle.RadioBox:
                    return "单选框";
                case PermissionItemDisplayStyle.TextBox:
                    return "文本框";
                case PermissionItemDisplayStyle.DropDown:
                    return "下拉框";
                case PermissionItemDisplayStyle.TreeView:
                    return "树视图";
            }
            throw new Exception("Wrong value of PermissionItemDisplayStyle.");
        }

        /// <summary>
        /// A null role, or a null or empty PermissionJsonData, is read as "{}" and so gives an
        /// empty dictionary rather than a failure.
        /// </summary>
        public static Dictionary<string, PermissionValueModel> ToPermissionDictionary(this RoleModel role)
        {
            string json = "{}";
            if (role != null && !string.IsNullOrEmpty(role.PermissionJsonData)) {
                json = role.PermissionJsonData;
            }

            var permissionDictionary = ObjectSerializer.ConvertFromJsonStringEx<Dictionary<string, PermissionValueModel>>(json);
            // Copying into a new dictionary with OrdinalIgnoreCase lets callers look up a
            // permission key in any letter case; if the JSON holds two keys that differ only in
            // case, this constructor throws ArgumentException.
            var dictionary = new Dictionary<string, PermissionValueModel>(permissionDictionary, StringComparer.OrdinalIgnoreCase);
            return dictionary;
        }

        /// <summary>
        /// Same steps as the role overload: missing data becomes an empty dictionary, and keys are
        /// matched without regard to case.
        /// </summary>
        public static Dictionary<string, PermissionValueModel> ToPermissionDictionary(this UserPermissionModel userPermission)
        {
            string json = "{}";
            if (userPermission != null && !string.IsNullOrEmpty(userPermission.PermissionJsonData)) {
                json = userPermission.PermissionJsonData;
            }

            var permissionDictionary = ObjectSerializer.ConvertFromJsonStringEx<Dictionary<string, PermissionValueModel>>(json);
            var dictionary = new Dictionary<string, PermissionValueModel>(permissionDictionary, StringComparer.OrdinalIgnoreCase);
            return dictionary;
        }

        /// <summary>
        /// Same steps again for temporary permissions, with the same empty-data and key-case rules.
        /// </summary>
        public static Dictionary<string, PermissionValueModel> ToPermissionDictionary(this UserTempPermissionModel userTempPermission)
        {
            string json = "{}";
            if (userTempPermission != null && !string.IsNullOrEmpty(userTempPermission.PermissionJsonData)) {
                json = userTempPermission.PermissionJsonData;
            }

            var permissionDictionary = ObjectSerializer.ConvertFromJsonStringEx<Dictionary<string, PermissionValueModel>>(json);
            var dictionary = new Dictionary<string, PermissionValueModel>(permissionDictionary, StringComparer.OrdinalIgnoreCase);
            return dictionary;
        }

        /// <summary>
        /// Offers page sizes 10, 20 and 50, with no selected value passed to ToSelectList.
        /// </summary>
        public static SelectList GetPageSizeSelectListForSearch()
        {
            var items = new SelectListItem[] {
                new SelectListItem("10", "10"),
                new SelectListItem("20", "20"),
                new SelectListItem("50", "50"), 
            };
            return items.ToSelectList();
        }

        /// <summary>
        /// The first entry has an empty value so a search form can leave gender unfiltered; the
        /// other values are the member names "Male" and "Female", which is what a form posts back.
        /// </summary>
        public static SelectList GetUserGenderSelectListForSearch()
        {
            var items = new List<SelectListItem>() {
                new SelectListItem("不限", ""),
                new SelectListItem(UserGender.Male.ToText(), UserGender.Male.ToString()),
                new SelectListItem(UserGender.Female.ToText(), UserGender.Female.ToString()), 
            };
            return items.ToSelectList();
        }

        /// <summary>
        /// Unlike the search version there is no empty entry, so one gender must be chosen;
        /// selectedValue marks the current one.
        /// </summary>
        public static SelectList GetUserGenderSelectList(object selectedValue)
        {
            var items = new List<SelectListItem>() {
                new SelectListItem(UserGender.Male.ToText(), UserGender.Male.ToString()),
                new SelectListItem(UserGender.Female.ToText(), UserGender.Female.ToString()), 
            };
            return items.ToSelectList(selectedValue);
        }

        /// <summary>
        /// Built like the gender search list: an empty-valued entry first, then Normal and Disabled
        /// by member name.
        /// </summary>
        public static SelectList GetUserStatusSelectListForSearch()
        {
            var items = new List<SelectListItem>() {
                new SelectListItem("不限", ""),
                new SelectListItem(UserStatus.Normal.ToText(), UserStatus.Normal.ToString()),
                new SelectListItem(UserStatus.Disabled.ToText(), UserStatus.Disabled.ToString()), 
            };
            return items.ToSelectList();
        }

        public static SelectList GetUserStatusSelectList(object selectedValue)
        {
            var items = new List<SelectListItem>() {
                new SelectListItem(UserStatus.Normal.ToText(), UserStatus.Normal.ToString()),
                new SelectListItem(UserStatus.Disabled.ToText(), UserStatus.Disabled.ToString()), 
            };
            return items.ToSelectList(selectedValue);
        }

        /// <summary>
        /// The members named "Id" and "Name" supply the entries; they are passed as strings, so the
        /// compiler does not check them against the model.
        /// </summary>
        public static SelectList GetSystemSelectList(object selectedValue)
        {
            return SystemService.GetAll().ToSelectList("Id", "Name", selectedValue);
        }

        /// <summary>
        /// Lists only the roles that belong to the given system.
        /// </summary>
        public static SelectList GetRoleSelectList(Guid systemId, object selectedValue)
        {
            return RoleService.GetAllBySystemId(systemId).ToSelectList("Id", "Name", selectedValue);
        }

        /// <summary>
        /// Lists only the permission groups that belong to the given system.
        /// </summary>
        public static SelectList GetPermissionGroupSelectList(Guid systemId, object selectedValue)
        {
            return PermissionGroupService.GetAllBySystemId(systemId).ToSelectList("Id", "Name", selectedValue);
        }

        /// <summary>
        /// Entries follow the same style order that GetOrderedItems uses.
        /// </summary>
        public static SelectList GetPermissionItemDisplayStyleSelectList(object selectedValue)
        {
            var items = new List<SelectListItem>() {
                new SelectListItem(PermissionItemDisplayStyle.RadioBox.ToText(), PermissionItemDisplayStyle.RadioBox.ToString()),
                new SelectListItem(PermissionItemDisplayStyle.TextBox.ToText(), PermissionItemDisplayStyle.TextBox.ToString()),
                new SelectListItem(PermissionItemDisplayStyle.DropDown.ToText(), PermissionItemDisplayStyle.DropDown.ToString()),
                new SelectListItem(PermissionItemDisplayStyle.TreeView.ToText(), PermissionItemDisplayStyle.TreeView.ToString()), 
            };
            return items.ToSelectList(selectedValue);
        }

        /// <summary>
        /// Groups items by style in the fixed order RadioBox, TextBox, DropDown, TreeView, keeping
        /// each item's original order within its group. Items with any other style are left out,
        /// and Union drops duplicates under the item type's equality. Example: [A TreeView, B
        /// RadioBox, C TextBox, D RadioBox] gives [B, D, C, A].
        /// </summary>
        public static List<PermissionItemModel> GetOrderedItems(this PermissionGroupItemsModel permissionGroupItems)
        {
            var items = permissionGroupItems.GetItemsByDisplayStyle(PermissionItemDisplayStyle.RadioBox)
                .Union(permissionGroupItems.GetItemsByDisplayStyle(PermissionItemDisplayStyle.TextBox))
                .Union(permissionGroupItems.GetItemsByDisplayStyle(PermissionItemDisplayStyle.DropDown))
                .Union(permissionGroupItems.GetItemsByDisplayStyle(PermissionItemDisplayStyle.TreeView));

            return items.ToList();
        }

        /// <summary>
        /// Filters the group's Items list while keeping its order; an empty Items list gives an
        /// empty result.
        /// </summary>
        public static List<PermissionItemModel> GetItemsByDisplayStyle(this PermissionGroupItemsModel permissionGroupItems, PermissionItemDisplayStyle displayStyle)
        {
            var result = from p in permissionGroupItems.Items
                         where p.DisplayStyle == displayStyle
                         select p;
            return result.ToList();
        }

        /// <summary>
        /// Same filter for a plain list of items, for callers that have no
        /// PermissionGroupItemsModel.
        /// </summary>
        public static List<PermissionItemModel> GetItemsByDisplayStyle(this List<PermissionItemModel> permissionItems, PermissionItemDisplayStyle displayStyle)
        {
            var result = from p in permissionItems
                         where p.DisplayStyle == displayStyle
                         select p;
            return result.ToList();
        }
    }
}
