<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.Material.MaterialBookShowNorsalix" %>
<!DOCTYPE html>
<html>
<head><title>资料征订</title>
<meta name="viewport" content="width=device-width, initial-scale=1" />
<script type="text/javascript">var PostJson = <%= PostJson %>, BookListJson = <%= BookListJson %>;</script>
<script type="text/javascript">
    function gopay() { location = "../../WXPay/MaterialBookShowNorsalix.aspx?BID=" + encodeURIComponent("<%= HttpUtility.JavaScriptStringEncode(Request["BID"] ?? "") %>"); }
</script>
</head>
<body>
<form id="form1" runat="server">
    <p><span id="txtTitle" runat="server"></span></p>
    <p><input type="hidden" id="hidUnitPrice" runat="server" /></p>
    <p><input type="hidden" id="hidPostage" runat="server" /></p>
    <p><input type="hidden" id="hidExpressID" runat="server" /></p>
    <p><input type="hidden" id="UpType" runat="server" /></p>
    <p><span id="CompanyName" runat="server"></span></p>
    <p><span id="Phone" runat="server"></span></p>
    <p><span id="PayDate" runat="server"></span></p>
    <p><span id="TransName" runat="server"></span></p>
    <p><span id="TransWay" runat="server"></span></p>
    <p><span id="IsBill" runat="server"></span></p>
    <p><input type="hidden" id="hidIsBill" runat="server" /></p>
    <p><span id="BillTitle" runat="server"></span></p>
    <p><span id="PostCode1" runat="server"></span></p>
    <p><span id="ContactMobile1" runat="server"></span></p>
    <p><span id="ContactName1" runat="server"></span></p>
    <p><span id="MailAddress1" runat="server"></span></p>
    <p><span id="MPriceCount" runat="server"></span></p>
    <p><span id="BPriceCount" runat="server"></span></p>
    <p><span id="BookNum" runat="server"></span></p>
    <p><span id="PriceCount" runat="server"></span></p>
    <p><span id="PayPrice" runat="server"></span></p>
    <p><span id="ActuralPrice" runat="server"></span></p>
    <p><span id="sPayStatus" runat="server"></span></p>
    <p><span id="sCheckRemark" runat="server"></span></p>
    <p><button type="button" id="btnsend" runat="server" disabled="disabled" onclick="location='MaterialBookExpress.aspx?IDS='+document.getElementById('hidExpressID').value">未发货</button></p>
    <p><button type="button" id="btnUpdate" runat="server" visible="false">修改订单</button></p>
    <p><button type="button" id="btnPay" runat="server" visible="false" onclick="gopay()">去支付</button></p>
</form>
</body>
</html>
