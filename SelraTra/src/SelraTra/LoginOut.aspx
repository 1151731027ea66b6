<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.LoginOut" %>
<!DOCTYPE html>
<html>
<head><title>退出</title></head>
<body><form id="form1" runat="server"></form></body>
</html>
