<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Material.MaterialDetail" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>资料详情</title></head>
<body>
<form id="form1" runat="server">
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <h3 id="hTitle" runat="server"></h3>
    <img id="mPic" runat="server" src="" alt="" />
    <p>资料：<span id="spanMaterialName" runat="server"></span></p>
    <p>单价：<span id="spanUnitPrice" runat="server"></span></p>
    <p>邮费：<span id="spanPostage" runat="server"></span>（<span id="spanMailType" runat="server"></span>）</p>
    <div id="mailRemark" runat="server"></div>
    <div id="detail"><%= detail %></div>
    <% if (limitDate >= DateTime.Today) { %><p><a href="MaterialBookNews.aspx?mid=<%= Server.UrlEncode(id) %>">征订</a></p><% } %>
    <table id="myBooks">
        <tr><th>下单时间</th><th>份数</th><th>金额</th><th>操作</th></tr>
<% if (list != null) foreach (System.Data.DataRow r in list.Rows) { %>
        <tr>
            <td><%= COSystemLib.Base.PublicFuction.CNullToDateString(r["CreateDate"]) %></td>
            <td><%= r["BookNum"] %></td>
            <td><%= r["PayPrice"] %></td>
            <td><a href="MaterialBookNews.aspx?bid=<%= r["ID"] %>&mid=<%= r["MaterialOrderID"] %>">查看</a></td>
        </tr>
<% } %>
    </table>
</form>
</body>
</html>
