<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Material.MailDetail" %>
<%@ Register Src="~/SelraTra/UserControl/LeftMenu.ascx" TagPrefix="uc" TagName="LeftMenu" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>发货详情</title></head>
<body>
    <form id="form1" runat="server">
        <uc:LeftMenu ID="LeftMenu1" runat="server" />
        <asp:Literal ID="MailDetailList" runat="server" />
    </form>
</body>
</html>
