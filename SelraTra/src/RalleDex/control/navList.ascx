<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.navList" %>
<div class="navList">
    <h3><asp:Label ID="lblNewsClassName" runat="server"></asp:Label></h3>
    <ul>
        <asp:Repeater ID="rptNavList" runat="server">
            <ItemTemplate><li><a href="NewsList.aspx?NewsClassID=<%# Eval("NewsClassID") %>"><%# Eval("NewsClassName") %></a></li></ItemTemplate>
        </asp:Repeater>
    </ul>
</div>
