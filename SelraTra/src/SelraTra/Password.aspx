<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Password" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="HfLeftMenu" Src="~/SelraTra/UserControl/HfLeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="NorsalixLeftMenu" Src="~/SelraTra/UserControl/NorsalixLeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>修改密码</title></head>
<body>
    <form id="form1" runat="server">
        <% if (RegType == 10) { %><uc:HfLeftMenu ID="HfLeftMenu1" runat="server" /><% } else if (RegType == 13) { %><uc:NorsalixLeftMenu ID="NorsalixLeftMenu1" runat="server" /><% } else { %><uc:LeftMenu ID="LeftMenu1" runat="server" /><% } %>
        <div><%= Session["MemberName"] %></div>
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
                var r = eval('(' + res.value + ')');
                document.getElementById('msg').innerHTML = unescape(r.text);
            });
        }
    </script>
</body>
</html>
