<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.SyriTo.ProjectItems" %>
<!DOCTYPE html>
<html>
<head><title>在管项目清单</title></head>
<body>
    <h1>在管项目清单</h1>
    <input type="hidden" id="hidId" runat="server" />
    <input type="hidden" id="hidApplyGood" runat="server" />
    <p>分类面积 <%= typeValueBuilder %></p>
    <p>申报优秀项目：<a href="ProjectItems.aspx?method=setapplygood&amp;value=1&amp;IsApplyGood=1&amp;developId=<%= HttpUtility.UrlEncode(hidId.Value) %>">是</a>
       <a href="ProjectItems.aspx?method=setapplygood&amp;value=0&amp;IsApplyGood=0&amp;developId=<%= HttpUtility.UrlEncode(hidId.Value) %>">否</a> 当前：<%= HttpUtility.HtmlEncode(hidApplyGood.Value) %></p>
    <table id="projects">
        <thead><tr><th>序号</th><th>省市</th><th>项目名称</th><th>物业类型</th><th>建筑面积</th><th>合同截止</th><th>开发企业</th><th>负责人</th><th>物业费标准</th><th>收缴率</th><th>二手房均价</th><th>收费方式</th><th>业委会</th><th>获奖</th><th>操作</th></tr></thead>
        <%= itemsBuilder %>
    </table>
    <% if (canSave) { %>
    <p><button type="button" onclick="projects('GetOldProject')">导入上年项目</button> <button type="button" onclick="projects('GetCurProject')">刷新</button></p>
    <form method="post" action="ProjectItems.aspx?method=save">
        <input type="hidden" name="developId" value="<%= HttpUtility.HtmlAttributeEncode(hidId.Value) %>" />
        <p>省份 <select name="Province" onchange="cities(this.value)"><% if (proTable != null) foreach (System.Data.DataRow p in proTable.Rows) { %><option><%= p["Province"] %></option><% } %></select>
           城市 <select name="City" id="City"></select> 项目名称 <input type="text" name="ProjectName" /></p>
        <p>物业类型 <select name="PropertyType"><option value="1">多层住宅</option><option value="2">高层住宅</option><option value="3">独立式住宅</option><option value="4">办公物业</option><option value="5">工业物业</option><option value="6">学校物业</option><option value="7">医院物业</option><option value="8">商业物业</option><option value="9">场馆物业</option><option value="10">其它物业</option></select> 建筑面积 <input type="text" name="buildArea" /> 物业费标准 <input type="text" name="CostStandard" />
           二手房均价 <input type="text" name="HouseFold" /></p>
        <p>合同截止 <input type="text" name="ContractCloseDate" /> 开发企业 <input type="text" name="DevelopName" /> 负责人 <input type="text" name="ProjectPerson" />
           收缴率 <input type="text" name="CostPercent" /> 收费方式 <select name="CostType"><option value="1">包干制</option><option value="2">酬金制</option></select> 业委会 <select name="QwnersCommittee"><option value="1">未成立</option><option value="2">已成立</option><option value="3">筹备中</option></select></p>
        <p>获奖年份 <input type="text" name="RewardInfoYear" /> 获奖级别 <input type="text" name="RewardInfo" /> <input type="submit" value="保存项目" /></p>
    </form>
    <a href="ProjectItems.aspx?method=UpFinish&amp;developId=<%= HttpUtility.UrlEncode(hidId.Value) %>">完成上传</a>
    <script>
        var developId = '<%= HttpUtility.JavaScriptStringEncode(hidId.Value) %>';
        function post(url, body) { return fetch(url, { method: 'POST', credentials: 'same-origin', body: body }).then(function (r) { return r.text(); }); }
        function cities(p, city) { var b = new URLSearchParams(); b.append('pName', p); post('ProjectItems.aspx?method=getCity', b).then(function (h) { var c = document.getElementById('City'); c.innerHTML = h; if (city) c.value = city; }); }
        function projects(method) {
            post('ProjectItems.aspx?method=' + method + '&developId=' + encodeURIComponent(developId)).then(function (h) {
                var t = document.getElementById('projects');
                while (t.tBodies.length) t.removeChild(t.tBodies[0]);
                t.insertAdjacentHTML('beforeend', h.replace(/^\d+/, ''));
            });
        }
        document.getElementById('projects').addEventListener('click', function (e) {
            if (e.target.className == 'update') return edit(e.target.closest('tbody'));
            if (e.target.className != 'del') return;
            post('ProjectItems.aspx?method=del&id=' + e.target.closest('tbody').className).then(function (t) { alert(JSON.parse(t).message); projects('GetCurProject'); });
        });
        var province = document.querySelector('select[name=Province]');
        if (province) cities(province.value);
        // 修改：该行的值填入保存项目的表单，保存时带上该项目的 id
        function edit(row) {
            var f = document.querySelector('form[action*="method=save"]'), td = row.rows[0].cells, br = td[1].querySelector('br');
            function text(i) { return td[i].textContent.trim(); }
            function set(name, value) {
                var el = f.elements[name];
                if (el.tagName == 'SELECT') { for (var i = 0; i < el.options.length; i++) if (el.options[i].text == value) el.selectedIndex = i; }
                else el.value = value;
            }
            province.value = br.previousSibling ? br.previousSibling.textContent.trim() : '';
            cities(province.value, br.nextSibling ? br.nextSibling.textContent.trim() : '');
            var reward = /^(\d+|无)年([\s\S]*)$/.exec(text(13)) || [0, '', text(13)];
            ['', '', 'ProjectName', 'PropertyType', 'buildArea', 'ContractCloseDate', 'DevelopName', 'ProjectPerson', 'CostStandard', 'CostPercent', 'HouseFold', 'CostType', 'QwnersCommittee']
                .forEach(function (name, i) { if (name) set(name, text(i)); });
            set('RewardInfoYear', reward[1]);
            set('RewardInfo', reward[2]);
            f.setAttribute('action', f.getAttribute('action').split('&id=')[0] + '&id=' + row.className);
            f.scrollIntoView();
        }
    </script>
    <% } %>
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
