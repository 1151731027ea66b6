<%@ Page Language="C#" MasterPageFile="~/Site_Cre.Master" AutoEventWireup="true" Inherits="RalleDex.NewsInfo_Cre" Title="资讯" %>
<%@ Register Src="~/control/hotNews.ascx" TagPrefix="uc" TagName="hotNews" %>
<asp:Content ID="cHead" ContentPlaceHolderID="head" runat="server"><script type="text/javascript" src="NewsInfo.js"></script></asp:Content>
<asp:Content ID="cMain" ContentPlaceHolderID="Page_Content" runat="server">
    <div class="classImg"><%= strImg %></div>
    <asp:Repeater ID="rptNewsInfo" runat="server">
        <ItemTemplate>
            <h1 class="newsTitle"><%# Eval("NewsTitle") %></h1>
            <div class="newsDate">发布时间：<%# Eval("NewsDate", "{0:yyyy-MM-dd}") %> 浏览次数：<span class="hits"><%# Eval("Hits") %></span></div>
            <div class="newsContent"><%# GetNewsContent(Eval("NewsContent").ToString(), Eval("FileID").ToString()) %></div>
            <div class="fileList"><%# GetFile(0) %></div>
        </ItemTemplate>
    </asp:Repeater>
    <uc:hotNews ID="hotNews1" runat="server" />
</asp:Content>
