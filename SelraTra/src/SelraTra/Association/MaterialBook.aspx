<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Association.MaterialBook" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>资料征订</title></head>
<body>
    <form id="form1" runat="server">
        <p>资料：<span id="MaterialName" runat="server"></span>，单价 <span id="UnitPrice" runat="server"></span> 元</p>
        <p>数量 <span id="BookNum" runat="server"></span> 金额 <span id="PriceCount" runat="server"></span>
           （资料 <span id="MPriceCount" runat="server"></span>，合计 <span id="BPriceCount" runat="server"></span>） <span id="CheckRemark" runat="server"></span></p>
    </form>
    <form id="bookForm" method="post" action="?method=save" onsubmit="return saveBook(this)">
        <input type="hidden" id="ID" runat="server" />
        <input type="hidden" id="MaterialOrderID" runat="server" />
        <input type="hidden" id="hidUnitPrice" runat="server" />
        <input type="hidden" id="hidPostage" runat="server" />
        <input type="hidden" name="BookNum" /><input type="hidden" name="PayPrice" /><input type="hidden" name="BookList" />
        <p>单位名称 <input type="text" id="txtCompanyName" runat="server" /> 电话 <input type="text" id="txtPhone" runat="server" /></p>
        <p>联系人 <input type="text" id="txtContactName" runat="server" /> 手机 <input type="text" id="txtContactMobile" runat="server" /> 邮箱 <input type="text" id="txtEMail" runat="server" /></p>
        <p>付款方式 <select id="rdoTransWay" runat="server"><option value="1">银行汇款</option><option value="2">现金</option></select>
           汇款人 <input type="text" id="txtTransName" runat="server" /> 汇款日期 <input type="text" id="txtPayDate" runat="server" /></p>
        <p>发票 <select id="rdoIsBill" runat="server"><option value="0">不需要</option><option value="1">需要</option></select> 抬头 <input type="text" id="txtBillTitle" runat="server" /></p>
        <p>邮寄方式 <select id="MailType1" runat="server" data-item="MailType"></select><input type="hidden" name="MailPrice" data-item="MailPrice" />
           邮编 <input type="text" id="PostCode1" runat="server" data-item="PostCode" /><input type="hidden" name="EachPrice" data-item="EachPrice" />
           收件人 <input name="MailContactName" data-item="ContactName" /> 手机 <input name="MailContactMobile" data-item="ContactMobile" /> 地址 <input name="MailAddress" data-item="MailAddress" />
           数量 <input name="Num" value="1" data-item="BookNum" /></p>
        <input type="submit" id="btnSave" runat="server" value="提交" />
    </form>
    <script type="text/javascript">
        var PayStatus = <%= PayStatus %>, PostJson = <%= PostJson %>, BookList = <%= BookListJson %>, UserInfo = <%= UserJson %>;
    </script>
    <script type="text/javascript" src="../Material/MaterialBook.js"></script>
</body>
</html>
