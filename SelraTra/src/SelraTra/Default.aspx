<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Default" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="HfLeftMenu" Src="~/SelraTra/UserControl/HfLeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="NorsalixLeftMenu" Src="~/SelraTra/UserControl/NorsalixLeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="ActivityList" Src="~/SelraTra/UserControl/ActivityList.ascx" %>
<%@ Register TagPrefix="uc" TagName="MyActivityList" Src="~/SelraTra/UserControl/MyActivityList.ascx" %>
<%@ Register TagPrefix="uc" TagName="PractitionersInfoList" Src="~/SelraTra/UserControl/PractitionersInfoList.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员中心</title></head>
<body>
    <form id="form1" runat="server">
        <% if (RegType == 10) { %><uc:HfLeftMenu ID="HfLeftMenu1" runat="server" /><% } else if (RegType == 13) { %><uc:NorsalixLeftMenu ID="NorsalixLeftMenu1" runat="server" /><% } else { %><uc:LeftMenu ID="LeftMenu1" runat="server" /><% } %>
        <div id="member"><%= Session["MemberName"] %></div>
        <h3>可参加的活动</h3>
        <uc:ActivityList ID="ActivityList1" runat="server" />
        <h3>我的申报</h3>
        <uc:MyActivityList ID="MyActivity1" runat="server" />
        <% if (RegType == 10 || RegType == 13) { %><h3>从业信息</h3><uc:PractitionersInfoList ID="PractitionersInfoList" runat="server" /><% } %>
    </form>
</body>
</html>
