<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.PrireVan.PropMemberAdd" %>
<%@ Register Src="~/SelraTra/UserControl/LeftMenu.ascx" TagPrefix="uc" TagName="LeftMenu" %>
<%@ Register Src="~/SelraTra/UserControl/StepMenu.ascx" TagPrefix="uc" TagName="StepMenu" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>入会申请表</title></head>
<body>
<uc:LeftMenu ID="LeftMenu1" runat="server" />
<uc:StepMenu ID="StepMenu1" runat="server" />
<form id="frmMember" method="post" action="PropMemberAdd.aspx?method=save1">
    <input type="hidden" id="hidID" runat="server" />
    <input type="hidden" id="CompanyMemberID" name="CompanyMemberID" value="<%= hidID.Value %>" />
    <table>
        <tr><td>单位名称</td><td><input name="CompanyName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyName")) %>" /></td></tr>
        <tr><td>申请会员类型</td><td><select name="MemberType">
            <% for (int t = 2; t <= 6; t++) { %><option value="<%= t %>" <%= ent.MemberType == t ? "selected=\"selected\"" : "" %>><%= GetMemberType(t.ToString()) %></option><% } %>
        </select></td></tr>
        <tr><td>法定代表人</td><td><input name="LegalPerson" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("LegalPerson")) %>" /></td></tr>
        <tr><td>成立日期</td><td><input name="FoundDate" type="date" value="<%= GetDateValue("FoundDate") %>" /></td></tr>
        <tr><td>注册资本（万元）</td><td><input name="RegisteredCapital" value="<%= GetValue("RegisteredCapital") %>" /></td></tr>
        <tr><td>地址</td><td><input name="Address" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Address")) %>" /></td></tr>
        <tr><td>联系人</td><td><input name="ContactName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactName")) %>" /></td></tr>
        <tr><td>联系人职务</td><td><%= ManagerJob %></td></tr>
        <tr><td>手机</td><td><input name="ContactMobile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactMobile")) %>" /></td></tr>
        <tr><td>电子邮箱</td><td><input name="ContactMail" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactMail")) %>" /></td></tr>
        <tr><td>资质等级</td><td><%= ConstructionTable %></td></tr>
        <tr><td>单位简介</td><td><textarea name="CompanyIntro"><%= HttpUtility.HtmlEncode(GetValue("CompanyIntro")) %></textarea></td></tr>
    </table>
    <% if (canSave) { %><button type="button" onclick="save()">保存</button><% } %>
    <span id="result"></span>
    <% if (hidID.Value != "") { %><a href="QuaderioProjectItems.aspx?CompanyMemberID=<%= HttpUtility.UrlEncode(hidID.Value) %>">在管项目</a><% } %>
</form>
<script type="text/javascript">
    function save() {
        var f = document.getElementById('frmMember');
        fetch(f.action, { method: 'POST', body: new URLSearchParams(new FormData(f)), credentials: 'same-origin' })
            .then(function (r) { return r.text(); })
            .then(function (t) { var p = t.split('§'); document.getElementById('CompanyMemberID').value = p[1]; document.getElementById('result').innerText = '已保存'; });
    }
</script>
</body>
</html>
