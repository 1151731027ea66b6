<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.PractitionersInfoList" %>
<p>已上报年度统计 <%= yearCount %> 次 <a href="/SelraTra/PractitionersInfo/Norsalix_PractitionersInfoHistory.aspx">填报历史</a></p>
<table class="gridlist" id="practitionersInfoList">
    <tr><th>统计</th><th>状态</th><th>操作</th></tr>
    <% if (list != null) foreach (System.Data.DataRow r in list.Rows) { string page = Convert.ToString(r["TypeID"]) == "5" ? "Year" : "Quarter"; %>
    <tr><td><%= HttpUtility.HtmlEncode(Convert.ToString(r["Title"])) %></td><td><%= Convert.ToString(r["InfoStatus"]) == "1" ? "已上报" : (r["InfoID"] is DBNull ? "未填报" : "未上报") %></td>
        <td><a href="/SelraTra/PractitionersInfo/Norsalix_PractitionersInfoAdd_<%= page %>.aspx?resourceID=<%= r["ID"] %>">填报</a></td></tr>
    <% } %>
</table>
