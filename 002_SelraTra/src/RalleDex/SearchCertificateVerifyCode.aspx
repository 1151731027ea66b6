<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SearchCertificateVerifyCode" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>证书查看验证</title></head>
<body>
    <% if (Status == 2) { %><p>证书不存在</p><% } else if (Status == 3) { %><p>证书未登记有效手机号</p><% } else { %>
    <p>验证码将发送到 <span id="mobile"><%= Mobile %></span></p>
    <input type="text" id="VerificationCode" />
    <% } %>
</body>
</html>
