<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.NorsalixCreditPlatform.Login" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>登录</title></head>
<body>
<form id="form1" runat="server">
    <div id="checkdiv" runat="server"></div>
    <asp:Repeater ID="rptNewsList" runat="server">
        <ItemTemplate><div><a href="NewInfoContent.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <%# Eval("NewsDate") %></div></ItemTemplate>
    </asp:Repeater>
    <webdiyer:AspNetPager ID="aspNetPager" runat="server" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
</form>
<form id="loginForm">
    <p>用户名 <input name="UserName" /></p>
    <p>密码 <input type="password" name="PassWord" /></p>
    <p>校验码 <input name="CheckCode" /> <img id="checkImg" src="<%= ResolveUrl("~/MakeCheckImage.aspx") %>" alt="校验码" onclick="this.src = this.src.split('?')[0] + '?' + Math.random()" /></p>
    <input type="button" value="登录" onclick="login(this.form, 1)" /> <input type="button" value="注册" onclick="login(this.form, 2)" />
</form>
<script type="text/javascript">
    // 登录（Code=1，要校验码）或注册（Code=2）；成功进入信用平台首页，否则显示原因并换一张校验码；注册时显示回答
    function login(f, code) {
        var x = new XMLHttpRequest();
        x.open("POST", "?Code=" + code);
        x.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
        x.onload = function () {
            var r = JSON.parse(x.responseText);
            if (r.Code != 11 || code == 2) alert(String(r.Summary).replace(/^1-"/, ""));
            if (r.Code == 11) location.href = "HomePage.aspx";
            else document.getElementById("checkImg").onclick();
        };
        x.send("UserName=" + encodeURIComponent(f.UserName.value) + "&PassWord=" + encodeURIComponent(f.PassWord.value) + "&CheckCode=" + encodeURIComponent(f.CheckCode.value));
    }
</script>
</body>
</html>
