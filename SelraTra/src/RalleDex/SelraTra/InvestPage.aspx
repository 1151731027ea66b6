<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.InvestPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员一键表决</title></head>
<body>
    <form id="form1" runat="server">
        <p>参与单位：<%= HttpUtility.HtmlEncode(CompanyName) %>　总经理：<%= HttpUtility.HtmlEncode(GeneralManager) %></p>
        <asp:Button ID="agree" runat="server" Text="同意" OnClick="agree_Click" />
        <asp:Button ID="disagree" runat="server" Text="不同意" OnClick="disagree_Click" />
    </form>
</body>
</html>
