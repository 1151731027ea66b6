<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.NewsDetail" %>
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
                <ItemTemplate><li><a href="NewsList.aspx?NewsClassID=<%# Eval("NewsClassID") %>"><%# Eval("NewsClassName") %></a></li></ItemTemplate>
            </asp:Repeater>
        </ul>
        <asp:Repeater ID="rptNewsInfo" runat="server">
            <ItemTemplate>
                <h1 class="newsTitle"><%# Eval("NewsTitle") %></h1>
                <div class="newsDate">发布时间：<%# Eval("NewsDate", "{0:yyyy-MM-dd}") %> 浏览次数：<span class="hits"><%# Eval("Hits") %></span></div>
                <div class="newsContent"><%# GetNewsContent(Eval("NewsContent").ToString()) %></div>
            </ItemTemplate>
        </asp:Repeater>
        <div class="downList"><%= DownList %></div>
    </form>
</body>
</html>
