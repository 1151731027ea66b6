<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SearchMemberLevelList" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>星级查询</title></head>
<body>
    <ul class="navList"><asp:Repeater ID="rptNavList" runat="server"><ItemTemplate><li><a href="NewsList.aspx?NewsClassID=<%# Eval("NewsClassID") %>"><%# Eval("NewsClassName") %></a></li></ItemTemplate></asp:Repeater></ul>
    <form id="form1" runat="server">
        <input type="text" id="MemberName" runat="server" />
        <input type="text" id="EvaluateBeginDate" runat="server" />
        <input type="text" id="EvaluateEndDate" runat="server" />
        <asp:DropDownList ID="MemberLevelType" runat="server"></asp:DropDownList>
        <asp:DropDownList ID="MemberLevel" runat="server"></asp:DropDownList>
    </form>
    <div id="MemberLevelContent" runat="server">
        <table><asp:Repeater ID="rptCertsList" runat="server"><ItemTemplate><tr><td><%# Eval("CompanyName") %></td><td><%# Eval("Title") %></td><td><%# Eval("MemberLevel") %></td><td><%# Eval("EvaluateDate", "{0:yyyy-MM-dd}") %></td><td><%# Eval("CertificateNo") %></td></tr></ItemTemplate></asp:Repeater></table>
    </div>
    <div id="MemberLevelContentNull" runat="server">没有查到星级评定</div>
</body>
</html>
