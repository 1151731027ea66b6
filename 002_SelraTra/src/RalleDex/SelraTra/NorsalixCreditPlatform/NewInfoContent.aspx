<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/SelraTra/NorsalixCreditPlatform/NorsalixCreditPlatform.Master" Inherits="RalleDex.SelraTra.NorsalixCreditPlatform.NewInfoContent" %>
<asp:Content ID="c1" ContentPlaceHolderID="head" runat="server"><title><%= curType %></title></asp:Content>
<asp:Content ID="c2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div><%= curType %> <%= strImg %></div>
    <asp:Repeater ID="rptNewsInfo" runat="server">
        <ItemTemplate>
            <h1><%# Eval("NewsTitle") %></h1>
            <div><%# Eval("NewsDate") %> <%# Eval("NewsSource") %> 阅读 <%# Eval("NewsReadCount") %></div>
            <div><%# GetNewsContent(Eval("NewsContent").ToString(), Eval("FileId").ToString()) %></div>
        </ItemTemplate>
    </asp:Repeater>
    <div><%= NewFileList %></div>
</asp:Content>
