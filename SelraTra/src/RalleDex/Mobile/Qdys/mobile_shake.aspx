<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.Qdys.mobile_shake" %>
<!DOCTYPE html>
<html>
<head><title>摇一摇</title></head>
<body>
    <form id="form1" runat="server">
        <div id="shake"></div>
    </form>
</body>
</html>
