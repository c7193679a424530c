/*
 * Helpers that link permission definitions to posted forms and to drop-down and tree controls.
 * GetPostedPermissionValues turns posted fields, keyed by item Code, into a dictionary of values.
 * ParsePermissionControlJsonData loads a control's option data as JSON, either from a constant or
 * by HTTP GET. The Init methods then mark the selected options or checked nodes from stored
 * values. ServerModelsToPermissionTreeViewNodes turns a flat server list into nested tree nodes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using KudySharp.Utility;
using KudySharp.Web.Mtv;
using DALNETEC.Core.Models;

namespace DALNETEC.Business
{
    public static class PermissionUtils
    {
        /// <summary>
        /// The result is keyed by permission code with case-insensitive comparison, and it walks
        /// every item of every group.
        /// </summary>
        public static Dictionary<string, PermissionValueModel> GetPostedPermissionValues(NameValueCollection formValues, List<PermissionGroupItemsModel> permissionGroupItems)
        {
            var permissionValues = new Dictionary<string, PermissionValueModel>(StringComparer.OrdinalIgnoreCase);
            foreach (var permissionGroupItem in permissionGroupItems)
            {
                foreach (var item in permissionGroupItem.Items)
                {
                    string value = formValues.GetString(item.Code);
                    // Items whose posted value is null or empty are left out of the result.
                    if (!string.IsNullOrEmpty(value))
                    {
                        if (item.DisplayStyle == PermissionItemDisplayStyle.DropDownList)
                        {
                            // A drop-down may post repeated values joined by commas, as "2,2";
                            // only the first non-empty part is kept. A value of only commas yields
                            // no parts and is kept as an empty value.
                            value = value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? string.Empty;
                        }
                        var permissionValue = new PermissionValueModel
                        {
                            Code = item.Code,
                            DisplayName = item.DisplayName,
                            DisplayStyle = item.DisplayStyle,
                            Value = value
                        };
                        // Dictionary.Add throws if two posted items share a Code that differs only
                        // in case, or is equal.
                        permissionValues.Add(permissionValue.Code, permissionValue);
                    }
                }
            }
            return permissionValues;
        }
        
        /// <summary>
        /// Adds a node for each server whose ParentId equals serverParentId, sorted by Order.
        /// alterNode runs on each node before it is added. For a group, it recurses with the
        /// group's Id to fill that node's childs. Example: group G and server S under root R, and
        /// server T under G, give top nodes G and S, with T as the child of G.
        /// </summary>
        public static void ServerModelsToPermissionTreeViewNodes(List<PermissionTreeViewNode> nodesToSave, Action<PermissionTreeViewNode> alterNode, IEnumerable<ServerModel> serversToConvert, Guid serverParentId)
        {
            var servers = serversToConvert.Where(s => s.ParentId == serverParentId).OrderBy(s => s.Order);
            foreach (var server in servers)
            {
                var node = new PermissionTreeViewNode(server.Id.ToString(), server.IsGroup, server.Name);
                alterNode(node);
                nodesToSave.Add(node);
                if (server.IsGroup)
                {
                    // The node just added is the last entry, so this is that node's own child
                    // list.
                    List<PermissionTreeViewNode> childNodesToSave = nodesToSave[nodesToSave.Count - 1].childs;
                    // Except drops this level's servers from the candidates passed down, so deeper
                    // calls search a smaller set.
                    IEnumerable<ServerModel> leftServers = serversToConvert.Except(servers);
                    ServerModelsToPermissionTreeViewNodes(childNodesToSave, alterNode, leftServers, server.Id);
                }
            }
        }
        
        /// <summary>
        /// Parses T from the item's JsonDataConst, unless the trimmed JsonDataUrl is non-empty; in
        /// that case the URL's response text is parsed instead.
        /// </summary>
        public static T ParsePermissionControlJsonData<T>(Mode mode, Guid systemId, PermissionItemModel permissionItem) where T : class, new()
        {
            string jsonData = permissionItem.JsonDataConst;
            // Backslashes become slashes, so "data\opts.json" is handled like "data/opts.json".
            string jsonDataUrl = permissionItem.JsonDataUrl.Trim().Replace('\\', '/');
            if (!string.IsNullOrEmpty(jsonDataUrl))
            {
                // A URL with no "://" is taken as site-relative and is resolved under the
                // application root "~/" through mode.Url.Content.
                if (jsonDataUrl.IndexOf("://") == -1)
                {
                    jsonDataUrl = mode.Url.Content("~/" + jsonDataUrl.TrimStart('/'), true);
                }
                string fragment = string.Empty;
                // The fragment is split off so the query parameters are added before it. Only the
                // text between the first and second '#' is kept and restored.
                if (jsonDataUrl.IndexOf('#') > -1)
                {
                    string[] jsonDataUrlParts = jsonDataUrl.Split('#');
                    jsonDataUrl = jsonDataUrlParts[0];
                    fragment = jsonDataUrlParts[1];
                }
                if (jsonDataUrl.IndexOf('?') == -1)
                {
                    // Example: "opts.ashx" becomes
                    // "opts.ashx?systemId=<id>&permissionCode=<code>".
                    jsonDataUrl += "?systemId=" + systemId + "&permissionCode=" + permissionItem.Code;
                }
                else
                {
                    // Trailing '&' characters are trimmed first, so "a.ashx?x=1&" gets
                    // "&systemId=..." with no doubled '&'.
                    jsonDataUrl = jsonDataUrl.TrimEnd('&') + "&systemId=" + systemId + "&permissionCode=" + permissionItem.Code;
                }
                if (!string.IsNullOrEmpty(fragment))
                {
                    jsonDataUrl += "#" + fragment;
                }
                // The response body, read as UTF-8, replaces the constant data. The current
                // request's absolute URL is passed to the helper along with it.
                jsonData = WebRequestHelper.HttpGet(jsonDataUrl, mode.Request.Url.AbsoluteUri, System.Text.Encoding.UTF8);
            }
            return ObjectSerializer.ConvertFromJsonStringEx<T>(jsonData);
        }
        
        /// <summary>
        /// Clears every option, then selects each option whose value equals selectedValue exactly,
        /// with case-sensitive comparison. A null value leaves all options unselected, and
        /// duplicate matching values are all selected.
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
        /// Unchecks the whole tree, checks every node at any depth whose id is in checkedIds, and
        /// then checks all descendants of each checked parent. Example: with parent P and children
        /// A and B, {P} checks P, A and B, while {A} checks only A and leaves P unchecked.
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
                    if (checkedIds.Any(id => id == node.id))
                    {
                        node.@checked = true;
                    }
                    InitTreeViewCheckedNodesImpl(node.childs, checkedIds);
                }
            }
        }

        private static void MakeSureTreeViewCheckAllNodes(IEnumerable<PermissionTreeViewNode> nodes)
        {
            foreach (var node in nodes)
            {
                // The check runs before recursing, so children checked here are visited next and
                // pass the check on to their own descendants.
                if (node.isParent && node.@checked)
                {
                    CheckTreeViewNodes(node.childs, true);
                }
                MakeSureTreeViewCheckAllNodes(node.childs);
            }
        }
    }
}
