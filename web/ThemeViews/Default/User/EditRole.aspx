<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="Dalnetec.Business" %>
<%@ Import Namespace="Dalnetec.Model" %>
<asp:Content ContentPlaceHolderID="title" runat="server">用户角色</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<%
    string userId = Request["userId"], systemId = Request["systemId"];
    var leftRoles = (List<RoleModel>)ViewData["LeftRoles"];
    var rightRoles = (List<RoleModel>)ViewData["RightRoles"];
%>
<h2>用户角色：<%: ViewData["UserName"] %></h2>
<form method="post" action="<%= Url.Action("EditRole", "User") %>" onsubmit="selectAll();">
    <input type="hidden" name="userId" value="<%: userId %>" />
    <p>系统 <select name="systemId" onchange="location.href = '<%= Url.Action("EditRole", "User") %>?userId=<%: userId %>&systemId=' + this.value;">
        <option value="">请选择系统</option>
        <% foreach (var o in HtmlUtils.GetSystemSelectList(systemId)) { %><option value="<%: o.Value %>"<%= o.Selected ? " selected=\"selected\"" : "" %>><%: o.Text %></option><% } %>
    </select></p>
    <% if ((bool)ViewData["NoSystemRoles"]) { %><p>该系统还没有角色。</p><% } %>
    <table>
        <tr><th>可选角色</th><th></th><th>已有角色</th></tr>
        <tr>
            <td><select id="leftRoles" multiple="multiple" size="10" style="min-width:150px;"><% foreach (var r in leftRoles) { %><option value="<%= r.Id %>"><%: r.Name %></option><% } %></select></td>
            <td><input type="button" value="&gt;&gt;" onclick="move('leftRoles', 'roleIds');" /><br /><input type="button" value="&lt;&lt;" onclick="move('roleIds', 'leftRoles');" /></td>
            <td><select id="roleIds" name="roleIds" multiple="multiple" size="10" style="min-width:150px;"><% foreach (var r in rightRoles) { %><option value="<%= r.Id %>"><%: r.Name %></option><% } %></select></td>
        </tr>
    </table>
    <p><input type="submit" value="保存" /> <a href="<%= Url.Action("List", "User") %>">返回</a></p>
</form>
<script type="text/javascript">
    function move(from, to) {
        var a = document.getElementById(from), b = document.getElementById(to);
        for (var i = a.options.length - 1; i >= 0; i--) if (a.options[i].selected) b.appendChild(a.options[i]);
    }
    // 提交右边列表的全部角色
    function selectAll() {
        var list = document.getElementById('roleIds');
        for (var i = 0; i < list.options.length; i++) list.options[i].selected = true;
    }
</script>
</asp:Content>
