<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Review.GdReporting.Default" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>企业评审申报</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <h1>评审活动</h1>
    <ul>
    <% if (list != null) foreach (System.Data.DataRow r in list.Rows) { %>
        <li><a href="ReviewAdd.aspx?resourceID=<%= r["ID"] %>"><%= HttpUtility.HtmlEncode(Convert.ToString(r["Title"])) %></a> <a href="../RankList.aspx?ReviewID=<%= r["ID"] %>">排名</a></li>
    <% } %>
    </ul>
    <h2>我的申报</h2>
    <table id="myReview"><tr><th>活动</th><th>申报时间</th><th>状态</th><th>操作</th></tr><%= GetList() %></table>
    <script type="text/javascript">
        var page = 'Default.aspx?method=';
        function send(url, done) { fetch(url, { credentials: 'same-origin' }).then(function (r) { return r.text(); }).then(done); }
        function done(t) { var r = JSON.parse(t); alert(r.Summary || r.msg || r.Msg || r.Code || r.code); location.reload(); }
        document.getElementById('myReview').onclick = function (e) {
            var a = e.target, tr = a.closest('tr'), c = a.className.split(' ')[0];
            if (!tr || !tr.getAttribute('trId')) return;
            var id = '&typeId=' + tr.getAttribute('typeId') + '&id=' + tr.getAttribute('trId'), key = id + '&developId=' + tr.getAttribute('developId');
            if (c == 'look' || c == 'update') location = 'ReviewAdd.aspx?id=' + tr.getAttribute('trId');
            else if (c == 'del') { if (confirm('确定删除？')) send(page + 'del' + id, done); }
            else if (c == 'upload') send(page + 'hasproject' + key, function (n) {
                if (n == '0') alert('请先填写项目清单'); else if (confirm('上报后不能修改，确定上报？')) send(page + 'upload' + key, done);
            });
            else if (c == 'Pdownload') location = page + 'print' + id;
            else return;
            e.preventDefault();
        };
    </script>
</body>
</html>
