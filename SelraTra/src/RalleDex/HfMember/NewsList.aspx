<%@ Page Language="C#" MasterPageFile="~/HfMember/Site.Master" AutoEventWireup="true" Inherits="RalleDex.HfMember.NewsList" Title="资讯列表" %>
<%@ Register Src="~/control/navSearch_hf.ascx" TagPrefix="uc" TagName="navSearch" %>
<%@ Register Src="~/control/hf_hotNews.ascx" TagPrefix="uc" TagName="hotNews" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<asp:Content ID="cHead" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="cMain" ContentPlaceHolderID="Main" runat="server">
    <uc:navSearch ID="ucNavSearch" runat="server" />
    <div class="classImg"><%= strImg %></div>
    <h2><asp:Label ID="lblNewsClassName" runat="server"></asp:Label></h2>
    <ul class="navList">
        <asp:Repeater ID="rptNavList" runat="server">
            <ItemTemplate><li><a href="<%# GetNewsID(Eval("NewsClassID").ToString()) %>"><%# Eval("NewsClassName") %></a></li></ItemTemplate>
        </asp:Repeater>
    </ul>
    <ul class="newsList">
        <asp:Repeater ID="rptNewsList" runat="server">
            <ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate>
        </asp:Repeater>
    </ul>
    <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="10" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
    <% if (IsShow1 == 1 && StrUrl1 != "") { %><div class="ad"><a<%= StrHref1 %>><img src="<%= StrUrl1 %>" alt="" /></a></div><% } %>
    <uc:hotNews ID="hotNews1" runat="server" />
</asp:Content>
