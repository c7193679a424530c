<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="Dalnetec.Business" %>
<%@ Import Namespace="Dalnetec.Model" %>
<asp:Content ContentPlaceHolderID="title" runat="server">编辑用户</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<% var user = (UserModel)Model; %>
<h2>编辑用户 <%: user.UserName %></h2>
<form method="post" action="<%= Url.Action("Edit", "User") %>">
    <input type="hidden" name="id" value="<%= user.Id %>" />
    <p><label>新密码 <input type="password" name="newPassword" /></label>（不修改请留空）</p>
    <p><label>确认新密码 <input type="password" name="newPasswordConfirm" /></label></p>
    <p>性别 <select name="gender"><% foreach (var o in HtmlUtils.GetUserGenderSelectList(ViewData.State["gender"] ?? user.Gender.ToString())) { %><option value="<%: o.Value %>"<%= o.Selected ? " selected=\"selected\"" : "" %>><%: o.Text %></option><% } %></select></p>
    <p><label>姓名 <input type="text" name="realName" value="<%: ViewData.State["realName"] ?? user.RealName %>" /></label></p>
    <p><label>邮箱 <input type="text" name="email" value="<%: ViewData.State["email"] ?? user.Email %>" /></label></p>
    <p><label>手机 <input type="text" name="mobile" value="<%: ViewData.State["mobile"] ?? user.Mobile %>" /></label></p>
    <p>状态 <select name="status"><% foreach (var o in HtmlUtils.GetUserStatusSelectList(ViewData.State["status"] ?? user.Status.ToString())) { %><option value="<%: o.Value %>"<%= o.Selected ? " selected=\"selected\"" : "" %>><%: o.Text %></option><% } %></select></p>
    <p><input type="submit" value="保存" /> <a href="<%= Url.Action("List", "User") %>">返回</a></p>
</form>
</asp:Content>
