<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.PrireVan.PersonMemberAdd" %>
<%@ Register Src="~/SelraTra/UserControl/LeftMenu.ascx" TagPrefix="uc" TagName="LeftMenu" %>
<%@ Register Src="~/SelraTra/UserControl/StepMenu.ascx" TagPrefix="uc" TagName="StepMenu" %>
<!DOCTYPE html>
<html>
<head runat="server"><script type="text/javascript" src="../StarRating/SRHonor.js"></script><title>个人会员入会申请表</title></head>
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
    <% string certs = GetOtherContact(); %><input type="hidden" name="OtherContact" />
    <% if (canSave) { %><button type="button" onclick="save()">保存</button><% } %>
</form>
<%-- 证书行（已存的与添加的）：在表单之外，行内的 BtnDel(this) 才调到下面的函数（表单内会取到同名的按钮） --%>
<table id="certs"><tr><th>证书名称</th><th>颁发机构</th><th>证书编号</th><th>发证日期</th><th>有效期至</th></tr><%= certs %></table>
<% if (canSave) { %><input type="button" value="添加证书" onclick="BtnAdd()" /><% } %>
<form id="frmSecond" method="post" action="PersonMemberAdd.aspx?method=save2" onsubmit="return save2(this);">
    <input type="hidden" name="StatusID" value="<%= ent.ID %>" />
    <input type="hidden" name="ctype" value="1" />
    <table>
        <tr><td>在管项目数</td><td><input name="ManagerProjectNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ManagerProjectNum")) %>" /></td></tr>
        <tr><td>在管面积（万㎡）</td><td><input name="ManagerProjectArea" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ManagerProjectArea")) %>" /></td></tr>
        <tr><td>从业人数</td><td><input name="EmployeeNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("EmployeeNum")) %>" /></td></tr>
        <tr><td>备注</td><td><textarea name="Remark"><%= HttpUtility.HtmlEncode(GetValue("Remark")) %></textarea></td></tr>
    </table>
    <% if (canSave) { %><button type="submit">保存第二步</button><% } %>
</form>
<script type="text/javascript">
    // 删除已存证书的一行；保存时把余下各行写成 OtherContact（<Root><Item SatisfiedFrequencyOther=... /></Root>）
    function BtnDel(b) { b.closest('tr').remove(); }
    // 添加一行证书（与已存的行同样的框），保存时一并写入 OtherContact
    function BtnAdd() {
        document.getElementById('certs').insertRow().innerHTML = "<td><input name='BtnDel' type='button' value='删 除' onclick='BtnDel(this)' /> <input type='text' maxlength='30' name='SatisfiedFrequencyOther1' /></td>"
            + "<td><input type='text' maxlength='30' name='SatisfiedContent1' /></td><td><input type='text' maxlength='30' name='SatisfiedContentOther1' /></td>"
            + "<td><input type='date' name='EvaluatOrganizationOther1' /></td><td><input type='date' name='InvestCountry1' /></td>";
    }
    function certs() {
        var x = document.implementation.createDocument(null, 'Root', null);
        [].forEach.call(document.querySelectorAll('#certs tr'), function (r) {
            if (!r.querySelector('input[name=InvestCountry1]')) return;
            var e = x.createElement('Item');
            ['SatisfiedFrequencyOther', 'SatisfiedContent', 'SatisfiedContentOther', 'EvaluatOrganizationOther', 'InvestCountry'].forEach(function (n) { e.setAttribute(n, r.querySelector('input[name=' + n + '1]').value); });
            x.documentElement.appendChild(e);
        });
        return new XMLSerializer().serializeToString(x);
    }
    // 第二步的回答总是 code 444（与申请表的第二步相同），保存后以消息显示
    function save2(f) {
        fetch(f.action, { method: 'POST', body: new URLSearchParams(new FormData(f)), credentials: 'same-origin' }).then(function () { alert('已保存'); });
        return false;
    }
    function save() {
        var f = document.getElementById('frmMember');
        if (f.elements.OtherContact) f.elements.OtherContact.value = certs();
        fetch(f.action, { method: 'POST', body: new URLSearchParams(new FormData(f)), credentials: 'same-origin' }).then(function (r) { return r.text(); }).then(function (t) { document.getElementById('hidID').value = t.split('§')[1]; alert('已保存'); location.reload(); });
    }
</script>
</body>
</html>
