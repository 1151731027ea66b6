<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.MyMailList" %>
<table id="mailList">
    <tr><th>发货内容</th><th>物流公司</th><th>发货单号</th><th>发货时间</th></tr>
<% foreach (System.Data.DataRow r in list.Rows) { %>
    <tr>
        <td><a href="<%= SelraTra.Common.Util.PathPrefix %>Material/MailDetail.aspx?id=<%= r["ID"] %>"><%= Server.HtmlEncode(r["Title"].ToString()) %></a></td>
        <td><%= Server.HtmlEncode(r["ExpressCompany"].ToString()) %></td>
        <td><%= Server.HtmlEncode(r["ExpressNo"].ToString()) %></td>
        <td><%= COSystemLib.Base.PublicFuction.CNullToDateString(r["ExpressDate"]) %></td>
    </tr>
<% } %>
</table>
