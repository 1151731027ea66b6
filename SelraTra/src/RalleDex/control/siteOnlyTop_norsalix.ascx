<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.siteOnlyTop_norsalix" %>
<div class="siteTop">
    <ul class="menu">
        <li><a href="/Default.aspx">首页</a></li>
        <li class="<%= GetSelClass(108000) %>"><a href="/NewsList_norsalix.aspx?NewsClassID=108000">资讯</a></li>
    </ul>
    <% if (IsLogin == 1) { %><a href="/SelraTra/Default.aspx">会员中心</a><% } else { %><a href="/SelraTra/Login.aspx">会员登录</a><% } %>
</div>
