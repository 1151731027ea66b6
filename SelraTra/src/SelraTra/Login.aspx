<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Login" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员登录</title></head>
<body>
    <form id="loginForm" method="post" action="Login.aspx?Code=1">
        <label>登录名 <input type="text" name="UserName" id="UserName" /></label>
        <label>密码 <input type="password" name="PassWord" id="PassWord" /></label>
        <label><input type="radio" name="IsMember" value="1" checked="checked" />会员</label>
        <label><input type="radio" name="IsMember" value="0" />非会员</label>
        <button type="submit">登录</button>
        <a href="Register.aspx">注册</a>
    </form>
    <h3>个人会员</h3>
    <form id="mobileForm" method="post" action="Login.aspx?Code=2">
        <label>手机 <input type="text" name="Mobile" /></label>
        <label>密码 <input type="password" name="PassWord" /></label>
        <button type="submit">登录</button>
        <a href="RegisterPerson.aspx">注册</a>
    </form>
    <form id="smsForm" method="post" action="Login.aspx?Code=3">
        <label>手机 <input type="text" name="Mobile" /></label>
        <label>短信验证码 <input type="text" name="SMS" /></label>
        <button type="button" onclick="post(this.form, 'Login.aspx?Code=31')">发送验证码</button>
        <button type="submit">验证码登录</button>
    </form>
    <div id="msg"></div>
    <script type="text/javascript">
        // Code=1（单位）、2（手机与密码）、3（手机与短信验证码）回答 {"Code":..,"Summary":..}：大于 0 为登录成功（666/667 另提示修改密码）
        function login() { return post(this); }
        document.getElementById('loginForm').onsubmit = login;
        document.getElementById('mobileForm').onsubmit = login;
        document.getElementById('smsForm').onsubmit = login;
        // Code=31 把验证码发到手机，回答的 Summary 显示出来
        function post(f, sms) {
            var xhr = new XMLHttpRequest();
            xhr.open('POST', sms || f.action, true);
            xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            xhr.onload = function () {
                var r = JSON.parse(xhr.responseText);
                if (sms) document.getElementById('msg').innerHTML = r.Summary || r.Message;
                else if (r.Code > 0) {
                    if (r.Code == 666 || r.Code == 667) alert(r.Summary);
                    var m = /[?&]URL=([^&]*)/.exec(location.search); if (m && /^[\x00-\x20]*(\/\/|\/\\|\\|[a-z][a-z0-9+.-]*:)/i.test(decodeURIComponent(m[1]).replace(/[\t\n\r]/g, ''))) m = null;
                    location.href = m ? decodeURIComponent(m[1]) : 'Default.aspx';
                } else document.getElementById('msg').innerHTML = r.Summary || r.Message;
            };
            var data = [];
            for (var i = 0; i < f.elements.length; i++) {
                var e = f.elements[i];
                if (e.name && (e.type != 'radio' || e.checked)) data.push(encodeURIComponent(e.name) + '=' + encodeURIComponent(e.value));
            }
            xhr.send(data.join('&'));
            return false;
        }
    </script>
</body>
</html>
