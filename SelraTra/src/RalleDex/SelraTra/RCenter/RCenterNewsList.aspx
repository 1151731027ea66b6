<%@ Page Language="C#" MasterPageFile="RCenterMasterPage.Master" AutoEventWireup="true" Inherits="RalleDex.SelraTra.RCenter.RCenterNewsList" Title="资讯" %>
<%@ Register Src="~/control/rcenterSearch.ascx" TagPrefix="uc" TagName="search" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<asp:Content ID="c1" ContentPlaceHolderID="Page_Content" runat="server">
    <uc:search ID="ucNavSearch" runat="server" />
    <h2><asp:Label ID="lblNewsClassName" runat="server"></asp:Label><asp:Label ID="txtTitel" runat="server"></asp:Label></h2>
    <asp:Label ID="Label1" runat="server"></asp:Label>
    <ul class="navList">
        <asp:Repeater ID="rptNavList" runat="server">
            <ItemTemplate><li><a href="?NewsClassID=<%# Eval("NewsClassID") %>"><%# Eval("NewsClassName") %></a></li></ItemTemplate>
        </asp:Repeater>
    </ul>
    <ul class="newsList">
        <asp:Repeater ID="rptNewsList" runat="server">
            <ItemTemplate><li><a href="RCenterNewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate>
        </asp:Repeater>
    </ul>
    <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="10" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
</asp:Content>
