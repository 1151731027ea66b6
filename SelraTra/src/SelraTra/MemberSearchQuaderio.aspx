<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.MemberSearchQuaderio" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>会员查询</title></head>
<body>
    <form id="form1" runat="server">
        <input type="text" id="txtMemeberName" runat="server" />
        <table class="memberList">
            <asp:Repeater ID="rptNewsList" runat="server">
                <ItemTemplate><tr><td><%# GetItemIndex() %></td><td><a href="<%# GetWebSite(Eval("WebSite")) %>" target="<%# GetWebTarget(Eval("WebSite")) %>" style="<%# GetWebCursor(Eval("WebSite")) %>"><%# Eval("CompanyName") %></a></td><td><%# Eval("MemberTypeName") %></td><td><%# Eval("MemberDate", "{0:yyyy-MM-dd}") %></td></tr></ItemTemplate>
            </asp:Repeater>
        </table>
        <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="20" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
    </form>
</body>
</html>
