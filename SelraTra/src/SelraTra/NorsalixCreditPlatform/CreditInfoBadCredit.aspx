<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.NorsalixCreditPlatform.CreditInfoBadCredit" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>不良信用信息</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidCompanyName" runat="server" />
        <input type="hidden" id="hidMemberType" runat="server" />
        <input type="hidden" name="resourceid" value="<%= resourceid %>" />
        <div>不良信用信息　企业：<%= GetValue("CompanyName") %>　状态：<%= GetValue("ReportingStatus") %></div>
        <table id="LessonTable">
            <tr><th></th><th>名称</th><th>不良行为</th><th>行为类别</th><th>处理机关</th><th>处理日期</th><th>有效期至</th><th>扣分</th><th>附件</th></tr>
            <asp:PlaceHolder ID="BadPH" runat="server" />
            <% if (type != "view") { %>
            <tr class="blank"><td><input type="checkbox" name="check_type1" /></td><td><textarea name="n0_BadName"></textarea></td><td><textarea name="n0_BadBehavior"></textarea></td>
                <td><textarea name="n0_BadBehaviorType"></textarea></td><td><textarea name="n0_BadHandlingAuthority"></textarea></td><td><input type="text" name="n0_BadProcessingDate" /></td>
                <td><input type="text" name="n0_BadProcessingValidityPeriod" /></td><td><input type="text" name="n0_BadDeduction" /></td><td><input type="hidden" name="n0_BadFile" /><input type="file" multiple="multiple" name="n0_BadFile" /></td></tr>
            <% } %>
        </table>
        <% if (type != "view") { %><%= BTN %><select name="status"><option value="4">暂存</option><option value="1">上报</option></select><input type="button" id="btnNext" runat="server" value="保存" onclick="save(this.form)" /><% } %>
    </form>
    <script>
        // 新增：复制空行（序号前缀 n0_ 换成新序号）；删除：去掉勾选的行
        function addRow11(t) {
            var r = t.querySelector("tr.blank").cloneNode(true);
            r.className = "";
            r.innerHTML = r.innerHTML.replace(/n0_/g, "n" + t.rows.length + "_");
            [].forEach.call(r.querySelectorAll("input[type=text],input[type=hidden],textarea"), function (e) { e.value = ""; });
            t.tBodies[0].appendChild(r);
        }
        function isdel() { return confirm("删除勾选的行？"); }
        function deleteRow(name, t) {
            [].forEach.call(t.querySelectorAll("input[name=" + name + "]:checked"), function (c) { var r = c.closest("tr"); r.parentNode.removeChild(r); });
        }
        // 选了文件而行的附件组号为空时先取一个组号；行的附件（序号_BadFile）以其组号为名发出（组号_BadFile），组号随行的隐藏字段存入该行；
        // 表单发往 ?method=save，显示回答（成功为“保存成功”，否则回答的消息）
        function save(f) {
            var rowFiles = [];
            [].forEach.call(f.querySelectorAll("input[type=file]"), function (e) {
                var g = f.querySelector("input[type=hidden][name='" + e.name + "']");
                if (e.files.length && g && !g.value) g.value = unescape(SelraTra.NorsalixCreditPlatform.CreditInfoBadCredit.uploadFile().value);
                if (e.files.length && g) { rowFiles.push([e, e.name]); e.name = g.value + e.name.substring(e.name.indexOf("_")); }
            });
            var d = new FormData(f);
            rowFiles.forEach(function (r) { r[0].name = r[1]; });
            var x = new XMLHttpRequest();
            x.open("POST", "?method=save&id=<%= Server.UrlEncode(id) %>");
            x.onload = function () { var r = JSON.parse(x.responseText), c = r.result || r.I || r.status || r.code; alert(c == 200 ? "保存成功" : r.message || r.M || r.msg); };
            x.send(d);
        }
    </script>
</body>
</html>
