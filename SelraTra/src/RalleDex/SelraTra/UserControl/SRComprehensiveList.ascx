<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.SRComprehensiveList" %>
<table class="gridlist" id="srComprehensiveList">
    <tr><th>评星活动</th><th>状态</th><th>操作</th></tr>
    <% if (list != null) foreach (System.Data.DataRow r in list.Rows) { %>
    <tr><td><%= HttpUtility.HtmlEncode(Convert.ToString(r["Title"])) %></td><td><%= GetStatusName(Convert.ToString(r["ActivityStatus"])) %></td>
        <td><a href="SRResidential.aspx?resourceid=<%= r["ID"] %>">住宅</a> <a href="SRNonResidential.aspx?resourceid=<%= r["ID"] %>">非住宅</a> <a href="SRComprehensive.aspx?resourceid=<%= r["ID"] %>">综合实力</a> <a href="SRLevelAssessment.aspx?resourceid=<%= r["ID"] %>">等级评定</a> <a href="SRReportingFile.aspx?resourceid=<%= r["ID"] %>">上报申报表</a></td></tr>
    <% } %>
</table>
