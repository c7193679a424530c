<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="System.Linq" %>
<%@ Import Namespace="Dalnetec.Business" %>
<%@ Import Namespace="Dalnetec.Model" %>
<asp:Content ContentPlaceHolderID="title" runat="server">操作日志</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<%
    var list = (KudySharp.Utility.PagedList<OperationLogModel>)Model;
    var q = Request.QueryString;
    string systemId = q["systemId"] ?? "", userName = q["userName"] ?? "", userIp = q["userIp"] ?? "", title = q["title"] ?? "", content = q["content"] ?? "";
    var systems = HtmlUtils.GetSystemSelectList(systemId);
    Func<int, string> pageUrl = i => Url.Action("List", "OperationLog", new { systemId, userName, userIp, title, content, pageSize = list.PageSize, pageIndex = i });
%>
<h2>操作日志</h2>
<form method="get" action="<%= Url.Action("List", "OperationLog") %>">
    系统 <select name="systemId"><option value="">不限</option><% foreach (var o in systems) { %><option value="<%: o.Value %>"<%= o.Selected ? " selected=\"selected\"" : "" %>><%: o.Text %></option><% } %></select>
    用户 <input type="text" name="userName" value="<%: userName %>" size="10" />
    IP <input type="text" name="userIp" value="<%: userIp %>" size="12" />
    标题 <input type="text" name="title" value="<%: title %>" size="10" />
    内容 <input type="text" name="content" value="<%: content %>" size="10" />
    每页 <select name="pageSize"><% foreach (var o in HtmlUtils.GetPageSizeSelectListForSearch()) { %><option value="<%: o.Value %>"<%= o.Value == list.PageSize.ToString() ? " selected=\"selected\"" : "" %>><%: o.Text %></option><% } %></select>
    <input type="submit" value="查询" />
</form>
<table class="list">
    <tr><th>时间</th><th>系统</th><th>用户</th><th>IP</th><th>标题</th><th>内容</th></tr>
<% foreach (var log in list.Items) { var system = systems.FirstOrDefault(o => o.Value == log.SystemId.ToString()); %>
    <tr>
        <td><%= log.CreateDate %></td>
        <td><%: system == null ? log.SystemId.ToString() : system.Text %></td>
        <td><a href="<%= Url.Action("View", "User", new { id = log.UserId }) %>"><%: log.UserName %></a></td>
        <td><%: log.UserIp %></td>
        <td><%: log.Title %></td>
        <td><%: log.Content %></td>
    </tr>
<% } %>
</table>
<p>
    共 <%= list.RecordCount %> 条，第 <%= list.PageIndex %>/<%= list.PageCount %> 页
    <% if (list.PageIndex > 1) { %><a href="<%= pageUrl(1) %>">首页</a> <a href="<%= pageUrl(list.PageIndex - 1) %>">上一页</a><% } %>
    <% if (list.PageIndex < list.PageCount) { %><a href="<%= pageUrl(list.PageIndex + 1) %>">下一页</a> <a href="<%= pageUrl(list.PageCount) %>">末页</a><% } %>
</p>
</asp:Content>
