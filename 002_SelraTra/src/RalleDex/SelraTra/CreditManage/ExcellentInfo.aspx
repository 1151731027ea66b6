<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.CreditManage.ExcellentInfo" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>优良信息</title></head>
<body>
    <form id="myForm" runat="server">
        <input type="hidden" id="developId" value="<%= developId %>" />
        <input type="hidden" id="UserID" value="<%= UserID %>" />
        <input type="hidden" id="status" value="<%= status %>" />
        <div><%= BTN %></div>
        <table id="LessonTable"><asp:PlaceHolder ID="jsPc" runat="server" /></table>
        <div><%= BTN1 %></div>
        <table id="LessonTable1"><asp:PlaceHolder ID="jsPc1" runat="server" /></table>
        <div><%= BTN2 %></div>
        <table id="LessonTable2"><asp:PlaceHolder ID="jsPc2" runat="server" /></table>
        <div><%= BTN3 %></div>
        <table id="LessonTable3"><asp:PlaceHolder ID="jsPc3" runat="server" /></table>
        <div><%= BTN4 %></div>
        <table id="LessonTable4"><asp:PlaceHolder ID="jsPc4" runat="server" /></table>
    </form>
</body>
</html>
