<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.ActivityList" %>
<table class="activitylist">
    <tr><th>活动</th><th>发布日期</th><th>截止日期</th><th>已报名</th></tr>
    <% if (list != null) foreach (System.Data.DataRow r in list.Rows) { %>
    <tr><td><a href="Activity/Show.aspx?ID=<%= r["ID"] %>"><%= r["Title"] %></a></td><td><%= COSystemLib.Base.PublicFuction.CNullToDate(r["PublicDate"]).ToString("yyyy-MM-dd") %></td><td><%= r["EndDate"] == System.DBNull.Value ? "" : COSystemLib.Base.PublicFuction.CNullToDate(r["EndDate"]).ToString("yyyy-MM-dd") %></td><td><%= r["SignUpCount"] %></td></tr>
    <% } %>
</table>
