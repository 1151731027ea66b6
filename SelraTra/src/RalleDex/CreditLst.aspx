<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.CreditLst" %>
<%@ Import Namespace="System.Data" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>信用信息</title>
</head>
<body>
    <form id="form1" runat="server">
        <div class="block"><h3>信用动态</h3><ul>
            <% foreach (DataRow dr in dt107001.Rows) { %><li><a href="CreditInfo.aspx?NewsID=<%= dr["NewsID"] %>"><%= dr["NewsTitle"] %></a> <span><%= string.Format("{0:yyyy-MM-dd}", dr["NewsDate"]) %></span></li><% } %>
        </ul></div>
        <div class="block"><h3>信用政策</h3><ul>
            <% foreach (DataRow dr in dt107002.Rows) { %><li><a href="CreditInfo.aspx?NewsID=<%= dr["NewsID"] %>"><%= dr["NewsTitle"] %></a> <span><%= string.Format("{0:yyyy-MM-dd}", dr["NewsDate"]) %></span></li><% } %>
        </ul></div>
        <div class="block"><h3>信用公示</h3><ul>
            <% foreach (DataRow dr in dt107003.Rows) { %><li><a href="CreditInfo.aspx?NewsID=<%= dr["NewsID"] %>"><%= dr["NewsTitle"] %></a> <span><%= string.Format("{0:yyyy-MM-dd}", dr["NewsDate"]) %></span></li><% } %>
        </ul></div>
        <div class="block"><h3>信用知识</h3><ul>
            <% foreach (DataRow dr in dt107004.Rows) { %><li><a href="CreditInfo.aspx?NewsID=<%= dr["NewsID"] %>"><%= dr["NewsTitle"] %></a> <span><%= string.Format("{0:yyyy-MM-dd}", dr["NewsDate"]) %></span></li><% } %>
        </ul></div>
    </form>
</body>
</html>
