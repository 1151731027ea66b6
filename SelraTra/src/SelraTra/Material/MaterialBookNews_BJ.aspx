<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Material.MaterialBookNews_BJ" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>资料征订</title></head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="ID" runat="server" />
        <input type="hidden" id="MaterialOrderID" runat="server" />
        <input type="hidden" id="hidUnitPrice" runat="server" />
        <input type="hidden" id="hidPostage" runat="server" />
        <p>资料：<span id="MaterialName" runat="server"></span>，单价 <span id="UnitPrice" runat="server"></span> 元</p>
        <p>在管项目 <%= ProNum %> 个<% if (hasFree) { %>，已领取过赠阅<% } %></p>
        <p>征订类型 <input type="radio" id="MaterialType1" name="rdoMaterialType" value="0" checked runat="server" />订购
           <input type="radio" id="MaterialType2" name="rdoMaterialType" value="1" runat="server" />赠阅</p>
        <p>单位名称 <input type="text" id="txtCompanyName" runat="server" /> 邮箱 <input type="text" id="txtEMail" runat="server" /></p>
        <p>联系人 <input type="text" name="txtContactName" /> 手机 <input type="text" id="txtMobile" runat="server" /> 电话 <input type="text" name="txtPhone" /></p>
        <p>付款方式 <select id="rdoTransWay" runat="server"><option value="1">银行汇款</option><option value="2">现金</option><option value="3">在线支付</option></select>
           汇款人 <input type="text" id="txtTransName" runat="server" /> 汇款日期 <input type="text" id="txtPayDate" runat="server" /></p>
        <p>发票 <input type="radio" id="rdoIsBill" name="rdoIsBill" value="0" runat="server" />不需要 <input type="radio" id="rdoIsBil2" name="rdoIsBill" value="1" runat="server" />需要
           发票抬头 <input type="text" name="BillTitle" /> 税号 <input type="text" name="TaxpayerNO" /></p>
        <p>征订期 <input type="text" id="SelMoth111" runat="server" /> 至 <input type="text" id="SelMoth112" runat="server" />
           份数 <input type="text" name="txtBookNum" value="1" />
           邮寄方式 <select id="MailType1" runat="server"></select> 邮编 <input type="text" id="PostCode1" runat="server" /> 收件地址 <input type="text" name="txtMailAddress" /></p>
        <p>数量 <span id="BookNum" runat="server"></span> 金额 <span id="PriceCount" runat="server"></span>
           （资料 <span id="MPriceCount" runat="server"></span>，合计 <span id="BPriceCount" runat="server"></span>）</p>
        <p>应付 <span id="CheckPayPrice" runat="server"></span> 优惠 <span id="CheckDiscountPrice" runat="server"></span>
           实付 <span id="CheckActuralPrice" runat="server"></span> <span id="CheckRemark" runat="server"></span></p>
        <input type="button" id="btnSave" runat="server" value="提交" onclick="save()" />
        <p id="result"></p>
    </form>
    <script type="text/javascript">
        var PayStatus = <%= PayStatus %>, PostJson = <%= PostJson %>, BookList = <%= BookListJson %>, BillList = <%= BillListJson %>, UserInfo = <%= UserJson %>;
        (function () { var s = document.getElementsByName('MailType1')[0]; if (s.options.length == 0) PostJson.forEach(function (p) { s.add(new Option(p.ParamValueName, p.ParamValueID)); }); })();
        function val(n) { var e = document.getElementsByName(n); for (var i = 0; i < e.length; i++) if (e[i].type != 'radio' || e[i].checked) return e[i].value; return ''; }
        function x(s) { return String(s).replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;').replace(/"/g, '&quot;'); }
        function save() {
            var free = val('rdoMaterialType') == '1', num = parseInt(val('txtBookNum'), 10) || 0, mail = val('MailType1'), postage = 0;
            for (var i = 0; i < PostJson.length; i++) if (String(PostJson[i].ParamValueID) == mail) postage = parseFloat(PostJson[i].ParamValue) || 0;
            var sum = free ? 0 : num * parseFloat(val('hidUnitPrice')), pay = (sum + postage).toFixed(2);
            var books = '<Root><Items><MailType>' + x(mail) + '</MailType><MailPrice>' + postage + '</MailPrice><PostCode>' + x(val('PostCode1')) + '</PostCode><EachPrice>' + x(val('hidUnitPrice'))
                + '</EachPrice><ContactName>' + x(val('txtContactName')) + '</ContactName><ContactMobile>' + x(val('txtMobile')) + '</ContactMobile><MailAddress>' + x(val('txtMailAddress'))
                + '</MailAddress><Item><Book SMoth="' + x(val('SelMoth111')) + '" EMoth="' + x(val('SelMoth112')) + '" BookNum="' + num + '" BookSum="' + sum.toFixed(2) + '" /></Item></Items></Root>';
            var bills = val('rdoIsBill') != '1' ? '<Root/>' : '<Root><Items><BillTitle>' + x(val('BillTitle')) + '</BillTitle><BContactName>' + x(val('txtContactName')) + '</BContactName><BContactMobile>' + x(val('txtMobile'))
                + '</BContactMobile><BillMoney>' + pay + '</BillMoney><BillCode></BillCode><BillAddress>' + x(val('txtMailAddress')) + '</BillAddress><BillPro></BillPro><BillCity></BillCity><BillArea></BillArea><TaxpayerNO>'
                + x(val('TaxpayerNO')) + '</TaxpayerNO><BillRemark></BillRemark></Items></Root>';
            var body = new URLSearchParams();
            ['ID', 'MaterialOrderID', 'rdoMaterialType', 'txtCompanyName', 'txtEMail', 'txtPayDate', 'txtTransName', 'rdoTransWay', 'txtContactName', 'txtMobile', 'txtPhone', 'rdoIsBill']
                .forEach(function (n) { body.append(n, val(n)); });
            body.append('BookNum', num); body.append('PayPrice', pay);
            body.append('BookList', escape(escape(books))); body.append('BillList', escape(escape(bills)));
            fetch('MaterialBookNews_BJ.aspx?method=save', { method: 'POST', body: body, credentials: 'same-origin' })
                .then(function (r) { return r.json(); })
                .then(function (j) { var m = j.code == 100 ? '提交成功' : j.message; document.getElementById('result').innerText = m; alert(m); }); // on success the message is the order's number
        }
    </script>
</body>
</html>
