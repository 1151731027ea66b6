<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.FacNews" %>
<div class="hotNews">
    <h3>热点资讯</h3>
    <ul>
        <asp:Repeater ID="rptNewsHot" runat="server">
            <ItemTemplate><li><a href="/SelraTra/Facilitie/FacNewsInfo.aspx?NewsID=<%# Eval("NewsID") %>"><%# Eval("NewsTitle") %></a></li></ItemTemplate>
        </asp:Repeater>
    </ul>
</div>
