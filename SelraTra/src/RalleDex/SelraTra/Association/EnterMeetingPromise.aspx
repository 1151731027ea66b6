<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Association.EnterMeetingPromise" %>
<!DOCTYPE html>
<html>
<head><title>入会承诺</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
