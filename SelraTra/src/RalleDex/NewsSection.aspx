<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.NewsSection" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>资讯</title>
</head>
<body>
    <form id="form1" runat="server">
        <div class="nav"><%= NavName %></div>
        <h2><%= NewsParentClassName %> <%= NewsClassName %></h2>
        <ul class="navList">
            <asp:Repeater ID="rptNavList" runat="server">
                <ItemTemplate><li><a href="NewsSection.aspx?NewsClassID=<%# Eval("NewsClassID") %>"><%# Eval("NewsClassName") %></a></li></ItemTemplate>
            </asp:Repeater>
        </ul>
        <ul class="newsList">
            <asp:Repeater ID="rptNewsList" runat="server">
                <ItemTemplate><li><a href="NewsDetail.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate>
            </asp:Repeater>
        </ul>
        <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="10" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
    </form>
</body>
</html>
