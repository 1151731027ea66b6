<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.Material.MaterialBookExpress" %>
<!DOCTYPE html>
<html>
<head><title>资料征订</title>
<meta name="viewport" content="width=device-width, initial-scale=1" />
</head>
<body>
<form id="form1" runat="server">
    <p><asp:Literal ID="ExpressList" runat="server" /></p>
</form>
</body>
</html>
