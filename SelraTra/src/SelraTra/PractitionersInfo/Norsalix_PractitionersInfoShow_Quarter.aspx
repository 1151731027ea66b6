<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.PractitionersInfo.Norsalix_PractitionersInfoShow_Quarter" %>
<!DOCTYPE html>
<html>
<head><title>从业人员季度统计</title></head>
<body>
    <h1 id="ResourceTitle" runat="server"></h1>
    <form id="form1" runat="server">
    <input type="hidden" id="hidResourceId" runat="server" />
    <input type="hidden" id="hidID" runat="server" />
    <input type="hidden" id="hidUserID" runat="server" />
    </form>
    <form method="post" action="Norsalix_PractitionersInfoShow_Quarter.aspx?method=save&amp;id=<%= HttpUtility.UrlEncode(hidID.Value) %>&amp;userID=<%= HttpUtility.UrlEncode(hidUserID.Value) %>">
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
</body>
</html>
