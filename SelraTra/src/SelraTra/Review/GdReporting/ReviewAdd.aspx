<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Review.GdReporting.ReviewAdd" %>
<%@ Register TagPrefix="uc" TagName="LeftMenu" Src="~/SelraTra/UserControl/LeftMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><title>企业评审申报</title></head>
<body>
    <uc:LeftMenu ID="LeftMenu1" runat="server" />
        <h1>企业评审申报</h1>
    <input type="hidden" id="hidResourceId" runat="server" />
    <input type="hidden" id="hidID" runat="server" />
    <input type="hidden" id="hidCompanyName" runat="server" />
    <input type="hidden" id="hidMemberType" runat="server" />
    <input type="hidden" id="hidCompanyMemberID" runat="server" />
    <form id="formInfo" method="post" action="ReviewAdd.aspx?method=save&amp;id=<%= HttpUtility.UrlEncode(hidID.Value) %>">
        <input type="hidden" name="resourceID" value="<%= HttpUtility.HtmlAttributeEncode(resourceID) %>" />
        <p>企业名称 <input type="text" name="CompanyName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyName")) %>" /></p>
        <p>法定代表人 <input type="text" name="Corporation" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Corporation")) %>" /></p>
        <p>地址 <input type="text" name="Address" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Address")) %>" /></p>
        <p>上年营业收入 <input type="text" name="YearCapital" value="<%= GetValue("YearCapital", 2) %>" /></p>
        <p>会员类型 <select name="MemberType"><% if (mDt != null) foreach (System.Data.DataRow m in mDt.Rows) { %><option value="<%= m["ParamValueID"] %>"<%= Convert.ToString(m["ParamValueID"]) == RealMemberType ? " selected" : "" %>><%= m["ParamValueName"] %></option><% } %></select></p>
        <p>联系人</p>
        <table id="contacts"><%= GetOtherContact() %></table>
        <p>附件 <input type="text" name="CompanyInfoFile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyInfoFile")) %>" />
           <input type="text" name="SatisfiedFile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("SatisfiedFile")) %>" />
           <input type="text" name="BankFile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("BankFile")) %>" />
           <input type="text" name="LogoFile" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("LogoFile")) %>" /></p>
        <p><input type="submit" value="保存" /></p>
    </form>
    <form method="post" enctype="multipart/form-data" action="ReviewAdd.aspx?method=postFile" onsubmit="return upload(this);">
        <p>企业介绍 <input type="file" name="fileCompanyInfo" /> 满意度 <input type="file" name="fileSatisfied" />
           银行资信 <input type="file" name="fileBank" /> 企业 logo <input type="file" name="fileLogo" />
           <input type="hidden" name="fileName1" /> <input type="submit" value="上传" /></p>
    </form>
    <% if (hidID.Value != "") { %><a href="ProjectItems.aspx?developId=<%= HttpUtility.UrlEncode(GetValue("DevelopID")) %>">项目清单</a><% } %>
    <script type="text/javascript">
        var page = 'ReviewAdd.aspx?method=', info = document.getElementById('formInfo');
        // 删除一位联系人（两行：带删除链接的一行与其下一行）
        function DelContact(a) { var tr = a.closest('tr'); tr.nextElementSibling.remove(); tr.remove(); return false; }
        function send(url, body, done) { fetch(url, { method: body ? 'POST' : 'GET', body: body, credentials: 'same-origin' }).then(function (r) { return r.text(); }).then(done); }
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
                alert({ 100: '保存成功', 445: '该活动已申报过' }[r.code] || '保存失败');
                if (r.code == 100) location.reload();
            });
            return false;
        };
    </script>
</body>
</html>
