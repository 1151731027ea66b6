<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.NorsalixCreditPlatform.CreditInfoStatementOfOperations" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>企业经营情况</title></head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidCompanyName" runat="server" />
        <input type="hidden" id="hidMemberType" runat="server" />
        <input type="hidden" name="resourceid" value="<%= resourceid %>" />
        <div>企业经营情况　企业：<%= GetValue("CompanyName") %>　状态：<%= GetValue("ReportingStatus") %></div>
        <table>
            <tr><td>注册资本（万元）</td><td><input name="RegisteredCapital" value="<%= GetValue("RegisteredCapital") %>" /></td></tr>
            <tr><td>营业收入（万元）</td><td><input name="OperatingIncome" value="<%= GetValue("OperatingIncome") %>" /></td></tr>
            <tr><td>利润总额（万元）</td><td><input name="TotalProfit" value="<%= GetValue("TotalProfit") %>" /></td></tr>
            <tr><td>纳税额（万元）</td><td><input name="TaxPaid" value="<%= GetValue("TaxPaid") %>" /></td></tr>
        </table>
        <% if (type != "view") { %><select name="status"><option value="4">暂存</option><option value="1">上报</option></select>
        <input type="button" id="btnNext" runat="server" value="保存并下一步" onclick="save(this.form)" /><% } %>
    </form>
    <script>
        // 表单发往 ?method=save，显示回答（成功为“保存成功”，否则回答的消息）
        function save(f) {
            var x = new XMLHttpRequest();
            x.open("POST", "?method=save&id=<%= Server.UrlEncode(id) %>");
            x.onload = function () { var r = JSON.parse(x.responseText), c = r.result || r.I || r.status || r.code; alert(c == 200 ? "保存成功" : r.message || r.M || r.msg); };
            x.send(new FormData(f));
        }
    </script>
</body>
</html>
