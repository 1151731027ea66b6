namespace SelraTra.StarRating
{
    public partial class SRComprehensive
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidMemberType;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_HasBuiltParty;
        protected global::System.Web.UI.WebControls.FileUpload File_HasBuiltParty;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_IsSoundCorporateSystem;
        protected global::System.Web.UI.WebControls.FileUpload File_IsSoundCorporateSystem;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_IntermediateProfessionalNum;
        protected global::System.Web.UI.WebControls.FileUpload File_IntermediateProfessionalNum;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_IsEqIntermediateProfessional;
        protected global::System.Web.UI.WebControls.FileUpload File_IsEqIntermediateProfessional;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_CollegeDegreeOrAboveProjectLeaderRate;
        protected global::System.Web.UI.WebControls.FileUpload File_CollegeDegreeOrAboveProjectLeaderRate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_VocationalTrainingParticipationRate;
        protected global::System.Web.UI.WebControls.FileUpload File_VocationalTrainingParticipationRate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_HzProjectManagerCertificateRate;
        protected global::System.Web.UI.WebControls.FileUpload File_HzProjectManagerCertificateRate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_IsNationalIndustryCompetition;
        protected global::System.Web.UI.WebControls.FileUpload File_IsNationalIndustryCompetition;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_IsProvinceIndustryCompetition;
        protected global::System.Web.UI.WebControls.FileUpload File_IsProvinceIndustryCompetition;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_IsCityIndustryCompetition;
        protected global::System.Web.UI.WebControls.FileUpload File_IsCityIndustryCompetition;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_IsCityAdvancedPartyBuilding;
        protected global::System.Web.UI.WebControls.FileUpload File_IsCityAdvancedPartyBuilding;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_IsAreaAdvancedPartyBuilding;
        protected global::System.Web.UI.WebControls.FileUpload File_IsAreaAdvancedPartyBuilding;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_CreditRatingTitleLevel;
        protected global::System.Web.UI.WebControls.FileUpload File_CreditRatingTitleLevel;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_NationalIndustryHonorNum;
        protected global::System.Web.UI.WebControls.FileUpload File_NationalIndustryHonorNum;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_ProvinceIndustryHonorNum;
        protected global::System.Web.UI.WebControls.FileUpload File_ProvinceIndustryHonorNum;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_CityIndustryHonorNum;
        protected global::System.Web.UI.WebControls.FileUpload File_CityIndustryHonorNum;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_AreaIndustryHonorNum;
        protected global::System.Web.UI.WebControls.FileUpload File_AreaIndustryHonorNum;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_TaxCreditRating;
        protected global::System.Web.UI.WebControls.FileUpload File_TaxCreditRating;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_IsServiceManagementSystem;
        protected global::System.Web.UI.WebControls.FileUpload File_IsServiceManagementSystem;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_IsSatisfactionSurveySystem;
        protected global::System.Web.UI.WebControls.FileUpload File_IsSatisfactionSurveySystem;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_IsPublicBenefitActivities;
        protected global::System.Web.UI.WebControls.FileUpload File_IsPublicBenefitActivities;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_TotalTaxPayment;
        protected global::System.Web.UI.WebControls.FileUpload File_TotalTaxPayment;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_IsJoiningTheAssociationOverAYear;
        protected global::System.Web.UI.WebControls.FileUpload File_IsJoiningTheAssociationOverAYear;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFile_ParticipateInIndustryActivitiesNum;
        protected global::System.Web.UI.WebControls.FileUpload File_ParticipateInIndustryActivitiesNum;
    }
}
