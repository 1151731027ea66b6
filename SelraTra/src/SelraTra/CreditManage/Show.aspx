<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.CreditManage.Show" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>信用信息申报</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Repeater ID="Repeater1" runat="server">
            <ItemTemplate>
                <h1><%# Eval("Title") %></h1>
                <div><%# Eval("KindName") %> <%# Eval("PublicDate", "{0:yyyy-MM-dd}") %> <%# Eval("Hits") %></div>
                <div><%# Eval("Content") %></div>
            </ItemTemplate>
        </asp:Repeater>
    </form>
    <script>
        function goCreditInfoAdd(id, typeId, resourceId) { location.href = 'CreditInfoAdd.aspx?resourceID=' + resourceId + (id ? '&id=' + id : ''); }
    </script>
</body>
</html>
