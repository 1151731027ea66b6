<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.SyriTo.Default" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>信息采集</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <h1>评审活动</h1>
    <ul>
    <% if (list != null) foreach (System.Data.DataRow r in list.Rows) { %>
        <li><a href="DevelopInfoAdd.aspx?resourceID=<%= r["ID"] %>"><%= HttpUtility.HtmlEncode(Convert.ToString(r["Title"])) %></a> <a href="../Review/RankList.aspx?ReviewID=<%= r["ID"] %>">排名</a></li>
    <% } %>
    </ul>
    <h2>我的申报</h2>
    <table id="myReview"><tr><th>活动</th><th>申报时间</th><th>状态</th><th>操作</th></tr><%= GetList() %></table>
</body>
</html>
