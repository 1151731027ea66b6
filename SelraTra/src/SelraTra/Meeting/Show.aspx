<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Meeting.Show" %>
<!DOCTYPE html>
<html>
<head><title>会议通知</title></head>
<body>
    <form id="login" runat="server">
        <asp:Repeater ID="Repeater1" runat="server">
            <ItemTemplate>
                <h1 class="title"><%# Eval("Title") %></h1>
                <p><%# Eval("KindName") %>　<%# Eval("PublicDate", "{0:yyyy-MM-dd}") %>　浏览 <%# Eval("Hits") %></p>
                <div class="content"><%# Eval("Content") %></div>
            </ItemTemplate>
        </asp:Repeater>
        <script type="text/javascript">
            function gomeetinginfo(id) { location.href = "<%= SelraTra.Common.Util.MeetingInfoPage %>?ID=" + id; }
        </script>
    </form>
</body>
</html>
