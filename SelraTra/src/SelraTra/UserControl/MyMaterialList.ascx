<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.MyMaterialList" %>
<div class="materials">
    <h3>资料征订</h3>
    <ul>
    <% if (list != null) foreach (System.Data.DataRow dr in list.Rows) { %>
        <li><a href="MaterialDetail.aspx?id=<%= dr["ID"] %>"><%= HttpUtility.HtmlEncode(dr["MaterialName"].ToString()) %></a>
            <%= dr["UnitPrice"] %>元 <a href="<%= SelraTra.Common.Util.RegType == 6 ? "MaterialBookNews_BJ.aspx" : "MaterialBookNews.aspx" %>?mid=<%= dr["ID"] %>">征订</a></li>
    <% } %>
    </ul>
</div>
