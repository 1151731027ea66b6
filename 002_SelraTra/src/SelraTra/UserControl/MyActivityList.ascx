<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.MyActivityList" %>
<table class="gridlist" id="myActivityList">
    <tr><th>活动</th><th>申报时间</th><th>状态</th><th>操作</th></tr>
    <%= GetList() %>
</table>
