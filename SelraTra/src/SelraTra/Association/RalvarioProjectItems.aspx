<%@ Page Language="C#" MasterPageFile="~/SelraTra/NorsalixMasterPage.Master" AutoEventWireup="true" Inherits="SelraTra.Association.RalvarioProjectItems" Title="荣誉及在管项目" %>
<asp:Content ContentPlaceHolderID="Page_Content" runat="server">
    <table id="honors">
        <tr><th>荣誉名称</th><th>级别</th><th>颁发部门</th><th>获得时间</th><th>操作</th></tr>
        <asp:Literal ID="litHonor" runat="server" />
    </table>
    <div id="honorBox">
        <input type="hidden" name="ID" />
        <input name="RespectName" placeholder="荣誉名称" /><input name="Degree" placeholder="级别" /><input name="DepartName" placeholder="颁发部门" /><input name="OnTime" placeholder="获得时间" />
        <button type="button" onclick="Activity.SaveHonor()">保存荣誉</button>
    </div>
    <table id="projects">
        <tr><th>项目名称</th><th>项目类型</th><th>所在区域</th><th>面积</th><th>项目经理</th><th>电话</th><th>所获荣誉</th><th class="hide">地址</th><th>操作</th></tr>
        <asp:Literal ID="litProject" runat="server" />
    </table>
    <div id="projectBox">
        <input type="hidden" name="ID" />
        <input name="ProjectName" placeholder="项目名称" /><input name="ProjectType" placeholder="项目类型" /><input name="Region" placeholder="所在区域" /><input name="Area" placeholder="面积" />
        <input name="Manager" placeholder="项目经理" /><input name="Telphone" placeholder="电话" /><input name="Respect" placeholder="所获荣誉" /><input name="Address" placeholder="地址" />
        <button type="button" onclick="Activity.SaveProject()">保存项目</button>
    </div>
    <div id="result"></div>
</asp:Content>
<asp:Content ContentPlaceHolderID="Page_Script" runat="server">
<script type="text/javascript">
    // 荣誉、项目各自一组输入框，按 ?method= 提交本组的字段；列表行的编辑把该行各列填回本组
    var Activity = {
        post: function (method, body) {
            fetch((location.search ? location.search + '&' : '?') + 'method=' + method, { method: 'POST', body: body, credentials: 'same-origin' })
                .then(function (r) { return r.json(); })
                .then(function (r) { if (r.Code == 100) location.reload(); else document.getElementById('result').innerText = r.Message || '操作失败'; });
        },
        save: function (method, boxId) {
            var body = new URLSearchParams();
            document.querySelectorAll('#' + boxId + ' [name]').forEach(function (e) { body.append(e.name, e.value); });
            this.post(method, body);
        },
        edit: function (tableId, boxId, id) {
            var cells = document.querySelector('#' + tableId + ' tr[pid="' + id + '"]').cells, inputs = document.querySelectorAll('#' + boxId + ' [name]');
            inputs[0].value = id;
            for (var i = 1; i < inputs.length; i++) inputs[i].value = cells[i - 1].innerText;
        },
        SaveHonor: function () { this.save('SaveHonor', 'honorBox'); },
        SaveProject: function () { this.save('SaveProject', 'projectBox'); },
        EditHonor: function (id) { this.edit('honors', 'honorBox', id); },
        EditProject: function (id) { this.edit('projects', 'projectBox', id); },
        DelHonor: function (id) { this.post('DelHonor', new URLSearchParams({ ID: id })); },
        DelProject: function (id) { this.post('DelProject', new URLSearchParams({ ID: id })); }
    };
</script>
</asp:Content>
