<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.siteBottom_hf" %>
<div class="siteBottom">版权所有</div>
