<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Password_Cre" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu_Cre" Src="~/SelraTra/UserControl/LeftMenu_Cre.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>修改密码</title></head>
<body>
    <form id="form1" runat="server">
        <uc:LeftMenu_Cre ID="LeftMenu1" runat="server" />
        <label>原密码 <input type="password" id="oldpassword" class="field" /></label>
        <label>新密码 <input type="password" id="password" class="field" /></label>
        <button type="button" onclick="save()">保存</button>
        <div id="msg"></div>
    </form>
    <script type="text/javascript">
        function save() {
            var parts = [], fs = document.querySelectorAll('.field');
            for (var i = 0; i < fs.length; i++) parts.push(fs[i].id + '\t' + fs[i].value);
            SelraTra.Password.Save(parts.join('㊣'), function (res) {
                document.getElementById('msg').innerHTML = unescape(eval('(' + res.value + ')').text);
            });
        }
    </script>
</body>
</html>
