<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.quaderioBottom" %>
<div class="siteBottom">版权所有</div>
