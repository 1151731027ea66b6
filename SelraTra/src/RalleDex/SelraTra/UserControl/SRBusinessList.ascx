<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.SRBusinessList" %>
<table class="gridlist" id="srBusinessList">
    <tr><th>评星活动</th><th>住宅项目</th><th>非住宅项目</th><th>状态</th><th>操作</th></tr>
    <% if (list != null) foreach (System.Data.DataRow r in list.Rows) { %>
    <tr><td><%= HttpUtility.HtmlEncode(Convert.ToString(r["Title"])) %></td><td><%= r["ResidentialCount"] %></td><td><%= r["NonResidentialCount"] %></td><td><%= GetStatusName(Convert.ToString(r["ActivityStatus"])) %></td>
        <td><a href="<%= SelraTra.Common.Util.PathPrefix %>StarRating/SRResidential.aspx?resourceid=<%= r["ID"] %>">住宅</a> <a href="<%= SelraTra.Common.Util.PathPrefix %>StarRating/SRNonResidential.aspx?resourceid=<%= r["ID"] %>">非住宅</a></td></tr>
    <% } %>
</table>
