<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SelraTra/NorsalixCreditPlatform/NorsalixCreditPlatform.Master" Inherits="SelraTra.NorsalixCreditPlatform.Show" %>
<asp:Content ID="c1" ContentPlaceHolderID="head" runat="server"><title>信用信息平台</title></asp:Content>
<asp:Content ID="c2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <a href="HomePage.aspx">首页</a>
</asp:Content>
