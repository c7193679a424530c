/*
 * Serves a paged, filtered list of operation log entries to a view. The view_operationlog
 * permission is checked first. Without it, the view gets a tip and an empty page built from the
 * requested size and index instead of queried data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using KudySharp.Web.Mtv;
using KudySharp.Utility;

using Dalnetec.Model;
using Dalnetec.Business;
using Dalnetec.Web.Mtv.Filters;


namespace Dalnetec.Web.Mtv
{
    [Mode]
    public class OperationLogMode : BaseMode
    {
        [Action]
        [LoginRequired]
        public void List(Guid? systemId, string userName, string userIp, string title, string content, [DefaultValue(10)] int pageSize, [DefaultValue(1)] int pageIndex)
        {
            PagedList<OperationLogModel> data;

            if (this.IsCheckBoxPermissionInvalid("view_operationlog"))
            {
                this.SetTip("没有权限！");
                // An empty page keeps the view model the same type whether or not the permission
                // check passes.
                data = new List<OperationLogModel>().ToPagedList(pageSize, pageIndex);
            }
            else
            {
                data = OperationLogService.GetPagedList(systemId, userName, userIp, title, content, pageSize, pageIndex);
            }

            this.ViewResult(data);
        }
    }
}
