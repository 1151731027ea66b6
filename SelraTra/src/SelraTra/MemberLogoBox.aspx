<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.MemberLogoBox" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>上传图片</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <input type="hidden" id="hidPictureFile" runat="server" />
        <asp:FileUpload ID="PictureFile" runat="server" />
        <button type="button" onclick="upload()">上传</button>
        <div id="fileList"><%= GetPictureFileList %></div>
        <img id="picture" src="" alt="" />
        <div id="msg"></div>
    </form>
    <script type="text/javascript">
        // 先取附件组号（PictureFile 表单值），再把图片以 multipart 提交到 ?method=save，回答 {code,message(地址),summary(组号)}
        function upload() {
            SelraTra.MemberLogoBox.GetNewFileID(function (res) {
                var fd = new FormData(), file = document.getElementById('PictureFile').files[0];
                fd.append('PictureFile', unescape(res.value));
                if (file) fd.append('PictureFile', file);
                var xhr = new XMLHttpRequest();
                xhr.open('POST', 'MemberLogoBox.aspx?method=save', true);
                xhr.onload = function () {
                    var r = JSON.parse(xhr.responseText);
                    if (r.code > 0) { document.getElementById('picture').src = r.message; document.getElementById('hidPictureFile').value = r.summary; }
                    else document.getElementById('msg').innerHTML = r.message;
                };
                xhr.send(fd);
            });
        }
    </script>
</body>
</html>
