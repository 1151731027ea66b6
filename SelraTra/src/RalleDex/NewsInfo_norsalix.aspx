<%@ Page Language="C#" MasterPageFile="~/Site_norsalix.Master" AutoEventWireup="true" Inherits="RalleDex.NewsInfo_norsalix" Title="资讯" %>
<asp:Content ID="cHead" ContentPlaceHolderID="head" runat="server"><script type="text/javascript" src="NewsInfo.js"></script></asp:Content>
<asp:Content ID="cMain" ContentPlaceHolderID="Main" runat="server">
    <div class="classImg"><%= strImg %></div>
    <asp:Repeater ID="rptNewsInfo" runat="server">
        <ItemTemplate>
            <h1 class="newsTitle"><%# Eval("NewsTitle") %></h1>
            <div class="newsDate">发布时间：<%# Eval("NewsDate", "{0:yyyy-MM-dd}") %> 浏览次数：<span class="hits"><%# Eval("Hits") %></span></div>
            <div class="newsContent"><%# GetNewsContent(Eval("NewsContent").ToString(), Eval("FileID").ToString()) %></div>
            <div class="fileList"><%# GetFile(0) %></div>
        </ItemTemplate>
    </asp:Repeater>
    <div class="hotNews"><h3>热点资讯</h3><ul>
        <asp:Repeater ID="rptNewsHot" runat="server">
            <ItemTemplate><li><a href="NewsInfo_norsalix.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a></li></ItemTemplate>
        </asp:Repeater>
    </ul></div>
</asp:Content>
