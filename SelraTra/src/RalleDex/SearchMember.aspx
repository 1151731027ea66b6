<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SearchMember" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>会员</title></head>
<body>
    <form id="form1" runat="server">
        <ul class="navList">
            <asp:Repeater ID="rptNavList" runat="server">
                <ItemTemplate><li><a href="NewsList.aspx?NewsClassID=<%# Eval("NewsClassID") %>"><%# Eval("NewsClassName") %></a></li></ItemTemplate>
            </asp:Repeater>
        </ul>
        <input type="text" id="MemberKeyWord" runat="server" />
        <asp:DropDownList ID="MemberType" runat="server"></asp:DropDownList>
        <asp:TextBox ID="RegisterType" runat="server"></asp:TextBox>
        <input type="button" value="查询" onclick="searchMember()" />
        <script type="text/javascript">
            // 以输入的条件打开本页（代码从请求读 KeyWord、MemberType、RegisterType）
            function searchMember() {
                var q = [];
                [["KeyWord", "<%= MemberKeyWord.ClientID %>"], ["MemberType", "<%= MemberType.ClientID %>"], ["RegisterType", "<%= RegisterType.ClientID %>"]].forEach(function (p) { q.push(p[0] + "=" + encodeURIComponent(document.getElementById(p[1]).value)); });
                location.href = "SearchMember.aspx?" + q.join("&");
            }
        </script>
        <table class="memberList">
            <asp:Repeater ID="rptNewsList" runat="server">
                <ItemTemplate><tr><td><a href="<%# GetWebSite(Eval("WebSite")) %>" target="<%# GetWebTarget(Eval("WebSite")) %>"><%# Eval("CompanyName") %></a></td><td><%# Eval("MemberTypeName") %></td><td><%# Eval("RegisterType") %></td></tr></ItemTemplate>
            </asp:Repeater>
        </table>
        <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="20" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
    </form>
</body>
</html>
