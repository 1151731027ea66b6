<%@ Page Language="C#" MasterPageFile="~/SelraTra/RCenter/RCenterMasterPage.Master" AutoEventWireup="true" Inherits="RalleDex.RCenterSearch" Title="站内搜索" %>
<%@ Register Src="~/control/rcenterSearch.ascx" TagPrefix="uc" TagName="navSearch" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<asp:Content ID="c1" ContentPlaceHolderID="Page_Content" runat="server">
    <uc:navSearch ID="ucNavSearch" runat="server" />
    <h2><asp:Label ID="txtTitel" runat="server"></asp:Label></h2>
    <ul class="newsList">
        <asp:Repeater ID="rptNewsList" runat="server">
            <ItemTemplate><li><a href="/SelraTra/RCenter/RCenterNewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate>
        </asp:Repeater>
    </ul>
    <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="10" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
</asp:Content>
