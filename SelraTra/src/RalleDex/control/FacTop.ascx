<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.FacTop" %>
<div class="siteTop">
    <ul class="menu">
        <li><a href="/FacDefault.aspx">首页</a></li>
        <li class="<%= GetSelClass(9050) %>"><a href="/SelraTra/Facilitie/FacNewsList.aspx?NewsClassID=9050">设施动态</a></li>
        <li class="<%= GetSelClass(9070) %>"><a href="/SelraTra/Facilitie/FacNewsList.aspx?NewsClassID=9070">设施政策</a></li>
        <li class="<%= GetSelClass(9080) %>"><a href="/SelraTra/Facilitie/FacNewsList.aspx?NewsClassID=9080">设施标准</a></li>
        <li class="<%= GetSelClass(9090) %>"><a href="/SelraTra/Facilitie/FacNewsList.aspx?NewsClassID=9090">设施技术</a></li>
    </ul>
    <% if (IsLogin == 1) { %><a href="/SelraTra/Default.aspx">会员中心</a><% } else { %><a href="/SelraTra/Login.aspx">会员登录</a><% } %>
</div>
