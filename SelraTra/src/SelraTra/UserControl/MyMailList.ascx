<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.MyMailList" %>
<table class="maillist">
<% if (list != null) foreach (System.Data.DataRow r in list.Rows) { %>
    <tr><td><%= COSystemLib.Base.PublicFuction.CNullToDateString(r["SendDate"]) %></td><td><%= HttpUtility.HtmlEncode(r["Content"].ToString()) %></td><td><%= r["ExpressCompany"] %></td><td><%= r["ExpressNo"] %></td></tr>
<% } %>
</table>
