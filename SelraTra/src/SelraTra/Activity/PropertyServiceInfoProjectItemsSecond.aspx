<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Activity.PropertyServiceInfoProjectItemsSecond" %>
<!DOCTYPE html>
<html>
<head><title>在管项目</title><style>.hid { display: none; }</style></head>
<body>
    <h1>在管项目</h1>
    <form id="form1" runat="server">
    <input type="hidden" id="hidId" runat="server" />
    <input type="hidden" id="hidApplyGood" runat="server" />
    </form>
    <table id="projects">
        <thead><tr><th>序号</th><th>项目名称</th><th>地址</th><th>省市</th><th>物业类型</th><th>非住宅类型</th><th>满意率</th><th>建筑面积</th><th>楼栋数</th><th>操作</th></tr></thead>
        <%= itemsBuilder %>
    </table>
    <form method="post" action="PropertyServiceInfoProjectItemsSecond.aspx?method=save">
        <input type="hidden" name="developId" value="<%= HttpUtility.HtmlAttributeEncode(hidId.Value) %>" />
        <p>项目名称 <input type="text" name="ProjectName" /> 地址 <input type="text" name="ProjectAddress" />
           省份 <select name="Province"><% if (proTable != null) foreach (System.Data.DataRow p in proTable.Rows) { %><option><%= p["Province"] %></option><% } %></select> 城市 <input type="text" name="City" /></p>
        <p>物业类型 <select name="PropertyType"><option value="1">高层住宅</option><option value="2">多层住宅（洋房、叠拼）</option><option value="3">公寓</option><option value="4">别墅</option><option value="5">其他</option><option value="6">高层住宅（商住）</option><option value="7">商业</option><option value="8">否</option></select> 非住宅类型 <select name="PropertyType2"><option value="1">办公楼</option><option value="2">写字楼</option><option value="3">学校</option><option value="4">医院</option><option value="5">场馆</option><option value="6">酒店</option><option value="7">产业园区</option><option value="8">商业综合体</option><option value="9">其他</option><option value="10">否</option></select> 满意率 <input type="text" name="OwnerSatisfactionRate" />
           建筑面积 <input type="text" name="BuildTotalArea" /> 楼栋数 <input type="text" name="BuildingNum" /> <input type="submit" value="保存项目" /></p>
    </form>
    <script type="text/javascript">
        // 保存项目的答复以提示显示，保存成功后重新打开清单
        var saveForm = document.querySelector('form[action*="method=save"]');
        if (saveForm) saveForm.onsubmit = function () {
            fetch(saveForm.action, { method: 'POST', body: new URLSearchParams(new FormData(saveForm)), credentials: 'same-origin' }).then(function (r) { return r.json(); })
                .then(function (r) { alert(r.Code == 100 ? '保存成功' : r.Summary || '保存失败'); if (r.Code == 100) location.reload(); });
            return false;
        };
        // 修改：该行各格（id 为字段名）的值填入保存项目的表单，省市格拆成省份、城市，再保存到该行的 id
        document.getElementById('projects').addEventListener('click', function (e) {
            if (e.target.className != 'update') return;
            var row = e.target.closest('tbody'), br = row.querySelector('td[id=Province] br');
            saveForm.reset();
            Array.prototype.forEach.call(saveForm.elements, function (f) {
                var cell = row.querySelector('td[id="' + f.name + '"]');
                if (!cell || f.name == 'Province') return;
                if (f.tagName == 'SELECT') Array.prototype.forEach.call(f.options, function (o) { if (o.text == cell.textContent) f.value = o.value; });
                else f.value = cell.textContent;
            });
            saveForm.Province.value = br.previousSibling ? br.previousSibling.textContent : '';
            saveForm.City.value = br.nextSibling ? br.nextSibling.textContent : '';
            saveForm.action = 'PropertyServiceInfoProjectItemsSecond.aspx?method=save&id=' + row.className;
        });
    </script>
</body>
</html>
