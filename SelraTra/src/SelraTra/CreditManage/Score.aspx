<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.CreditManage.Score" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu_Cre" Src="~/SelraTra/UserControl/LeftMenu_Cre.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>评分</title></head>
<body>
    <form id="form1" runat="server">
        <uc:LeftMenu_Cre ID="LeftMenu1" runat="server" />
        <% if (dr != null) { %>
        <h1><%= dr["Title"] %></h1>
        <table>
            <tr><td>信用等级</td><td><%= dr["CreRank"] %></td></tr>
            <tr><td>得分</td><td><%= dr["FinalTotal"] %></td></tr>
        </table>
        <% } %>
    </form>
</body>
</html>
