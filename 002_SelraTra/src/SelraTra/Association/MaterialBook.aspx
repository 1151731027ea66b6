<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Association.MaterialBook" %>
<!DOCTYPE html>
<html>
<head><title>资料征订</title>
<script type="text/javascript">
    var PostJson = <%= PostJson %>, BookListJson = <%= BookListJson %>, UserJson = <%= UserJson %>;
    function v(id) { return document.getElementById(id).value; }
    function esc(s) { return String(s).replace(/&/g, "&amp;").replace(/</g, "&lt;").replace(/>/g, "&gt;").replace(/"/g, "&quot;"); }
    // 按页面所填的一个邮寄地址组成 BookList，计算份数与金额后提交
    function save() {
        var num = parseInt(v("txtBookNum"), 10) || 0, unit = parseFloat(v("hidUnitPrice")) || 0, post = 0;
        for (var i = 0; i < PostJson.length; i++) if (String(PostJson[i].ParamValueID) == v("MailType1")) post = parseFloat(PostJson[i].ParamValue) || 0;
        var price = (num * unit + post).toFixed(2);
        var book = "<Root><Items><MailType>" + esc(v("MailType1")) + "</MailType><MailPrice>" + post.toFixed(2) + "</MailPrice><PostCode>" + esc(v("PostCode1"))
            + "</PostCode><EachPrice>" + (num * unit).toFixed(2) + "</EachPrice><ContactName>" + esc(v("txtContactName")) + "</ContactName><ContactMobile>" + esc(v("txtContactMobile"))
            + "</ContactMobile><MailAddress>" + esc(v("txtMailAddress")) + "</MailAddress><BookNum>" + num + "</BookNum></Items></Root>";
        var f = new FormData(document.getElementById("form1")); f.delete("__VIEWSTATE"); f.delete("__VIEWSTATEGENERATOR"); f.delete("__EVENTVALIDATION");
        f.set("BookNum", num); f.set("PayPrice", price); f.set("BookList", escape(escape(book)));
        var x = new XMLHttpRequest();
        x.open("POST", "MaterialBook.aspx?method=save");
        x.onload = function () { var r = JSON.parse(x.responseText); alert(r.Code == 100 ? "保存成功" : r.Msg); };
        x.send(f);
    }
</script>
</head>
<body>
<form id="form1" runat="server">
    <input type="hidden" id="hidUnitPrice" runat="server" />
    <input type="hidden" id="hidPostage" runat="server" />
    <input type="hidden" id="ID" runat="server" />
    <input type="hidden" id="MaterialOrderID" runat="server" />
    <p>资料：<span id="MaterialName" runat="server"></span>，单价 <span id="UnitPrice" runat="server"></span></p>
    <p>单位名称：<input type="text" id="txtCompanyName" runat="server" /> 电话：<input type="text" id="txtPhone" runat="server" /></p>
    <p>联系人：<input type="text" id="txtContactName" runat="server" /> 手机：<input type="text" id="txtContactMobile" runat="server" /> 邮箱：<input type="text" id="txtEMail" runat="server" /></p>
    <p>份数：<input type="text" id="txtBookNum" value="1" /> 邮寄方式：<select id="MailType1" runat="server"></select> 邮编：<input type="text" id="PostCode1" runat="server" /> 地址：<input type="text" id="txtMailAddress" /></p>
    <p>付款方式：<select id="rdoTransWay" runat="server"><option value="1">银行转账</option><option value="2">现金</option><option value="3">微信支付</option></select>
       付款日期：<input type="text" id="txtPayDate" runat="server" /> 付款人：<input type="text" id="txtTransName" runat="server" /></p>
    <p>发票：<select id="rdoIsBill" runat="server"><option value="0">不需要</option><option value="1">需要</option></select> 抬头：<input type="text" id="txtBillTitle" runat="server" /></p>
    <p>份数：<span id="BookNum" runat="server"></span> 资料费：<span id="MPriceCount" runat="server"></span> 发票金额：<span id="BPriceCount" runat="server"></span> 合计：<span id="PriceCount" runat="server"></span> 审核意见：<span id="CheckRemark" runat="server"></span></p>
    <input type="button" id="btnSave" runat="server" value="提交" onclick="save()" />
</form>
</body>
</html>
