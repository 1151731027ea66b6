<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.News.SkillMatchList" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>推荐信息</title></head>
<body>
    <form id="form1" runat="server">
        <ul>
            <asp:Repeater ID="rptNewsList" runat="server">
                <ItemTemplate>
                    <li><a href="/NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li>
                </ItemTemplate>
            </asp:Repeater>
        </ul>
        <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="10" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
    </form>
</body>
</html>
