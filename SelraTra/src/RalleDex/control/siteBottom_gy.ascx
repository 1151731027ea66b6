<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.siteBottom_gy" %>
<div class="siteBottom">版权所有</div>
