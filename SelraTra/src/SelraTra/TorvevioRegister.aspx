<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.TorvevioRegister" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员注册</title></head>
<body>
    <form id="form1" runat="server">
        <label>登录名 <input type="text" id="RegisterID" class="field" onblur="chkUser(this.value)" /></label>
        <label>密码 <input type="password" id="PassWord" class="field" /></label>
        <label>单位名称 <input type="text" id="MemberName" class="field" /></label>
        <label>手机 <input type="text" id="Mobile" class="field" /></label>
        <button type="button" onclick="regist()">注册</button>
        <div id="msg"></div>
    </form>
    <script type="text/javascript">
        // 保存串：字段名与值以 Tab 分开，字段之间以“㊣”分开（PublicFunction.Str2HashTable）
        function chkUser(id) {
            SelraTra.Register.ChkUser(id, function (res) {
                document.getElementById('msg').innerHTML = unescape(eval('(' + res.value + ')').text);
            });
        }
        function regist() {
            var parts = [], fs = document.querySelectorAll('.field');
            for (var i = 0; i < fs.length; i++) parts.push(fs[i].id + '\t' + fs[i].value);
            SelraTra.Register.Regist(parts.join('㊣'), function (res) {
                var r = eval('(' + res.value + ')');
                if (r.value == 0) location.href = 'Default.aspx';
                else document.getElementById('msg').innerHTML = unescape(r.text);
            });
        }
    </script>
</body>
</html>
