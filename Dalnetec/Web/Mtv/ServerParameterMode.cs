/*
 * Lists, adds, edits, deletes and reorders the parameters of one server. List renders a view,
 * while the other four actions return JSON callbacks. Each action runs its checks in a fixed order
 * and returns at the first failure. An operation-log entry is written only after the service call
 * succeeds. Parameter names must be unique within a server: a lookup by server id and name counts
 * as a match when the returned Id is not Guid.Empty.
 */
using System;
using System.Collections.Generic;
using Dalnetec.Business;
using Dalnetec.Model;
using Dalnetec.SingleSignOn;
using Dalnetec.Web.Mtv.Filters;
using KudySharp.Web.Mtv;
using KudySharp.Utility;

namespace Dalnetec.Web.Mtv
{
    /// <summary>
    /// Actions for one server's parameters. Every action checks the "manage_server_parameter"
    /// checkbox permission first, so a missing permission wins over any input error.
    /// </summary>
    [Mode]
    public class ServerParameterMode : BaseMode
    {
        [Action]
        [LoginRequired]
        public void List(Guid serverId)
        {
            List<ServerParameterModel> models;

            // Without the permission the page still renders, with an empty list and a tip instead
            // of an error.
            if (IsCheckBoxPermissionInvalid("manage_server_parameter"))
            {
                SetTip("没有权限！");
                models = new List<ServerParameterModel>();
            }
            else
            {
                // serverId is passed through as given, so the view shows whatever the service
                // returns for that server.
                models = ServerParameterService.GetAllByServerId(serverId);
            }

            ViewResult(models);
        }

        /// <summary>
        /// LoginRequired(true) marks the JSON actions; they answer through JsonCallbackResult with
        /// 1 for success and 0 for failure plus a message.
        /// </summary>
        [Action]
        [LoginRequired(true)]
        public object Add(Guid serverId, string name, string value)
        {
            if (IsCheckBoxPermissionInvalid("manage_server_parameter"))
            {
                return JsonCallbackResult(0, "没有权限！");
            }
            else if (serverId == Guid.Empty)
            {
                return JsonCallbackResult(0, "请选择服务器！");
            }
            else if (name.IsNullOrTrimedEmpty())
            {
                return JsonCallbackResult(0, "请输入服务器参数名称！");
            }
            else if (ServerParameterService.GetByServerIdAndName(serverId, name).Id != Guid.Empty)
            {
                // A match here means this server already has a parameter with this name, so the
                // add stops before ServerParameterService.Add is called.
                return JsonCallbackResult(0, "服务器参数名称已存在！");
            }
            else if (ServerParameterService.Add(serverId, name, value))
            {
                // The anonymous object records the submitted serverId, name and value alongside
                // the log action name.
                ServiceContext.Current.AddOperationLog("新增服务器参数", new { serverId, name, value });

                return JsonCallbackResult(1, "新增成功！");
            }
            else
            {
                return JsonCallbackResult(0, "新增失败！");
            }
        }

        [Action]
        [LoginRequired(true)]
        public object Edit(Guid id, string name, string value)
        {
            // Loaded before the permission check because the duplicate-name test needs the stored
            // name and ServerId.
            var model = ServerParameterService.GetById(id);

            if (IsCheckBoxPermissionInvalid("manage_server_parameter"))
            {
                return JsonCallbackResult(0, "没有权限！");
            }
            else if (model.Id == Guid.Empty)
            {
                // An unknown id comes back as a model whose Id is Guid.Empty, so it is reported
                // here rather than passed to EditById.
                return JsonCallbackResult(0, "参数不存在！");
            }
            else if (name.IsNullOrTrimedEmpty())
            {
                return JsonCallbackResult(0, "请输入服务器参数名称！");
            }
            else if (name != model.Name && ServerParameterService.GetByServerIdAndName(model.ServerId, name).Id != Guid.Empty)
            {
                // When the name is unchanged, the uniqueness lookup is skipped, so saving a
                // parameter under its own name is not flagged as a duplicate. A changed name is
                // checked against the stored ServerId, not against any posted server.
                return JsonCallbackResult(0, "服务器参数名称已存在！");
            }
            else if (ServerParameterService.EditById(id, name, value))
            {
                ServiceContext.Current.AddOperationLog("编辑服务器参数", new { id, name, value });

                return JsonCallbackResult(1, "编辑成功！");
            }
            else
            {
                return JsonCallbackResult(0, "编辑失败！");
            }
        }

        [Action]
        [LoginRequired(true)]
        public object Delete(Guid[] ids)
        {
            // A request with no ids binds to null; treating it as an empty array lets the length
            // check report it.
            ids = ids ?? new Guid[0];

            if (IsCheckBoxPermissionInvalid("manage_server_parameter"))
            {
                return JsonCallbackResult(0, "没有权限！");
            }
            else if (ids.Length == 0)
            {
                return JsonCallbackResult(0, "没有选择数据！");
            }
            else if (ServerParameterService.DeleteByIds(ids))
            {
                // This is reached only when DeleteByIds reports success, so a failed batch leaves
                // no log entry.
                ServiceContext.Current.AddOperationLog("删除服务器参数", new { ids });

                return JsonCallbackResult(1, "删除成功！");
            }
            else
            {
                return JsonCallbackResult(0, "删除失败！");
            }
        }

        [Action]
        [LoginRequired(true)]
        public object SaveOrder(Guid[] ids)
        {
            // A missing ids list is handled the same way as in Delete: it becomes an empty array,
            // which the length check below reports.
            ids = ids ?? new Guid[0];

            if (IsCheckBoxPermissionInvalid("manage_server_parameter"))
            {
                return JsonCallbackResult(0, "没有权限！");
            }
            else if (ids.Length == 0)
            {
                return JsonCallbackResult(0, "没有数据！");
            }
            else if (ServerParameterService.SetOrderByIds(ids))
            {
                // The ids are passed to SetOrderByIds in the order they were posted, so a client
                // arrangement such as [c, a, b] is what the service receives and what the log
                // records.
                ServiceContext.Current.AddOperationLog("编辑服务器参数排序", new { ids });

                return JsonCallbackResult(1, "排序成功！");
            }
            else
            {
                return JsonCallbackResult(0, "排序失败！");
            }
        }
    }
}
