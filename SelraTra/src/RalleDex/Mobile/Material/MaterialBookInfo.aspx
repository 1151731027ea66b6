<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.Material.MaterialBookInfo" %>
<!DOCTYPE html>
<html>
<head><title>资料征订</title>
<meta name="viewport" content="width=device-width, initial-scale=1" />
<script type="text/javascript">var PostJson = <%= PostJson %>, BookListJson = <%= BookListJson %>, BillListJson = <%= BillListJson %>;</script>
<script type="text/javascript">
    function v(id) { return document.getElementById(id).value; }
    function esc(s) { return String(s).replace(/&/g, "&amp;").replace(/</g, "&lt;").replace(/>/g, "&gt;").replace(/"/g, "&quot;"); }
    function post(data, done) {
        var f = new FormData(); for (var k in data) f.append(k, data[k]);
        var x = new XMLHttpRequest(); x.open("POST", location.pathname + location.search); x.onload = function () { done(x.responseText); }; x.send(f);
    }
    // 按手机号找会员（Action=find）
    function find() { post({ Action: "find", Type: "1", Mobile: v("ContactMobile1"), MemberName: v("ContactName1"), PostCode: v("PostCode1"), MailAddress: v("MailAddress1"), CompanyName: v("CompanyName") }, function () { }); }
    // 按一个收件地址组成 BookList 后提交（Action=save）
    function save() {
        var num = parseInt(v("txtBookNum"), 10) || 0, unit = parseFloat(v("hidUnitPrice")) || 0, mail = 0;
        for (var i = 0; i < PostJson.length; i++) if (String(PostJson[i].ParamValueID) == v("MailType1")) mail = parseFloat(PostJson[i].ParamValue) || 0;
        var book = "<Root><Items><MailType>" + esc(v("MailType1")) + "</MailType><MailPrice>" + mail.toFixed(2) + "</MailPrice><PostCode>" + esc(v("PostCode1")) + "</PostCode><EachPrice>" + (num * unit).toFixed(2)
            + "</EachPrice><ContactName>" + esc(v("ContactName1")) + "</ContactName><ContactMobile>" + esc(v("ContactMobile1")) + "</ContactMobile><MailAddress>" + esc(v("MailAddress1"))
            + "</MailAddress><Item><Book SMoth=\"\" EMoth=\"\" BookNum=\"" + num + "\" BookSum=\"" + num + "\" /></Item></Items></Root>";
        var data = { Action: "save", ID: "<%= ResourceId %>", BookID: "<%= BookID > 0 ? BookID.ToString() : "" %>", CompanyName: v("CompanyName"), PayDate: v("PayDate"), TransName: v("TransName"),
            TransWay: v("TransWay"), IsBill: v("IsBill"), BookNum: num, PayPrice: (num * unit + mail).toFixed(2), BookList: escape(escape(book)), BillList: escape(escape("<Root/>")) };
        data.hidContactName = v("ContactName1"); data.hidPhone = v("ContactMobile1"); data.PayStatus = "<%= PayStatus %>";
        post(data, function (t) { alert(t); });
    }
</script>
</head>
<body>
<form id="form1" runat="server">
    <p><span id="txtTitle" runat="server"></span></p>
    <p><input type="hidden" id="hidUnitPrice" runat="server" /></p>
    <p><input type="hidden" id="hidPostage" runat="server" /></p>
    <p><input type="hidden" id="UpType" runat="server" /></p>
    <p>CompanyName <input type="text" id="CompanyName" runat="server" /></p>
    <p>TransName <input type="text" id="TransName" runat="server" /></p>
    <p>PayDate <input type="text" id="PayDate" runat="server" /></p>
    <p>TransWay <select id="TransWay" runat="server"><option value="1">邮局转账</option><option value="2">现金支付</option><option value="3">网上支付</option></select></p>
    <p>IsBill <select id="IsBill" runat="server"><option value="0">开具发票</option><option value="1">不要发票</option></select></p>
    <p><input type="hidden" id="hidContactName" runat="server" /></p>
    <p><input type="hidden" id="hidPhone" runat="server" /></p>
    <p>MailType1 <select id="MailType1" runat="server"></select></p>
    <p>ContactMobile1 <input type="text" id="ContactMobile1" runat="server" /></p>
    <p>ContactName1 <input type="text" id="ContactName1" runat="server" /></p>
    <p>PostCode1 <input type="text" id="PostCode1" runat="server" /></p>
    <p>MailAddress1 <input type="text" id="MailAddress1" runat="server" /></p>
    <p><div id="UpFormList" runat="server"></div></p>
    <p>BillTitle1 <input type="text" id="BillTitle1" runat="server" /></p>
    <p>BContactName1 <input type="text" id="BContactName1" runat="server" /></p>
    <p>BContactMobile1 <input type="text" id="BContactMobile1" runat="server" /></p>
    <p>BillMoney1 <input type="text" id="BillMoney1" runat="server" /></p>
    <p>BillCode1 <input type="text" id="BillCode1" runat="server" /></p>
    <p>BillAddress1 <input type="text" id="BillAddress1" runat="server" /></p>
    <p>BillRemark1 <input type="text" id="BillRemark1" runat="server" /></p>
    <p><span id="MPriceCount" runat="server"></span></p>
    <p><span id="BPriceCount" runat="server"></span></p>
    <p><span id="BookNum" runat="server"></span></p>
    <p><span id="PriceCount" runat="server"></span></p>
    <p>份数 <input type="text" id="txtBookNum" value="1" /></p>
    <p><input type="button" value="查找" onclick="find()" /> <input type="button" value="提交" onclick="save()" /></p>
</form>
</body>
</html>
