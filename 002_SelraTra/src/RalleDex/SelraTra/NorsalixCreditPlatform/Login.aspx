<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.NorsalixCreditPlatform.Login" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>登录</title></head>
<body>
<form id="form1" runat="server">
    <div id="checkdiv" runat="server"></div>
    <asp:Repeater ID="rptNewsList" runat="server">
        <ItemTemplate><div><a href="NewInfoContent.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <%# Eval("NewsDate") %></div></ItemTemplate>
    </asp:Repeater>
    <webdiyer:AspNetPager ID="aspNetPager" runat="server" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
</form>
</body>
</html>
