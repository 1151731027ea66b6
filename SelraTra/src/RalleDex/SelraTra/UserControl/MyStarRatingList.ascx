<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.MyStarRatingList" %>
<table class="gridlist" id="myStarRatingList">
    <tr><th>评星活动</th><th>申报时间</th><th>状态</th></tr>
    <% if (list != null) foreach (System.Data.DataRow r in list.Rows) { %>
    <tr><td><%= HttpUtility.HtmlEncode(Convert.ToString(r["Title"])) %></td><td><%= r["CreateDate"] %></td><td><%= r["Status"] %></td></tr>
    <% } %>
</table>
