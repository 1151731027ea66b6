<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.Material.MaterialPhoneBook" %>
<!DOCTYPE html>
<html>
<head><title>资料征订</title>
<meta name="viewport" content="width=device-width, initial-scale=1" />
</head>
<body>
<form id="form1" runat="server">
    <p><span id="txtTitle" runat="server"></span></p>
    <p><span id="txtMaterialName" runat="server"></span></p>
    <p><span id="txtUnitPrice" runat="server"></span></p>
    <p><span id="txtPostage" runat="server"></span></p>
    <p><span id="txtPostType" runat="server"></span></p>
    <p><span id="txtLimitDate" runat="server"></span></p>
    <p><div id="txtMailRemark" runat="server"></div></p>
    <p><div id="mdiv1" runat="server"></div></p>
    <p><div id="mdiv2" runat="server" visible="false"></div></p>
    <p><div id="txtContent" runat="server"></div></p>
    <p><asp:Literal ID="SubList" runat="server" /></p>
    <p><a href="MaterialBookInfo.aspx?ID=<%= ResourceId %>">我要订阅</a></p>
</form>
<script type="text/javascript">
    // a row of 我已订阅明细: that order (its encrypted ID) on the page that shows it and where it is paid
    var _page = { jump: function (bid) { location.href = 'MaterialBookShow.aspx?ID=<%= ResourceId %>&BID=' + encodeURIComponent(bid); } };
</script>
</body>
</html>
