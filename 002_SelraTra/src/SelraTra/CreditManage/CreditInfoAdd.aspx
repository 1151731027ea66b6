<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.CreditManage.CreditInfoAdd" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>信用信息申报 企业基本信息</title></head>
<body>
    <form id="form1" runat="server">
    <input type="hidden" id="hidResourceId" runat="server" />
    <input type="hidden" id="hidID" runat="server" />
    <input type="hidden" id="hidCompanyName" runat="server" />
    <input type="hidden" id="hidMemberType" runat="server" />
    </form>
    <h1>企业基本信息</h1>
    <p>账号 <%= HttpUtility.HtmlEncode(companyName) %> 状态 <%= HttpUtility.HtmlEncode(status) %></p>
    <p><button type="button" onclick="load('GetCompanyMember')">带入会员资料</button> <button type="button" onclick="load('GetOldInfo')">带入上次年审资料</button></p>
    <form id="formInfo" method="post" action="CreditInfoAdd.aspx?method=save&amp;id=<%= HttpUtility.UrlEncode(hidID.Value) %>">
        <input type="hidden" name="resourceID" value="<%= HttpUtility.HtmlAttributeEncode(hidResourceId.Value) %>" />
        <p>企业名称 <input type="text" name="CompanyName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyName")) %>" /></p>
        <p>统一社会信用代码 <input type="text" name="CorporationCode" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CorporationCode")) %>" />
           法定代表人 <input type="text" name="Corporation" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Corporation")) %>" /></p>
        <p>注册类型 <select name="RegisterType"><% if (RegisterTypeDt != null) foreach (System.Data.DataRow r in RegisterTypeDt.Rows) { %><option value="<%= r["ParamValueID"] %>" <%= Convert.ToString(r["ParamValueID"]) == GetValue("RegisterType") ? "selected" : "" %>><%= r["ParamValueName"] %></option><% } %></select>
           成立日期 <input type="text" name="FoundDate" value="<%= GetDateValue("FoundDate") %>" /></p>
        <p>所在省份 <input type="text" name="CompanyProvince" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyProvince")) %>" onchange="cities(this.value)" />
           城市 <select name="City" id="City"><option value="<%= HttpUtility.HtmlAttributeEncode(GetValue("City")) %>"><%= HttpUtility.HtmlEncode(GetValue("City")) %></option></select>
           地址 <input type="text" name="Address" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Address")) %>" /> 邮编 <input type="text" name="PostCode" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("PostCode")) %>" /></p>
        <p>网址 <input type="text" name="WebSite" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("WebSite")) %>" /> 电话 <input type="text" name="Telephone" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Telephone")) %>" /></p>
        <p>上年营业收入（万元） <input type="text" name="YearCapital" value="<%= GetValue("YearCapital", 2) %>" /> 前年：<%= LastYearCapital %></p>
        <p>总经理 <input type="text" name="GeneralManager" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("GeneralManager")) %>" />
           联系人 <input type="text" name="ContactName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactName")) %>" />
           联系人手机 <input type="text" name="ContactMobile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactMobile")) %>" /></p>
        <p>主营业务 <input type="text" name="MainBusiness" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("MainBusiness")) %>" /></p>
        <p>施工质量诚信评价 <%= ConstructionTable %></p>
        <p>附件 <input type="text" name="CompanyInfoFile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyInfoFile")) %>" />
           <input type="text" name="SatisfiedFile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("SatisfiedFile")) %>" />
           <input type="text" name="BankFile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("BankFile")) %>" />
           <input type="text" name="LogoFile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("LogoFile")) %>" /></p>
        <% if (viewType != "1") { %><p><select name="Status"><option value="1">保存</option><option value="2">上报</option></select> <input type="submit" value="提交" /></p><% } %>
    </form>
    <form id="formFile" method="post" enctype="multipart/form-data" action="CreditInfoAdd.aspx?method=postFile">
        <p>企业介绍 <input type="file" name="fileCompanyInfo" /> 内控情况 <input type="file" name="fileSatisfied" />
           银行信用 <input type="file" name="fileBank" /> 企业 logo <input type="file" name="fileLogo" />
           后缀 <input type="text" name="fileName1" /> <input type="submit" value="上传" /></p>
    </form>
    <script>
        var info = document.getElementById('formInfo');
        function post(url, body) { return fetch(url, { method: 'POST', credentials: 'same-origin', body: body }).then(function (r) { return r.text(); }); }
        function fill(text) {
            text.split('∮').forEach(function (pair) { var kv = pair.split('§'); if (info.elements[kv[0]] && kv[0] != 'resourceID') info.elements[kv[0]].value = kv[1]; });
        }
        function load(method) { post('CreditInfoAdd.aspx?method=' + method).then(function (t) { fill(method == 'GetOldInfo' ? t.substring(1) : t); }); }
        function cities(p) { var b = new URLSearchParams(); b.append('pName', p); post('CreditInfoAdd.aspx?method=getCity', b).then(function (h) { document.getElementById('City').innerHTML = h; }); }
        document.getElementById('formFile').addEventListener('submit', function (e) {
            e.preventDefault();
            post(this.action, new FormData(this)).then(function (t) {
                var r = Function('return ' + t)();
                if (r.code != 1) { alert(r.message); return; }
                info.elements.CompanyInfoFile.value = r.CompanyInfoFile || info.elements.CompanyInfoFile.value;
                info.elements.SatisfiedFile.value = r.fileSatisfied || info.elements.SatisfiedFile.value;
                info.elements.BankFile.value = r.BankFile || info.elements.BankFile.value;
                info.elements.LogoFile.value = r.LogoFile || info.elements.LogoFile.value;
            });
        });
    </script>
</body>
</html>
