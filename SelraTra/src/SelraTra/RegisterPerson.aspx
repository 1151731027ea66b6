<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.RegisterPerson" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>个人会员注册</title></head>
<body>
    <form id="form1" runat="server">
        <label>姓名 <input type="text" id="MemberName" class="field" /></label>
        <label>手机 <input type="text" id="Mobile" class="field" onblur="chkUser(this.value)" /></label>
        <label>密码 <input type="password" id="PassWord" class="field" /></label>
        <label>单位类型
            <select id="CompanyType" class="field">
            <% foreach (System.Data.DataRow r in EnterpriseTypeDataTable.Rows) { %>
                <option value="<%= r["ParamValueID"] %>"><%= r["ParamValueName"] %></option>
            <% } %>
            </select>
        </label>
        <label>短信验证码 <input type="text" id="Code" class="field" /></label>
        <button type="button" onclick="sms()">发送验证码</button>
        <button type="button" onclick="regist()">注册</button>
        <div id="msg"></div>
    </form>
    <script type="text/javascript">
        function sms() {
            var xhr = new XMLHttpRequest();
            xhr.open('POST', 'RegisterPerson.aspx?Code=SendSMS', true);
            xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            xhr.onload = function () { document.getElementById('msg').innerHTML = JSON.parse(xhr.responseText).Summary; };
            xhr.send('Mobile=' + encodeURIComponent(document.getElementById('Mobile').value));
        }
        function chkUser(id) {
            SelraTra.RegisterPerson.ChkUser(id, function (res) {
                document.getElementById('msg').innerHTML = unescape(eval('(' + res.value + ')').Summary);
            });
        }
        function regist() {
            var parts = [], fs = document.querySelectorAll('.field');
            for (var i = 0; i < fs.length; i++) parts.push(fs[i].id + '\t' + fs[i].value);
            parts.push('RegisterID\t' + document.getElementById('Mobile').value);
            SelraTra.RegisterPerson.Regist(parts.join('㊣'), function (res) {
                var r = eval('(' + res.value + ')');
                if (r.Code == 100) location.href = 'Default.aspx';
                else document.getElementById('msg').innerHTML = unescape(r.Summary);
            });
        }
    </script>
</body>
</html>
