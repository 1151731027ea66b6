<%@ Page Language="C#" MasterPageFile="~/Site_norsalix.Master" AutoEventWireup="true" Inherits="RalleDex.NewsList_norsalix" Title="资讯列表" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<asp:Content ID="cHead" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="cMain" ContentPlaceHolderID="Main" runat="server">
    <div class="classImg"><%= strImg %></div>
    <ul class="newsList">
        <asp:Repeater ID="rptNewsList" runat="server">
            <ItemTemplate><li><a href="NewsInfo_norsalix.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate>
        </asp:Repeater>
    </ul>
    <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="10" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
    <div class="hotNews"><h3>热点资讯</h3><ul>
        <asp:Repeater ID="rptNewsHot" runat="server">
            <ItemTemplate><li><a href="NewsInfo_norsalix.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a></li></ItemTemplate>
        </asp:Repeater>
    </ul></div>
</asp:Content>
