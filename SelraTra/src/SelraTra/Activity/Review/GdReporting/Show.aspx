<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Activity.Review.GdReporting.Show" %>
<!DOCTYPE html>
<html>
<head><title>活动信息</title></head>
<body>
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate>
            <h1 class="title"><%# Eval("Title") %></h1>
            <p class="info"><%# Eval("KindName") %> <%# Eval("PublicDate", "{0:yyyy-MM-dd}") %> 浏览：<span class="hits"><%# Eval("Hits") %></span></p>
            <div class="content"><%# Eval("Content") %></div>
        </ItemTemplate>
    </asp:Repeater>
</body>
</html>
