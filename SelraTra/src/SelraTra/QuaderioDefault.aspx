<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.QuaderioDefault" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="MemberNotice" Src="~/SelraTra/UserControl/MemberNotice.ascx" %>
<%@ Register TagPrefix="uc" TagName="MeetingList" Src="~/SelraTra/UserControl/MeetingList.ascx" %>
<%@ Register TagPrefix="uc" TagName="MyMaterialList" Src="~/SelraTra/UserControl/MyMaterialList.ascx" %>
<%@ Register TagPrefix="uc" TagName="ServiceBox" Src="~/SelraTra/UserControl/ServiceBox.ascx" %>
<%@ Register TagPrefix="uc" TagName="ActivityList" Src="~/SelraTra/UserControl/ActivityList.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员中心</title></head>
<body>
    <form id="form1" runat="server">
        <uc:LeftMenu ID="LeftMenu1" runat="server" />
        <div id="member"><%= Session["MemberName"] %></div>
        <uc:ServiceBox ID="ServiceBox1" runat="server" />
        <h3>通知公告</h3>
        <uc:MemberNotice ID="MemberNotice1" runat="server" />
        <h3>协会声音</h3>
        <ul class="news">
            <asp:Repeater ID="rptMessage" runat="server">
                <ItemTemplate><li><a href="/NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></li></ItemTemplate>
            </asp:Repeater>
        </ul>
        <h3>会议</h3>
        <uc:MeetingList ID="MeetingList" runat="server" />
        <h3>活动</h3>
        <uc:ActivityList ID="ActivityList" runat="server" />
        <uc:MyMaterialList ID="MyMaterial1" runat="server" />
    </form>
</body>
</html>
