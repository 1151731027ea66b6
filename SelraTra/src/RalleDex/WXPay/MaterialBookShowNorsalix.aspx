<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.WXPay.MaterialBookShowNorsalix" %>
<!DOCTYPE html>
<html>
<head><title>资料订单</title>
<script type="text/javascript">
    var PostJson = <%= PostJson %>, BookListJson = <%= BookListJson %>;
    var wxJsApiParam = <%= string.IsNullOrEmpty(wxJsApiParam) ? "null" : wxJsApiParam %>;
    // 在微信中调起支付；支付成功后通知本页（Action=paysuccess），由本页向微信核实后记为已完成
    function callpay() {
        if (!wxJsApiParam || typeof WeixinJSBridge == "undefined") { alert("请在微信中打开"); return; }
        WeixinJSBridge.invoke("getBrandWCPayRequest", wxJsApiParam, function (res) {
            if (res.err_msg != "get_brand_wcpay_request:ok") return;
            var x = new XMLHttpRequest();
            x.open("POST", "MaterialBookShowNorsalix.aspx?Action=paysuccess&BID=" + encodeURIComponent("<%= HttpUtility.JavaScriptStringEncode(Request["BID"] ?? "") %>"));
            x.onload = function () { location.reload(); };
            x.send();
        });
    }
    function showExpress() { location = "../Mobile/Material/MaterialBookExpress.aspx?IDS=" + document.getElementById("hidExpressID").value; }
</script>
</head>
<body>
<form id="form1" runat="server">
    <h3 id="txtTitle" runat="server"></h3>
    <input type="hidden" id="hidUnitPrice" runat="server" />
    <input type="hidden" id="hidPostage" runat="server" />
    <input type="hidden" id="hidExpressID" runat="server" />
    <input type="hidden" id="UpType" runat="server" />
    <input type="hidden" id="hidIsBill" runat="server" />
    <p>单位：<span id="CompanyName" runat="server"></span> 电话：<span id="Phone" runat="server"></span></p>
    <p>付款日期：<span id="PayDate" runat="server"></span> 付款人：<span id="TransName" runat="server"></span> 付款方式：<span id="TransWay" runat="server"></span></p>
    <p>发票：<span id="IsBill" runat="server"></span> 抬头：<span id="BillTitle" runat="server"></span></p>
    <p>收件人：<span id="ContactName1" runat="server"></span> <span id="ContactMobile1" runat="server"></span> 邮编：<span id="PostCode1" runat="server"></span> 地址：<span id="MailAddress1" runat="server"></span></p>
    <p>份数：<span id="BookNum" runat="server"></span> 资料费：<span id="MPriceCount" runat="server"></span> 发票金额：<span id="BPriceCount" runat="server"></span> 合计：<span id="PriceCount" runat="server"></span></p>
    <p>应付：<span id="PayPrice" runat="server"></span> 实付：<span id="ActuralPrice" runat="server"></span> 状态：<span id="sPayStatus" runat="server"></span> 审核意见：<span id="sCheckRemark" runat="server"></span></p>
    <button type="button" id="btnsend" runat="server" disabled="disabled" onclick="showExpress()">未发货</button>
    <button type="button" id="btnUpdate" runat="server" visible="false" onclick="history.go(-1)">修改订单</button>
    <div id="divPay" runat="server" visible="false"><input type="button" value="微信支付" onclick="callpay()" /></div>
</form>
</body>
</html>
