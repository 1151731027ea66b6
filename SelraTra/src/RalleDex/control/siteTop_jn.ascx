<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.siteTop_jn" %>
<div class="siteTop">
    <ul class="menu">
        <li><a href="/Default_Jn.aspx">首页</a></li>
        <li class="<%= GetSelClass(1210) %>"><a href="/NewsList_Jn.aspx?NewsClassID=1210">通知公告</a></li>
        <li class="<%= GetSelClass(1202) %>"><a href="/NewsList_Jn.aspx?NewsClassID=1202">协会要闻</a></li>
        <li class="<%= GetSelClass(1203) %>"><a href="/NewsList_Jn.aspx?NewsClassID=1203">行业动态</a></li>
        <li class="<%= GetSelClass(5030) %>"><a href="/NewsList_Jn.aspx?NewsClassID=5030">工作动态</a></li>
        <li class="<%= GetSelClass(4020) %>"><a href="/MemberSearch.aspx?NewsClassID=4020">会员名录</a></li>
    </ul>
    <% if (IsLogin == 1) { %><a href="/SelraTra/Default.aspx">会员中心</a><% } else { %><a href="/SelraTra/Login.aspx">会员登录</a><% } %>
</div>
