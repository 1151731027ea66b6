<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.ThirdParty.Default" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="ThirdPartyList" Src="~/SelraTra/UserControl/ThirdPartyList.ascx" %>
<%@ Register TagPrefix="uc" TagName="ThirdPartyInfoList" Src="~/SelraTra/UserControl/ThirdPartyInfoList.ascx" %>
<%@ Register TagPrefix="uc" TagName="ThirdPartyInfoBusinessList" Src="~/SelraTra/UserControl/ThirdPartyInfoBusinessList.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>第三方机构</title></head>
<body>
    <form id="form1" runat="server">
        <uc:LeftMenu ID="LeftMenu1" runat="server" />
        <uc:ThirdPartyList ID="ThirdPartyList" runat="server" />
        <h3>机构信息备案</h3>
        <uc:ThirdPartyInfoList ID="ThirdPartyInfoList" runat="server" />
        <h3>业务备案</h3>
        <uc:ThirdPartyInfoBusinessList ID="ThirdPartyInfoBusinessList" runat="server" />
    </form>
</body>
</html>
