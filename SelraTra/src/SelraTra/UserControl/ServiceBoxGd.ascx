<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.ServiceBoxGd" %>
<% if (IsShow) { %><div class="servicebox">在线客服 <span class="codeid"><%= CodeId %></span></div><% } %>
