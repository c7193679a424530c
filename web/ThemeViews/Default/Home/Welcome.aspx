<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<asp:Content ContentPlaceHolderID="title" runat="server">欢迎</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<% var user = Dalnetec.Business.ServiceContext.Current.User; %>
<h2>欢迎，<%= HttpUtility.HtmlEncode(user.Profile.UserName) %></h2>
<p>本次登录：<%= user.LoginState.NowLoginDate %>（<%= HttpUtility.HtmlEncode(user.LoginState.NowLoginIp) %>），
   上次登录：<%= user.LoginState.LastLoginDate %>（<%= HttpUtility.HtmlEncode(user.LoginState.LastLoginIp) %>），
   登录次数：<%= user.LoginState.LoginCount %></p>
<p>角色：<% foreach (var role in user.Roles) { %><%= HttpUtility.HtmlEncode(role.Name) %> <% } %></p>
<p><input type="button" value="刷新我的权限" onclick="refreshPermissions();" /></p>
<script type="text/javascript">
    function refreshPermissions() {
        var xhr = new XMLHttpRequest();
        xhr.open('POST', '<%= Url.Action("Welcome", "Home") %>');
        xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
        xhr.onload = function () {
            var answer = JSON.parse(xhr.responseText);
            top.jBox.tip(answer.message, answer.result == 1 ? 'success' : 'error');
        };
        xhr.send('refreshLoginedUser=true');
    }
</script>
</asp:Content>
