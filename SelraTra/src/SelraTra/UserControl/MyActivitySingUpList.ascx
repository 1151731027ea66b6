<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.MyActivitySingUpList" %>
<table class="gridlist" id="myActivitySingUpList">
    <tr><th>报名号</th><th>活动</th><th>报名时间</th><th>应缴</th><th>已缴</th><th>状态</th><th>备注</th><th>人数(签到)</th><th>操作</th></tr>
    <%= GetList %>
</table>
