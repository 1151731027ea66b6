<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Credit.CreditRegisterThird" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>信用等级申报 - 管理人员</title></head>
<body>
    <form id="form1" runat="server">
        <table><tr><th>序号</th><th>姓名</th><th>性别</th><th>职务</th><th>身份证号</th><th>文化程度</th><th>现从事专业</th><th>岗位证书</th><th>建造师注册证号及有效期</th><th></th></tr><asp:Literal ID="litEmployee" runat="server" /></table>
        <input type="hidden" name="ID" value="0" />
        <input type="hidden" name="ActivityID" value="<%: Request["ActivityID"] %>" />
        <input type="hidden" name="EmployeeType" value="1" />
        <p>姓名 <input name="EmployeeName" /></p>
        <p>性别 <input name="EmployeeSex" /></p>
        <p>职务 <input name="EmployeeDuty" /></p>
        <p>身份证号 <input name="IdentityNumber" /></p>
        <p>文化程度 <input name="EducationLevel" /></p>
        <p>现从事专业 <input name="EmployeeJob" /></p>
        <p>岗位证书 <input name="JobCertificate" /></p>
        <p>建造师注册证号及有效期 <input name="Remark" /></p>
        <input type="button" id="btnSave" runat="server" value="保存" onclick="save(this.form)" />
        <input type="button" value="下一步" onclick="location.href = 'CreditRegisterFourth.aspx?ActivityID=' + this.form.ActivityID.value" />

    </form>
    <script>
        // 发出请求，显示回答的 msg；成功后重新载入
        function send(url, data) {
            var x = new XMLHttpRequest();
            x.open("POST", url);
            x.onload = function () { var r = JSON.parse(x.responseText); alert(r.msg); if (r.code > 0) location.reload(); };
            x.send(data);
        }
        function save(f) { send("?method=save", new FormData(f)); }
        // 编辑、查看：把行的各列填进表单
        var cols = ["", "EmployeeName", "EmployeeSex", "EmployeeDuty", "IdentityNumber", "EducationLevel", "EmployeeJob", "JobCertificate", "Remark"];
        function EditEmployee(a) {
            var r = a.closest("tr"), f = document.getElementById("form1");
            f.ID.value = r.getAttribute("dataid");
            cols.forEach(function (n, i) { if (n) f[n].value = r.cells[i].innerText; });
        }
        function DelEmployee(a) {
            var d = new FormData();
            d.append("ID", a.closest("tr").getAttribute("dataid"));
            if (confirm("删除这一行？")) send("?method=del", d);
        }
    </script>
</body>
</html>
