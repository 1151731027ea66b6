<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Activity.download" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>下载</title></head>
<body>
    <form id="form1" runat="server"></form>
</body>
</html>
