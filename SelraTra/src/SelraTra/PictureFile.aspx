<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.PictureFile" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>企业标志</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidFileLogo" runat="server" />
        <asp:FileUpload ID="FileLogo" runat="server" />
        <button type="button" onclick="upload()">上传</button>
        <div id="fileList"><%= GeFileLogoList %></div>
        <div id="msg"></div>
    </form>
    <script type="text/javascript">
        // 先取附件组号（FileLogo 表单值），再把图片以 multipart 提交到 ?method=save，回答 ReturnCode
        function upload() {
            SelraTra.PictureFile.uploadFile(function (res) {
                var fd = new FormData(), file = document.getElementById('FileLogo').files[0];
                fd.append('FileLogo', unescape(res.value));
                if (file) fd.append('FileLogo', file);
                var xhr = new XMLHttpRequest();
                xhr.open('POST', 'PictureFile.aspx?method=save', true);
                xhr.onload = function () {
                    var r = JSON.parse(xhr.responseText);
                    document.getElementById('msg').innerHTML = r.Summary;
                    if (r.Code > 0) location.href = 'Default.aspx';
                };
                xhr.send(fd);
            });
        }
    </script>
</body>
</html>
