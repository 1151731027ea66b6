<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Material.MailList" %>
<%@ Register Src="~/SelraTra/UserControl/LeftMenu.ascx" TagPrefix="uc" TagName="LeftMenu" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>邮件记录</title></head>
<body>
    <form id="form1" runat="server">
        <uc:LeftMenu ID="LeftMenu1" runat="server" />
        <table>
            <tr><th>标题</th><th>快递公司</th><th>单号</th><th>寄出日期</th></tr>
            <asp:Repeater ID="rptNewsList" runat="server">
                <ItemTemplate>
                    <tr><td><a href="MailDetail.aspx?id=<%# Eval("ID") %>"><%# SubTitle(Eval("Title")) %></a></td><td><%# Eval("ExpressCompany") %></td>
                        <td><%# Eval("ExpressNo") %></td><td><%# Eval("SendDate", "{0:yyyy-MM-dd}") %></td></tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="15" OnPageChanged="AspNetPager_PageChanged" />
    </form>
</body>
</html>
