<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="Dalnetec.Model" %>
<asp:Content ContentPlaceHolderID="title" runat="server">服务器参数</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<% Guid serverId; Guid.TryParse(Request.QueryString["serverId"], out serverId); %>
<script type="text/javascript" src="<%= Url.ThemeFile("admin.js") %>"></script>
<h2>服务器参数</h2>
<p><input type="button" value="删除选中" onclick="if (confirm('确定删除选中的参数？')) postJson('<%= Url.Action("Delete", "ServerParameter") %>', { ids: checkedValues('ids') }, function () { location.reload(); });" />
   <input type="button" value="保存排序" onclick="postJson('<%= Url.Action("SaveOrder", "ServerParameter") %>', { ids: orderedIds('order') });" />
   <a href="<%= Url.Action("List", "Server") %>">返回</a></p>
<table class="list">
    <thead><tr><th></th><th>名称</th><th>值</th><th>操作</th></tr></thead>
    <tbody id="order">
    <% foreach (var parameter in (List<ServerParameterModel>)Model) { %>
    <tr data-id="<%= parameter.Id %>">
        <td><input type="checkbox" name="ids" value="<%= parameter.Id %>" /></td>
        <td><input type="text" id="name-<%= parameter.Id %>" value="<%: parameter.Name %>" /></td>
        <td><input type="text" id="value-<%= parameter.Id %>" value="<%: parameter.Value %>" /></td>
        <td><input type="button" value="保存" onclick="postJson('<%= Url.Action("Edit", "ServerParameter") %>', { id: '<%= parameter.Id %>', name: document.getElementById('name-<%= parameter.Id %>').value, value: document.getElementById('value-<%= parameter.Id %>').value });" />
            <input type="button" value="上移" onclick="moveRow(this, -1);" /> <input type="button" value="下移" onclick="moveRow(this, 1);" /></td>
    </tr>
    <% } %>
    </tbody>
</table>
<p>新增：<label>名称 <input type="text" id="newName" /></label> <label>值 <input type="text" id="newValue" /></label>
   <input type="button" value="新增" onclick="postJson('<%= Url.Action("Add", "ServerParameter") %>', { serverId: '<%= serverId %>', name: document.getElementById('newName').value, value: document.getElementById('newValue').value }, function () { location.reload(); });" /></p>
</asp:Content>
