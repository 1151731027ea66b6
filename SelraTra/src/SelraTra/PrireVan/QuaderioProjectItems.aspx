<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.PrireVan.QuaderioProjectItems" %>
<!DOCTYPE html>
<html>
<head><title>在管项目</title></head>
<body>
<form id="form1" runat="server">
    <p><%= HttpUtility.HtmlEncode(GetValue("CompanyName")) %></p>
    <table id="projects" data-types="<%= typeValueBuilder %>" data-num="<%= DataNum %>">
        <tr><th>序号</th><th>所在城市</th><th>项目名称</th><th>物业类型</th><th>物管面积</th><th>收费标准</th><th>楼盘名称</th><th class="Hid">单位名称</th><th>操作</th></tr>
        <%= itemsBuilder %>
    </table>
</form>
<% if (canSave) { %>
<form id="frmProject" method="post" action="QuaderioProjectItems.aspx?CompanyMemberID=<%= HttpUtility.UrlEncode(CompanyMemberID) %>&amp;method=save">
    <label>所在城市 <input name="ProjectCity" /></label> <label>区县 <input name="ProjectCounty" /></label>
    <label>项目名称 <input name="ProjectName" /></label> <label>楼盘名称 <input name="BuildName" /></label>
    <label>物业类型 <select name="PropertyType"><option value="1">多层住宅</option><option value="2">高层住宅</option><option value="3">独立式住宅</option><option value="4">办公物业</option><option value="5">工业物业</option><option value="6">学校物业</option><option value="7">医院物业</option><option value="8">商业物业</option><option value="9">场馆物业</option><option value="10">其它物业</option></select></label>
    <label>物管面积 <input name="ProjectArea" /></label> <label>收费标准 <input name="CostStandard" /></label>
    <label>提前介入 <input name="IsEarly" /></label> <label>户数 <input name="HouseholdNum" /></label> <label>电梯数 <input name="ElevatorNum" /></label> <label>业委会 <input name="HasOwner" /></label>
    <button type="submit">保存项目</button>
</form>
<form id="frmBankFile" method="get" action="QuaderioProjectItems.aspx">
    <input type="hidden" name="CompanyMemberID" value="<%= HttpUtility.HtmlAttributeEncode(CompanyMemberID) %>" />
    <input type="hidden" name="method" value="save1" />
    <label>企业相关证明文件 <input name="BankFile" /></label>
    <button type="submit">保存证明文件</button>
</form>
<p><a id="sumLink" href="QuaderioProjectItems.aspx?CompanyMemberID=<%= HttpUtility.UrlEncode(CompanyMemberID) %>&amp;method=save2">提交（按物业类型统计）</a></p>
<% } %>
<div id="result"></div>
<script type="text/javascript">
    // 行内“修改”按 getinfo 取回该项目填入表单（保存时带 &ID=），“删除”以 pid 提交 del
    var page = 'QuaderioProjectItems.aspx?CompanyMemberID=<%= HttpUtility.UrlEncode(CompanyMemberID) %>';
    document.querySelectorAll('#projects a.save').forEach(function (a) {
        a.onclick = function () {
            var pid = a.getAttribute('pid');
            fetch(page + '&method=getinfo&pid=' + pid, { credentials: 'same-origin' }).then(function (r) { return r.text(); }).then(function (t) {
                var p = eval('(' + t + ')'), f = document.getElementById('frmProject');
                for (var i = 0; i < f.elements.length; i++) if (f.elements[i].name && p[f.elements[i].name] != null) f.elements[i].value = p[f.elements[i].name];
                f.action = page + '&method=save&ID=' + pid;
            });
        };
    });
    document.querySelectorAll('#projects a.del').forEach(function (a) {
        a.onclick = function () {
            fetch(page + '&method=del', { method: 'POST', body: new URLSearchParams({ pid: a.getAttribute('pid') }), credentials: 'same-origin' })
                .then(function (r) { return r.json(); }).then(function (r) { alert(r.Code == 100 ? '删除成功' : r.Summary || '删除失败'); location.reload(); });
        };
    });
    // 保存项目答 ReturnCode（Code 100 成功），保存证明文件（save1）不答内容，提交（save2）答项目数：都以提示显示
    var frmProject = document.getElementById('frmProject');
    if (frmProject) {
        frmProject.onsubmit = function () {
            fetch(frmProject.action, { method: 'POST', body: new URLSearchParams(new FormData(frmProject)), credentials: 'same-origin' })
                .then(function (r) { return r.json(); }).then(function (r) { alert(r.Code == 100 ? '保存成功' : r.Summary || '保存失败'); if (r.Code == 100) location.reload(); });
            return false;
        };
        document.getElementById('frmBankFile').onsubmit = function () {
            fetch(this.action + '?' + new URLSearchParams(new FormData(this)), { credentials: 'same-origin' }).then(function () { alert('证明文件已保存'); });
            return false;
        };
        document.getElementById('sumLink').onclick = function () {
            fetch(this.href, { credentials: 'same-origin' }).then(function (r) { return r.text(); }).then(function (t) { alert('已提交，在管项目 ' + t + ' 个'); });
            return false;
        };
    }
</script>
</body>
</html>
