<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.MemberNotice" %>
<ul class="membernotice">
<% if (list != null) foreach (System.Data.DataRow r in list.Rows) { %>
    <li><a href="<%= SelraTra.Common.Util.PathPrefix %>Association/NoticeDetail.aspx?id=<%= r["ID"] %>"><%= HttpUtility.HtmlEncode(r["Title"].ToString()) %></a> <%= COSystemLib.Base.PublicFuction.CNullToDateString(r["StartDate"]) %></li>
<% } %>
</ul>
