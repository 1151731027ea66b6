<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.siteBottom_Hang" %>
<div class="siteBottom">版权所有</div>
