<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.navSearch_hf" %>
<div class="navSearch">
    当前位置：<asp:Label ID="lblNavName" runat="server"></asp:Label>
    <input type="text" id="txtKeyWord" value="<%= KeyWord %>" />
    <a href="javascript:void(0)" onclick="location.href='/HfMember/Search.aspx?KeyWord='+escape(document.getElementById('txtKeyWord').value)">搜索</a>
</div>
