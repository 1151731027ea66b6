<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Activity.NorsalixReporting.Norsalix_DevelopInfoAdd" %>
<%@ Register TagPrefix="uc" TagName="HfLeftMenu" Src="~/SelraTra/UserControl/HfLeftMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="NorsalixLeftMenu" Src="~/SelraTra/UserControl/NorsalixLeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>物业服务企业数据采集</title></head>
<body>
    <uc:NorsalixLeftMenu ID="NorsalixLeftMenu1" runat="server" /><uc:HfLeftMenu ID="HfLeftMenu1" runat="server" />
    <h1>物业服务企业数据采集</h1>
    <input type="hidden" id="hidResourceId" runat="server" />
    <input type="hidden" id="hidID" runat="server" />
    <input type="hidden" id="hidCompanyName" runat="server" />
    <input type="hidden" id="hidMemberType" runat="server" />
    <p><button type="button" onclick="load('GetCompanyMember')">带入会员资料</button> <button type="button" onclick="load('GetOldInfo')">带入上次年审资料</button></p>
    <form id="formInfo" method="post" action="Norsalix_DevelopInfoAdd.aspx?method=save&amp;id=<%= HttpUtility.UrlEncode(hidID.Value) %>">
        <input type="hidden" name="resourceID" value="<%= HttpUtility.HtmlAttributeEncode(hidResourceId.Value) %>" />
        <p>企业名称 <input type="text" name="CompanyName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyName")) %>" /></p>
        <p>统一社会信用代码 <input type="text" name="CorporationCode" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CorporationCode")) %>" /></p>
        <p>法定代表人 <input type="text" name="Corporation" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Corporation")) %>" /></p>
        <p>成立日期 <input type="text" name="FoundDate" value="<%= GetDateValue("FoundDate") %>" /></p>
        <p>所在省份 <select name="CompanyProvince" onchange="cities(this.value)"><% if (proTable != null) foreach (System.Data.DataRow p in proTable.Rows) { %><option><%= p["Province"] %></option><% } %></select>
           城市 <select name="CompanyCity" id="CompanyCity"><option><%= HttpUtility.HtmlEncode(GetValue("CompanyCity")) %></option></select></p>
        <p>地址 <input type="text" name="Address" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Address")) %>" /></p>
        <p>上年营业收入（万元） <input type="text" name="YearCapital" value="<%= GetValue("YearCapital", 2) %>" /> 前年：<%= LastYearCapital %></p>
        <p>联系人 <input type="text" name="LinkMan" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("LinkMan")) %>" />
           手机 <input type="text" name="MobilePhone" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("MobilePhone")) %>" /></p>
        <p>施工质量诚信评价 <%= ConstructionTable %></p>
        <p>附件 <input type="text" name="CompanyInfoFile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyInfoFile")) %>" />
           <input type="text" name="SatisfiedFile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("SatisfiedFile")) %>" />
           <input type="text" name="BankFile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("BankFile")) %>" />
           <input type="text" name="LogoFile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("LogoFile")) %>" /></p>
        <p>
        <% if (canSave) { %><input type="submit" value="提交" /><% } %></p>
    </form>
    <form id="formFile" method="post" enctype="multipart/form-data" action="Norsalix_DevelopInfoAdd.aspx?method=postFile">
        <p>企业介绍 <input type="file" name="fileCompanyInfo" /> 满意度 <input type="file" name="fileSatisfied" />
           银行资信 <input type="file" name="fileBank" /> 企业 logo <input type="file" name="fileLogo" />
           <input type="hidden" name="fileName1" /> <input type="submit" value="上传" /></p>
    </form>
    <% if (hidID.Value != "") { %><a href="../ProjectItems.aspx?developId=<%= HttpUtility.UrlEncode(GetValue("DevelopID")) %>">项目清单</a><% } %>
    <script>
        var info = document.getElementById('formInfo');
        function post(url, body) { return fetch(url, { method: 'POST', credentials: 'same-origin', body: body }).then(function (r) { return r.text(); }); }
        function fill(text) {
            text.split('∮').forEach(function (pair) { var kv = pair.split('§'); if (info.elements[kv[0]] && kv[0] != 'resourceID') info.elements[kv[0]].value = kv[1]; });
        }
        function load(method) { post('Norsalix_DevelopInfoAdd.aspx?method=' + method).then(function (t) { fill(method == 'GetOldInfo' ? t.substring(1) : t); }); }
        function cities(p) { var b = new URLSearchParams(); b.append('pName', p); post('Norsalix_DevelopInfoAdd.aspx?method=getCity', b).then(function (h) { document.getElementById('CompanyCity').innerHTML = h; }); }
        // 代码把收到的一个后缀（fileName1）用于收到的每个文件：每个选中的文件单独上传，带它自己的后缀
        document.getElementById('formFile').addEventListener('submit', function (e) {
            e.preventDefault();
            var f = this;
            [].filter.call(f.querySelectorAll('input[type=file]'), function (i) { return i.files.length; }).forEach(function (i) {
                var d = new FormData();
                d.append(i.name, i.files[0]);
                d.append('fileName1', i.files[0].name.split('.').pop().toLowerCase());
                post(f.action, d).then(function (t) {
                    var r = Function('return ' + t)();
                    if (r.code != 1) { alert(r.message); return; }
                    info.elements.CompanyInfoFile.value = r.CompanyInfoFile || info.elements.CompanyInfoFile.value;
                    info.elements.SatisfiedFile.value = r.fileSatisfied || info.elements.SatisfiedFile.value;
                    info.elements.BankFile.value = r.BankFile || info.elements.BankFile.value;
                    info.elements.LogoFile.value = r.LogoFile || info.elements.LogoFile.value;
                    alert('上传成功');
                });
            });
        });
        info.addEventListener('submit', function (e) {
            e.preventDefault();
            post(info.action, new URLSearchParams(new FormData(info))).then(function (t) {
                var r = JSON.parse(t);
                alert({ 100: '保存成功', 444: '请先登录', 445: '该活动已申报过' }[r.code] || '保存失败');
                if (r.code == 100) location.reload();
            });
        });
    </script>
</body>
</html>
