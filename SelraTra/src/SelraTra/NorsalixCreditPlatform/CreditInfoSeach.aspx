<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.NorsalixCreditPlatform.CreditInfoSeach" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>信用公示</title></head>
<body>
    <form id="form1" runat="server">
        <input type="text" name="companyName" />
        <input type="text" name="province" />
        <input type="text" name="creditRating" />
        <input type="text" name="year" />
        <input type="button" id="btnSearch" runat="server" value="查询" />
        <input type="button" id="btnClear" runat="server" value="清空" />
        <table>
            <tr><th>企业名称</th><th>信用等级</th><th>评级年度</th></tr>
            <asp:Repeater ID="rptCreditList" runat="server">
                <ItemTemplate>
                    <tr><td><%# Eval("CompanyName") %></td><td><%# Eval("CreditRating") %></td><td><%# Eval("RatingYear") %></td></tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="10" OnPageChanged="AspNetPager_PageChanged" />
    </form>
</body>
</html>
