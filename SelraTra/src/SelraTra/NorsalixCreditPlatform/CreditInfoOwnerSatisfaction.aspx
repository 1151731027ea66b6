<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.NorsalixCreditPlatform.CreditInfoOwnerSatisfaction" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>良好信用信息</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidCompanyName" runat="server" />
        <input type="hidden" id="hidMemberType" runat="server" />
        <input type="hidden" name="resourceid" value="<%= resourceid %>" />
        <div>良好信用信息　企业：<%= GetValue("CompanyName") %>　状态：<%= GetValue("ReportingStatus") %></div>
        <div>业主满意度（%）<input name="OwnerSatisfactionRate" value="<%= GetValue("OwnerSatisfactionRate") %>" /></div>
        <div>公示材料 <input type="hidden" id="hidPublicityFile" runat="server" /><input type="hidden" name="PublicityFile" value="<%= GetValue("PublicityFile") %>" />
            <%= GetEditPublicityFileList %><asp:FileUpload ID="PublicityFile" runat="server" AllowMultiple="true" multiple="multiple" /></div>
        <table id="LessonTable">
            <tr><th></th><th>成果名称</th><th>类别</th><th>级别</th><th>成果内容</th><th>取得日期</th><th>附件</th></tr>
            <asp:PlaceHolder ID="WorkPH" runat="server" />
            <% if (type != "view") { %>
            <tr class="blank"><td><input type="checkbox" name="check_type1" /></td><td><textarea name="n0_WorkName"></textarea></td>
                <td><select name="n0_WorkType"><option value="1">标准编制</option><option value="2">课题研究</option><option value="3">发表文章和科技创新</option></select></td>
                <td><select name="n0_WorkLevel"><option value="1">国家级-企业主编</option><option value="2">行业级-企业主编</option><option value="3">地方级-企业主编</option><option value="4">国家级-个人主编</option>
                    <option value="5">行业级-个人主编</option><option value="6">地方级-个人主编</option><option value="7">国家级</option><option value="8">行业级</option><option value="9">地方级</option>
                    <option value="10">发表文章</option><option value="11">科技创新</option></select></td>
                <td><textarea name="n0_WorkAchievement"></textarea></td><td><input type="text" name="n0_WorkObtainDate" /></td><td><input type="hidden" name="n0_WorkFile" /><input type="file" multiple="multiple" name="n0_WorkFile" /></td></tr>
            <% } %>
        </table>
        <table id="LessonTable1">
            <tr><th></th><th>奖励名称</th><th>授予单位</th><th>奖励类别</th><th>级别</th><th>获奖日期</th><th>附件</th></tr>
            <asp:PlaceHolder ID="AwardPH" runat="server" />
            <% if (type != "view") { %>
            <tr class="blank"><td><input type="checkbox" name="check_type2" /></td><td><textarea name="n0_AwardName"></textarea></td><td><textarea name="n0_AwardParty"></textarea></td>
                <td><textarea name="n0_AwardType"></textarea></td><td><select name="n0_AwardLevel"><option value="1">国家级</option><option value="2">省级</option><option value="3">市级</option></select></td>
                <td><input type="text" name="n0_AwardDate" /></td><td><input type="hidden" name="n0_AwardFile" /><input type="file" multiple="multiple" name="n0_AwardFile" /></td></tr>
            <% } %>
        </table>
        <% if (type != "view") { %><%= BTN %><%= BTN1 %><%= BTN2 %><select name="status"><option value="4">暂存</option><option value="1">上报</option></select><input type="button" id="btnNext" runat="server" value="保存" onclick="save(this.form)" /><% } %>
    </form>
    <script>
        // 新增：复制表的空行（序号前缀 n0_ 换成新序号）；删除：去掉勾选的行
        function addRow11(t) {
            var r = t.querySelector("tr.blank").cloneNode(true);
            r.className = "";
            r.innerHTML = r.innerHTML.replace(/n0_/g, "n" + t.rows.length + "_");
            [].forEach.call(r.querySelectorAll("input[type=text],input[type=hidden],textarea"), function (e) { e.value = ""; });
            t.tBodies[0].appendChild(r);
        }
        var addRow12 = addRow11;
        function isdel() { return confirm("删除勾选的行？"); }
        function deleteRow(name, t) {
            [].forEach.call(t.querySelectorAll("input[name=" + name + "]:checked"), function (c) { var r = c.closest("tr"); r.parentNode.removeChild(r); });
        }
        // 改了成果类别：级别换成该类别的各级
        var workLevels = { 1: [[1, "国家级-企业主编"], [2, "行业级-企业主编"], [3, "地方级-企业主编"], [4, "国家级-个人主编"], [5, "行业级-个人主编"], [6, "地方级-个人主编"]],
            2: [[7, "国家级"], [8, "行业级"], [9, "地方级"]], 3: [[10, "发表文章"], [11, "科技创新"]] };
        function ChangeWorkLevel(j, t) {
            document.getElementById(j + "DivWorkLevel").innerHTML = workLevels[t].map(function (l) {
                return "<input id='" + j + "_WorkLevel" + l[0] + "' name='" + j + "_WorkLevel' value='" + l[0] + "' type='radio' class='chk' /><label for='" + j + "_WorkLevel" + l[0] + "'>" + l[1] + "</label><br />";
            }).join("");
        }
        // 选了文件而附件组号为空时先取一个组号；行的附件（序号_WorkFile）以其组号为名发出（组号_WorkFile），组号随行的隐藏字段存入该行；
        // 表单发往 ?method=save，显示回答（成功为“保存成功”，否则回答的消息）
        function save(f) {
            var rowFiles = [];
            [].forEach.call(f.querySelectorAll("input[type=file]"), function (e) {
                var g = f.querySelector("input[type=hidden][name='" + e.name + "']");
                if (e.files.length && g && !g.value) g.value = unescape(SelraTra.NorsalixCreditPlatform.CreditInfoOwnerSatisfaction.uploadFile().value);
                if (e.files.length && g && e.name != "PublicityFile") { rowFiles.push([e, e.name]); e.name = g.value + e.name.substring(e.name.indexOf("_")); }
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
