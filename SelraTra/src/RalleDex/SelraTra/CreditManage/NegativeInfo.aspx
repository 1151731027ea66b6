<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.CreditManage.NegativeInfo" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>不良行为</title>
    <script type="text/javascript" src="../StarRating/SRHonor.js"></script><script type="text/javascript" src="CreditItems.js"></script></head>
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
        <div><%= BTN5 %></div>
        <table id="LessonTable5"><asp:PlaceHolder ID="jsPc5" runat="server" /></table>
        <div><%= BTN6 %></div>
        <table id="LessonTable6"><asp:PlaceHolder ID="jsPc6" runat="server" /></table>
        <div><%= BTN7 %></div>
        <table id="LessonTable7"><asp:PlaceHolder ID="jsPc7" runat="server" /></table>
        <div><%= BTN8 %></div>
        <table id="LessonTable8"><asp:PlaceHolder ID="jsPc8" runat="server" /></table>
        <input type="button" id="btnSave1" runat="server" value="保存" onclick="save()" />
        <input type="button" id="Button1" runat="server" value="返回" onclick="history.back()" />
    </form>
    <script type="text/javascript">
        var page = RalleDex.SelraTra.CreditManage.ExcellentInfo, next = 1000;
        // 新增行（替换 SRHonor.js 中荣誉表格的 addRow11；isdel、deleteRow、WdatePicker 用它的）：表 n 的字段 id 为 typen_序号_列名，
        // Type 为 00（不良），DetailType 为 0n；附件组号由 uploadFile 取新的
        function addRow11(t, n) {
            var i = next++, p = "type" + n + "_" + i + "_", file = unescape(page.uploadFile().value);
            t.insertRow(-1).innerHTML = "<td><input type='checkbox' name='check_type" + n + "' /><input type='hidden' id='" + p + "Type' value='00' /><input type='hidden' id='" + p + "DetailType' value='0" + n + "' /></td>"
                + "<td><input type='date' id='" + p + "AppearDate' /></td><td><textarea id='" + p + "CertificateNo'></textarea></td><td><textarea id='" + p + "Froms'></textarea></td>"
                + "<td><textarea id='" + p + "Remark'></textarea></td><td><input type='hidden' id='" + p + "FileID' value='" + file + "' /><span id='BtnUpLoad" + n + "_" + i + "'></span><div id='fsUploadProgress" + n + "_" + i + "'></div></td>"
                + "<td><input id='" + p + "NegativeScore' /></td>";
            new ns_swfupload({ ID: "BtnUpLoad" + n + "_" + i, UploadProgress: "fsUploadProgress" + n + "_" + i, FileID: file });
        }
        // 各行字段 typen_序号_列名=值（escape）以 | 相连，交 SaveInfo（type 10 为不良信息）；显示回答
        function save() {
            var f = [];
            [].forEach.call(document.querySelectorAll("[id^=type]"), function (e) {
                if (/^type\d+_\d+_[A-Za-z]+$/.test(e.id) && e.type != "radio") f.push(e.id + "=" + escape(e.value));
            });
            var r = JSON.parse(unescape(page.SaveInfo(f.join("|"), "<%= developId %>", "10", "<%= Type %>", "<%= UserID %>", "<%= jumpType %>").value));
            alert(r.Code == 100 ? "保存成功" : r.Summary || r.Message);
        }
    </script>
</body>
</html>
