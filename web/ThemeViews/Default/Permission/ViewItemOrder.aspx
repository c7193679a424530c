<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="Dalnetec.Model" %>
<%@ Import Namespace="Dalnetec.Business" %>
<%@ Import Namespace="KudySharp.Web.Mtv.Html" %>
<asp:Content ContentPlaceHolderID="title" runat="server">权限项排序</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<script type="text/javascript" src="<%= Url.ThemeFile("admin.js") %>"></script>
<h2>权限项排序</h2>
<ol id="order">
    <% foreach (var item in (IEnumerable<PermissionItemModel>)Model) { %>
    <li data-id="<%= item.Id %>"><%: item.DisplayName %> <input type="button" value="上移" onclick="moveRow(this, -1);" /> <input type="button" value="下移" onclick="moveRow(this, 1);" /></li>
    <% } %>
</ol>
<p><input type="button" value="保存排序" onclick="postJson('<%= Url.Action("SaveItemOrder", "Permission") %>', { ids: orderedIds('order') });" />
   <a href="javascript:history.back();">返回</a></p>
</asp:Content>
