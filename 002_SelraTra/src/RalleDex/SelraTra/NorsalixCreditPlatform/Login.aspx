<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.NorsalixCreditPlatform.Login" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>诚信平台</title></head>
<body>
    <form id="form1" runat="server">
        <div id="checkdiv" runat="server">
            <input type="text" id="UserName" name="UserName" />
            <input type="password" id="PassWord" name="PassWord" />
            <input type="text" id="CheckCode" name="CheckCode" /><img src="/MakeCheckImage.aspx" alt="" />
        </div>
        <ul>
            <asp:Repeater ID="rptNewsList" runat="server">
                <ItemTemplate>
                    <li><a href="NewInfoContent.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a></li>
                </ItemTemplate>
            </asp:Repeater>
        </ul>
        <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="10" OnPageChanged="AspNetPager_PageChanged" />
    </form>
</body>
</html>
