<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.siteOnlyBottom" %>
<div class="siteBottom">版权所有</div>
