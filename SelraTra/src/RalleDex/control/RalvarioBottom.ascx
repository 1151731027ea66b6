<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.RalvarioBottom" %>
<div class="siteBottom">版权所有</div>
