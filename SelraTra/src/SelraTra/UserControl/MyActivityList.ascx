<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.MyActivityList" %>
<table class="myactivitylist" id="myActivityList">
    <tr><th>申报</th><th>创建日期</th><th>状态</th><th>操作</th></tr>
    <%= GetList() %>
</table>
    <script type="text/javascript">
        var page = 'Default.aspx?method=';
        function send(url, done) { fetch(url, { credentials: 'same-origin' }).then(function (r) { return r.text(); }).then(done); }
        function done(t) { var r = JSON.parse(t); alert(r.Summary || r.msg || r.Msg || r.Code || r.code); location.reload(); }
        document.getElementById('myActivityList').onclick = function (e) {
            var a = e.target, tr = a.closest('tr'), c = a.className.split(' ')[0];
            if (!tr || !tr.getAttribute('trId')) return;
            var id = '&typeId=' + tr.getAttribute('typeId') + '&id=' + tr.getAttribute('trId'), key = id;
            if (c == 'look' || c == 'update') location = 'Activity/' + ({ 12: 'PropertyServiceBasicInfo', 13: 'PropertyServiceInfo' }[tr.getAttribute('typeId')] || 'DevelopInfoAdd') + '.aspx?id=' + tr.getAttribute('trId');
            else if (c == 'del') { if (confirm('确定删除？')) send(page + 'del' + id, done); }
            else if (c == 'upload') send(page + 'hasproject' + key, function (n) {
                if (n == '0') alert('请先填写项目清单'); else if (confirm('上报后不能修改，确定上报？')) send(page + 'upload' + key + '&title=' + encodeURIComponent(tr.getAttribute('title')), done);
            });
            else if (c == 'Pdownload') location = '<%= ResolveUrl("~/SelraTra/Activity/download.aspx") %>?typeId=1&activityTypeId=' + tr.getAttribute('typeId') + '&id=' + tr.getAttribute('trId');
            else return;
            e.preventDefault();
        };
    </script>
