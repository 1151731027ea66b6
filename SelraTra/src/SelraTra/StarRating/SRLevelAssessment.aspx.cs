/*
 * Serves a member's star-rating level assessment form. A plain request finds the member's
 * assessment for the requested resource, loads it into hidden fields, ViewState and rendered honor
 * rows, and switches to view mode once the record is reported. A request with method=save first
 * stores the uploaded evidence files, then saves all posted form fields except extend. Uploads are
 * sorted by field name and checked per group for ownership, count, size and extension. Accepted
 * files are written under a monthly folder with a GUID name and recorded against the group ID they
 * were posted for. The markup calls the getters while it renders, so they depend on row, isGet and
 * ViewState set earlier in Page_Load; an AJAX method hands out fresh file group IDs.
 */
using AjaxPro;
using COSystemLib.Base;
using COSystemLib.Tools;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SelraTra.Common;

namespace SelraTra.StarRating
{
    public partial class SRLevelAssessment : BasePage
    {
        /// <summary>
        /// Data access object for the assessment table named in its constructor. Page_Load, AddFile
        /// and the honor AddFileList all query through it, while the save path builds a second
        /// instance over the same table.
        /// </summary>
        private RegisterManager.Activity.WebResourceStarRating bllStarRating = new RegisterManager.Activity.WebResourceStarRating("Register_WebResourceActivity_LevelAssessment");

        /// <summary>
        /// The member's loaded assessment. It stays null until Page_Load finds one and is read by
        /// GetValue, GetSelValue, GetFileStr and GetEditHonorFileList while the markup renders.
        /// </summary>
        protected DataRow row;
        /// <summary>
        /// Secondary source the GetValue overloads fall back to when the page is not in edit mode
        /// and isGet2 is set.
        /// </summary>
        protected DataRow row2;
        protected DataRow row3;
        /// <summary>
        /// Set in the edit branch of Page_Load once an assessment ID was found for this member. The
        /// getters treat true as edit mode and false as a new form.
        /// </summary>
        private bool isGet = false;
        /// <summary>
        /// Gates the row2 fallback in both GetValue overloads.
        /// </summary>
        private bool isGet2 = false;
        /// <summary>
        /// Taken from the query string, then replaced by the ID that SRLSave reports back on save.
        /// </summary>
        protected string id = string.Empty;
        /// <summary>
        /// Taken from the query string and forced to view when the loaded record's status is in
        /// ReportingStatusArr.
        /// </summary>
        protected string type = string.Empty;
        protected string UserID = string.Empty;
        /// <summary>
        /// Resource the assessment belongs to. Every ownership query combines it with UserID.
        /// </summary>
        protected string resourceid = string.Empty;
        /// <summary>
        /// 综合任务自国评分
        /// </summary>
        protected string Score_Comprehensive = string.Empty;
        /// <summary>
        /// 主营业务得分
        /// </summary>
        protected string Score_Business = string.Empty;
        /// <summary>
        /// 文件类型
        /// .zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif
        /// </summary>
        protected string fileTypes = ".zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif";
        /// <summary>
        /// 已上报的状态group
        /// </summary>
        private string[] ReportingStatusArr = new string[] { "2", "3", "5" };

        /// <summary>
        /// BasePage initialisation runs only while the session has no WEBUserID. Page_Load reads
        /// that key with no null check, so it expects the key to be set by the time it runs.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (this.Session["WEBUserID"] == null)
                base.OnInit(e);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registering the page type lets the browser script call the AjaxMethod uploadFile
            // further down.
            Utility.RegisterTypeForAjax(typeof(SRLevelAssessment));
            string Obj = string.Empty;
            // The session user ID becomes UserID. It is used in every ownership query, in the
            // permission check and as the saving user passed to SRLSave.
            Obj = Session["WEBUserID"].ToString();
            UserID = Obj;
            string method = Request.QueryString["method"];
            id = Request.QueryString["id"];
            type = Request.QueryString["type"];
            resourceid = Request.QueryString["resourceid"];
            // A multipart save request can carry resourceid only in its body, hence the fallback
            // to the posted form.
            if (string.IsNullOrWhiteSpace(resourceid))
                resourceid = Request.Form["resourceid"];
            if (isGet && row != null && ReportingStatusArr.Contains(row["Status"].ToString()))
                type = "view";
            string aid = "0";
            // The resource key is converted to a number before it goes into the query text, so
            // only a numeric value reaches the filter.
            long resourceKey = PublicFuction.CNullToInt64(resourceid);
            // Looks up this member's assessment for the resource. When no row matches, aid stays
            // "0", which selects neither the edit branch nor an existing record and makes SRLSave
            // receive "0" as the ID.
            DataTable dtSr = bllStarRating.GetInfoByQureyNew($" and A.MemberID={UserID} and C.ID={resourceKey}");
            if (dtSr != null && dtSr.Rows != null && dtSr.Rows.Count > 0)
                aid = dtSr.Rows[0]["ID"].ToString();
            // Only the first row's TopDays is copied to the hidden field. GetTopDays must return
            // at least one row for the resource, or Rows[0] throws.
            DataTable dtView = bllStarRating.GetTopDays($" and A.ID={resourceKey}");
            hidTopDays.Value = dtView.Rows[0]["TopDays"].ToString();
            // Toolbar for the first honor table: both the image and the label call addRow11 on
            // LessonTable. Delete acts on checkboxes named check_type1, the name setData gives to
            // the saved type 1 rows.
            BTN += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" style=\"margin-left:40px;cursor:pointer;\" alt=''  onclick=\"addRow11(LessonTable,1);\" />";
            BTN += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"addRow11(LessonTable,1);\">&nbsp;新增&nbsp;&nbsp;</span>";
            BTN += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;\"  onclick=\"javascript: if (isdel()) { deleteRow('check_type1', LessonTable); }\"  />";
            BTN += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type1', LessonTable); }\" >&nbsp;删除&nbsp;</span>";
            // Same toolbar for the second honor table, tied to LessonTable1, addRow12 and
            // checkboxes named check_type2.
            BTN1 += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" alt='' style=\"margin-left:40px;cursor:pointer;vertical-align:top\" onclick=\"addRow12(LessonTable1,2);\" />";
            BTN1 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;vertical-align:top\" onclick=\"addRow12(LessonTable1,2);\">&nbsp;新增&nbsp;&nbsp;</span>";
            BTN1 += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;vertical-align:top;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type2', LessonTable1); }\"  />";
            BTN1 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;vertical-align:top;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type2', LessonTable1); }\" >&nbsp;删除&nbsp;</span>";
            // Save path. Files are stored first so that the founding-date check inside AddFileList
            // sees files uploaded in this same request. The record is written only when
            // AddFileList got through all groups.
            if (method == "save")
            {
                // The default success object is replaced at once by the result of AddFileList.
                ReturnE message = new ReturnE { code = 200, message = "成功" };
                HttpFileCollection files = HttpContext.Current.Request.Files;
                message = AddFileList(files, Request.Form);
                // Refusals carry code -1, so this writes the error as JSON and Response.End stops
                // the request before SRLSave runs. Files already stored for groups processed
                // before the failing one remain in place.
                if (message.code <= 0)
                {
                    Response.Write(JsonConvert.SerializeObject(message));
                    Response.End();
                }
                // Status is read from the form. AddFileList reads the same field, and a value of 1
                // makes the founding-date evidence mandatory.
                int status = PublicFuction.CNullToInt(Request.Form["status"]);
                Hashtable htUpdate = new Hashtable();
                // Every posted field but extend is passed as a column/value pair. This includes
                // the file group IDs posted under the File_ names, which links the stored files to
                // the record.
                foreach (string key in Request.Form.AllKeys)
                {
                    if (key != "extend")
                        htUpdate.Add(key, Request.Form[key]);
                }

                // A second instance over the same table performs the save.
                var strTemp = new RegisterManager.Activity.WebResourceStarRating("Register_WebResourceActivity_LevelAssessment");
                // save_ID starts as the existing assessment ID, or "0" for a new one. SRLSave
                // hands the stored ID back through ref, and that ID is returned in the JSON reply.
                var save_ID = aid;
                COSystemLib.Base.ReturnCode rcTemp = strTemp.SRLSave(htUpdate, ref save_ID, Obj, status);
                id = save_ID;
                Response.Write(JsonConvert.SerializeObject(new { code = 200, id }));
                Response.End();
            }
            else if (aid != "0")
            {
                isGet = true;
                // Reads the full record by assessment ID; only its first row is used.
                DataTable dt = bllStarRating.GetInfoByResourceActivityIDNew(aid);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    row = dt.Rows[0];
                    // Statuses 2, 3 and 5 switch the page to view mode.
                    if (ReportingStatusArr.Contains(row["Status"].ToString()))
                        type = "view";
                    // For each evidence column, the group ID goes into a hidden field that the
                    // form posts back, and into ViewState under the column name, where GetFileStr
                    // looks it up. A new evidence column needs both lines here, a GetFileListBy
                    // property and a bucket in AddFileList.
                    hidFile_FoundDate.Value = row["File_FoundDate"].ToString();
                    this.ViewState["File_FoundDate"] = PublicFuction.CNullToInt64(row["File_FoundDate"].ToString());
                    hidFile_HasBuiltParty.Value = row["File_HasBuiltParty"].ToString();
                    this.ViewState["File_HasBuiltParty"] = PublicFuction.CNullToInt64(row["File_HasBuiltParty"].ToString());
                    hidFile_BuiltPartyProjectLeaderRate.Value = row["File_BuiltPartyProjectLeaderRate"].ToString();
                    this.ViewState["File_BuiltPartyProjectLeaderRate"] = PublicFuction.CNullToInt64(row["File_BuiltPartyProjectLeaderRate"].ToString());
                    hidFile_IsDualEntryAndCrossAppointment.Value = row["File_IsDualEntryAndCrossAppointment"].ToString();
                    this.ViewState["File_IsDualEntryAndCrossAppointment"] = PublicFuction.CNullToInt64(row["File_IsDualEntryAndCrossAppointment"].ToString());
                    hidFile_IsSoundCorporateSystem.Value = row["File_IsSoundCorporateSystem"].ToString();
                    this.ViewState["File_IsSoundCorporateSystem"] = PublicFuction.CNullToInt64(row["File_IsSoundCorporateSystem"].ToString());
                    hidFile_IsEqIntermediateProfessional.Value = row["File_IsEqIntermediateProfessional"].ToString();
                    this.ViewState["File_IsEqIntermediateProfessional"] = PublicFuction.CNullToInt64(row["File_IsEqIntermediateProfessional"].ToString());
                    hidFile_IntermediateProfessionalNum.Value = row["File_IntermediateProfessionalNum"].ToString();
                    this.ViewState["File_IntermediateProfessionalNum"] = PublicFuction.CNullToInt64(row["File_IntermediateProfessionalNum"].ToString());
                    hidFile_CollegeDegreeOrAboveProjectLeaderRate.Value = row["File_CollegeDegreeOrAboveProjectLeaderRate"].ToString();
                    this.ViewState["File_CollegeDegreeOrAboveProjectLeaderRate"] = PublicFuction.CNullToInt64(row["File_CollegeDegreeOrAboveProjectLeaderRate"].ToString());
                    hidFile_IsJoiningTheAssociationOver2Year.Value = row["File_IsJoiningTheAssociationOver2Year"].ToString();
                    this.ViewState["File_IsJoiningTheAssociationOver2Year"] = PublicFuction.CNullToInt64(row["File_IsJoiningTheAssociationOver2Year"].ToString());
                    hidFile_IsSignSelfDisciplineAgreement.Value = row["File_IsSignSelfDisciplineAgreement"].ToString();
                    this.ViewState["File_IsSignSelfDisciplineAgreement"] = PublicFuction.CNullToInt64(row["File_IsSignSelfDisciplineAgreement"].ToString());
                    hidFile_ParticipateInIndustryActivitiesNum.Value = row["File_ParticipateInIndustryActivitiesNum"].ToString();
                    this.ViewState["File_ParticipateInIndustryActivitiesNum"] = PublicFuction.CNullToInt64(row["File_ParticipateInIndustryActivitiesNum"].ToString());
                    hidFile_CityProjectHonorNum.Value = row["File_CityProjectHonorNum"].ToString();
                    this.ViewState["File_CityProjectHonorNum"] = PublicFuction.CNullToInt64(row["File_CityProjectHonorNum"].ToString());
                    hidFile_IsParticipateInAssociationBrandBuilding.Value = row["File_IsParticipateInAssociationBrandBuilding"].ToString();
                    this.ViewState["File_IsParticipateInAssociationBrandBuilding"] = PublicFuction.CNullToInt64(row["File_IsParticipateInAssociationBrandBuilding"].ToString());
                    hidFile_ParticipateInResearchAndStudyActivitiesNum.Value = row["File_ParticipateInResearchAndStudyActivitiesNum"].ToString();
                    this.ViewState["File_ParticipateInResearchAndStudyActivitiesNum"] = PublicFuction.CNullToInt64(row["File_ParticipateInResearchAndStudyActivitiesNum"].ToString());
                    hidFile_ParticipateInVocationalEducationAndTrainingRate.Value = row["File_ParticipateInVocationalEducationAndTrainingRate"].ToString();
                    this.ViewState["File_ParticipateInVocationalEducationAndTrainingRate"] = PublicFuction.CNullToInt64(row["File_ParticipateInVocationalEducationAndTrainingRate"].ToString());
                    hidFile_PropertyProjectManagementProjectLeaderRate.Value = row["File_PropertyProjectManagementProjectLeaderRate"].ToString();
                    this.ViewState["File_PropertyProjectManagementProjectLeaderRate"] = PublicFuction.CNullToInt64(row["File_PropertyProjectManagementProjectLeaderRate"].ToString());
                    hidFile_NationalIndustryCompetitionNum.Value = row["File_NationalIndustryCompetitionNum"].ToString();
                    this.ViewState["File_NationalIndustryCompetitionNum"] = PublicFuction.CNullToInt64(row["File_NationalIndustryCompetitionNum"].ToString());
                    hidFile_ProvinceIndustryCompetitionNum.Value = row["File_ProvinceIndustryCompetitionNum"].ToString();
                    this.ViewState["File_ProvinceIndustryCompetitionNum"] = PublicFuction.CNullToInt64(row["File_ProvinceIndustryCompetitionNum"].ToString());
                    hidFile_CityIndustryCompetitionNum.Value = row["File_CityIndustryCompetitionNum"].ToString();
                    this.ViewState["File_CityIndustryCompetitionNum"] = PublicFuction.CNullToInt64(row["File_CityIndustryCompetitionNum"].ToString());
                    hidFile_ExcellentProjectNum.Value = row["File_ExcellentProjectNum"].ToString();
                    this.ViewState["File_ExcellentProjectNum"] = PublicFuction.CNullToInt64(row["File_ExcellentProjectNum"].ToString());
                    hidFile_IsProvideExpertsAndHireThem.Value = row["File_IsProvideExpertsAndHireThem"].ToString();
                    this.ViewState["File_IsProvideExpertsAndHireThem"] = PublicFuction.CNullToInt64(row["File_IsProvideExpertsAndHireThem"].ToString());
                    hidFile_YearCapital.Value = row["File_YearCapital"].ToString();
                    this.ViewState["File_YearCapital"] = PublicFuction.CNullToInt64(row["File_YearCapital"].ToString());
                    hidFile_TotalProfit.Value = row["File_TotalProfit"].ToString();
                    this.ViewState["File_TotalProfit"] = PublicFuction.CNullToInt64(row["File_TotalProfit"].ToString());
                    hidFile_ManageTotalArea.Value = row["File_ManageTotalArea"].ToString();
                    this.ViewState["File_ManageTotalArea"] = PublicFuction.CNullToInt64(row["File_ManageTotalArea"].ToString());
                    hidFile_ManageProjectNum.Value = row["File_ManageProjectNum"].ToString();
                    this.ViewState["File_ManageProjectNum"] = PublicFuction.CNullToInt64(row["File_ManageProjectNum"].ToString());
                    hidFile_ContractRenewalRate.Value = row["File_ContractRenewalRate"].ToString();
                    this.ViewState["File_ContractRenewalRate"] = PublicFuction.CNullToInt64(row["File_ContractRenewalRate"].ToString());
                    hidFile_IsOwnerSatisfactionRateAbove85.Value = row["File_IsOwnerSatisfactionRateAbove85"].ToString();
                    this.ViewState["File_IsOwnerSatisfactionRateAbove85"] = PublicFuction.CNullToInt64(row["File_IsOwnerSatisfactionRateAbove85"].ToString());
                    hidFile_Is24HourHotline.Value = row["File_Is24HourHotline"].ToString();
                    this.ViewState["File_Is24HourHotline"] = PublicFuction.CNullToInt64(row["File_Is24HourHotline"].ToString());
                    hidFile_IsEnergySavingAndLowCarbon.Value = row["File_IsEnergySavingAndLowCarbon"].ToString();
                    this.ViewState["File_IsEnergySavingAndLowCarbon"] = PublicFuction.CNullToInt64(row["File_IsEnergySavingAndLowCarbon"].ToString());
                    hidFile_AdministrativeSanctionNum.Value = row["File_AdministrativeSanctionNum"].ToString();
                    this.ViewState["File_AdministrativeSanctionNum"] = PublicFuction.CNullToInt64(row["File_AdministrativeSanctionNum"].ToString());
                    hidFile_ViolationOfBiddingRegulationsNum.Value = row["File_ViolationOfBiddingRegulationsNum"].ToString();
                    this.ViewState["File_ViolationOfBiddingRegulationsNum"] = PublicFuction.CNullToInt64(row["File_ViolationOfBiddingRegulationsNum"].ToString());
                    #region 权限控制
                    // Second owner check, this time on the loaded row. A MemberID that differs
                    // from the session user gets an alert and a redirect, and Response.End stops
                    // the page before any of the data renders.
                    if (PublicFuction.CNullToStr(row["MemberID"]) != Obj)
                    {
                        // ApplicationPath is "/" at the site root. Using an empty prefix there
                        // gives /TrainingReg rather than //TrainingReg, while an application at
                        // /App goes to /App/TrainingReg.
                        string authority = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + authority + "/TrainingReg'");
                        Response.Write("</script>");
                        Response.End();
                    }
                    #endregion
                    // hidID carries the assessment ID back to the form.
                    hidID.Value = row["ID"].ToString();
                    // The two scores are exposed as strings for the markup, empty when the column
                    // is null.
                    Score_Comprehensive = row["Score_Comprehensive"].ToString();
                    Score_Business = row["Score_Business"].ToString();
                    // Renders the saved honors into the two placeholders, keyed by the assessment
                    // ID held in aid.
                    this.setData(resourceid, aid);
                }
            }
        }

        /// <summary>
        /// Sorts every posted file into one bucket per evidence column by exact field name. Inputs
        /// whose FileName is blank are skipped, because an empty file input still posts an entry.
        /// Each bucket is then stored through AddFile in a fixed order, followed by the honor files
        /// through the dictionary overload. The first failing group returns its error at once;
        /// groups stored before it stay on disk and in the file table.
        /// </summary>
        public ReturnE AddFileList(HttpFileCollection files, NameValueCollection data)
        {
            ReturnE returnE = new ReturnE { code = 200, message = "成功" };
            List<HttpPostedFile> list_File_FoundDate = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_HasBuiltParty = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_BuiltPartyProjectLeaderRate = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_IsDualEntryAndCrossAppointment = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_IsSoundCorporateSystem = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_IsEqIntermediateProfessional = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_IntermediateProfessionalNum = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_CollegeDegreeOrAboveProjectLeaderRate = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_IsJoiningTheAssociationOver2Year = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_IsSignSelfDisciplineAgreement = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_ParticipateInIndustryActivitiesNum = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_CityProjectHonorNum = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_IsParticipateInAssociationBrandBuilding = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_ParticipateInResearchAndStudyActivitiesNum = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_ParticipateInVocationalEducationAndTrainingRate = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_PropertyProjectManagementProjectLeaderRate = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_NationalIndustryCompetitionNum = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_ProvinceIndustryCompetitionNum = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_CityIndustryCompetitionNum = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_ExcellentProjectNum = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_IsProvideExpertsAndHireThem = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_YearCapital = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_TotalProfit = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_ManageTotalArea = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_ManageProjectNum = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_ContractRenewalRate = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_IsOwnerSatisfactionRateAbove85 = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_Is24HourHotline = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_IsEnergySavingAndLowCarbon = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_AdministrativeSanctionNum = new List<HttpPostedFile>();
            List<HttpPostedFile> list_File_ViolationOfBiddingRegulationsNum = new List<HttpPostedFile>();
            Dictionary<string, HttpPostedFile> dic_HonorFile_C = new Dictionary<string, HttpPostedFile>();
            Dictionary<string, HttpPostedFile> dic_HonorFile_P = new Dictionary<string, HttpPostedFile>();
            if (files.Count > 0)
            {
                // Files are visited by index. A field posted with several files through the
                // multiple attribute adds one entry per file to the same bucket, and a field name
                // matching none of the buckets is ignored.
                for (int i = 0; i < files.Count; i++)
                {
                    if (files.GetKey(i) == "File_FoundDate" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_FoundDate.Add(files[i]);
                    if (files.GetKey(i) == "File_HasBuiltParty" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_HasBuiltParty.Add(files[i]);
                    if (files.GetKey(i) == "File_BuiltPartyProjectLeaderRate" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_BuiltPartyProjectLeaderRate.Add(files[i]);
                    if (files.GetKey(i) == "File_IsDualEntryAndCrossAppointment" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_IsDualEntryAndCrossAppointment.Add(files[i]);
                    if (files.GetKey(i) == "File_IsSoundCorporateSystem" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_IsSoundCorporateSystem.Add(files[i]);
                    if (files.GetKey(i) == "File_IsEqIntermediateProfessional" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_IsEqIntermediateProfessional.Add(files[i]);
                    if (files.GetKey(i) == "File_IntermediateProfessionalNum" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_IntermediateProfessionalNum.Add(files[i]);
                    if (files.GetKey(i) == "File_CollegeDegreeOrAboveProjectLeaderRate" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_CollegeDegreeOrAboveProjectLeaderRate.Add(files[i]);
                    if (files.GetKey(i) == "File_IsJoiningTheAssociationOver2Year" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_IsJoiningTheAssociationOver2Year.Add(files[i]);
                    if (files.GetKey(i) == "File_IsSignSelfDisciplineAgreement" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_IsSignSelfDisciplineAgreement.Add(files[i]);
                    if (files.GetKey(i) == "File_ParticipateInIndustryActivitiesNum" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_ParticipateInIndustryActivitiesNum.Add(files[i]);
                    if (files.GetKey(i) == "File_CityProjectHonorNum" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_CityProjectHonorNum.Add(files[i]);
                    if (files.GetKey(i) == "File_IsParticipateInAssociationBrandBuilding" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_IsParticipateInAssociationBrandBuilding.Add(files[i]);
                    if (files.GetKey(i) == "File_ParticipateInResearchAndStudyActivitiesNum" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_ParticipateInResearchAndStudyActivitiesNum.Add(files[i]);
                    if (files.GetKey(i) == "File_ParticipateInVocationalEducationAndTrainingRate" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_ParticipateInVocationalEducationAndTrainingRate.Add(files[i]);
                    if (files.GetKey(i) == "File_PropertyProjectManagementProjectLeaderRate" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_PropertyProjectManagementProjectLeaderRate.Add(files[i]);
                    if (files.GetKey(i) == "File_NationalIndustryCompetitionNum" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_NationalIndustryCompetitionNum.Add(files[i]);
                    if (files.GetKey(i) == "File_ProvinceIndustryCompetitionNum" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_ProvinceIndustryCompetitionNum.Add(files[i]);
                    if (files.GetKey(i) == "File_CityIndustryCompetitionNum" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_CityIndustryCompetitionNum.Add(files[i]);
                    if (files.GetKey(i) == "File_ExcellentProjectNum" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_ExcellentProjectNum.Add(files[i]);
                    if (files.GetKey(i) == "File_IsProvideExpertsAndHireThem" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_IsProvideExpertsAndHireThem.Add(files[i]);
                    if (files.GetKey(i) == "File_YearCapital" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_YearCapital.Add(files[i]);
                    if (files.GetKey(i) == "File_TotalProfit" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_TotalProfit.Add(files[i]);
                    if (files.GetKey(i) == "File_ManageTotalArea" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_ManageTotalArea.Add(files[i]);
                    if (files.GetKey(i) == "File_ManageProjectNum" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_ManageProjectNum.Add(files[i]);
                    if (files.GetKey(i) == "File_ContractRenewalRate" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_ContractRenewalRate.Add(files[i]);
                    if (files.GetKey(i) == "File_IsOwnerSatisfactionRateAbove85" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_IsOwnerSatisfactionRateAbove85.Add(files[i]);
                    if (files.GetKey(i) == "File_Is24HourHotline" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_Is24HourHotline.Add(files[i]);
                    if (files.GetKey(i) == "File_IsEnergySavingAndLowCarbon" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_IsEnergySavingAndLowCarbon.Add(files[i]);
                    if (files.GetKey(i) == "File_AdministrativeSanctionNum" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_AdministrativeSanctionNum.Add(files[i]);
                    if (files.GetKey(i) == "File_ViolationOfBiddingRegulationsNum" && !string.IsNullOrWhiteSpace(files[i].FileName)) list_File_ViolationOfBiddingRegulationsNum.Add(files[i]);
                    // setData names honor inputs as group ID + "_HonorFile_C" or "_HonorFile_P".
                    // The loop index is prefixed so that repeated names stay unique dictionary
                    // keys: the file at index 3 from field 57_HonorFile_C gets the key
                    // 3_57_HonorFile_C.
                    if (files.GetKey(i).Contains("HonorFile_C") && !string.IsNullOrWhiteSpace(files[i].FileName)) dic_HonorFile_C.Add(i + "_" + files.GetKey(i), files[i]);
                    if (files.GetKey(i).Contains("HonorFile_P") && !string.IsNullOrWhiteSpace(files[i].FileName)) dic_HonorFile_P.Add(i + "_" + files.GetKey(i), files[i]);
                }
            }
            // Each bucket's group ID is the value posted under the same field name, the hidden
            // field that Page_Load filled.
            returnE = AddFile(list_File_FoundDate, Request.Form["File_FoundDate"]);
            if (returnE.code < 0) return returnE;
            // Runs after AddFile so that a file uploaded in this request counts. With status 1,
            // the founding-date group must hold at least one file or the whole save is refused.
            if (PublicFuction.CNullToInt(Request.Form["status"]) == 1 && !new COSystemLib.Ado.SystemFile().IfExistFile(Request.Form["File_FoundDate"]))
            {
                return new ReturnE { code = -1, message = "注册成立时间的印证材料必须上传" };
            }
            returnE = AddFile(list_File_HasBuiltParty, Request.Form["File_HasBuiltParty"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_BuiltPartyProjectLeaderRate, Request.Form["File_BuiltPartyProjectLeaderRate"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_IsDualEntryAndCrossAppointment, Request.Form["File_IsDualEntryAndCrossAppointment"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_IsSoundCorporateSystem, Request.Form["File_IsSoundCorporateSystem"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_IsEqIntermediateProfessional, Request.Form["File_IsEqIntermediateProfessional"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_IntermediateProfessionalNum, Request.Form["File_IntermediateProfessionalNum"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_CollegeDegreeOrAboveProjectLeaderRate, Request.Form["File_CollegeDegreeOrAboveProjectLeaderRate"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_IsJoiningTheAssociationOver2Year, Request.Form["File_IsJoiningTheAssociationOver2Year"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_IsSignSelfDisciplineAgreement, Request.Form["File_IsSignSelfDisciplineAgreement"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_ParticipateInIndustryActivitiesNum, Request.Form["File_ParticipateInIndustryActivitiesNum"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_CityProjectHonorNum, Request.Form["File_CityProjectHonorNum"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_IsParticipateInAssociationBrandBuilding, Request.Form["File_IsParticipateInAssociationBrandBuilding"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_ParticipateInResearchAndStudyActivitiesNum, Request.Form["File_ParticipateInResearchAndStudyActivitiesNum"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_ParticipateInVocationalEducationAndTrainingRate, Request.Form["File_ParticipateInVocationalEducationAndTrainingRate"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_PropertyProjectManagementProjectLeaderRate, Request.Form["File_PropertyProjectManagementProjectLeaderRate"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_NationalIndustryCompetitionNum, Request.Form["File_NationalIndustryCompetitionNum"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_ProvinceIndustryCompetitionNum, Request.Form["File_ProvinceIndustryCompetitionNum"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_CityIndustryCompetitionNum, Request.Form["File_CityIndustryCompetitionNum"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_ExcellentProjectNum, Request.Form["File_ExcellentProjectNum"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_IsProvideExpertsAndHireThem, Request.Form["File_IsProvideExpertsAndHireThem"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_YearCapital, Request.Form["File_YearCapital"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_TotalProfit, Request.Form["File_TotalProfit"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_ManageTotalArea, Request.Form["File_ManageTotalArea"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_ManageProjectNum, Request.Form["File_ManageProjectNum"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_ContractRenewalRate, Request.Form["File_ContractRenewalRate"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_IsOwnerSatisfactionRateAbove85, Request.Form["File_IsOwnerSatisfactionRateAbove85"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_Is24HourHotline, Request.Form["File_Is24HourHotline"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_IsEnergySavingAndLowCarbon, Request.Form["File_IsEnergySavingAndLowCarbon"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_AdministrativeSanctionNum, Request.Form["File_AdministrativeSanctionNum"]);
            if (returnE.code < 0) return returnE;
            returnE = AddFile(list_File_ViolationOfBiddingRegulationsNum, Request.Form["File_ViolationOfBiddingRegulationsNum"]);
            if (returnE.code < 0) return returnE;
            // The C and P honor dictionaries are checked and stored separately, each with its own
            // five-file cap.
            returnE = AddFileList(dic_HonorFile_C);
            if (returnE.code < 0) return returnE;
            returnE = AddFileList(dic_HonorFile_P);
            if (returnE.code < 0) return returnE;
            return returnE;
        }
        /// <summary>
        /// Validates and stores one evidence group's new files under fileId. The ownership test
        /// runs even when no files were posted for the group. A posted group ID that already has
        /// files must therefore belong to the member's record, or the save is refused.
        /// </summary>
        public ReturnE AddFile(List<HttpPostedFile> list, string fileId)
        {
            var returnE = new ReturnE { code = 200, message = "成功" };
            //附件组须是新取的组（尚无文件）或本人这份申报中的附件组
            long group = PublicFuction.CNullToInt64(fileId);
            // Group 0 and groups with no stored files pass, so a fresh ID from the AJAX uploadFile
            // works. An existing group passes only if some File_ column of the member's assessment
            // for this resource holds the same number. With no assessment saved yet the query has
            // no rows, so every group that already has files is refused.
            if (group != 0 && new COSystemLib.Ado.SystemFile().IfExistFile(fileId) && !bllStarRating.GetInfoByQureyNew($" and A.MemberID={UserID} and C.ID={PublicFuction.CNullToInt64(resourceid)}").Select()
                .Any(r => r.Table.Columns.Cast<DataColumn>().Any(c => c.ColumnName.StartsWith("File_") && PublicFuction.CNullToInt64(r[c]) == group)))
                return new ReturnE { code = -1, message = "无权操作该文件" };
            if (list.Count() > 0)
            {
                int count = list.Count;
                // The cap applies per group and per request. Six files in one field are refused,
                // while five in each of two fields pass.
                if (count > 5)
                    return new ReturnE { code = -1, message = "一次最多只能上传五个文件！" };
                // Size and type failures are counted over the whole group before returning, so one
                // message reports both. For example, two oversized files and one .exe give counts
                // 2 and 1. Nothing in the group is written if any file fails.
                int countFileSize = 0, countFileType = 0;
                foreach (var item in list)
                {
                    var file = item;
                    // 104857600 bytes is 100 × 1024 × 1024. A file of exactly that size passes,
                    // and one byte more is counted as oversized.
                    if (file.ContentLength > 104857600)//超过100M
                        countFileSize++;
                    if (!IsAllowedFileType(file.FileName))//不包含
                        countFileType++;
                }
                var messageFileSize = countFileSize > 0 ? "有" + countFileSize + "个文件超出100M" : "";
                var messageFileType = countFileType > 0 ? "有" + countFileType + "个文件超出范围，请上传" + fileTypes + "类型文件。" : "";
                if (countFileSize > 0 || countFileType > 0)
                    return new ReturnE { code = -1, message = messageFileSize + "。" + messageFileType };
                // The storage root is the first cell of the parameter lookup. Only the part after
                // the root is recorded in the file table.
                DataTable dtPath = new COSystemLib.Ado.SystemParamValue().SelectFilePath(2010L);
                string root = PublicFuction.CNullToStr(dtPath.Rows[0][0]);
                // Files go into one folder per calendar month, named by the four-digit year
                // followed by the two-digit month.
                string savepath = "upload/file/public/" + DateTime.Now.ToString("yyyyMM") + "/";
                // CreateDirectory also builds any missing parent folders, so the first upload of a
                // month creates the whole path.
                if (!Directory.Exists(root + savepath))//不管年后的目录存不存在，先检查目录。
                    Directory.CreateDirectory(root + savepath);
                foreach (var item in list)
                {
                    var file = item;
                    // GetFileName strips any client-side folder from the posted name. The result
                    // is kept as the display name in the file record.
                    string orgfilename = Path.GetFileName(file.FileName);
                    // A 32-hex-digit GUID plus the original extension becomes the name on disk, so
                    // two uploads with the same original name do not overwrite each other.
                    string savename = Guid.NewGuid().ToString("N") + Path.GetExtension(orgfilename);
                    file.SaveAs(root + savepath + savename);
                    // Each saved file is recorded under the group ID, which links it to whichever
                    // column holds fileId.
                    AddFileToData(fileId, orgfilename, savepath + savename, file.ContentLength.ToString());
                }
            }
            return returnE;
        }
        /// <summary>
        /// Stores honor evidence files whose group ID is encoded in the dictionary key. Unlike
        /// AddFile, ownership is checked for each file against the member's saved honors. If any
        /// key names another group, the whole batch is rejected before anything is written.
        /// </summary>
        public ReturnE AddFileList(Dictionary<string, HttpPostedFile> list)
        {
            var returnE = new ReturnE { code = 200, message = "成功" };
            if (list.Count() > 0)
            {
                int count = list.Count;
                // Five files is the limit for all honor rows of one type together, not for each
                // row.
                if (count > 5)
                    return new ReturnE { code = -1, message = "一次最多只能上传五个文件！" };
                int countFileSize = 0, countFileType = 0;
                //荣誉附件组（字段名“组号_HonorFile_C/P”）须是本人这份申报的荣誉所带的组
                List<long> honorGroups = bllStarRating.GetInfoByQureyNew($" and A.MemberID={UserID} and C.ID={PublicFuction.CNullToInt64(resourceid)}").Select()
                    .SelectMany(r => bllStarRating.GetStarRating_HonorByLevelAssessmentID(PublicFuction.CNullToStr(r["ID"]), 1).Select().Concat(bllStarRating.GetStarRating_HonorByLevelAssessmentID(PublicFuction.CNullToStr(r["ID"]), 2).Select()))
                    .Select(h => PublicFuction.CNullToInt64(h["HonorFile"])).ToList();
                foreach (var item in list)
                {
                    var file = item;
                    // The key 3_57_HonorFile_C splits into 3, 57, HonorFile and C. Element 1, here
                    // 57, is the group ID that must appear in honorGroups.
                    if (!honorGroups.Contains(PublicFuction.CNullToInt64(file.Key.Split('_')[1])))
                        return new ReturnE { code = -1, message = "无权操作该文件" };
                    if (file.Value.ContentLength > 104857600)//超过100M
                        countFileSize++;
                    if (!IsAllowedFileType(file.Value.FileName))//不包含
                        countFileType++;
                }
                var messageFileSize = countFileSize > 0 ? "有" + countFileSize + "个文件超出100M" : "";
                var messageFileType = countFileType > 0 ? "有" + countFileType + "个文件超出范围，请上传" + fileTypes + "类型文件。" : "";
                if (countFileSize > 0 || countFileType > 0)
                    return new ReturnE { code = -1, message = messageFileSize + "。" + messageFileType };
                DataTable dtPath = new COSystemLib.Ado.SystemParamValue().SelectFilePath(2010L);
                string root = PublicFuction.CNullToStr(dtPath.Rows[0][0]);
                string savepath = "upload/file/public/" + DateTime.Now.ToString("yyyyMM") + "/";
                if (!Directory.Exists(root + savepath))//不管年后的目录存不存在，先检查目录。
                    Directory.CreateDirectory(root + savepath);
                foreach (var item in list)
                {
                    var file = item;
                    string orgfilename = Path.GetFileName(file.Value.FileName);
                    string savename = Guid.NewGuid().ToString("N") + Path.GetExtension(orgfilename);
                    file.Value.SaveAs(root + savepath + savename);
                    var arrKey = file.Key.Split('_');
                    // The same split gives the group each honor file is recorded under.
                    var fileId = arrKey[1];
                    AddFileToData(fileId, orgfilename, savepath + savename, file.Value.ContentLength.ToString());
                }
            }
            return returnE;
        }

        /// <summary>
        /// Compares the last extension, dot included, with the fileTypes list, ignoring case.
        /// Report.PDF passes, data.tar.gz is judged by .gz and fails, and a name with no extension
        /// fails.
        /// </summary>
        private bool IsAllowedFileType(string fileName)
        {
            string ext = Path.GetExtension(fileName);
            return !string.IsNullOrEmpty(ext) && fileTypes.Split('|').Contains(ext, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns a column of the record as text for the markup. In edit mode the column must
        /// exist in row, because the DataRow indexer throws on an unknown name. Otherwise it reads
        /// row2 only when isGet2 is set and the column exists, and falls back to an empty string.
        /// </summary>
        protected string GetValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                string temp = "";
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            temp = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
                return temp;
            }
            return "";
        }
        /// <summary>
        /// Like GetValue, but with a default that depends on type: 1 gives "0", 2 gives "0.00" and
        /// any other value gives "". In edit mode an empty stored value keeps the default, so a
        /// blank decimal column renders as 0.00. In the row2 branch the stored text replaces the
        /// default even when it is empty.
        /// </summary>
        protected string GetValue(string colName, int type)
        {
            string strValue = "";
            if (type == 1) //整数
            {
                strValue = "0";
            }
            else if (type == 2) //小数
            {
                strValue = "0.00";
            }
            if (isGet)
            {
                if (row != null)
                {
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
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            strValue = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
            }
            return strValue;
        }
        /// <summary>
        /// Produces the selected attribute for one option. In edit mode it requires an exact match
        /// with the stored column text. On a new form it selects only the option whose value is
        /// empty, so the placeholder option has to carry an empty value.
        /// </summary>
        protected string GetSelValue(string colName, string val)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string temp = PublicFuction.CNullToStr(row[colName]);
                    if (temp == val)
                        return "selected=\"selected\"";
                }
            }
            else//是添加操作，默认选择第一个。
            {
                if (string.IsNullOrEmpty(val))
                {
                    return "selected=\"selected\"";
                }
            }
            return "";
        }
        /// <summary>
        /// Renders the stored file list of one evidence group, taking the group ID from the
        /// ViewState entry Page_Load wrote under the column name. The list is read-only for any
        /// loaded status other than 0 or 1, a wider set than ReportingStatusArr. A record with
        /// status 4, for example, is not put into view mode, yet its file lists are read-only.
        /// </summary>
        public string GetFileStr(string FileID)
        {
            string strFileView = "";
            //编辑时查看状态文件不能进行删除和上传操作
            if (isGet && row != null && row["Status"].ToString() != "0" && row["Status"].ToString() != "1")
                strFileView = new COSystemLib.Ado.SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(this.ViewState[FileID]));
            else
                strFileView = new COSystemLib.Ado.SystemFile().GetEditListNew(PublicFuction.CNullToInt64(this.ViewState[FileID]));
            return strFileView;
        }
        /// <summary>
        /// Each GetFileListBy property passes its column name to GetFileStr. The name must match
        /// the ViewState key set in Page_Load, or no stored group is found.
        /// </summary>
        public string GetFileListByFile_FoundDate
        {
            get
            {
                return this.GetFileStr("File_FoundDate");
            }
        }
        public string GetFileListByFile_HasBuiltParty
        {
            get
            {
                return this.GetFileStr("File_HasBuiltParty");
            }
        }
        public string GetFileListByFile_BuiltPartyProjectLeaderRate
        {
            get
            {
                return this.GetFileStr("File_BuiltPartyProjectLeaderRate");
            }
        }
        public string GetFileListByFile_IsDualEntryAndCrossAppointment
        {
            get
            {
                return this.GetFileStr("File_IsDualEntryAndCrossAppointment");
            }
        }
        public string GetFileListByFile_IsSoundCorporateSystem
        {
            get
            {
                return this.GetFileStr("File_IsSoundCorporateSystem");
            }
        }
        public string GetFileListByFile_IsEqIntermediateProfessional
        {
            get
            {
                return this.GetFileStr("File_IsEqIntermediateProfessional");
            }
        }
        public string GetFileListByFile_IntermediateProfessionalNum
        {
            get
            {
                return this.GetFileStr("File_IntermediateProfessionalNum");
            }
        }
        public string GetFileListByFile_CollegeDegreeOrAboveProjectLeaderRate
        {
            get
            {
                return this.GetFileStr("File_CollegeDegreeOrAboveProjectLeaderRate");
            }
        }
        public string GetFileListByFile_IsJoiningTheAssociationOver2Year
        {
            get
            {
                return this.GetFileStr("File_IsJoiningTheAssociationOver2Year");
            }
        }
        public string GetFileListByFile_IsSignSelfDisciplineAgreement
        {
            get
            {
                return this.GetFileStr("File_IsSignSelfDisciplineAgreement");
            }
        }
        public string GetFileListByFile_ParticipateInIndustryActivitiesNum
        {
            get
            {
                return this.GetFileStr("File_ParticipateInIndustryActivitiesNum");
            }
        }
        public string GetFileListByFile_CityProjectHonorNum
        {
            get
            {
                return this.GetFileStr("File_CityProjectHonorNum");
            }
        }
        public string GetFileListByFile_IsParticipateInAssociationBrandBuilding
        {
            get
            {
                return this.GetFileStr("File_IsParticipateInAssociationBrandBuilding");
            }
        }
        public string GetFileListByFile_ParticipateInResearchAndStudyActivitiesNum
        {
            get
            {
                return this.GetFileStr("File_ParticipateInResearchAndStudyActivitiesNum");
            }
        }
        public string GetFileListByFile_ParticipateInVocationalEducationAndTrainingRate
        {
            get
            {
                return this.GetFileStr("File_ParticipateInVocationalEducationAndTrainingRate");
            }
        }
        public string GetFileListByFile_PropertyProjectManagementProjectLeaderRate
        {
            get
            {
                return this.GetFileStr("File_PropertyProjectManagementProjectLeaderRate");
            }
        }
        public string GetFileListByFile_NationalIndustryCompetitionNum
        {
            get
            {
                return this.GetFileStr("File_NationalIndustryCompetitionNum");
            }
        }
        public string GetFileListByFile_ProvinceIndustryCompetitionNum
        {
            get
            {
                return this.GetFileStr("File_ProvinceIndustryCompetitionNum");
            }
        }
        public string GetFileListByFile_CityIndustryCompetitionNum
        {
            get
            {
                return this.GetFileStr("File_CityIndustryCompetitionNum");
            }
        }
        public string GetFileListByFile_ExcellentProjectNum
        {
            get
            {
                return this.GetFileStr("File_ExcellentProjectNum");
            }
        }
        public string GetFileListByFile_IsProvideExpertsAndHireThem
        {
            get
            {
                return this.GetFileStr("File_IsProvideExpertsAndHireThem");
            }
        }
        public string GetFileListByFile_YearCapital
        {
            get
            {
                return this.GetFileStr("File_YearCapital");
            }
        }
        public string GetFileListByFile_TotalProfit
        {
            get
            {
                return this.GetFileStr("File_TotalProfit");
            }
        }
        public string GetFileListByFile_ManageTotalArea
        {
            get
            {
                return this.GetFileStr("File_ManageTotalArea");
            }
        }
        public string GetFileListByFile_ManageProjectNum
        {
            get
            {
                return this.GetFileStr("File_ManageProjectNum");
            }
        }
        public string GetFileListByFile_ContractRenewalRate
        {
            get
            {
                return this.GetFileStr("File_ContractRenewalRate");
            }
        }
        public string GetFileListByFile_IsOwnerSatisfactionRateAbove85
        {
            get
            {
                return this.GetFileStr("File_IsOwnerSatisfactionRateAbove85");
            }
        }
        public string GetFileListByFile_Is24HourHotline
        {
            get
            {
                return this.GetFileStr("File_Is24HourHotline");
            }
        }
        public string GetFileListByFile_IsEnergySavingAndLowCarbon
        {
            get
            {
                return this.GetFileStr("File_IsEnergySavingAndLowCarbon");
            }
        }
        public string GetFileListByFile_AdministrativeSanctionNum
        {
            get
            {
                return this.GetFileStr("File_AdministrativeSanctionNum");
            }
        }
        public string GetFileListByFile_ViolationOfBiddingRegulationsNum
        {
            get
            {
                return this.GetFileStr("File_ViolationOfBiddingRegulationsNum");
            }
        }
        /// <summary>
        /// Applies the same status rule as GetFileStr, but takes the group ID straight from the
        /// honor row rather than from ViewState.
        /// </summary>
        public string GetEditHonorFileList(string HonorFileID)
        {
            string strFileView = "";
            //编辑时查看状态文件不能进行删除和上传操作
            if (isGet && row != null && row["Status"].ToString() != "0" && row["Status"].ToString() != "1")
                strFileView = new COSystemLib.Ado.SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(HonorFileID));
            else
                strFileView = new COSystemLib.Ado.SystemFile().GetEditListNew(PublicFuction.CNullToInt64(HonorFileID));
            return strFileView;
        }
        /// <summary>
        /// Allocates a new group ID when the given one is zero or negative. It then hands the
        /// request's files to FileUoload, unencrypted, under the public upload folder and returns
        /// the group ID used.
        /// </summary>
        private long uploadFile(long FileID)
        {
            FileID = FileID <= 0 ? new COSystemLib.Ado.SystemFile().getFileId() : FileID;
            new FileUoload
            {
                EncryptFlag = false,
                SetSavePath = "\\upload\\file\\public\\"
            }.Uoload(FileID);
            return FileID;
        }
        /// <summary>
        /// Writes one file-table record that links the relative URL and the original name to the
        /// group. The size is the byte count as text, and the timestamp is the server's local time.
        /// </summary>
        private void AddFileToData(string fileId, string fileName, string fileUrl, string fileLength)
        {
            Hashtable htFile = new Hashtable();
            htFile.Add("CreateUserID", 0);
            htFile.Add("FileID", fileId);
            htFile.Add("FileName", fileName);
            htFile.Add("URL", fileUrl);
            htFile.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            htFile.Add("FileSize", fileLength);
            new COSystemLib.Ado.SystemFile().Add(htFile);
        }
        /// <summary>
        /// Callable from the browser through AjaxPro, with session access. It allocates a group ID
        /// that has no files yet, which AddFile accepts for new uploads, and returns it escaped as
        /// text.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string uploadFile()
        {
            long fileId = new COSystemLib.Ado.SystemFile().getFileId();
            return PublicFunction.escape(PublicFuction.CNullToStr(fileId));
        }

        /// <summary>
        /// Rebuilds the saved honors as raw HTML rows: type 1 goes into HonorPH1 with _C field
        /// names, and type 2 into HonorPH2 with _P names. The row index names each row's fields, so
        /// the form posts 0_HonorName_C, 1_HonorName_C and so on, and the checkbox values match the
        /// indexes deleteRow works with.
        /// </summary>
        protected void setData(string resourceid, string id)
        {
            DataTable dt = bllStarRating.GetStarRating_HonorByLevelAssessmentID(id, 1);
            if (dt != null && dt.Rows.Count > 0)
            {
                int i = 0;
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    HonorPH1.Controls.Add(new LiteralControl("<tr>"));
                    HonorPH1.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type1' id='check_type1_" + i + "' value=" + i + ">"));
                    HonorPH1.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type1_" + i + "_Type'>"));
                    HonorPH1.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='01' id='type1_" + i + "_DetailType'></div></td>"));
                    // The radio buttons of one row share the name i_HonorLevel_C. One is checked
                    // only when the stored HonorLevel equals its value, so DBNull or any other
                    // text leaves none checked.
                    HonorPH1.Controls.Add(new LiteralControl("<td><div style='text-align:left;'><input id='" + i + "_HonorLevel_C1' name='" + i + "_HonorLevel_C' onclick='ChangeHonorLevel1(" + i + ", 1)' value='国家级表彰' type='radio' class='chk' " + (dt.Rows[j]["HonorLevel"].Equals("国家级表彰") ? "checked='checked'" : "") + " />"));
                    HonorPH1.Controls.Add(new LiteralControl("<label for='" + i + "_HonorLevel_C1'>国家级表彰</label><br />"));
                    HonorPH1.Controls.Add(new LiteralControl("<input id='" + i + "_HonorLevel_C2' name='" + i + "_HonorLevel_C' onclick='ChangeHonorLevel1(" + i + ",2)' value='省级表彰' type='radio' class='chk' " + (dt.Rows[j]["HonorLevel"].Equals("省级表彰") ? "checked='checked'" : "") + " />"));
                    HonorPH1.Controls.Add(new LiteralControl("<label for='" + i + "_HonorLevel_C2'>省级表彰</label><br />"));
                    HonorPH1.Controls.Add(new LiteralControl("<input id='" + i + "_HonorLevel_C3' name='" + i + "_HonorLevel_C' onclick='ChangeHonorLevel1(" + i + ",3)' value='市级表彰' type='radio' class='chk' " + (dt.Rows[j]["HonorLevel"].Equals("市级表彰") ? "checked='checked'" : "") + " />"));
                    HonorPH1.Controls.Add(new LiteralControl("<label for='" + i + "_HonorLevel_C3'>市级表彰</label><br />"));
                    HonorPH1.Controls.Add(new LiteralControl("<input id='" + i + "_HonorLevel_C4' name='" + i + "_HonorLevel_C' onclick='ChangeHonorLevel1(" + i + ",4)' value='区（县）级表彰' type='radio' class='chk' " + (dt.Rows[j]["HonorLevel"].Equals("区（县）级表彰") ? "checked='checked'" : "") + " />"));
                    HonorPH1.Controls.Add(new LiteralControl("<label for='" + i + "_HonorLevel_C4'>区（县）级表彰</label><br /></div></td>"));
                    // The name and the awarding unit are HTML-encoded because they sit inside
                    // single-quoted value attributes.
                    HonorPH1.Controls.Add(new LiteralControl("<td><div><input type='input' name='" + i + "_HonorName_C' id='" + i + "_HonorName_C' value='" + HttpUtility.HtmlEncode(dt.Rows[j]["HonorName"].ToString()) + "' /></div></td>"));
                    HonorPH1.Controls.Add(new LiteralControl("<td><div><input type='input' name='" + i + "_HonorAwardingCompany_C' id='" + i + "_HonorAwardingCompany_C' value='" + HttpUtility.HtmlEncode(dt.Rows[j]["HonorAwardingCompany"].ToString()) + "'/></div></td>"));
                    // The score input is disabled, and browsers do not submit disabled inputs with
                    // the form.
                    HonorPH1.Controls.Add(new LiteralControl("<td><div><input type='input' name='" + i + "_HonorScore_C' id='txtScore" + i + "_HonorScore_C' value='" + dt.Rows[j]["HonorScore"] + "' class='LPTss' disabled /></div></td>"));
                    // This hidden field has an id but no name, so the group ID is available to
                    // script and is not posted.
                    HonorPH1.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='" + i + "_hidHonorFile_C' value='" + dt.Rows[j]["HonorFile"] + "' />"));
                    HonorPH1.Controls.Add(new LiteralControl(GetEditHonorFileList(dt.Rows[j]["HonorFile"].ToString())));
                    // The file input's name starts with the stored HonorFile group ID. That is the
                    // shape AddFileList parses out of the dictionary key and checks against
                    // honorGroups.
                    HonorPH1.Controls.Add(new LiteralControl("<input type='file' multiple='multiple' name='" + dt.Rows[j]["HonorFile"] + "_HonorFile_C' id='" + i + "_HonorFile_C' class='ifile'>"));
                    HonorPH1.Controls.Add(new LiteralControl("</div></td>"));
                    HonorPH1.Controls.Add(new LiteralControl("</tr>"));
                    // i always equals j here; it numbers the rendered rows from 0.
                    i = i + 1;
                }
            }
            dt = bllStarRating.GetStarRating_HonorByLevelAssessmentID(id, 2);
            if (dt != null && dt.Rows.Count > 0)
            {
                int i = 0;
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    // Type 2 rows follow the same layout with _P names, check_type2 checkboxes,
                    // ChangeHonorLevel2 and two levels instead of four.
                    HonorPH2.Controls.Add(new LiteralControl("<tr>"));
                    HonorPH2.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type2' id='check_type2_" + i + "' value=" + i + ">"));
                    HonorPH2.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type1_" + i + "_Type'>"));
                    HonorPH2.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='01' id='type1_" + i + "_DetailType'></div></td>"));
                    HonorPH2.Controls.Add(new LiteralControl("<td><div style='text-align:left;'><input id='" + i + "_HonorLevel_P1' name='" + i + "_HonorLevel_P' onclick='ChangeHonorLevel2(" + i + ", 1)' value='市级荣誉' type='radio' class='chk' " + (dt.Rows[j]["HonorLevel"].Equals("市级荣誉") ? "checked='checked'" : "") + " />"));
                    HonorPH2.Controls.Add(new LiteralControl("<label for='" + i + "_HonorLevel_P1'>市级荣誉</label><br />"));
                    HonorPH2.Controls.Add(new LiteralControl("<input id='" + i + "_HonorLevel_P2' name='" + i + "_HonorLevel_P' onclick='ChangeHonorLevel2(" + i + ",2)' value='区（县）级荣誉' type='radio' class='chk' " + (dt.Rows[j]["HonorLevel"].Equals("区（县）级荣誉") ? "checked='checked'" : "") + " />"));
                    HonorPH2.Controls.Add(new LiteralControl("<label for='" + i + "_HonorLevel_P2'>区（县）级荣誉</label><br /></div></td>"));
                    HonorPH2.Controls.Add(new LiteralControl("<td><div><input type='input' name='" + i + "_HonorName_P' id='" + i + "_HonorName_P' value='" + HttpUtility.HtmlEncode(dt.Rows[j]["HonorName"].ToString()) + "'/></div></td>"));
                    HonorPH2.Controls.Add(new LiteralControl("<td><div><input type='input' name='" + i + "_HonorAwardingCompany_P' id='" + i + "_HonorAwardingCompany_P' value='" + HttpUtility.HtmlEncode(dt.Rows[j]["HonorAwardingCompany"].ToString()) + "'/></div></td>"));
                    HonorPH2.Controls.Add(new LiteralControl("<td><div><input type='input' name='" + i + "_HonorScore_P' id='txtScore" + i + "_HonorScore_P' value='" + dt.Rows[j]["HonorScore"] + "' class='LPTss' disabled/></div></td>"));
                    HonorPH2.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='" + i + "_hidHonorFile_P' value='" + dt.Rows[j]["HonorFile"] + "' />"));
                    HonorPH2.Controls.Add(new LiteralControl(GetEditHonorFileList(dt.Rows[j]["HonorFile"].ToString())));
                    // As with type 1, the name carries the group ID that the honor AddFileList
                    // checks before saving.
                    HonorPH2.Controls.Add(new LiteralControl("<input type='file' multiple='multiple' name='" + dt.Rows[j]["HonorFile"] + "_HonorFile_P' id='" + i + "_HonorFile_P' class='ifile'>"));
                    HonorPH2.Controls.Add(new LiteralControl("</div></td>"));
                    HonorPH2.Controls.Add(new LiteralControl("</tr>"));
                    i = i + 1;
                }
            }
        }

        #region === Utility Methods ===

        /// <summary>
        /// Result of the upload steps: code 200 means success and -1 means refused, with message
        /// shown to the user. Page_Load treats any code at or below zero as failure and serialises
        /// the object as it is.
        /// </summary>
        public class ReturnE
        {
            public int code;
            public string message;
        }
        #endregion

        /// <summary>
        /// Toolbar markup for the first honor table, built in Page_Load and emitted by the page
        /// markup.
        /// </summary>
        public string BTN = string.Empty;
        /// <summary>
        /// Toolbar markup for the second honor table, built the same way.
        /// </summary>
        public string BTN1 = string.Empty;
    }
}
