<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Activity.Notice" %>
<!DOCTYPE html>
<html>
<head><title>活动须知</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
