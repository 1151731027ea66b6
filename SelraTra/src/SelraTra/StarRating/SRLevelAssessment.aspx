<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.StarRating.SRLevelAssessment" %>
<!DOCTYPE html>
<html>
<head><title>等级评定申报</title></head>
<body>
    <h1>等级评定申报</h1>
    <p>综合得分 <%= Score_Comprehensive %> 业务得分 <%= Score_Business %></p>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidMemberType" runat="server" />
        <input type="hidden" id="hidTopDays" runat="server" />
        <input type="hidden" id="hidFile_FoundDate" runat="server" /><asp:FileUpload ID="File_FoundDate" runat="server" /> <%= GetFileListByFile_FoundDate %>
        <input type="hidden" id="hidFile_HasBuiltParty" runat="server" /><asp:FileUpload ID="File_HasBuiltParty" runat="server" /> <%= GetFileListByFile_HasBuiltParty %>
        <input type="hidden" id="hidFile_BuiltPartyProjectLeaderRate" runat="server" /><asp:FileUpload ID="File_BuiltPartyProjectLeaderRate" runat="server" /> <%= GetFileListByFile_BuiltPartyProjectLeaderRate %>
        <input type="hidden" id="hidFile_IsDualEntryAndCrossAppointment" runat="server" /><asp:FileUpload ID="File_IsDualEntryAndCrossAppointment" runat="server" /> <%= GetFileListByFile_IsDualEntryAndCrossAppointment %>
        <input type="hidden" id="hidFile_IsSoundCorporateSystem" runat="server" /><asp:FileUpload ID="File_IsSoundCorporateSystem" runat="server" /> <%= GetFileListByFile_IsSoundCorporateSystem %>
        <input type="hidden" id="hidFile_IsEqIntermediateProfessional" runat="server" /><asp:FileUpload ID="File_IsEqIntermediateProfessional" runat="server" /> <%= GetFileListByFile_IsEqIntermediateProfessional %>
        <input type="hidden" id="hidFile_IntermediateProfessionalNum" runat="server" /><asp:FileUpload ID="File_IntermediateProfessionalNum" runat="server" /> <%= GetFileListByFile_IntermediateProfessionalNum %>
        <input type="hidden" id="hidFile_CollegeDegreeOrAboveProjectLeaderRate" runat="server" /><asp:FileUpload ID="File_CollegeDegreeOrAboveProjectLeaderRate" runat="server" /> <%= GetFileListByFile_CollegeDegreeOrAboveProjectLeaderRate %>
        <input type="hidden" id="hidFile_IsJoiningTheAssociationOver2Year" runat="server" /><asp:FileUpload ID="File_IsJoiningTheAssociationOver2Year" runat="server" /> <%= GetFileListByFile_IsJoiningTheAssociationOver2Year %>
        <input type="hidden" id="hidFile_IsSignSelfDisciplineAgreement" runat="server" /><asp:FileUpload ID="File_IsSignSelfDisciplineAgreement" runat="server" /> <%= GetFileListByFile_IsSignSelfDisciplineAgreement %>
        <input type="hidden" id="hidFile_ParticipateInIndustryActivitiesNum" runat="server" /><asp:FileUpload ID="File_ParticipateInIndustryActivitiesNum" runat="server" /> <%= GetFileListByFile_ParticipateInIndustryActivitiesNum %>
        <input type="hidden" id="hidFile_CityProjectHonorNum" runat="server" /><asp:FileUpload ID="File_CityProjectHonorNum" runat="server" /> <%= GetFileListByFile_CityProjectHonorNum %>
        <input type="hidden" id="hidFile_IsParticipateInAssociationBrandBuilding" runat="server" /><asp:FileUpload ID="File_IsParticipateInAssociationBrandBuilding" runat="server" /> <%= GetFileListByFile_IsParticipateInAssociationBrandBuilding %>
        <input type="hidden" id="hidFile_ParticipateInResearchAndStudyActivitiesNum" runat="server" /><asp:FileUpload ID="File_ParticipateInResearchAndStudyActivitiesNum" runat="server" /> <%= GetFileListByFile_ParticipateInResearchAndStudyActivitiesNum %>
        <input type="hidden" id="hidFile_ParticipateInVocationalEducationAndTrainingRate" runat="server" /><asp:FileUpload ID="File_ParticipateInVocationalEducationAndTrainingRate" runat="server" /> <%= GetFileListByFile_ParticipateInVocationalEducationAndTrainingRate %>
        <input type="hidden" id="hidFile_PropertyProjectManagementProjectLeaderRate" runat="server" /><asp:FileUpload ID="File_PropertyProjectManagementProjectLeaderRate" runat="server" /> <%= GetFileListByFile_PropertyProjectManagementProjectLeaderRate %>
        <input type="hidden" id="hidFile_NationalIndustryCompetitionNum" runat="server" /><asp:FileUpload ID="File_NationalIndustryCompetitionNum" runat="server" /> <%= GetFileListByFile_NationalIndustryCompetitionNum %>
        <input type="hidden" id="hidFile_ProvinceIndustryCompetitionNum" runat="server" /><asp:FileUpload ID="File_ProvinceIndustryCompetitionNum" runat="server" /> <%= GetFileListByFile_ProvinceIndustryCompetitionNum %>
        <input type="hidden" id="hidFile_CityIndustryCompetitionNum" runat="server" /><asp:FileUpload ID="File_CityIndustryCompetitionNum" runat="server" /> <%= GetFileListByFile_CityIndustryCompetitionNum %>
        <input type="hidden" id="hidFile_ExcellentProjectNum" runat="server" /><asp:FileUpload ID="File_ExcellentProjectNum" runat="server" /> <%= GetFileListByFile_ExcellentProjectNum %>
        <input type="hidden" id="hidFile_IsProvideExpertsAndHireThem" runat="server" /><asp:FileUpload ID="File_IsProvideExpertsAndHireThem" runat="server" /> <%= GetFileListByFile_IsProvideExpertsAndHireThem %>
        <input type="hidden" id="hidFile_YearCapital" runat="server" /><asp:FileUpload ID="File_YearCapital" runat="server" /> <%= GetFileListByFile_YearCapital %>
        <input type="hidden" id="hidFile_TotalProfit" runat="server" /><asp:FileUpload ID="File_TotalProfit" runat="server" /> <%= GetFileListByFile_TotalProfit %>
        <input type="hidden" id="hidFile_ManageTotalArea" runat="server" /><asp:FileUpload ID="File_ManageTotalArea" runat="server" /> <%= GetFileListByFile_ManageTotalArea %>
        <input type="hidden" id="hidFile_ManageProjectNum" runat="server" /><asp:FileUpload ID="File_ManageProjectNum" runat="server" /> <%= GetFileListByFile_ManageProjectNum %>
        <input type="hidden" id="hidFile_ContractRenewalRate" runat="server" /><asp:FileUpload ID="File_ContractRenewalRate" runat="server" /> <%= GetFileListByFile_ContractRenewalRate %>
        <input type="hidden" id="hidFile_IsOwnerSatisfactionRateAbove85" runat="server" /><asp:FileUpload ID="File_IsOwnerSatisfactionRateAbove85" runat="server" /> <%= GetFileListByFile_IsOwnerSatisfactionRateAbove85 %>
        <input type="hidden" id="hidFile_Is24HourHotline" runat="server" /><asp:FileUpload ID="File_Is24HourHotline" runat="server" /> <%= GetFileListByFile_Is24HourHotline %>
        <input type="hidden" id="hidFile_IsEnergySavingAndLowCarbon" runat="server" /><asp:FileUpload ID="File_IsEnergySavingAndLowCarbon" runat="server" /> <%= GetFileListByFile_IsEnergySavingAndLowCarbon %>
        <input type="hidden" id="hidFile_AdministrativeSanctionNum" runat="server" /><asp:FileUpload ID="File_AdministrativeSanctionNum" runat="server" /> <%= GetFileListByFile_AdministrativeSanctionNum %>
        <input type="hidden" id="hidFile_ViolationOfBiddingRegulationsNum" runat="server" /><asp:FileUpload ID="File_ViolationOfBiddingRegulationsNum" runat="server" /> <%= GetFileListByFile_ViolationOfBiddingRegulationsNum %>
    </form>
    <form onsubmit="return save(this);" method="post" enctype="multipart/form-data" action="SRLevelAssessment.aspx?method=save&amp;resourceid=<%= HttpUtility.UrlEncode(resourceid) %>">
        <input type="hidden" name="resourceid" value="<%= HttpUtility.HtmlAttributeEncode(resourceid) %>" />
        <p>企业名称 <input type="text" name="CompanyName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyName")) %>" /></p>
        <p>AdministrativeSanctionNum <input type="text" name="AdministrativeSanctionNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("AdministrativeSanctionNum")) %>" /> <input type="hidden" name="File_AdministrativeSanctionNum" value="<%= hidFile_AdministrativeSanctionNum.Value %>" /><input type="file" name="File_AdministrativeSanctionNum" /></p>
        <p>BuiltPartyProjectLeaderRate <input type="text" name="BuiltPartyProjectLeaderRate" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("BuiltPartyProjectLeaderRate")) %>" /> <input type="hidden" name="File_BuiltPartyProjectLeaderRate" value="<%= hidFile_BuiltPartyProjectLeaderRate.Value %>" /><input type="file" name="File_BuiltPartyProjectLeaderRate" /></p>
        <p>CityIndustryCompetitionNum <input type="text" name="CityIndustryCompetitionNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CityIndustryCompetitionNum")) %>" /> <input type="hidden" name="File_CityIndustryCompetitionNum" value="<%= hidFile_CityIndustryCompetitionNum.Value %>" /><input type="file" name="File_CityIndustryCompetitionNum" /></p>
        <p>CityProjectHonorNum <input type="text" name="CityProjectHonorNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CityProjectHonorNum")) %>" /> <input type="hidden" name="File_CityProjectHonorNum" value="<%= hidFile_CityProjectHonorNum.Value %>" /><input type="file" name="File_CityProjectHonorNum" /></p>
        <p>CollegeDegreeOrAboveProjectLeaderRate <input type="text" name="CollegeDegreeOrAboveProjectLeaderRate" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CollegeDegreeOrAboveProjectLeaderRate")) %>" /> <input type="hidden" name="File_CollegeDegreeOrAboveProjectLeaderRate" value="<%= hidFile_CollegeDegreeOrAboveProjectLeaderRate.Value %>" /><input type="file" name="File_CollegeDegreeOrAboveProjectLeaderRate" /></p>
        <p>ContractRenewalRate <input type="text" name="ContractRenewalRate" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ContractRenewalRate")) %>" /> <input type="hidden" name="File_ContractRenewalRate" value="<%= hidFile_ContractRenewalRate.Value %>" /><input type="file" name="File_ContractRenewalRate" /></p>
        <p>ExcellentProjectNum <input type="text" name="ExcellentProjectNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ExcellentProjectNum")) %>" /> <input type="hidden" name="File_ExcellentProjectNum" value="<%= hidFile_ExcellentProjectNum.Value %>" /><input type="file" name="File_ExcellentProjectNum" /></p>
        <p>FoundDate <input type="text" name="FoundDate" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("FoundDate")) %>" /> <input type="hidden" name="File_FoundDate" value="<%= hidFile_FoundDate.Value %>" /><input type="file" name="File_FoundDate" /></p>
        <p>HasBuiltParty <input type="text" name="HasBuiltParty" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("HasBuiltParty")) %>" /> <input type="hidden" name="File_HasBuiltParty" value="<%= hidFile_HasBuiltParty.Value %>" /><input type="file" name="File_HasBuiltParty" /></p>
        <p>IntermediateProfessionalNum <input type="text" name="IntermediateProfessionalNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IntermediateProfessionalNum")) %>" /> <input type="hidden" name="File_IntermediateProfessionalNum" value="<%= hidFile_IntermediateProfessionalNum.Value %>" /><input type="file" name="File_IntermediateProfessionalNum" /></p>
        <p>Is24HourHotline <input type="text" name="Is24HourHotline" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("Is24HourHotline")) %>" /> <input type="hidden" name="File_Is24HourHotline" value="<%= hidFile_Is24HourHotline.Value %>" /><input type="file" name="File_Is24HourHotline" /></p>
        <p>IsDualEntryAndCrossAppointment <input type="text" name="IsDualEntryAndCrossAppointment" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsDualEntryAndCrossAppointment")) %>" /> <input type="hidden" name="File_IsDualEntryAndCrossAppointment" value="<%= hidFile_IsDualEntryAndCrossAppointment.Value %>" /><input type="file" name="File_IsDualEntryAndCrossAppointment" /></p>
        <p>IsEnergySavingAndLowCarbon <input type="text" name="IsEnergySavingAndLowCarbon" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsEnergySavingAndLowCarbon")) %>" /> <input type="hidden" name="File_IsEnergySavingAndLowCarbon" value="<%= hidFile_IsEnergySavingAndLowCarbon.Value %>" /><input type="file" name="File_IsEnergySavingAndLowCarbon" /></p>
        <p>IsEqIntermediateProfessional <input type="text" name="IsEqIntermediateProfessional" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsEqIntermediateProfessional")) %>" /> <input type="hidden" name="File_IsEqIntermediateProfessional" value="<%= hidFile_IsEqIntermediateProfessional.Value %>" /><input type="file" name="File_IsEqIntermediateProfessional" /></p>
        <p>IsJoiningTheAssociationOver2Year <input type="text" name="IsJoiningTheAssociationOver2Year" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsJoiningTheAssociationOver2Year")) %>" /> <input type="hidden" name="File_IsJoiningTheAssociationOver2Year" value="<%= hidFile_IsJoiningTheAssociationOver2Year.Value %>" /><input type="file" name="File_IsJoiningTheAssociationOver2Year" /></p>
        <p>IsOwnerSatisfactionRateAbove85 <input type="text" name="IsOwnerSatisfactionRateAbove85" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsOwnerSatisfactionRateAbove85")) %>" /> <input type="hidden" name="File_IsOwnerSatisfactionRateAbove85" value="<%= hidFile_IsOwnerSatisfactionRateAbove85.Value %>" /><input type="file" name="File_IsOwnerSatisfactionRateAbove85" /></p>
        <p>IsParticipateInAssociationBrandBuilding <input type="text" name="IsParticipateInAssociationBrandBuilding" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsParticipateInAssociationBrandBuilding")) %>" /> <input type="hidden" name="File_IsParticipateInAssociationBrandBuilding" value="<%= hidFile_IsParticipateInAssociationBrandBuilding.Value %>" /><input type="file" name="File_IsParticipateInAssociationBrandBuilding" /></p>
        <p>IsProvideExpertsAndHireThem <input type="text" name="IsProvideExpertsAndHireThem" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsProvideExpertsAndHireThem")) %>" /> <input type="hidden" name="File_IsProvideExpertsAndHireThem" value="<%= hidFile_IsProvideExpertsAndHireThem.Value %>" /><input type="file" name="File_IsProvideExpertsAndHireThem" /></p>
        <p>IsSignSelfDisciplineAgreement <input type="text" name="IsSignSelfDisciplineAgreement" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsSignSelfDisciplineAgreement")) %>" /> <input type="hidden" name="File_IsSignSelfDisciplineAgreement" value="<%= hidFile_IsSignSelfDisciplineAgreement.Value %>" /><input type="file" name="File_IsSignSelfDisciplineAgreement" /></p>
        <p>IsSoundCorporateSystem <input type="text" name="IsSoundCorporateSystem" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsSoundCorporateSystem")) %>" /> <input type="hidden" name="File_IsSoundCorporateSystem" value="<%= hidFile_IsSoundCorporateSystem.Value %>" /><input type="file" name="File_IsSoundCorporateSystem" /></p>
        <p>ManageProjectNum <input type="text" name="ManageProjectNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ManageProjectNum")) %>" /> <input type="hidden" name="File_ManageProjectNum" value="<%= hidFile_ManageProjectNum.Value %>" /><input type="file" name="File_ManageProjectNum" /></p>
        <p>ManageTotalArea <input type="text" name="ManageTotalArea" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ManageTotalArea")) %>" /> <input type="hidden" name="File_ManageTotalArea" value="<%= hidFile_ManageTotalArea.Value %>" /><input type="file" name="File_ManageTotalArea" /></p>
        <p>NationalIndustryCompetitionNum <input type="text" name="NationalIndustryCompetitionNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("NationalIndustryCompetitionNum")) %>" /> <input type="hidden" name="File_NationalIndustryCompetitionNum" value="<%= hidFile_NationalIndustryCompetitionNum.Value %>" /><input type="file" name="File_NationalIndustryCompetitionNum" /></p>
        <p>ParticipateInIndustryActivitiesNum <input type="text" name="ParticipateInIndustryActivitiesNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ParticipateInIndustryActivitiesNum")) %>" /> <input type="hidden" name="File_ParticipateInIndustryActivitiesNum" value="<%= hidFile_ParticipateInIndustryActivitiesNum.Value %>" /><input type="file" name="File_ParticipateInIndustryActivitiesNum" /></p>
        <p>ParticipateInResearchAndStudyActivitiesNum <input type="text" name="ParticipateInResearchAndStudyActivitiesNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ParticipateInResearchAndStudyActivitiesNum")) %>" /> <input type="hidden" name="File_ParticipateInResearchAndStudyActivitiesNum" value="<%= hidFile_ParticipateInResearchAndStudyActivitiesNum.Value %>" /><input type="file" name="File_ParticipateInResearchAndStudyActivitiesNum" /></p>
        <p>ParticipateInVocationalEducationAndTrainingRate <input type="text" name="ParticipateInVocationalEducationAndTrainingRate" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ParticipateInVocationalEducationAndTrainingRate")) %>" /> <input type="hidden" name="File_ParticipateInVocationalEducationAndTrainingRate" value="<%= hidFile_ParticipateInVocationalEducationAndTrainingRate.Value %>" /><input type="file" name="File_ParticipateInVocationalEducationAndTrainingRate" /></p>
        <p>PropertyProjectManagementProjectLeaderRate <input type="text" name="PropertyProjectManagementProjectLeaderRate" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("PropertyProjectManagementProjectLeaderRate")) %>" /> <input type="hidden" name="File_PropertyProjectManagementProjectLeaderRate" value="<%= hidFile_PropertyProjectManagementProjectLeaderRate.Value %>" /><input type="file" name="File_PropertyProjectManagementProjectLeaderRate" /></p>
        <p>ProvinceIndustryCompetitionNum <input type="text" name="ProvinceIndustryCompetitionNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ProvinceIndustryCompetitionNum")) %>" /> <input type="hidden" name="File_ProvinceIndustryCompetitionNum" value="<%= hidFile_ProvinceIndustryCompetitionNum.Value %>" /><input type="file" name="File_ProvinceIndustryCompetitionNum" /></p>
        <p>TotalProfit <input type="text" name="TotalProfit" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("TotalProfit")) %>" /> <input type="hidden" name="File_TotalProfit" value="<%= hidFile_TotalProfit.Value %>" /><input type="file" name="File_TotalProfit" /></p>
        <p>ViolationOfBiddingRegulationsNum <input type="text" name="ViolationOfBiddingRegulationsNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ViolationOfBiddingRegulationsNum")) %>" /> <input type="hidden" name="File_ViolationOfBiddingRegulationsNum" value="<%= hidFile_ViolationOfBiddingRegulationsNum.Value %>" /><input type="file" name="File_ViolationOfBiddingRegulationsNum" /></p>
        <p>YearCapital <input type="text" name="YearCapital" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("YearCapital")) %>" /> <input type="hidden" name="File_YearCapital" value="<%= hidFile_YearCapital.Value %>" /><input type="file" name="File_YearCapital" /></p>
        <table id="LessonTable"><tr><th></th><th>级别</th><th>荣誉</th><th>授予单位</th><th>得分</th><th>附件</th></tr><asp:PlaceHolder ID="HonorPH1" runat="server" /></table> <%= BTN %>
        <table id="LessonTable1"><tr><th></th><th>级别</th><th>荣誉</th><th>授予单位</th><th>得分</th><th>附件</th></tr><asp:PlaceHolder ID="HonorPH2" runat="server" /></table> <%= BTN1 %>
        <p><select name="status"><option value="0">暂存</option><option value="1">上报</option></select> <input type="submit" value="保存" /></p>
    </form>
    <script type="text/javascript">
        // 荣誉表格（表格 1 为表彰 序号_Honor*_C，表格 2 为荣誉 序号_Honor*_P，保存时按序号读取）：新增一行，删除勾选的行
        var honorLevels = { 1: ['国家级表彰', '省级表彰', '市级表彰', '区（县）级表彰'], 2: ['市级荣誉', '区（县）级荣誉'] };
        function addHonorRow(table, n) {
            var i = 0, t = n == 1 ? '_C' : '_P';
            [].forEach.call(table.querySelectorAll('input[name=check_type' + n + ']'), function (c) { i = Math.max(i, +c.value + 1); });
            table.insertRow(-1).innerHTML = "<td><input type='checkbox' name='check_type" + n + "' value='" + i + "' /></td><td>"
                + honorLevels[n].map(function (l) { return "<label><input type='radio' name='" + i + "_HonorLevel" + t + "' value='" + l + "' />" + l + "</label>"; }).join('<br />')
                + "</td><td><input name='" + i + "_HonorName" + t + "' /></td><td><input name='" + i + "_HonorAwardingCompany" + t + "' /></td><td></td><td></td>";
        }
        function addRow11(table, n) { addHonorRow(table, n); }
        function addRow12(table, n) { addHonorRow(table, n); }
        // 已存荣誉的级别单选（id 为 序号_HonorLevel_C1..4、序号_HonorLevel_P1..2）：选中该行的第 n 级
        function ChangeHonorLevel1(i, n) { document.getElementById(i + '_HonorLevel_C' + n).checked = true; }
        function ChangeHonorLevel2(i, n) { document.getElementById(i + '_HonorLevel_P' + n).checked = true; }
        function isdel() { return confirm('确定删除选中的行？'); }
        // 新附件先取附件组号（uploadFile）写入同名隐藏域；保存的回答以消息显示
        function save(f) {
            var group = function (e) { return f.querySelector('input[type=hidden][name=' + e.name + ']'); };
            var pending = [].filter.call(f.querySelectorAll('input[type=file]'), function (e) { return e.files.length && !group(e).value; });
            (function next() {
                var e = pending.shift();
                if (e) { SelraTra.StarRating.SRLevelAssessment.uploadFile(function (res) { group(e).value = unescape(res.value); next(); }); return; }
                fetch(f.action, { method: 'POST', body: new FormData(f), credentials: 'same-origin' }).then(function (r) { return r.json(); })
                    .then(function (r) { alert(r.code == 200 ? '保存成功' : r.message || '保存失败'); if (r.code == 200) location.reload(); });
            })();
            return false;
        }
        function deleteRow(name, table) {
            [].forEach.call(table.querySelectorAll('input[name=' + name + ']:checked'), function (c) { table.deleteRow(c.closest('tr').rowIndex); });
        }
    </script>
</body>
</html>
