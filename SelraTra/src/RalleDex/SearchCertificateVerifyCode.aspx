<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SearchCertificateVerifyCode" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>证书查看验证</title></head>
<body>
    <% if (Status == 2) { %><p>证书不存在</p><% } else if (Status == 3) { %><p>证书未登记有效手机号</p><% } else { %>
    <p>验证码将发送到 <span id="mobile"><%= Mobile %></span></p>
    <form id="verifyForm" method="post" action="SearchCertificateVerifyCode.aspx?Code=3&amp;CertID=<%= HttpUtility.UrlEncode(Request["CertID"]) %>">
        <input type="text" id="VerificationCode" name="VerificationCode" />
        <button type="button" onclick="post(this.form, 'SearchCertificateVerifyCode.aspx?Code=2&amp;CertID=<%= HttpUtility.UrlEncode(Request["CertID"]) %>')">发送验证码</button>
        <button type="submit">查看证书</button>
    </form>
    <script type="text/javascript">
        // Code=2 把验证码发到证书登记的手机；Code=3 核对验证码，对了回答的 Message 即打开证书的 CertID
        document.getElementById('verifyForm').onsubmit = function () { return post(this); };
        function post(f, sms) {
            var x = new XMLHttpRequest();
            x.open('POST', sms || f.action, true);
            x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            x.onload = function () {
                var r = JSON.parse(x.responseText);
                if (!sms && r.Code == 100) location.href = 'CertificateShow.aspx?CertID=' + encodeURIComponent(r.Message);
                else alert(r.Summary || r.Message);
            };
            x.send('VerificationCode=' + encodeURIComponent(f.elements.VerificationCode.value));
            return false;
        }
    </script>
    <% } %>
</body>
</html>
