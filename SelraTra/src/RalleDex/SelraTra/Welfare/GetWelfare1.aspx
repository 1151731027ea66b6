<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Welfare.GetWelfare1" %>
<!DOCTYPE html>
<html>
<head><title>会员福利</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
