<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.NorsalixCreditPlatform.CreditInfoBadCredit" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>不良信用信息</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidCompanyName" runat="server" />
        <input type="hidden" id="hidMemberType" runat="server" />
        <input type="hidden" name="resourceid" value="<%= resourceid %>" />
        <div>不良信用信息　企业：<%= GetValue("CompanyName") %>　状态：<%= GetValue("ReportingStatus") %></div>
        <table id="LessonTable">
            <tr><th></th><th>名称</th><th>不良行为</th><th>行为类别</th><th>处理机关</th><th>处理日期</th><th>有效期至</th><th>扣分</th><th>附件</th></tr>
            <asp:PlaceHolder ID="BadPH" runat="server" />
        </table>
        <% if (type != "view") { %><%= BTN %><input type="button" id="btnNext" runat="server" value="保存" /><% } %>
    </form>
</body>
</html>
