<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.NorsalixMeetingList" %>
<table class="gridlist" id="norsalixMeetingList">
    <asp:Repeater ID="rptMeeting" runat="server">
        <ItemTemplate>
            <tr>
                <td><a href="<%= SelraTra.Common.Util.PathPrefix %>Meeting/Show.aspx?ID=<%# Eval("ID") %>"><%# Eval("Title") %></a></td>
                <td><%# Eval("StudyDate", "{0:yyyy-MM-dd}") %></td>
                <td><%# Eval("RegisterEndDate", "{0:yyyy-MM-dd}") %></td>
                <td><a href="<%= SelraTra.Common.Util.PathPrefix %>Meeting/MeetingInfoV2_Norsalix.aspx?ID=<%# Eval("ID") %>">报名</a></td>
            </tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
