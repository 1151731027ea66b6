<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.FacSearch" %>
<%@ Register Src="~/control/FacSearch.ascx" TagPrefix="uc" TagName="FacSearch" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>站内搜索</title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:FacSearch ID="ucNavSearch" runat="server" />
        <h2><asp:Label ID="txtTitel" runat="server"></asp:Label></h2>
        <asp:Label ID="Label1" runat="server"></asp:Label>
        <ul class="newsList">
            <asp:Repeater ID="rptNewsList" runat="server">
                <ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate>
            </asp:Repeater>
        </ul>
        <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="10" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
    </form>
</body>
</html>
