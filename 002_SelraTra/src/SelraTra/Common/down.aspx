<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Common.down" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>附件下载</title></head>
<body>
    <form id="form1" runat="server"></form>
</body>
</html>
