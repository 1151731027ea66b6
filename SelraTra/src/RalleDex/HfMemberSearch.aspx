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
    <input type="text" id="zwhName" placeholder="专委会类型" />
    <input type="button" value="查询" onclick="searchMember()" />
    <script type="text/javascript">
        // 以输入的条件打开本页（代码从请求读 KeyWord、MemberType、zwhName）
        function searchMember() {
            var q = [];
            [["KeyWord", "<%= txtMemeberName.ClientID %>"], ["MemberType", "<%= txtMemberType.ClientID %>"], ["zwhName", "zwhName"]].forEach(function (p) { q.push(p[0] + "=" + encodeURIComponent(document.getElementById(p[1]).value)); });
            location.href = "HfMemberSearch.aspx?" + q.join("&");
        }
    </script>
    <table class="memberList">
        <asp:Repeater ID="rptNewsList" runat="server">
            <ItemTemplate><tr><td><%# GetItemIndex() %></td><td><a href="<%# GetWebSite(Eval("WebSite")) %>" target="<%# GetWebTarget(Eval("WebSite")) %>"><%# Eval("CompanyName") %></a></td><td><%# Eval("MemberTypeName") %></td><td><%# Eval("RegisterType") %></td><td><%# Eval("CompanyProvince") %> <%# Eval("CompanyCity") %></td><td><%# Eval("MemberDate", "{0:yyyy-MM-dd}") %></td></tr></ItemTemplate>
        </asp:Repeater>
    </table>
    <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="20" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
    <% if (IsShow1 == 1 && StrUrl1 != "") { %><div class="ad"><a<%= StrHref1 %>><img src="<%= StrUrl1 %>" alt="" /></a></div><% } %>
    <uc:hotNews ID="hotNews1" runat="server" />
</asp:Content>
