<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.PrireVan.PropMemberSecond" %>
<%@ Register Src="~/SelraTra/UserControl/LeftMenu.ascx" TagPrefix="uc" TagName="LeftMenu" %>
<%@ Register Src="~/SelraTra/UserControl/StepMenu.ascx" TagPrefix="uc" TagName="StepMenu" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>入会申请表（第二步）</title></head>
<body>
<uc:LeftMenu ID="LeftMenu1" runat="server" />
<uc:StepMenu ID="StepMenu1" runat="server" />
<form id="frmSecond" method="post" action="PropMemberAdd.aspx?method=save2">
    <input type="hidden" id="hidID" runat="server" />
    <input type="hidden" id="hidCompanyMemberID" runat="server" />
    <input type="hidden" name="StatusID" value="<%= hidID.Value %>" />
    <input type="hidden" name="ctype" value="<%= HttpUtility.HtmlAttributeEncode(ctype) %>" />
    <table>
        <tr><td>单位名称</td><td><%= HttpUtility.HtmlEncode(GetValue("CompanyName")) %></td></tr>
        <tr><td>会员类型</td><td><%= GetMemberType(hidID.Value) %></td></tr>
        <tr><td>在管项目数</td><td><input name="ManagerProjectNum" value="<%= GetValue("ManagerProjectNum") %>" /></td></tr>
        <tr><td>在管面积（万㎡）</td><td><input name="ManagerProjectArea" value="<%= GetValue("ManagerProjectArea") %>" /></td></tr>
        <tr><td>从业人数</td><td><input name="EmployeeNum" value="<%= GetValue("EmployeeNum") %>" /></td></tr>
        <tr><td>备注</td><td><textarea name="Remark"><%= HttpUtility.HtmlEncode(GetValue("Remark")) %></textarea></td></tr>
    </table>
    <% if (canSave) { %><button type="button" onclick="save()">保存</button><% } %>
</form>
<script type="text/javascript">
    function save() {
        var f = document.getElementById('frmSecond');
        fetch(f.action, { method: 'POST', body: new URLSearchParams(new FormData(f)), credentials: 'same-origin' });
    }
</script>
</body>
</html>
