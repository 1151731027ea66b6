<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.HfLeftMenu" %>
<ul id="MenuList" runat="server">
    <li><a href="<%= SelraTra.Common.Util.PathPrefix %>Meeting/NorsalixMeetingDefault.aspx">会议报名</a></li>
</ul>
