<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.WXPay.MaterialPayment" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>微信支付</title></head>
<body>
<form id="form1" runat="server">
    <p>资料：<span id="MaterialName" runat="server"></span></p>
    <p>单位：<span id="CompanyName" runat="server"></span></p>
    <p>金额：<span id="PriceCount" runat="server"></span> 元</p>
    <asp:Image ID="ImagePay" runat="server" AlternateText="微信扫码支付" />
    <div id="divPayStatus" runat="server" visible="false">该订单已支付</div>
</form>
</body>
</html>
