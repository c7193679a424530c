<%@ Page Language="C#" Inherits="KudySharp.Web.Mtv.ViewPage" MasterPageFile="~/ThemeViews/Default/Site.Master" %>
<asp:Content ContentPlaceHolderID="title" runat="server">登录</asp:Content>
<asp:Content ContentPlaceHolderID="main" runat="server">
<h1>Dalnetec 单点登录</h1>
<form id="loginForm" method="post" action="<%= Url.Action("Login", "Account") %>" onsubmit="return login();">
    <p><label>用户名 <input type="text" name="userName" /></label></p>
    <p><label>密码 <input type="password" name="password" /></label></p>
    <p><label>验证码 <input type="text" name="verifyCode" size="6" /></label>
        <img id="verifyImage" src="<%= Url.Action("VerifyImage", "Account") %>" alt="验证码" onclick="newVerifyImage();" title="看不清？换一张" /></p>
    <p><label><input type="checkbox" name="rememberMe" value="true" /> 记住我</label></p>
    <p><input type="submit" value="登录" /></p>
</form>
<script type="text/javascript">
    function newVerifyImage() {
        document.getElementById('verifyImage').src = '<%= Url.Action("VerifyImage", "Account") %>?t=' + new Date().getTime();
    }
    function login() {
        var form = document.getElementById('loginForm');
        var xhr = new XMLHttpRequest();
        xhr.open('POST', form.action);
        xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
        xhr.onload = function () {
            var answer = JSON.parse(xhr.responseText);
            if (answer.result == 1) {
                window.top.location.href = '/';
            } else if (answer.result == 2) {
                newVerifyImage();
                jBox.tip('验证码已失效，请输入新的验证码！', 'error');
            } else if (answer.result == 3) {
                newVerifyImage();
                jBox.tip('验证码不正确！', 'error');
            } else {
                newVerifyImage();
                jBox.tip(answer.message, 'error');
            }
        };
        var fields = [];
        for (var i = 0; i < form.elements.length; i++) {
            var e = form.elements[i];
            if (!e.name || (e.type == 'checkbox' && !e.checked)) continue;
            fields.push(encodeURIComponent(e.name) + '=' + encodeURIComponent(e.value));
        }
        xhr.send(fields.join('&'));
        return false;
    }
</script>
</asp:Content>
