<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="Dalnetec.Model" %>
<%@ Import Namespace="Dalnetec.Business" %>
<asp:Content ContentPlaceHolderID="title" runat="server">新增角色</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<h2>新增角色</h2>
<form method="post" action="<%= Url.Action("Add", "Role") %>">
    <p>系统 <select name="systemId">
        <option value="">请选择系统</option>
        <% foreach (var item in HtmlUtils.GetSystemSelectList(ViewData.State["systemId"] ?? Request.QueryString["systemId"])) { %>
        <option value="<%: item.Value %>"<%= item.Selected ? " selected=\"selected\"" : "" %>><%: item.Text %></option>
        <% } %>
    </select></p>
    <p><label>名称 <input type="text" name="name" value="<%: ViewData.State["name"] %>" /></label></p>
    <p><label>描述 <input type="text" name="description" value="<%: ViewData.State["description"] %>" /></label></p>
    <p><input type="submit" value="保存" /></p>
</form>
</asp:Content>
