<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<asp:Content ContentPlaceHolderID="title" runat="server">修改密码</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<h2>修改密码</h2>
<form method="post" action="<%= Url.Action("EditPassword", "Home") %>">
    <p><label>原始密码 <input type="password" name="password" /></label></p>
    <p><label>新密码 <input type="password" name="newPassword" /></label></p>
    <p><label>确认新密码 <input type="password" name="newPasswordConfirm" /></label></p>
    <p><input type="submit" value="修改" /></p>
</form>
</asp:Content>
