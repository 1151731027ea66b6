<%@ Control Language="C#" AutoEventWireup="true" Inherits="SelraTra.UserControl.MyTrainingList" %>
<table class="gridlist" id="myTrainingList">
    <tr><th>报名号</th><th>培训</th><th>报名时间</th><th>应交</th><th>实交</th><th>状态</th><th>备注</th><th>人数</th><th>操作</th></tr>
    <%= GetList %>
</table>
<div id="trainNewList"></div>
<script type="text/javascript">
    var MJSON = <%= MJSON %>, trainingInfo = "<%= SelraTra.Common.Util.PathPrefix %>Training/TrainingInfo.aspx";
    function edit(id) { location = trainingInfo + "?method=edit&ID=" + id; }
    function del(id) {
        if (confirm("删除这次报名？")) fetch(trainingInfo + "?method=del&ID=" + id, { credentials: "same-origin" }).then(function (r) { return r.json(); })
            .then(function (r) { alert(r.Code == 100 ? "已删除" : r.Summary); location.reload(); });
    }
    function TrainNewList(id) {
        fetch(trainingInfo + "?method=NewList&id=" + id, { credentials: "same-origin" }).then(function (r) { return r.text(); })
            .then(function (t) { document.getElementById("trainNewList").innerHTML = t; });
    }
</script>
