<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.FenmerexBottom" %>
<div class="siteBottom">版权所有</div>
