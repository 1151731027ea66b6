<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Credit.CreditRegisterFourth" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>信用等级申报 - 客户</title></head>
<body>
    <form id="form1" runat="server">
        <table><asp:Literal ID="litEmployee" runat="server" /></table>
        <input type="button" id="btnSave" runat="server" value="保存" />
        <input type="button" id="btnDown" runat="server" value="打印" /> <input type="button" id="btnOven" runat="server" value="完成申报" /> <input type="button" id="btnClose" runat="server" value="关闭" />
    </form>
</body>
</html>
