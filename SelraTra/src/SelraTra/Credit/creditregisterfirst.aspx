<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Credit.CreditRegisterFirst" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>信用等级申报 - 企业基本信息</title></head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" name="ActivityID" value="<%: Request["ActivityID"] %>" />
        <input type="hidden" name="ResourceID" value="<%: Request["ResourceID"] %>" />
        <p>企业名称 <input name="CompanyName" /></p>
        <p>企业地址 <input name="CompanyAddress" /></p>
        <p>法定代表人 <input name="Corporation" /></p>
        <p>联系人 <input name="ContactName" /> 电话 <input name="ContactPhone" /></p>
        <p>注册资本（万元） <input name="RegisteredCapital" /></p>
        <p>原信用等级 <asp:Literal ID="OldCreditTypeList" runat="server" /> 申报类别 <asp:Literal ID="CreditTypeList" runat="server" /></p>
        <div id="divUpload" runat="server">推荐材料 <input type="file" name="RecommenFile" /> <input type="button" value="上传" onclick="saveFile(this.form)" /></div>
        <input type="button" id="btnSave" runat="server" value="保存" onclick="save(this.form)" />
        <input type="button" id="btnNext" runat="server" value="下一步" onclick="location.href = 'CreditRegisterSecond.aspx?ActivityID=' + this.form.ActivityID.value" />
        <script type="text/javascript">var Basic = <%= BasicJson %>;</script>
    </form>
    <script>
        // 表单填入已保存的基本信息
        var form1 = document.getElementById("form1");
        if (Basic.length) for (var n in Basic[0]) if (form1[n] && form1[n].type != "file") form1[n].value = Basic[0][n];
        function post(url, data, done) {
            var x = new XMLHttpRequest();
            x.open("POST", url);
            x.onload = function () { done(x.responseText); };
            x.send(data);
        }
        // 保存基本信息，显示回答；新建的申报以其编号重新打开
        function save(f) {
            post("?method=save", new FormData(f), function (t) { var r = JSON.parse(t); alert(r.Message); if (r.Code > 0) location.href = "?ActivityID=" + r.ActivityID; });
        }
        // 推荐材料先上传为一个附件组，再把组号记入申报
        function saveFile(f) {
            var d = new FormData();
            d.append("RecommenFile", f.RecommenFile.files[0]);
            post("<%= ResolveUrl("~/BPMSite/XMLService/UploadFile.aspx") %>", d, function (fileId) {
                var s = new FormData();
                s.append("ActivityID", f.ActivityID.value);
                s.append("RecommenFile", fileId);
                post("?method=saveFile", s, function (t) { alert(JSON.parse(t).Message); });
            });
        }
    </script>
</body>
</html>
