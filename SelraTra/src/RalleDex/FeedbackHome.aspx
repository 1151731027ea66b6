<%@ Page Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" Inherits="RalleDex.FeedbackHome" Title="意见反馈" %>
<%@ Register Src="~/control/navSearch.ascx" TagPrefix="uc" TagName="navSearch" %>
<%@ Register Src="~/control/hotNews.ascx" TagPrefix="uc" TagName="hotNews" %>
<asp:Content ID="cHead" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="cMain" ContentPlaceHolderID="Main" runat="server">
    <uc:navSearch ID="ucNavSearch" runat="server" />
    <div class="classImg"><%= strImg %></div>
    <h2><asp:Label ID="lblNewsClassName" runat="server"></asp:Label></h2>
    <ul class="navList">
        <asp:Repeater ID="rptNavList" runat="server">
            <ItemTemplate><li><a href="<%# GetNewsID(Eval("NewsClassID").ToString()) %>"><%# Eval("NewsClassName") %></a></li></ItemTemplate>
        </asp:Repeater>
    </ul>
    <div class="feedback">
        <p>标题：<input type="text" id="feedbackTitle" /></p>
        <p>内容：<textarea id="feedbackContent"></textarea></p>
        <p>邮箱：<input type="text" id="email" /></p>
        <p><input type="button" value="提交" onclick="saveFeedback()" /></p>
    </div>
    <script type="text/javascript">
        function saveFeedback() {
            var r = RalleDex.FeedbackHome.Save(document.getElementById('feedbackTitle').value, document.getElementById('feedbackContent').value, document.getElementById('email').value);
            var v = unescape(r.value || '').split('#');
            alert(v[1] || (r.error && r.error.Message));
        }
    </script>
    <% if (IsShow1 == 1 && StrUrl1 != "") { %><div class="ad"><a<%= StrHref1 %>><img src="<%= StrUrl1 %>" alt="" /></a></div><% } %>
    <uc:hotNews ID="hotNews1" runat="server" />
</asp:Content>
