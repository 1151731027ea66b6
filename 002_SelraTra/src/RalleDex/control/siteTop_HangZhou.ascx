<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.siteTop_HangZhou" %>
<%@ Register TagPrefix="uc" TagName="siteTop_hz" Src="~/control/siteTop_hz.ascx" %>
<uc:siteTop_hz ID="siteTop1" runat="server" />
<ul class="menu">
    <asp:Repeater ID="rptMenuList" runat="server" OnItemDataBound="outerRepeater_ItemDataBound">
        <ItemTemplate>
            <li><a href="/NewsList.aspx?NewsClassID=<%# Eval("NewsClassID") %>"><%# Eval("NewsClassName") %></a>
                <ul><asp:Repeater ID="rptNavChildrenList" runat="server"><ItemTemplate><li><a href="/NewsList.aspx?NewsClassID=<%# Eval("NewsClassID") %>"><%# Eval("NewsClassName") %></a></li></ItemTemplate></asp:Repeater></ul>
            </li>
        </ItemTemplate>
    </asp:Repeater>
</ul>
