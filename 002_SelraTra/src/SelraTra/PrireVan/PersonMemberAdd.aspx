<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.PrireVan.PersonMemberAdd" %>
<%@ Register Src="~/SelraTra/UserControl/LeftMenu.ascx" TagPrefix="uc" TagName="LeftMenu" %>
<%@ Register Src="~/SelraTra/UserControl/StepMenu.ascx" TagPrefix="uc" TagName="StepMenu" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>个人会员入会申请表</title></head>
<body>
<form id="frmMember" method="post" action="PersonMemberAdd.aspx?method=save1">
<uc:LeftMenu ID="LeftMenu1" runat="server" />
<uc:StepMenu ID="StepMenu1" runat="server" />
    <input type="hidden" id="hidID" runat="server" />
    <table>
        <tr><td>申请状态</td><td data-status="<%= ent.Status %>"><%= ent.Status %></td></tr>
        <tr><td>单位名称</td><td><input name="CompanyName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyName")) %>" /></td></tr>
        <tr><td>法定代表人</td><td><input name="LegalPerson" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("LegalPerson")) %>" /></td></tr>
        <tr><td>地址</td><td><input name="Address" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Address")) %>" /></td></tr>
        <tr><td>联系人</td><td><input name="ContactName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactName")) %>" /></td></tr>
        <tr><td>手机</td><td><input name="ContactMobile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactMobile")) %>" /></td></tr>
        <tr><td>电子邮箱</td><td><input name="ContactMail" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactMail")) %>" /></td></tr>
        <tr><td>成立日期</td><td><input name="FoundDate" type="date" value="<%= GetDateValue("FoundDate") %>" /></td></tr>
        <tr><td>职务</td><td><%= ManagerJob %></td></tr>
        <tr><td>资质等级</td><td><%= ConstructionTable %></td></tr>
    </table>
    <% if (canSave) { %><button type="button" onclick="save()">保存</button><% } %>
</form>
<form id="frmSecond" method="post" action="PersonMemberAdd.aspx?method=save2">
    <input type="hidden" name="StatusID" value="<%= ent.ID %>" />
    <input type="hidden" name="ctype" value="1" />
    <table>
        <tr><td>在管项目数</td><td><input name="ManagerProjectNum" /></td></tr>
        <tr><td>在管面积（万㎡）</td><td><input name="ManagerProjectArea" /></td></tr>
        <tr><td>从业人数</td><td><input name="EmployeeNum" /></td></tr>
        <tr><td>备注</td><td><textarea name="Remark"></textarea></td></tr>
    </table>
    <% if (canSave) { %><button type="submit">保存第二步</button><% } %>
</form>
<script type="text/javascript">
    function save() {
        var f = document.getElementById('frmMember');
        fetch(f.action, { method: 'POST', body: new URLSearchParams(new FormData(f)), credentials: 'same-origin' }).then(function (r) { return r.text(); }).then(function (t) { document.getElementById('hidID').value = t.split('§')[1]; });
    }
</script>
</body>
</html>
