<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.NorsalixCreditPlatform.Login" %>
<%@ Register TagPrefix="webdiyer" Namespace="Wuqi.Webdiyer" Assembly="AspNetPager" %>
<!DOCTYPE html>
<html>
<head><title>登录</title></head>
<body>
<form id="form1" runat="server">
    <div id="checkdiv" runat="server"></div>
    <asp:Repeater ID="rptNewsList" runat="server">
        <ItemTemplate><div><%# Eval("Title") %></div></ItemTemplate>
    </asp:Repeater>
    <webdiyer:AspNetPager ID="aspNetPager" runat="server" OnPageChanged="AspNetPager_PageChanged" />
</form>
</body>
</html>
