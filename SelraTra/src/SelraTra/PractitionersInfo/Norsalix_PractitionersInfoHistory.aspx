<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.PractitionersInfo.Norsalix_PractitionersInfoHistory" %>
<!DOCTYPE html>
<html>
<head><title>从业人员统计填报历史</title></head>
<body>
    <h1 id="ResourceTitle" runat="server">从业人员统计填报历史</h1>
    <form id="form1" runat="server">
    <input type="hidden" id="hidResourceId" runat="server" />
    <input type="hidden" id="hidID" runat="server" />
    <input type="hidden" id="hidUserID" runat="server" />
    </form>
    <p>填报人 <%= HttpUtility.HtmlEncode(GetValue("InfoContactName")) %> 职务 <%= HttpUtility.HtmlEncode(GetValue("JobTitle")) %> 联系电话 <%= HttpUtility.HtmlEncode(GetValue("ContactNumber")) %></p>
    <table id="history"><thead><tr><th>统计</th><th>填报时间</th><th>从业人员总数</th><th>管理人员</th><th>专业技术人员</th><th>操作人员</th><th>秩序维护人员</th><th>保洁人员</th><th>新入职</th><th>离职</th><th>平均工资</th></tr></thead><tbody></tbody></table>
    <script>
        fetch('Norsalix_PractitionersInfoHistory.aspx?method=GetList', { credentials: 'same-origin' }).then(function (r) { return r.json(); }).then(function (rows) {
            var cols = ['Title', 'CreateDate', 'EmployeeTotal', 'ManagerNum', 'TechnicianNum', 'OperatorNum', 'SecurityNum', 'CleanerNum', 'NewEmployeeNum', 'LeaveEmployeeNum', 'AverageWage'];
            var body = document.querySelector('#history tbody');
            (rows || []).forEach(function (row) {
                var tr = body.insertRow();
                cols.forEach(function (c) { tr.insertCell().textContent = row[c] == null ? '' : row[c]; });
            });
        });
    </script>
</body>
</html>
