<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Material.MaterialBookNews" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>资料征订</title></head>
<body>
    <form id="form1" runat="server">
        <p>资料：<span id="MaterialName" runat="server"></span>，单价 <span id="UnitPrice" runat="server"></span> 元</p>
        <p>数量 <span id="BookNum" runat="server"></span> 金额 <span id="PriceCount" runat="server"></span>
           （资料 <span id="MPriceCount" runat="server"></span>，合计 <span id="BPriceCount" runat="server"></span>）</p>
        <p>应付 <span id="CheckPayPrice" runat="server"></span> 优惠 <span id="CheckDiscountPrice" runat="server"></span>
           实付 <span id="CheckActuralPrice" runat="server"></span> <span id="CheckRemark" runat="server"></span></p>
    </form>
    <form id="bookForm" method="post" action="?method=save" onsubmit="return saveBook(this)">
        <input type="hidden" id="ID" runat="server" />
        <input type="hidden" id="MaterialOrderID" runat="server" />
        <input type="hidden" id="hidUnitPrice" runat="server" />
        <input type="hidden" id="hidPostage" runat="server" />
        <input type="hidden" name="BookNum" /><input type="hidden" name="PayPrice" /><input type="hidden" name="BookList" /><input type="hidden" name="BillList" />
        <p>单位名称 <input type="text" id="txtCompanyName" runat="server" /> 邮箱 <input type="text" id="txtEMail" runat="server" /></p>
        <p>联系人 <input type="text" id="txtContactName" runat="server" /> 手机 <input type="text" id="txtMobile" runat="server" /> 电话 <input type="text" id="txtPhone" runat="server" /></p>
        <p>付款方式 <select id="rdoTransWay" runat="server"><option value="1">银行汇款</option><option value="2">现金</option><option value="3">在线支付</option></select>
           汇款人 <input type="text" id="txtTransName" runat="server" /> 汇款日期 <input type="text" id="txtPayDate" runat="server" /></p>
        <p>征订期 <input type="text" id="SelMoth111" runat="server" data-book="SMoth" /> 至 <input type="text" id="SelMoth112" runat="server" data-book="EMoth" />
           数量 <input name="Num" value="1" data-book="BookNum" /><input type="hidden" name="BookSum" data-book="BookSum" /></p>
        <p>邮寄方式 <select id="MailType1" runat="server" data-item="MailType"></select><input type="hidden" name="MailPrice" data-item="MailPrice" />
           邮编 <input type="text" id="PostCode1" runat="server" data-item="PostCode" /><input type="hidden" name="EachPrice" data-item="EachPrice" />
           收件人 <input name="MailContactName" data-item="ContactName" /> 手机 <input name="MailContactMobile" data-item="ContactMobile" /> 地址 <input name="MailAddress" data-item="MailAddress" /></p>
        <p>发票 <input type="radio" id="rdoIsBill" name="rdoIsBill" value="0" runat="server" />不需要 <input type="radio" id="rdoIsBil2" name="rdoIsBill" value="1" runat="server" />需要
           抬头 <input name="BillTitle" data-bill="BillTitle" /> 税号 <input name="BillCode" data-bill="BillCode" /> 地址 <input name="BillAddress" data-bill="BillAddress" />
           联系人 <input name="BContactName" data-bill="BContactName" /> 手机 <input name="BContactMobile" data-bill="BContactMobile" /> 备注 <input name="BillRemark" data-bill="BillRemark" /></p>
        <input type="submit" id="btnSave" runat="server" value="提交" />
    </form>
    <script type="text/javascript">
        var PayStatus = <%= PayStatus %>, PostJson = <%= PostJson %>, BookList = <%= BookListJson %>, BillList = <%= BillListJson %>, UserInfo = <%= UserJson %>;
    </script>
    <script type="text/javascript" src="MaterialBook.js"></script>
</body>
</html>
