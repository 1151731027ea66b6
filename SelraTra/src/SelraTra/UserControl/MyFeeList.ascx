<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.MyFeeList" %>
<table class="feelist">
<% if (list != null) foreach (System.Data.DataRow r in list.Rows) { %>
    <tr><td><%= r["FeeYear"] %></td><td><%= r["Fee"] %></td><td><%= COSystemLib.Base.PublicFuction.CNullToInt(r["Status"]) == 1 ? "已缴" : "未缴" %></td><td><%= COSystemLib.Base.PublicFuction.CNullToDateString(r["PayDate"]) %></td></tr>
<% } %>
</table>
<asp:LinkButton ID="LinkButton1" runat="server" OnClick="LinkButton1_Click">下载缴费通知函</asp:LinkButton>
