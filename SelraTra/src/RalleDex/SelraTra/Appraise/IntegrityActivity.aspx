<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Appraise.IntegrityActivity" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>诚信承诺申报</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <h1><%= strTitle %></h1>
    <input type="hidden" id="activityId" runat="server" />
    <form method="post" action="IntegrityActivity.aspx?method=save">
        <input type="hidden" id="txtid" runat="server" visible="false" />
        <input type="hidden" id="txtresourceId" runat="server" visible="false" />
        <input type="hidden" name="id" value="<%= HttpUtility.HtmlAttributeEncode(txtid.Value) %>" />
        <input type="hidden" name="ResourceID" value="<%= HttpUtility.HtmlAttributeEncode(txtresourceId.Value) %>" />
        <p>项目名称 <input type="text" name="ProjectName" /></p>
        <p>所在区域 <input type="text" name="region" /></p>
        <p>申报等级 <input type="text" name="applydegree" /></p>
        <p>申报说明 <textarea name="Content"></textarea></p>
        <p><label><input type="checkbox" name="isHistory" value="1" />留作下次申报参考</label> <input type="button" id="btnHistory" value="引用上次申报" /></p>
        <p><select name="Status"><option value="1">保存</option><option value="2">上报</option></select> <input type="submit" value="提交" /></p>
    </form>
    <h2>所获荣誉</h2>
    <table class="gridlist" id="honorList"><tr><th>荣誉名称</th><th>等级</th><th>颁发部门</th><th>时间</th><th>操作</th></tr><asp:Literal ID="litHonor" runat="server" /></table>
    <form method="post" action="IntegrityActivity.aspx?method=saveHonor">
        <input type="hidden" name="IntegrityID" value="<%= txtid.Value %>" />
        <input type="hidden" name="id" />
        荣誉名称 <input type="text" name="respectname" /> 等级 <input type="text" name="degree" /> 颁发部门 <input type="text" name="department" /> 时间 <input type="text" name="ontime" />
        <input type="submit" value="保存荣誉" />
    </form>
    <h2>在管项目</h2>
    <table class="gridlist" id="projectList"><tr><th>项目名称</th><th>类型</th><th>区域</th><th>面积</th><th>电话</th><th>项目经理</th><th>荣誉</th><th>操作</th></tr><asp:Literal ID="litProject" runat="server" /></table>
    <form method="post" action="IntegrityActivity.aspx?method=saveProject">
        <input type="hidden" name="IntegrityID" value="<%= txtid.Value %>" />
        <input type="hidden" name="id" />
        项目名称 <input type="text" name="ProjectName" /> 类型 <input type="text" name="ProjectType" /> 区域 <input type="text" name="Region" /> 面积 <input type="text" name="Area" />
        电话 <input type="text" name="Telphone" /> 项目经理 <input type="text" name="Manager" /> 荣誉 <input type="text" name="Respect" /> 地址 <input type="text" name="Address" />
        <input type="submit" value="保存项目" />
    </form>
    <script type="text/javascript">var data = <%= jsonActivity %>, old = <%= jsonOldActivity %>, isMember = '<%= IsMember %>';</script>
    <script type="text/javascript">
        var infoForm = document.forms[0];
        // 申报的列名与表单字段大小写不一（Region 与 region），两样都找；隐藏的 id、ResourceID 与状态不回填
        function fillForm(d) {
            for (var k in d || {}) {
                var e = infoForm.elements[k] || infoForm.elements[k.toLowerCase()];
                if (e && e.type != 'hidden' && e.name != 'Status') e.value = d[k];
            }
        }
        if (data.length > 0) fillForm(data[0]);
        // 新申报可引用留作参考的申报，没有留的就引用最近一次申报
        var btnHistory = document.getElementById('btnHistory');
        if (data.length > 0) btnHistory.style.display = 'none';
        btnHistory.onclick = function () {
            fetch('IntegrityActivity.aspx?method=saveHistory', { credentials: 'same-origin' }).then(function (r) { return r.json(); })
                .then(function (h) { var d = h[0] || old[0]; if (d) fillForm(d); else alert('没有可引用的申报'); });
        };
        // 保存、删除的回答以消息显示，成功后重开本页
        function sendAndReload(url, body, act) {
            fetch(url, { method: 'POST', body: body, credentials: 'same-origin' }).then(function (r) { return r.json(); })
                .then(function (r) { alert(r.Code == 100 ? act + '成功' : r.Message || act + '失败'); if (r.Code == 100) location.reload(); });
        }
        infoForm.onsubmit = function () { sendAndReload(this.action, new URLSearchParams(new FormData(this)), '保存'); return false; };
        // 所获荣誉、在管项目：行的编辑把各列填进表单，id 为行的 dataid
        [["honorList", "saveHonor", "delHonor", ["respectname", "degree", "department", "ontime"]],
         ["projectList", "saveProject", "delProject", ["ProjectName", "ProjectType", "Region", "Area", "Telphone", "Manager", "Respect", "Address"]]].forEach(function (p) {
            var form = document.querySelector('form[action$="method=' + p[1] + '"]');
            form.onsubmit = function () { sendAndReload(this.action, new URLSearchParams(new FormData(this)), '保存'); return false; };
            document.getElementById(p[0]).onclick = function (e) {
                var tr = e.target.closest("tr");
                if (e.target.className == "edit") {
                    form.elements["id"].value = tr.getAttribute("dataid");
                    p[3].forEach(function (n, i) { form.elements[n].value = tr.cells[i].textContent; });
                } else if (e.target.className == "delete" && confirm("确定删除这一行？")) {
                    sendAndReload("IntegrityActivity.aspx?method=" + p[2], new URLSearchParams({ id: tr.getAttribute("dataid") }), '删除');
                }
            };
        });
    </script>
</body>
</html>
