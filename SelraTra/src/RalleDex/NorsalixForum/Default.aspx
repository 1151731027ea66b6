<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.NorsalixForum.Default" %>
<!DOCTYPE html>
<html>
<head><title>论坛</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
