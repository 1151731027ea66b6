<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.DefencePage" %>
<!DOCTYPE html>
<html>
<head><title>提示</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
