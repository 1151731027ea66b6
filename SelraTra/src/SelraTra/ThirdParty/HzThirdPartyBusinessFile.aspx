<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.ThirdParty.HzThirdPartyBusinessFile" %>
<!DOCTYPE html>
<html>
<head><title>第三方服务机构业务备案材料</title></head>
<body>
    <h1>第三方服务机构业务备案材料</h1>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidMemberType" runat="server" />
        <input type="hidden" id="hidReportingFile" runat="server" />
        <asp:FileUpload ID="ReportingFile" runat="server" />
    </form>
    <form method="post" enctype="multipart/form-data" action="HzThirdPartyBusinessFile.aspx?method=save&amp;ID=<%= HttpUtility.UrlEncode(Request.QueryString["ID"]) %>">
        <p>评价单位全称 <input type="text" name="EvaluateFullName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("EvaluateFullName")) %>" /></p>
        <p>满意度 <input type="text" name="EvaluateSatisfaction" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("EvaluateSatisfaction")) %>" /></p>
        <p>评价日期 <input type="text" name="EvaluateDate" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("EvaluateDate")) %>" /></p>
        <p>申报表盖章扫描件 <input type="hidden" name="ReportingFile" value="<%= hidReportingFile.Value %>" /><input type="file" name="ReportingFile" /> <%= GetReportingFileList %></p>
        <p><input type="submit" value="上报" /></p>
    </form>
</body>
</html>
