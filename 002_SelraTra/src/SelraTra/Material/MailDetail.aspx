<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Material.MailDetail" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>邮寄详情</title></head>
<body>
<form id="form1" runat="server">
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <asp:Literal ID="MailDetailList" runat="server" />
</form>
</body>
</html>
