<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="Dalnetec.Model" %>
<%@ Import Namespace="Dalnetec.Business" %>
<asp:Content ContentPlaceHolderID="title" runat="server">角色管理</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<% var roles = (IList<RoleModel>)Model; var systemId = Request.QueryString["systemId"]; %>
<script type="text/javascript" src="<%= Url.ThemeFile("admin.js") %>"></script>
<h2>角色管理</h2>
<form method="get" action="<%= Url.Action("List", "Role") %>">
    系统 <select name="systemId" onchange="this.form.submit();">
        <option value="">请选择系统</option>
        <% foreach (var item in HtmlUtils.GetSystemSelectList(systemId)) { %>
        <option value="<%: item.Value %>"<%= item.Selected ? " selected=\"selected\"" : "" %>><%: item.Text %></option>
        <% } %>
    </select>
</form>
<p><a href="<%= Url.Action("Add", "Role", new { systemId }) %>">新增角色</a>
   | <a href="<%= Url.Action("ViewOrder", "Role", new { systemId }) %>">角色排序</a>
   | <input type="button" value="删除选中" onclick="if (confirm('确定删除选中的角色？')) postJson('<%= Url.Action("Delete", "Role") %>', { ids: checkedValues('ids') }, function () { location.reload(); });" /></p>
<table class="list">
    <tr><th></th><th>名称</th><th>描述</th><th>操作</th></tr>
    <% foreach (var role in roles) { %>
    <tr>
        <td><input type="checkbox" name="ids" value="<%= role.Id %>" /></td>
        <td><%: role.Name %></td>
        <td><%: role.Description %></td>
        <td><a href="<%= Url.Action("Edit", "Role", new { id = role.Id }) %>">编辑</a>
            <a href="<%= Url.Action("EditPermission", "Role", new { systemId = role.SystemId, roleId = role.Id }) %>">权限</a></td>
    </tr>
    <% } %>
</table>
</asp:Content>
