<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.MemberList" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>会员名录</title></head>
<body>
    <form id="form1" runat="server">
        <ul class="tips">
            <asp:Repeater ID="rptMemberListTips" runat="server">
                <ItemTemplate><li><a href="MemberList.aspx?RegisterType=<%# HttpUtility.UrlEncode((string)Eval("RegisterType")) %>"><%# Eval("RegisterType") %></a></li></ItemTemplate>
            </asp:Repeater>
        </ul>
        <input type="text" id="txtSearch" runat="server" />
        <asp:Button ID="btnSearchMember" runat="server" Text="搜索" OnClick="btnSearchMember_Click" />
        <ul class="memberList">
            <asp:Repeater ID="rptNewsList" runat="server">
                <ItemTemplate><li><img src="<%# Eval("LogoUrl") %>" alt="" /> <a href="MemberDetail.aspx?MemberID=<%# Eval("MemberID") %>"><%# Eval("CompanyName") %></a> <%# Eval("MemberTypeName") %> <a href="<%# GetWebSite(Eval("WebsiteLink")) %>" target="<%# GetWebTarget(Eval("WebsiteLink")) %>">网站</a></li></ItemTemplate>
            </asp:Repeater>
        </ul>
        <webdiyer:AspNetPager ID="aspNetPager" runat="server" PageSize="20" OnPageChanged="AspNetPager_PageChanged"></webdiyer:AspNetPager>
    </form>
</body>
</html>
