<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.NorsalixCreditPlatform.CreditInfoPreAdd" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>预填报</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidBusinessLicense" runat="server" />
        <p>单位名称 <input type="text" name="CompanyName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyName")) %>" /></p>
        <p>统一社会信用代码 <input type="text" name="CreditCode" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CreditCode")) %>" /></p>
        <p>法定代表人 <input type="text" name="Corporation" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Corporation")) %>" /></p>
        <p>联系人 <input type="text" name="Contact" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Contact")) %>" />
           电话 <input type="text" name="ContactPhone" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContactPhone")) %>" /></p>
        <p>经营地区 <input type="text" name="AreaCodes" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("AreaCodes")) %>" /></p>
        <p>营业执照扫描件 <input type="hidden" name="BusinessLicense" value="<%= hidBusinessLicense.Value %>" /><asp:FileUpload ID="BusinessLicense" runat="server" /></p>
        <div id="fileList"><%= GetEditFileList %></div>
        <input type="button" id="btnNext" runat="server" value="提交" onclick="save(this.form)" />
    </form>
    <script>
        // 选了文件而附件组号为空时先取一个组号；表单发往 ?method=save，显示回答（成功为“保存成功”，否则回答的消息）
        function save(f) {
            [].forEach.call(f.querySelectorAll("input[type=file]"), function (e) {
                var g = f.querySelector("input[type=hidden][name='" + e.name + "']");
                if (e.files.length && g && !g.value) g.value = unescape(SelraTra.NorsalixCreditPlatform.CreditInfoPreAdd.uploadFile().value);
            });
            var x = new XMLHttpRequest();
            x.open("POST", "?method=save&id=<%= Server.UrlEncode(id) %>");
            x.onload = function () { var r = JSON.parse(x.responseText), c = r.result || r.I || r.status || r.code; alert(c == 200 ? "保存成功" : r.message || r.M || r.msg); };
            x.send(new FormData(f));
        }
    </script>
</body>
</html>
