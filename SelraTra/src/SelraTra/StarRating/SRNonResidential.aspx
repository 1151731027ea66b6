<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.StarRating.SRNonResidential" %>
<!DOCTYPE html>
<html>
<head><script type="text/javascript" src="SRHonor.js"></script><title>星级评定申报（非住宅）</title></head>
<body>
    <h1>星级评定申报（非住宅）</h1>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidMemberType" runat="server" />
        <input type="hidden" id="hidFile_R_YearCapital" runat="server" /><asp:FileUpload ID="File_R_YearCapital" runat="server" /> <%= GetFileListByFile_R_YearCapital %>
        <input type="hidden" id="hidFile_R_TotalProfit" runat="server" /><asp:FileUpload ID="File_R_TotalProfit" runat="server" /> <%= GetFileListByFile_R_TotalProfit %>
        <input type="hidden" id="hidFile_R_ManageTotalArea" runat="server" /><asp:FileUpload ID="File_R_ManageTotalArea" runat="server" /> <%= GetFileListByFile_R_ManageTotalArea %>
        <input type="hidden" id="hidFile_R_ManageProjectNum" runat="server" /><asp:FileUpload ID="File_R_ManageProjectNum" runat="server" /> <%= GetFileListByFile_R_ManageProjectNum %>
        <input type="hidden" id="hidFile_R_ExcellentProjectNum" runat="server" /><asp:FileUpload ID="File_R_ExcellentProjectNum" runat="server" /> <%= GetFileListByFile_R_ExcellentProjectNum %>
        <input type="hidden" id="hidFile_R_ContractRenewalRate" runat="server" /><asp:FileUpload ID="File_R_ContractRenewalRate" runat="server" /> <%= GetFileListByFile_R_ContractRenewalRate %>
        <input type="hidden" id="hidFile_R_CityProjectHonorNum" runat="server" /><asp:FileUpload ID="File_R_CityProjectHonorNum" runat="server" /> <%= GetFileListByFile_R_CityProjectHonorNum %>
        <input type="hidden" id="hidFile_R_ScoreReductionProjectAudit" runat="server" /><asp:FileUpload ID="File_R_ScoreReductionProjectAudit" runat="server" /> <%= GetFileListByFile_R_ScoreReductionProjectAudit %>
        <input type="hidden" id="hidFile_R_ScoreReductionFalsification" runat="server" /><asp:FileUpload ID="File_R_ScoreReductionFalsification" runat="server" /> <%= GetFileListByFile_R_ScoreReductionFalsification %>
        <input type="hidden" id="hidFile_R_ScoreReductionUnprocessed" runat="server" /><asp:FileUpload ID="File_R_ScoreReductionUnprocessed" runat="server" /> <%= GetFileListByFile_R_ScoreReductionUnprocessed %>
    </form>
    <form onsubmit="return save(this);" method="post" enctype="multipart/form-data" action="SRNonResidential.aspx?method=save&amp;resourceid=<%= HttpUtility.UrlEncode(resourceid) %>">
        <input type="hidden" name="resourceid" value="<%= HttpUtility.HtmlAttributeEncode(resourceid) %>" />
        <p>企业名称 <input type="text" name="CompanyName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyName")) %>" /></p>
        <p>R_YearCapital <input type="text" name="R_YearCapital" value="<%= GetValue("R_YearCapital", 2) %>" /> 附件 <input type="hidden" name="File_R_YearCapital" value="<%= hidFile_R_YearCapital.Value %>" /><input type="file" name="File_R_YearCapital" /></p>
        <p>R_TotalProfit <input type="text" name="R_TotalProfit" value="<%= GetValue("R_TotalProfit", 2) %>" /> 附件 <input type="hidden" name="File_R_TotalProfit" value="<%= hidFile_R_TotalProfit.Value %>" /><input type="file" name="File_R_TotalProfit" /></p>
        <p>R_ManageTotalArea <input type="text" name="R_ManageTotalArea" value="<%= GetValue("R_ManageTotalArea", 2) %>" /> 附件 <input type="hidden" name="File_R_ManageTotalArea" value="<%= hidFile_R_ManageTotalArea.Value %>" /><input type="file" name="File_R_ManageTotalArea" /></p>
        <p>R_ManageProjectNum <input type="text" name="R_ManageProjectNum" value="<%= GetValue("R_ManageProjectNum", 2) %>" /> 附件 <input type="hidden" name="File_R_ManageProjectNum" value="<%= hidFile_R_ManageProjectNum.Value %>" /><input type="file" name="File_R_ManageProjectNum" /></p>
        <p>R_ExcellentProjectNum <input type="text" name="R_ExcellentProjectNum" value="<%= GetValue("R_ExcellentProjectNum", 2) %>" /> 附件 <input type="hidden" name="File_R_ExcellentProjectNum" value="<%= hidFile_R_ExcellentProjectNum.Value %>" /><input type="file" name="File_R_ExcellentProjectNum" /></p>
        <p>R_ContractRenewalRate <input type="text" name="R_ContractRenewalRate" value="<%= GetValue("R_ContractRenewalRate", 2) %>" /> 附件 <input type="hidden" name="File_R_ContractRenewalRate" value="<%= hidFile_R_ContractRenewalRate.Value %>" /><input type="file" name="File_R_ContractRenewalRate" /></p>
        <p>R_CityProjectHonorNum <input type="text" name="R_CityProjectHonorNum" value="<%= GetValue("R_CityProjectHonorNum", 2) %>" /> 附件 <input type="hidden" name="File_R_CityProjectHonorNum" value="<%= hidFile_R_CityProjectHonorNum.Value %>" /><input type="file" name="File_R_CityProjectHonorNum" /></p>
        <table id="LessonTable"><tr><th></th><th>荣誉</th><th>级别</th><th>日期</th></tr><asp:PlaceHolder ID="WorkPH" runat="server" /></table> <%= BTN %>
        <table id="LessonTable1"><tr><th></th><th>荣誉</th><th>级别</th><th>日期</th></tr><asp:PlaceHolder ID="AwardPH" runat="server" /></table> <%= BTN1 %>
        <p><select name="status"><option value="0">暂存</option><option value="1">上报</option></select> <input type="submit" value="保存" /></p>
    </form>
    <script type="text/javascript">
        // 新附件先取附件组号（uploadFile）写入同名隐藏域，申报保存时文件记在这个组号下
        function save(f) {
            var group = function (e) { return f.querySelector('input[type=hidden][name=' + e.name + ']'); };
            var pending = [].filter.call(f.querySelectorAll('input[type=file]'), function (e) { return e.files.length && !group(e).value; });
            (function next() {
                var e = pending.shift();
                if (e) { SelraTra.StarRating.SRNonResidential.uploadFile(function (res) { group(e).value = unescape(res.value); next(); }); return; }
                fetch(f.action, { method: 'POST', body: new FormData(f), credentials: 'same-origin' }).then(function (r) { return r.json(); })
                    .then(function (r) { alert(r.code == 200 ? '保存成功' : r.message || '保存失败'); if (r.code == 200) location.reload(); });
            })();
            return false;
        }
    </script>
</body>
</html>
