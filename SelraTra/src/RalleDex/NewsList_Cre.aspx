<%@ Page Language="C#" MasterPageFile="~/Site_Cre.Master" AutoEventWireup="true" Inherits="RalleDex.NewsList_Cre" Title="资讯列表" %>
<%@ Register Src="~/control/hotNews.ascx" TagPrefix="uc" TagName="hotNews" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<asp:Content ID="cHead" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="cMain" ContentPlaceHolderID="Page_Content" runat="server">
    <div class="classImg"><%= strImg %></div>
    <ul class="newsList">
        <asp:Repeater ID="rptNewsList" runat="server">
            <ItemTemplate><li><a href="NewsInfo_Cre.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate>
        </asp:Repeater>
    </ul>
    <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="10" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
    <uc:hotNews ID="hotNews1" runat="server" />
</asp:Content>
