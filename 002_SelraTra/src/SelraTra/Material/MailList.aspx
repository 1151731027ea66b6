<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Material.MailList" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<%@ Register TagPrefix="webdiyer" Namespace="Wuqi.Webdiyer" Assembly="AspNetPager" %>
<!DOCTYPE html>
<html>
<head><title>邮寄记录</title></head>
<body>
<form id="form1" runat="server">
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <table id="mailList">
        <tr><th>发货内容</th><th>物流公司</th><th>发货单号</th><th>发货时间</th></tr>
        <asp:Repeater ID="rptNewsList" runat="server">
            <ItemTemplate>
                <tr>
                    <td><a href="MailDetail.aspx?id=<%# Eval("ID") %>"><%# SubTitle(Eval("Title")) %></a></td>
                    <td><%# Eval("ExpressCompany") %></td>
                    <td><%# Eval("ExpressNo") %></td>
                    <td><%# Eval("ExpressDate", "{0:yyyy-MM-dd}") %></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="15" OnPageChanged="AspNetPager_PageChanged" />
</form>
</body>
</html>
