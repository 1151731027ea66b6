<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.InvestPage" %>
<!DOCTYPE html>
<html>
<head><title>会员表决</title></head>
<body>
<form id="form1" runat="server">
    <p>单位：<%= CompanyName %>　总经理：<%= GeneralManager %></p>
    <asp:Button ID="agree" runat="server" Text="同意" OnClick="agree_Click" />
    <asp:Button ID="disagree" runat="server" Text="不同意" OnClick="disagree_Click" />
</form>
</body>
</html>
