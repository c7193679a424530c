<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="Dalnetec.Model" %>
<asp:Content ContentPlaceHolderID="title" runat="server">新增系统</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<h2>新增系统</h2>
<form method="post" action="<%= Url.Action("Add", "System") %>">
    <p><label>名称 <input type="text" name="name" value="<%: ViewData.State["name"] %>" /></label></p>
    <p><label>描述 <input type="text" name="description" value="<%: ViewData.State["description"] %>" /></label></p>
    <p><input type="submit" value="保存" /> <a href="<%= Url.Action("List", "System") %>">返回</a></p>
</form>
</asp:Content>
