<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<asp:Content ContentPlaceHolderID="title" runat="server">首页</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<div>
    <strong>Dalnetec</strong> &nbsp; 您好，<%= Dalnetec.Business.ServiceContext.Current.User.Profile.UserName %>
    &nbsp; | 语言：
    <% foreach (var language in KudySharp.Web.Mtv.MtvFramework.Config.Languages) { %>
        <a href="<%= Url.Action("SetLanguage", "Home", new { lang = language.Name }) %>"><%= language.Name %></a>
    <% } %>
    &nbsp; | <a href="<%= Url.Action("EditPassword", "Home") %>" target="main">修改密码</a>
    &nbsp; | <a href="<%= Url.Action("Logout", "Account") %>">退出</a>
</div>
<table style="width:100%; margin-top:8px;">
    <tr>
        <td style="width:160px; vertical-align:top;">
            <ul>
                <li><a href="<%= Url.Action("Welcome", "Home") %>" target="main">欢迎</a></li>
                <li><a href="<%= Url.Action("List", "User") %>" target="main">用户管理</a></li>
                <li><a href="<%= Url.Action("List", "Role") %>" target="main">角色管理</a></li>
                <li><a href="<%= Url.Action("List", "Permission") %>" target="main">权限管理</a></li>
                <li><a href="<%= Url.Action("List", "System") %>" target="main">系统管理</a></li>
                <li><a href="<%= Url.Action("List", "Server") %>" target="main">服务器管理</a></li>
                <li><a href="<%= Url.Action("List", "OperationLog") %>" target="main">操作日志</a></li>
            </ul>
        </td>
        <td style="vertical-align:top;">
            <iframe name="main" src="<%= Url.Action("Welcome", "Home") %>" style="width:100%; height:600px; border:0;"></iframe>
        </td>
    </tr>
</table>
</asp:Content>
