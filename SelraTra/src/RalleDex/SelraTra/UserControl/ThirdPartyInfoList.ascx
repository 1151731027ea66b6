<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.ThirdPartyInfoList" %>
<table class="gridlist" id="thirdPartyInfoList">
    <tr><th>机构</th><th>省</th><th>市</th><th>状态</th><th>操作</th></tr>
    <% if (list != null) foreach (System.Data.DataRow r in list.Rows) { %>
    <tr><td><%= HttpUtility.HtmlEncode(Convert.ToString(r["WorkCompany"])) %></td><td><%= r["Province"] %></td><td><%= r["City"] %></td><td><%= GetStatusName(Convert.ToString(r["Status"])) %></td>
        <td><a href="<%= SelraTra.Common.Util.PathPrefix %>ThirdParty/HzThirdParty.aspx?id=<%= r["ID"] %>&view=1">查看</a></td></tr>
    <% } %>
</table>
