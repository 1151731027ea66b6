<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.NorsalixCreditPlatform.CreditCenter" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>信用中心</title></head>
<body>
    <form id="form1" runat="server">
        <% if (PreList == null || PreList.Rows.Count == 0) { %>
        <p>尚未预填报，<a href="CreditInfoPreAdd.aspx">去预填报</a></p>
        <% } else { %>
        <p>预填报状态：<span id="status"><%= GetReportingStatusName((byte)COSystemLib.Base.PublicFuction.CNullToInt(ReportingStatus)) %></span></p>
        <p>审核意见：<%= HttpUtility.HtmlEncode(AuditRemark) %></p>
        <a href="CreditInfoPreAdd.aspx?id=<%= id %>">查看预填报</a>
        <% } %>
        <% if (MainList != null) { %>
        <table>
            <tr><th>上报年度</th><th>项目数</th><th>系统评分</th></tr>
            <% foreach (System.Data.DataRow dr in MainList.Rows) { %>
            <tr><td><a href="FillIndex.aspx?id=<%= dr["ID"] %>&resourceid=<%= dr["ResourceID"] %>"><%= dr["ResourceID"] %></a></td><td><%= dr["ProjectNum"] %></td><td><%= dr["SystemScore"] %></td></tr>
            <% } %>
        </table>
        <% } %>
        <% if (RatingRecordList != null) { %>
        <table>
            <tr><th>信用等级</th><th>评级状态</th><th>评级日期</th></tr>
            <% foreach (System.Data.DataRow dr in RatingRecordList.Rows) { %>
            <tr><td><%= dr["CreditRating"] %></td><td><%= GetRatingRecordStatusName((byte)COSystemLib.Base.PublicFuction.CNullToInt(dr["Status"])) %></td>
                <td><%= COSystemLib.Base.PublicFuction.CNullToDate(dr["NorsalixAuditDate"]).ToString("yyyy-MM-dd") %></td></tr>
            <% } %>
        </table>
        <% } %>
    </form>
</body>
</html>
