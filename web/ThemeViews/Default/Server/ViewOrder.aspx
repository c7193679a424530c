<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="Dalnetec.Model" %>
<asp:Content ContentPlaceHolderID="title" runat="server">服务器排序</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<script type="text/javascript" src="<%= Url.ThemeFile("admin.js") %>"></script>
<h2>服务器排序</h2>
<ol id="order">
    <% foreach (var item in (IEnumerable<ServerModel>)Model) { %>
    <li data-id="<%= item.Id %>"><%: item.Name %><%= item.IsGroup ? "（组）" : "" %> <input type="button" value="上移" onclick="moveRow(this, -1);" /> <input type="button" value="下移" onclick="moveRow(this, 1);" /></li>
    <% } %>
</ol>
<p><input type="button" value="保存排序" onclick="postJson('<%= Url.Action("SaveOrder", "Server") %>', { ids: orderedIds('order') });" />
   <a href="<%= Url.Action("List", "Server") %>">返回</a></p>
</asp:Content>
