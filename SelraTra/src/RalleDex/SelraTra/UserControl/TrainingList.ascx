<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.TrainingList" %>
<table class="gridlist">
    <asp:Repeater ID="rptTraining" runat="server">
        <ItemTemplate>
            <tr>
                <td><%# Eval("Title") %></td>
                <td><%# Eval("PublicDate", "{0:yyyy-MM-dd}") %></td>
                <td><a href="<%= SelraTra.Common.Util.PathPrefix %>Training/TrainingInfo.aspx?ID=<%# Eval("ID") %>">报名</a></td>
            </tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
