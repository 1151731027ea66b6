<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Training.download" %>
<!DOCTYPE html>
<html>
<head><title>下载</title></head>
<body>
    <form id="form1" runat="server"></form>
</body>
</html>
