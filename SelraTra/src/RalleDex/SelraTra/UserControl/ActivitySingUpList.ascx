<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.ActivitySingUpList" %>
<ul id="activitySingUpList">
    <asp:Repeater ID="rptActivitySingUp" runat="server">
        <ItemTemplate>
            <li><a href="ActivitySingUpInfo.aspx?ID=<%# Eval("ID") %>"><%# Eval("Title") %></a> <%# Eval("PublicDate", "{0:yyyy-MM-dd}") %></li>
        </ItemTemplate>
    </asp:Repeater>
</ul>
