<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="Dalnetec.Business" %>
<%@ Import Namespace="Dalnetec.Model" %>
<asp:Content ContentPlaceHolderID="title" runat="server">登录限制</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<%
    var limit = (LoginLimitModel)Model;
    string userId = Request["userId"], systemId = Request["systemId"];
    bool stored = limit.SystemId != Guid.Empty; // 没有记录时不限制登录
%>
<h2>登录限制：<%: ViewData["UserName"] %></h2>
<form method="post" action="<%= Url.Action("EditLoginLimit", "User") %>">
    <input type="hidden" name="userId" value="<%: userId %>" />
    <p>系统 <select name="systemId" onchange="location.href = '<%= Url.Action("EditLoginLimit", "User") %>?userId=<%: userId %>&systemId=' + this.value;">
        <option value="">请选择系统</option>
        <% foreach (var o in HtmlUtils.GetSystemSelectList(systemId)) { %><option value="<%: o.Value %>"<%= o.Selected ? " selected=\"selected\"" : "" %>><%: o.Text %></option><% } %>
    </select></p>
    <p><label><input type="checkbox" name="loginEnabled" value="true"<%= !stored || limit.LoginEnabled ? " checked=\"checked\"" : "" %> /> 允许登录</label></p>
    <p><label><input type="checkbox" name="ipLimited" value="true"<%= limit.IpLimited ? " checked=\"checked\"" : "" %> /> 限制IP</label>
       <label>允许的IP（用 | 分隔） <input type="text" name="allowedIpSet" value="<%: limit.AllowedIpSet %>" size="40" /></label></p>
    <p><label><input type="checkbox" name="timeLimited" value="true"<%= limit.TimeLimited ? " checked=\"checked\"" : "" %> /> 限制时间段</label>
       <label>从 <input type="text" name="allowedBeginTimeOfDay" value="<%= limit.AllowedBeginTimeOfDay.ToString(@"hh\:mm\:ss") %>" size="8" /></label>
       <label>到 <input type="text" name="allowedEndTimeOfDay" value="<%= stored ? limit.AllowedEndTimeOfDay.ToString(@"hh\:mm\:ss") : "23:59:59" %>" size="8" /></label></p>
    <p><input type="submit" value="保存" /> <a href="<%= Url.Action("List", "User") %>">返回</a></p>
</form>
</asp:Content>
