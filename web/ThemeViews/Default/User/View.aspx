<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="Dalnetec.Business" %>
<%@ Import Namespace="Dalnetec.Model" %>
<asp:Content ContentPlaceHolderID="title" runat="server">查看用户</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<% var user = (UserModel)Model; %>
<h2>查看用户</h2>
<% if (user.Id == Guid.Empty) { %><p>用户不存在。</p><% } else { %>
<table class="list">
    <tr><th>用户</th><td><%: user.UserName %></td></tr>
    <tr><th>姓名</th><td><%: user.RealName %></td></tr>
    <tr><th>性别</th><td><%= user.Gender.ToText() %></td></tr>
    <tr><th>邮箱</th><td><%: user.Email %></td></tr>
    <tr><th>手机</th><td><%: user.Mobile %></td></tr>
    <tr><th>状态</th><td><%= user.Status.ToText() %></td></tr>
    <tr><th>创建时间</th><td><%= user.CreateDate %></td></tr>
</table>
<p><a href="<%= Url.Action("Edit", "User", new { id = user.Id }) %>">编辑</a></p>
<% } %>
<p><a href="<%= Url.Action("List", "User") %>">返回</a></p>
</asp:Content>
