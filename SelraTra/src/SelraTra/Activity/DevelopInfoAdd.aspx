<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Activity.DevelopInfoAdd" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>物业服务企业数据采集</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
    <h1>物业服务企业数据采集</h1>
    <input type="hidden" id="hidResourceId" runat="server" />
    <input type="hidden" id="hidID" runat="server" />
    <input type="hidden" id="hidCompanyName" runat="server" />
    <input type="hidden" id="hidMemberType" runat="server" />
    <form id="formInfo" method="post" action="DevelopInfoAdd.aspx?method=save&amp;id=<%= HttpUtility.UrlEncode(hidID.Value) %>">
        <input type="hidden" name="resourceID" value="<%= HttpUtility.HtmlAttributeEncode(hidResourceId.Value) %>" />
        <p>企业名称 <input type="text" name="CompanyName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyName")) %>" /></p>
        <p>统一社会信用代码 <input type="text" name="CorporationCode" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CorporationCode")) %>" /></p>
        <p>法定代表人 <input type="text" name="Corporation" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Corporation")) %>" /></p>
        <p>成立日期 <input type="text" name="FoundDate" value="<%= GetDateValue("FoundDate") %>" /></p>
        <p>所在省份 <select name="CompanyProvince"><% if (proTable != null) foreach (System.Data.DataRow p in proTable.Rows) { %><option><%= p["Province"] %></option><% } %></select>
           城市 <select name="CompanyCity"><option><%= HttpUtility.HtmlEncode(GetValue("CompanyCity")) %></option></select></p>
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
    <form method="post" enctype="multipart/form-data" action="DevelopInfoAdd.aspx?method=postFile" onsubmit="return upload(this);">
        <p>企业介绍 <input type="file" name="fileCompanyInfo" /> 满意度 <input type="file" name="fileSatisfied" />
           银行资信 <input type="file" name="fileBank" /> 企业 logo <input type="file" name="fileLogo" />
           <input type="hidden" name="fileName1" /> <input type="submit" value="上传" /></p>
    </form>
    <% if (hidID.Value != "") { %><a href="ProjectItems.aspx?developId=<%= HttpUtility.UrlEncode(GetValue("DevelopID")) %>">项目清单</a><% } %>
    <p><input type="button" value="读取会员信息" onclick="fill('GetCompanyMember');" /> <input type="button" value="读取往年申报" onclick="fill('GetOldInfo');" /></p>
    <script type="text/javascript">
        var page = 'DevelopInfoAdd.aspx?method=', info = document.getElementById('formInfo');
        function send(url, body, done) { fetch(url, { method: body ? 'POST' : 'GET', body: body, credentials: 'same-origin' }).then(function (r) { return r.text(); }).then(done); }
        function fill(m) {
            send(page + m, null, function (t) {
                if (!t) { alert('没有可读取的信息'); return; }
                (m == 'GetOldInfo' ? t.substring(1) : t).split('\u222E').forEach(function (kv) {
                    var i = kv.indexOf('\u00A7'), e = info.elements[kv.substring(0, i)];
                    if (e && e.type != 'hidden') e.value = kv.substring(i + 1);
                });
            });
        }
        // 代码把收到的一个后缀（fileName1）用于收到的每个文件：每个选中的文件单独上传，带它自己的后缀
        function upload(f) {
            f.querySelectorAll('input[type=file]').forEach(function (e) {
                if (!e.files.length) return;
                var d = new FormData();
                d.append(e.name, e.files[0]);
                d.append('fileName1', e.files[0].name.split('.').pop().toLowerCase());
                send(f.action, d, function (t) {
                    var r = eval('(' + t + ')'), names = { CompanyInfoFile: 'CompanyInfoFile', fileSatisfied: 'SatisfiedFile', BankFile: 'BankFile', LogoFile: 'LogoFile' };
                    for (var k in names) if (r[k]) info.elements[names[k]].value = r[k];
                    alert(r.message);
                });
            });
            return false;
        }
        info.onsubmit = function () {
            send(info.action, new URLSearchParams(new FormData(info)), function (t) {
                var r = JSON.parse(t);
                alert({ 100: '保存成功', 444: '请先登录', 445: '该活动已申报过' }[r.code] || '保存失败');
                if (r.code == 100) location.reload();
            });
            return false;
        };
        info.CompanyProvince.onchange = function () {
            send(page + 'getCity', new URLSearchParams({ pName: info.CompanyProvince.value }), function (t) { info.CompanyCity.innerHTML = t; });
        };
    </script>
</body>
</html>
