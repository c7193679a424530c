/*
 * Builds permission data for editing screens. It turns posted form values into permission value
 * models, nests a flat server list into tree nodes, loads option data as JSON from a constant or a
 * URL, and sets selection state on drop-down options and tree nodes. The methods share no state
 * and change only the lists and nodes passed in. Checking a tree takes three passes: clear every
 * node, mark the listed ids, then push checks from checked parents down to all their descendants.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Web;
using KudySharp.Web.Mtv;
using Dalnetec.Model;
using KudySharp.Utility;

#endregion

namespace Dalnetec.Business
{
    public static class PermissionUtils
    {
        /// <summary>
        /// Walks every item of every group and keeps only items whose posted value is non-empty,
        /// keyed by item code without regard to case; if two posted items share a code, Add throws.
        /// </summary>
        public static Dictionary<string, PermissionValueModel> GetPostedPermissionValues(NameValueCollection formValues, List<PermissionGroupItemsModel> permissionGroupItems)
        {
            var permissionValues = new Dictionary<string, PermissionValueModel>(StringComparer.OrdinalIgnoreCase);

            foreach (var permissionGroupItem in permissionGroupItems)
            {
                foreach (var permissionItem in permissionGroupItem.Items)
                {
                    var postedValue = formValues.GetString(permissionItem.Code);

                    if (!string.IsNullOrEmpty(postedValue))
                    {
                        // A drop-down may post several values joined by commas, for example "a,b";
                        // only the first non-empty entry, "a", is kept; only commas keep an empty value.
                        if (permissionItem.DisplayStyle == PermissionItemDisplayStyle.DropDownList)
                        {
                            postedValue = postedValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? string.Empty;
                        }

                        var permissionValue = new PermissionValueModel
                        {
                            Code = permissionItem.Code,
                            DisplayName = permissionItem.DisplayName,
                            DisplayStyle = permissionItem.DisplayStyle,
                            Value = postedValue
                        };

                        permissionValues.Add(permissionValue.Code, permissionValue);
                    }
                }
            }

            return permissionValues;
        }

        /// <summary>
        /// Appends one node per server whose ParentId equals serverParentId, sorted by Order, and
        /// passes each node through alterNode before adding it; group servers recurse with their
        /// own id as the parent. Example: A (group, Order 2) and B (Order 1) under P, with C under
        /// A, give nodes B then A, with C inside A.
        /// </summary>
        public static void ServerModelsToPermissionTreeViewNodes(List<PermissionTreeViewNode> nodesToSave, Action<PermissionTreeViewNode> alterNode, IEnumerable<ServerModel> serversToConvert, Guid serverParentId)
        {
            var childsToConvert = from s in serversToConvert where s.ParentId == serverParentId orderby s.Order select s;

            // Deeper calls search only the servers not placed at this level; both queries are
            // lazy, so they are evaluated again each time they are enumerated.
            var leftServers = serversToConvert.Except(childsToConvert);

            foreach (var s in childsToConvert)
            {
                var node = new PermissionTreeViewNode(s.Id.ToString(), s.IsGroup, s.Name);
                alterNode(node);
                nodesToSave.Add(node);

                if (s.IsGroup)
                {
                    // The new node's child list becomes the target of the recursive call, so
                    // descendants nest under it.
                    var childs = nodesToSave[nodesToSave.Count - 1].childs;
                    ServerModelsToPermissionTreeViewNodes(childs, alterNode, leftServers, s.Id);
                }
            }
        }

        /// <summary>
        /// With no URL, the data is the constant data (an empty JSON array when that is empty too);
        /// otherwise it is fetched over HTTP and the constant data is not used.
        /// </summary>
        public static T ParsePermissionControlJsonData<T>(Mode mode, Guid systemId, PermissionItemModel permissionItem) where T : class, new()
        {
            var jsonData = permissionItem.JsonDataConst;

            var jsonDataUrl = permissionItem.JsonDataUrl.Trim().Replace("\\", "/");

            if (string.IsNullOrEmpty(jsonDataUrl))
            {
                jsonData = jsonData.IsNullOrTrimedEmpty() ? "[]" : jsonData;
            }
            else
            {
                // A URL without a scheme is treated as a site path and resolved from the
                // application root through mode.Url.Content.
                if (jsonDataUrl.IndexOf("://") == -1)
                {
                    jsonDataUrl = mode.Url.Content("~/" + jsonDataUrl.TrimStart('/'), true);
                }

                var hash = string.Empty;

                if (jsonDataUrl.IndexOf('#') > -1)
                {
                    var args = jsonDataUrl.Split('#');
                    jsonDataUrl = args[0];
                    hash = args[1];
                }

                // Example: ".../list.json?x=1&" with fragment "top" becomes
                // ".../list.json?x=1&systemId=...&permissionCode=...#top"; without a '?',
                // "?systemId=" starts the query instead.
                jsonDataUrl = jsonDataUrl.IndexOf('?') == -1
                    ? jsonDataUrl + "?systemId=" + systemId + "&permissionCode=" + permissionItem.Code
                    : jsonDataUrl.TrimEnd('&') + "&systemId=" + systemId + "&permissionCode=" + permissionItem.Code;

                if (!string.IsNullOrEmpty(hash))
                {
                    jsonDataUrl += "#" + hash;
                }

                jsonData = WebRequestHelper.HttpGet(jsonDataUrl, mode.Request.Url.AbsoluteUri, Encoding.UTF8);

            }

            return ObjectSerializer.ConvertFromJsonStringEx<T>(jsonData);
        }


        /// <summary>
        /// Clears every option, then selects those whose value equals selectedValue exactly
        /// (ordinal, case-sensitive); a null selectedValue leaves all options unselected.
        /// </summary>
        public static void InitDropDownListSelectedOptions(IEnumerable<PermissionDropDownListOption> options, string selectedValue)
        {
            foreach (var option in options)
            {
                option.selected = false;
            }

            if (selectedValue != null)
            {
                foreach (var option in options)
                {
                    option.selected = option.value == selectedValue;
                }
            }
        }

        /// <summary>
        /// With null or empty checkedIds the whole tree stays unchecked; the cascade must run after
        /// the marking, since it reads the checked flags that the marking sets.
        /// </summary>
        public static void InitTreeViewCheckedNodes(IEnumerable<PermissionTreeViewNode> nodes, string[] checkedIds)
        {
            CheckTreeViewNodes(nodes, false);

            if (checkedIds != null && checkedIds.Length > 0)
            {
                InitTreeViewCheckedNodesImpl(nodes, checkedIds);
                MakeSureTreeViewCheckAllNodes(nodes);
            }
        }

        private static void CheckTreeViewNodes(IEnumerable<PermissionTreeViewNode> nodes, bool @checked)
        {
            foreach (var node in nodes)
            {
                node.@checked = @checked;
                CheckTreeViewNodes(node.childs, @checked);
            }
        }

        private static void InitTreeViewCheckedNodesImpl(IEnumerable<PermissionTreeViewNode> nodes, string[] checkedIds)
        {
            if (checkedIds != null)
            {
                foreach (var node in nodes)
                {
                    // Matching is by exact id at any depth; this pass only ever sets a node to
                    // checked and never clears one.
                    if (checkedIds.Any(id => id == node.id))
                    {
                        node.@checked = true;
                    }

                    InitTreeViewCheckedNodesImpl(node.childs, checkedIds);
                }
            }
        }

        /// <summary>
        /// A checked parent forces all its descendants to be checked. Checks never flow upward, so
        /// a parent whose children are all checked stays unchecked unless its own id is listed.
        /// Example: ids ["g"], with g holding s1 and s2, checks all three.
        /// </summary>
        private static void MakeSureTreeViewCheckAllNodes(IEnumerable<PermissionTreeViewNode> nodes)
        {
            foreach (var node in nodes)
            {
                if (node.isParent && node.@checked)
                {
                    CheckTreeViewNodes(node.childs, true);
                }

                MakeSureTreeViewCheckAllNodes(node.childs);
            }
        }
    }
}
