<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.PractitionersInfo.Norsalix_PractitionersInfoAdd_Quarter" %>
<%@ Register TagPrefix="uc" TagName="HfLeftMenu" Src="~/SelraTra/UserControl/HfLeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="NorsalixLeftMenu" Src="~/SelraTra/UserControl/NorsalixLeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>从业人员季度统计</title></head>
<body>
    <uc:NorsalixLeftMenu ID="NorsalixLeftMenu1" runat="server" /><uc:HfLeftMenu ID="HfLeftMenu1" runat="server" />
    <h1>从业人员季度统计</h1>
    <input type="hidden" id="hidResourceId" runat="server" />
    <input type="hidden" id="hidID" runat="server" />
    <form method="post" action="Norsalix_PractitionersInfoAdd_Quarter.aspx?method=save&amp;saveType=1">
        <input type="hidden" name="resourceID" value="<%= HttpUtility.HtmlAttributeEncode(hidResourceId.Value) %>" />
        <input type="hidden" name="id" value="<%= HttpUtility.HtmlAttributeEncode(hidID.Value) %>" />
        <p>填报人 <input type="text" name="InfoContactName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("InfoContactName")) %>" /></p>
        <p>职务 <input type="text" name="JobTitle" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("JobTitle")) %>" /></p>
        <p>联系电话 <input type="text" name="ContactNumber" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactNumber")) %>" /></p>
        <table id="detail"><tr><th></th><th>本期</th><th>上期</th></tr>
            <tr><td>从业人员总数</td><td><input type="text" name="EmployeeTotal_2" value="<%= GetValue("EmployeeTotal_2", 2) %>" /></td><td><input type="text" name="EmployeeTotal_3" value="<%= GetValue("EmployeeTotal_3", 2) %>" /></td></tr>
            <tr><td>管理人员</td><td><input type="text" name="ManagerNum_2" value="<%= GetValue("ManagerNum_2", 2) %>" /></td><td><input type="text" name="ManagerNum_3" value="<%= GetValue("ManagerNum_3", 2) %>" /></td></tr>
            <tr><td>专业技术人员</td><td><input type="text" name="TechnicianNum_2" value="<%= GetValue("TechnicianNum_2", 2) %>" /></td><td><input type="text" name="TechnicianNum_3" value="<%= GetValue("TechnicianNum_3", 2) %>" /></td></tr>
            <tr><td>操作人员</td><td><input type="text" name="OperatorNum_2" value="<%= GetValue("OperatorNum_2", 2) %>" /></td><td><input type="text" name="OperatorNum_3" value="<%= GetValue("OperatorNum_3", 2) %>" /></td></tr>
            <tr><td>秩序维护人员</td><td><input type="text" name="SecurityNum_2" value="<%= GetValue("SecurityNum_2", 2) %>" /></td><td><input type="text" name="SecurityNum_3" value="<%= GetValue("SecurityNum_3", 2) %>" /></td></tr>
            <tr><td>保洁人员</td><td><input type="text" name="CleanerNum_2" value="<%= GetValue("CleanerNum_2", 2) %>" /></td><td><input type="text" name="CleanerNum_3" value="<%= GetValue("CleanerNum_3", 2) %>" /></td></tr>
            <tr><td>新入职</td><td><input type="text" name="NewEmployeeNum_2" value="<%= GetValue("NewEmployeeNum_2", 2) %>" /></td><td><input type="text" name="NewEmployeeNum_3" value="<%= GetValue("NewEmployeeNum_3", 2) %>" /></td></tr>
            <tr><td>离职</td><td><input type="text" name="LeaveEmployeeNum_2" value="<%= GetValue("LeaveEmployeeNum_2", 2) %>" /></td><td><input type="text" name="LeaveEmployeeNum_3" value="<%= GetValue("LeaveEmployeeNum_3", 2) %>" /></td></tr>
            <tr><td>平均工资</td><td><input type="text" name="AverageWage_2" value="<%= GetValue("AverageWage_2", 2) %>" /></td><td><input type="text" name="AverageWage_3" value="<%= GetValue("AverageWage_3", 2) %>" /></td></tr>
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
