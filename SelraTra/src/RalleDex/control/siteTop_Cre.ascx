<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.siteTop_Cre" %>
<div class="siteTop">
    <ul class="menu">
        <li><a href="/CreDefault.aspx">首页</a></li>
        <li class="<%= GetSelClass(3305) %>"><a href="/NewsList_Cre.aspx?NewsClassID=3305">信用动态</a></li>
        <li class="<%= GetSelClass(3310) %>"><a href="/NewsList_Cre.aspx?NewsClassID=3310">信用政策</a></li>
        <li class="<%= GetSelClass(3315) %>"><a href="/NewsList_Cre.aspx?NewsClassID=3315">信用公示</a></li>
        <li class="<%= GetSelClass(3320) %>"><a href="/NewsList_Cre.aspx?NewsClassID=3320">信用知识</a></li>
        <li class="<%= GetSelClass(4020) %>"><a href="/MemberSearch.aspx?NewsClassID=4020">会员名录</a></li>
    </ul>
    <% if (IsLogin == 1) { %><a href="/SelraTra/Default.aspx">会员中心</a><% } else { %><a href="/SelraTra/Login.aspx">会员登录</a><% } %>
</div>
