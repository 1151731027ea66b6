<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.TabPage.NorsalixMyMeetingList" %>
<select id="MajorHidden" runat="server" style="display:none"></select>
<select id="EducationHidden" runat="server" style="display:none"></select>
<select id="JobTitleHidden" runat="server" style="display:none"></select>
<script type="text/javascript">var MJSON = <%= MJSON %>;</script>
<table class="gridlist">
    <tr><th>报名编号</th><th>会议</th><th>报名日期</th><th>应缴</th><th>实缴</th><th>状态</th><th>备注</th><th>人数</th><th>操作</th></tr>
    <%= GetList %>
</table>
