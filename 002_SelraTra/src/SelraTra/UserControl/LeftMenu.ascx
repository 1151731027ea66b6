<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.LeftMenu" %>
<div id="MenuList" runat="server">
    <a href="<%= GetDefaultUrl() %>">会员中心</a>
    <a href="<%= SelraTra.Common.Util.PathPrefix %>Activity/MyActivitySingUpDefault.aspx">我的活动报名</a>
</div>
