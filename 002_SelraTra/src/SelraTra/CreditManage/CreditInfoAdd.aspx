<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.CreditManage.CreditInfoAdd" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>企业基本信息</title></head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidResourceId" runat="server" />
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidCompanyName" runat="server" />
        <input type="hidden" id="hidMemberType" runat="server" />
        <div>会员：<%= companyName %>　申报状态：<%= status %>　上年度注册资本：<%= LastYearCapital %></div>
        <table>
            <tr><td>成立日期</td><td><input name="CreateDate" value="<%= GetDateValue("CreateDate") %>" /></td></tr>
            <tr><td>注册类型</td><td><select name="RegisterType">
            <% if (RegisterTypeDt != null) foreach (System.Data.DataRow r in RegisterTypeDt.Rows) { %>
                <option<%= GetValue("RegisterType") == r["ParamValueName"].ToString() ? " selected" : "" %>><%= r["ParamValueName"] %></option>
            <% } %>
            </select></td></tr>
            <tr><td>质量合格情况</td><td><%= ConstructionTable %></td></tr>
            <tr><td>企业名称</td><td><input name="CompanyName" value="<%= GetValue("CompanyName") %>" /></td></tr>
            <tr><td>所在省份</td><td><input name="CompanyProvince" value="<%= GetValue("CompanyProvince") %>" /></td></tr>
            <tr><td>所在城市</td><td><input name="CompanyCity" value="<%= GetValue("CompanyCity") %>" /></td></tr>
            <tr><td>所在区县</td><td><input name="Area" value="<%= GetValue("Area") %>" /></td></tr>
            <tr><td>地址</td><td><input name="Address" value="<%= GetValue("Address") %>" /></td></tr>
            <tr><td>邮编</td><td><input name="PostCode" value="<%= GetValue("PostCode") %>" /></td></tr>
            <tr><td>企业规模</td><td><input name="CompanyRange" value="<%= GetValue("CompanyRange") %>" /></td></tr>
            <tr><td>网站</td><td><input name="WebSite" value="<%= GetValue("WebSite") %>" /></td></tr>
            <tr><td>法人证书号码</td><td><input name="CorporationCode" value="<%= GetValue("CorporationCode") %>" /></td></tr>
            <tr><td>法定代表人</td><td><input name="Corporation" value="<%= GetValue("Corporation") %>" /></td></tr>
            <tr><td>法定代表人职务</td><td><input name="CorporationBusiness" value="<%= GetValue("CorporationBusiness") %>" /></td></tr>
            <tr><td>电话</td><td><input name="Telephone" value="<%= GetValue("Telephone") %>" /></td></tr>
            <tr><td>法定代表人邮箱</td><td><input name="CorporationMail" value="<%= GetValue("CorporationMail") %>" /></td></tr>
            <tr><td>总经理</td><td><input name="GeneralManager" value="<%= GetValue("GeneralManager") %>" /></td></tr>
            <tr><td>总经理职务</td><td><input name="ManagerBusiness" value="<%= GetValue("ManagerBusiness") %>" /></td></tr>
            <tr><td>手机</td><td><input name="MobilePhone" value="<%= GetValue("MobilePhone") %>" /></td></tr>
            <tr><td>总经理邮箱</td><td><input name="ManagerMail" value="<%= GetValue("ManagerMail") %>" /></td></tr>
            <tr><td>联系人</td><td><input name="ContactName" value="<%= GetValue("ContactName") %>" /></td></tr>
            <tr><td>联系人职务</td><td><input name="ContactBusiness" value="<%= GetValue("ContactBusiness") %>" /></td></tr>
            <tr><td>联系人手机</td><td><input name="ContactMobile" value="<%= GetValue("ContactMobile") %>" /></td></tr>
            <tr><td>联系人邮箱</td><td><input name="ContactMail" value="<%= GetValue("ContactMail") %>" /></td></tr>
            <tr><td>主营业务</td><td><input name="MainBusiness" value="<%= GetValue("MainBusiness") %>" /></td></tr>
            <tr><td>注册资本（万元）</td><td><input name="YearCapital" value="<%= GetValue("YearCapital") %>" /></td></tr>
            <tr><td>营业执照</td><td><input name="FileBusinesslicense" value="<%= GetValue("FileBusinesslicense") %>" /></td></tr>
            <tr><td>纳税证明</td><td><input name="FileTaxproof" value="<%= GetValue("FileTaxproof") %>" /></td></tr>
            <tr><td>社保证明</td><td><input name="Filesocialsecurity" value="<%= GetValue("Filesocialsecurity") %>" /></td></tr>
        </table>
    </form>
</body>
</html>
