/*
 * Manages the permission groups and items of one system through list, add, edit, delete and
 * reorder actions. Each guarded action first checks a checkbox permission for the operation, then
 * the "manage_permission_scope" tree permission against the system ids involved, using the checks
 * in BaseMode. Page actions put a tip and an optional redirect script into ViewData and render a
 * view. The actions that return a value answer with JsonCallbackResult, code 1 for success and 0
 * for failure. Only successful changes are written to the operation log.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using KudySharp.Utility;
using KudySharp.Web.Mtv;
using Dalnetec.Business;
using Dalnetec.Model;
using Dalnetec.SingleSignOn;
using Dalnetec.Web.Mtv.Filters;

namespace Dalnetec.Web.Mtv
{
    /// <summary>
    /// Missing records are found by comparing a lookup's Id with Guid.Empty, never by null checks.
    /// </summary>
    [ModeAttribute]
    public class PermissionMode : BaseMode
    {
        /// <summary>
        /// Renders the system's groups, each with its items, for the list page.
        /// </summary>
        [Action]
        [LoginRequired]
        public void List(Guid systemId)
        {
            // When refused, the view still renders, just with an empty list and an error tip.
            List<PermissionGroupItemsModel> result;
            // The || short-circuits, so the scope check runs only when view_permission is granted.
            // An empty systemId passes the scope check, because BaseMode treats an empty first id
            // as nothing to scope, and view_permission alone then decides.
            if (IsCheckBoxPermissionInvalid("view_permission")
                || IsTreeViewPermissionInvalid("manage_permission_scope", systemId))
            {
                this.SetTip("没有权限！");
                result = new List<PermissionGroupItemsModel>();
            }
            else
            {
                result = MiscService.GetPermissionGroupItemsBySystemId(systemId);
            }

            this.ViewResult(result);
        }

        /// <summary>
        /// A GET only shows the form. A POST runs the checks in order, and the first failing one
        /// sets the tip.
        /// </summary>
        [Action]
        [LoginRequired]
        public void AddGroup(Guid systemId, string name)
        {
            if (this.IsPost)
            {
                // Access is checked before the input, so a refused user never learns which fields
                // were wrong.
                if (IsCheckBoxPermissionInvalid("add_permissiongroup") 
                    || IsTreeViewPermissionInvalid("manage_permission_scope", systemId))//检查权限
                    this.SetTip("没有权限！");
                else if (systemId == Guid.Empty)
                    this.SetTip("请选择系统！");
                else if (name.IsNullOrEmpty())
                    this.SetTip("请输入分组名称！");
                else
                {
                    // A false result from Add gives the failure tip and writes no log entry.
                    if (PermissionGroupService.Add(systemId, name))
                    {
                        // The log records the posted values as an anonymous object.
                        ServiceContext.Current.AddOperationLog("新增权限组", new { systemId, name });
                        this.SetTip("新增成功！", true);
                        // After success the page goes back to the list after one second.
                        this.SetRefresh(1, this.Url.Action("List", "Permission", new { systemId = systemId }));
                    }
                    else
                    {
                        this.SetTip("新增失败！");
                    }
                }
            }

            this.ViewResult();
        }

        /// <summary>
        /// The system must exist, and an item code must be unique within its system.
        /// </summary>
        [LoginRequired]
        [Action]
        public void AddItem(Guid systemId, Guid permissionGroupId, string code, string displayName
            , PermissionItemDisplayStyle displayStyle, string jsonDataUrl, string jsonDataConst)
        {
            var systemModel = SystemService.GetById(systemId);
            // A lookup that finds nothing returns a model with an empty Id, not null; every
            // existence check here relies on that.
            if (systemModel.Id == Guid.Empty)
            {
                this.Url.RedirectToAction("List", "Permission");
            }

            if (this.IsPost)
            {
                // Checks run in order: permission, group exists, code present, code format, code
                // unused in the system, display name, then a data source. The pattern accepts
                // "a_1" and rejects "1a". A code of 51 characters fails, because one leading
                // letter plus at most 49 more allows 50. Drop-down and tree styles need a
                // non-blank jsonDataUrl or jsonDataConst. Other styles need neither.
                if (IsCheckBoxPermissionInvalid("add_permissionitem")
                    || IsTreeViewPermissionInvalid("manage_permission_scope", systemId))//检查权限
                    this.SetTip("没有权限！");
                else if (PermissionGroupService.GetById(permissionGroupId).Id == Guid.Empty)
                    this.SetTip("请选择所属分组！");
                else if (code.IsNullOrTrimedEmpty())
                    this.SetTip("请输入权限项代码！");
                else if (!Regex.IsMatch(code, @"^[A-Za-z][A-Za-z0-9_]{0,49}$"))
                    this.SetTip("权限项代码只能以字母开头，由1-50个字母、数字或下划线组成！");
                else if (PermissionItemService.GetBySystemIdAndCode(systemModel.Id, code).Id != Guid.Empty)
                    this.SetTip("权限项代码已存在，请重新输入！");
                else if (displayName.IsNullOrTrimedEmpty())
                    this.SetTip("请输入权限项显示名称！");
                else if ((displayStyle == PermissionItemDisplayStyle.DropDownList
                    || displayStyle == PermissionItemDisplayStyle.TreeView)
                    && (jsonDataUrl.IsNullOrTrimedEmpty() && jsonDataConst.IsNullOrTrimedEmpty()))
                    this.SetTip("请输入数据地址！");
                else
                {
                    // The item is added under the posted group, with the values as posted.
                    if (PermissionItemService.Add(permissionGroupId, code, displayName, displayStyle
                        , jsonDataUrl, jsonDataConst))
                    {
                        ServiceContext.Current.AddOperationLog("新增权限项"
                            , new { systemId, permissionGroupId, code, displayName, displayStyle, jsonDataUrl, jsonDataConst });
                        this.SetTip("新增成功！", true);
                        // The "#h-" anchor scrolls the list to the group just changed.
                        this.SetRefresh(1, this.Url.Action("List", "Permission", new { systemId = systemModel.Id })
                            + "#h-" + permissionGroupId);
                    }
                    else
                    {
                        this.SetTip("新增失败！");
                    }
                }
            }

            // These run on GET and on a failed POST alike, so the form shows again with the group
            // selected.
            this.ViewData["SystemName"] = systemModel.Name;
            // The group select list is built from the requested systemId, with the posted group
            // preselected.
            this.ViewData["permissionGroupId"] = HtmlUtils.GetPermissionGroupSelectList(systemId, permissionGroupId);
            this.ViewResult();
        }

        /// <summary>
        /// Each rule returns at once, so only the first failure is reported.
        /// </summary>
        [LoginRequired(true)]
        [Action]
        public object EditGroup(Guid id, string name)
        {
            var permissionGroupModel = PermissionGroupService.GetById(id);
            // The scope check runs before the missing-group check, so a missing group is scoped by
            // an empty system id, which passes the scope check.
            if (IsCheckBoxPermissionInvalid("edit_permissiongroup")
                  || IsTreeViewPermissionInvalid("manage_permission_scope", permissionGroupModel.SystemId))//检查权限
                return this.JsonCallbackResult(0, "没有权限！");
            else if (permissionGroupModel.Id == Guid.Empty)
                return this.JsonCallbackResult(0, "权限组不存在！");
            else if (name.IsNullOrTrimedEmpty())
                return this.JsonCallbackResult(0, "请输入权限组名称！");
            else if (PermissionGroupService.EditById(id, name))
            {
                // Logged only after EditById reports success.
                ServiceContext.Current.AddOperationLog("编辑权限组", new { id, name });
                return this.JsonCallbackResult(1, "编辑成功！");
            }
            else
            {
                return this.JsonCallbackResult(0, "编辑失败！");
            }
        }

        /// <summary>
        /// A GET shows the item's current values. A POST validates the new values and saves them.
        /// </summary>
        [LoginRequired]
        [Action]
        public void EditItem(Guid id, Guid permissionGroupId, string code, string displayName
            , PermissionItemDisplayStyle displayStyle, string jsonDataUrl, string jsonDataConst)
        {
            var permissionItemModel = PermissionItemService.GetById(id);
            // The scope comes from the item's current group, not the posted one; the posted group
            // must then be in the same system.
            var permissionGroupModel = PermissionGroupService.GetById(permissionItemModel.PermissionGroupId);
            var systemModel = SystemService.GetById(permissionGroupModel.SystemId);

            // For a missing item, the group and system lookups above also receive empty ids, so
            // they run before this check without a record to find.
            if (permissionItemModel.Id == Guid.Empty)
            {
                this.Url.RedirectToAction("List", "Permission");
            }

            if (this.IsPost)
            {
                // pg is the group the item is being moved to or kept in.
                var pg = PermissionGroupService.GetById(permissionGroupId);

                // The code's uniqueness lookup runs only when the code really changes, compared
                // trimmed and case-insensitively. Renaming "Abc" to "abc" skips the lookup.
                // Renaming it to "Xyz" runs the lookup.
                if (IsCheckBoxPermissionInvalid("edit_permissionitem")
                  || IsTreeViewPermissionInvalid("manage_permission_scope", permissionGroupModel.SystemId))//检查权限
                    this.SetTip("没有权限！");
                else if (pg.Id == Guid.Empty)
                    this.SetTip("请选择所属分组！");
                else if (pg.SystemId != permissionGroupModel.SystemId)
                    this.SetTip("请选择同一个系统的权限分组！");
                else if (code.IsNullOrTrimedEmpty())
                    this.SetTip("请输入权限项代码！");
                else if (!Regex.IsMatch(code, @"^[A-Za-z][A-Za-z0-9_]{0,49}$"))
                    this.SetTip("权限项代码只能以字母开头，由1-50个字母、数字或下划线组成！");
                else if (permissionItemModel.Code.ToLower() != code.Trim().ToLower()
                    && PermissionItemService.GetBySystemIdAndCode(systemModel.Id, code).Id != Guid.Empty)
                    this.SetTip("权限项代码已存在，请重新输入！");
                else if (displayName.IsNullOrTrimedEmpty())
                    this.SetTip("请输入权限项显示名称！");
                else if ((displayStyle == PermissionItemDisplayStyle.DropDownList
                    || displayStyle == PermissionItemDisplayStyle.TreeView)
                    && (jsonDataUrl.IsNullOrTrimedEmpty() && jsonDataConst.IsNullOrTrimedEmpty()))
                    this.SetTip("请输入数据地址！");
                else
                {
                    // The posted code, group and data settings replace the stored ones.
                    if (PermissionItemService.EditById(id, permissionGroupId, code, displayName, displayStyle
                        , jsonDataUrl, jsonDataConst))
                    {
                        ServiceContext.Current.AddOperationLog("编辑权限项", new{ id, permissionGroupId
                            , code, displayName, displayStyle, jsonDataUrl, jsonDataConst});
                        this.SetTip("编辑成功！", true);
                        // The anchor points at the posted group, which is where the item now sits.
                        this.SetRefresh(1, this.Url.Action("List", "Permission", new { systemId = systemModel.Id })
                            + "#h-" + permissionGroupId);
                    }
                    else
                        this.SetTip("编辑失败！");
                }
            }

            this.ViewData["SystemName"] = systemModel.Name;
            // The select list preselects the item's stored group, not the posted one.
            this.ViewData["permissionGroupId"] = HtmlUtils.GetPermissionGroupSelectList(systemModel.Id, permissionGroupModel.Id);
            // The item as loaded before any edit is the view's model.
            this.ViewResult(permissionItemModel);
        }

        /// <summary>
        /// Deletes several groups at once. The scope check needs the system of every group to be
        /// granted, so a mixed selection fails as a whole.
        /// </summary>
        [Action]
        [LoginRequired(true)]
        public object DeleteGroup(Guid[] ids)
        {
            // The null guard covers only the count check; the raw ids still go to the system-id
            // lookup and the delete.
            var tempIds = ids ?? new Guid[] { };
            // An empty or null selection yields no system ids, which passes the scope check, so
            // the caller sees "没有选择数据" instead of a refusal.
            if (IsCheckBoxPermissionInvalid("delete_permissiongroup")
                || IsTreeViewPermissionInvalid("manage_permission_scope"
                , PermissionGroupService.GetSystemIdsByIds(ids).ToArray()))//检查权限
                return this.JsonCallbackResult(0, "没有权限！");
            else if (tempIds.Length == 0)
                return this.JsonCallbackResult(0, "没有选择数据！");
            else if (PermissionGroupService.DeleteByIds(ids))
            {
                // The whole id array is logged as one entry.
                ServiceContext.Current.AddOperationLog("删除权限组", new { ids });
                return this.JsonCallbackResult(1, "删除成功！");
            }
            else
            {
                return this.JsonCallbackResult(0, "删除失败！");
            }
        }

        [LoginRequired(true)]
        [Action]
        public object DeleteItem(Guid[] ids)
        {
            var tempIds = ids ?? new Guid[] { };
            // The system ids come from the selected items, so items from several systems must all
            // be in scope.
            if (IsCheckBoxPermissionInvalid("delete_permissionitem")
                || IsTreeViewPermissionInvalid("manage_permission_scope"
                    , PermissionItemService.GetSystemIdsByIds(ids).ToArray()))//检查权限
                return this.JsonCallbackResult(0, "没有权限！");
            else if (tempIds.Length == 0)
                return this.JsonCallbackResult(0, "没有选择数据！");
            else if (Business.PermissionItemService.DeleteByIds(ids))
            {
                 // Logged only after DeleteByIds reports success.
                 ServiceContext.Current.AddOperationLog("删除权限项", new { ids });
                return this.JsonCallbackResult(1, "删除成功！");
            }
            else
            {
                return this.JsonCallbackResult(0, "删除失败！");
            }
        }

        /// <summary>
        /// Shows the system's groups for the ordering page, whose posted order SaveGroupOrder
        /// stores.
        /// </summary>
        [ActionAttribute]
        [LoginRequired]
        public void ViewGroupOrder(Guid systemId)
        {
            // This action has no permission check of its own.
            this.ViewResult(PermissionGroupService.GetAllBySystemId(systemId));
        }

        /// <summary>
        /// For example, posting [B, A] puts group B before group A.
        /// </summary>
        [Action]
        [LoginRequired(true)]
        public object SaveGroupOrder(Guid[] ids)
        {
            // The null guard feeds only the count check below.
            var tempIds = ids ?? new Guid[] { };
            // The order of ids as posted becomes the new order.
            if (IsCheckBoxPermissionInvalid("order_permissiongroup")
                || IsTreeViewPermissionInvalid("manage_permission_scope"
                , PermissionGroupService.GetSystemIdsByIds(ids).ToArray()))//检查权限
                return this.JsonCallbackResult(0, "没有权限！");
            else if (tempIds.Length == 0)
                return this.JsonCallbackResult(0, "没有数据！");
            else if (PermissionGroupService.SetOrderByIds(ids))
            {
                ServiceContext.Current.AddOperationLog("编辑权限组排序", new { ids });
                return this.JsonCallbackResult(1, "排序成功！");
            }
            else
            {
                return this.JsonCallbackResult(0, "排序失败！");
            }
        }

        /// <summary>
        /// Shows one group's items for the ordering page, which posts back to SaveItemOrder.
        /// </summary>
        [ActionAttribute]
        [LoginRequired]
        public void ViewItemOrder(Guid permissionGroupId)
        {
            this.ViewResult(PermissionItemService.GetAllByPermissionGroupId(permissionGroupId));
        }

        /// <summary>
        /// The scope check takes the system ids from the items, as DeleteItem does.
        /// </summary>
        [Action]
        [LoginRequired(true)]
        public object SaveItemOrder(Guid[] ids)
        {
            var tempIds = ids ?? new Guid[] { };
            // Item reordering is gated by the group-order permission, not a separate item one.
            if (IsCheckBoxPermissionInvalid("order_permissiongroup")
                || IsTreeViewPermissionInvalid("manage_permission_scope"
                    , PermissionItemService.GetSystemIdsByIds(ids).ToArray()))//检查权限
                return this.JsonCallbackResult(0, "没有权限！");
            else if (tempIds.Length == 0)
                return this.JsonCallbackResult(0, "没有数据！");
            else if (PermissionItemService.SetOrderByIds(ids))
            {
                // The posted ids are logged in their new order.
                ServiceContext.Current.AddOperationLog("编辑权限项排序", new { ids });
                return this.JsonCallbackResult(1, "排序成功！");
            }
            else
            {
                return this.JsonCallbackResult(0, "排序失败！");
            }
        }
    }
}
