<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.NorsalixCreditPlatform.CreditInfoOwnerSatisfaction" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>良好信用信息</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidCompanyName" runat="server" />
        <input type="hidden" id="hidMemberType" runat="server" />
        <input type="hidden" name="resourceid" value="<%= resourceid %>" />
        <div>良好信用信息　企业：<%= GetValue("CompanyName") %>　状态：<%= GetValue("ReportingStatus") %></div>
        <div>业主满意度（%）<input name="OwnerSatisfactionRate" value="<%= GetValue("OwnerSatisfactionRate") %>" /></div>
        <div>公示材料 <input type="hidden" id="hidPublicityFile" runat="server" /><input type="hidden" name="PublicityFile" value="<%= GetValue("PublicityFile") %>" />
            <asp:FileUpload ID="PublicityFile" runat="server" AllowMultiple="true" /></div>
        <table id="WorkTable">
            <tr><th></th><th>成果名称</th><th>类别</th><th>级别</th><th>成果内容</th><th>取得日期</th><th>附件</th></tr>
            <asp:PlaceHolder ID="WorkPH" runat="server" />
        </table>
        <table id="AwardTable">
            <tr><th></th><th>奖励名称</th><th>授予单位</th><th>奖励类别</th><th>级别</th><th>获奖日期</th><th>附件</th></tr>
            <asp:PlaceHolder ID="AwardPH" runat="server" />
        </table>
        <% if (type != "view") { %><%= BTN %><%= BTN1 %><%= BTN2 %><input type="button" id="btnNext" runat="server" value="保存" /><% } %>
    </form>
</body>
</html>
