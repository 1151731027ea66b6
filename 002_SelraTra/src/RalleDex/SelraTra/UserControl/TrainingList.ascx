<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.TrainingList" %>
<table class="traininglist" data-membertype="<%= memberType %>" data-registertype="<%= registerType %>">
    <tr><th>培训</th><th>类别</th><th>发布日期</th><th>报名截止</th></tr>
    <asp:Repeater ID="rptTraining" runat="server">
        <ItemTemplate>
            <tr><td><a href="<%= SelraTra.Common.Util.PathPrefix %>Training/TrainingInfo.aspx?ID=<%# Eval("ID") %>"><%# Eval("Title") %></a></td><td><%# Eval("KindName") %></td><td><%# Eval("PublicDate", "{0:yyyy-MM-dd}") %></td><td><%# Eval("EndDate", "{0:yyyy-MM-dd}") %></td></tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
