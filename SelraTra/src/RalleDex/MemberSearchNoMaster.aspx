<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.MemberSearchNoMaster" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>会员查询</title></head>
<body>
    <form id="form1" runat="server">
        <input type="text" id="txtMemeberName" runat="server" />
        <select id="txtMemberType" runat="server"></select>
        <input type="button" value="查询" onclick="searchMember()" />
        <script type="text/javascript">
            // 以输入的条件打开本页（代码从请求读 KeyWord、MemberType）
            function searchMember() {
                var q = [];
                [["KeyWord", "<%= txtMemeberName.ClientID %>"], ["MemberType", "<%= txtMemberType.ClientID %>"]].forEach(function (p) { q.push(p[0] + "=" + encodeURIComponent(document.getElementById(p[1]).value)); });
                location.href = "MemberSearchNoMaster.aspx?" + q.join("&");
            }
        </script>
        <table class="memberList">
            <asp:Repeater ID="rptNewsList" runat="server">
                <ItemTemplate><tr><td><%# GetItemIndex() %></td><td><a href="<%# GetWebSite(Eval("WebSite")) %>" target="<%# GetWebTarget(Eval("WebSite")) %>"><%# Eval("CompanyName") %></a></td><td><%# Eval("MemberTypeName") %></td><td><%# Eval("RegisterType") %></td><td><%# Eval("CompanyProvince") %> <%# Eval("CompanyCity") %></td><td><%# Eval("MemberDate", "{0:yyyy-MM-dd}") %></td></tr></ItemTemplate>
            </asp:Repeater>
        </table>
        <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="20" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
    </form>
</body>
</html>
