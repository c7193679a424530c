<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="Dalnetec.Model" %>
<%@ Import Namespace="Dalnetec.Business" %>
<asp:Content ContentPlaceHolderID="title" runat="server">角色排序</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<script type="text/javascript" src="<%= Url.ThemeFile("admin.js") %>"></script>
<h2>角色排序</h2>
<ol id="order">
    <% foreach (var role in (IEnumerable<RoleModel>)Model) { %>
    <li data-id="<%= role.Id %>"><%: role.Name %> <input type="button" value="上移" onclick="moveRow(this, -1);" /> <input type="button" value="下移" onclick="moveRow(this, 1);" /></li>
    <% } %>
</ol>
<p><input type="button" value="保存排序" onclick="postJson('<%= Url.Action("SaveOrder", "Role") %>', { ids: orderedIds('order') });" />
   <a href="<%= Url.Action("List", "Role", new { systemId = Request.QueryString["systemId"] }) %>">返回</a></p>
</asp:Content>
