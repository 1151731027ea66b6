<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.LorririoBottom" %>
<div class="siteBottom">版权所有</div>
