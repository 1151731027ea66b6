<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.MeetingList" %>
<table class="gridlist">
    <asp:Repeater ID="rptMeeting" runat="server">
        <ItemTemplate>
            <tr>
                <td><a href="<%= SelraTra.Common.Util.PathPrefix %>Meeting/Show.aspx?ID=<%# Eval("ID") %>"><%# Eval("Title") %></a></td>
                <td><%# Eval("StudyDate") %></td>
                <td><a href="<%= SelraTra.Common.Util.PathPrefix %>Meeting/<%= SelraTra.Common.Util.MeetingInfoPage %>?ID=<%# Eval("ID") %>">报名</a></td>
            </tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
