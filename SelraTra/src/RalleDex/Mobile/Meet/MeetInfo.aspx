<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.Meet.MeetInfo" %>
<!DOCTYPE html>
<html>
<head><title>会议报名</title></head>
<body>
    <form id="form1" runat="server">
        <p>微信：<%= RegisterWX %></p>
        <script type="text/javascript">
            var ResourceId = '<%= ResourceId %>', RegisterWXID = '<%= RegisterWXID %>';
            var TrainJson = <%= TrainJson %>, MemberJson = <%= MemberJson %>, RegisterJson = <%= RegisterJson %>;
        </script>
    </form>
</body>
</html>
