<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.Credit.CreditRegisterSecond" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>信用等级申报 - 在管项目</title></head>
<body>
    <form id="form1" runat="server">
        <table><tr><th>序号</th><th>工程名称</th><th>座落</th><th>总建筑面积</th><th>住宅总面积</th><th>多层</th><th>高层</th><th>别墅</th><th>非住宅面积</th><th>办公</th><th>商业</th><th>工业</th><th>其他</th><th>住宅户数</th><th>非住宅栋数</th><th>合同时间</th><th>工程进度情况</th><th></th></tr><asp:Literal ID="litEmployee" runat="server" /></table>
        <input type="hidden" name="ID" value="0" />
        <input type="hidden" name="ActivityID" value="<%: Request["ActivityID"] %>" />
        <p>合同时间 <input name="ContractStartDate" /> 至 <input name="ContractEndDate" /></p>
        <p>工程名称 <input name="ProjectName" /></p>
        <p>座落 <input name="ProjectAddress" /></p>
        <p>总建筑面积 <input name="BuildialTotalArea" /></p>
        <p>住宅总面积 <input name="ResidentialTotalArea" /></p>
        <p>多层 <input name="ResidentialMultArea" /></p>
        <p>高层 <input name="ResidentialHighArea" /></p>
        <p>别墅 <input name="ResidentialvillaArea" /></p>
        <p>非住宅面积 <input name="UnResidentialTotalArea" /></p>
        <p>办公 <input name="UnResidentialOfficeArea" /></p>
        <p>商业 <input name="UnResidentialBusinessArea" /></p>
        <p>工业 <input name="UnResidentialIndustryArea" /></p>
        <p>其他 <input name="UnResidentialOtherArea" /></p>
        <p>住宅户数 <input name="ResidentialHouseNum" /></p>
        <p>非住宅栋数 <input name="UnResidentialHouseNum" /></p>
        <p>工程进度情况 <input name="DegreeInfo" /></p>
        <input type="button" id="btnSave" runat="server" value="保存" onclick="save(this.form)" />
        <input type="button" value="下一步" onclick="location.href = 'CreditRegisterThird.aspx?ActivityID=' + this.form.ActivityID.value" />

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
        var cols = ["", "ProjectName", "ProjectAddress", "BuildialTotalArea", "ResidentialTotalArea", "ResidentialMultArea", "ResidentialHighArea", "ResidentialvillaArea", "UnResidentialTotalArea", "UnResidentialOfficeArea", "UnResidentialBusinessArea", "UnResidentialIndustryArea", "UnResidentialOtherArea", "ResidentialHouseNum", "UnResidentialHouseNum", "", "DegreeInfo"];
        function EditProject(a) {
            var r = a.closest("tr"), f = document.getElementById("form1");
            f.ID.value = r.getAttribute("dataid");
            cols.forEach(function (n, i) { if (n) f[n].value = r.cells[i].innerText; });
            f.ContractStartDate.value = r.cells[15].children[0].innerText;
            f.ContractEndDate.value = r.cells[15].children[1].innerText;
        }
        function DelProject(a) {
            var d = new FormData();
            d.append("ID", a.closest("tr").getAttribute("dataid"));
            if (confirm("删除这一行？")) send("?method=del", d);
        }
    </script>
</body>
</html>
