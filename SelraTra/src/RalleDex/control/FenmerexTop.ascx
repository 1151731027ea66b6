<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.FenmerexTop" %>
<div class="siteTop">
    <ul class="menu">
        <li><a href="/Default.aspx">首页</a></li>
        <li class="<%= GetSelClass(1010) %>"><a href="/NewsList.aspx?NewsClassID=1010">通知公告</a></li>
        <li class="<%= GetSelClass(1030) %>"><a href="/NewsList.aspx?NewsClassID=1030">最新资讯</a></li>
    </ul>
    <% if (IsLogin == 1) { %><a href="/SelraTra/Default.aspx">会员中心</a><% } else { %><a href="/SelraTra/Login.aspx">会员登录</a><% } %>
</div>
