<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.SyriTo.Show" %>
<!DOCTYPE html>
<html>
<head><title>信息采集</title></head>
<body>
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate>
            <h1><%# Eval("Title") %></h1>
            <p><%# Eval("KindName") %> <%# Eval("PublicDate") %> 浏览 <%# Eval("Hits") %></p>
            <div id="content"><%# Eval("Content") %></div>
        </ItemTemplate>
    </asp:Repeater>
    <a href="<%= backUrl %>">返回</a>
    <script type="text/javascript">
        function GoAdd(resourceId) { location = 'DevelopInfoAdd.aspx?resourceID=' + resourceId; }
        function GoEdit(id) { location = 'DevelopInfoAdd.aspx?id=' + id; }
    </script>
</body>
</html>
