<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Credit.Show" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>信息采集</title></head>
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
    <script type="text/javascript">
        // 同意：以信息采集的编号打开信用等级申报第一步；我要修改：打开已有的申报
        function gomyCreditRegister(id, typeId, resourceId) {
            location.href = 'creditregisterfirst.aspx?ResourceID=' + resourceId + (id ? '&ActivityID=' + id : '');
        }
    </script>
</body>
</html>
