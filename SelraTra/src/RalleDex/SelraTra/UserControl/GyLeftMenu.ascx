<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.GyLeftMenu" %>
<ul id="MenuList" runat="server">
    <li><a href="<%= SelraTra.Common.Util.PathPrefix %>Default.aspx">首页</a></li>
    <li><a href="<%= SelraTra.Common.Util.PathPrefix %>Password.aspx">修改密码</a></li>
    <li><a href="<%= SelraTra.Common.Util.PathPrefix %>LoginOut.aspx">退出</a></li>
</ul>
