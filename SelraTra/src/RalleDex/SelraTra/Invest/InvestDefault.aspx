<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Invest.InvestDefault" %>
<%@ Register TagPrefix="uc" TagName="NorsalixLeftMenu" Src="~/SelraTra/UserControl/NorsalixLeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>问卷调查</title></head>
<body>
<form id="form1" runat="server">
    <uc:NorsalixLeftMenu ID="NorsalixLeftMenu1" runat="server" />
    <ul id="investList">
        <asp:Repeater ID="rptInvest" runat="server">
            <ItemTemplate>
                <li><a href="InvestList.aspx?InvestType=<%# Eval("InvestType") %>"><%# Eval("PlanName") %></a></li>
            </ItemTemplate>
        </asp:Repeater>
    </ul>
</form>
</body>
</html>
