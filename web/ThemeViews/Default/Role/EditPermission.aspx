<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="Dalnetec.Model" %>
<%@ Import Namespace="Dalnetec.Business" %>
<%@ Import Namespace="KudySharp.Web.Mtv.Html" %>
<asp:Content ContentPlaceHolderID="title" runat="server">编辑角色权限</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<%
    var systems = (SelectList)ViewData["systemId"];
    var roles = (SelectList)ViewData["roleId"];
    var groups = (List<PermissionGroupItemsModel>)ViewData["PermissionGroupItems"];
    var systemId = systems.SelectedValue;
%>
<script type="text/javascript" src="<%= Url.ThemeFile("admin.js") %>"></script>
<h2>编辑角色权限</h2>
<form method="post" action="<%= Url.Action("EditPermission", "Role") %>">
    <p>系统 <select name="systemId" onchange="location.href = '<%= Url.Action("EditPermission", "Role") %>?systemId=' + this.value;">
        <option value="">请选择系统</option>
        <% foreach (var item in systems) { %>
        <option value="<%: item.Value %>"<%= item.Selected ? " selected=\"selected\"" : "" %>><%: item.Text %></option>
        <% } %>
    </select>
    角色 <select name="roleId" onchange="location.href = '<%= Url.Action("EditPermission", "Role") %>?systemId=' + this.form.systemId.value + '&roleId=' + this.value;">
        <option value="">请选择角色</option>
        <% foreach (var item in roles) { %>
        <option value="<%: item.Value %>"<%= item.Selected ? " selected=\"selected\"" : "" %>><%: item.Text %></option>
        <% } %>
    </select></p>
    <% if ((bool)ViewData["NoSystemRoles"]) { %><p>该系统还没有角色。</p><% } %>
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
    <p><input type="submit" value="保存" /> <a href="<%= Url.Action("List", "Role", new { systemId }) %>">返回</a></p>
</form>
<script type="text/javascript">loadPermissionControls();</script>
</asp:Content>
