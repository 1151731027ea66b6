<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelraTra.StarRating.SRComprehensive" %>
<!DOCTYPE html>
<html>
<head><title>综合实力申报</title></head>
<body>
    <h1>综合实力申报</h1>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <input type="hidden" id="hidID" runat="server" />
        <input type="hidden" id="hidMemberType" runat="server" />
        <input type="hidden" id="hidFile_HasBuiltParty" runat="server" /><asp:FileUpload ID="File_HasBuiltParty" runat="server" /> <%= GetFileListByFile_HasBuiltParty %>
        <input type="hidden" id="hidFile_IsSoundCorporateSystem" runat="server" /><asp:FileUpload ID="File_IsSoundCorporateSystem" runat="server" /> <%= GetFileListByFile_IsSoundCorporateSystem %>
        <input type="hidden" id="hidFile_IntermediateProfessionalNum" runat="server" /><asp:FileUpload ID="File_IntermediateProfessionalNum" runat="server" /> <%= GetFileListByFile_IntermediateProfessionalNum %>
        <input type="hidden" id="hidFile_IsEqIntermediateProfessional" runat="server" /><asp:FileUpload ID="File_IsEqIntermediateProfessional" runat="server" /> <%= GetFileListByFile_IsEqIntermediateProfessional %>
        <input type="hidden" id="hidFile_CollegeDegreeOrAboveProjectLeaderRate" runat="server" /><asp:FileUpload ID="File_CollegeDegreeOrAboveProjectLeaderRate" runat="server" /> <%= GetFileListByFile_CollegeDegreeOrAboveProjectLeaderRate %>
        <input type="hidden" id="hidFile_VocationalTrainingParticipationRate" runat="server" /><asp:FileUpload ID="File_VocationalTrainingParticipationRate" runat="server" /> <%= GetFileListByFile_VocationalTrainingParticipationRate %>
        <input type="hidden" id="hidFile_HzProjectManagerCertificateRate" runat="server" /><asp:FileUpload ID="File_HzProjectManagerCertificateRate" runat="server" /> <%= GetFileListByFile_HzProjectManagerCertificateRate %>
        <input type="hidden" id="hidFile_IsNationalIndustryCompetition" runat="server" /><asp:FileUpload ID="File_IsNationalIndustryCompetition" runat="server" /> <%= GetFileListByFile_IsNationalIndustryCompetition %>
        <input type="hidden" id="hidFile_IsProvinceIndustryCompetition" runat="server" /><asp:FileUpload ID="File_IsProvinceIndustryCompetition" runat="server" /> <%= GetFileListByFile_IsProvinceIndustryCompetition %>
        <input type="hidden" id="hidFile_IsCityIndustryCompetition" runat="server" /><asp:FileUpload ID="File_IsCityIndustryCompetition" runat="server" /> <%= GetFileListByFile_IsCityIndustryCompetition %>
        <input type="hidden" id="hidFile_IsCityAdvancedPartyBuilding" runat="server" /><asp:FileUpload ID="File_IsCityAdvancedPartyBuilding" runat="server" /> <%= GetFileListByFile_IsCityAdvancedPartyBuilding %>
        <input type="hidden" id="hidFile_IsAreaAdvancedPartyBuilding" runat="server" /><asp:FileUpload ID="File_IsAreaAdvancedPartyBuilding" runat="server" /> <%= GetFileListByFile_IsAreaAdvancedPartyBuilding %>
        <input type="hidden" id="hidFile_CreditRatingTitleLevel" runat="server" /><asp:FileUpload ID="File_CreditRatingTitleLevel" runat="server" /> <%= GetFileListByFile_CreditRatingTitleLevel %>
        <input type="hidden" id="hidFile_NationalIndustryHonorNum" runat="server" /><asp:FileUpload ID="File_NationalIndustryHonorNum" runat="server" /> <%= GetFileListByFile_NationalIndustryHonorNum %>
        <input type="hidden" id="hidFile_ProvinceIndustryHonorNum" runat="server" /><asp:FileUpload ID="File_ProvinceIndustryHonorNum" runat="server" /> <%= GetFileListByFile_ProvinceIndustryHonorNum %>
        <input type="hidden" id="hidFile_CityIndustryHonorNum" runat="server" /><asp:FileUpload ID="File_CityIndustryHonorNum" runat="server" /> <%= GetFileListByFile_CityIndustryHonorNum %>
        <input type="hidden" id="hidFile_AreaIndustryHonorNum" runat="server" /><asp:FileUpload ID="File_AreaIndustryHonorNum" runat="server" /> <%= GetFileListByFile_AreaIndustryHonorNum %>
        <input type="hidden" id="hidFile_TaxCreditRating" runat="server" /><asp:FileUpload ID="File_TaxCreditRating" runat="server" /> <%= GetFileListByFile_TaxCreditRating %>
        <input type="hidden" id="hidFile_IsServiceManagementSystem" runat="server" /><asp:FileUpload ID="File_IsServiceManagementSystem" runat="server" /> <%= GetFileListByFile_IsServiceManagementSystem %>
        <input type="hidden" id="hidFile_IsSatisfactionSurveySystem" runat="server" /><asp:FileUpload ID="File_IsSatisfactionSurveySystem" runat="server" /> <%= GetFileListByFile_IsSatisfactionSurveySystem %>
        <input type="hidden" id="hidFile_IsPublicBenefitActivities" runat="server" /><asp:FileUpload ID="File_IsPublicBenefitActivities" runat="server" /> <%= GetFileListByFile_IsPublicBenefitActivities %>
        <input type="hidden" id="hidFile_TotalTaxPayment" runat="server" /><asp:FileUpload ID="File_TotalTaxPayment" runat="server" /> <%= GetFileListByFile_TotalTaxPayment %>
        <input type="hidden" id="hidFile_IsJoiningTheAssociationOverAYear" runat="server" /><asp:FileUpload ID="File_IsJoiningTheAssociationOverAYear" runat="server" /> <%= GetFileListByFile_IsJoiningTheAssociationOverAYear %>
        <input type="hidden" id="hidFile_ParticipateInIndustryActivitiesNum" runat="server" /><asp:FileUpload ID="File_ParticipateInIndustryActivitiesNum" runat="server" /> <%= GetFileListByFile_ParticipateInIndustryActivitiesNum %>
    </form>
    <form onsubmit="return save(this);" method="post" enctype="multipart/form-data" action="SRComprehensive.aspx?method=save&amp;resourceid=<%= HttpUtility.UrlEncode(resourceid) %>">
        <input type="hidden" name="resourceid" value="<%= HttpUtility.HtmlAttributeEncode(resourceid) %>" />
        <p>企业名称 <input type="text" name="CompanyName" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CompanyName")) %>" /></p>
        <p>HasBuiltParty <input type="text" name="HasBuiltParty" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("HasBuiltParty")) %>" /> <input type="hidden" name="File_HasBuiltParty" value="<%= hidFile_HasBuiltParty.Value %>" /><input type="file" name="File_HasBuiltParty" /></p>
        <p>IsSoundCorporateSystem <input type="text" name="IsSoundCorporateSystem" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsSoundCorporateSystem")) %>" /> <input type="hidden" name="File_IsSoundCorporateSystem" value="<%= hidFile_IsSoundCorporateSystem.Value %>" /><input type="file" name="File_IsSoundCorporateSystem" /></p>
        <p>IntermediateProfessionalNum <input type="text" name="IntermediateProfessionalNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IntermediateProfessionalNum")) %>" /> <input type="hidden" name="File_IntermediateProfessionalNum" value="<%= hidFile_IntermediateProfessionalNum.Value %>" /><input type="file" name="File_IntermediateProfessionalNum" /></p>
        <p>IsEqIntermediateProfessional <input type="text" name="IsEqIntermediateProfessional" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsEqIntermediateProfessional")) %>" /> <input type="hidden" name="File_IsEqIntermediateProfessional" value="<%= hidFile_IsEqIntermediateProfessional.Value %>" /><input type="file" name="File_IsEqIntermediateProfessional" /></p>
        <p>CollegeDegreeOrAboveProjectLeaderRate <input type="text" name="CollegeDegreeOrAboveProjectLeaderRate" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CollegeDegreeOrAboveProjectLeaderRate")) %>" /> <input type="hidden" name="File_CollegeDegreeOrAboveProjectLeaderRate" value="<%= hidFile_CollegeDegreeOrAboveProjectLeaderRate.Value %>" /><input type="file" name="File_CollegeDegreeOrAboveProjectLeaderRate" /></p>
        <p>VocationalTrainingParticipationRate <input type="text" name="VocationalTrainingParticipationRate" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("VocationalTrainingParticipationRate")) %>" /> <input type="hidden" name="File_VocationalTrainingParticipationRate" value="<%= hidFile_VocationalTrainingParticipationRate.Value %>" /><input type="file" name="File_VocationalTrainingParticipationRate" /></p>
        <p>HzProjectManagerCertificateRate <input type="text" name="HzProjectManagerCertificateRate" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("HzProjectManagerCertificateRate")) %>" /> <input type="hidden" name="File_HzProjectManagerCertificateRate" value="<%= hidFile_HzProjectManagerCertificateRate.Value %>" /><input type="file" name="File_HzProjectManagerCertificateRate" /></p>
        <p>IsNationalIndustryCompetition <input type="text" name="IsNationalIndustryCompetition" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsNationalIndustryCompetition")) %>" /> <input type="hidden" name="File_IsNationalIndustryCompetition" value="<%= hidFile_IsNationalIndustryCompetition.Value %>" /><input type="file" name="File_IsNationalIndustryCompetition" /></p>
        <p>IsProvinceIndustryCompetition <input type="text" name="IsProvinceIndustryCompetition" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsProvinceIndustryCompetition")) %>" /> <input type="hidden" name="File_IsProvinceIndustryCompetition" value="<%= hidFile_IsProvinceIndustryCompetition.Value %>" /><input type="file" name="File_IsProvinceIndustryCompetition" /></p>
        <p>IsCityIndustryCompetition <input type="text" name="IsCityIndustryCompetition" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsCityIndustryCompetition")) %>" /> <input type="hidden" name="File_IsCityIndustryCompetition" value="<%= hidFile_IsCityIndustryCompetition.Value %>" /><input type="file" name="File_IsCityIndustryCompetition" /></p>
        <p>IsCityAdvancedPartyBuilding <input type="text" name="IsCityAdvancedPartyBuilding" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsCityAdvancedPartyBuilding")) %>" /> <input type="hidden" name="File_IsCityAdvancedPartyBuilding" value="<%= hidFile_IsCityAdvancedPartyBuilding.Value %>" /><input type="file" name="File_IsCityAdvancedPartyBuilding" /></p>
        <p>IsAreaAdvancedPartyBuilding <input type="text" name="IsAreaAdvancedPartyBuilding" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsAreaAdvancedPartyBuilding")) %>" /> <input type="hidden" name="File_IsAreaAdvancedPartyBuilding" value="<%= hidFile_IsAreaAdvancedPartyBuilding.Value %>" /><input type="file" name="File_IsAreaAdvancedPartyBuilding" /></p>
        <p>CreditRatingTitleLevel <input type="text" name="CreditRatingTitleLevel" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CreditRatingTitleLevel")) %>" /> <input type="hidden" name="File_CreditRatingTitleLevel" value="<%= hidFile_CreditRatingTitleLevel.Value %>" /><input type="file" name="File_CreditRatingTitleLevel" /></p>
        <p>NationalIndustryHonorNum <input type="text" name="NationalIndustryHonorNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("NationalIndustryHonorNum")) %>" /> <input type="hidden" name="File_NationalIndustryHonorNum" value="<%= hidFile_NationalIndustryHonorNum.Value %>" /><input type="file" name="File_NationalIndustryHonorNum" /></p>
        <p>ProvinceIndustryHonorNum <input type="text" name="ProvinceIndustryHonorNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ProvinceIndustryHonorNum")) %>" /> <input type="hidden" name="File_ProvinceIndustryHonorNum" value="<%= hidFile_ProvinceIndustryHonorNum.Value %>" /><input type="file" name="File_ProvinceIndustryHonorNum" /></p>
        <p>CityIndustryHonorNum <input type="text" name="CityIndustryHonorNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("CityIndustryHonorNum")) %>" /> <input type="hidden" name="File_CityIndustryHonorNum" value="<%= hidFile_CityIndustryHonorNum.Value %>" /><input type="file" name="File_CityIndustryHonorNum" /></p>
        <p>AreaIndustryHonorNum <input type="text" name="AreaIndustryHonorNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("AreaIndustryHonorNum")) %>" /> <input type="hidden" name="File_AreaIndustryHonorNum" value="<%= hidFile_AreaIndustryHonorNum.Value %>" /><input type="file" name="File_AreaIndustryHonorNum" /></p>
        <p>TaxCreditRating <input type="text" name="TaxCreditRating" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("TaxCreditRating")) %>" /> <input type="hidden" name="File_TaxCreditRating" value="<%= hidFile_TaxCreditRating.Value %>" /><input type="file" name="File_TaxCreditRating" /></p>
        <p>IsServiceManagementSystem <input type="text" name="IsServiceManagementSystem" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsServiceManagementSystem")) %>" /> <input type="hidden" name="File_IsServiceManagementSystem" value="<%= hidFile_IsServiceManagementSystem.Value %>" /><input type="file" name="File_IsServiceManagementSystem" /></p>
        <p>IsSatisfactionSurveySystem <input type="text" name="IsSatisfactionSurveySystem" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsSatisfactionSurveySystem")) %>" /> <input type="hidden" name="File_IsSatisfactionSurveySystem" value="<%= hidFile_IsSatisfactionSurveySystem.Value %>" /><input type="file" name="File_IsSatisfactionSurveySystem" /></p>
        <p>IsPublicBenefitActivities <input type="text" name="IsPublicBenefitActivities" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsPublicBenefitActivities")) %>" /> <input type="hidden" name="File_IsPublicBenefitActivities" value="<%= hidFile_IsPublicBenefitActivities.Value %>" /><input type="file" name="File_IsPublicBenefitActivities" /></p>
        <p>TotalTaxPayment <input type="text" name="TotalTaxPayment" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("TotalTaxPayment")) %>" /> <input type="hidden" name="File_TotalTaxPayment" value="<%= hidFile_TotalTaxPayment.Value %>" /><input type="file" name="File_TotalTaxPayment" /></p>
        <p>IsJoiningTheAssociationOverAYear <input type="text" name="IsJoiningTheAssociationOverAYear" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("IsJoiningTheAssociationOverAYear")) %>" /> <input type="hidden" name="File_IsJoiningTheAssociationOverAYear" value="<%= hidFile_IsJoiningTheAssociationOverAYear.Value %>" /><input type="file" name="File_IsJoiningTheAssociationOverAYear" /></p>
        <p>ParticipateInIndustryActivitiesNum <input type="text" name="ParticipateInIndustryActivitiesNum" value="<%= HttpUtility.HtmlAttributeEncode(GetValue("ParticipateInIndustryActivitiesNum")) %>" /> <input type="hidden" name="File_ParticipateInIndustryActivitiesNum" value="<%= hidFile_ParticipateInIndustryActivitiesNum.Value %>" /><input type="file" name="File_ParticipateInIndustryActivitiesNum" /></p>
        <p><% if (type != "view") { %><select name="status"><option value="0">暂存</option><option value="1">上报</option></select> <input type="submit" value="保存" /><% } %></p>
    </form>
    <script type="text/javascript">
        // 新附件先取附件组号（uploadFile）写入同名隐藏域，申报保存时文件记在这个组号下
        function save(f) {
            var group = function (e) { return f.querySelector('input[type=hidden][name=' + e.name + ']'); };
            var pending = [].filter.call(f.querySelectorAll('input[type=file]'), function (e) { return e.files.length && !group(e).value; });
            (function next() {
                var e = pending.shift();
                if (e) { SelraTra.StarRating.SRComprehensive.uploadFile(function (res) { group(e).value = unescape(res.value); next(); }); return; }
                fetch(f.action, { method: 'POST', body: new FormData(f), credentials: 'same-origin' }).then(function (r) { return r.json(); })
                    .then(function (r) { alert(r.code == 200 ? '保存成功' : r.message || '保存失败'); if (r.code == 200) location.reload(); });
            })();
            return false;
        }
    </script>
</body>
</html>
