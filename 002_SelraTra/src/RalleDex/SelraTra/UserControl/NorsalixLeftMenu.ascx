<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.NorsalixLeftMenu" %>
<ul id="MenuList" runat="server">
    <li><a href="<%= SelraTra.Common.Util.PathPrefix %>Material/Default.aspx">资料征订</a></li>
</ul>
