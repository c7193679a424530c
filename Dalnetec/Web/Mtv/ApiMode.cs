/*
 * Answers the client's permission-control requests with JSON. Two actions load a stored permission
 * item by id, let PermissionUtils turn it into tree nodes or drop-down options for the given
 * system, and then mark the nodes or options named by the request as checked or selected. A third
 * action builds trees itself for a few fixed pairs of system and permission code. Two more return
 * fixed sample lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using KudySharp.Web.Mtv;
using Dalnetec.Business;
using Dalnetec.Model;

namespace Dalnetec.Web.Mtv
{
    [Mode]
    public class ApiMode : BaseMode
    {
        [Action]
        public void GetTreeViewPermissionJsonData(Guid systemId, Guid permissionItemId, string[] checkedIds)
        {
            var itemModel = PermissionItemService.GetById(permissionItemId);
            var nodes = PermissionUtils.ParsePermissionControlJsonData<List<PermissionTreeViewNode>>(this
                , systemId, itemModel);
            // checkedIds names the nodes to mark as checked, so the nodes must be parsed first for
            // there to be anything to mark.
            PermissionUtils.InitTreeViewCheckedNodes(nodes, checkedIds);//初始化节点选中状态

            this.JsonResult(nodes);
        }

        [Action]
        public void GetDropDownListPermissionJsonData(Guid systemId, Guid permissionItemId, string selectedValue)
        {
            var itemModel = PermissionItemService.GetById(permissionItemId);
            var options = PermissionUtils.ParsePermissionControlJsonData<List<PermissionDropDownListOption>>(this
                , systemId, itemModel);
            // Marks the option whose value the request names as selected, after the options have
            // been built from the permission item.
            PermissionUtils.InitDropDownListSelectedOptions(options, selectedValue);

            this.JsonResult(options);
        }

        [Action]
        public void GetPermissionControlJsonData(Guid systemId, string permissionCode)
        {
            // Null becomes empty and the code is lowercased, so the comparisons below ignore case.
            // An empty or unknown code leaves result null.
            permissionCode = (permissionCode ?? string.Empty).ToLower();

            object result = null;
            if (systemId == ServiceContext.Dalnetec_SystemId)
            {
                if (permissionCode == "manage_role_scope"
                  || permissionCode == "manage_permission_scope")
                {
                    //构造"全部系统"节点
                    var nodes = new List<PermissionTreeViewNode>();
                    // The root's id is Guid.Empty. BaseMode.IsTreeViewPermissionInvalid reads that
                    // same value among granted ids as every system.
                    nodes.Add(new PermissionTreeViewNode(Guid.Empty.ToString(), true, "全部系统"));
                    var systemModels = SystemService.GetAll().ToList();
                    foreach (var systemModel in systemModels)
                    {
                        // Each system becomes an unchecked child of the single root. With three
                        // systems, the tree is one root holding three children.
                        nodes[0].childs.Add(new PermissionTreeViewNode(systemModel.Id.ToString(), false, systemModel.Name));
                    }
                    result = nodes;
                }
            }
            else if (systemId == ServiceContext.RDM_SystemId)
            {
                if (permissionCode == "remote_login_server_scope")
                {
                    var nodes = new List<PermissionTreeViewNode>();
                    var serverModels = ServerService.GetAllGroupsAndServersByParentId(Guid.Empty).ToList();
                    // Group nodes get separate open and closed icons, and leaf server nodes get
                    // one icon. The paths come from the current theme.
                    Action<PermissionTreeViewNode> iconAction = node => 
                    {
                        if (node.isParent)
                        {
                            node.iconOpen = this.Url.ThemeFile("images/tree/server_group_open.png");
                            node.iconClose = this.Url.ThemeFile("images/tree/server_group_close.png");
                        }
                        else
                        {
                            node.icon = this.Url.ThemeFile("images/tree/server.png");
                        }
                    };
                    // Starts at the top level, parent id Guid.Empty, which is the same parent the
                    // groups were loaded from above.
                    PermissionUtils.ServerModelsToPermissionTreeViewNodes(nodes, iconAction, serverModels, Guid.Empty);
                    result = nodes;
                }
            }

            if (result != null)
            {
                this.JsonResult(result);
            }
            else
            {
                // Any other pair of system and code sends the literal text [] instead of null.
                this.JsonResult("[]");
            }
        }

        [Action]
        public void GetDropDownListJsonDataTesting(Guid systemId, string permissionCode)
        {
            var options = new List<PermissionDropDownListOption>();
            // Returns the same three options, with values 0 to 2, on every call.
            options.Add(new PermissionDropDownListOption("选项一", "0"));
            options.Add(new PermissionDropDownListOption("选项二", "1"));
            options.Add(new PermissionDropDownListOption("选项三", "2"));
            this.JsonResult(options);
        }

        [Action]
        public void GetTreeViewJsonDataTesting(Guid systemId, string permissionCode)
        {
            var nodes = new List<PermissionTreeViewNode>();
            // A fixed sample tree: an empty parent, a parent holding a nested parent (with one
            // leaf) and a leaf, and a parent with one leaf.
            nodes.Add(new PermissionTreeViewNode("10000", true, "父--空"));
            nodes.Add(new PermissionTreeViewNode("1", true, "父1"));
            nodes[1].childs.Add(new PermissionTreeViewNode("2", true, "父2"));
            nodes[1].childs.Add(new PermissionTreeViewNode("3", false, "孙1"));
            nodes[1].childs[0].childs.Add(new PermissionTreeViewNode("4", false, "孙2"));
            nodes.Add(new PermissionTreeViewNode("5", true, "父3"));
            nodes[2].childs.Add(new PermissionTreeViewNode("6", false, "孙3"));
            this.JsonResult(nodes);
        }
    }
}
