<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.PractitionersInfo.Norsalix_PractitionersInfoShow_Year" %>
<!DOCTYPE html>
<html>
<head><title>从业人员年度统计</title></head>
<body>
    <h1 id="ResourceTitle" runat="server"></h1>
    <form id="form1" runat="server">
    <input type="hidden" id="hidResourceId" runat="server" />
    <input type="hidden" id="hidID" runat="server" />
    <input type="hidden" id="hidUserID" runat="server" />
    </form>
        <p>填报人 <span id="InfoContactName"><%= HttpUtility.HtmlEncode(GetValue("InfoContactName")) %></span></p>
        <p>职务 <span id="JobTitle"><%= HttpUtility.HtmlEncode(GetValue("JobTitle")) %></span></p>
        <p>联系电话 <span id="ContactNumber"><%= HttpUtility.HtmlEncode(GetValue("ContactNumber")) %></span></p>
        <table id="detail"><tr><th></th><th>本期</th><th>上期</th></tr>
            <tr><td>从业人员总数</td><td><%= GetValue("EmployeeTotal_0", 2) %></td><td><%= GetValue("EmployeeTotal_1", 2) %></td></tr>
            <tr><td>管理人员</td><td><%= GetValue("ManagerNum_0", 2) %></td><td><%= GetValue("ManagerNum_1", 2) %></td></tr>
            <tr><td>专业技术人员</td><td><%= GetValue("TechnicianNum_0", 2) %></td><td><%= GetValue("TechnicianNum_1", 2) %></td></tr>
            <tr><td>操作人员</td><td><%= GetValue("OperatorNum_0", 2) %></td><td><%= GetValue("OperatorNum_1", 2) %></td></tr>
            <tr><td>秩序维护人员</td><td><%= GetValue("SecurityNum_0", 2) %></td><td><%= GetValue("SecurityNum_1", 2) %></td></tr>
            <tr><td>保洁人员</td><td><%= GetValue("CleanerNum_0", 2) %></td><td><%= GetValue("CleanerNum_1", 2) %></td></tr>
            <tr><td>新入职</td><td><%= GetValue("NewEmployeeNum_0", 2) %></td><td><%= GetValue("NewEmployeeNum_1", 2) %></td></tr>
            <tr><td>离职</td><td><%= GetValue("LeaveEmployeeNum_0", 2) %></td><td><%= GetValue("LeaveEmployeeNum_1", 2) %></td></tr>
            <tr><td>平均工资</td><td><%= GetValue("AverageWage_0", 2) %></td><td><%= GetValue("AverageWage_1", 2) %></td></tr>
        </table>
</body>
</html>
