<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.CompanyQuery" %>
<%@ Register Src="~/control/hotNews.ascx" TagName="hotNews" TagPrefix="uc" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>信用评价</title></head>
<body>
    <form id="form1" runat="server">
        企业名称 <input type="text" id="comName" runat="server" /> 信用等级 <input type="text" id="CreRank" runat="server" />
        <asp:Button runat="server" Text="查询" OnClick="Unnamed1_Click" />
        <table>
            <tr><th>序号</th><th>企业名称</th><th>信用等级</th><th>年度</th></tr>
            <asp:Repeater ID="rptNewsList" runat="server">
                <ItemTemplate><tr><td><%# Eval("num") %></td><td><%# Eval("CompanyName") %></td><td><%# Eval("CreRank") %></td><td><%# Eval("CreateYear") %></td></tr></ItemTemplate>
            </asp:Repeater>
        </table>
        <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="20" OnPageChanged="AspNetPager_PageChanged" />
        <uc:hotNews ID="hotNews1" runat="server" />
    </form>
</body>
</html>
