<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.WXPay.MaterialPayPhone" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>微信支付</title>
<script type="text/javascript">
    var wxJsApiParam = <%= string.IsNullOrEmpty(wxJsApiParam) ? "null" : wxJsApiParam %>;
    // 在微信中调起支付，成功后回到订单页
    function callpay() {
        if (!wxJsApiParam || typeof WeixinJSBridge == "undefined") { alert("请在微信中打开"); return; }
        WeixinJSBridge.invoke("getBrandWCPayRequest", wxJsApiParam, function (res) {
            if (res.err_msg == "get_brand_wcpay_request:ok") history.go(-1);
        });
    }
</script>
</head>
<body>
<form id="Form1" runat="server">
    <input type="button" value="立即支付" onclick="callpay()" />
</form>
</body>
</html>
