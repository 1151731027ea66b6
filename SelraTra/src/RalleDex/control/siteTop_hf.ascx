<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.siteTop_hf" %>
<div class="siteTop">
    <ul class="menu">
        <li><a href="/HfMember/Default.aspx">首页</a></li>
        <li class="<%= GetSelClass(1024) %>"><a href="/HfMember/NewsList.aspx?NewsClassID=1024">通知公告</a></li>
        <li class="<%= GetSelClass(1021) %>"><a href="/HfMember/NewsList.aspx?NewsClassID=1021">协会要闻</a></li>
        <li class="<%= GetSelClass(1022) %>"><a href="/HfMember/NewsList.aspx?NewsClassID=1022">行业动态</a></li>
        <li class="<%= GetSelClass(5030) %>"><a href="/HfMember/NewsList.aspx?NewsClassID=5030">工作动态</a></li>
        <li class="<%= GetSelClass(4020) %>"><a href="/HfMemberSearch.aspx?NewsClassID=4020">会员名录</a></li>
    </ul>
    <% if (IsLogin == 1) { %><a href="/SelraTra/Default.aspx">会员中心</a><% } else { %><a href="/SelraTra/Login.aspx">会员登录</a><% } %>
</div>
