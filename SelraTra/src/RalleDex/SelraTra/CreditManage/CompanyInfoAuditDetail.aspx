<%@ Page Language="C#" AutoEventWireup="true" Inherits="RalleDex.SelraTra.CreditManage.CompanyInfoAuditDetail" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>信用审核</title></head>
<body>
    <form id="myForm" runat="server">
        <input type="hidden" id="hidResourceId" runat="server" />
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidCompanyName" runat="server" />
        <input type="hidden" id="hidMemberType" runat="server" />
        <table id="basic">
            <tr><td>CompanyName</td><td><input type="text" id="CompanyName" name="CompanyName" runat="server" /></td></tr>
            <tr><td>CreateDate</td><td><input type="text" id="CreateDate" name="CreateDate" runat="server" /></td></tr>
            <tr><td>ParentCompany</td><td><input type="text" id="ParentCompany" name="ParentCompany" runat="server" /></td></tr>
            <tr><td>CorporationCode</td><td><input type="text" id="CorporationCode" name="CorporationCode" runat="server" /></td></tr>
            <tr><td>Corporation</td><td><input type="text" id="Corporation" name="Corporation" runat="server" /></td></tr>
            <tr><td>EmployeeNum</td><td><input type="text" id="EmployeeNum" name="EmployeeNum" runat="server" /></td></tr>
            <tr><td>YearCapital</td><td><input type="text" id="YearCapital" name="YearCapital" runat="server" /></td></tr>
            <tr><td>TotalProfit</td><td><input type="text" id="TotalProfit" name="TotalProfit" runat="server" /></td></tr>
            <tr><td>YearTaxation</td><td><input type="text" id="YearTaxation" name="YearTaxation" runat="server" /></td></tr>
            <tr><td>ProjNum</td><td><input type="text" id="ProjNum" name="ProjNum" runat="server" /></td></tr>
            <tr><td>ManagerProjectArea</td><td><input type="text" id="ManagerProjectArea" name="ManagerProjectArea" runat="server" /></td></tr>
            <tr><td>CompanyRange</td><td><input type="radio" id="CompanyRange_1" name="CompanyRange" value="1" runat="server" /><input type="radio" id="CompanyRange_2" name="CompanyRange" value="2" runat="server" /></td></tr>
            <tr><td>RegisterType</td><td><asp:DropDownList ID="RegisterType" runat="server" /></td></tr>
            <tr><td>CompanyProvince</td><td><select id="CompanyProvince" runat="server"></select></td></tr>
            <tr><td>CompanyCity</td><td><select id="CompanyCity" runat="server"></select></td></tr>
            <tr><td>Area</td><td><select id="Area" runat="server"></select></td></tr>
            <tr><td>CompanyInfoScore</td><td><input type="text" id="CompanyInfoScore" name="CompanyInfoScore" runat="server" /></td></tr>
            <tr><td>FirstCompanyInfoScore</td><td><input type="text" id="FirstCompanyInfoScore" name="FirstCompanyInfoScore" runat="server" /></td></tr>
            <tr><td>FirstCompanyInfoRemark</td><td><input type="text" id="FirstCompanyInfoRemark" name="FirstCompanyInfoRemark" runat="server" /></td></tr>
            <tr><td>FinalCompanyInfoScore</td><td><input type="text" id="FinalCompanyInfoScore" name="FinalCompanyInfoScore" runat="server" /></td></tr>
            <tr><td>FinalCompanyInfoRemark</td><td><input type="text" id="FinalCompanyInfoRemark" name="FinalCompanyInfoRemark" runat="server" /></td></tr>
            <tr><td>EmployeeInfoScore</td><td><input type="text" id="EmployeeInfoScore" name="EmployeeInfoScore" runat="server" /></td></tr>
            <tr><td>FirstEmployeeInfoScore</td><td><input type="text" id="FirstEmployeeInfoScore" name="FirstEmployeeInfoScore" runat="server" /></td></tr>
            <tr><td>FirstEmployeeInfoRemark</td><td><input type="text" id="FirstEmployeeInfoRemark" name="FirstEmployeeInfoRemark" runat="server" /></td></tr>
            <tr><td>FinalEmployeeInfoScore</td><td><input type="text" id="FinalEmployeeInfoScore" name="FinalEmployeeInfoScore" runat="server" /></td></tr>
            <tr><td>FinalEmployeeInfoRemark</td><td><input type="text" id="FinalEmployeeInfoRemark" name="FinalEmployeeInfoRemark" runat="server" /></td></tr>
            <tr><td>ProfitInfoScore</td><td><input type="text" id="ProfitInfoScore" name="ProfitInfoScore" runat="server" /></td></tr>
            <tr><td>FirstProfitInfoScore</td><td><input type="text" id="FirstProfitInfoScore" name="FirstProfitInfoScore" runat="server" /></td></tr>
            <tr><td>FirstProfitInfoRemark</td><td><input type="text" id="FirstProfitInfoRemark" name="FirstProfitInfoRemark" runat="server" /></td></tr>
            <tr><td>FinalProfitInfoScore</td><td><input type="text" id="FinalProfitInfoScore" name="FinalProfitInfoScore" runat="server" /></td></tr>
            <tr><td>FinalProfitInfoRemark</td><td><input type="text" id="FinalProfitInfoRemark" name="FinalProfitInfoRemark" runat="server" /></td></tr>
        </table>
        <table id="tbl_jsPc"><asp:PlaceHolder ID="jsPc" runat="server" /></table>
        <table id="tbl_jsPc1"><asp:PlaceHolder ID="jsPc1" runat="server" /></table>
        <table id="tbl_jsPc2"><asp:PlaceHolder ID="jsPc2" runat="server" /></table>
        <table id="tbl_jsPc3"><asp:PlaceHolder ID="jsPc3" runat="server" /></table>
        <table id="tbl_jsPc4"><asp:PlaceHolder ID="jsPc4" runat="server" /></table>
        <table id="tbl_jsPc5"><asp:PlaceHolder ID="jsPc5" runat="server" /></table>
        <table id="tbl_jsPc6"><asp:PlaceHolder ID="jsPc6" runat="server" /></table>
        <table id="tbl_jsPc7"><asp:PlaceHolder ID="jsPc7" runat="server" /></table>
        <table id="tbl_jsPc8"><asp:PlaceHolder ID="jsPc8" runat="server" /></table>
        <table id="tbl_jsPc9"><asp:PlaceHolder ID="jsPc9" runat="server" /></table>
        <table id="tbl_jsPc10"><asp:PlaceHolder ID="jsPc10" runat="server" /></table>
        <table id="tbl_jsPc11"><asp:PlaceHolder ID="jsPc11" runat="server" /></table>
        <table id="tbl_jsPc12"><asp:PlaceHolder ID="jsPc12" runat="server" /></table>
        <table id="tbl_jsPc13"><asp:PlaceHolder ID="jsPc13" runat="server" /></table>
        <p>审核结果 <select id="status"><option value="3">区县审核通过</option><option value="4">区县审核未通过</option><option value="5">市级审核通过</option>
            <option value="6">市级审核未通过</option><option value="7">省级未通过</option></select>
            意见 <textarea id="remark"></textarea>
            <input type="button" value="提交审核" onclick="audit()" /> <input type="button" value="省级确认" onclick="confirmInfo()" /></p>
    </form>
    <script>
        var page = RalleDex.SelraTra.CreditManage.CompanyInfoAuditDetail;
        // 初审、复审的得分与说明（First*、Final*）为 paramsBas；各行的 ID 与审核得分（typen_序号_列名）为 paramsNeg；名=值以 | 相连
        function audit() {
            var bas = [], neg = [];
            [].forEach.call(document.querySelectorAll("#basic input[id^=First], #basic input[id^=Final]"), function (e) { if (e.value) bas.push(e.id + "=" + e.value); });
            [].forEach.call(document.querySelectorAll("[id^=type]"), function (e) {
                if (/^type\d+_\d+_(ID|\w*AuditScore)$/.test(e.id) && e.value) neg.push(e.id + "=" + escape(e.value));
            });
            var s = document.getElementById("status").value, r = document.getElementById("remark").value;
            show(page.SaveInfo(escape(bas.join("|")), neg.join("|"), "<%= developId %>", "<%= Type %>", s, "<%= userID %>", r).value);
        }
        // 回答（escape 的 ReturnCode JSON）：其消息，没有消息时成功为“提交成功”
        function show(v) {
            var r = JSON.parse(unescape(v));
            alert(r.Summary || r.Message || (r.Code == 100 ? "提交成功" : r.Code));
        }
        function confirmInfo() {
            show(page.ProvinceConfirm("<%= developId %>", "<%= userID %>", document.getElementById("remark").value).value);
        }
    </script>
</body>
</html>
