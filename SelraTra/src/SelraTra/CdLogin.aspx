<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.CdLogin" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员登录</title></head>
<body>
    <form id="loginForm" method="post" action="CdLogin.aspx?Code=1">
        <label>登录名 <input type="text" name="UserName" /></label>
        <label>密码 <input type="password" name="PassWord" /></label>
        <label><input type="radio" name="IsMember" value="1" checked="checked" />会员</label>
        <label><input type="radio" name="IsMember" value="0" />非会员</label>
        <button type="submit">登录</button>
    </form>
    <div id="msg"></div>
    <script type="text/javascript">
        // ?Code=1 回答 {"Code":..,"Summary":..}：大于 0 为登录成功
        document.getElementById('loginForm').onsubmit = function () {
            var f = this, xhr = new XMLHttpRequest(), data = [];
            for (var i = 0; i < f.elements.length; i++) {
                var e = f.elements[i];
                if (e.name && (e.type != 'radio' || e.checked)) data.push(encodeURIComponent(e.name) + '=' + encodeURIComponent(e.value));
            }
            xhr.open('POST', f.action, true);
            xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            xhr.onload = function () {
                var r = JSON.parse(xhr.responseText);
                if (r.Code > 0) { var m = /[?&]URL=([^&]*)/.exec(location.search); if (m && /^[\x00-\x20]*(\/\/|\/\\|\\|[a-z][a-z0-9+.-]*:)/i.test(decodeURIComponent(m[1]).replace(/[\t\n\r]/g, ''))) m = null; location.href = m ? decodeURIComponent(m[1]) : 'Default.aspx'; }
                else document.getElementById('msg').innerHTML = r.Summary || r.Message;
            };
            xhr.send(data.join('&'));
            return false;
        };
    </script>
</body>
</html>
