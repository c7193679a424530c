/*
 * Handles the server tree: a list page, JSON actions to add, rename, delete and reorder servers or
 * groups, an ordering view, and a feed of tree nodes for one parent at a time. Every action checks
 * its own checkbox permission before calling ServerService. The add, edit, delete and reorder
 * actions validate input and write an operation log entry only after the service returns true.
 * Those four report through JsonCallbackResult, with status 1 for success and 0 for any rejection
 * or failure.
 */
using System;
using System.Collections.Generic;

using KudySharp.Web.Mtv;
using KudySharp.Utility;

using Dalnetec.Model;
using Dalnetec.Business;
using Dalnetec.Web.Mtv.Filters;


namespace Dalnetec.Web.Mtv
{
    [Mode]
    public class ServerMode : BaseMode
    {
        [Action]
        [LoginRequired]
        public void List()
        {
            // The permission flag itself is the view model, so the page can still render when the
            // check fails.
            bool noPermission = this.IsCheckBoxPermissionInvalid("view_server");

            if (noPermission)
            {
                this.SetTip("没有权限！");
            }

            this.ViewResult(noPermission);
        }

        [Action]
        [LoginRequired(true)]
        public object Add(Guid parentId, string name, bool isGroup)
        {
            if (this.IsCheckBoxPermissionInvalid("add_server")) return this.JsonCallbackResult(0, "没有权限！");

            // A parentId of Guid.Empty skips the lookup and adds a top-level node. For any other
            // parentId, a returned model whose Id is Guid.Empty counts as a missing parent.
            if (parentId != Guid.Empty && ServerService.GetById(parentId).Id == Guid.Empty) return this.JsonCallbackResult(0, "父节点不存在！");

            if (name.IsNullOrTrimedEmpty()) return this.JsonCallbackResult(0, "请输入服务器（组）名称！");

            // The log entry is written only when Add returns true, so a failed insert leaves
            // nothing in the operation log.
            if (ServerService.Add(parentId, name, isGroup))
            {
                ServiceContext.Current.AddOperationLog("新增服务器", new { parentId = parentId, name = name, isGroup = isGroup });

                return this.JsonCallbackResult(1, "新增成功！");
            }
            else
            {
                return this.JsonCallbackResult(0, "新增失败！");
            }
        }

        [Action]
        [LoginRequired(true)]
        public object Edit(Guid id, string name)
        {
            // The lookup result is used only after the permission check passes. A model whose Id
            // is Guid.Empty means no server has this id.
            ServerModel data = ServerService.GetById(id);

            if (this.IsCheckBoxPermissionInvalid("edit_server")) return this.JsonCallbackResult(0, "没有权限！");

            if (data.Id == Guid.Empty) return this.JsonCallbackResult(0, "服务器不存在！");

            if (name.IsNullOrTrimedEmpty()) return this.JsonCallbackResult(0, "请输入服务器名称！");

            if (ServerService.EditById(id, name))
            {
                ServiceContext.Current.AddOperationLog("编辑服务器", new { id = id, name = name });

                return this.JsonCallbackResult(1, "编辑成功！");
            }
            else
            {
                return this.JsonCallbackResult(0, "编辑失败！");
            }
        }

        [Action]
        [LoginRequired(true)]
        public object Delete(Guid[] ids)
        {
            // A null array is mapped to an empty one so the length check below rejects both cases
            // with one message. Once past that check, the original ids is known to be non-null.
            Guid[] idsOrEmpty = (ids != null ? ids : new Guid[0]);

            if (this.IsCheckBoxPermissionInvalid("delete_server")) return this.JsonCallbackResult(0, "没有权限！");

            if (idsOrEmpty.Length == 0) return this.JsonCallbackResult(0, "没有选择数据！");

            if (ServerService.DeleteByIds(ids))
            {
                ServiceContext.Current.AddOperationLog("删除服务器", new { ids = ids });

                return this.JsonCallbackResult(1, "删除成功！");
            }
            else
            {
                return this.JsonCallbackResult(0, "删除失败！");
            }
        }

        [Action]
        [LoginRequired]
        public object ViewOrder(Guid parentId)
        {
            // Unlike the JSON actions, a denied request here gets a plain text result.
            if (this.IsCheckBoxPermissionInvalid("view_server")) return this.TextResult("没有权限！");

            return this.ViewResult(ServerService.GetDirectGroupsAndServersByParentId(parentId));
        }

        [Action]
        [LoginRequired(true)]
        public object SaveOrder(Guid[] ids)
        {
            Guid[] idsOrEmpty = (ids != null ? ids : new Guid[0]);

            if (this.IsCheckBoxPermissionInvalid("order_server")) return this.JsonCallbackResult(0, "没有权限！");

            if (idsOrEmpty.Length == 0) return this.JsonCallbackResult(0, "没有服务器！");

            // The posted array is passed on as is, in the order the client sent it.
            if (ServerService.SetOrderByIds(ids))
            {
                ServiceContext.Current.AddOperationLog("编辑服务器排序", new { ids = ids });

                return this.JsonCallbackResult(1, "排序成功！");
            }
            else
            {
                return this.JsonCallbackResult(0, "排序失败！");
            }
        }

        /// <summary>
        /// This action has no LoginRequired attribute. Login and view_server are checked inline
        /// instead, and a caller failing either gets an empty JSON array rather than an error.
        /// </summary>
        [Action]
        public void GetDirectGroupsAndServersByParentId(Guid parentId)
        {
            List<PermissionTreeViewNode> data = new List<PermissionTreeViewNode>();

            if (ServiceContext.Current.IsUserLogined && this.IsCheckBoxPermissionInvalid("view_server") == false)
            {
                List<ServerModel> serverData = ServerService.GetDirectGroupsAndServersByParentId(parentId);

                foreach (ServerModel serverModel in serverData)
                {
                    // The node's parent flag comes from IsGroup. For example, a group node gets
                    // iconOpen and iconClose, while a plain server node gets only icon.
                    PermissionTreeViewNode treeNodeModel = new PermissionTreeViewNode(serverModel.Id.ToString(), serverModel.IsGroup, serverModel.Name);

                    if (treeNodeModel.isParent)
                    {
                        treeNodeModel.iconOpen = this.Url.ThemeFile("images/tree/server_group_open.png");

                        treeNodeModel.iconClose = this.Url.ThemeFile("images/tree/server_group_close.png");
                    }
                    else
                    {
                        treeNodeModel.icon = this.Url.ThemeFile("images/tree/server.png");
                    }

                    data.Add(treeNodeModel);
                }
            }

            this.JsonResult(data);
        }
    }
}
