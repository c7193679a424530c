/*
 * Manages the roles of a system: listing, adding, editing, deleting, ordering and assigning
 * permissions. Each write first checks two gates: a checkbox permission code for the operation,
 * then the manage_role_scope tree permission for the role's system. Only after both pass does it
 * validate the input and call RoleService. Successful writes are recorded with AddOperationLog.
 * Page actions report through SetTip and a view, while Delete and SaveOrder answer with JSON
 * callbacks carrying 1 for success and 0 for failure.
 */
using System;
using System.Collections.Generic;
using Dalnetec.Business;
using Dalnetec.Model;
using Dalnetec.SingleSignOn;
using Dalnetec.Web.Mtv.Filters;
using KudySharp.Web.Mtv;
using KudySharp.Utility;
using System.Linq;
using KudySharp.Web.Mtv.Html;

namespace Dalnetec.Web.Mtv
{
    [Mode]
    public class RoleMode : BaseMode
    {
        [Action]
        [LoginRequired]
        public void List(Guid systemId)
        {
            IList<RoleModel> models;

            // When either check fails, an empty list is rendered with a tip, so the page still
            // loads but shows none of the system's roles.
            if (IsCheckBoxPermissionInvalid("view_role") || IsTreeViewPermissionInvalid("manage_role_scope", systemId))
            {
                SetTip("没有权限！");
                models = new List<RoleModel>();
            }
            else
            {
                models = RoleService.GetAllBySystemId(systemId);
            }

            ViewResult(models);
        }

        [Action]
        [LoginRequired]
        public void Add(Guid systemId, string name, string description)
        {
            if (IsPost)
            {
                // Permission is checked before the system and name are validated, so the scope
                // check receives systemId even when it is Guid.Empty.
                if (IsCheckBoxPermissionInvalid("add_role") || IsTreeViewPermissionInvalid("manage_role_scope", systemId))
                {
                    SetTip("没有权限！");
                }
                else if (systemId == Guid.Empty)
                {
                    SetTip("请选择系统！");
                }
                else if (name.IsNullOrTrimedEmpty())
                {
                    SetTip("请输入角色名称！");
                }
                else
                {
                    if (RoleService.Add(systemId, name, description))
                    {
                        ServiceContext.Current.AddOperationLog("新增角色", new { systemId, name, description });

                        SetTip("新增成功！", true);
                        // After a successful add, the refresh points back to the List action for
                        // the same systemId.
                        SetRefresh(1, Url.Action("List", "Role", new { systemId }));
                    }
                    else
                    {
                        SetTip("新增失败！");
                    }
                }
            }

            ViewResult();
        }

        [Action]
        [LoginRequired]
        public void Edit(Guid id, string name, string description)
        {
            // The role is loaded for GET and POST alike. The scope check below uses the SystemId
            // stored on the role, not a posted value.
            var model = RoleService.GetById(id);
            // An Id of Guid.Empty marks a role that was not found.
            if (model.Id == Guid.Empty)
            {
                Url.RedirectToAction("List", "Role");
            }

            if (IsPost)
            {
                if (IsCheckBoxPermissionInvalid("edit_role") || IsTreeViewPermissionInvalid("manage_role_scope", model.SystemId))
                {
                    SetTip("没有权限！");
                }
                else if (name.IsNullOrTrimedEmpty())
                {
                    SetTip("请输入角色名称！");
                }
                else
                {
                    if (RoleService.EditById(id, name, description))
                    {
                        ServiceContext.Current.AddOperationLog("编辑角色", new { id, name, description });

                        SetTip("编辑成功！", true);
                        // The refresh target uses the role's own SystemId, since Edit receives no
                        // systemId parameter.
                        SetRefresh(1, Url.Action("List", "Role", new { systemId = model.SystemId }));
                    }
                    else
                        SetTip("编辑失败！");
                }
            }

            ViewResult(model);
        }

        [Action]
        [LoginRequired]
        public void EditPermission(Guid systemId, Guid roleId)
        {
            // All three are loaded on every request, because the permission groups are needed both
            // to read the posted form and to render the view.
            var systemModel = SystemService.GetById(systemId);
            var roleModel = RoleService.GetById(roleId);
            var permissionGroupItemsModels = MiscService.GetPermissionGroupItemsBySystemId(systemId);

            if (IsPost)
            {
                if (IsCheckBoxPermissionInvalid("edit_role_permission") || IsTreeViewPermissionInvalid("manage_role_scope", systemId))
                {
                    SetTip("没有权限！");
                }
                else if (systemModel.Id == Guid.Empty)
                {
                    SetTip("请选择系统！");
                }
                else if (roleModel.Id == Guid.Empty)
                {
                    SetTip("请选择角色！");
                }
                else
                {
                    // Request.Form is read against permissionGroupItemsModels, and the resulting
                    // values are stored as the role's permission JSON.
                    var permissorValueModels = PermissionUtils.GetPostedPermissionValues(Request.Form, permissionGroupItemsModels);

                    if (RoleService.SetPermissionJsonDataById(roleModel.Id, permissorValueModels))
                    {
                        ServiceContext.Current.AddOperationLog("编辑角色权限", new { systemId, roleId, permissorValueModels });

                        SetTip("编辑成功！", true);
                    }
                    else
                    {
                        SetTip("编辑失败！");
                    }
                }
            }
            else
            {
                // On GET, each stored permission's Value is put into ViewData.State under its Code
                // to pre-fill the form fields.
                var permissorValueModels = roleModel.ToPermissionDictionary();

                foreach (var item in permissorValueModels.Values)
                {
                    ViewData.State[item.Code] = item.Value;
                }
            }

            // The select lists and flags below are built after both GET and POST, so the view
            // always has them.
            var roleModels = RoleService.GetAllBySystemId(systemId).ToList();

            ViewData["systemId"] = HtmlUtils.GetSystemSelectList(systemId);
            ViewData["roleId"] = roleModels.ToSelectList("Id", "Name", roleId);
            // This is true only when a system is chosen and it has zero roles. With systemId equal
            // to Guid.Empty it stays false. NoSystemPermissions below follows the same rule.
            ViewData["NoSystemRoles"] = (systemId != Guid.Empty && RoleService.GetAllBySystemId(systemId).Count == 0);
            ViewData["PermissionGroupItems"] = permissionGroupItemsModels;
            ViewData["NoSystemPermissions"] = (systemId != Guid.Empty && permissionGroupItemsModels.Count == 0);

            ViewResult(roleModel);
        }

        [Action]
        [LoginRequired(true)]
        public object Delete(Guid[] ids)
        {
            // A null ids is replaced by an empty array, so GetSystemIdsByIds and the Length check
            // never receive null.
            ids = ids ?? new Guid[0];

            // The scope check takes the system ids of every selected role as an array. It runs
            // before the empty check, so an empty selection still passes through the permission
            // checks first.
            if (IsCheckBoxPermissionInvalid("delete_role") || IsTreeViewPermissionInvalid("manage_role_scope", RoleService.GetSystemIdsByIds(ids).ToArray()))
            {
                return JsonCallbackResult(0, "没有权限！");
            }
            else if (ids.Length == 0)
            {
                return JsonCallbackResult(0, "没有选择数据！");
            }
            else if (RoleService.DeleteByIds(ids))
            {
                ServiceContext.Current.AddOperationLog("删除角色", new { ids });

                return JsonCallbackResult(1, "删除成功！");
            }
            else
            {
                return JsonCallbackResult(0, "删除失败！");
            }
        }

        [Action]
        [LoginRequired]
        public object ViewOrder(Guid systemId)
        {
            // Renders all roles of the given system as the model of the ordering view.
            return ViewResult(RoleService.GetAllBySystemId(systemId));
        }

        [Action]
        [LoginRequired(true)]
        public object SaveOrder(Guid[] ids)
        {
            // As in Delete, null becomes an empty array before the permission and length checks.
            ids = ids ?? new Guid[0];

            if (IsCheckBoxPermissionInvalid("order_role") || IsTreeViewPermissionInvalid("manage_role_scope", RoleService.GetSystemIdsByIds(ids).ToArray()))
            {
                return JsonCallbackResult(0, "没有权限！");
            }
            else if (ids.Length == 0)
            {
                return JsonCallbackResult(0, "没有数据！");
            }
            else if (RoleService.SetOrderByIds(ids))
            {
                ServiceContext.Current.AddOperationLog("编辑角色排序", new { ids });

                return JsonCallbackResult(1, "排序成功！");
            }
            else
            {
                return JsonCallbackResult(0, "排序失败！");
            }
        }
    }
}
