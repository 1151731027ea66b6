<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.NorsalixMyMeetingList" %>
<table class="gridlist" id="myMeetingList">
    <tr><th>报名号</th><th>会议</th><th>报名时间</th><th>应交</th><th>实交</th><th>状态</th><th>备注</th><th>人数(签到)</th><th>操作</th></tr>
    <%= GetList %>
</table>
<select id="EducationHidden" runat="server"></select>
<select id="MajorHidden" runat="server"></select>
<select id="JobTitleHidden" runat="server"></select>
<script type="text/javascript">var MJSON = <%= MJSON %>;</script>
