<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.MemberDirectory.Default" %>
<%@ Register Src="~/SelraTra/UserControl/LeftMenu.ascx" TagPrefix="uc" TagName="LeftMenu" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>会员名录</title></head>
<body>
<uc:LeftMenu ID="LeftMenu1" runat="server" />
<form id="form1" runat="server">
    <p>单位简介 <textarea id="CompanyProfile"></textarea></p>
    <p>网站 <input id="WebsiteLink" /> 联系人 <input id="ConcatName" /> 电话 <input id="ConcatPhone" /></p>
    <p>标志类型 <input id="LogoType" /> 标志 <input id="LogoFileID" /> 二维码 <input id="QrCodeFileID" />
       风采 <input id="StyleFileID1" /> <input id="StyleFileID2" /> <input id="StyleFileID3" /></p>
    <table id="projects"><tr><th>类型</th><th>项目名称</th><th>项目介绍</th><th>图片</th></tr></table>
    <button type="button" onclick="save()">保存名录</button>
    <div id="result"></div>
</form>
<script type="text/javascript">
    var MemberInfo = <%= MemberInfo %>, DirectoryInfo = <%= DirectoryInfo %>, ProjectCase = <%= ProjectCase %>;
    var fields = ['CompanyProfile', 'WebsiteLink', 'ConcatName', 'ConcatPhone', 'LogoType', 'LogoFileID', 'QrCodeFileID', 'StyleFileID1', 'StyleFileID2', 'StyleFileID3'];
    if (DirectoryInfo.length > 0) fields.forEach(function (f) { document.getElementById(f).value = DirectoryInfo[0][f] == null ? '' : DirectoryInfo[0][f]; });
    ProjectCase.forEach(function (p) {
        var tr = document.getElementById('projects').insertRow(-1);
        [p.Type, p.ProjectName, p.ProjectDescription, p.URL || ''].forEach(function (v) { tr.insertCell(-1).innerText = v == null ? '' : v; });
    });
    function save() {
        var body = new URLSearchParams();
        fields.forEach(function (f) { body.append(f, document.getElementById(f).value); });
        body.append('ProjectItems', JSON.stringify(ProjectCase.map(function (p) { return { Type: p.Type, ProjectName: p.ProjectName, ProjectDescription: p.ProjectDescription, FileID: p.FileID }; })));
        fetch('?method=saveDirectory', { method: 'POST', body: body, credentials: 'same-origin' })
            .then(function (r) { return r.text(); }).then(function (t) { document.getElementById('result').innerText = t; });
    }
</script>
</body>
</html>
