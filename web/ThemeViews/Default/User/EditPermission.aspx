<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="Dalnetec.Business" %>
<%@ Import Namespace="Dalnetec.Model" %>
<asp:Content ContentPlaceHolderID="title" runat="server">用户权限</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<%
    string userId = Request["userId"], systemId = Request["systemId"];
    var groups = (List<PermissionGroupItemsModel>)ViewData["PermissionGroupItems"];
%>
<script type="text/javascript" src="<%= Url.ThemeFile("admin.js") %>"></script>
<h2>用户权限：<%: ViewData["UserName"] %></h2>
<form method="post" action="<%= Url.Action("EditPermission", "User") %>">
    <input type="hidden" name="userId" value="<%: userId %>" />
    <p>系统 <select name="systemId" onchange="location.href = '<%= Url.Action("EditPermission", "User") %>?userId=<%: userId %>&systemId=' + this.value;">
        <option value="">请选择系统</option>
        <% foreach (var o in HtmlUtils.GetSystemSelectList(systemId)) { %><option value="<%: o.Value %>"<%= o.Selected ? " selected=\"selected\"" : "" %>><%: o.Text %></option><% } %>
    </select></p>
    <% if ((bool)ViewData["NoSystemPermissions"]) { %><p>该系统还没有权限项。</p><% } %>
    <% foreach (var group in groups) { %>
    <fieldset>
        <legend><%: group.Group.Name %></legend>
        <% foreach (var item in group.GetOrderedItems()) {
               var value = ViewData.State[item.Code];
               switch (item.DisplayStyle) {
                   case PermissionItemDisplayStyle.CheckBox: %>
        <label><input type="checkbox" name="<%: item.Code %>" value="true"<%= value == "true" ? " checked=\"checked\"" : "" %> /> <%: item.DisplayName %></label>
        <%         break;
                   case PermissionItemDisplayStyle.TextBox: %>
        <p><label><%: item.DisplayName %> <input type="text" name="<%: item.Code %>" value="<%: value %>" /></label></p>
        <%         break;
                   case PermissionItemDisplayStyle.DropDownList: %>
        <p><label><%: item.DisplayName %> <select name="<%: item.Code %>" data-url="<%: Url.Action("GetDropDownListPermissionJsonData", "Api", new { systemId, permissionItemId = item.Id, selectedValue = value }) %>"><option value=""></option></select></label></p>
        <%         break;
                   case PermissionItemDisplayStyle.TreeView: %>
        <div><%: item.DisplayName %><div class="tree" data-name="<%: item.Code %>" data-url="<%: Url.Action("GetTreeViewPermissionJsonData", "Api", new { systemId, permissionItemId = item.Id, checkedIds = value }) %>"></div></div>
        <%         break;
               }
           } %>
    </fieldset>
    <% } %>
    <p><input type="submit" value="保存" /> <a href="<%= Url.Action("List", "User") %>">返回</a></p>
</form>
<script type="text/javascript">loadPermissionControls();</script>
</asp:Content>
