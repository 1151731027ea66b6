<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Association.NoticeDetail" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>通知详情</title></head>
<body>
<% if (row != null) { %>
    <h3 id="msgTitle"><%= HttpUtility.HtmlEncode(row["Title"].ToString()) %></h3>
    <div>发布日期：<%= COSystemLib.Base.PublicFuction.CNullToDateString(row["StartDate"]) %></div>
    <div id="msgContent"><%= row["Content"] %></div>
    <div id="msgFiles"><%= GetFile(COSystemLib.Base.PublicFuction.CNullToInt64(row["FileID"])) %></div>
<% } else { %>
    <div>通知不存在</div>
<% } %>
</body>
</html>
