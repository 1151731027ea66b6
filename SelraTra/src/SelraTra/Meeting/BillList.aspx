<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Meeting.BillList" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>我的发票</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <form id="form1" runat="server">
        <h2>会议发票</h2>
        <table class="gridlist" id="meetingBills">
            <tr><th>会议</th><th>单位</th><th>发票抬头</th><th>税号</th><th>金额</th><th>发票类型</th><th>状态</th><th>发票</th></tr>
            <asp:Repeater ID="rptIntegral" runat="server">
                <ItemTemplate>
                    <tr><td><%# Eval("Title") %></td><td><%# Eval("companyname") %></td><td><%# Eval("BillCompanyName") %></td><td><%# Eval("BillTaxpayer") %></td><td><%# Eval("BillMoney") %></td><td><%# Eval("BillTypeName") %></td><td><%# Eval("BillStateName") %></td><td><%# Eval("abillurl") %></td></tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <h2>培训发票</h2>
        <table class="gridlist" id="trainingBills">
            <tr><th>培训</th><th>单位</th><th>发票抬头</th><th>税号</th><th>金额</th><th>发票类型</th><th>状态</th><th>发票</th></tr>
            <asp:Repeater ID="rptIntegral_training" runat="server">
                <ItemTemplate>
                    <tr><td><%# Eval("Title") %></td><td><%# Eval("companyname") %></td><td><%# Eval("BillCompanyName") %></td><td><%# Eval("BillTaxpayer") %></td><td><%# Eval("BillMoney") %></td><td><%# Eval("BillTypeName") %></td><td><%# Eval("BillStateName") %></td><td><%# Eval("abillurl") %></td></tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
    </form>
</body>
</html>
