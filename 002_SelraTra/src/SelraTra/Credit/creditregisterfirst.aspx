<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Credit.CreditRegisterFirst" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>信用等级申报 - 企业基本信息</title></head>
<body>
    <form id="form1" runat="server">
        <p>原信用等级 <asp:Literal ID="OldCreditTypeList" runat="server" /> 申报类别 <asp:Literal ID="CreditTypeList" runat="server" /></p>
        <div id="divUpload" runat="server">推荐材料 <input type="file" name="RecommenFile" /></div>
        <input type="button" id="btnSave" runat="server" value="保存" />
        <input type="button" id="btnNext" runat="server" value="下一步" />
        <script type="text/javascript">var Basic = <%= BasicJson %>;</script>
    </form>
</body>
</html>
