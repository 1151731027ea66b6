<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.StarRating.SRReportingFile" %>
<!DOCTYPE html>
<html>
<head><title>等级评定申报表上报</title></head>
<body>
    <h1>等级评定申报表上报</h1>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidMemberType" runat="server" />
        <input type="hidden" id="hidReportingFile" runat="server" />
        <asp:FileUpload ID="ReportingFile" runat="server" Visible="false" />
    </form>
    <form onsubmit="return save(this);" method="post" enctype="multipart/form-data" action="SRReportingFile.aspx?method=save&amp;resourceid=<%= HttpUtility.UrlEncode(resourceid) %>">
        <p>申报表盖章扫描件 <input type="hidden" name="ReportingFile" value="<%= hidReportingFile.Value %>" /><input type="file" name="ReportingFile" /> <%= GetReportingFileList %></p>
        <p><input type="submit" value="上报" /></p>
    </form>
    <script type="text/javascript">
        // 新上传的申报表先取附件组号（uploadFile）写入同名隐藏域，上报时文件记在这个组号下；上报的回答以消息显示
        function save(f) {
            var file = f.querySelector('input[type=file]'), group = f.querySelector('input[type=hidden][name=ReportingFile]');
            var send = function () {
                fetch(f.action, { method: 'POST', body: new FormData(f), credentials: 'same-origin' }).then(function (r) { return r.json(); })
                    .then(function (r) { alert(r.Code == 100 ? '上报成功' : r.Summary || '上报失败'); if (r.Code == 100) location.reload(); });
            };
            if (!file.files.length || group.value) { send(); return false; }
            SelraTra.StarRating.SRReportingFile.uploadFile(function (res) { group.value = unescape(res.value); send(); });
            return false;
        }
    </script>
</body>
</html>
