<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.ThirdPartyInfoBusinessList" %>
<table class="gridlist" id="thirdPartyInfoBusinessList">
    <tr><th>机构</th><th>评价单位</th><th>满意度</th><th>评价日期</th><th>状态</th><th>操作</th></tr>
    <% if (list != null) foreach (System.Data.DataRow r in list.Rows) { %>
    <tr><td><%= HttpUtility.HtmlEncode(Convert.ToString(r["ThirdPartyName"])) %></td><td><%= HttpUtility.HtmlEncode(Convert.ToString(r["EvaluateFullName"])) %></td><td><%= r["EvaluateSatisfaction"] %></td>
        <td><%= COSystemLib.Base.PublicFuction.CNullToDate(r["EvaluateDate"], "yyyy-MM-dd") %></td><td><%= GetStatusName(Convert.ToString(r["Status"])) %></td>
        <td><a href="<%= SelraTra.Common.Util.PathPrefix %>ThirdParty/HzThirdPartyBusiness.aspx?id=<%= r["ID"] %>&view=1">查看</a></td></tr>
    <% } %>
</table>
