<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Material.MaterialBookNews" %>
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
        <p>单位名称 <input type="text" id="txtCompanyName" runat="server" /> 邮箱 <input type="text" id="txtEMail" runat="server" /></p>
        <p>联系人 <input type="text" id="txtContactName" runat="server" /> 手机 <input type="text" id="txtMobile" runat="server" /> 电话 <input type="text" id="txtPhone" runat="server" /></p>
        <p>付款方式 <select id="rdoTransWay" runat="server"><option value="1">银行汇款</option><option value="2">现金</option><option value="3">在线支付</option></select>
           汇款人 <input type="text" id="txtTransName" runat="server" /> 汇款日期 <input type="text" id="txtPayDate" runat="server" /></p>
        <p>发票 <input type="radio" id="rdoIsBill" name="rdoIsBill" value="0" runat="server" />不需要 <input type="radio" id="rdoIsBil2" name="rdoIsBill" value="1" runat="server" />需要</p>
        <p>征订期 <input type="text" id="SelMoth111" runat="server" /> 至 <input type="text" id="SelMoth112" runat="server" />
           邮寄方式 <select id="MailType1" runat="server"></select> 邮编 <input type="text" id="PostCode1" runat="server" /></p>
        <p>数量 <span id="BookNum" runat="server"></span> 金额 <span id="PriceCount" runat="server"></span>
           （资料 <span id="MPriceCount" runat="server"></span>，合计 <span id="BPriceCount" runat="server"></span>）</p>
        <p>应付 <span id="CheckPayPrice" runat="server"></span> 优惠 <span id="CheckDiscountPrice" runat="server"></span>
           实付 <span id="CheckActuralPrice" runat="server"></span> <span id="CheckRemark" runat="server"></span></p>
        <input type="button" id="btnSave" runat="server" value="提交" />
        <script type="text/javascript">
            var PayStatus = <%= PayStatus %>, PostJson = <%= PostJson %>, BookList = <%= BookListJson %>, BillList = <%= BillListJson %>, UserInfo = <%= UserJson %>;
        </script>
    </form>
</body>
</html>
