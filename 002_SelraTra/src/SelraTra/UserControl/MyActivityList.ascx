<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.MyActivityList" %>
<table class="myactivitylist">
    <tr><th>申报</th><th>创建日期</th><th>状态</th><th>操作</th></tr>
    <%= GetList() %>
</table>
<script type="text/javascript">
    (function () {
        var links = document.querySelectorAll('table.myactivitylist a.Pdownload');
        for (var i = 0; i < links.length; i++) {
            var tr = links[i].parentNode.parentNode;
            links[i].href = '<%= ResolveUrl("~/SelraTra/Activity/download.aspx") %>?typeId=1&activityTypeId=' + tr.getAttribute('typeId') + '&id=' + tr.getAttribute('trId');
        }
    })();
</script>
