<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.zzsBottom" %>
<div class="siteBottom">版权所有</div>
