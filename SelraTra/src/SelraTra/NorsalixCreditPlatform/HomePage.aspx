<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SelraTra/NorsalixCreditPlatform/NorsalixCreditPlatform.Master" Inherits="SelraTra.NorsalixCreditPlatform.HomePage" %>
<asp:Content ID="c1" ContentPlaceHolderID="head" runat="server"><title>信用信息平台</title></asp:Content>
<asp:Content ID="c2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <a href="CreditCenter.aspx">企业中心</a> <a href="<%= ExamUrl %>">在线考试</a>
</asp:Content>
