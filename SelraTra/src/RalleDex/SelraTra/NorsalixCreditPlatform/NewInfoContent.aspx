<%@ Page Language="C#" MasterPageFile="~/SelraTra/NorsalixCreditPlatform/NorsalixCreditPlatform.Master" AutoEventWireup="true" Inherits="RalleDex.SelraTra.NorsalixCreditPlatform.NewInfoContent" Title="信息" %>
<asp:Content ID="c1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div class="curType"><%= curType %></div>
    <div class="classImg"><%= strImg %></div>
    <asp:Repeater ID="rptNewsInfo" runat="server">
        <ItemTemplate>
            <h1><%# Eval("NewsTitle") %></h1>
            <p><%# Eval("NewsDate") %> <%# Eval("NewsSource") %> <%# Eval("UserName") %> 阅读：<%# Eval("NewsReadCount") %></p>
            <div class="content"><%# GetNewsContent(Eval("NewsContent").ToString(), Eval("FileId").ToString()) %></div>
            <%# Eval("NewsClassID").ToString() == "106101" ? "<p><a href=\"FillIndex.aspx?id=0&resourceid=" + Eval("NewsID") + "\">填报信用信息</a></p>" : "" %>
        </ItemTemplate>
    </asp:Repeater>
    <div class="files"><%= NewFileList %></div>
</asp:Content>
