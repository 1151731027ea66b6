<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SearchCertificateVerify" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>证书查询</title></head>
<body>
    <form id="form1" runat="server"></form>
    <script>
        function verify(query) { RalleDex.SearchCertificateVerify.CertificateVerify(function () { location.href = "SearchCertificate.aspx?" + query; }); }
    </script>
</body>
</html>
