<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.NorsalixCreditPlatform.CreditInfoPersonnelInfo" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>企业人员信息</title></head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidCompanyName" runat="server" />
        <input type="hidden" id="hidMemberType" runat="server" />
        <input type="hidden" name="resourceid" value="<%= resourceid %>" />
        <div>企业人员信息　企业：<%= GetValue("CompanyName") %>　状态：<%= GetValue("ReportingStatus") %></div>
        <table>
            <tr><td>员工总数</td><td><input name="EmployeeNum" value="<%= GetValue("EmployeeNum") %>" /></td></tr>
            <tr><td>管理人员数</td><td><input name="ManagerNum" value="<%= GetValue("ManagerNum") %>" /></td></tr>
            <tr><td>项目经理数</td><td><input name="ProjectManagerNum" value="<%= GetValue("ProjectManagerNum") %>" /></td></tr>
            <tr><td>中级以上职称人数</td><td><input name="TitledStaffNum" value="<%= GetValue("TitledStaffNum") %>" /></td></tr>
        </table>
        <% if (type != "view") { %><select name="status"><option value="4">暂存</option><option value="1">上报</option></select>
        <input type="button" id="btnNext" runat="server" value="保存并下一步" onclick="save(this.form)" /><% } %>
    </form>
    <script>
        // 表单发往 ?method=save，显示回答（成功为“保存成功”，否则回答的消息）
        function save(f) {
            var x = new XMLHttpRequest();
            x.open("POST", "?method=save&id=<%= Server.UrlEncode(id) %>");
            x.onload = function () { var r = JSON.parse(x.responseText), c = r.result || r.I || r.status || r.code; alert(c == 200 ? "保存成功" : r.message || r.M || r.msg); };
            x.send(new FormData(f));
        }
    </script>
</body>
</html>
