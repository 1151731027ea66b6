<%@ Page Language="C#" MasterPageFile="~/HfMember/Site.Master" AutoEventWireup="true" Inherits="RalleDex.HfMemberSearch" Title="会员查询" %>
<%@ Register Src="~/control/navSearch_hf.ascx" TagPrefix="uc" TagName="navSearch" %>
<%@ Register Src="~/control/hf_hotNews.ascx" TagPrefix="uc" TagName="hotNews" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<asp:Content ID="cHead" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="cMain" ContentPlaceHolderID="Main" runat="server">
    <uc:navSearch ID="ucNavSearch" runat="server" />
    <img id="imgNewsClass" runat="server" alt="" />
    <h2><asp:Label ID="lblNewsClassName" runat="server" Text="会员查询"></asp:Label></h2>
    <input type="text" id="txtMemeberName" runat="server" />
    <select id="txtMemberType" runat="server"></select>
    <table class="memberList">
        <asp:Repeater ID="rptNewsList" runat="server">
            <ItemTemplate><tr><td><%# GetItemIndex() %></td><td><a href="<%# GetWebSite(Eval("WebSite")) %>" target="<%# GetWebTarget(Eval("WebSite")) %>"><%# Eval("CompanyName") %></a></td><td><%# Eval("MemberTypeName") %></td><td><%# Eval("RegisterType") %></td><td><%# Eval("CompanyProvince") %> <%# Eval("CompanyCity") %></td><td><%# Eval("MemberDate", "{0:yyyy-MM-dd}") %></td></tr></ItemTemplate>
        </asp:Repeater>
    </table>
    <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="20" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
    <% if (IsShow1 == 1 && StrUrl1 != "") { %><div class="ad"><a<%= StrHref1 %>><img src="<%= StrUrl1 %>" alt="" /></a></div><% } %>
    <uc:hotNews ID="hotNews1" runat="server" />
</asp:Content>
