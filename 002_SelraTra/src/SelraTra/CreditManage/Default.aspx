<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.CreditManage.Default" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu_Cre" Src="~/SelraTra/UserControl/LeftMenu_Cre.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>信用信息申报</title></head>
<body>
    <form id="form1" runat="server">
        <uc:LeftMenu_Cre ID="LeftMenu1" runat="server" />
        <div>信用等级：<%= rank %></div>
        <ul>
        <% if (list != null) foreach (System.Data.DataRow r in list.Rows) { %>
            <li><a href="Show.aspx?ID=<%= r["ID"] %>"><%= r["Title"] %></a></li>
        <% } %>
        </ul>
        <table>
            <tr><th>标题</th><th>上报日期</th><th>状态</th><th>原因</th><th>操作</th></tr>
            <%= GetList() %>
        </table>
    </form>
</body>
</html>
