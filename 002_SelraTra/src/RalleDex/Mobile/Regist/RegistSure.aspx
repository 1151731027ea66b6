<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.Mobile.Regist.RegistSure" %>
<!DOCTYPE html>
<html>
<head><title>确认报名</title></head>
<body>
    <form id="form1" runat="server">
        <h2 id="txttitle" runat="server"></h2>
        <input type="hidden" id="UpType" runat="server" />
        <p><%= ComPanyName %></p>
        <script type="text/javascript">
            var JsonPrice = <%= JsonPrice %>;
            var IsHotelFeeUnion = <%= IsHotelFeeUnion %>;
            var DateSum = <%= DateSum %>;
        </script>
    </form>
</body>
</html>
