<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Review.RankList" %>
<!DOCTYPE html>
<html>
<head><title>评审排名</title></head>
<body>
    <form id="form1" runat="server">
    <table id="rankList">
        <tr><th>名次</th><th>企业</th><th>得分</th></tr>
        <asp:Repeater ID="rptIntegral" runat="server">
            <ItemTemplate><tr<%# GetCssStr(Eval("MemberID")) %>><td><%# Eval("RankNum") %></td><td><%# Eval("CompanyName") %></td><td><%# Eval("Score") %></td></tr></ItemTemplate>
        </asp:Repeater>
    </table>
    </form>
</body>
</html>
