<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Activity.MyActivitySingUpDefault" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="ActivitySingUpList" Src="~/SelraTra/UserControl/ActivitySingUpList.ascx" %>
<%@ Register TagPrefix="uc" TagName="MyActivitySingUpList" Src="~/SelraTra/UserControl/MyActivitySingUpList.ascx" %>
<!DOCTYPE html>
<html>
<head><title>活动报名</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <h2>可报名的活动</h2>
    <uc:ActivitySingUpList ID="ActivitySingUpList1" runat="server" />
    <h2>我的活动报名</h2>
    <uc:MyActivitySingUpList ID="MyActivitySingUpList1" runat="server" />
</body>
</html>
