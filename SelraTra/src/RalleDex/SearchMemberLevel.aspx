<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SearchMemberLevel" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>星级查询</title></head>
<body>
    <ul class="navList"><asp:Repeater ID="rptNavList" runat="server"><ItemTemplate><li><a href="NewsList.aspx?NewsClassID=<%# Eval("NewsClassID") %>"><%# Eval("NewsClassName") %></a></li></ItemTemplate></asp:Repeater></ul>
    <form method="get" action="SearchMemberLevel.aspx">
        <input type="text" name="MemberName" /> <input type="text" name="EvaluateBeginDate" /> <input type="text" name="EvaluateEndDate" />
        <input type="text" name="MemberLevelType" /> <input type="text" name="MemberLevel" /> <input type="submit" value="查询" />
    </form>
    <div id="MemberLevelContent" runat="server">
        <img src="<%= URL %>" alt="" />
        <p><%= _CompanyInfo %></p>
        <table><asp:Repeater ID="rptCertsList" runat="server"><ItemTemplate><tr><td><%# Eval("CompanyName") %></td><td><%# Eval("Title") %></td><td><%# Eval("MemberLevel") %></td><td><%# Eval("EvaluateDate", "{0:yyyy-MM-dd}") %></td><td><%# Eval("CertificateNo") %></td></tr></ItemTemplate></asp:Repeater></table>
    </div>
    <div id="MemberLevelContentNull" runat="server">没有查到星级评定</div>
</body>
</html>
