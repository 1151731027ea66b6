<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.AppraiseList" %>
<ul id="appraiseList">
<% if (list != null) foreach (System.Data.DataRow r in list.Rows) { %>
    <li><a href="<%= GetUrl(r["TypeId"], r["ID"]) %>"><%= HttpUtility.HtmlEncode(r["Title"].ToString()) %></a> <%= GetTypeName(r["TypeId"]) %></li>
<% } %>
</ul>
