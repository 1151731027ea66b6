<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Association.MemberInfoPrint" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>入会申请表打印</title></head>
<body>
<form id="form1" runat="server">
    <asp:Literal ID="litContent" runat="server" />
    <table class="contacts"><%= otherContactstr %></table>
</form>
</body>
</html>
