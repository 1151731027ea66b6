<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Integral.Default" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>积分排名</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <form id="Form1" runat="server">
        <p>我的积分：<span id="myScore"><%= sorce %></span>　排名：<span id="myRank"><%= rank %></span></p>
        <select id="year" runat="server"></select>
        <asp:CheckBox ID="CheckBox1" runat="server" Text="显示全部单位" />
        <asp:Button ID="search" runat="server" Text="查询" OnClick="search_Click" />
        <table class="gridlist" id="integralList">
            <tr><th>名次</th><th>单位</th><th>积分</th><th></th></tr>
            <asp:Repeater ID="rptIntegral" runat="server">
                <ItemTemplate>
                    <tr<%# GetCssStr(Eval("Memberid")) %>><td><%# Eval("ranking") %></td><td><%# Eval("CompanyName") %></td><td><%# Eval("IntegralSum") %></td><td><a href="Detail.aspx?ID=<%# Eval("Memberid") %>&Term=<%= year.Value %>">明细</a></td></tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
    </form>
</body>
</html>
