<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.TabPage.PractitionersInfoList" %>
<%@ Import Namespace="System.Data" %>
<table class="gridlist">
    <tr><th>填报</th><th>填报时间</th><th>状态</th></tr>
    <% if (list != null) foreach (DataRow r in list.Rows) { %>
    <tr><td><%= r["Title"] %></td><td><%= COSystemLib.Base.PublicFuction.CNullToDate(r["CreateDate"], "yyyy-MM-dd") %></td><td><%= GetStatusName(Convert.ToByte(COSystemLib.Base.PublicFuction.CNullToInt(r["Status"]))) %></td></tr>
    <% } %>
</table>
