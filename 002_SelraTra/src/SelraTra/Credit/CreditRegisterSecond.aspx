<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Credit.CreditRegisterSecond" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>信用等级申报 - 在管项目</title></head>
<body>
    <form id="form1" runat="server">
        <table><asp:Literal ID="litEmployee" runat="server" /></table>
        <input type="button" id="btnSave" runat="server" value="保存" />
        
    </form>
</body>
</html>
