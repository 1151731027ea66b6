<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.torvevioBottom" %>
<div class="siteBottom">版权所有</div>
