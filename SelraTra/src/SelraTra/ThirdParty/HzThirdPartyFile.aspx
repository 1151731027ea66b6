<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.ThirdParty.HzThirdPartyFile" %>
<!DOCTYPE html>
<html>
<head><title>第三方服务机构备案材料</title></head>
<body>
    <h1>第三方服务机构备案材料</h1>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidMemberType" runat="server" />
        <input type="hidden" id="hidReportingFile" runat="server" />
        <asp:FileUpload ID="ReportingFile" runat="server" />
    </form>
    <form method="post" enctype="multipart/form-data" action="HzThirdPartyFile.aspx?method=save">
        <p>申报表盖章扫描件 <input type="hidden" name="ReportingFile" value="<%= hidReportingFile.Value %>" /><input type="file" name="ReportingFile" /> <%= GetReportingFileList %></p>
        <p><input type="submit" value="上报" /></p>
    </form>
</body>
</html>
