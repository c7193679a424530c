<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="Dalnetec.Model" %>
<%@ Import Namespace="Dalnetec.Business" %>
<asp:Content ContentPlaceHolderID="title" runat="server">编辑角色</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<% var role = (RoleModel)Model; %>
<h2>编辑角色</h2>
<form method="post" action="<%= Url.Action("Edit", "Role") %>">
    <input type="hidden" name="id" value="<%= role.Id %>" />
    <p><label>名称 <input type="text" name="name" value="<%: ViewData.State["name"] ?? role.Name %>" /></label></p>
    <p><label>描述 <input type="text" name="description" value="<%: ViewData.State["description"] ?? role.Description %>" /></label></p>
    <p><input type="submit" value="保存" /> <a href="<%= Url.Action("List", "Role", new { systemId = role.SystemId }) %>">返回</a></p>
</form>
</asp:Content>
