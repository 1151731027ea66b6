<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.PrireVan.QuaderioNotice" %>
<!DOCTYPE html>
<html>
<head><title>入会须知</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
