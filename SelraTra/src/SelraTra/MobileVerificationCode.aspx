<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.MobileVerificationCode" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>短信验证登录</title></head>
<body>
    <form id="form1" runat="server">
        <label>登录名 <input type="text" name="UserName" /></label>
        <label>密码 <input type="password" name="PassWord" /></label>
        <label>手机 <input type="text" name="RegisterMobile" /></label>
        <label>验证码 <input type="text" name="VerificationCode" /></label>
        <button type="submit" formaction="MobileVerificationCode.aspx?Code=2">发送验证码</button>
        <button type="submit" formaction="MobileVerificationCode.aspx?Code=3">登录</button>
    </form>
</body>
</html>
