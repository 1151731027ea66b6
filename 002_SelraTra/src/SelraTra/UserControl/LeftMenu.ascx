<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.LeftMenu" %>
<ul id="MenuList" runat="server">
    <li><a href="<%= GetDefaultUrl() %>">会员中心</a></li>
    <li><a href="<%= SelraTra.Common.Util.PathPrefix %>Material/Default.aspx">资料征订</a></li>
    <li><a href="<%= SelraTra.Common.Util.PathPrefix %>Material/MailList.aspx?id=<%= WEBUserID %>">邮寄记录</a></li>
</ul>
