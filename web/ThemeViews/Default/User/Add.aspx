<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="Dalnetec.Business" %>
<asp:Content ContentPlaceHolderID="title" runat="server">新增用户</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<h2>新增用户</h2>
<form method="post" action="<%= Url.Action("Add", "User") %>">
    <p><label>用户 <input type="text" name="userName" value="<%: ViewData.State["userName"] %>" /></label></p>
    <p><label>密码 <input type="password" name="password" /></label></p>
    <p><label>确认密码 <input type="password" name="passwordConfirm" /></label></p>
    <p>性别 <select name="gender"><% foreach (var o in HtmlUtils.GetUserGenderSelectList(ViewData.State["gender"])) { %><option value="<%: o.Value %>"<%= o.Selected ? " selected=\"selected\"" : "" %>><%: o.Text %></option><% } %></select></p>
    <p><label>姓名 <input type="text" name="realName" value="<%: ViewData.State["realName"] %>" /></label></p>
    <p><label>邮箱 <input type="text" name="email" value="<%: ViewData.State["email"] %>" /></label></p>
    <p><label>手机 <input type="text" name="mobile" value="<%: ViewData.State["mobile"] %>" /></label></p>
    <p>状态 <select name="status"><% foreach (var o in HtmlUtils.GetUserStatusSelectList(ViewData.State["status"])) { %><option value="<%: o.Value %>"<%= o.Selected ? " selected=\"selected\"" : "" %>><%: o.Text %></option><% } %></select></p>
    <p><input type="submit" value="新增" /> <a href="<%= Url.Action("List", "User") %>">返回</a></p>
</form>
</asp:Content>
