<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.CreditInfo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>信用信息</title>
    <script type="text/javascript" src="NewsInfo.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Repeater ID="rptNewsInfo" runat="server">
            <ItemTemplate>
                <h1 class="newsTitle"><%# Eval("NewsTitle") %></h1>
                <div class="newsDate">发布时间：<%# Eval("NewsDate", "{0:yyyy-MM-dd}") %> 浏览次数：<span class="hits"><%# Eval("Hits") %></span></div>
                <div class="newsContent"><%# Eval("NewsContent") %></div>
                <div class="fileList"><%# GetFile(Convert.ToInt64(Eval("FileID"))) %></div>
            </ItemTemplate>
        </asp:Repeater>
        <div class="upper">上一篇：<asp:Repeater ID="Repeater1" runat="server"><ItemTemplate><a href="CreditInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 60) %></a></ItemTemplate></asp:Repeater></div>
        <div class="lower">下一篇：<asp:Repeater ID="Repeater2" runat="server"><ItemTemplate><a href="CreditInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 60) %></a></ItemTemplate></asp:Repeater></div>
    </form>
</body>
</html>
