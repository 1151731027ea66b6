<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.NorsalixCreditPlatform.CreditInfoBasicInfo" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>企业基本信息</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidCompanyName" runat="server" />
        <input type="hidden" id="hidMemberType" runat="server" />
        <input type="hidden" name="resourceid" value="<%= resourceid %>" />
        <div>预填报：<%= CompanyName %> <%= CorporationCode %>　状态：<%= GetValue("ReportingStatus") %></div>
        <table>
            <tr><td>企业名称</td><td><input name="CompanyName" value="<%= GetValue("CompanyName") %>" /></td></tr>
            <tr><td>统一社会信用代码</td><td><input name="CorporationCode" value="<%= GetValue("CorporationCode") %>" /></td></tr>
            <tr><td>法定代表人</td><td><input name="Corporation" value="<%= GetValue("Corporation") %>" /></td></tr>
            <tr><td>成立日期</td><td><input name="FoundDate" value="<%= GetValue("FoundDate") %>" /></td></tr>
            <tr><td>注册地址</td><td><input name="RegisteredAddress" value="<%= GetValue("RegisteredAddress") %>" /></td></tr>
            <tr><td>联系人</td><td><input name="Contact" value="<%= GetValue("Contact") %>" /></td></tr>
            <tr><td>联系电话</td><td><input name="ContactPhone" value="<%= GetValue("ContactPhone") %>" /></td></tr>
            <tr><td>所属行业</td><td><%= ManagerJob %></td></tr>
            <tr><td>公司年度经营情况表</td><td><input type="hidden" id="hidCompanyOperatingYearFile" runat="server" /><input type="hidden" name="CompanyOperatingYearFile" value="<%= GetValue("CompanyOperatingYearFile") %>" />
                <%= GetEditCompanyOperatingYearFileList %><asp:FileUpload ID="CompanyOperatingYearFile" runat="server" AllowMultiple="true" multiple="multiple" /></td></tr>
            <tr><td>参与社区治理</td><td><input type="hidden" id="hidCommunityGovernanceFile" runat="server" /><input type="hidden" name="CommunityGovernanceFile" value="<%= GetValue("CommunityGovernanceFile") %>" />
                <%= GetEditCommunityGovernanceFileList %><asp:FileUpload ID="CommunityGovernanceFile" runat="server" AllowMultiple="true" multiple="multiple" /></td></tr>
            <tr><td>党组织建设</td><td><input type="hidden" id="hidPartyOrganizationFile" runat="server" /><input type="hidden" name="PartyOrganizationFile" value="<%= GetValue("PartyOrganizationFile") %>" />
                <%= GetEditPartyOrganizationFileList %><asp:FileUpload ID="PartyOrganizationFile" runat="server" AllowMultiple="true" multiple="multiple" /></td></tr>
        </table>
        <% if (type != "view") { %><select name="status"><option value="4">暂存</option><option value="1">上报</option></select><input type="button" id="btnNext" runat="server" value="保存并下一步" onclick="save(this.form)" /><% } %>
    </form>
    <script>
        // 选了文件而附件组号为空时先取一个组号；表单发往 ?method=save，显示回答（成功为“保存成功”，否则回答的消息）
        function save(f) {
            [].forEach.call(f.querySelectorAll("input[type=file]"), function (e) {
                var g = f.querySelector("input[type=hidden][name='" + e.name + "']");
                if (e.files.length && g && !g.value) g.value = unescape(SelraTra.NorsalixCreditPlatform.CreditInfoBasicInfo.uploadFile().value);
            });
            var x = new XMLHttpRequest();
            x.open("POST", "?method=save&id=<%= Server.UrlEncode(id) %>");
            x.onload = function () { var r = JSON.parse(x.responseText), c = r.result || r.I || r.status || r.code; alert(c == 200 ? "保存成功" : r.message || r.M || r.msg); };
            x.send(new FormData(f));
        }
    </script>
</body>
</html>
