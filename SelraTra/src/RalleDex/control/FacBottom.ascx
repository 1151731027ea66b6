<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.FacBottom" %>
<div class="siteBottom">版权所有</div>
