<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.MeetingList" %>
<table class="meetinglist" data-membertype="<%= memberType %>" data-registertype="<%= registerType %>">
    <tr><th>会议</th><th>发布日期</th><th>报名截止</th></tr>
    <asp:Repeater ID="rptMeeting" runat="server">
        <ItemTemplate>
            <tr><td><a href="<%= SelraTra.Common.Util.PathPrefix %>Meeting/MeetingInfoV2.aspx?ID=<%# Eval("ID") %>"><%# Eval("Title") %></a></td><td><%# Eval("PublicDate", "{0:yyyy-MM-dd}") %></td><td><%# Eval("EndDate", "{0:yyyy-MM-dd}") %></td></tr>
        </ItemTemplate>
    </asp:Repeater>
</table>
