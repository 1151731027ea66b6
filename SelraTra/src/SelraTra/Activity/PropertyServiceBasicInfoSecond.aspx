<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Activity.PropertyServiceBasicInfoSecond" %>
<!DOCTYPE html>
<html>
<head><title><%= strTitle %></title></head>
<body>
    <h1><%= strTitle %></h1>
    <input type="hidden" id="hidResourceId" runat="server" />
    <input type="hidden" id="hidID" runat="server" />
    <form method="post" action="PropertyServiceBasicInfoSecond.aspx?method=save">
        <input type="hidden" name="resourceId" value="<%= HttpUtility.HtmlAttributeEncode(hidResourceId.Value) %>" />
        <input type="hidden" name="id" value="<%= HttpUtility.HtmlAttributeEncode(hidID.Value) %>" />
        <p>企业名称 <input type="text" name="CompanyName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyName")) %>" /></p>
        <p>统一社会信用代码 <input type="text" name="CorporationCode" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CorporationCode")) %>" /></p>
        <p>法定代表人 <input type="text" name="Corporation" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Corporation")) %>" /></p>
        <p>注册日期 <input type="text" name="RegisterDate" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("RegisterDate")) %>" /></p>
        <p>注册资本 <input type="text" name="RegisterCapital" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("RegisterCapital")) %>" /></p>
        <p>办公地址 <input type="text" name="WorkAddress" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("WorkAddress")) %>" /></p>
        <p>联系人 <input type="text" name="Contacts" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Contacts")) %>" /></p>
        <p>联系电话 <input type="text" name="ContactsPhone" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactsPhone")) %>" /></p>
        <p>是否新设立（1 是） <input type="text" name="IsNewService" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsNewService")) %>" /></p>
        <p>是否新设分支机构（1 是） <input type="text" name="IsNewBranch" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsNewBranch")) %>" /></p>
        <p>法定代表人是否变更（1 是） <input type="text" name="IsCorporationChange" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsCorporationChange")) %>" /></p>
        <p>企业名称是否变更（1 是） <input type="text" name="IsCompanyNameChange" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsCompanyNameChange")) %>" /></p>
        <p>办公地址是否变更（1 是） <input type="text" name="IsWorkAddressChange" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsWorkAddressChange")) %>" /></p>
        <p><input type="submit" value="保存" /></p>
    </form>
</body>
</html>
