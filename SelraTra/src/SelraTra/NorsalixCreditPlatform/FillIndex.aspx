<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SelraTra/NorsalixCreditPlatform/EnterpriseCenter.Master" Inherits="SelraTra.NorsalixCreditPlatform.FillIndex" %>
<asp:Content ID="c1" ContentPlaceHolderID="head" runat="server"><title>信用信息填报</title></asp:Content>
<asp:Content ID="c2" ContentPlaceHolderID="Page_Content" runat="server">
    <% if (row != null) { %>
    <h1><%= row["Title"] %></h1>
    <div>企业：<%= row["CompanyName"] %>　状态：<%= row["ReportingStatus"] %>　项目数：<%= row["ProjectNum"] %>　面积：<%= row["ProjectArea"] %>　得分：<%= row["SystemScore"] %></div>
    <% } %>
    <ul>
        <li><a href="CreditInfoBasicInfo.aspx?id=<%= id %>&resourceid=<%= resourceid %>">基本信息</a></li>
        <li><a href="CreditInfoPersonnelInfo.aspx?id=<%= id %>&resourceid=<%= resourceid %>">人员信息</a></li>
        <li><a href="CreditInfoStatementOfOperations.aspx?id=<%= id %>&resourceid=<%= resourceid %>">经营情况</a></li>
        <li><a href="CreditInfoProjectInfo.aspx?id=<%= id %>&resourceid=<%= resourceid %>">项目信息</a></li>
        <li><a href="CreditInfoOwnerSatisfaction.aspx?id=<%= id %>&resourceid=<%= resourceid %>">业主满意度</a></li>
        <li><a href="CreditInfoBadCredit.aspx?id=<%= id %>&resourceid=<%= resourceid %>">不良信用</a></li>
    </ul>
</asp:Content>
