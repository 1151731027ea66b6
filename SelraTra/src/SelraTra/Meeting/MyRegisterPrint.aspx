<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Meeting.MyRegisterPrint" %>
<!DOCTYPE html>
<html>
<head><title>报到通知</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Literal ID="litContent" runat="server" />
    </form>
</body>
</html>
