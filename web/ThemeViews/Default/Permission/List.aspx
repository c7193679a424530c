<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="Dalnetec.Model" %>
<%@ Import Namespace="Dalnetec.Business" %>
<%@ Import Namespace="KudySharp.Web.Mtv.Html" %>
<asp:Content ContentPlaceHolderID="title" runat="server">权限管理</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<% var systemId = Request.QueryString["systemId"]; %>
<script type="text/javascript" src="<%= Url.ThemeFile("admin.js") %>"></script>
<h2>权限管理</h2>
<form method="get" action="<%= Url.Action("List", "Permission") %>">
    系统 <select name="systemId" onchange="this.form.submit();">
        <option value="">请选择系统</option>
        <% foreach (var item in HtmlUtils.GetSystemSelectList(systemId)) { %>
        <option value="<%: item.Value %>"<%= item.Selected ? " selected=\"selected\"" : "" %>><%: item.Text %></option>
        <% } %>
    </select>
</form>
<p><a href="<%= Url.Action("AddGroup", "Permission", new { systemId }) %>">新增权限组</a>
   | <a href="<%= Url.Action("ViewGroupOrder", "Permission", new { systemId }) %>">权限组排序</a></p>
<% foreach (var group in (List<PermissionGroupItemsModel>)Model) { %>
<h3 id="h-<%= group.Group.Id %>"><%: group.Group.Name %></h3>
<p><input type="button" value="改名" onclick="var name = prompt('权限组名称'); if (name) postJson('<%= Url.Action("EditGroup", "Permission") %>', { id: '<%= group.Group.Id %>', name: name }, function () { location.reload(); });" />
   <input type="button" value="删除权限组" onclick="if (confirm('确定删除该权限组及其权限项？')) postJson('<%= Url.Action("DeleteGroup", "Permission") %>', { ids: '<%= group.Group.Id %>' }, function () { location.reload(); });" />
   <a href="<%= Url.Action("AddItem", "Permission", new { systemId, permissionGroupId = group.Group.Id }) %>">新增权限项</a>
   | <a href="<%= Url.Action("ViewItemOrder", "Permission", new { permissionGroupId = group.Group.Id }) %>">权限项排序</a>
   | <input type="button" value="删除选中的权限项" onclick="if (confirm('确定删除选中的权限项？')) postJson('<%= Url.Action("DeleteItem", "Permission") %>', { ids: checkedValues('ids-<%= group.Group.Id %>') }, function () { location.reload(); });" /></p>
<table class="list">
    <tr><th></th><th>代码</th><th>显示名称</th><th>显示方式</th><th>数据地址</th><th>常量数据</th><th>操作</th></tr>
    <% foreach (var item in group.GetOrderedItems()) { %>
    <tr>
        <td><input type="checkbox" name="ids-<%= group.Group.Id %>" value="<%= item.Id %>" /></td>
        <td><%: item.Code %></td>
        <td><%: item.DisplayName %></td>
        <td><%: item.DisplayStyle.ToText() %></td>
        <td><%: item.JsonDataUrl %></td>
        <td><%: item.JsonDataConst %></td>
        <td><a href="<%= Url.Action("EditItem", "Permission", new { id = item.Id }) %>">编辑</a></td>
    </tr>
    <% } %>
</table>
<% } %>
</asp:Content>
