<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.MyActivityList" %>
<table class="myactivitylist">
    <tr><th>申报</th><th>创建日期</th><th>状态</th><th>操作</th></tr>
    <%= GetList() %>
</table>
