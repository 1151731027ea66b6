<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Activity.Cd_ProjectItems" %>
<!DOCTYPE html>
<html>
<head><title>在管项目清单</title></head>
<body>
    <h1>在管项目清单</h1>
    <input type="hidden" id="hidId" runat="server" />
    <input type="hidden" id="hidApplyGood" runat="server" />
    <p>分类面积 <%= typeValueBuilder %></p>
    <table id="projects">
        <thead><tr><th>序号</th><th>省市</th><th>项目名称</th><th>物业类型</th><th>项目来源</th><th>建筑面积</th><th>物业费标准</th><th>上涨物业费</th><th>收费方式</th><th>收缴率</th><th>业委会</th><th>交付日期</th><th>获奖</th><th>操作</th></tr></thead>
        <%= itemsBuilder %>
    </table>
    <% if (canSave) { %>
    <form method="post" action="Cd_ProjectItems.aspx?method=save">
        <input type="hidden" name="developId" value="<%= HttpUtility.HtmlAttributeEncode(hidId.Value) %>" />
        <p>省份 <select name="Province"><% if (proTable != null) foreach (System.Data.DataRow p in proTable.Rows) { %><option><%= p["Province"] %></option><% } %></select>
           城市 <select name="City"></select> 项目名称 <input type="text" name="ProjectName" /></p>
        <p>物业类型 <select name="PropertyType"><option value="1">多层住宅物业</option><option value="2">高层住宅物业</option><option value="3">独立式住宅物业</option><option value="4">保障性住宅物业</option><option value="5">办公写字楼物业</option><option value="6">产业园区物业</option><option value="7">商业物业</option><option value="8">学校物业</option><option value="9">医院物业</option><option value="10">场馆物业</option><option value="11">城市服务</option><option value="12">乡村服务</option><option value="13">其他物业</option><option value="14">公园物业</option></select> 建筑面积 <input type="text" name="buildArea" /> 物业费标准 <input type="text" name="CostStandard" />
           二手房均价 <input type="text" name="HouseFold" /> 年耗电量 <input type="text" name="ElectricLoss" /></p>
        <p>合同截止 <input type="text" name="ContractCloseDate" /> 开发企业 <input type="text" name="DevelopName" /> 负责人 <input type="text" name="ProjectPerson" />
           收缴率 <input type="text" name="CostPercent" /> 收费方式 <select name="CostType"><option value="1">包干制</option><option value="2">酬金制</option></select> 业委会 <select name="QwnersCommittee"><option value="1">未成立</option><option value="2">已成立</option><option value="3">筹备中</option></select></p>
        <p>获奖年份 <input type="text" name="RewardInfoYear" /> 获奖级别 <input type="text" name="RewardInfo" /> 项目来源 <select name="ProjectOrigin"><option value="0">所属或合作开发商项目</option><option value="1">第三方外拓</option></select> 竣工年份 <input type="text" name="ProjectFinishYear" />
           <input type="submit" value="保存项目" /></p>
    </form>
    <form method="post" enctype="multipart/form-data" action="CdBatchUploadNewProject.aspx?developid=<%= HttpUtility.UrlEncode(hidId.Value) %>">
        <input type="file" name="file" /> <input type="submit" value="批量导入" />
    </form>
    <a href="Cd_ProjectItems.aspx?method=UpFinish&amp;developId=<%= HttpUtility.UrlEncode(hidId.Value) %>">完成上传</a>
    <% } %>
    <p><input type="button" value="复制上年项目" onclick="projects('GetOldProject');" /> <input type="button" value="刷新清单" onclick="projects('GetCurProject');" /></p>
    <form method="get" action="Cd_ProjectItems.aspx">
        <input type="hidden" name="method" value="setapplygood" /><input type="hidden" name="developId" value="<%= HttpUtility.HtmlAttributeEncode(hidId.Value) %>" />
        申报优秀项目 <select name="value"><option value="0">否</option><option value="1">是</option></select> <input type="submit" value="确定" />
    </form>
    <script type="text/javascript">
        var page = 'Cd_ProjectItems.aspx?developId=<%= HttpUtility.UrlEncode(hidId.Value) %>&method=';
        function send(url, body, done) { fetch(url, { method: body ? 'POST' : 'GET', body: body, credentials: 'same-origin' }).then(function (r) { return r.text(); }).then(done); }
        function projects(m) {
            send(page + m, null, function (t) {
                var i = t.indexOf('<'), table = document.getElementById('projects');
                if (m == 'GetOldProject') alert('复制上年项目：' + (i < 0 ? t : t.substring(0, i)));
                table.querySelectorAll('tbody').forEach(function (b) { table.removeChild(b); });
                table.insertAdjacentHTML('beforeend', i < 0 ? '' : t.substring(i));
            });
        }
        document.getElementById('projects').onclick = function (e) {
            if (e.target.className == 'update') return edit(e.target.closest('tbody'));
            if (e.target.className != 'del' || !confirm('确定删除该项目？')) return;
            send(page + 'del&id=' + e.target.closest('tbody').className, null, function (t) { var r = JSON.parse(t); alert(r.message || r.Summary || r.msg); projects('GetCurProject'); });
        };
        var province = document.getElementsByName('Province')[0];
        function cities(city) { send(page + 'getCity', new URLSearchParams({ pName: province.value }), function (t) { var c = document.getElementsByName('City')[0]; c.innerHTML = t; if (city) c.value = city; }); }
        if (province) { province.onchange = function () { cities(); }; cities(); }
        // 修改：该行的值（清单不列的二手房均价、年耗电量、合同截止、开发企业、负责人、竣工年份在行的 data- 属性上）填入保存项目的表单，保存时带上该项目的 id
        function edit(row) {
            var f = document.querySelector('form[action*="method=save"]'), td = row.rows[0].cells, br = td[1].querySelector('br');
            function text(i) { return td[i].textContent.trim(); }
            function set(name, value) {
                var el = f.elements[name];
                if (el.tagName == 'SELECT') { for (var i = 0; i < el.options.length; i++) if (el.options[i].text == value) el.selectedIndex = i; }
                else el.value = value;
            }
            province.value = br.previousSibling ? br.previousSibling.textContent.trim() : '';
            cities(br.nextSibling ? br.nextSibling.textContent.trim() : '');
            var reward = /^(\d+)年([\s\S]*)$/.exec(text(12)) || [0, '', text(12)];
            ['', '', 'ProjectName', 'PropertyType', 'ProjectOrigin', 'buildArea', 'CostStandard', '', 'CostType', 'CostPercent', 'QwnersCommittee']
                .forEach(function (name, i) { if (name) set(name, text(i)); });
            set('RewardInfoYear', reward[1]);
            set('RewardInfo', reward[2]);
            ['HouseFold', 'ElectricLoss', 'ContractCloseDate', 'DevelopName', 'ProjectPerson', 'ProjectFinishYear'].forEach(function (name) { set(name, row.getAttribute('data-' + name)); });
            f.setAttribute('action', f.getAttribute('action').split('&id=')[0] + '&id=' + row.className);
            f.scrollIntoView();
        }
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
