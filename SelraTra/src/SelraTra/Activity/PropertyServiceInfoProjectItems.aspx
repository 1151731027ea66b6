<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Activity.PropertyServiceInfoProjectItems" %>
<!DOCTYPE html>
<html>
<head><title>在管项目</title><style>.hid { display: none; }</style></head>
<body>
    <h1>在管项目</h1>
    <form id="form1" runat="server">
    <input type="hidden" id="hidId" runat="server" />
    <input type="hidden" id="hidApplyGood" runat="server" />
    </form>
    <p>申报优秀项目：<a href="PropertyServiceInfoProjectItems.aspx?method=setapplygood&amp;value=1&amp;IsApplyGood=1&amp;developId=<%= HttpUtility.UrlEncode(hidId.Value) %>">是</a>
       <a href="PropertyServiceInfoProjectItems.aspx?method=setapplygood&amp;value=0&amp;IsApplyGood=0&amp;developId=<%= HttpUtility.UrlEncode(hidId.Value) %>">否</a></p>
    <table id="projects">
        <thead><tr><th>序号</th><th>项目名称</th><th>地址</th><th>省市</th><th>物业类型</th><th>非住宅类型</th><th>满意率</th><th>建筑面积</th><th>楼栋数</th><th>操作</th></tr></thead>
        <%= itemsBuilder %>
    </table>
    <p><button type="button" onclick="projects('GetOldProject')">导入上年项目</button> <button type="button" onclick="projects('GetCurProject')">刷新</button>
       <a href="PropertyServiceInfoProjectItems.aspx?method=UpFinish&amp;developId=<%= HttpUtility.UrlEncode(hidId.Value) %>">完成上传</a></p>
    <form method="post" action="PropertyServiceInfoProjectItems.aspx?method=save">
        <input type="hidden" name="developId" value="<%= HttpUtility.HtmlAttributeEncode(hidId.Value) %>" />
        <p>项目名称 <input type="text" name="ProjectName" /> 地址 <input type="text" name="ProjectAddress" />
           省份 <select name="Province" onchange="cities(this.value)"><% if (proTable != null) foreach (System.Data.DataRow p in proTable.Rows) { %><option><%= p["Province"] %></option><% } %></select> 城市 <select name="City" id="City"></select></p>
        <p>物业类型 <select name="PropertyType"><option value="1">高层住宅</option><option value="2">多层住宅（洋房、叠拼）</option><option value="3">公寓</option><option value="4">别墅</option><option value="5">其他</option><option value="6">高层住宅（商住）</option><option value="7">商业</option><option value="8">否</option></select> 非住宅类型 <select name="PropertyType2"><option value="1">办公楼</option><option value="2">写字楼</option><option value="3">学校</option><option value="4">医院</option><option value="5">场馆</option><option value="6">酒店</option><option value="7">产业园区</option><option value="8">商业综合体</option><option value="9">其他</option><option value="10">否</option></select> 满意率 <input type="text" name="OwnerSatisfactionRate" />
           建筑面积 <input type="text" name="BuildTotalArea" /> 楼栋数 <input type="text" name="BuildingNum" /> 项目经理 <input type="text" name="ProjectManager" /> <input type="submit" value="保存项目" /></p>
    </form>
    <script>
        var developId = '<%= HttpUtility.JavaScriptStringEncode(hidId.Value) %>';
        function post(url, body) { return fetch(url, { method: 'POST', credentials: 'same-origin', body: body }).then(function (r) { return r.text(); }); }
        function cities(p) { var b = new URLSearchParams(); b.append('pName', p); return post('PropertyServiceInfoProjectItems.aspx?method=getCity', b).then(function (h) { document.getElementById('City').innerHTML = h; }); }
        function projects(method) {
            post('PropertyServiceInfoProjectItems.aspx?method=' + method + '&developId=' + encodeURIComponent(developId)).then(function (h) {
                var t = document.getElementById('projects');
                while (t.tBodies.length) t.removeChild(t.tBodies[0]);
                t.insertAdjacentHTML('beforeend', h.replace(/^\d+/, ''));
            });
        }
        // 修改：该行各格（id 为字段名）的值填入保存项目的表单，省市格拆成省份、城市，再保存到该行的 id
        function edit(row) {
            var form = document.querySelector('form[action*="method=save"]'), br = row.querySelector('td[id=Province] br');
            form.reset();
            Array.prototype.forEach.call(form.elements, function (f) {
                var cell = row.querySelector('td[id="' + f.name + '"]');
                if (!cell || f.name == 'Province') return;
                if (f.tagName == 'SELECT') Array.prototype.forEach.call(f.options, function (o) { if (o.text == cell.textContent) f.value = o.value; });
                else f.value = cell.textContent;
            });
            form.Province.value = br.previousSibling ? br.previousSibling.textContent : '';
            cities(form.Province.value).then(function () { form.City.value = br.nextSibling ? br.nextSibling.textContent : ''; });
            form.action = 'PropertyServiceInfoProjectItems.aspx?method=save&id=' + row.className;
        }
        document.getElementById('projects').addEventListener('click', function (e) {
            if (e.target.className == 'update') return edit(e.target.closest('tbody'));
            if (e.target.className != 'del') return;
            post('PropertyServiceInfoProjectItems.aspx?method=del&id=' + e.target.closest('tbody').className).then(function (t) { alert(JSON.parse(t).message); projects('GetCurProject'); });
        });
        var province = document.querySelector('select[name=Province]');
        if (province) cities(province.value);
    </script>
    <script type="text/javascript">
        // 保存项目的答复以提示显示，保存成功后重新打开清单
        var saveForm = document.querySelector('form[action*="method=save"]');
        if (saveForm) saveForm.onsubmit = function () {
            fetch(saveForm.action, { method: 'POST', body: new URLSearchParams(new FormData(saveForm)), credentials: 'same-origin' }).then(function (r) { return r.json(); })
                .then(function (r) { alert(r.code == 100 ? '保存成功' : r.message || '保存失败'); if (r.code == 100) location.reload(); });
            return false;
        };
    </script>
</body>
</html>
