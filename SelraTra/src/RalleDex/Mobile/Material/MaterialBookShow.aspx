<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.Material.MaterialBookShow" %>
<!DOCTYPE html>
<html>
<head><title>资料征订</title>
<meta name="viewport" content="width=device-width, initial-scale=1" />
<script type="text/javascript">var PostJson = <%= PostJson %>, BookListJson = <%= BookListJson %>, BillListJson = <%= BillListJson %>;</script>
</head>
<body>
<form id="form1" runat="server">
    <p><span id="txtTitle" runat="server"></span></p>
    <p><input type="hidden" id="hidUnitPrice" runat="server" /></p>
    <p><input type="hidden" id="hidPostage" runat="server" /></p>
    <p><input type="hidden" id="hidExpressID" runat="server" /></p>
    <p><input type="hidden" id="UpType" runat="server" /></p>
    <p><span id="CompanyName" runat="server"></span></p>
    <p><span id="PayDate" runat="server"></span></p>
    <p><span id="TransName" runat="server"></span></p>
    <p><span id="TransWay" runat="server"></span></p>
    <p><span id="IsBill" runat="server"></span></p>
    <p><input type="hidden" id="hidIsBill" runat="server" /></p>
    <p><span id="PostCode1" runat="server"></span></p>
    <p><span id="ContactMobile1" runat="server"></span></p>
    <p><span id="ContactName1" runat="server"></span></p>
    <p><span id="MailAddress1" runat="server"></span></p>
    <p><span id="BillTitle1" runat="server"></span></p>
    <p><span id="BContactName1" runat="server"></span></p>
    <p><span id="BContactMobile1" runat="server"></span></p>
    <p><span id="BillMoney1" runat="server"></span></p>
    <p><span id="BillCode1" runat="server"></span></p>
    <p><span id="BillAddress1" runat="server"></span></p>
    <p><span id="BillRemark1" runat="server"></span></p>
    <p><span id="MPriceCount" runat="server"></span></p>
    <p><span id="BPriceCount" runat="server"></span></p>
    <p><span id="BookNum" runat="server"></span></p>
    <p><span id="PriceCount" runat="server"></span></p>
    <p><span id="PayPrice" runat="server"></span></p>
    <p><span id="DiscountPrice" runat="server"></span></p>
    <p><span id="ActuralPrice" runat="server"></span></p>
    <p><span id="sPayStatus" runat="server"></span></p>
    <p><span id="sCheckRemark" runat="server"></span></p>
    <p><button type="button" id="btnsend" runat="server" disabled="disabled" onclick="location='MaterialBookExpress.aspx?IDS='+document.getElementById('hidExpressID').value">未发货</button></p>
    <p><button type="button" id="btnUpdate" runat="server" visible="false">修改订单</button></p>
</form>
</body>
</html>
