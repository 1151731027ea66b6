<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.NewsSearch" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>资讯搜索</title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="text" id="KeyWord" runat="server" />
        <a href="javascript:void(0)" onclick="location.href='NewsSearch.aspx?KeyWord='+escape(document.getElementById('KeyWord').value)">搜索</a>
        <div class="splitKeyWord"><%= splitKeyWord %></div>
        <ul class="newsList">
            <asp:Repeater ID="Repeater1" runat="server">
                <ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 60) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate>
            </asp:Repeater>
        </ul>
        <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="10" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
    </form>
</body>
</html>
