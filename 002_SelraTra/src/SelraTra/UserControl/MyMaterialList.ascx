<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.MyMaterialList" %>
<table id="materialList">
    <tr><th>资料</th><th>单价</th><th>截止日期</th><th></th></tr>
<% foreach (System.Data.DataRow r in list.Rows) { %>
    <tr>
        <td><a href="<%= SelraTra.Common.Util.PathPrefix %>Material/MaterialDetail.aspx?id=<%= r["ID"] %>"><%= Server.HtmlEncode(r["MaterialName"].ToString()) %></a></td>
        <td><%= r["UnitPrice"] %></td>
        <td><%= COSystemLib.Base.PublicFuction.CNullToDateString(r["LimitDate"]) %></td>
        <td><a href="<%= SelraTra.Common.Util.PathPrefix %>Material/MaterialBookNews.aspx?mid=<%= r["ID"] %>">征订</a></td>
    </tr>
<% } %>
</table>
