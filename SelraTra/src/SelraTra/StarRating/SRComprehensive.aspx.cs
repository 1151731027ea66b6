/*
 * Serves the comprehensive star rating registration form for one resource: it shows a member's
 * existing record, and when the query string has method=save it accepts a multipart post of fields
 * and attachments. Page_Load looks up the session member's record for resourceid. On save,
 * AddFileList sorts the posted files by form field and hands each batch to AddFile, which checks
 * permission, count, size and type, writes the files to disk and records them; SRCSave then stores
 * the fields and the reply is JSON. On display, the record goes into row, each File_ column is
 * copied into a hidden field and ViewState, and members who do not own it are redirected. The
 * markup then reads row through GetValue, GetSelValue and the GetFileListBy properties, and the
 * Ajax uploadFile method hands the browser a fresh file group ID.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Tools;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Newtonsoft.Json;

namespace SelraTra.StarRating
{
    public partial class SRComprehensive : SelraTra.Common.BasePage
    {
        #region 变量定义

        /// <summary>
        /// Data-access object for the star rating records; every lookup and the save on this page
        /// go through it, with filters passed as text that begins with " and ".
        /// </summary>
        private RegisterManager.Activity.WebResourceStarRating bllStarRating = new RegisterManager.Activity.WebResourceStarRating("Register_WebResourceActivity_StarRating_Comprehensive");

        /// <summary>
        /// Holds the record loaded in Page_Load when the member already has one for resourceid;
        /// GetValue, GetSelValue and GetFileStr read it only while isGet is true.
        /// </summary>
        protected DataRow row;
        protected DataRow row2; //主体报名属性
        protected DataRow row3;
        /// <summary>
        /// Read from the query string; the save branch declares a local id that hides this field,
        /// so the save uses activityID instead.
        /// </summary>
        protected string id = string.Empty;
        /// <summary>
        /// Set to "view" when the loaded record's Status is in ReportingStatusArr; otherwise it
        /// keeps the query string value, which may be null.
        /// </summary>
        protected string type = string.Empty;
        protected string UserID = string.Empty;
        protected string resourceid = string.Empty;
        /// <summary>
        /// Allowed upload extensions, each with its dot and separated by '|'; IsAllowedFileType
        /// splits this list, and the rejection message shows it as written.
        /// </summary>
        protected string fileTypes = ".zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif";
        /// <summary>
        /// Set true once Page_Load loads an existing record, which switches the value readers from
        /// row2 to row.
        /// </summary>
        private bool isGet = false;
        private bool isGet2 = false;

        /// <summary>
        /// Record statuses for which Page_Load forces type to "view".
        /// </summary>
        private string[] ReportingStatusArr = new string[] { "2", "3", "5" };

        #endregion 变量定义

        /// <summary>
        /// The base page initialization runs only when the session has no WEBUserID; for a
        /// signed-in member base.OnInit is not called.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            if (Session["WEBUserID"] == null)
            {
                base.OnInit(e);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this page class with AjaxPro so the client can call the AjaxMethod
            // uploadFile below.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(SRComprehensive));
            String webMemberName = string.Empty;
            // The member ID comes from the session and is put into the lookup filters below, and
            // it is compared with the record's MemberID.
            UserID = Session["WEBUserID"].ToString();//获取用户ID
            String method = Request.QueryString["method"];
            id = Request.QueryString["id"];
            type = Request.QueryString["type"];
            resourceid = Request.QueryString["resourceid"];

            // A multipart save post can carry resourceid in the body rather than the URL, so the
            // form value is used when the query string lacks it.
            if (string.IsNullOrWhiteSpace(resourceid))
                resourceid = Request.Form["resourceid"];

            if (isGet && row != null && ReportingStatusArr.Contains(row["Status"].ToString()))
                type = "view";

            // Stays "0" when the member has no record for this resource; the display branch then
            // skips loading, and the save passes it to SRCSave as the record ID.
            string activityID = "0";

            // resourceid goes through CNullToInt64 before it is put into the filter text, while
            // UserID is inserted as read from the session.
            DataTable dt = bllStarRating.GetInfoByQurey(" and B.MemberID=" + UserID + " and C.ID=" + PublicFuction.CNullToInt64(resourceid));

            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                activityID = dt.Rows[0]["ID"].ToString();

            #region 保存报名信息

            // method=save is the form's multipart post; every path through it ends the response,
            // so the display code never runs during a save.
            if (method == "save")
            {
                ReturnE e1 = new ReturnE() { code = 200, message = "成功" };

                #region 保存报名信息   
                HttpFileCollection files = HttpContext.Current.Request.Files; //获取所有的文件集合
                // Files are stored before the fields, and a failure in any attachment group
                // returns its message as JSON before SRCSave runs.
                e1 = AddFileList(files, Request.Form);//添加报名者上传的文件
                if (e1.code < 0)
                {
                    Response.Write(JsonConvert.SerializeObject(new { code = e1.code, message = e1.message }));
                    // Response.End stops the request here, so nothing below runs after a failed
                    // upload.
                    Response.End();
                }

                // The status is parsed with CNullToInt and passed to SRCSave separately, although
                // the field table below also contains the raw form value.
                int status = PublicFuction.CNullToInt(Request.Form["status"]);
                System.Collections.Hashtable ht = new System.Collections.Hashtable();

                // Every posted field except "extend" goes to SRCSave, including the File_ group
                // IDs and resourceid.
                string[] keys = Request.Form.AllKeys;
                foreach (string key in keys)
                    if (key != "extend")
                        ht.Add(key, Request.Form[key]);

                // This local hides the id field; it starts as the existing record ID (or "0"),
                // SRCSave receives it by ref, and the value it holds afterwards is returned to the
                // client.
                string id = activityID;
                COSystemLib.Base.ReturnCode returnCode = bllStarRating.SRCSave(ht, ref id, webMemberName, status);
                Response.Write(JsonConvert.SerializeObject(new { code = 200, id = id }));
                Response.End();

                #endregion
            }

            #endregion

            #region  初始化 当前报名  显示

            else
            {
                // The form is filled in only for a member who already has a record for this
                // resource; otherwise the page renders empty with isGet false.
                if (activityID != "0")
                {
                    isGet = true;
                    DataTable mydt = bllStarRating.GetInfoByResourceActivityID(activityID);
                    if (mydt != null && mydt.Rows != null && mydt.Rows.Count > 0)
                    {
                        row = mydt.Rows[0];

                        if (ReportingStatusArr.Contains(row["Status"].ToString()))
                            type = "view";

                        #region 表单赋值

                        // Each File_ column holds an attachment group ID. The hidden field posts
                        // it back with the form so that AddFile saves into the same group, and the
                        // Int64 copy in ViewState is what GetFileStr reads to list that group's
                        // files.
                        hidFile_HasBuiltParty.Value = row["File_HasBuiltParty"].ToString();
                        this.ViewState["File_HasBuiltParty"] = PublicFuction.CNullToInt64(row["File_HasBuiltParty"].ToString());
                        hidFile_IsSoundCorporateSystem.Value = row["File_IsSoundCorporateSystem"].ToString();
                        this.ViewState["File_IsSoundCorporateSystem"] = PublicFuction.CNullToInt64(row["File_IsSoundCorporateSystem"].ToString());
                        hidFile_IntermediateProfessionalNum.Value = row["File_IntermediateProfessionalNum"].ToString();
                        this.ViewState["File_IntermediateProfessionalNum"] = PublicFuction.CNullToInt64(row["File_IntermediateProfessionalNum"].ToString());
                        hidFile_IsEqIntermediateProfessional.Value = row["File_IsEqIntermediateProfessional"].ToString();
                        this.ViewState["File_IsEqIntermediateProfessional"] = PublicFuction.CNullToInt64(row["File_IsEqIntermediateProfessional"].ToString());
                        hidFile_CollegeDegreeOrAboveProjectLeaderRate.Value = row["File_CollegeDegreeOrAboveProjectLeaderRate"].ToString();
                        this.ViewState["File_CollegeDegreeOrAboveProjectLeaderRate"] = PublicFuction.CNullToInt64(row["File_CollegeDegreeOrAboveProjectLeaderRate"].ToString());
                        hidFile_VocationalTrainingParticipationRate.Value = row["File_VocationalTrainingParticipationRate"].ToString();
                        this.ViewState["File_VocationalTrainingParticipationRate"] = PublicFuction.CNullToInt64(row["File_VocationalTrainingParticipationRate"].ToString());
                        hidFile_HzProjectManagerCertificateRate.Value = row["File_HzProjectManagerCertificateRate"].ToString();
                        this.ViewState["File_HzProjectManagerCertificateRate"] = PublicFuction.CNullToInt64(row["File_HzProjectManagerCertificateRate"].ToString());
                        hidFile_IsNationalIndustryCompetition.Value = row["File_IsNationalIndustryCompetition"].ToString();
                        this.ViewState["File_IsNationalIndustryCompetition"] = PublicFuction.CNullToInt64(row["File_IsNationalIndustryCompetition"].ToString());
                        hidFile_IsProvinceIndustryCompetition.Value = row["File_IsProvinceIndustryCompetition"].ToString();
                        this.ViewState["File_IsProvinceIndustryCompetition"] = PublicFuction.CNullToInt64(row["File_IsProvinceIndustryCompetition"].ToString());
                        hidFile_IsCityIndustryCompetition.Value = row["File_IsCityIndustryCompetition"].ToString();
                        this.ViewState["File_IsCityIndustryCompetition"] = PublicFuction.CNullToInt64(row["File_IsCityIndustryCompetition"].ToString());
                        hidFile_IsCityAdvancedPartyBuilding.Value = row["File_IsCityAdvancedPartyBuilding"].ToString();
                        this.ViewState["File_IsCityAdvancedPartyBuilding"] = PublicFuction.CNullToInt64(row["File_IsCityAdvancedPartyBuilding"].ToString());
                        hidFile_IsAreaAdvancedPartyBuilding.Value = row["File_IsAreaAdvancedPartyBuilding"].ToString();
                        this.ViewState["File_IsAreaAdvancedPartyBuilding"] = PublicFuction.CNullToInt64(row["File_IsAreaAdvancedPartyBuilding"].ToString());
                        hidFile_CreditRatingTitleLevel.Value = row["File_CreditRatingTitleLevel"].ToString();
                        this.ViewState["File_CreditRatingTitleLevel"] = PublicFuction.CNullToInt64(row["File_CreditRatingTitleLevel"].ToString());
                        hidFile_NationalIndustryHonorNum.Value = row["File_NationalIndustryHonorNum"].ToString();
                        this.ViewState["File_NationalIndustryHonorNum"] = PublicFuction.CNullToInt64(row["File_NationalIndustryHonorNum"].ToString());
                        hidFile_ProvinceIndustryHonorNum.Value = row["File_ProvinceIndustryHonorNum"].ToString();
                        this.ViewState["File_ProvinceIndustryHonorNum"] = PublicFuction.CNullToInt64(row["File_ProvinceIndustryHonorNum"].ToString());
                        hidFile_CityIndustryHonorNum.Value = row["File_CityIndustryHonorNum"].ToString();
                        this.ViewState["File_CityIndustryHonorNum"] = PublicFuction.CNullToInt64(row["File_CityIndustryHonorNum"].ToString());
                        hidFile_AreaIndustryHonorNum.Value = row["File_AreaIndustryHonorNum"].ToString();
                        this.ViewState["File_AreaIndustryHonorNum"] = PublicFuction.CNullToInt64(row["File_AreaIndustryHonorNum"].ToString());
                        hidFile_TaxCreditRating.Value = row["File_TaxCreditRating"].ToString();
                        this.ViewState["File_TaxCreditRating"] = PublicFuction.CNullToInt64(row["File_TaxCreditRating"].ToString());
                        hidFile_IsServiceManagementSystem.Value = row["File_IsServiceManagementSystem"].ToString();
                        this.ViewState["File_IsServiceManagementSystem"] = PublicFuction.CNullToInt64(row["File_IsServiceManagementSystem"].ToString());
                        hidFile_IsSatisfactionSurveySystem.Value = row["File_IsSatisfactionSurveySystem"].ToString();
                        this.ViewState["File_IsSatisfactionSurveySystem"] = PublicFuction.CNullToInt64(row["File_IsSatisfactionSurveySystem"].ToString());
                        hidFile_IsPublicBenefitActivities.Value = row["File_IsPublicBenefitActivities"].ToString();
                        this.ViewState["File_IsPublicBenefitActivities"] = PublicFuction.CNullToInt64(row["File_IsPublicBenefitActivities"].ToString());
                        hidFile_TotalTaxPayment.Value = row["File_TotalTaxPayment"].ToString();
                        this.ViewState["File_TotalTaxPayment"] = PublicFuction.CNullToInt64(row["File_TotalTaxPayment"].ToString());
                        hidFile_IsJoiningTheAssociationOverAYear.Value = row["File_IsJoiningTheAssociationOverAYear"].ToString();
                        this.ViewState["File_IsJoiningTheAssociationOverAYear"] = PublicFuction.CNullToInt64(row["File_IsJoiningTheAssociationOverAYear"].ToString());
                        hidFile_ParticipateInIndustryActivitiesNum.Value = row["File_ParticipateInIndustryActivitiesNum"].ToString();
                        this.ViewState["File_ParticipateInIndustryActivitiesNum"] = PublicFuction.CNullToInt64(row["File_ParticipateInIndustryActivitiesNum"].ToString());

                        #endregion

                        // The loaded record must belong to the session member; otherwise an alert
                        // script redirects to TrainingReg and the response ends before the form
                        // renders.
                        if (PublicFuction.CNullToStr(row["MemberID"]) != UserID)
                        {
                            // An application at the site root reports "/", which becomes "" so the
                            // target is "/TrainingReg" rather than "//TrainingReg"; under
                            // "/SelraTra" it is "/SelraTra/TrainingReg".
                            string ApplicationPath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;

                            Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                            Response.Write("window.location='" + ApplicationPath + "/TrainingReg'");
                            Response.Write("</script>");
                            Response.End();
                        }

                        // hidID carries the record ID back to the client with the form.
                        hidID.Value = row["ID"].ToString();
                    }
                }
            }

            #endregion
        }

        #region 公共操作方法

        /// <summary>
        /// Sorts the posted files into one list per File_ field, then runs AddFile on each list in
        /// a fixed order and returns the first failure. Groups handled before a failing one have
        /// already been written to disk and recorded.
        /// </summary>
        public ReturnE AddFileList(HttpFileCollection files, System.Collections.Specialized.NameValueCollection data)
        {
            ReturnE e = new ReturnE() { code = 200, message = "成功" };

            List<HttpPostedFile> hasBuiltPartyList = new List<HttpPostedFile>();
            List<HttpPostedFile> isSoundCorporateSystemList = new List<HttpPostedFile>();
            List<HttpPostedFile> intermediateProfessionalNumList = new List<HttpPostedFile>();
            List<HttpPostedFile> isEqIntermediateProfessionalList = new List<HttpPostedFile>();
            List<HttpPostedFile> collegeDegreeOrAboveProjectLeaderRateList = new List<HttpPostedFile>();
            List<HttpPostedFile> vocationalTrainingParticipationRateList = new List<HttpPostedFile>();
            List<HttpPostedFile> hzProjectManagerCertificateRateList = new List<HttpPostedFile>();
            List<HttpPostedFile> isNationalIndustryCompetitionList = new List<HttpPostedFile>();
            List<HttpPostedFile> isProvinceIndustryCompetitionList = new List<HttpPostedFile>();
            List<HttpPostedFile> isCityIndustryCompetitionList = new List<HttpPostedFile>();
            List<HttpPostedFile> isCityAdvancedPartyBuildingList = new List<HttpPostedFile>();
            List<HttpPostedFile> isAreaAdvancedPartyBuildingList = new List<HttpPostedFile>();
            List<HttpPostedFile> creditRatingTitleLevelList = new List<HttpPostedFile>();
            List<HttpPostedFile> nationalIndustryHonorNumList = new List<HttpPostedFile>();
            List<HttpPostedFile> provinceIndustryHonorNumList = new List<HttpPostedFile>();
            List<HttpPostedFile> cityIndustryHonorNumList = new List<HttpPostedFile>();
            List<HttpPostedFile> areaIndustryHonorNumList = new List<HttpPostedFile>();
            List<HttpPostedFile> taxCreditRatingList = new List<HttpPostedFile>();
            List<HttpPostedFile> isServiceManagementSystemList = new List<HttpPostedFile>();
            List<HttpPostedFile> isSatisfactionSurveySystemList = new List<HttpPostedFile>();
            List<HttpPostedFile> isPublicBenefitActivitiesList = new List<HttpPostedFile>();
            List<HttpPostedFile> totalTaxPaymentList = new List<HttpPostedFile>();
            List<HttpPostedFile> isJoiningTheAssociationOverAYearList = new List<HttpPostedFile>();
            List<HttpPostedFile> participateInIndustryActivitiesNumList = new List<HttpPostedFile>();

            if (files.Count > 0)
            {
                // Enumerating an HttpFileCollection yields one key per posted file, repeated when
                // several files share a field name, so the running index i picks the matching
                // file; files[key] would give only the first. Example: two files under
                // File_TaxCreditRating at positions 3 and 4 both land in taxCreditRatingList.
                int i = 0;
                foreach (string key in files)
                {
                    // File inputs left empty post a part with a blank FileName; these are skipped
                    // so they neither count toward the five-file limit nor fail the type check.
                    if (key == "File_HasBuiltParty" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        hasBuiltPartyList.Add(files[i]);

                    if (key == "File_IsSoundCorporateSystem" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        isSoundCorporateSystemList.Add(files[i]);

                    if (key == "File_IntermediateProfessionalNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        intermediateProfessionalNumList.Add(files[i]);

                    if (key == "File_IsEqIntermediateProfessional" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        isEqIntermediateProfessionalList.Add(files[i]);

                    if (key == "File_CollegeDegreeOrAboveProjectLeaderRate" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        collegeDegreeOrAboveProjectLeaderRateList.Add(files[i]);

                    if (key == "File_VocationalTrainingParticipationRate" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        vocationalTrainingParticipationRateList.Add(files[i]);

                    if (key == "File_HzProjectManagerCertificateRate" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        hzProjectManagerCertificateRateList.Add(files[i]);

                    if (key == "File_IsNationalIndustryCompetition" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        isNationalIndustryCompetitionList.Add(files[i]);

                    if (key == "File_IsProvinceIndustryCompetition" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        isProvinceIndustryCompetitionList.Add(files[i]);

                    if (key == "File_IsCityIndustryCompetition" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        isCityIndustryCompetitionList.Add(files[i]);

                    if (key == "File_IsCityAdvancedPartyBuilding" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        isCityAdvancedPartyBuildingList.Add(files[i]);

                    if (key == "File_IsAreaAdvancedPartyBuilding" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        isAreaAdvancedPartyBuildingList.Add(files[i]);

                    if (key == "File_CreditRatingTitleLevel" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        creditRatingTitleLevelList.Add(files[i]);

                    if (key == "File_NationalIndustryHonorNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        nationalIndustryHonorNumList.Add(files[i]);

                    if (key == "File_ProvinceIndustryHonorNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        provinceIndustryHonorNumList.Add(files[i]);

                    if (key == "File_CityIndustryHonorNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        cityIndustryHonorNumList.Add(files[i]);

                    if (key == "File_AreaIndustryHonorNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        areaIndustryHonorNumList.Add(files[i]);

                    if (key == "File_TaxCreditRating" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        taxCreditRatingList.Add(files[i]);

                    if (key == "File_IsServiceManagementSystem" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        isServiceManagementSystemList.Add(files[i]);

                    if (key == "File_IsSatisfactionSurveySystem" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        isSatisfactionSurveySystemList.Add(files[i]);

                    if (key == "File_IsPublicBenefitActivities" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        isPublicBenefitActivitiesList.Add(files[i]);

                    if (key == "File_TotalTaxPayment" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        totalTaxPaymentList.Add(files[i]);

                    if (key == "File_IsJoiningTheAssociationOverAYear" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        isJoiningTheAssociationOverAYearList.Add(files[i]);

                    if (key == "File_ParticipateInIndustryActivitiesNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        participateInIndustryActivitiesNumList.Add(files[i]);

                    i++;
                }
            }

            // Each group ID comes from the matching form field, which is either the hidden value
            // set in Page_Load or one fetched through the Ajax uploadFile; a negative code stops
            // the chain at the first failing group.
            e = AddFile(hasBuiltPartyList, Request.Form["File_HasBuiltParty"]);
            if (e.code < 0) return e;

            e = AddFile(isSoundCorporateSystemList, Request.Form["File_IsSoundCorporateSystem"]);
            if (e.code < 0) return e;

            e = AddFile(intermediateProfessionalNumList, Request.Form["File_IntermediateProfessionalNum"]);
            if (e.code < 0) return e;

            e = AddFile(isEqIntermediateProfessionalList, Request.Form["File_IsEqIntermediateProfessional"]);
            if (e.code < 0) return e;

            e = AddFile(collegeDegreeOrAboveProjectLeaderRateList, Request.Form["File_CollegeDegreeOrAboveProjectLeaderRate"]);
            if (e.code < 0) return e;

            e = AddFile(vocationalTrainingParticipationRateList, Request.Form["File_VocationalTrainingParticipationRate"]);
            if (e.code < 0) return e;

            e = AddFile(hzProjectManagerCertificateRateList, Request.Form["File_HzProjectManagerCertificateRate"]);
            if (e.code < 0) return e;

            e = AddFile(isNationalIndustryCompetitionList, Request.Form["File_IsNationalIndustryCompetition"]);
            if (e.code < 0) return e;

            e = AddFile(isProvinceIndustryCompetitionList, Request.Form["File_IsProvinceIndustryCompetition"]);
            if (e.code < 0) return e;

            e = AddFile(isCityIndustryCompetitionList, Request.Form["File_IsCityIndustryCompetition"]);
            if (e.code < 0) return e;

            e = AddFile(isCityAdvancedPartyBuildingList, Request.Form["File_IsCityAdvancedPartyBuilding"]);
            if (e.code < 0) return e;

            e = AddFile(isAreaAdvancedPartyBuildingList, Request.Form["File_IsAreaAdvancedPartyBuilding"]);
            if (e.code < 0) return e;

            e = AddFile(creditRatingTitleLevelList, Request.Form["File_CreditRatingTitleLevel"]);
            if (e.code < 0) return e;

            e = AddFile(nationalIndustryHonorNumList, Request.Form["File_NationalIndustryHonorNum"]);
            if (e.code < 0) return e;

            e = AddFile(provinceIndustryHonorNumList, Request.Form["File_ProvinceIndustryHonorNum"]);
            if (e.code < 0) return e;

            e = AddFile(cityIndustryHonorNumList, Request.Form["File_CityIndustryHonorNum"]);
            if (e.code < 0) return e;

            e = AddFile(areaIndustryHonorNumList, Request.Form["File_AreaIndustryHonorNum"]);
            if (e.code < 0) return e;

            e = AddFile(taxCreditRatingList, Request.Form["File_TaxCreditRating"]);
            if (e.code < 0) return e;

            e = AddFile(isServiceManagementSystemList, Request.Form["File_IsServiceManagementSystem"]);
            if (e.code < 0) return e;

            e = AddFile(isSatisfactionSurveySystemList, Request.Form["File_IsSatisfactionSurveySystem"]);
            if (e.code < 0) return e;

            e = AddFile(isPublicBenefitActivitiesList, Request.Form["File_IsPublicBenefitActivities"]);
            if (e.code < 0) return e;

            e = AddFile(totalTaxPaymentList, Request.Form["File_TotalTaxPayment"]);
            if (e.code < 0) return e;

            e = AddFile(isJoiningTheAssociationOverAYearList, Request.Form["File_IsJoiningTheAssociationOverAYear"]);
            if (e.code < 0) return e;

            e = AddFile(participateInIndustryActivitiesNumList, Request.Form["File_ParticipateInIndustryActivitiesNum"]);
            if (e.code < 0) return e;

            return e;
        }

        /// <summary>
        /// Checks one field's files and stores them under the group ID fileId. It returns code -1
        /// with a message on the first rule broken and 200 otherwise, including when the list is
        /// empty.
        /// </summary>
        public ReturnE AddFile(List<HttpPostedFile> list, string fileId)
        {
            ReturnE E = new ReturnE() { code = 200, message = "成功" };
            //附件组须是新取的组（尚无文件）或本人这份申报中的附件组
            long group = PublicFuction.CNullToInt64(fileId);
            // The record is queried again on each call, and every column whose name starts with
            // File_ is compared with the group. Example: a group of 57 that IfExistFile reports as
            // existing, with no File_ column equal to 57, is refused; a group of 0 skips the test.
            if (group != 0 && new SystemFile().IfExistFile(fileId) && !bllStarRating.GetInfoByQurey(" and B.MemberID=" + UserID + " and C.ID=" + PublicFuction.CNullToInt64(resourceid)).Select()
                .Any(r => r.Table.Columns.Cast<DataColumn>().Any(c => c.ColumnName.StartsWith("File_") && PublicFuction.CNullToInt64(r[c]) == group)))
                return new ReturnE() { code = -1, message = "无权操作该文件" };
            #region 报名者上传的文件

            // An empty list returns success without touching the disk, so a field with no new
            // files leaves its group as it is.
            if (list.Count() > 0)
            {
                int FiileCount = list.Count;//文件数量

                // Six or more files under one field reject the whole group before anything is
                // saved.
                if (FiileCount > 5)
                    return new ReturnE() { code = -1, message = "一次最多只能上传五个文件！" };

                //验证文件大小和类型
                int FileSizeNum = 0;
                int fileTypesNum = 0;
                // All files are checked before any is saved, so one bad file rejects the whole
                // group; the message reports how many failed, not which ones.
                foreach (HttpPostedFile theFile in list)
                {
                    HttpPostedFile File = theFile;
                    // 104857600 bytes is 100 × 1024 × 1024, the 100M named in the message; only a
                    // file strictly larger than this counts as too big.
                    if (File.ContentLength > 104857600)
                        FileSizeNum += 1;
                    if (!IsAllowedFileType(File.FileName))
                        fileTypesNum += 1;
                };

                string FileSizeErrMsg = FileSizeNum > 0 ? string.Concat("有", FileSizeNum, "个文件超出100M") : "";
                string fileTypesErrMsg = fileTypesNum > 0 ? string.Concat("有", fileTypesNum, "个文件超出范围，请上传", fileTypes, "类型文件。") : "";

                // The two messages are joined with "。"; for example, two oversized files and no
                // bad type give "有2个文件超出100M。".
                if (FileSizeNum > 0 || fileTypesNum > 0)
                    return new ReturnE() { code = -1, message = (FileSizeErrMsg + "。" + fileTypesErrMsg) };

                //验证文件大小和类型 end
                DataTable fileDT = new SystemParamValue().SelectFilePath(2010);
                // The storage root is the first cell of the parameter lookup. The relative path is
                // appended to it without a separator, so the root value needs its own trailing
                // separator for files to land beneath it.
                string sPath = PublicFuction.CNullToStr(fileDT.Rows[0][0]);
                // Files go into a folder named after the current year and month in yyyyMM form,
                // which is created the first time it is needed.
                string FilePathInfo = "upload/file/public/" + DateTime.Now.ToString("yyyyMM") + "/";
                if (!Directory.Exists(sPath + FilePathInfo))
                {
                    Directory.CreateDirectory(sPath + FilePathInfo);
                }

                foreach (HttpPostedFile theFile in list)
                {
                    HttpPostedFile File = theFile;
                    // Path.GetFileName drops any client-side directory included in FileName,
                    // leaving only the name that is kept in the record.
                    string FileName = Path.GetFileName(File.FileName);
                    // The name on disk is a 32-hex-digit GUID plus the lowercased extension, so
                    // uploads with the same name never overwrite each other; "Plan.PDF" is stored
                    // as a GUID ending in ".pdf", while the record keeps "Plan.PDF".
                    string StoredName = Guid.NewGuid().ToString("N") + Path.GetExtension(FileName).ToLowerInvariant();
                    File.SaveAs(sPath + FilePathInfo + StoredName);
                    // The record stores the path relative to the storage root, filed under the
                    // group fileId.
                    AddFileToData(fileId, FileName, FilePathInfo + StoredName, File.ContentLength.ToString());
                }
            }
            #endregion
            return E;
        }

        /// <summary>
        /// Compares the extension, dot included, case-insensitively with each entry of fileTypes:
        /// "A.JPG" passes as ".jpg", a name without an extension fails, and "a.tar.gz" is judged by
        /// ".gz" alone and fails.
        /// </summary>
        private bool IsAllowedFileType(string fileName)
        {
            string ext = Path.GetExtension(fileName);
            if (string.IsNullOrEmpty(ext))
                return false;
            return fileTypes.Split('|').Any(t => string.Equals(t, ext, StringComparison.OrdinalIgnoreCase));
        }
        #endregion

        #region 取值方法

        /// <summary>
        /// 为输入框等控件赋值
        /// </summary>
        /// <param name="colName">字段名</param>
        /// <returns>字段值</returns>
        protected string GetValue(string colName)
        {
            // With a loaded record, a column that does not exist makes the DataRow indexer throw;
            // in the row2 path, the column is checked first and a missing one yields "".
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                string val = "";
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            val = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
                return val;
            }
            return "";
        }

        /// <summary>
        /// 为输入框等控件赋值
        /// </summary>
        /// <param name="colName">字段名</param>
        /// <returns>字段值</returns>
        protected string GetValue(string colName, int type)
        {
            // Sets the default returned for empty values: "0" for type 1, "0.00" for type 2, and
            // "" for any other type.
            string val = "";
            if (type == 1)
            {
                val = "0";
            }
            else if (type == 2)
            {
                val = "0.00";
            }
            if (isGet)
            {
                if (row != null)
                {
                    // A record value is returned only when it is non-empty; for example, type 2
                    // with an empty column returns "0.00".
                    if (PublicFuction.CNullToStr(row[colName]).Length > 0)
                        return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        // Unlike the row path, a row2 value replaces the default even when it is
                        // empty.
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            val = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
            }
            return val;
        }

        /// <summary>
        /// 为select控件赋值
        /// </summary>
        /// <param name="colName">控件名</param>
        /// <param name="val">值</param>
        /// <returns></returns>
        protected string GetSelValue(string colName, string val)
        {
            // Returns the attribute text for an option tag: with a loaded record, the option whose
            // value equals the stored one is selected; without a record, the option with an empty
            // value is selected.
            if (isGet)
            {
                if (row != null)
                {
                    string key = PublicFuction.CNullToStr(row[colName]);

                    if (key == val)
                        return "selected=\"selected\"";
                }
            }
            else
            {
                if (string.IsNullOrEmpty(val))
                    return "selected=\"selected\"";
            }
            return "";
        }

        #endregion 取值方法

        #region 附加方法

        /// <summary>
        /// With a loaded record whose Status is anything other than "0" or "1", the view-list
        /// variant is used; otherwise the edit-list variant is used. This test covers more statuses
        /// than ReportingStatusArr, so status "4" also picks the view variant while type stays
        /// unchanged. The group ID comes from the ViewState entry that Page_Load stored under
        /// FileID.
        /// </summary>
        public string GetFileStr(string FileID)
        {
            return isGet && row != null && row["Status"].ToString() != "0" && row["Status"].ToString() != "1" ?
                   new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(this.ViewState[FileID])) :
                   new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(this.ViewState[FileID]));
        }

        /// <summary>
        /// Each property passes a File_ key that has to match a ViewState key set in Page_Load for
        /// its group to be found.
        /// </summary>
        public string GetFileListByFile_HasBuiltParty { get { return GetFileStr("File_HasBuiltParty"); } }
        public string GetFileListByFile_IsSoundCorporateSystem { get { return GetFileStr("File_IsSoundCorporateSystem"); } }
        public string GetFileListByFile_IntermediateProfessionalNum { get { return GetFileStr("File_IntermediateProfessionalNum"); } }
        public string GetFileListByFile_IsEqIntermediateProfessional { get { return GetFileStr("File_IsEqIntermediateProfessional"); } }
        public string GetFileListByFile_CollegeDegreeOrAboveProjectLeaderRate { get { return GetFileStr("File_CollegeDegreeOrAboveProjectLeaderRate"); } }
        public string GetFileListByFile_VocationalTrainingParticipationRate { get { return GetFileStr("File_VocationalTrainingParticipationRate"); } }
        public string GetFileListByFile_HzProjectManagerCertificateRate { get { return GetFileStr("File_HzProjectManagerCertificateRate"); } }
        public string GetFileListByFile_IsNationalIndustryCompetition { get { return GetFileStr("File_IsNationalIndustryCompetition"); } }
        public string GetFileListByFile_IsProvinceIndustryCompetition { get { return GetFileStr("File_IsProvinceIndustryCompetition"); } }
        public string GetFileListByFile_IsCityIndustryCompetition { get { return GetFileStr("File_IsCityIndustryCompetition"); } }
        public string GetFileListByFile_IsCityAdvancedPartyBuilding { get { return GetFileStr("File_IsCityAdvancedPartyBuilding"); } }
        public string GetFileListByFile_IsAreaAdvancedPartyBuilding { get { return GetFileStr("File_IsAreaAdvancedPartyBuilding"); } }
        public string GetFileListByFile_CreditRatingTitleLevel { get { return GetFileStr("File_CreditRatingTitleLevel"); } }
        public string GetFileListByFile_NationalIndustryHonorNum { get { return GetFileStr("File_NationalIndustryHonorNum"); } }
        public string GetFileListByFile_ProvinceIndustryHonorNum { get { return GetFileStr("File_ProvinceIndustryHonorNum"); } }
        public string GetFileListByFile_CityIndustryHonorNum { get { return GetFileStr("File_CityIndustryHonorNum"); } }
        public string GetFileListByFile_AreaIndustryHonorNum { get { return GetFileStr("File_AreaIndustryHonorNum"); } }
        public string GetFileListByFile_TaxCreditRating { get { return GetFileStr("File_TaxCreditRating"); } }
        public string GetFileListByFile_IsServiceManagementSystem { get { return GetFileStr("File_IsServiceManagementSystem"); } }
        public string GetFileListByFile_IsSatisfactionSurveySystem { get { return GetFileStr("File_IsSatisfactionSurveySystem"); } }
        public string GetFileListByFile_IsPublicBenefitActivities { get { return GetFileStr("File_IsPublicBenefitActivities"); } }
        public string GetFileListByFile_TotalTaxPayment { get { return GetFileStr("File_TotalTaxPayment"); } }
        public string GetFileListByFile_IsJoiningTheAssociationOverAYear { get { return GetFileStr("File_IsJoiningTheAssociationOverAYear"); } }
        public string GetFileListByFile_ParticipateInIndustryActivitiesNum { get { return GetFileStr("File_ParticipateInIndustryActivitiesNum"); } }

        /// <summary>
        /// 上传文件，返回文件ID
        /// </summary>
        /// <param name="FileID"></param>
        /// <returns></returns>
        private long uploadFile(long FileID)
        {
            // An ID of zero or less is replaced by a fresh one from getFileId, so the caller
            // always gets back the group the upload went into.
            FileID = FileID <= 0 ? new SystemFile().getFileId() : FileID;
            FileUoload up = new FileUoload
            {
                EncryptFlag = false,
                SetSavePath = Path.DirectorySeparatorChar + "upload" + Path.DirectorySeparatorChar + "file" + Path.DirectorySeparatorChar + "public" + Path.DirectorySeparatorChar
            };
            up.Uoload(FileID);
            return FileID;
        }

        /// <summary>
        /// 文件入库
        /// </summary>
        private void AddFileToData(string fileId, string fileName, string fileUrl, string fileLength)
        {
            Hashtable ht = new Hashtable();
            // CreateUserID is stored as 0 rather than the member ID, and DateTime is stored as a
            // formatted string.
            ht.Add("CreateUserID", 0);
            ht.Add("FileID", fileId);
            ht.Add("FileName", fileName);
            ht.Add("URL", fileUrl);
            ht.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ht.Add("FileSize", fileLength);
            new SystemFile().Add(ht);
        }

        /// <summary>
        /// 提前上传文件获取ID
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string uploadFile()
        {
            // Allocates a group ID without storing any file. The returned ID can be sent back in a
            // File_ field, and AddFile accepts a nonzero group that IfExistFile does not report as
            // existing.
            long FileID = new SystemFile().getFileId();

            return PublicFunction.escape(PublicFuction.CNullToStr(FileID));
        }

        #endregion 附加方法

        /// <summary>
        /// Result type for the upload steps: code 200 with 成功 on success, or -1 with a message for
        /// the user on failure; callers test for code &lt; 0.
        /// </summary>
        public class ReturnE
        {
            public int code;
            public string message;
        }
    }
}
