<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Review.GdReporting.ProjectItems" %>
<!DOCTYPE html>
<html>
<head><title>在管项目清单</title></head>
<body>
    <h1>在管项目清单</h1>
    <input type="hidden" id="hidId" runat="server" />
    <input type="hidden" id="hidApplyGood" runat="server" />
    
    <table id="projects">
        <thead><tr><th>序号</th><th>省市</th><th>是否位于广东</th><th>项目名称</th><th>物业业态大类</th><th>物业业态小类</th><th>收费面积</th><th>合同开始</th><th>合同截止</th><th>服务方案类型</th><th>物业费标准</th><th>合同总金额</th><th>员工数量</th><th>房屋总户数</th><th>业委会</th><th>操作</th></tr></thead>
        <%= itemsBuilder %>
    </table>
    <% if (canSave) { %>
    <form method="post" action="ProjectItems.aspx?method=save">
        <input type="hidden" name="developId" value="<%= HttpUtility.HtmlAttributeEncode(hidId.Value) %>" />
        <p>省份 <select name="Province"><% if (proTable != null) foreach (System.Data.DataRow p in proTable.Rows) { %><option><%= p["Province"] %></option><% } %></select>
           城市 <input type="text" name="City" /> 是否位于广东 <select name="ProjectPosition"><option value="0">否</option><option value="1">是</option></select> 项目名称 <input type="text" name="ProjectName" /></p>
        <p>物业业态大类 <select name="LargePropertyType"><option value="1">住宅物业</option><option value="2">商写物业</option><option value="3">城市服务</option></select> 物业业态小类 <select name="PropertyType"><option value="1">多层住宅物业</option><option value="2">高层住宅物业</option><option value="3">独立式住宅物业</option><option value="4">其他类型住宅物业</option><option value="5">工业园区物业</option><option value="6">学校物业</option><option value="7">医院物业</option><option value="8">写字楼物业</option><option value="9">商场物业</option><option value="10">酒店物业</option><option value="11">场馆物业</option><option value="12">公共交通物业</option><option value="13">其他类型商写物业</option><option value="14">城市环境卫生管理</option><option value="15">城市公共绿地养护</option><option value="16">市政基础设施养护</option><option value="17">城市市容市貌管理</option><option value="18">其他类型城市服务</option><option value="19">政府机关物业</option></select> 收费面积 <input type="text" name="buildArea" /> 物业费标准 <input type="text" name="CostStandard" /></p>
        <p>合同开始 <input type="text" name="ContractBeginDate" /> 合同截止 <input type="text" name="ContractCloseDate" /> 服务方案类型 <select name="ServiceType"><option value="1">全委</option><option value="2">顾问</option><option value="3">单项</option></select>
           合同总金额 <input type="text" name="ContractCapital" /> 员工数量 <input type="text" name="EmployerNumber" /> 房屋总户数 <input type="text" name="HouseNumber" /> 业委会 <select name="QwnersCommittee"><option value="1">未成立</option><option value="2">已成立</option><option value="3">筹备中</option></select>
           <input type="submit" value="保存项目" /></p>
    </form>
    <form method="post" enctype="multipart/form-data" target="uploadFrame" action="BatchUploadNewProject.aspx?developid=<%= HttpUtility.UrlEncode(hidId.Value) %>">
        项目清单导入 <input type="file" name="file" /> <input type="submit" value="导入" />
    </form>
    <iframe name="uploadFrame" style="display:none"></iframe>
    <a href="ProjectItems.aspx?method=UpFinish&amp;developId=<%= HttpUtility.UrlEncode(hidId.Value) %>">完成上传</a>
    <% } %>
    <p><input type="button" value="复制上年项目" onclick="projects('GetOldProject');" /> <input type="button" value="刷新清单" onclick="projects('GetCurProject');" /></p>
    <form method="get" action="ProjectItems.aspx">
        <input type="hidden" name="method" value="setapplygood" /><input type="hidden" name="developId" value="<%= HttpUtility.HtmlAttributeEncode(hidId.Value) %>" />
        申报优秀项目 <select name="value"><option value="0">否</option><option value="1">是</option></select> <input type="submit" value="确定" />
    </form>
    <script type="text/javascript">
        // 导入在隐藏框中提交，框内脚本回调：出错时提示，完成后刷新清单
        var Upload = { Error: function (msg) { alert(msg); }, Finish: function () { projects('GetCurProject'); } };
        var page = 'ProjectItems.aspx?developId=<%= HttpUtility.UrlEncode(hidId.Value) %>&method=';
        function send(url, body, done) { fetch(url, { method: body ? 'POST' : 'GET', body: body, credentials: 'same-origin' }).then(function (r) { return r.text(); }).then(done); }
        function projects(m) {
            send(page + m, null, function (t) {
                var i = t.indexOf('<'), table = document.getElementById('projects');
                if (m == 'GetOldProject') alert('复制上年项目：' + (i < 0 ? t : t.substring(0, i)));
                table.querySelectorAll('tbody').forEach(function (b) { table.removeChild(b); });
                table.insertAdjacentHTML('beforeend', i < 0 ? '' : t.substring(i));
            });
        }
        // 修改：该行的值填入保存项目的表单（省市格拆成省份、城市），再保存到该行的 id
        var fields = ['', '', 'ProjectPosition', 'ProjectName', 'LargePropertyType', 'PropertyType', 'buildArea', 'ContractBeginDate', 'ContractCloseDate', 'ServiceType', 'CostStandard', 'ContractCapital', 'EmployerNumber', 'HouseNumber', 'QwnersCommittee'];
        function edit(row) {
            var form = document.querySelector('form[action*="method=save"]'), td = row.rows[0].cells, br = td[1].querySelector('br');
            form.reset();
            fields.forEach(function (name, i) {
                if (!name) return;
                var f = form.elements[name];
                if (f.tagName == 'SELECT') Array.prototype.forEach.call(f.options, function (o) { if (o.text == td[i].textContent) f.value = o.value; });
                else f.value = td[i].textContent;
            });
            form.Province.value = br.previousSibling ? br.previousSibling.textContent : '';
            form.City.value = br.nextSibling ? br.nextSibling.textContent : '';
            form.action = 'ProjectItems.aspx?method=save&id=' + row.className;
        }
        document.getElementById('projects').onclick = function (e) {
            if (e.target.className == 'update') return edit(e.target.closest('tbody'));
            if (e.target.className != 'del' || !confirm('确定删除该项目？')) return;
            send(page + 'del&id=' + e.target.closest('tbody').className, null, function (t) { var r = JSON.parse(t); alert(r.message || r.Summary || r.msg); projects('GetCurProject'); });
        };
    </script>
    <script type="text/javascript">
        // 保存项目的答复以提示显示，保存成功后重新打开清单
        var saveForm = document.querySelector('form[action*="method=save"]');
        if (saveForm) saveForm.onsubmit = function () {
            fetch(saveForm.action, { method: 'POST', body: new URLSearchParams(new FormData(saveForm)), credentials: 'same-origin' }).then(function (r) { return r.json(); })
                .then(function (r) { alert(r.code == 100 ? '保存成功' : r.msg || '保存失败'); if (r.code == 100) location.reload(); });
            return false;
        };
    </script>
</body>
</html>
