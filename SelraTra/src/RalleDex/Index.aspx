<%@ Page Language="C#" MasterPageFile="~/Site_HangZhou.Master" AutoEventWireup="true" Inherits="RalleDex.Index" Title="首页" %>
<asp:Content ID="cHead" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="cMain" ContentPlaceHolderID="Main" runat="server">
    <div class="block" id="b_rptFocus">
        <h3><a href="NewsList.aspx?NewsClassID=935">焦点新闻</a></h3>
        <ul><asp:Repeater ID="rptFocus" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"/" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")).TrimStart('/') + "\" alt=\"\" />" : "" %><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptFocus2">
        <h3><a href="NewsList.aspx?NewsClassID=9910">图片轮播</a></h3>
        <ul><asp:Repeater ID="rptFocus2" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"/" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")).TrimStart('/') + "\" alt=\"\" />" : "" %><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptHotNews">
        <h3><a href="NewsList.aspx?NewsClassID=9911">热门资讯</a></h3>
        <ul><asp:Repeater ID="rptHotNews" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptNotice">
        <h3><a href="NewsList.aspx?NewsClassID=990202">行业动态</a></h3>
        <ul><asp:Repeater ID="rptNotice" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptNews_top">
        <h3><a href="NewsList.aspx?NewsClassID=990203">物业快读</a></h3>
        <ul><asp:Repeater ID="rptNews_top" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptTopic_top">
        <h3><a href="NewsList.aspx?NewsClassID=990204">物业专题</a></h3>
        <ul><asp:Repeater ID="rptTopic_top" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptNomalNews">
        <h3><a href="NewsList.aspx?NewsClassID=990201">行业资讯</a></h3>
        <ul><asp:Repeater ID="rptNomalNews" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_Repeater11">
        <h3><a href="NewsList.aspx?NewsClassID=99020501">行业法规</a></h3>
        <ul><asp:Repeater ID="Repeater11" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_Repeater12">
        <h3><a href="NewsList.aspx?NewsClassID=99020502">行业政策</a></h3>
        <ul><asp:Repeater ID="Repeater12" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_Repeater13">
        <h3><a href="NewsList.aspx?NewsClassID=9912">业界风采</a></h3>
        <ul><asp:Repeater ID="Repeater13" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_Repeater14">
        <h3><a href="NewsList.aspx?NewsClassID=9913">专家专栏</a></h3>
        <ul><asp:Repeater ID="Repeater14" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_Repeater17">
        <h3><a href="NewsList.aspx?NewsClassID=9914">协会介绍</a></h3>
        <ul><asp:Repeater ID="Repeater17" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_Repeater18">
        <h3><a href="NewsList.aspx?NewsClassID=9916">党建</a></h3>
        <ul><asp:Repeater ID="Repeater18" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_Repeater20">
        <h3><a href="NewsList.aspx?NewsClassID=9917">会员之家</a></h3>
        <ul><asp:Repeater ID="Repeater20" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_Repeater19">
        <h3><a href="NewsList.aspx?NewsClassID=9918">培训</a></h3>
        <ul><asp:Repeater ID="Repeater19" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_Repeater21">
        <h3><a href="NewsList.aspx?NewsClassID=9919">活动</a></h3>
        <ul><asp:Repeater ID="Repeater21" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_RepeaterLink"><h3>友情链接</h3>
        <asp:Repeater ID="RepeaterLink" runat="server"><ItemTemplate><a href="<%# Eval("NewsOutLink") %>" target="_blank"><%# Eval("NewsTitle") %></a> </ItemTemplate></asp:Repeater>
    </div>
</asp:Content>
