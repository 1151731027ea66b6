<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.UserControl.ThirdPartyList" %>
<div id="thirdPartyList" data-count="<%= ThirdPartyInfoCount %>">
    <p><%= str1 %></p><p><%= str2 %></p><p><%= str3 %></p><p><%= str4 %></p><p><%= str5 %></p><p><%= str6 %></p>
    <a href="<%= SelraTra.Common.Util.PathPrefix %>ThirdParty/HzThirdParty.aspx">机构信息备案</a>
    <% if (ThirdPartyInfoCount > 0) { %><a href="<%= SelraTra.Common.Util.PathPrefix %>ThirdParty/HzThirdPartyBusiness.aspx">业务备案</a><% } %>
</div>
