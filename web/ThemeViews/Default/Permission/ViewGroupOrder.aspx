<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="Dalnetec.Model" %>
<%@ Import Namespace="Dalnetec.Business" %>
<%@ Import Namespace="KudySharp.Web.Mtv.Html" %>
<asp:Content ContentPlaceHolderID="title" runat="server">权限组排序</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<script type="text/javascript" src="<%= Url.ThemeFile("admin.js") %>"></script>
<h2>权限组排序</h2>
<ol id="order">
    <% foreach (var item in (IEnumerable<PermissionGroupModel>)Model) { %>
    <li data-id="<%= item.Id %>"><%: item.Name %> <input type="button" value="上移" onclick="moveRow(this, -1);" /> <input type="button" value="下移" onclick="moveRow(this, 1);" /></li>
    <% } %>
</ol>
<p><input type="button" value="保存排序" onclick="postJson('<%= Url.Action("SaveGroupOrder", "Permission") %>', { ids: orderedIds('order') });" />
   <a href="<%= Url.Action("List", "Permission", new { systemId = Request.QueryString["systemId"] }) %>">返回</a></p>
</asp:Content>
