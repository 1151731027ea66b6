<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.News.SkillMatchList" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>推荐新闻</title></head>
<body>
    <form id="form1" runat="server">
        <ul class="newsList">
            <asp:Repeater ID="rptNewsList" runat="server">
                <ItemTemplate><li><a href="../NorsalixCreditPlatform/NewInfoContent.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate>
            </asp:Repeater>
        </ul>
        <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="10" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
    </form>
</body>
</html>
