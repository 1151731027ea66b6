<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Review.GdReporting.Default" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>企业评审申报</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <h1>评审活动</h1>
    <ul>
    <% if (list != null) foreach (System.Data.DataRow r in list.Rows) { %>
        <li><a href="ReviewAdd.aspx?resourceID=<%= r["ID"] %>"><%= HttpUtility.HtmlEncode(Convert.ToString(r["Title"])) %></a> <a href="../RankList.aspx?ReviewID=<%= r["ID"] %>">排名</a></li>
    <% } %>
    </ul>
    <h2>我的申报</h2>
    <table id="myReview"><tr><th>活动</th><th>申报时间</th><th>状态</th><th>操作</th></tr><%= GetList() %></table>
</body>
</html>
