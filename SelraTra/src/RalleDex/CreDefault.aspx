<%@ Page Language="C#" MasterPageFile="~/Site_Cre.Master" AutoEventWireup="true" Inherits="RalleDex.CreDefault" Title="首页" %>
<asp:Content ID="cMain" ContentPlaceHolderID="Main" runat="server">
    <div class="block" id="b_rptFocus">
        <h3><a href="NewsList_Cre.aspx?NewsClassID=1020">图片资讯</a></h3>
        <ul><asp:Repeater ID="rptFocus" runat="server"><ItemTemplate><li><a href="NewsInfo_Cre.aspx?NewsID=<%# Eval("NewsID") %>"><%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"/" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")).TrimStart('/') + "\" alt=\"\" />" : "" %><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptNews_top">
        <h3><a href="NewsList_Cre.aspx?NewsClassID=1030">最新资讯</a></h3>
        <ul><asp:Repeater ID="rptNews_top" runat="server"><ItemTemplate><li><a href="NewsInfo_Cre.aspx?NewsID=<%# Eval("NewsID") %>"><%# GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")) != "" ? "<img src=\"/" + GetImageUrl(Eval("NewsImgUrl"), Eval("ImgFileID")).TrimStart('/') + "\" alt=\"\" />" : "" %><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptNews">
        <ul><asp:Repeater ID="rptNews" runat="server"><ItemTemplate><li><a href="NewsInfo_Cre.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt3305">
        <h3><a href="NewsList_Cre.aspx?NewsClassID=3305">信用动态</a></h3>
        <ul><asp:Repeater ID="rpt3305" runat="server"><ItemTemplate><li><a href="NewsInfo_Cre.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt3310">
        <h3><a href="NewsList_Cre.aspx?NewsClassID=3310">信用政策</a></h3>
        <ul><asp:Repeater ID="rpt3310" runat="server"><ItemTemplate><li><a href="NewsInfo_Cre.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt3315">
        <h3><a href="NewsList_Cre.aspx?NewsClassID=3315">信用公示</a></h3>
        <ul><asp:Repeater ID="rpt3315" runat="server"><ItemTemplate><li><a href="NewsInfo_Cre.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rpt3320">
        <h3><a href="NewsList_Cre.aspx?NewsClassID=3320">信用知识</a></h3>
        <ul><asp:Repeater ID="rpt3320" runat="server"><ItemTemplate><li><a href="NewsInfo_Cre.aspx?NewsID=<%# Eval("NewsID") %>"><%# CutStrLen(Eval("NewsTitle").ToString(), 40) %></a> <span><%# Eval("NewsDate", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptXMXX"><h3>信用项目</h3>
        <ul><asp:Repeater ID="rptXMXX" runat="server"><ItemTemplate><li><a href="ProjectQuery.aspx"><%# Eval("ProjectName") %></a> <%# Eval("CompanyName") %> <%# Eval("CompanyCity") %></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div class="block" id="b_rptCMagazine"><h3>信用企业</h3>
        <ul><asp:Repeater ID="rptCMagazine" runat="server"><ItemTemplate><li><a href="CompanyQuery.aspx"><%# Eval("CompanyName") %></a> <%# Eval("CreRank") %> <%# Eval("CreateYear") %></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <% if (IsShow == 1) { %><div class="ad"><a<%= StrHref %>><img src="<%= StrUrl %>" alt="" /></a></div><% } %>
    <% if (IsShow1 == 1) { %><div class="ad"><a<%= StrHref1 %>><img src="<%= StrUrl1 %>" alt="" /></a></div><% } %>
    <% if (IsShow2 == 1) { %><div class="ad"><a<%= StrHref2 %>><img src="<%= StrUrl2 %>" alt="" /></a></div><% } %>
    <% if (IsShow3 == 1) { %><div class="ad"><a<%= StrHref3 %>><img src="<%= StrUrl3 %>" alt="" /></a></div><% } %>
    <div class="back"><a href="<%= BackUrl %>">管理后台</a></div>
</asp:Content>
