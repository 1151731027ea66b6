<%@ Page Language="C#" MasterPageFile="~/HfMember/Site.Master" AutoEventWireup="true" Inherits="RalleDex.HfMember.Default" Title="首页" %>
<asp:Content ID="cHead" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="cMain" ContentPlaceHolderID="Main" runat="server">
    <div class="block" id="b_rptFocus">
        <h3><a href="NewsList.aspx?NewsClassID=1023">图片轮播</a></h3>
        <ul><asp:Repeater ID="rptFocus" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"/" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")).TrimStart('/') + "\" alt=\"\" />" : "" %><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptNews_top">
        <h3><a href="NewsList.aspx?NewsClassID=1021">协会要闻</a></h3>
        <ul><asp:Repeater ID="rptNews_top" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptTopic_top">
        <h3><a href="NewsList.aspx?NewsClassID=1022">行业动态</a></h3>
        <ul><asp:Repeater ID="rptTopic_top" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptNotice">
        <h3><a href="NewsList.aspx?NewsClassID=1024">通知公告</a></h3>
        <ul><asp:Repeater ID="rptNotice" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptlishigonggao">
        <h3><a href="NewsList.aspx?NewsClassID=2060">系统公告</a></h3>
        <ul><asp:Repeater ID="rptlishigonggao" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptMember">
        <h3><a href="NewsList.aspx?NewsClassID=1025">会员服务</a></h3>
        <ul><asp:Repeater ID="rptMember" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptManager">
        <h3><a href="NewsList.aspx?NewsClassID=10600123">人才服务</a></h3>
        <ul><asp:Repeater ID="rptManager" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt10600155">
        <h3><a href="NewsList.aspx?NewsClassID=10600155">培训信息</a></h3>
        <ul><asp:Repeater ID="rpt10600155" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt5091">
        <h3><a href="NewsList.aspx?NewsClassID=5030">工作动态</a></h3>
        <ul><asp:Repeater ID="rpt5091" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt107000">
        <h3><a href="NewsList.aspx?NewsClassID=107000">信用建设</a></h3>
        <ul><asp:Repeater ID="rpt107000" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptView">
        <h3><a href="NewsList.aspx?NewsClassID=10600122">专栏信息</a></h3>
        <ul><asp:Repeater ID="rptView" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptCMagazine">
        <h3><a href="NewsList.aspx?NewsClassID=1026">会刊</a></h3>
        <ul><asp:Repeater ID="rptCMagazine" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptMagazine">
        <h3><a href="NewsList.aspx?NewsClassID=1027">期刊</a></h3>
        <ul><asp:Repeater ID="rptMagazine" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_adv_1">
        <ul><asp:Repeater ID="adv_1" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"/" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")).TrimStart('/') + "\" alt=\"\" />" : "" %><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_adv_2">
        <ul><asp:Repeater ID="adv_2" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"/" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")).TrimStart('/') + "\" alt=\"\" />" : "" %><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_adv_3">
        <ul><asp:Repeater ID="adv_3" runat="server"><ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"/" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")).TrimStart('/') + "\" alt=\"\" />" : "" %><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block"><img id="ImgCMagazine" runat="server" src="../Image/magazine.jpg" alt="" /></div>
    <div class="block" id="b_rpt7030">
        <asp:Repeater ID="rpt7030" runat="server"><ItemTemplate><div><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a> <a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID2") %>"><%# Eval("NewsTitle2") %></a></div></ItemTemplate></asp:Repeater>
    </div>
</asp:Content>
