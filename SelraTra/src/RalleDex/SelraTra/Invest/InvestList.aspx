<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.Invest.InvestList" %>
<!DOCTYPE html>
<html>
<head><title>问卷调查</title>
<script type="text/javascript">function next() { location = "InvestList.aspx?InvestType=<%= InvestType %>&OrderID=<%= NextOrderID %>"; }</script>
</head>
<body>
<form id="form1" runat="server">
    <div id="content"><%= Content %></div>
    <input type="button" id="btnNext" runat="server" value="下一页" onclick="next()" />
    <input type="button" id="btnSuccess" runat="server" visible="false" value="完成" onclick="location='InvestDefault.aspx'" />
</form>
</body>
</html>
