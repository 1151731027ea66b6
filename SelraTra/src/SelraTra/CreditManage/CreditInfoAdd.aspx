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
           法定代表人 <input type="text" name="Corporation" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Corporation")) %>" />
           职务 <input type="text" name="CorporationBusiness" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CorporationBusiness")) %>" />
           邮箱 <input type="text" name="CorporationMail" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CorporationMail")) %>" /></p>
        <p>企业范围 <label><input type="radio" name="CompanyRange" value="1" <%= GetValue("CompanyRange") == "1" ? "checked" : "" %> />是</label>
           <label><input type="radio" name="CompanyRange" value="2" <%= GetValue("CompanyRange") == "2" ? "checked" : "" %> />否</label></p>
        <p>注册类型 <select name="RegisterType"><% if (RegisterTypeDt != null) foreach (System.Data.DataRow r in RegisterTypeDt.Rows) { %><option value="<%= r["ParamValueID"] %>" <%= Convert.ToString(r["ParamValueID"]) == GetValue("RegisterType") ? "selected" : "" %>><%= r["ParamValueName"] %></option><% } %></select>
           成立日期 <input type="text" name="FoundDate" value="<%= GetDateValue("FoundDate") %>" /></p>
        <p>所在省份 <input type="text" name="CompanyProvince" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyProvince")) %>" onchange="cities(this.value)" />
           城市 <select name="CompanyCity" id="CompanyCity" onchange="areas(this.value)"><option value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyCity")) %>"><%= HttpUtility.HtmlEncode(GetValue("CompanyCity")) %></option></select>
           区县 <select name="Area" id="Area"><option value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Area")) %>"><%= HttpUtility.HtmlEncode(GetValue("Area")) %></option></select>
           地址 <input type="text" name="Address" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Address")) %>" /> 邮编 <input type="text" name="PostCode" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("PostCode")) %>" /></p>
        <p>网址 <input type="text" name="WebSite" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("WebSite")) %>" /> 电话 <input type="text" name="Telephone" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Telephone")) %>" /></p>
        <p>上年营业收入（万元） <input type="text" name="YearCapital" value="<%= GetValue("YearCapital", 2) %>" /> 前年：<%= LastYearCapital %></p>
        <p>总经理 <input type="text" name="GeneralManager" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("GeneralManager")) %>" />
           职务 <input type="text" name="ManagerBusiness" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ManagerBusiness")) %>" />
           手机 <input type="text" name="MobilePhone" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("MobilePhone")) %>" />
           邮箱 <input type="text" name="ManagerMail" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ManagerMail")) %>" /></p>
        <p>联系人 <input type="text" name="ContactName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactName")) %>" />
           职务 <input type="text" name="ContactBusiness" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactBusiness")) %>" />
           联系人手机 <input type="text" name="ContactMobile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactMobile")) %>" />
           邮箱 <input type="text" name="ContactMail" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactMail")) %>" /></p>
        <p>主营业务 <input type="text" name="MainBusiness" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("MainBusiness")) %>" /></p>
        <p>施工质量诚信评价 <%= ConstructionTable %></p>
        <p>附件 <input type="text" name="CompanyInfoFile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyInfoFile")) %>" />
           <input type="text" name="SatisfiedFile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("SatisfiedFile")) %>" />
           <input type="text" name="BankFile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("BankFile")) %>" />
           <input type="text" name="LogoFile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("LogoFile")) %>" /></p>
        <p>营业执照 <input type="text" name="FileBusinesslicense" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("FileBusinesslicense")) %>" />
           完税证明 <input type="text" name="FileTaxproof" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("FileTaxproof")) %>" />
           社保证明 <input type="text" name="Filesocialsecurity" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Filesocialsecurity")) %>" /></p>
        <% if (viewType != "1") { %><p><input type="submit" value="提交" /></p><% } %>
    </form>
    <form id="formFile" method="post" enctype="multipart/form-data" action="CreditInfoAdd.aspx?method=postFile">
        <p>企业介绍 <input type="file" name="fileCompanyInfo" data-to="CompanyInfoFile" data-key="CompanyInfoFile" /> 内控情况 <input type="file" name="fileSatisfied" data-to="SatisfiedFile" data-key="fileSatisfied" />
           银行信用 <input type="file" name="fileBank" data-to="BankFile" data-key="BankFile" /> 企业 logo <input type="file" name="fileLogo" data-to="LogoFile" data-key="LogoFile" />
           <input type="submit" value="上传" /></p>
    </form>
    <form id="formLicence" method="post" enctype="multipart/form-data" action="AjaxProject.aspx?method=H5_UploadFile">
        <p>营业执照 <input type="file" name="businessLicense" data-to="FileBusinesslicense" /> 完税证明 <input type="file" name="taxproof" data-to="FileTaxproof" />
           社保证明 <input type="file" name="socialSecurity" data-to="Filesocialsecurity" /> <input type="submit" value="上传" /></p>
    </form>
    <% if (developId != "") { string q = "developId=" + HttpUtility.UrlEncode(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(developId))) + "&amp;UserID=" + HttpUtility.UrlEncode(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(UserID))); %>
    <p><a href="ExcellentInfo.aspx?<%= q %>">优良信息</a> <a href="NegativeInfo.aspx?<%= q %>">不良行为</a></p>
    <h3>项目附件</h3>
    <% foreach (System.Data.DataRow p in new RegisterManager.Activity.CompanyDeveloperInfo().GetProjectsByDevelopId(developId).Rows) { %>
    <form class="project" method="post" action="AjaxProject.aspx?method=SaveProject&amp;type=&amp;userId=<%= HttpUtility.UrlEncode(UserID) %>&amp;projectId=<%= p["ID"] %>">
        <input type="hidden" name="developId" value="<%= developId %>" />
        <input type="hidden" name="ProjectName" value="<%= HttpUtility.HtmlAttributeEncode(p["ProjectName"].ToString()) %>" />
        <input type="hidden" name="Area" value="<%= HttpUtility.HtmlAttributeEncode(p["Area"].ToString()) %>" />
        <input type="hidden" name="Street" value="<%= HttpUtility.HtmlAttributeEncode(p["Street"].ToString()) %>" />
        <p><%= HttpUtility.HtmlEncode(p["ProjectName"].ToString()) %>
           合同 <input type="file" name="FileContract" data-to="ContractFile" /> <input type="text" name="ContractFile" value="<%= HttpUtility.HtmlAttributeEncode(p["ContractFile"].ToString()) %>" readonly="readonly" />
           保障性住房证明 <input type="file" name="FileHouse" data-to="HouseFile" /> <input type="text" name="HouseFile" value="<%= HttpUtility.HtmlAttributeEncode(p["HouseFile"].ToString()) %>" readonly="readonly" />
           老旧小区证明 <input type="file" name="FileOld" data-to="OldFile" /> <input type="text" name="OldFile" value="<%= HttpUtility.HtmlAttributeEncode(p["OldFile"].ToString()) %>" readonly="readonly" />
           <input type="submit" value="上传并保存" /></p>
    </form>
    <% } } %>
    <script>
        var info = document.getElementById('formInfo');
        function post(url, body) { return fetch(url, { method: 'POST', credentials: 'same-origin', body: body }).then(function (r) { return r.text(); }); }
        function fill(text) {
            text.split('∮').forEach(function (pair) { var kv = pair.split('§'); if (info.elements[kv[0]] && kv[0] != 'resourceID') info.elements[kv[0]].value = kv[1]; });
        }
        function load(method) { post('CreditInfoAdd.aspx?method=' + method).then(function (t) { fill(method == 'GetOldInfo' ? t.substring(1) : t); }); }
        function cities(p, city, area) { var b = new URLSearchParams(); b.append('pName', p); post('CreditInfoAdd.aspx?method=getCity', b).then(function (h) { document.getElementById('CompanyCity').innerHTML = h; if (city) info.elements.CompanyCity.value = city; areas(info.elements.CompanyCity.value, area); }); }
        function areas(c, area) { post('AjaxProject.aspx?method=GetCity&areaCode=' + encodeURIComponent(c)).then(function (h) { document.getElementById('Area').innerHTML = h; if (area) info.elements.Area.value = area; }); }
        // 重开的申报：按存的省份、城市加载城市、区县列表，选中存的编码（city、area）
        if (info.elements.CompanyCity.value) cities(info.elements.CompanyProvince.value, info.elements.CompanyCity.value, info.elements.Area.value);
        // 保存：回答 {code,id}，100 为成功，id 为申报主表编号；成功后按申报重开本页
        info.addEventListener('submit', function (e) {
            e.preventDefault();
            post(info.action, new URLSearchParams(new FormData(info))).then(function (t) {
                var r = JSON.parse(t);
                alert(r.code == 100 ? '保存成功' : r.code == 445 ? '本次申报已存在，请从申报列表修改' : r.code == 444 ? '登录已失效，请重新登录' : '保存失败');
                if (r.code == 100) location.href = 'CreditInfoAdd.aspx?developId=' + btoa(r.id);
            });
        });
        // 上传：每个选了文件的框单独送，后缀（fileName1）取它自己的文件名；回答中的文件名（data-key，默认 filePath）填到 data-to 所指的框
        function upload(f, url, to) {
            return Promise.all([].filter.call(f.querySelectorAll('input[type=file]'), function (box) { return box.files.length; }).map(function (box) {
                var d = new FormData();
                d.append(box.name, box.files[0]);
                d.append('fileName1', box.files[0].name.split('.').pop().toLowerCase());
                return post(url, d).then(function (t) {
                    var r = Function('return ' + t)();
                    if (r.code != 1) throw r.message;
                    to.elements[box.getAttribute('data-to')].value = r[box.getAttribute('data-key') || 'filePath'];
                });
            }));
        }
        function uploaded(f) {
            f.addEventListener('submit', function (e) {
                e.preventDefault();
                upload(f, f.action, info).then(function () { alert('上传成功，请保存'); }, alert);
            });
        }
        uploaded(document.getElementById('formFile'));
        uploaded(document.getElementById('formLicence'));
        // 项目附件：先上传选的文件，再连同项目的区县、街道、名称存到项目上（AjaxProject SaveProject）
        [].forEach.call(document.querySelectorAll('form.project'), function (f) {
            f.addEventListener('submit', function (e) {
                e.preventDefault();
                upload(f, 'AjaxProject.aspx?method=H5_UploadFile', f).then(function () {
                    var b = new URLSearchParams();
                    [].forEach.call(f.elements, function (x) { if (x.name && x.type != 'file' && x.type != 'submit') b.append(x.name, x.value); });
                    return post(f.action, b);
                }).then(function (t) { var r = JSON.parse(t); alert(r.code == 444 ? r.message : r.data); }, alert);
            });
        });
    </script>
</body>
</html>
