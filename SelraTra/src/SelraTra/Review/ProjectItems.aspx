<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Review.ProjectItems" %>
<!DOCTYPE html>
<html>
<head><title>在管项目清单</title></head>
<body>
    <h1>在管项目清单</h1>
    <input type="hidden" id="hidId" runat="server" />
    <input type="hidden" id="hidApplyGood" runat="server" />
    
    <table id="projects">
        <thead><tr><th>序号</th><th>省市</th><th>项目名称</th><th>物业类型</th><th>建筑面积</th><th>合同开始</th><th>合同截止</th><th>开发企业</th><th>负责人</th><th>物业费标准</th><th>收缴率</th><th>物业费调整</th><th>二手房均价</th><th>收费方式</th><th>业委会</th><th>获奖</th><th>操作</th></tr></thead>
        <%= itemsBuilder %>
    </table>
    <% if (canSave) { %>
    <form method="post" action="ProjectItems.aspx?method=save">
        <input type="hidden" name="developId" value="<%= HttpUtility.HtmlAttributeEncode(hidId.Value) %>" />
        <p>省份 <select name="Province"><% if (proTable != null) foreach (System.Data.DataRow p in proTable.Rows) { %><option><%= p["Province"] %></option><% } %></select>
           城市 <select name="City"></select> 项目名称 <input type="text" name="ProjectName" /></p>
        <p>物业类型 <select name="PropertyType"><option value="1">多层住宅</option><option value="2">高层住宅</option><option value="3">独立式住宅</option><option value="4">写字楼</option><option value="5">工业物业</option><option value="6">学校物业</option><option value="7">医院物业</option><option value="8">商业物业</option><option value="9">场馆物业</option><option value="10">其它物业</option><option value="11">大厦</option><option value="12">酒店</option><option value="13">政府办公楼</option><option value="14">码头</option></select> 建筑面积 <input type="text" name="buildArea" /> 物业费标准 <input type="text" name="CostStandard" />
           二手房均价 <input type="text" name="HouseFold" /> 年耗电量 <input type="text" name="ElectricLoss" /></p>
        <p>合同截止 <input type="text" name="ContractCloseDate" /> 开发企业 <input type="text" name="DevelopName" /> 负责人 <input type="text" name="ProjectPerson" />
           收缴率 <input type="text" name="CostPercent" /> 收费方式 <select name="CostType"><option value="1">包干制</option><option value="2">酬金制</option></select> 业委会 <select name="QwnersCommittee"><option value="1">未成立</option><option value="2">已成立</option><option value="3">筹备中</option></select></p>
        <p>获奖年份 <input type="text" name="RewardInfoYear" /> 获奖级别 <input type="text" name="RewardInfo" /> 项目来源 <input type="text" name="ProjectOrigin" /> 竣工年份 <input type="text" name="ProjectFinishYear" />
           <input type="submit" value="保存项目" /></p>
    </form>
    <a href="ProjectItems.aspx?method=UpFinish&amp;developId=<%= HttpUtility.UrlEncode(hidId.Value) %>">完成上传</a>
    <% } %>
    <p><input type="button" value="复制上年项目" onclick="projects('GetOldProject');" /> <input type="button" value="刷新清单" onclick="projects('GetCurProject');" /></p>
    <form method="get" action="ProjectItems.aspx">
        <input type="hidden" name="method" value="setapplygood" /><input type="hidden" name="developId" value="<%= HttpUtility.HtmlAttributeEncode(hidId.Value) %>" />
        申报优秀项目 <select name="value"><option value="0">否</option><option value="1">是</option></select> <input type="submit" value="确定" />
    </form>
    <script type="text/javascript">
        var page = 'ProjectItems.aspx?developId=<%= HttpUtility.UrlEncode(hidId.Value) %>&method=';
        function send(url, body, done) { return fetch(url, { method: body ? 'POST' : 'GET', body: body, credentials: 'same-origin' }).then(function (r) { return r.text(); }).then(done); }
        function projects(m) {
            send(page + m, null, function (t) {
                var i = t.indexOf('<'), table = document.getElementById('projects');
                if (m == 'GetOldProject') alert('复制上年项目：' + (i < 0 ? t : t.substring(0, i)));
                table.querySelectorAll('tbody').forEach(function (b) { table.removeChild(b); });
                table.insertAdjacentHTML('beforeend', i < 0 ? '' : t.substring(i));
            });
        }
        // 修改：该行的值填入保存项目的表单（省市格拆成省份、城市，获奖格拆成年份与级别；清单不显示的项目来源、竣工年份与年耗电量在行的 data- 属性上），再保存到该行的 id
        var fields = ['', '', 'ProjectName', 'PropertyType', 'buildArea', '', 'ContractCloseDate', 'DevelopName', 'ProjectPerson', 'CostStandard', 'CostPercent', '', 'HouseFold', 'CostType', 'QwnersCommittee'];
        function edit(row) {
            var form = document.querySelector('form[action*="method=save"]'), td = row.rows[0].cells, br = td[1].querySelector('br');
            var reward = /^(.*?)调整([\s\S]*)$/.exec(td[15].textContent) || ['', '', td[15].textContent];
            form.reset();
            fields.forEach(function (name, i) {
                if (!name) return;
                var f = form.elements[name];
                if (f.tagName == 'SELECT') Array.prototype.forEach.call(f.options, function (o) { if (o.text == td[i].textContent) f.value = o.value; });
                else f.value = td[i].textContent;
            });
            form.RewardInfoYear.value = reward[1];
            form.RewardInfo.value = reward[2];
            province.value = br.previousSibling ? br.previousSibling.textContent : '';
            cities().then(function () { form.City.value = br.nextSibling ? br.nextSibling.textContent : ''; });
            ['ProjectOrigin', 'ProjectFinishYear', 'ElectricLoss'].forEach(function (name) { form.elements[name].value = row.getAttribute('data-' + name); });
            form.action = 'ProjectItems.aspx?method=save&id=' + row.className;
        }
        document.getElementById('projects').onclick = function (e) {
            if (e.target.className == 'update') return edit(e.target.closest('tbody'));
            if (e.target.className != 'del' || !confirm('确定删除该项目？')) return;
            send(page + 'del&id=' + e.target.closest('tbody').className, null, function (t) { var r = JSON.parse(t); alert(r.message || r.Summary || r.msg); projects('GetCurProject'); });
        };
        var province = document.getElementsByName('Province')[0];
        function cities() { return send(page + 'getCity', new URLSearchParams({ pName: province.value }), function (t) { document.getElementsByName('City')[0].innerHTML = t; }); }
        if (province) { province.onchange = cities; cities(); }
    </script>
    <script type="text/javascript">
        // 保存项目的答复以提示显示，保存成功后重新打开清单
        var saveForm = document.querySelector('form[action*="method=save"]');
        if (saveForm) saveForm.onsubmit = function () {
            fetch(saveForm.action, { method: 'POST', body: new URLSearchParams(new FormData(saveForm)), credentials: 'same-origin' }).then(function (r) { return r.json(); })
                .then(function (r) { alert(r.Code == 100 ? '保存成功' : r.Summary || '保存失败'); if (r.Code == 100) location.reload(); });
            return false;
        };
    </script>
</body>
</html>
