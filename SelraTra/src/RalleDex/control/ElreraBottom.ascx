<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.ElreraBottom" %>
<div class="siteBottom">版权所有</div>
