<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.LeftMenu_Cre" %>
<ul id="MenuList" runat="server">
    <li><a href="<%= GetDefaultUrl() %>">首页</a></li>
    <li><a href="<%= SelraTra.Common.Util.PathPrefix %>Password_Cre.aspx">修改密码</a></li>
    <li><a href="<%= SelraTra.Common.Util.PathPrefix %>LoginOut.aspx">退出</a></li>
</ul>
