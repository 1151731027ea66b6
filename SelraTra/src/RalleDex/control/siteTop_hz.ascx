<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.siteTop_hz" %>
<div class="siteTop" style="background-image:url(<%= TopBGURL %>)">
    <% if (IsLogin == 1) { %><a href="/SelraTra/Default.aspx">会员中心</a><% } else { %><a href="/SelraTra/Login.aspx">会员登录</a><% } %>
</div>
