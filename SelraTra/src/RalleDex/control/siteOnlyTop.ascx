<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.siteOnlyTop" %>
<div class="siteTop">
    <ul class="menu">
        <li><a href="/RCenterDefault.aspx">首页</a></li>
        <li class="<%= GetSelClass(108210) %>"><a href="/SelraTra/RCenter/RCenterNewsList.aspx?NewsClassID=108210">中心要闻</a></li>
        <li class="<%= GetSelClass(108220) %>"><a href="/SelraTra/RCenter/RCenterNewsList.aspx?NewsClassID=108220">中心观点</a></li>
        <li class="<%= GetSelClass(108300) %>"><a href="/SelraTra/RCenter/RCenterNewsList.aspx?NewsClassID=108300">研究报告</a></li>
        <li class="<%= GetSelClass(108320) %>"><a href="/SelraTra/RCenter/RCenterNewsList.aspx?NewsClassID=108320">政策法规</a></li>
    </ul>
    <% if (IsLogin == 1) { %><a href="/SelraTra/Default.aspx">会员中心</a><% } else { %><a href="/SelraTra/Login.aspx">会员登录</a><% } %>
</div>
