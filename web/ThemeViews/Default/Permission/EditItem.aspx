<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="Dalnetec.Model" %>
<%@ Import Namespace="Dalnetec.Business" %>
<%@ Import Namespace="KudySharp.Web.Mtv.Html" %>
<asp:Content ContentPlaceHolderID="title" runat="server">编辑权限项</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<%
    var model = (PermissionItemModel)Model;
    var state = ViewData.State;
    string code = state["code"] ?? model.Code, displayName = state["displayName"] ?? model.DisplayName,
        displayStyle = state["displayStyle"] ?? model.DisplayStyle.ToString(),
        jsonDataUrl = state["jsonDataUrl"] ?? model.JsonDataUrl, jsonDataConst = state["jsonDataConst"] ?? model.JsonDataConst;
%>
<h2>编辑权限项（<%: ViewData["SystemName"] %>）</h2>
<form method="post" action="<%= Url.Action("EditItem", "Permission") %>">
    <input type="hidden" name="id" value="<%= model.Id %>" />
    <p>所属分组 <select name="permissionGroupId">
        <% foreach (var item in (SelectList)ViewData["permissionGroupId"]) { %>
        <option value="<%: item.Value %>"<%= item.Selected ? " selected=\"selected\"" : "" %>><%: item.Text %></option>
        <% } %>
    </select></p>
    <p><label>代码 <input type="text" name="code" value="<%: code %>" /></label></p>
    <p><label>显示名称 <input type="text" name="displayName" value="<%: displayName %>" /></label></p>
    <p>显示方式 <select name="displayStyle">
        <% foreach (var item in HtmlUtils.GetPermissionItemDisplayStyleSelectList(displayStyle)) { %>
        <option value="<%: item.Value %>"<%= item.Selected ? " selected=\"selected\"" : "" %>><%: item.Text %></option>
        <% } %>
    </select></p>
    <p>下拉框、树视图的数据（数据地址或常量数据，至少填一项；有数据地址时用数据地址）：</p>
    <p><label>数据地址 <input type="text" name="jsonDataUrl" size="60" value="<%: jsonDataUrl %>" /></label></p>
    <p><label>常量数据（JSON）<br /><textarea name="jsonDataConst" rows="5" cols="60"><%: jsonDataConst %></textarea></label></p>
    <p><input type="submit" value="保存" /></p>
</form>
</asp:Content>
