<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.NorsalixCreditPlatform.Login" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head><title>登录</title></head>
<body>
    <form id="form1" runat="server">
        <div id="checkdiv" runat="server"></div>
        <asp:Repeater ID="rptNewsList" runat="server">
            <ItemTemplate><p><%# Eval("Title") %></p></ItemTemplate>
        </asp:Repeater>
        <webdiyer:AspNetPager ID="aspNetPager" runat="server" OnPageChanged="AspNetPager_PageChanged" />
    </form>
</body>
</html>
