<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Association.MemberSearch" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="NorsalixLeftMenu" Src="~/SelraTra/UserControl/NorsalixLeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员查询</title></head>
<body>
    <form id="form1" runat="server">
        <% if (RegType == 13) { %><uc:NorsalixLeftMenu ID="NorsalixLeftMenu1" runat="server" /><% } else { %><uc:LeftMenu ID="LeftMenu1" runat="server" /><% } %>
    </form>
</body>
</html>
