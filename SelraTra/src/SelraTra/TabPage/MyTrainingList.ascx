<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.TabPage.MyTrainingList" %>
<table class="gridlist">
    <tr><th>报名号</th><th>培训</th><th>报名时间</th><th>应交</th><th>实交</th><th>状态</th><th>备注</th><th>人数</th><th>操作</th></tr>
    <%= GetList %>
</table>
<script type="text/javascript">var MJSON = <%= MJSON %>;</script>
