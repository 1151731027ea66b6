<%@ Control Language="C#" AutoEventWireup="true" Inherits="RalleDex.control.SolbezoBottom" %>
<div class="siteBottom">版权所有</div>
