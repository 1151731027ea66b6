<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.PractitionersInfo.Norsalix_PractitionersInfoAdd_Year" %>
<%@ Register TagPrefix="uc" TagName="HfLeftMenu" Src="~/SelraTra/UserControl/HfLeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="NorsalixLeftMenu" Src="~/SelraTra/UserControl/NorsalixLeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>从业人员年度统计</title></head>
<body>
    <uc:NorsalixLeftMenu ID="NorsalixLeftMenu1" runat="server" /><uc:HfLeftMenu ID="HfLeftMenu1" runat="server" />
    <h1>从业人员年度统计</h1>
    <input type="hidden" id="hidResourceId" runat="server" />
    <input type="hidden" id="hidID" runat="server" />
    <form method="post" action="Norsalix_PractitionersInfoAdd_Year.aspx?method=save&amp;saveType=1">
        <input type="hidden" name="resourceID" value="<%= HttpUtility.HtmlAttributeEncode(hidResourceId.Value) %>" />
        <input type="hidden" name="id" value="<%= HttpUtility.HtmlAttributeEncode(hidID.Value) %>" />
        <p>填报人 <input type="text" name="InfoContactName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("InfoContactName")) %>" /></p>
        <p>职务 <input type="text" name="JobTitle" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("JobTitle")) %>" /></p>
        <p>联系电话 <input type="text" name="ContactNumber" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactNumber")) %>" /></p>
        <table id="detail"><tr><th></th><th>本期</th><th>上期</th></tr>
            <tr><td>从业人员总数</td><td><input type="text" name="EmployeeTotal_0" value="<%= GetValue("EmployeeTotal_0", 2) %>" /></td><td><input type="text" name="EmployeeTotal_1" value="<%= GetValue("EmployeeTotal_1", 2) %>" /></td></tr>
            <tr><td>管理人员</td><td><input type="text" name="ManagerNum_0" value="<%= GetValue("ManagerNum_0", 2) %>" /></td><td><input type="text" name="ManagerNum_1" value="<%= GetValue("ManagerNum_1", 2) %>" /></td></tr>
            <tr><td>专业技术人员</td><td><input type="text" name="TechnicianNum_0" value="<%= GetValue("TechnicianNum_0", 2) %>" /></td><td><input type="text" name="TechnicianNum_1" value="<%= GetValue("TechnicianNum_1", 2) %>" /></td></tr>
            <tr><td>操作人员</td><td><input type="text" name="OperatorNum_0" value="<%= GetValue("OperatorNum_0", 2) %>" /></td><td><input type="text" name="OperatorNum_1" value="<%= GetValue("OperatorNum_1", 2) %>" /></td></tr>
            <tr><td>秩序维护人员</td><td><input type="text" name="SecurityNum_0" value="<%= GetValue("SecurityNum_0", 2) %>" /></td><td><input type="text" name="SecurityNum_1" value="<%= GetValue("SecurityNum_1", 2) %>" /></td></tr>
            <tr><td>保洁人员</td><td><input type="text" name="CleanerNum_0" value="<%= GetValue("CleanerNum_0", 2) %>" /></td><td><input type="text" name="CleanerNum_1" value="<%= GetValue("CleanerNum_1", 2) %>" /></td></tr>
            <tr><td>新入职</td><td><input type="text" name="NewEmployeeNum_0" value="<%= GetValue("NewEmployeeNum_0", 2) %>" /></td><td><input type="text" name="NewEmployeeNum_1" value="<%= GetValue("NewEmployeeNum_1", 2) %>" /></td></tr>
            <tr><td>离职</td><td><input type="text" name="LeaveEmployeeNum_0" value="<%= GetValue("LeaveEmployeeNum_0", 2) %>" /></td><td><input type="text" name="LeaveEmployeeNum_1" value="<%= GetValue("LeaveEmployeeNum_1", 2) %>" /></td></tr>
            <tr><td>平均工资</td><td><input type="text" name="AverageWage_0" value="<%= GetValue("AverageWage_0", 2) %>" /></td><td><input type="text" name="AverageWage_1" value="<%= GetValue("AverageWage_1", 2) %>" /></td></tr>
        </table>
        <p><input type="submit" value="提交" /></p>
    </form>
    <script type="text/javascript">
        // 提交的回答以消息显示
        document.querySelector('form[action*="method=save"]').onsubmit = function () {
            fetch(this.action, { method: 'POST', body: new URLSearchParams(new FormData(this)), credentials: 'same-origin' }).then(function (r) { return r.json(); })
                .then(function (r) { alert(r.code == 100 ? '提交成功' : r.code == 444 || r.code == 445 ? '请先登录' : '提交失败'); if (r.code == 100) location.reload(); });
            return false;
        };
    </script>
</body>
</html>
