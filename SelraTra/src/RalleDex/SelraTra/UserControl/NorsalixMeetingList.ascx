<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.NorsalixMeetingList" %>
<div id="meetingRights" data-represent="<%= isOrNotRepresentative %>" data-membertype="<%= memberType %>" data-category="<%= companyCategory %>" data-voter1="<%= Meetting_7 %>" data-voter2="<%= Meetting_72 %>"></div>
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
