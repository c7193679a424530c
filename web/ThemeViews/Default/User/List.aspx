<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="Dalnetec.Business" %>
<%@ Import Namespace="Dalnetec.Model" %>
<asp:Content ContentPlaceHolderID="title" runat="server">用户管理</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<%
    var list = (KudySharp.Utility.PagedList<UserModel>)Model;
    string userName = Request.QueryString["userName"] ?? "", gender = Request.QueryString["gender"] ?? "", status = Request.QueryString["status"] ?? "";
    Func<int, string> pageUrl = i => Url.Action("List", "User", new { userName, gender, status, pageSize = list.PageSize, pageIndex = i });
%>
<script type="text/javascript" src="<%= Url.ThemeFile("admin.js") %>"></script>
<h2>用户管理</h2>
<form method="get" action="<%= Url.Action("List", "User") %>">
    用户 <input type="text" name="userName" value="<%: userName %>" />
    性别 <select name="gender"><% foreach (var o in HtmlUtils.GetUserGenderSelectListForSearch()) { %><option value="<%: o.Value %>"<%= o.Value == gender ? " selected=\"selected\"" : "" %>><%: o.Text %></option><% } %></select>
    状态 <select name="status"><% foreach (var o in HtmlUtils.GetUserStatusSelectListForSearch()) { %><option value="<%: o.Value %>"<%= o.Value == status ? " selected=\"selected\"" : "" %>><%: o.Text %></option><% } %></select>
    每页 <select name="pageSize"><% foreach (var o in HtmlUtils.GetPageSizeSelectListForSearch()) { %><option value="<%: o.Value %>"<%= o.Value == list.PageSize.ToString() ? " selected=\"selected\"" : "" %>><%: o.Text %></option><% } %></select>
    <input type="submit" value="查询" />
</form>
<p>
    <a href="<%= Url.Action("Add", "User") %>">新增用户</a> |
    <input type="button" value="删除" onclick="if (confirm('确定删除选中的用户？')) postJson('<%= Url.Action("Delete", "User") %>', { ids: checkedValues('ids') }, function () { location.reload(); });" />
    <input type="button" value="设为正常" onclick="postJson('<%= Url.Action("SetStatus", "User") %>', { ids: checkedValues('ids'), status: '<%= UserStatus.Natural %>' }, function () { location.reload(); });" />
    <input type="button" value="设为禁用" onclick="postJson('<%= Url.Action("SetStatus", "User") %>', { ids: checkedValues('ids'), status: '<%= UserStatus.Disabled %>' }, function () { location.reload(); });" />
</p>
<table class="list">
    <tr><th><input type="checkbox" onclick="checkAll(this.checked);" /></th><th>用户</th><th>姓名</th><th>性别</th><th>邮箱</th><th>手机</th><th>状态</th><th>创建时间</th><th>操作</th></tr>
<% foreach (var u in list.Items) { %>
    <tr>
        <td><input type="checkbox" name="ids" value="<%= u.Id %>" /></td>
        <td><a href="<%= Url.Action("View", "User", new { id = u.Id }) %>"><%: u.UserName %></a></td>
        <td><%: u.RealName %></td>
        <td><%= u.Gender.ToText() %></td>
        <td><%: u.Email %></td>
        <td><%: u.Mobile %></td>
        <td><%= u.Status.ToText() %></td>
        <td><%= u.CreateDate %></td>
        <td>
            <a href="<%= Url.Action("Edit", "User", new { id = u.Id }) %>">编辑</a>
            <a href="<%= Url.Action("EditLoginLimit", "User", new { userId = u.Id, systemId = Guid.Empty }) %>">登录限制</a>
            <a href="<%= Url.Action("EditRole", "User", new { userId = u.Id, systemId = Guid.Empty }) %>">角色</a>
            <a href="<%= Url.Action("EditPermission", "User", new { userId = u.Id, systemId = Guid.Empty }) %>">权限</a>
            <a href="<%= Url.Action("EditTempPermission", "User", new { userId = u.Id, systemId = Guid.Empty }) %>">临时权限</a>
        </td>
    </tr>
<% } %>
</table>
<p>
    共 <%= list.RecordCount %> 条，第 <%= list.PageIndex %>/<%= list.PageCount %> 页
    <% if (list.PageIndex > 1) { %><a href="<%= pageUrl(1) %>">首页</a> <a href="<%= pageUrl(list.PageIndex - 1) %>">上一页</a><% } %>
    <% if (list.PageIndex < list.PageCount) { %><a href="<%= pageUrl(list.PageIndex + 1) %>">下一页</a> <a href="<%= pageUrl(list.PageCount) %>">末页</a><% } %>
</p>
<script type="text/javascript">
    function checkAll(on) {
        var boxes = document.getElementsByName('ids');
        for (var i = 0; i < boxes.length; i++) boxes[i].checked = on;
    }
</script>
</asp:Content>
