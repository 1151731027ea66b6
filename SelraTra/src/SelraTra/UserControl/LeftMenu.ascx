<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.LeftMenu" %>
<div class="leftmenu">
    <img src="<%= SelraTra.Common.Util.PathPrefix + GetFileLogoUrl() %>" alt="" />
    <ul id="MenuList" runat="server">
        <li><a href="<%= GetDefaultUrl() %>">首页</a></li>
        <li><a href="<%= SelraTra.Common.Util.PathPrefix %>Association/Default.aspx">入会申请</a></li>
        <li><a href="<%= SelraTra.Common.Util.PathPrefix %>PrireVan/PropMemberAdd.aspx">申请表</a></li>
        <li><a href="<%= SelraTra.Common.Util.PathPrefix %>PrireVan/PersonMemberAdd.aspx">个人会员申请表</a></li>
        <li><a href="<%= SelraTra.Common.Util.PathPrefix %>Activity/MyActivitySingUpDefault.aspx">我的活动报名</a></li>
        <li><a href="<%= SelraTra.Common.Util.PathPrefix %><%= SelraTra.Common.Util.RegType == 5 ? "Review/GdReporting/Default.aspx" : "Review/Default.aspx" %>">评审申报</a></li>
        <li><a href="<%= SelraTra.Common.Util.PathPrefix %>StarRating/Default.aspx">星级评定</a></li>
        <li><a href="<%= SelraTra.Common.Util.PathPrefix %>Appraise/Default.aspx">评优申报</a></li>
        <li><a href="<%= SelraTra.Common.Util.PathPrefix %>Appraise/Default.aspx?type=6">诚信承诺</a></li>
        <li><a href="<%= SelraTra.Common.Util.PathPrefix %>Association/MyFeedbackList.aspx">意见反馈</a></li>
        <% if (GetThirdPartyAuth() == 1) { %><li><a href="<%= SelraTra.Common.Util.PathPrefix %>ThirdParty/Default.aspx">第三方机构</a></li><% } %>
        <li><a href="<%= SelraTra.Common.Util.PathPrefix %>LoginOut.aspx">退出</a></li>
    </ul>
    <% if (GetIsStopMember() == "1") { %><div>会籍已暂停</div><% } %>
</div>
