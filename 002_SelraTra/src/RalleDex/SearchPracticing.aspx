<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SearchPracticing" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>执业名录</title></head>
<body>
    <ul class="navList">
        <asp:Repeater ID="rptNavList" runat="server">
            <ItemTemplate><li><a href="NewsList.aspx?NewsClassID=<%# Eval("NewsClassID") %>"><%# Eval("NewsClassName") %></a></li></ItemTemplate>
        </asp:Repeater>
    </ul>
    <form id="form1" runat="server">
        <input type="text" id="Name" runat="server" />
        <input type="text" id="EmployeeID" runat="server" />
        <input type="text" id="PostTitle" runat="server" />
        <input type="text" id="CompanyName" runat="server" />
        <input type="text" id="note" runat="server" />
    </form>
    <div id="PracticingContent" runat="server">
        <img src="<%= URL %>" alt="" />
        <p id="practID" data-id="<%= _PractID %>"><%= _Name %> <%= _EmployeeID %> <%= _PostTitle %> <%= _CompanyName %></p>
        <h3>证书</h3><table><asp:Repeater ID="rptCertsList" runat="server"><ItemTemplate><tr><td><%# Eval("InfoDate", "{0:yyyy-MM-dd}") %></td><td><%# Eval("InfoName") %></td><td><%# Eval("InfoCompanyName") %></td><td><%# Eval("InfoRemark") %></td></tr></ItemTemplate></asp:Repeater></table>
        <h3>培训</h3><table><asp:Repeater ID="rptTrainList" runat="server"><ItemTemplate><tr><td><%# Eval("InfoDate", "{0:yyyy-MM-dd}") %></td><td><%# Eval("InfoName") %></td><td><%# Eval("InfoCompanyName") %></td><td><%# Eval("InfoRemark") %></td></tr></ItemTemplate></asp:Repeater></table>
        <h3>竞赛</h3><table><asp:Repeater ID="rptContestList" runat="server"><ItemTemplate><tr><td><%# Eval("InfoDate", "{0:yyyy-MM-dd}") %></td><td><%# Eval("InfoName") %></td><td><%# Eval("InfoCompanyName") %></td><td><%# Eval("InfoRemark") %></td></tr></ItemTemplate></asp:Repeater></table>
        <h3>荣誉</h3><table><asp:Repeater ID="rptHonorList" runat="server"><ItemTemplate><tr><td><%# Eval("InfoDate", "{0:yyyy-MM-dd}") %></td><td><%# Eval("InfoName") %></td><td><%# Eval("InfoCompanyName") %></td><td><%# Eval("InfoRemark") %></td></tr></ItemTemplate></asp:Repeater></table>
        <h3>不良记录</h3><table><asp:Repeater ID="rptBadNewsList" runat="server"><ItemTemplate><tr><td><%# Eval("InfoDate", "{0:yyyy-MM-dd}") %></td><td><%# Eval("InfoName") %></td><td><%# Eval("InfoCompanyName") %></td><td><%# Eval("InfoRemark") %></td></tr></ItemTemplate></asp:Repeater></table>
    </div>
    <div id="PracticingContentNull" runat="server">没有查到执业人员</div>
    <div id="PracticingContentMore" runat="server">查到多人，请再输入条件</div>
</body>
</html>
