<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.Meet.PhoneMeetInfo" %>
<!DOCTYPE html>
<html>
<head><title>会议报名</title></head>
<body>
    <form id="form1" runat="server">
        <p>微信：<%= RegisterWX %></p>
        <select id="Province"><% foreach (System.Data.DataRow r in proTable.Rows) { %><option><%= r["Province"] %></option><% } %></select>
        <% foreach (System.Data.DataRow f in dtWecFiles.Rows) { %><img src="<%= f["URL"] %>" alt="" /><% } %>
        <script type="text/javascript">
            var ResourceId = '<%= ResourceId %>', RegisterWXID = '<%= RegisterWXID %>';
            var TrainJson = <%= TrainJson %>, MemberJson = <%= MemberJson %>, RegisterJson = <%= RegisterJson %>;
        </script>
    </form>
</body>
</html>
