<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.hf_hotNews" %>
<div class="hotNews">
    <h3>热点资讯</h3>
    <ul>
        <asp:Repeater ID="rptNewsHot" runat="server">
            <ItemTemplate><li><a href="NewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a></li></ItemTemplate>
        </asp:Repeater>
    </ul>
</div>
