<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.StarRating.Default" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="SRComprehensiveList" Src="~/SelraTra/UserControl/SRComprehensiveList.ascx" %>
<%@ Register TagPrefix="uc" TagName="MyStarRatingList" Src="~/SelraTra/UserControl/MyStarRatingList.ascx" %>
<%@ Register TagPrefix="uc" TagName="SRBusinessList" Src="~/SelraTra/UserControl/SRBusinessList.ascx" %>
<!DOCTYPE html>
<html>
<head><title>星级评定</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <h1>星级评定</h1>
    <uc:SRComprehensiveList ID="SRComprehensiveList1" runat="server" />
    <h2>我的评星</h2>
    <uc:MyStarRatingList ID="MyStarRatingList1" runat="server" />
    <h2>我的评星业务</h2>
    <uc:SRBusinessList ID="SRBusinessList1" runat="server" />
</body>
</html>
