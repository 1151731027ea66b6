<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.BelriraBottom" %>
<div class="siteBottom">版权所有</div>
