<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.siteTop_Hang" %>
<%@ Register Src="~/control/siteTop_hz.ascx" TagPrefix="uc" TagName="siteTop_hz" %>
<uc:siteTop_hz ID="siteTop1" runat="server" />
<ul class="menu">
    <li><a href="/Index.aspx">首页</a></li>
    <asp:Repeater ID="rptMenuList" runat="server" OnItemDataBound="outerRepeater_ItemDataBound">
        <ItemTemplate>
            <li><a href="/NewsList.aspx?NewsClassID=<%# Eval("KindID") %>"><%# Eval("KindName") %></a>
                <ul class="sub">
                    <asp:Repeater ID="rptNavChildrenList" runat="server">
                        <ItemTemplate><li><a href="/NewsList.aspx?NewsClassID=<%# Eval("KindID") %>"><%# Eval("KindName") %></a></li></ItemTemplate>
                    </asp:Repeater>
                </ul>
            </li>
        </ItemTemplate>
    </asp:Repeater>
</ul>
