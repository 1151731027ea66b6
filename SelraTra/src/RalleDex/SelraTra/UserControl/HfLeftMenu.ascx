<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.HfLeftMenu" %>
<ul id="MenuList" runat="server">
    <li><a href="<%= SelraTra.Common.Util.PathPrefix %>Default.aspx">首页</a></li>
    <li><a href="<%= SelraTra.Common.Util.PathPrefix %>Password.aspx">修改密码</a></li>
    <li><a href="<%= SelraTra.Common.Util.PathPrefix %>LoginOut.aspx">退出</a></li>

    <li><a href="<%= SelraTra.Common.Util.PathPrefix %>Meeting/NorsalixMeetingDefault.aspx">会议报名</a></li>
</ul>
