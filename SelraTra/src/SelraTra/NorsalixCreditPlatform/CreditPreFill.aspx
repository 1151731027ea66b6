<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SelraTra/NorsalixCreditPlatform/EnterpriseCenter.Master" Inherits="SelraTra.NorsalixCreditPlatform.CreditPreFill" %>
<asp:Content ID="c1" ContentPlaceHolderID="head" runat="server"><title>信用信息预填报</title></asp:Content>
<asp:Content ID="c2" ContentPlaceHolderID="Page_Content" runat="server">
    <a href="CreditInfoPreAdd.aspx">预填报</a>
</asp:Content>
