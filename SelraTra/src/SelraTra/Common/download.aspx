<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Common.download" %>
<!DOCTYPE html>
<html>
<head><title>资料下载</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Repeater ID="Repeater2" runat="server">
            <ItemTemplate><h2><%# Eval("KindName") %></h2></ItemTemplate>
        </asp:Repeater>
        <%= GetList %>
    </form>
</body>
</html>
