<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.PractitionersInfoList" %>
<%@ Import Namespace="System.Data" %>
<p>已上报年度从业信息：<%= yearCount %> 次</p>
<table class="gridlist">
    <% if (list != null) foreach (DataRow r in list.Rows) { %>
    <tr><td><%= r["Title"] %></td><td><%= COSystemLib.Base.PublicFuction.CNullToDate(r["PublicDate"], "yyyy-MM-dd") %></td></tr>
    <% } %>
</table>
