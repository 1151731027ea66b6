<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.NorsalixLeftMenu" %>
<ul id="MenuList" runat="server">
    <li><a href="<%= SelraTra.Common.Util.PathPrefix %>Association/Default.aspx">入会申请</a></li>
    <li><a href="<%= SelraTra.Common.Util.PathPrefix %>Association/MyFeedbackList.aspx">意见反馈</a></li>
</ul>
