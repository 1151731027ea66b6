<%@ Page Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" Inherits="RalleDex.Association" Title="资讯" %>
<%@ Register Src="~/control/navSearch.ascx" TagPrefix="uc" TagName="navSearch" %>
<%@ Register Src="~/control/hotNews.ascx" TagPrefix="uc" TagName="hotNews" %>
<asp:Content ID="cHead" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="cMain" ContentPlaceHolderID="Main" runat="server">
    <uc:navSearch ID="ucNavSearch" runat="server" />
    <div class="classImg"><img id="imgNewsClass" runat="server" src="Image/class_40.jpg" alt="" /></div>
    <h2><asp:Label ID="lblNewsClassName" runat="server"></asp:Label></h2>
    <ul class="navList">
        <asp:Repeater ID="rptNavList" runat="server">
            <ItemTemplate><li><a href="NewsList.aspx?NewsClassID=<%# Eval("NewsClassID") %>"><%# Eval("NewsClassName") %></a></li></ItemTemplate>
        </asp:Repeater>
    </ul>
    <asp:Repeater ID="rptNewsInfo" runat="server">
        <ItemTemplate>
            <h1 class="newsTitle"><%# Eval("NewsTitle") %></h1>
            <div class="newsDate">发布时间：<%# Eval("NewsDate", "{0:yyyy-MM-dd}") %> 浏览次数：<span class="hits"><%# Eval("Hits") %></span></div>
            <div class="newsContent"><%# Eval("NewsContent") %></div>
        </ItemTemplate>
    </asp:Repeater>
    <% if (IsShow1 == 1 && StrUrl1 != "") { %><div class="ad"><a<%= StrHref1 %>><img src="<%= StrUrl1 %>" alt="" /></a></div><% } %>
    <uc:hotNews ID="hotNews1" runat="server" />
</asp:Content>
