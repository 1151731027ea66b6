<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.MovPerson.web.Default" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>人员</title></head>
<body>
    <form id="form1" runat="server"></form>
</body>
</html>
