<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Credit.Default" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="CreditList" Src="~/SelraTra/UserControl/CreditList.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>信用等级申报</title></head>
<body>
    <form id="form1" runat="server">
        <uc:LeftMenu ID="LeftMenu1" runat="server" />
        <uc:CreditList ID="CreditList1" runat="server" />
        <table>
            <tr><th>申报</th><th>日期</th><th>状态</th><th>操作</th></tr>
            <asp:Repeater ID="rptCredit" runat="server">
                <ItemTemplate>
                    <tr><td><%# Eval("Title") %></td><td><%# GetDateStr(Eval("CreateDate")) %></td><td><%# GetStatusName(Eval("ID"), Eval("Status"), null, Eval("Bulletin")) %></td><td><%# GetCZString(Eval("ID"), Eval("ResourceID"), Eval("Status"), Eval("Bulletin")) %> <a href="#" onclick="downCredit(<%# Eval("ID") %>);return false;">导出Word版</a></td></tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
    </form>
    <form id="downForm" method="post" action="../Activity/download.aspx">
        <input type="hidden" name="method" value="downCreditAll" /><input type="hidden" name="ID" id="downID" />
    </form>
    <script type="text/javascript">
        function downCredit(id) { document.getElementById('downID').value = id; document.getElementById('downForm').submit(); }
    </script>
</body>
</html>
