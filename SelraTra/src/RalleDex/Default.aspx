<%@ Page Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" Inherits="RalleDex.Default" Title="首页" %>
<asp:Content ID="cHead" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="cMain" ContentPlaceHolderID="Main" runat="server">
    <div class="block" id="b_rptNotice">
        <h3><a href="NewsList.aspx?NewsClassID=1010">通知公告</a></h3>
        <ul><asp:Repeater ID="rptNotice" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptFocus">
        <h3><a href="NewsList.aspx?NewsClassID=1020">图片资讯</a></h3>
        <ul><asp:Repeater ID="rptFocus" runat="server"><ItemTemplate><li> <%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) + "\" alt=\"\" />" : "" %><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptNews_top">
        <h3><a href="NewsList.aspx?NewsClassID=1030">最新资讯</a></h3>
        <ul><asp:Repeater ID="rptNews_top" runat="server"><ItemTemplate><li> <%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) + "\" alt=\"\" />" : "" %><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptNews">
        <ul><asp:Repeater ID="rptNews" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptTopic_top">
        <h3><a href="NewsList.aspx?NewsClassID=1040">行业动态</a></h3>
        <ul><asp:Repeater ID="rptTopic_top" runat="server"><ItemTemplate><li> <%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) + "\" alt=\"\" />" : "" %><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptTopic">
        <ul><asp:Repeater ID="rptTopic" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptManager">
        <h3><a href="NewsList.aspx?NewsClassID=1050">人才官网</a></h3>
        <ul><asp:Repeater ID="rptManager" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptMember">
        <h3><a href="NewsList.aspx?NewsClassID=1060">会员服务</a></h3>
        <ul><asp:Repeater ID="rptMember" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt10600125">
        <h3><a href="NewsList.aspx?NewsClassID=10600125">服务指南</a></h3>
        <ul><asp:Repeater ID="rpt10600125" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptlishigonggao">
        <h3><a href="NewsList.aspx?NewsClassID=2060">系统公告</a></h3>
        <ul><asp:Repeater ID="rptlishigonggao" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt5091">
        <h3><a href="NewsList.aspx?NewsClassID=5091">会员简介</a></h3>
        <ul><asp:Repeater ID="rpt5091" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt91">
        <h3><a href="NewsList.aspx?NewsClassID=91">继教园地</a></h3>
        <ul><asp:Repeater ID="rpt91" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt501050">
        <h3><a href="NewsList.aspx?NewsClassID=501050">政策法规</a></h3>
        <ul><asp:Repeater ID="rpt501050" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt90">
        <h3><a href="NewsList.aspx?NewsClassID=90">培训信息</a></h3>
        <ul><asp:Repeater ID="rpt90" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt503010">
        <h3><a href="NewsList.aspx?NewsClassID=503010">工作动态</a></h3>
        <ul><asp:Repeater ID="rpt503010" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptView">
        <h3><a href="NewsList.aspx?NewsClassID=1090">专栏信息</a></h3>
        <ul><asp:Repeater ID="rptView" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptMagazine">
        <h3><a href="NewsList.aspx?NewsClassID=1100">期刊</a></h3>
        <ul><asp:Repeater ID="rptMagazine" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptLocalActivity">
        <h3><a href="NewsList.aspx?NewsClassID=2080">地方活动</a></h3>
        <ul><asp:Repeater ID="rptLocalActivity" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptCMagazine">
        <h3><a href="NewsList.aspx?NewsClassID=1130">会刊</a></h3>
        <ul><asp:Repeater ID="rptCMagazine" runat="server"><ItemTemplate><li> <%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) + "\" alt=\"\" />" : "" %><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt2070">
        <h3><a href="NewsList.aspx?NewsClassID=2070">会员风采</a></h3>
        <ul><asp:Repeater ID="rpt2070" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt5095">
        <h3><a href="NewsList.aspx?NewsClassID=5095">会员单位</a></h3>
        <ul><asp:Repeater ID="rpt5095" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt80">
        <h3><a href="NewsList.aspx?NewsClassID=80">标准规范</a></h3>
        <ul><asp:Repeater ID="rpt80" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt81">
        <h3><a href="NewsList.aspx?NewsClassID=81">行业报告</a></h3>
        <ul><asp:Repeater ID="rpt81" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptSkillMatch_top">
        <h3><a href="NewsList.aspx?NewsClassID=1170">技能匹配</a></h3>
        <ul><asp:Repeater ID="rptSkillMatch_top" runat="server"><ItemTemplate><li> <%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) + "\" alt=\"\" />" : "" %><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptSkillMatch">
        <ul><asp:Repeater ID="rptSkillMatch" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt100001">
        <h3><a href="NewsList.aspx?NewsClassID=100001">专家库</a></h3>
        <ul><asp:Repeater ID="rpt100001" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptAbility">
        <ul><asp:Repeater ID="rptAbility" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt205001">
        <ul><asp:Repeater ID="rpt205001" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>" title="<%# Eval("NewsTitle") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block"><img id="ImgCMagazine" runat="server" src="Image/magazine.jpg" alt="" /></div>
    <div class="block" id="b_rpt7030">
        <asp:Repeater ID="rpt7030" runat="server"><ItemTemplate><div><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID2") %>"><%# Eval("NewsTitle2") %></a></div></ItemTemplate></asp:Repeater>
    </div>
    <% if (IsShow == 1) { %><div class="ad"><a<%= StrHref %>><img src="<%= StrUrl %>" alt="" /></a></div><% } %>
    <% if (IsShow1 == 1) { %><div class="ad"><a<%= StrHref1 %>><img src="<%= StrUrl1 %>" alt="" /></a></div><% } %>
    <% if (IsShow2 == 1) { %><div class="ad"><a<%= StrHref2 %>><img src="<%= StrUrl2 %>" alt="" /></a></div><% } %>
    <% if (IsShow3 == 1) { %><div class="ad"><a<%= StrHref3 %>><img src="<%= StrUrl3 %>" alt="" /></a></div><% } %>
    <% if (IsAdvert > 0) { %><div class="block" id="b_dadLinks"><h3>友情链接</h3>
        <asp:Repeater ID="dadLinks" runat="server"><ItemTemplate><a href="<%# Eval("NewsOutLink") %>" target="_blank"><%# Eval("NewsTitle") %></a> </ItemTemplate></asp:Repeater>
    </div><% } %>
</asp:Content>
