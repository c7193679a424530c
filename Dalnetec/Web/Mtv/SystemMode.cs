/*
 * Page and AJAX actions for managing system records: listing, adding, editing, deleting and saving
 * a display order. Every action carries LoginRequired and then checks its own permission code
 * through IsCheckBoxPermissionInvalid before calling SystemService. Form actions report through
 * SetTip and end in ViewResult. Delete and SaveOrder use LoginRequired(true) and answer with
 * JsonCallbackResult, using 1 for success and 0 otherwise. Each successful write is recorded with
 * AddOperationLog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using KudySharp.Web.Mtv;
using KudySharp.Utility;
using Dalnetec.Business;
using Dalnetec.SingleSignOn;
using Dalnetec.Model;
using Dalnetec.Web.Mtv.Filters;
namespace Dalnetec.Web.Mtv
{
    [Mode]
    public class SystemMode : BaseMode
    {
        [Action, LoginRequired]
        public void List()
        {
            List<SystemModel> list;
            // Without view permission the view still renders, but with an empty list and a tip
            // instead of the data.
            if (IsCheckBoxPermissionInvalid("view_system"))
            {
                SetTip("没有权限！");
                list = new List<SystemModel>();
            }
            else list = SystemService.GetAll();
            ViewResult(list);
        }

        [Action, LoginRequired]
        public void Add(string name, string description)
        {
            if (IsPost)
            {
                // The else-if chain stops at the first failed check, so each post sets one tip,
                // and permission is checked before any input.
                if (IsCheckBoxPermissionInvalid("add_system")) SetTip("没有权限！");
                else if (name.IsNullOrTrimedEmpty()) SetTip("请输入系统名称！");
                else
                {
                    if (SystemService.Add(name, description))
                    {
                        ServiceContext.Current.AddOperationLog("新增系统", new { Name = name, Description = description });
                        // Only success tips pass true as the second argument, and the page is then
                        // pointed back to the List action.
                        SetTip("新增成功！", true);
                        SetRefresh(1, Url.Action("List", "System"));
                    }
                    else SetTip("新增失败！");
                }
            }
            ViewResult();
        }

        [Action, LoginRequired]
        public void Edit(Guid id, string name, string description)
        {
            // The record is loaded before any edit, so the view shows it as it stood at the start
            // of the request, on GET and POST alike.
            SystemModel item = SystemService.GetById(id);
            if (item.Id == Guid.Empty) Url.RedirectToAction("List", "System");
            if (IsPost)
            {
                if (IsCheckBoxPermissionInvalid("edit_system")) SetTip("没有权限！");
                else if (name.IsNullOrTrimedEmpty()) SetTip("请输入系统名称！");
                else
                {
                    if (SystemService.EditById(id, name, description))
                    {
                        ServiceContext.Current.AddOperationLog("编辑系统", new { Id = id, Name = name, Description = description });
                        SetTip("编辑成功！", true);
                        SetRefresh(1, Url.Action("List", "System"));
                    }
                    else SetTip("编辑失败！");
                }
            }
            ViewResult(item);
        }

        [Action, LoginRequired(true)]
        public object Delete(Guid[] ids)
        {
            // A missing ids array counts as an empty selection and gets the nothing-selected
            // reply.
            Guid[] myids = ids ?? new Guid[] { };
            // Permission is checked before the selection, so a caller without permission never
            // learns whether the selection was empty.
            if (IsCheckBoxPermissionInvalid("delete_system")) return JsonCallbackResult(0, "没有权限！");
            if (myids.Length == 0) return JsonCallbackResult(0, "没有选择数据！");
            if (SystemService.DeleteByIds(ids))
            {
                ServiceContext.Current.AddOperationLog("删除系统", new { Ids = ids });
                return JsonCallbackResult(1, "删除成功！");
            }
            return JsonCallbackResult(0, "删除失败！");
        }
        
        [Action, LoginRequired]
        public object ViewOrder()
        {
            // Returns every system for the ordering view; unlike List it makes no permission check
            // before reading.
            return ViewResult(SystemService.GetAll());
        }

        [Action, LoginRequired(true)]
        public object SaveOrder(Guid[] ids)
        {
            Guid[] myids = ids ?? new Guid[] { };
            if (IsCheckBoxPermissionInvalid("order_system")) return JsonCallbackResult(0, "没有权限！");
            if (myids.Length == 0) return JsonCallbackResult(0, "没有数据！");
            // SetOrderByIds receives the array in the order it was posted.
            if (SystemService.SetOrderByIds(ids))
            {
                ServiceContext.Current.AddOperationLog("编辑系统排序", new { Ids = ids });
                return JsonCallbackResult(1, "排序成功！");
            }
            return JsonCallbackResult(0, "排序失败！");
        }
    }
}
