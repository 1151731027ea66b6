<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.NorsalixCreditPlatform.ModifyPwd" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>修改密码</title></head>
<body>
    <form id="pwdForm" method="post" action="ModifyPwd.aspx?Code=1">
        <label>原密码 <input type="password" id="oldpassword" /></label>
        <label>新密码 <input type="password" id="password" /></label>
        <input type="hidden" name="Str" id="Str" />
        <button type="submit">保存</button>
    </form>
    <script type="text/javascript">
        // Str 为保存串：字段名与值以 Tab 分开，字段之间以“㊣”分开
        document.getElementById('pwdForm').onsubmit = function () {
            document.getElementById('Str').value = 'oldpassword\t' + document.getElementById('oldpassword').value + '㊣password\t' + document.getElementById('password').value;
        };
    </script>
</body>
</html>
