<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Association.MemberCertificate" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员证书</title></head>
<body>
    <h1>会员证书</h1>
    <table data-type="<%= cID %>">
        <tr><td>会员单位</td><td><asp:Label ID="MemberName" runat="server" /></td></tr>
        <tr><td>会员证号</td><td><asp:Label ID="MemberNo" runat="server" /></td></tr>
        <tr><td>会员类型</td><td><asp:Label ID="MemberType" runat="server" /></td></tr>
        <tr><td>入会日期</td><td><asp:Label ID="MemberDate" runat="server" /></td></tr>
        <tr><td>有效期至</td><td><asp:Label ID="effectiveDate" runat="server" /></td></tr>
    </table>
    <a id="memberInfo" href="<%= memberInfoUrl %>">会员信息</a>
</body>
</html>
