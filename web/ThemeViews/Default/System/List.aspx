<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="Dalnetec.Model" %>
<asp:Content ContentPlaceHolderID="title" runat="server">系统管理</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<script type="text/javascript" src="<%= Url.ThemeFile("admin.js") %>"></script>
<h2>系统管理</h2>
<p><a href="<%= Url.Action("Add", "System") %>">新增系统</a>
   | <a href="<%= Url.Action("ViewOrder", "System") %>">系统排序</a>
   | <input type="button" value="删除选中" onclick="if (confirm('确定删除选中的系统？')) postJson('<%= Url.Action("Delete", "System") %>', { ids: checkedValues('ids') }, function () { location.reload(); });" /></p>
<table class="list">
    <tr><th></th><th>名称</th><th>描述</th><th>编号</th><th>操作</th></tr>
    <% foreach (var system in (List<SystemModel>)Model) { %>
    <tr>
        <td><input type="checkbox" name="ids" value="<%= system.Id %>" /></td>
        <td><%: system.Name %></td>
        <td><%: system.Description %></td>
        <td><%= system.Id %></td>
        <td><a href="<%= Url.Action("Edit", "System", new { id = system.Id }) %>">编辑</a></td>
    </tr>
    <% } %>
</table>
</asp:Content>
