<%@ Page Language="C#" MasterPageFile="~/Site_jn.Master" AutoEventWireup="true" Inherits="RalleDex.Default_Jn" Title="首页" %>
<asp:Content ID="cHead" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="cMain" ContentPlaceHolderID="Main" runat="server">
    <div class="block" id="b_rptFocus">
        <h3><a href="NewsList_Jn.aspx?NewsClassID=1201">图片轮播</a></h3>
        <ul><asp:Repeater ID="rptFocus" runat="server"><ItemTemplate><li> <%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) + "\" alt=\"\" />" : "" %><a href="NewsInfo_Jn.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptNews_top">
        <h3><a href="NewsList_Jn.aspx?NewsClassID=1202">协会要闻</a></h3>
        <ul><asp:Repeater ID="rptNews_top" runat="server"><ItemTemplate><li> <%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) + "\" alt=\"\" />" : "" %><a href="NewsInfo_Jn.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptNews">
        <ul><asp:Repeater ID="rptNews" runat="server"><ItemTemplate><li><a href="NewsInfo_Jn.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptTopic_top">
        <h3><a href="NewsList_Jn.aspx?NewsClassID=1203">行业动态</a></h3>
        <ul><asp:Repeater ID="rptTopic_top" runat="server"><ItemTemplate><li> <%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) + "\" alt=\"\" />" : "" %><a href="NewsInfo_Jn.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptTopic">
        <ul><asp:Repeater ID="rptTopic" runat="server"><ItemTemplate><li><a href="NewsInfo_Jn.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptXhdt">
        <h3><a href="NewsList_Jn.aspx?NewsClassID=1204">协会动态</a></h3>
        <ul><asp:Repeater ID="rptXhdt" runat="server"><ItemTemplate><li><a href="NewsInfo_Jn.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptMember">
        <h3><a href="NewsList_Jn.aspx?NewsClassID=1205">会员服务</a></h3>
        <ul><asp:Repeater ID="rptMember" runat="server"><ItemTemplate><li><a href="NewsInfo_Jn.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptManager">
        <h3><a href="NewsList_Jn.aspx?NewsClassID=1206">人才服务</a></h3>
        <ul><asp:Repeater ID="rptManager" runat="server"><ItemTemplate><li><a href="NewsInfo_Jn.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptZhengcefagui">
        <h3><a href="NewsList_Jn.aspx?NewsClassID=1207">政策法规</a></h3>
        <ul><asp:Repeater ID="rptZhengcefagui" runat="server"><ItemTemplate><li><a href="NewsInfo_Jn.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptBidding">
        <h3><a href="NewsList_Jn.aspx?NewsClassID=1208">招标信息</a></h3>
        <ul><asp:Repeater ID="rptBidding" runat="server"><ItemTemplate><li><a href="NewsInfo_Jn.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptAnalyse">
        <h3><a href="NewsList_Jn.aspx?NewsClassID=1209">行业分析</a></h3>
        <ul><asp:Repeater ID="rptAnalyse" runat="server"><ItemTemplate><li><a href="NewsInfo_Jn.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptNotice">
        <h3><a href="NewsList_Jn.aspx?NewsClassID=1210">通知公告</a></h3>
        <ul><asp:Repeater ID="rptNotice" runat="server"><ItemTemplate><li><a href="NewsInfo_Jn.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptView">
        <h3><a href="NewsList_Jn.aspx?NewsClassID=1211">专栏信息</a></h3>
        <ul><asp:Repeater ID="rptView" runat="server"><ItemTemplate><li><a href="NewsInfo_Jn.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptMemberUrl"><h3>会员单位</h3>
        <asp:Repeater ID="rptMemberUrl" runat="server"><ItemTemplate><div><a href="NewsInfo_Jn.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <a href="NewsInfo_Jn.aspx?NewsID=<%# Eval("NewsID2") %>"><%# Eval("NewsTitle2") %></a></div></ItemTemplate></asp:Repeater>
    </div>
    <% if (IsShow == 1) { %><div class="ad"><a<%= StrHref %>><img src="<%= StrUrl %>" alt="" /></a></div><% } %>
    <% if (IsShow1 == 1) { %><div class="ad"><a<%= StrHref1 %>><img src="<%= StrUrl1 %>" alt="" /></a></div><% } %>
    <% if (IsShow2 == 1) { %><div class="ad"><a<%= StrHref2 %>><img src="<%= StrUrl2 %>" alt="" /></a></div><% } %>
    <% if (IsShow3 == 1) { %><div class="ad"><a<%= StrHref3 %>><img src="<%= StrUrl3 %>" alt="" /></a></div><% } %>
    <div class="block" id="b_dadLinks"><h3>友情链接</h3>
        <asp:Repeater ID="dadLinks" runat="server"><ItemTemplate><a href="NewsInfo_Jn.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <a href="NewsInfo_Jn.aspx?NewsID=<%# Eval("NewsID2") %>"><%# Eval("NewsTitle2") %></a> </ItemTemplate></asp:Repeater>
    </div>
</asp:Content>
