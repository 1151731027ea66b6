<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.ServiceBoxNewSelf" %>
<div class="servicebox" data-represent="<%= IsRepresent %>">
    代表企业：<%= IsRepresent == 1 ? "已申请" : IsRepresent == 2 ? "已确认" : "未申请" %> <%= HttpUtility.HtmlEncode(RepresentRemark) %>
    <% if (IsShow) { %><a href="/SelraTra/Invest/InvestDefault.aspx?CodeId=<%= HttpUtility.UrlEncode(CodeId) %>">问卷</a><% } %>
    <script type="text/javascript">var JsonCompanyBox = <%= JsonCompany %>;</script>
</div>
