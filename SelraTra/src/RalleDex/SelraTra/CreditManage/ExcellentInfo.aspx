<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.CreditManage.ExcellentInfo" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>优良信息</title><script type="text/javascript" src="CreditItems.js"></script></head>
<body>
    <form id="myForm" runat="server">
        <input type="hidden" id="developId" value="<%= developId %>" />
        <input type="hidden" id="UserID" value="<%= UserID %>" />
        <input type="hidden" id="status" value="<%= status %>" />
        <div><%= BTN %></div>
        <table id="LessonTable"><asp:PlaceHolder ID="jsPc" runat="server" /></table>
        <div><%= BTN1 %></div>
        <table id="LessonTable1"><asp:PlaceHolder ID="jsPc1" runat="server" /></table>
        <div><%= BTN2 %></div>
        <table id="LessonTable2"><asp:PlaceHolder ID="jsPc2" runat="server" /></table>
        <div><%= BTN3 %></div>
        <table id="LessonTable3"><asp:PlaceHolder ID="jsPc3" runat="server" /></table>
        <div><%= BTN4 %></div>
        <table id="LessonTable4"><asp:PlaceHolder ID="jsPc4" runat="server" /></table>
        <% if (BTN != "") { %><input type="button" value="保存" onclick="save()" /><% } %>
    </form>
    <script>
        var page = RalleDex.SelraTra.CreditManage.ExcellentInfo, next = 1000;
        // 新增行（表 n 的字段 id 为 typen_序号_列名）；类别、分值类型的选项是页面写出的 tmpArray*（名称-代码）
        function options(list) {
            return "<option value='0'>---请选择---</option>" + list.map(function (s) { var i = s.lastIndexOf("-"); return "<option value='" + s.substring(i + 1) + "'>" + s.substring(0, i) + "</option>"; }).join("");
        }
        function addRow(t, n, list) {
            var p = "type" + n + "_" + next++ + "_";
            t.insertRow(-1).innerHTML = "<td><input type='hidden' id='" + p + "Type' value='01' /><input type='hidden' id='" + p + "DetailType' value='0" + n + "' /><input type='checkbox' name='check_type" + n + "' /></td>"
                + (n == 1 || n == 4 ? "<td><select id='" + p + "IntegralType' onchange='ChangeType(this," + n + ")'>" + options(list) + "</select></td><td><span type='IntegralID'></span></td>"
                    : "<td><select id='" + p + "IntegralID' onchange='ChangeArea(this," + n + ")'>" + options(list) + "</select></td>")
                + "<td><textarea id='" + p + "Remark'></textarea></td><td><input id='" + p + "NegativeScore' readonly='readonly' /></td>";
        }
        function addRow1(t) { addRow(t, 1, tmpArray); }
        function addRow2(t) { addRow(t, 2, tmpArray2); }
        function addRow3(t) { addRow(t, 3, tmpArray3); }
        function addRow4(t) { addRow(t, 4, tmpArray4); }
        function addRow5(t) { addRow(t, 5, tmpArray6); }
        function isdel() { return confirm("删除勾选的行？"); }
        function deleteRow(name, t) {
            [].forEach.call(t.querySelectorAll("input[name=" + name + "]:checked"), function (c) { var r = c.closest("tr"); r.parentNode.removeChild(r); });
        }
        // 选了类别：换上该类别的分值类型（GetIntegralID）；选了分值类型：填上其分值（GetScore）
        function ChangeType(s, n) {
            s.closest("tr").querySelector("span[type=IntegralID]").innerHTML = unescape(page.GetIntegralID(s.value, s.id.split("_")[1], String(n)).value);
        }
        function ChangeArea(s, n) {
            document.getElementById(s.id.replace("_IntegralID", "_NegativeScore")).value = unescape(page.GetScore(s.value).value);
        }
        // 各行字段 typen_序号_列名=值（escape）以 | 相连，交 SaveInfo；显示回答（成功为“保存成功”）
        function save() {
            var f = [];
            [].forEach.call(document.querySelectorAll("[id^=type]"), function (e) {
                if (/^type\d+_\d+_[A-Za-z]+$/.test(e.id) && e.type != "radio") f.push(e.id + "=" + escape(e.value));
            });
            var r = JSON.parse(unescape(page.SaveInfo(f.join("|"), "<%= developId %>", "1", "<%= Type %>", "<%= UserID %>", "<%= jumpType %>").value));
            alert(r.Code == 100 ? "保存成功" : r.Summary || r.Message);
        }
    </script>
</body>
</html>
