/*
 * Renders a credit audit page for one declaration record and handles the auditor's save and
 * confirm calls. On the first request, query parameters are decoded into fields, setData fills the
 * company form and region lists, and ExcellentSetDate and NegativeSetData write fourteen blocks of
 * score rows whose element ids follow the pattern typeN_row_Field. SaveInfo, called through
 * AjaxPro, splits that same pattern back out of the posted text, updates the declaration and its
 * score rows, then hands off to UpdateDevelopInfoState, which runs the state procedure and, on
 * approval, recalculates scores. ProvinceConfirm passes confirmation to developBll, and both Ajax
 * methods take the auditor from the session.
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
using System.Collections.Generic;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib;
using AjaxPro;
using Aspose.Cells;
using RegisterManagerLib;
using RalleDex.SelraTra.Common;
using RegisterManager.Activity;
using RegisterManager.CompanyMember;
using RegisterManager;

namespace RalleDex.SelraTra.CreditManage
{
    /// <summary>
    /// 信用审核详细
    /// </summary>
    public partial class CompanyInfoAuditDetail : global::SelraTra.Common.BasePage
    {
        protected DataRow row;
        protected DataRow row2;
        protected DataRow row3;
        private bool isGet;
        protected string isback;
        protected RegisterManagerLib.Resource resource;

        /// <summary>
        /// 资质管理工程BLL
        /// </summary>
        private CompanyDeveloperInfo developBll = new RegisterManager.Activity.CompanyDeveloperInfo();

        /// <summary>
        /// 企业成员BLL
        /// </summary>
        CompanyMember cmBll = new CompanyMember();

        private bool isGet2 = false;
        private bool isGet3 = false;
        protected DataTable proTable = null;
        protected DataTable RegisterTypeDt = null;
        protected string ConstructionTable = "";
        /// <summary>
        /// Raw resourceID from the request, converted from null to string by CNullToStr; unlike
        /// developId, type and origin it is not base64-decoded.
        /// </summary>
        protected string resourceID = "";
        protected bool isAdmin = false;
        protected string LastYearCapital = "";

        protected string id = string.Empty;
        /// <summary>
        /// Declaration id, set in Page_Load from a base64 UTF-8 query value and emptied when
        /// IsSafeId rejects it; setData, ExcellentSetDate and NegativeSetData concatenate it into
        /// every query they build.
        /// </summary>
        protected string developId = "";
        /// <summary>
        /// Audit mode decoded from the query; "finalCheck" and "update" decide which score columns
        /// and prefilled values are rendered, and any other value shows only the declared scores
        /// without audit columns.
        /// </summary>
        protected string Type = string.Empty;
        /// <summary>
        /// Filled only on the jumptype=web path from the UserID query value; the Ajax methods do
        /// not read it and take the auditor from the session instead.
        /// </summary>
        public string userID = string.Empty;
        protected string origin = string.Empty;
        public string IsReJoin = string.Empty;

        public CompanyInfoAuditDetail()
        {
        }

        /// <summary>
        /// Entry marker read in OnInit; only the value "web" changes behaviour, in Page_Load.
        /// </summary>
        protected string jumptype = "";
        /// <summary>
        /// Runs before Page_Load, so jumptype is already set when Page_Load tests it; an absent or
        /// empty jumptype leaves the empty default, and the web branch is then skipped.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (!string.IsNullOrEmpty(Request.QueryString["jumptype"]))
            {
                jumptype = Request.QueryString["jumptype"].ToString();
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request, postbacks included, so the rendered page carries the
            // AjaxPro client proxies the browser uses to call SaveInfo and ProvinceConfirm.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CompanyInfoAuditDetail));
            // All reading and rendering happen only on the first request; on a postback none of
            // the form values or dynamically built score rows are loaded by this method.
            if (!IsPostBack)
            {
                //从用户工作台传过来的，审核人的用户Id取自地址，不作为登录身份写入SESSION
                if (jumptype == "web")
                {
                    // The decoded id stays in the userID field only; because nothing here writes
                    // it to the session, SaveInfo and ProvinceConfirm still reject the call unless
                    // Session["UserID"] was set by a normal login.
                    userID = HelpFunction.DecodeBase64("utf-8", Request.QueryString["UserID"]);
                }

                //获得BaseQueryString
                this.developId = HelpFunction.DecodeBase64("utf-8", Request["developId"]);
                // A decoded developId with any character outside ASCII letters, digits and hyphen
                // is replaced with an empty string before setData and the score builders
                // concatenate it into their query conditions.
                if (!IsSafeId(this.developId))
                {
                    this.developId = string.Empty;
                }
                this.resourceID = PublicFuction.CNullToStr(Request["resourceID"]);
                // type and origin are base64-decoded the same way as developId but without the
                // IsSafeId check; Type is only compared with fixed strings, never concatenated
                // into a query.
                this.Type = HelpFunction.DecodeBase64("utf-8", Request["type"]);
                this.origin = HelpFunction.DecodeBase64("utf-8", Request["origin"]);

                //非菜单控制的按钮先初始化成相应的显示状态
                this.FormInit();
                //页面设置需要的值
                this.setData();

                COSystemLib.Ado.SystemParamValue spv = new COSystemLib.Ado.SystemParamValue();
            }
        }

        /// <summary>
        /// 表单初始化
        /// </summary>
        private void FormInit()
        {
            //申报类型绑定
            new BindData("1055400501", RegisterType, 1, "");//个人注册类型
        }

        /// <summary>
        /// 设置表单数据
        /// </summary>
        protected void setData()
        {
            #region 申报信息
            // Loads the declaration by developId; every later step in this region reads Rows[0]
            // only, and when no row comes back the form fields keep their markup defaults while
            // the score sections below still run.
            DataTable dt = new CompanyDeveloperInfo().GetCompanyDevelopInfos(" and a.ID='" + developId + "' ");
            string s = " and ParamTypeID in (1055400501) ";
            // The parameter values for type 1055400501 are fetched here and handed to BindData, so
            // the RegisterType list is bound a second time, now with the stored value selected,
            // after the plain binding done in FormInit.
            DataTable dtDed = new SystemParamValue().queryParam(s);

            if (dt.Rows.Count > 0)
            {
                // Rebinding after FormInit is what makes the stored RegisterType the selected
                // entry; swapping the order of FormInit and setData in Page_Load would leave the
                // list without the stored selection.
                new BindData("1055400501", dtDed, RegisterType, 1, dt.Rows[0]["RegisterType"].ToString());

                CompanyName.Value = PublicFuction.CNullToStr(dt.Rows[0]["CompanyName"]);

                // CreateDate is formatted through CNullToDate as yyyy-MM-dd, so the text box shows
                // only the date part.
                CreateDate.Value = PublicFuction.CNullToDate(dt.Rows[0]["CreateDate"], "yyyy-MM-dd");
                CorporationCode.Value = PublicFuction.CNullToStr(dt.Rows[0]["CorporationCode"]);

                Corporation.Value = PublicFuction.CNullToStr(dt.Rows[0]["Corporation"]);
                // CompanyRange selects one of two radio buttons: "1" checks CompanyRange_1, "2"
                // checks CompanyRange_2, and any other value, empty included, leaves both
                // unchecked.
                string rdoRange = PublicFuction.CNullToStr(dt.Rows[0]["CompanyRange"]);
                if (rdoRange == "1")
                {
                    CompanyRange_1.Checked = true;
                }
                if (rdoRange == "2")
                {
                    CompanyRange_2.Checked = true;
                }
                ParentCompany.Value = PublicFuction.CNullToStr(dt.Rows[0]["ParentCompany"]);

                // Counts and amounts pass through CNullToInt or CNullToDec before ToString, so the
                // boxes show the converters' results for null columns rather than raw DBNull text.
                EmployeeNum.Value = PublicFuction.CNullToInt(dt.Rows[0]["EmployeeNum"]).ToString();
                YearCapital.Value = PublicFuction.CNullToDec(dt.Rows[0]["YearCapital"]).ToString();
                TotalProfit.Value = PublicFuction.CNullToDec(dt.Rows[0]["TotalProfit"]).ToString();
                YearTaxation.Value = PublicFuction.CNullToDec(dt.Rows[0]["YearTaxation"]).ToString();
                ProjNum.Value = PublicFuction.CNullToInt(dt.Rows[0]["ManagerProjectNum"]).ToString();
                ManagerProjectArea.Value = PublicFuction.CNullToDec(dt.Rows[0]["ManagerProjectArea"]).ToString();

                //区域设置
                GeneralCode(QueryArea(" And A.ParentAreaCode='0001' "), CompanyProvince, PublicFuction.CNullToStr(dt.Rows[0]["CompanyProvince"]));
                // The region lists cascade from the provinces under area code 0001: the city list
                // is bound only when the stored province is non-empty and not "0", the placeholder
                // value GeneralCode appends. For example, a stored province with city "0" binds
                // provinces and cities, then disables Area.
                if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dt.Rows[0]["CompanyProvince"])) && !PublicFuction.CNullToStr(dt.Rows[0]["CompanyProvince"]).Equals("0"))
                {
                    GeneralCode(QueryArea(" And A.ParentAreaCode='" + PublicFuction.CNullToStr(dt.Rows[0]["CompanyProvince"]) + "'"), CompanyCity, PublicFuction.CNullToStr(dt.Rows[0]["CompanyCity"]));
                }
                else
                {
                    // Without a province neither child list is bound, so both are disabled and
                    // show no options.
                    CompanyCity.Attributes.Add("disabled", "disabled");
                    Area.Attributes.Add("disabled", "disabled");
                }
                // The area list is bound from the children of the stored city under the same
                // non-empty and not "0" test used for the province.
                if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dt.Rows[0]["CompanyCity"])) && !PublicFuction.CNullToStr(dt.Rows[0]["CompanyCity"]).Equals("0"))
                {
                    GeneralCode(QueryArea(" And A.ParentAreaCode='" + PublicFuction.CNullToStr(dt.Rows[0]["CompanyCity"]) + "'"), Area, PublicFuction.CNullToStr(dt.Rows[0]["Area"]));
                }
                else
                {
                    Area.Attributes.Add("disabled", "disabled");
                }
                // Both child lists end up disabled in every case, whatever the branches above did,
                // so the region is shown for reading only and disabled selects are not part of a
                // normal form post.
                CompanyCity.Attributes.Add("disabled", "disabled");
                Area.Attributes.Add("disabled", "disabled");

                // The three base scores are filled in every mode; the First and Final score boxes
                // below are filled only when Type is finalCheck or update.
                CompanyInfoScore.Value = PublicFuction.CNullToDec(dt.Rows[0]["CompanyInfoScore"]).ToString();
                EmployeeInfoScore.Value = PublicFuction.CNullToDec(dt.Rows[0]["EmployeeInfoScore"]).ToString();
                ProfitInfoScore.Value = PublicFuction.CNullToDec(dt.Rows[0]["ProfitInfoScore"]).ToString();

                // In finalCheck the Final boxes are prefilled with the first-round scores so the
                // final auditor starts from the earlier result; for example a stored
                // FirstCompanyInfoScore of 8.5 puts 8.5 into both FirstCompanyInfoScore and
                // FinalCompanyInfoScore.
                if (Type == "finalCheck")
                {
                    string firstCompanyInfoScore = PublicFuction.CNullToDec(dt.Rows[0]["FirstCompanyInfoScore"]).ToString();
                    string firstEmployeeInfoScore = PublicFuction.CNullToDec(dt.Rows[0]["FirstEmployeeInfoScore"]).ToString();
                    string firstProfitInfoScore = PublicFuction.CNullToDec(dt.Rows[0]["FirstProfitInfoScore"]).ToString();

                    FirstCompanyInfoScore.Value = firstCompanyInfoScore;
                    FirstEmployeeInfoScore.Value = firstEmployeeInfoScore;
                    FirstProfitInfoScore.Value = firstProfitInfoScore;

                    FinalCompanyInfoScore.Value = firstCompanyInfoScore;
                    FinalEmployeeInfoScore.Value = firstEmployeeInfoScore;
                    FinalProfitInfoScore.Value = firstProfitInfoScore;
                }
                else if (Type == "update")
                {
                    // In update mode each round shows its own stored score, so a previous final
                    // result is displayed instead of being replaced by the first-round values as
                    // in finalCheck.
                    FirstCompanyInfoScore.Value = PublicFuction.CNullToDec(dt.Rows[0]["FirstCompanyInfoScore"]).ToString();
                    FirstEmployeeInfoScore.Value = PublicFuction.CNullToDec(dt.Rows[0]["FirstEmployeeInfoScore"]).ToString();
                    FirstProfitInfoScore.Value = PublicFuction.CNullToDec(dt.Rows[0]["FirstProfitInfoScore"]).ToString();
                    FinalCompanyInfoScore.Value = PublicFuction.CNullToDec(dt.Rows[0]["FinalCompanyInfoScore"]).ToString();
                    FinalEmployeeInfoScore.Value = PublicFuction.CNullToDec(dt.Rows[0]["FinalEmployeeInfoScore"]).ToString();
                    FinalProfitInfoScore.Value = PublicFuction.CNullToDec(dt.Rows[0]["FinalProfitInfoScore"]).ToString();
                }

                // Remarks for both rounds are loaded in every mode, including modes in which the
                // matching score boxes stay unfilled.
                FirstCompanyInfoRemark.Value = PublicFuction.CNullToStr(dt.Rows[0]["FirstCompanyInfoRemark"]).ToString();
                FirstEmployeeInfoRemark.Value = PublicFuction.CNullToStr(dt.Rows[0]["FirstEmployeeInfoRemark"]).ToString();
                FirstProfitInfoRemark.Value = PublicFuction.CNullToStr(dt.Rows[0]["FirstProfitInfoRemark"]).ToString();
                FinalCompanyInfoRemark.Value = PublicFuction.CNullToStr(dt.Rows[0]["FinalCompanyInfoRemark"]).ToString();
                FinalEmployeeInfoRemark.Value = PublicFuction.CNullToStr(dt.Rows[0]["FinalEmployeeInfoRemark"]).ToString();
                FinalProfitInfoRemark.Value = PublicFuction.CNullToStr(dt.Rows[0]["FinalProfitInfoRemark"]).ToString();
            }
            #endregion

            #region 评分设置
            // The score tables are built even when no declaration row was found, each with its own
            // query filtered by the same developId.
            ExcellentSetDate();
            NegativeSetData();
            #endregion
            bool isAdd = Request["Action"] != null && Request["Action"].ToString().Equals("Add");
        }

        /// <summary>
        /// 设置优良信用
        /// </summary>
        protected void ExcellentSetDate()
        {
            DataTable DetailsInfo = new RegisterCreditInfo().QueryNegativeInfo(" and a.developId = '" + developId + "'");

            // Each of the five blocks in this method queries one DetailType, 1 to 5, of the Type=1
            // records of this declaration and appends rows to its own placeholder, jsPc through
            // jsPc4, using element prefixes type1 through type5.
            DataTable dtNegative1 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=1 and A.DetailType=1 and a.developId = '" + developId + "'");
            ////企业诚信 受理单位不良信息
            if (dtNegative1 != null && dtNegative1.Rows.Count > 0)
            {
                // rowindex counts rows within this block only and forms the middle part of every
                // element id, for example type1_0_SecondAuditScore for the first row; SaveInfo
                // later groups posted values by exactly this typeN_row prefix.
                int rowindex = 0;
                for (int i = 0; i < dtNegative1.Rows.Count; i++)
                {
                    // Rows are assembled from many LiteralControl fragments, so the opening and
                    // closing tags of a cell are spread over several Add calls and must stay
                    // matched across them when a fragment is edited.
                    jsPc.Controls.Add(new LiteralControl("<tr>"));
                    // The hidden inputs carry the record's Type code 01, its DetailType code and
                    // its database ID; the ID value is what SaveInfo uses to target the
                    // Register_NegativeInfo row it updates.
                    jsPc.Controls.Add(new LiteralControl("<td><input type='hidden' name='Type' value='01' id='type1_" + rowindex + "_Type'>"));
                    jsPc.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='01' id='type1_" + rowindex + "_DetailType'>"));
                    jsPc.Controls.Add(new LiteralControl("<input type='hidden' name='ID' value='" + dtNegative1.Rows[i]["ID"].ToString() + "' id='type1_" + rowindex + "_ID'>"));
                    // The category select lists the codes under parent 01 after a placeholder with
                    // value 0; it is disabled, so the stored category is shown but cannot be
                    // changed.
                    jsPc.Controls.Add(new LiteralControl("<div><select name='type1_" + rowindex + "_IntegralType' id='type1_" + rowindex + "_IntegralType' style='width:98%;height:30px;' disabled='disabled'  onchange='ChangeType(this,1)'><option value='0'>---请选择---</option>"));
                    DataTable dtType1 = new RegisterCreditInfo().findByParentCode("01");
                    for (int j = 0; j < dtType1.Rows.Count; j++)
                    {
                        jsPc.Controls.Add(new LiteralControl("<option value='" + dtType1.Rows[j]["TypeCode"] + "'>" + dtType1.Rows[j]["TypeName"] + "</option>"));
                    }
                    // No option carries a selected attribute, so an inline script emitted after
                    // the options assigns the stored IntegralType to the select through the myForm
                    // object.
                    jsPc.Controls.Add(new LiteralControl("<script>eval(\"myForm.type1_" + rowindex + "_IntegralType\").value='" + dtNegative1.Rows[i]["IntegralType"] + "';</script> \r\n"));
                    jsPc.Controls.Add(new LiteralControl("</select></div></td>"));

                    //企业诚信 受理单位不良信息项
                    DataTable dtType2 = new RegisterCreditInfo().findByCode(PublicFuction.CNullToStr(dtNegative1.Rows[i]["IntegralID"]));
                    // The item select is filled from findByCode with the row's own IntegralID, so
                    // it offers the entries returned for that stored code rather than every item
                    // under the category.
                    jsPc.Controls.Add(new LiteralControl("<td><div><span type='IntegralID'><select name='type1_" + rowindex + "_IntegralID' id='type1_" + rowindex + "_IntegralID'   onchange='ChangeArea(this,1)' style='width:98%;height:30px;' disabled='disabled'><option value='0'>---请选择---</option>"));
                    for (int j = 0; j < dtType2.Rows.Count; j++)
                    {
                        jsPc.Controls.Add(new LiteralControl("<option value='" + dtType2.Rows[j]["TypeCode"] + "'>" + dtType2.Rows[j]["TypeName"] + "</option>"));
                    }
                    // The same inline-script technique selects the stored IntegralID; if the
                    // stored code is not among the options, the assignment does not select any
                    // listed option.
                    jsPc.Controls.Add(new LiteralControl("<script>eval(\"myForm.type1_" + rowindex + "_IntegralID\").value='" + dtNegative1.Rows[i]["IntegralID"] + "';</script> \r\n"));
                    jsPc.Controls.Add(new LiteralControl("</select></span></div></td>"));

                    // NegativeScore is the declared score, rendered disabled on a grey background
                    // like the other read-only columns.
                    jsPc.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type1_" + rowindex + "_NegativeScore' id='type1_" + rowindex + "_NegativeScore' value='" + dtNegative1.Rows[i]["NegativeScore"] + "' disabled='disabled'  style='width:98%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    // FirstAuditScore is shown only in update and finalCheck; for any other Type
                    // the row ends after NegativeScore and no SecondAuditScore box is written
                    // either.
                    if (Type == "update" || Type == "finalCheck")
                    {
                        jsPc.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type1_" + rowindex + "_FirstAuditScore' id='type1_" + rowindex + "_FirstAuditScore' value='" + dtNegative1.Rows[i]["FirstAuditScore"] + "'   disabled='disabled'  style='width:98%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    }
                    // SecondAuditScore is chosen in two steps. In update mode, or in finalCheck
                    // when both SecondAuditScore and SecondAudit are empty, the box is seeded with
                    // FirstAuditScore.
                    if ((Type == "finalCheck" && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative1.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative1.Rows[i]["SecondAudit"]))) || Type.Equals("update"))
                    {
                        // This is the only score input written without disabled and with a white
                        // background, although it still carries readonly in the markup.
                        jsPc.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type1_" + rowindex + "_SecondAuditScore' id='type1_" + rowindex + "_SecondAuditScore' value='" + dtNegative1.Rows[i]["FirstAuditScore"] + "'  style='width:98%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    }
                    else if (Type == "finalCheck" || Type.Equals("update"))
                    {
                        // Only finalCheck reaches this branch, since update was taken above: a
                        // stored SecondAuditScore is shown, and an empty one falls back to
                        // FirstAuditScore. Example: SecondAuditScore empty, SecondAudit set,
                        // FirstAuditScore 2 shows 2; SecondAuditScore 1.5 shows 1.5.
                        jsPc.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type1_" + rowindex + "_SecondAuditScore' id='type1_" + rowindex + "_SecondAuditScore' value='" + (dtNegative1.Rows[i]["SecondAuditScore"].ToString().Equals("") ? dtNegative1.Rows[i]["FirstAuditScore"].ToString() : dtNegative1.Rows[i]["SecondAuditScore"].ToString()) + "' style='width:98%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    }
                    jsPc.Controls.Add(new LiteralControl("</tr>"));
                    rowindex++;
                }
                // After the loop a script stores this block's row count in rowindex1; every block
                // in this method and in NegativeSetData writes the same variable, so it ends up
                // holding the count of whichever of these scripts the browser runs last.
                jsPc.Controls.Add(new LiteralControl("<script>rowindex1='" + rowindex + "';</script>"));
            }

            ////企业诚信 注册单位不良信息
            DataTable dtNegative2 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=1 and A.DetailType=2 and a.developId = '" + developId + "'");
            // DetailType 2 block, written to jsPc1 with prefix type2 and hidden DetailType 02;
            // unlike the first block it has a single select listing every item under parent 02.
            if (dtNegative2 != null && dtNegative2.Rows.Count > 0)
            {
                int rowindex = 0;
                for (int i = 0; i < dtNegative2.Rows.Count; i++)
                {
                    jsPc1.Controls.Add(new LiteralControl("<tr>"));
                    jsPc1.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='Type' value='01' id='type2_" + rowindex + "_Type'>"));
                    jsPc1.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='02' id='type2_" + rowindex + "_DetailType'></div></td>"));
                    jsPc1.Controls.Add(new LiteralControl("<input type='hidden' name='ID' value='" + dtNegative2.Rows[i]["ID"].ToString() + "' id='type2_" + rowindex + "_ID'>"));
                    DataTable dtType2 = new RegisterCreditInfo().findByParentCode("02");
                    // The select calls ChangeArea with block number 2 on change, the second
                    // argument distinguishing the blocks for the client handler.
                    jsPc1.Controls.Add(new LiteralControl("<td><div><select name='type2_" + rowindex + "_IntegralID' id='type2_" + rowindex + "_IntegralID' style='width:98%;height:30px;' disabled='disabled'  onchange='ChangeArea(this,2)' ><option value='0'>---请选择---</option>"));
                    for (int j = 0; j < dtType2.Rows.Count; j++)
                    {
                        jsPc1.Controls.Add(new LiteralControl("<option value='" + dtType2.Rows[j]["TypeCode"] + "'>" + dtType2.Rows[j]["TypeName"] + "</option>"));
                    }
                    // The stored IntegralID is selected by an inline script after the options, as
                    // in the first block.
                    jsPc1.Controls.Add(new LiteralControl("<script>eval(\"myForm.type2_" + rowindex + "_IntegralID\").value='" + dtNegative2.Rows[i]["IntegralID"] + "';</script> \r\n"));
                    jsPc1.Controls.Add(new LiteralControl("</select><div></td>"));
                    jsPc1.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type2_" + rowindex + "_NegativeScore' id='type2_" + rowindex + "_NegativeScore' value='" + dtNegative2.Rows[i]["NegativeScore"] + "' disabled='disabled'  style='width:98%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    if (Type == "update" || Type == "finalCheck")
                    {
                        // The FirstAuditScore column follows the same mode rule as the first
                        // block: present only in update and finalCheck.
                        jsPc1.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type2_" + rowindex + "_FirstAuditScore' id='type2_" + rowindex + "_FirstAuditScore' value='" + dtNegative2.Rows[i]["FirstAuditScore"] + "'  disabled='disabled'  style='width:98%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    }
                    // Same seeding rule as the first block: update, or a finalCheck row with no
                    // second-round score or auditor yet, copies FirstAuditScore into
                    // SecondAuditScore.
                    if ((Type == "finalCheck" && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative2.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative2.Rows[i]["SecondAudit"]))) || Type.Equals("update"))
                    {
                        jsPc1.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type2_" + rowindex + "_SecondAuditScore' id='type2_" + rowindex + "_SecondAuditScore' value='" + dtNegative2.Rows[i]["FirstAuditScore"] + "'  style='width:98%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    }
                    else if (Type == "finalCheck" || Type.Equals("update"))
                    {
                        // Remaining finalCheck rows show their stored SecondAuditScore, falling
                        // back to FirstAuditScore when that column is empty.
                        jsPc1.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type2_" + rowindex + "_SecondAuditScore' id='type2_" + rowindex + "_SecondAuditScore' value='" + (dtNegative2.Rows[i]["SecondAuditScore"].ToString().Equals("") ? dtNegative2.Rows[i]["FirstAuditScore"].ToString() : dtNegative2.Rows[i]["SecondAuditScore"].ToString()) + "' style='width:98%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    }
                    jsPc1.Controls.Add(new LiteralControl("</tr>"));
                    rowindex++;
                }
                // rowindex1 again receives this block's row count, replacing any value written by
                // an earlier block.
                jsPc1.Controls.Add(new LiteralControl("<script>rowindex1='" + rowindex + "';</script>"));
            }
            ////企业诚信 行政部门不良信息项
            DataTable dtNegative3 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=1 and A.DetailType=3 and a.developId = '" + developId + "'");
            // DetailType 3 block, written to jsPc2 with prefix type3 and hidden DetailType 03,
            // again a single disabled select of the items under parent 03.
            if (dtNegative3 != null && dtNegative3.Rows.Count > 0)
            {
                int rowindex = 0;
                for (int i = 0; i < dtNegative3.Rows.Count; i++)
                {
                    jsPc2.Controls.Add(new LiteralControl("<tr>"));
                    jsPc2.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='Type' value='01' id='type3_" + rowindex + "_Type'>"));
                    jsPc2.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='03' id='type3_" + rowindex + "_DetailType'>"));
                    jsPc2.Controls.Add(new LiteralControl("<input type='hidden' name='ID' value='" + dtNegative3.Rows[i]["ID"].ToString() + "' id='type3_" + rowindex + "_ID'>"));
                    jsPc2.Controls.Add(new LiteralControl("</div></td>"));
                    DataTable dtType3 = new RegisterCreditInfo().findByParentCode("03");
                    // ChangeArea receives block number 3; the select is disabled, so the stored
                    // item is fixed on screen.
                    jsPc2.Controls.Add(new LiteralControl("<td><div><select name='type3_" + rowindex + "_IntegralID' id='type3_" + rowindex + "_IntegralID' style='width:98%;height:30px;' disabled='disabled'   onchange='ChangeArea(this,3)' ><option value='0'>---请选择---</option>"));
                    for (int j = 0; j < dtType3.Rows.Count; j++)
                    {
                        jsPc2.Controls.Add(new LiteralControl("<option value='" + dtType3.Rows[j]["TypeCode"] + "'>" + dtType3.Rows[j]["TypeName"] + "</option>"));
                    }
                    jsPc2.Controls.Add(new LiteralControl("<script>eval(\"myForm.type3_" + rowindex + "_IntegralID\").value='" + dtNegative3.Rows[i]["IntegralID"] + "';</script> \r\n"));
                    jsPc2.Controls.Add(new LiteralControl("</select></div></td>"));
                    jsPc2.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type3_" + rowindex + "_NegativeScore' id='type3_" + rowindex + "_NegativeScore' value='" + dtNegative3.Rows[i]["NegativeScore"] + "'  disabled='disabled'   style='width:98%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    if (Type == "update" || Type == "finalCheck")
                    {
                        jsPc2.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type3_" + rowindex + "_FirstAuditScore' id='type3_" + rowindex + "_FirstAuditScore' value='" + dtNegative3.Rows[i]["FirstAuditScore"] + "'  disabled='disabled' style='width:98%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    }
                    // Second-round seeding matches the earlier blocks: FirstAuditScore in update
                    // mode or for an untouched finalCheck row, otherwise the stored second-round
                    // score when present.
                    if ((Type == "finalCheck" && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative3.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative3.Rows[i]["SecondAudit"]))) || Type.Equals("update"))
                    {
                        jsPc2.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type3_" + rowindex + "_SecondAuditScore' id='type3_" + rowindex + "_SecondAuditScore' value='" + dtNegative3.Rows[i]["FirstAuditScore"] + "'  style='width:98%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    }
                    else if (Type == "finalCheck" || Type.Equals("update"))
                    {
                        jsPc2.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type3_" + rowindex + "_SecondAuditScore' id='type3_" + rowindex + "_SecondAuditScore' value='" + (dtNegative3.Rows[i]["SecondAuditScore"].ToString().Equals("") ? dtNegative3.Rows[i]["FirstAuditScore"].ToString() : dtNegative3.Rows[i]["SecondAuditScore"].ToString()) + "'  style='width:98%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    }
                    jsPc2.Controls.Add(new LiteralControl("</tr>"));
                    rowindex++;
                }
                // The row count of this block is written to the shared rowindex1 variable.
                jsPc2.Controls.Add(new LiteralControl("<script>rowindex1='" + rowindex + "';</script>"));
            }
            ////企业诚信 刑事犯罪不良信息 
            DataTable dtNegative4 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=1 and A.DetailType=4 and a.developId = '" + developId + "'");
            // DetailType 4 block, written to jsPc3 with prefix type4 and hidden DetailType 04;
            // like the first block it pairs a category select from parent 04 with an item select
            // built from findByCode on the stored IntegralID.
            if (dtNegative4 != null && dtNegative4.Rows.Count > 0)
            {
                int rowindex = 0;
                for (int i = 0; i < dtNegative4.Rows.Count; i++)
                {
                    jsPc3.Controls.Add(new LiteralControl("<tr>"));
                    jsPc3.Controls.Add(new LiteralControl("<td><input type='hidden' name='Type' value='01' id='type4_" + rowindex + "_Type'>"));
                    jsPc3.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='04' id='type4_" + rowindex + "_DetailType'>"));
                    jsPc3.Controls.Add(new LiteralControl("<input type='hidden' name='ID' value='" + dtNegative4.Rows[i]["ID"].ToString() + "' id='type4_" + rowindex + "_ID'>"));
                    DataTable dtType4 = new RegisterCreditInfo().findByParentCode("04");
                    jsPc3.Controls.Add(new LiteralControl("<div><select name='type4_" + rowindex + "_IntegralType' id='type4_" + rowindex + "_IntegralType' style='width:98%;height:30px;' disabled='disabled' onchange='ChangeType(this,4)' ><option value='0'>---请选择---</option>"));
                    for (int j = 0; j < dtType4.Rows.Count; j++)
                    {
                        jsPc3.Controls.Add(new LiteralControl("<option value='" + dtType4.Rows[j]["TypeCode"] + "'>" + dtType4.Rows[j]["TypeName"] + "</option>"));
                    }
                    // Here the selection script and the closing select, div and cell tags are
                    // emitted as one fragment, and the item cell that follows opens its own td.
                    jsPc3.Controls.Add(new LiteralControl("<script>eval(\"myForm.type4_" + rowindex + "_IntegralType\").value='" + dtNegative4.Rows[i]["IntegralType"] + "';</script></select></div></td>\r\n"));

                    DataTable dtType1 = new RegisterCreditInfo().findByCode(PublicFuction.CNullToStr(dtNegative4.Rows[i]["IntegralID"]));
                    // The item select passes block number 4 to ChangeArea and is disabled like the
                    // category select above it.
                    jsPc3.Controls.Add(new LiteralControl("<td><div><span type='IntegralID'><select name='type4_" + rowindex + "_IntegralID' id='type4_" + rowindex + "_IntegralID'   onchange='ChangeArea(this,4)' style='width:98%;height:30px;' disabled='disabled'><option value='0'>---请选择---</option>"));
                    for (int j = 0; j < dtType1.Rows.Count; j++)
                    {
                        jsPc3.Controls.Add(new LiteralControl("<option value='" + dtType1.Rows[j]["TypeCode"] + "'>" + dtType1.Rows[j]["TypeName"] + "</option>"));
                    }
                    jsPc3.Controls.Add(new LiteralControl("<script>eval(\"myForm.type4_" + rowindex + "_IntegralID\").value='" + dtNegative4.Rows[i]["IntegralID"] + "';</script> \r\n"));
                    jsPc3.Controls.Add(new LiteralControl("</select></span></div></td>"));

                    jsPc3.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type4_" + rowindex + "_NegativeScore' id='type4_" + rowindex + "_NegativeScore' value='" + dtNegative4.Rows[i]["NegativeScore"] + "' disabled='disabled'   style='width:98%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    if (Type == "update" || Type == "finalCheck")
                    {
                        jsPc3.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type4_" + rowindex + "_FirstAuditScore' id='type4_" + rowindex + "_FirstAuditScore' value='" + dtNegative4.Rows[i]["FirstAuditScore"] + "'  disabled='disabled'  style='width:98%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    }
                    // The SecondAuditScore rule is the same two-step choice used in the earlier
                    // blocks, keyed on SecondAuditScore and SecondAudit of this row.
                    if ((Type == "finalCheck" && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative4.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative4.Rows[i]["SecondAudit"]))) || Type.Equals("update"))
                    {
                        jsPc3.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type4_" + rowindex + "_SecondAuditScore' id='type4_" + rowindex + "_SecondAuditScore' value='" + dtNegative4.Rows[i]["FirstAuditScore"] + "' style='width:98%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    }
                    else if (Type == "finalCheck" || Type.Equals("update"))
                    {
                        jsPc3.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type4_" + rowindex + "_SecondAuditScore' id='type4_" + rowindex + "_SecondAuditScore' value='" + (dtNegative4.Rows[i]["SecondAuditScore"].ToString().Equals("") ? dtNegative4.Rows[i]["FirstAuditScore"].ToString() : dtNegative4.Rows[i]["SecondAuditScore"].ToString()) + "' style='width:98%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    }
                    jsPc3.Controls.Add(new LiteralControl("</tr>"));
                    rowindex++;
                }
                // rowindex1 is overwritten with this block's count.
                jsPc3.Controls.Add(new LiteralControl("<script>rowindex1='" + rowindex + "';</script>"));
            }
            ////企业诚信 经济犯罪不良信息 
            DataTable dtNegative5 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=1 and A.DetailType=5 and a.developId = '" + developId + "'");
            // DetailType 5 block, written to jsPc4 with prefix type5 and hidden DetailType 05,
            // with a single disabled select of the items under parent 05.
            if (dtNegative5 != null && dtNegative5.Rows.Count > 0)
            {
                int rowindex = 0;
                for (int i = 0; i < dtNegative5.Rows.Count; i++)
                {
                    jsPc4.Controls.Add(new LiteralControl("<tr>"));
                    jsPc4.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='Type' value='01' id='type5_" + rowindex + "_Type'>"));
                    jsPc4.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='05' id='type5_" + rowindex + "_DetailType'>"));
                    jsPc4.Controls.Add(new LiteralControl("<input type='hidden' name='ID' value='" + dtNegative5.Rows[i]["ID"].ToString() + "' id='type5_" + rowindex + "_ID'>"));
                    jsPc4.Controls.Add(new LiteralControl("</td>"));
                    DataTable dtType5 = new RegisterCreditInfo().findByParentCode("05");
                    // ChangeArea receives block number 5; the stored IntegralID is selected by the
                    // script that follows the options.
                    jsPc4.Controls.Add(new LiteralControl("<td><div><select name='type5_" + rowindex + "_IntegralID' id='type5_" + rowindex + "_IntegralID'  onchange='ChangeArea(this,5)' style='width:98%;height:30px;' disabled='disabled'><option value='0'>---请选择---</option>"));
                    for (int j = 0; j < dtType5.Rows.Count; j++)
                    {
                        jsPc4.Controls.Add(new LiteralControl("<option value='" + dtType5.Rows[j]["TypeCode"] + "'>" + dtType5.Rows[j]["TypeName"] + "</option>"));
                    }
                    jsPc4.Controls.Add(new LiteralControl("<script>eval(\"myForm.type5_" + rowindex + "_IntegralID\").value='" + dtNegative5.Rows[i]["IntegralID"] + "';</script> \r\n"));
                    jsPc4.Controls.Add(new LiteralControl("</select></div></td>"));
                    jsPc4.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type5_" + rowindex + "_NegativeScore' id='type5_" + rowindex + "_NegativeScore' value='" + dtNegative5.Rows[i]["NegativeScore"] + "'  disabled='disabled'  style='width:98%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    if (Type == "update" || Type == "finalCheck")
                    {
                        jsPc4.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type5_" + rowindex + "_FirstAuditScore' id='type5_" + rowindex + "_FirstAuditScore' value='" + dtNegative5.Rows[i]["FirstAuditScore"] + "'  disabled='disabled'   style='width:98%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    }
                    // Seeding of SecondAuditScore follows the same rule as the other blocks of
                    // this method.
                    if ((Type == "finalCheck" && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative5.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative5.Rows[i]["SecondAudit"]))) || Type.Equals("update"))
                    {
                        jsPc4.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type5_" + rowindex + "_SecondAuditScore' id='type5_" + rowindex + "_SecondAuditScore' value='" + dtNegative5.Rows[i]["FirstAuditScore"] + "' style='width:98%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    }
                    else if (Type == "finalCheck" || Type.Equals("update"))
                    {
                        jsPc4.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type5_" + rowindex + "_SecondAuditScore' id='type5_" + rowindex + "_SecondAuditScore' value='" + (dtNegative5.Rows[i]["SecondAuditScore"].ToString().Equals("") ? dtNegative5.Rows[i]["FirstAuditScore"].ToString() : dtNegative5.Rows[i]["SecondAuditScore"].ToString()) + "'  style='width:98%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                    }
                    jsPc4.Controls.Add(new LiteralControl("</tr>"));
                    rowindex++;
                }
                // The last block of this method writes its count to rowindex1 as well.
                jsPc4.Controls.Add(new LiteralControl("<script>rowindex1='" + rowindex + "';</script>"));
            }
        }

        /// <summary>
        /// 设置不良信用项目
        /// </summary>
        protected void NegativeSetData()
        {
            //企业信用不良信息
            DataTable dtNegative1 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and A.DetailType=1 and a.developId = '" + developId + "'");
            // Nine blocks follow, one per DetailType 1 to 9 of the Type=0 records, into
            // placeholders jsPc5 through jsPc13 with prefixes type6 through type14; with type1 to
            // type5 above, these are the fourteen prefixes SaveInfo accepts.
            if (dtNegative1 != null && dtNegative1.Rows.Count > 0)
            {
                int rowindex = 0;
                for (int i = 0; i < dtNegative1.Rows.Count; i++)
                {
                    jsPc5.Controls.Add(new LiteralControl("<tr>"));
                    // The hidden Type is 00 here, against 01 in ExcellentSetDate, together with
                    // the DetailType code and the record ID that SaveInfo uses as the update key.
                    jsPc5.Controls.Add(new LiteralControl("<td><input type='hidden' name='Type' value='00' id='type6_" + rowindex + "_Type'>"));
                    jsPc5.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='01' id='type6_" + rowindex + "_DetailType'>"));
                    jsPc5.Controls.Add(new LiteralControl("<input type='hidden' name='ID' value='" + dtNegative1.Rows[i]["ID"].ToString() + "' id='type6_" + rowindex + "_ID'>"));
                    // AppearDate is formatted as yyyy-MM-dd; a date picker is attached on focus,
                    // but the input is disabled and readonly, so the date is display-only.
                    jsPc5.Controls.Add(new LiteralControl("<input onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' readonly='readonly' name='type6_" + rowindex + "_AppearDate' id='type6_" + rowindex + "_AppearDate' value='" + PublicFuction.CNullToDate(dtNegative1.Rows[i]["AppearDate"], "yyyy-MM-dd") + "'  disabled='disabled'  style='width:98%;height:25px;line-height:18px;background:#d8d8d8;'></td>"));
                    // CertificateNo and Froms are shown as disabled text boxes limited to 50
                    // characters, carrying the stored values as they are.
                    jsPc5.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type6_" + rowindex + "_CertificateNo' id='type6_" + rowindex + "_CertificateNo' value='" + dtNegative1.Rows[i]["CertificateNo"] + "' style='width:98%;padding:5px;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;' maxlength='50' disabled='disabled' ></div></td>"));
                    jsPc5.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type6_" + rowindex + "_Froms' id='type6_" + rowindex + "_Froms' value='" + dtNegative1.Rows[i]["Froms"] + "' style='width:98%;padding:5px;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;' maxlength='50'  disabled='disabled' ></div></td>"));
                    // A dash is placed before NegativeScore so the deduction is displayed as a
                    // minus amount; the stored value itself is written unchanged into the box.
                    jsPc5.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type6_" + rowindex + "_NegativeScore' id='type6_" + rowindex + "_NegativeScore' value='" + dtNegative1.Rows[i]["NegativeScore"] + "'  disabled='disabled'  style='width:80%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;' maxlength='50'>"));
                    // The audit columns follow the rules of ExcellentSetDate: FirstAuditScore only
                    // in update and finalCheck, each with the same dash prefix.
                    if (Type == "update" || Type == "finalCheck")
                    {
                        jsPc5.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type6_" + rowindex + "_FirstAuditScore' id='type6_" + rowindex + "_FirstAuditScore' value='" + dtNegative1.Rows[i]["FirstAuditScore"] + "' disabled='disabled' style='width:80%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    // Example: in finalCheck with both SecondAuditScore and SecondAudit empty and
                    // FirstAuditScore 5, the box starts at 5; in update mode it shows
                    // FirstAuditScore even when a SecondAuditScore is already stored.
                    if ((Type == "finalCheck" && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative1.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative1.Rows[i]["SecondAudit"]))) || Type.Equals("update"))
                    {
                        jsPc5.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type6_" + rowindex + "_SecondAuditScore' id='type6_" + rowindex + "_SecondAuditScore' value='" + dtNegative1.Rows[i]["FirstAuditScore"] + "'  style='width:80%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    else if (Type == "finalCheck" || Type.Equals("update"))
                    {
                        // Remaining finalCheck rows keep their stored second-round score and fall
                        // back to FirstAuditScore only when it is empty.
                        jsPc5.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type6_" + rowindex + "_SecondAuditScore' id='type6_" + rowindex + "_SecondAuditScore' value='" + (dtNegative1.Rows[i]["SecondAuditScore"].ToString().Equals("") ? dtNegative1.Rows[i]["FirstAuditScore"].ToString() : dtNegative1.Rows[i]["SecondAuditScore"].ToString()) + "'  style='width:80%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    jsPc5.Controls.Add(new LiteralControl("</tr>"));
                    rowindex++;
                }
                // This block also sets the shared rowindex1 to its own row count.
                jsPc5.Controls.Add(new LiteralControl("<script>rowindex1='" + rowindex + "';</script>"));
            }
            DataTable dtNegative2 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and A.DetailType=2 and a.developId = '" + developId + "'");
            // DetailType 2 of the Type=0 records, written to jsPc6 with prefix type7 and hidden
            // DetailType 02; the cells and score rules match the block above.
            if (dtNegative2 != null && dtNegative2.Rows.Count > 0)
            {
                int rowindex = 0;
                for (int i = 0; i < dtNegative2.Rows.Count; i++)
                {
                    jsPc6.Controls.Add(new LiteralControl("<tr>"));
                    jsPc6.Controls.Add(new LiteralControl("<td><input type='hidden' name='Type' value='00' id='type7_" + rowindex + "_Type'>"));
                    jsPc6.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='02' id='type7_" + rowindex + "_DetailType'>"));
                    jsPc6.Controls.Add(new LiteralControl("<input type='hidden' name='ID' value='" + dtNegative2.Rows[i]["ID"].ToString() + "' id='type7_" + rowindex + "_ID'>"));
                    // Date, certificate and source cells are rendered disabled exactly as in the
                    // previous block, only with the type7 prefix.
                    jsPc6.Controls.Add(new LiteralControl("<input onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' readonly='readonly' name='type7_" + rowindex + "_AppearDate' id='type7_" + rowindex + "_AppearDate' value='" + PublicFuction.CNullToDate(dtNegative2.Rows[i]["AppearDate"], "yyyy-MM-dd") + "'  disabled='disabled'  style='width:98%;height:25px;line-height:18px;background:#d8d8d8;'></td>"));
                    jsPc6.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type7_" + rowindex + "_CertificateNo' id='type7_" + rowindex + "_CertificateNo' value='" + dtNegative2.Rows[i]["CertificateNo"] + "' style='width:98%;padding:5px;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;' maxlength='50' disabled='disabled' ></div></td>"));
                    jsPc6.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type7_" + rowindex + "_Froms' id='type7_" + rowindex + "_Froms' value='" + dtNegative2.Rows[i]["Froms"] + "' style='width:98%;padding:5px;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;' maxlength='50' disabled='disabled' ></div></td>"));
                    jsPc6.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type7_" + rowindex + "_NegativeScore' id='type7_" + rowindex + "_NegativeScore' value='" + dtNegative2.Rows[i]["NegativeScore"] + "' disabled='disabled'  style='width:80%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;' maxlength='50'>"));
                    if (Type == "update" || Type == "finalCheck")
                    {
                        jsPc6.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type7_" + rowindex + "_FirstAuditScore' id='type7_" + rowindex + "_FirstAuditScore' value='" + dtNegative2.Rows[i]["FirstAuditScore"] + "'  disabled='disabled'  style='width:80%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    // SecondAuditScore is seeded from FirstAuditScore for update or for a
                    // finalCheck row with no second-round data, as in every other block.
                    if ((Type == "finalCheck" && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative2.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative2.Rows[i]["SecondAudit"]))) || Type.Equals("update"))
                    {
                        jsPc6.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type7_" + rowindex + "_SecondAuditScore' id='type7_" + rowindex + "_SecondAuditScore' value='" + dtNegative2.Rows[i]["FirstAuditScore"] + "' style='width:80%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    else if (Type == "finalCheck" || Type.Equals("update"))
                    {
                        jsPc6.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type7_" + rowindex + "_SecondAuditScore' id='type7_" + rowindex + "_SecondAuditScore' value='" + (dtNegative2.Rows[i]["SecondAuditScore"].ToString().Equals("") ? dtNegative2.Rows[i]["FirstAuditScore"].ToString() : dtNegative2.Rows[i]["SecondAuditScore"].ToString()) + "'  style='width:80%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    jsPc6.Controls.Add(new LiteralControl("</tr>"));
                    rowindex++;
                }
                jsPc6.Controls.Add(new LiteralControl("<script>rowindex1='" + rowindex + "';</script>"));
            }
            DataTable dtNegative3 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and A.DetailType=3 and a.developId = '" + developId + "'");
            // DetailType 3, written to jsPc7 with prefix type8 and hidden DetailType 03, with the
            // same columns and seeding rules.
            if (dtNegative3 != null && dtNegative3.Rows.Count > 0)
            {
                int rowindex = 0;
                for (int i = 0; i < dtNegative3.Rows.Count; i++)
                {
                    jsPc7.Controls.Add(new LiteralControl("<tr>"));
                    jsPc7.Controls.Add(new LiteralControl("<td><input type='hidden' name='Type' value='00' id='type8_" + rowindex + "_Type'>"));
                    jsPc7.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='03' id='type8_" + rowindex + "_DetailType'>"));
                    jsPc7.Controls.Add(new LiteralControl("<input type='hidden' name='ID' value='" + dtNegative3.Rows[i]["ID"].ToString() + "' id='type8_" + rowindex + "_ID'>"));
                    jsPc7.Controls.Add(new LiteralControl("<input onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' readonly='readonly' name='type8_" + rowindex + "_AppearDate' id='type8_" + rowindex + "_AppearDate' value='" + PublicFuction.CNullToDate(dtNegative3.Rows[i]["AppearDate"], "yyyy-MM-dd") + "' disabled='disabled'  style='width:98%;height:25px;line-height:18px;background:#d8d8d8;'></td>"));
                    jsPc7.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type8_" + rowindex + "_CertificateNo' id='type8_" + rowindex + "_CertificateNo' value='" + dtNegative3.Rows[i]["CertificateNo"] + "' style='width:98%;padding:5px;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;' maxlength='50' disabled='disabled' ></div></td>"));
                    jsPc7.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type8_" + rowindex + "_Froms' id='type8_" + rowindex + "_Froms' value='" + dtNegative3.Rows[i]["Froms"] + "' style='width:98%;padding:5px;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;' maxlength='50' disabled='disabled' ></div></td>"));
                    jsPc7.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type8_" + rowindex + "_NegativeScore' id='type8_" + rowindex + "_NegativeScore' value='" + dtNegative3.Rows[i]["NegativeScore"] + "' disabled='disabled'  style='width:80%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;' maxlength='50'>"));
                    if (Type == "update" || Type == "finalCheck")
                    {
                        jsPc7.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type8_" + rowindex + "_FirstAuditScore' id='type8_" + rowindex + "_FirstAuditScore' value='" + dtNegative3.Rows[i]["FirstAuditScore"] + "'  disabled='disabled'  style='width:80%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    // The same two-step SecondAuditScore choice applies, keyed on this row's
                    // SecondAuditScore and SecondAudit.
                    if ((Type == "finalCheck" && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative3.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative3.Rows[i]["SecondAudit"]))) || Type.Equals("update"))
                    {
                        jsPc7.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type8_" + rowindex + "_SecondAuditScore' id='type8_" + rowindex + "_SecondAuditScore' value='" + dtNegative3.Rows[i]["FirstAuditScore"] + "' style='width:80%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    else if (Type == "finalCheck" || Type.Equals("update"))
                    {
                        jsPc7.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type8_" + rowindex + "_SecondAuditScore' id='type8_" + rowindex + "_SecondAuditScore' value='" + (dtNegative3.Rows[i]["SecondAuditScore"].ToString().Equals("") ? dtNegative3.Rows[i]["FirstAuditScore"].ToString() : dtNegative3.Rows[i]["SecondAuditScore"].ToString()) + "' style='width:80%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    jsPc7.Controls.Add(new LiteralControl("</tr>"));
                    rowindex++;
                }
                jsPc7.Controls.Add(new LiteralControl("<script>rowindex1='" + rowindex + "';</script>"));
            }
            DataTable dtNegative4 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and A.DetailType=4 and a.developId = '" + developId + "'");
            // DetailType 4, written to jsPc8 with prefix type9 and hidden DetailType 04, with the
            // same columns and seeding rules.
            if (dtNegative4 != null && dtNegative4.Rows.Count > 0)
            {
                int rowindex = 0;
                for (int i = 0; i < dtNegative4.Rows.Count; i++)
                {
                    jsPc8.Controls.Add(new LiteralControl("<tr>"));
                    jsPc8.Controls.Add(new LiteralControl("<td><input type='hidden' name='Type' value='00' id='type9_" + rowindex + "_Type'>"));
                    jsPc8.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='04' id='type9_" + rowindex + "_DetailType'>"));
                    jsPc8.Controls.Add(new LiteralControl("<input type='hidden' name='ID' value='" + dtNegative4.Rows[i]["ID"].ToString() + "' id='type9_" + rowindex + "_ID'>"));
                    jsPc8.Controls.Add(new LiteralControl("<input onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' readonly='readonly' name='type9_" + rowindex + "_AppearDate' id='type9_" + rowindex + "_AppearDate' value='" + PublicFuction.CNullToDate(dtNegative4.Rows[i]["AppearDate"], "yyyy-MM-dd") + "'  disabled='disabled'  style='width:98%;height:25px;line-height:18px;background:#d8d8d8;'></td>"));
                    jsPc8.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type9_" + rowindex + "_CertificateNo' id='type9_" + rowindex + "_CertificateNo' value='" + dtNegative4.Rows[i]["CertificateNo"] + "' style='width:98%;padding:5px;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;' maxlength='50' disabled='disabled' ></div></td>"));
                    jsPc8.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type9_" + rowindex + "_Froms' id='type9_" + rowindex + "_Froms' value='" + dtNegative4.Rows[i]["Froms"] + "' style='width:98%;padding:5px;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;' maxlength='50' disabled='disabled' ></div></td>"));
                    jsPc8.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type9_" + rowindex + "_NegativeScore' id='type9_" + rowindex + "_NegativeScore' value='" + dtNegative4.Rows[i]["NegativeScore"] + "' disabled='disabled'  style='width:80%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;' maxlength='50'>"));
                    if (Type == "update" || Type == "finalCheck")
                    {
                        jsPc8.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type9_" + rowindex + "_FirstAuditScore' id='type9_" + rowindex + "_FirstAuditScore' value='" + dtNegative4.Rows[i]["FirstAuditScore"] + "'  disabled='disabled'   style='width:80%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    // Update mode always seeds from FirstAuditScore; finalCheck keeps a stored
                    // second-round score when one exists.
                    if ((Type == "finalCheck" && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative4.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative4.Rows[i]["SecondAudit"]))) || Type.Equals("update"))
                    {
                        jsPc8.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type9_" + rowindex + "_SecondAuditScore' id='type9_" + rowindex + "_SecondAuditScore' value='" + dtNegative4.Rows[i]["FirstAuditScore"] + "'  style='width:80%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    else if (Type == "finalCheck" || Type.Equals("update"))
                    {
                        jsPc8.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type9_" + rowindex + "_SecondAuditScore' id='type9_" + rowindex + "_SecondAuditScore' value='" + (dtNegative4.Rows[i]["SecondAuditScore"].ToString().Equals("") ? dtNegative4.Rows[i]["FirstAuditScore"].ToString() : dtNegative4.Rows[i]["SecondAuditScore"].ToString()) + "'  style='width:80%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    jsPc8.Controls.Add(new LiteralControl("</tr>"));
                    rowindex++;
                }
                jsPc8.Controls.Add(new LiteralControl("<script>rowindex1='" + rowindex + "';</script>"));
            }
            DataTable dtNegative5 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and A.DetailType=5 and a.developId = '" + developId + "'");
            // DetailType 5, written to jsPc9 with prefix type10 and hidden DetailType 05; the id
            // prefix now has two digits, which SaveInfo still reads correctly because it splits on
            // '_' rather than by position.
            if (dtNegative5 != null && dtNegative5.Rows.Count > 0)
            {
                int rowindex = 0;
                for (int i = 0; i < dtNegative5.Rows.Count; i++)
                {
                    jsPc9.Controls.Add(new LiteralControl("<tr>"));
                    jsPc9.Controls.Add(new LiteralControl("<td><input type='hidden' name='Type' value='00' id='type10_" + rowindex + "_Type'>"));
                    jsPc9.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='05' id='type10_" + rowindex + "_DetailType'>"));
                    jsPc9.Controls.Add(new LiteralControl("<input type='hidden' name='ID' value='" + dtNegative5.Rows[i]["ID"].ToString() + "' id='type10_" + rowindex + "_ID'>"));
                    jsPc9.Controls.Add(new LiteralControl("<input onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' readonly='readonly' name='type10_" + rowindex + "_AppearDate' id='type10_" + rowindex + "_AppearDate' value='" + PublicFuction.CNullToDate(dtNegative5.Rows[i]["AppearDate"], "yyyy-MM-dd") + "' disabled='disabled'  style='width:98%;height:25px;line-height:18px;background:#d8d8d8;'></td>"));
                    jsPc9.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type10_" + rowindex + "_CertificateNo' id='type10_" + rowindex + "_CertificateNo' value='" + dtNegative5.Rows[i]["CertificateNo"] + "' style='width:98%;padding:5px;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;' maxlength='50' disabled='disabled' ></div></td>"));
                    jsPc9.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type10_" + rowindex + "_Froms' id='type10_" + rowindex + "_Froms' value='" + dtNegative5.Rows[i]["Froms"] + "' style='width:98%;padding:5px;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;' maxlength='50' disabled='disabled' ></div></td>"));
                    jsPc9.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type10_" + rowindex + "_NegativeScore' id='type10_" + rowindex + "_NegativeScore' value='" + dtNegative5.Rows[i]["NegativeScore"] + "' disabled='disabled'  style='width:80%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;' maxlength='50'>"));
                    if (Type == "update" || Type == "finalCheck")
                    {
                        jsPc9.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type10_" + rowindex + "_FirstAuditScore' id='type10_" + rowindex + "_FirstAuditScore' value='" + dtNegative5.Rows[i]["FirstAuditScore"] + "'   disabled='disabled'  style='width:80%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    // Seeding of SecondAuditScore follows the shared rule of all fourteen blocks.
                    if ((Type == "finalCheck" && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative5.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative5.Rows[i]["SecondAudit"]))) || Type.Equals("update"))
                    {
                        jsPc9.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type10_" + rowindex + "_SecondAuditScore' id='type10_" + rowindex + "_SecondAuditScore' value='" + dtNegative5.Rows[i]["FirstAuditScore"] + "' style='width:80%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    else if (Type == "finalCheck" || Type.Equals("update"))
                    {
                        jsPc9.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type10_" + rowindex + "_SecondAuditScore' id='type10_" + rowindex + "_SecondAuditScore' value='" + (dtNegative5.Rows[i]["SecondAuditScore"].ToString().Equals("") ? dtNegative5.Rows[i]["FirstAuditScore"].ToString() : dtNegative5.Rows[i]["SecondAuditScore"].ToString()) + "' style='width:80%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    jsPc9.Controls.Add(new LiteralControl("</tr>"));
                    rowindex++;
                }
                jsPc9.Controls.Add(new LiteralControl("<script>rowindex1='" + rowindex + "';</script>"));
            }

            DataTable dtNegative6 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and A.DetailType=6 and a.developId = '" + developId + "'");
            // DetailType 6, written to jsPc10 with prefix type11 and hidden DetailType 06, with
            // the same columns and seeding rules.
            if (dtNegative6 != null && dtNegative6.Rows.Count > 0)
            {
                int rowindex = 0;
                for (int i = 0; i < dtNegative6.Rows.Count; i++)
                {
                    jsPc10.Controls.Add(new LiteralControl("<tr>"));
                    jsPc10.Controls.Add(new LiteralControl("<td><input type='hidden' name='Type' value='00' id='type11_" + rowindex + "_Type'>"));
                    jsPc10.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='06' id='type11_" + rowindex + "_DetailType'>"));
                    jsPc10.Controls.Add(new LiteralControl("<input type='hidden' name='ID' value='" + dtNegative6.Rows[i]["ID"].ToString() + "' id='type11_" + rowindex + "_ID'>"));
                    jsPc10.Controls.Add(new LiteralControl("<input onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' readonly='readonly' name='type11_" + rowindex + "_AppearDate' id='type11_" + rowindex + "_AppearDate' value='" + PublicFuction.CNullToDate(dtNegative6.Rows[i]["AppearDate"], "yyyy-MM-dd") + "' disabled='disabled'  style='width:98%;height:25px;line-height:18px;background:#d8d8d8;'></td>"));
                    jsPc10.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type11_" + rowindex + "_CertificateNo' id='type11_" + rowindex + "_CertificateNo' value='" + dtNegative6.Rows[i]["CertificateNo"] + "' style='width:98%;padding:5px;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;' maxlength='50' disabled='disabled' ></div></td>"));
                    jsPc10.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type11_" + rowindex + "_Froms' id='type11_" + rowindex + "_Froms' value='" + dtNegative6.Rows[i]["Froms"] + "' style='width:98%;padding:5px;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;' maxlength='50' disabled='disabled' ></div></td>"));
                    jsPc10.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type11_" + rowindex + "_NegativeScore' id='type11_" + rowindex + "_NegativeScore' value='" + dtNegative6.Rows[i]["NegativeScore"] + "' disabled='disabled'  style='width:80%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;' maxlength='50'>"));
                    if (Type == "update" || Type == "finalCheck")
                    {
                        jsPc10.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type11_" + rowindex + "_FirstAuditScore' id='type11_" + rowindex + "_FirstAuditScore' value='" + dtNegative6.Rows[i]["FirstAuditScore"] + "'  disabled='disabled'  style='width:80%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    if ((Type == "finalCheck" && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative6.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative6.Rows[i]["SecondAudit"]))) || Type.Equals("update"))
                    {
                        jsPc10.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type11_" + rowindex + "_SecondAuditScore' id='type11_" + rowindex + "_SecondAuditScore' value='" + dtNegative6.Rows[i]["FirstAuditScore"] + "' style='width:80%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    else if (Type == "finalCheck" || Type.Equals("update"))
                    {
                        jsPc10.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type11_" + rowindex + "_SecondAuditScore' id='type11_" + rowindex + "_SecondAuditScore' value='" + (dtNegative6.Rows[i]["SecondAuditScore"].ToString().Equals("") ? dtNegative6.Rows[i]["FirstAuditScore"].ToString() : dtNegative6.Rows[i]["SecondAuditScore"].ToString()) + "'  style='width:80%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    jsPc10.Controls.Add(new LiteralControl("</tr>"));
                    rowindex++;
                }
                jsPc10.Controls.Add(new LiteralControl("<script>rowindex1='" + rowindex + "';</script>"));
            }
            DataTable dtNegative7 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and A.DetailType=7 and a.developId = '" + developId + "'");
            // DetailType 7, written to jsPc11 with prefix type12 and hidden DetailType 07, with
            // the same columns and seeding rules.
            if (dtNegative7 != null && dtNegative7.Rows.Count > 0)
            {
                int rowindex = 0;
                for (int i = 0; i < dtNegative7.Rows.Count; i++)
                {
                    jsPc11.Controls.Add(new LiteralControl("<tr>"));
                    jsPc11.Controls.Add(new LiteralControl("<td><input type='hidden' name='Type' value='00' id='type12_" + rowindex + "_Type'>"));
                    jsPc11.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='07' id='type12_" + rowindex + "_DetailType'>"));
                    jsPc11.Controls.Add(new LiteralControl("<input type='hidden' name='ID' value='" + dtNegative7.Rows[i]["ID"].ToString() + "' id='type12_" + rowindex + "_ID'>"));
                    jsPc11.Controls.Add(new LiteralControl("<input onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' readonly='readonly' name='type12_" + rowindex + "_AppearDate' id='type12_" + rowindex + "_AppearDate' value='" + PublicFuction.CNullToDate(dtNegative7.Rows[i]["AppearDate"], "yyyy-MM-dd") + "' disabled='disabled'  style='width:98%;height:25px;line-height:18px;background:#d8d8d8;'></td>"));
                    jsPc11.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type12_" + rowindex + "_CertificateNo' id='type12_" + rowindex + "_CertificateNo' value='" + dtNegative7.Rows[i]["CertificateNo"] + "' style='width:98%;padding:5px;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;' maxlength='50' disabled='disabled' ></div></td>"));
                    jsPc11.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type12_" + rowindex + "_Froms' id='type12_" + rowindex + "_Froms' value='" + dtNegative7.Rows[i]["Froms"] + "' style='width:98%;padding:5px;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;' maxlength='50' disabled='disabled' ></div></td>"));
                    jsPc11.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type12_" + rowindex + "_NegativeScore' id='type12_" + rowindex + "_NegativeScore' value='" + dtNegative7.Rows[i]["NegativeScore"] + "' disabled='disabled'  style='width:80%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;' maxlength='50'>"));
                    if (Type == "update" || Type == "finalCheck")
                    {
                        jsPc11.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type12_" + rowindex + "_FirstAuditScore' id='type12_" + rowindex + "_FirstAuditScore' value='" + dtNegative7.Rows[i]["FirstAuditScore"] + "'  disabled='disabled'  style='width:80%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    if ((Type == "finalCheck" && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative7.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative7.Rows[i]["SecondAudit"]))) || Type.Equals("update"))
                    {
                        jsPc11.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type12_" + rowindex + "_SecondAuditScore' id='type12_" + rowindex + "_SecondAuditScore' value='" + dtNegative7.Rows[i]["FirstAuditScore"] + "' style='width:80%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    else if (Type == "finalCheck" || Type.Equals("update"))
                    {
                        jsPc11.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type12_" + rowindex + "_SecondAuditScore' id='type12_" + rowindex + "_SecondAuditScore' value='" + (dtNegative7.Rows[i]["SecondAuditScore"].ToString().Equals("") ? dtNegative7.Rows[i]["FirstAuditScore"].ToString() : dtNegative7.Rows[i]["SecondAuditScore"].ToString()) + "' style='width:80%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    jsPc11.Controls.Add(new LiteralControl("</tr>"));
                    rowindex++;
                }
                jsPc11.Controls.Add(new LiteralControl("<script>rowindex1='" + rowindex + "';</script>"));
            }
            DataTable dtNegative8 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and A.DetailType=8 and a.developId = '" + developId + "'");
            // DetailType 8, written to jsPc12 with prefix type13 and hidden DetailType 08, with
            // the same columns and seeding rules.
            if (dtNegative8 != null && dtNegative8.Rows.Count > 0)
            {
                int rowindex = 0;
                for (int i = 0; i < dtNegative8.Rows.Count; i++)
                {
                    jsPc12.Controls.Add(new LiteralControl("<tr>"));
                    jsPc12.Controls.Add(new LiteralControl("<td><input type='hidden' name='Type' value='00' id='type13_" + rowindex + "_Type'>"));
                    jsPc12.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='08' id='type13_" + rowindex + "_DetailType'>"));
                    jsPc12.Controls.Add(new LiteralControl("<input type='hidden' name='ID' value='" + dtNegative8.Rows[i]["ID"].ToString() + "' id='type13_" + rowindex + "_ID'>"));
                    jsPc12.Controls.Add(new LiteralControl("<input onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' readonly='readonly' name='type13_" + rowindex + "_AppearDate' id='type13_" + rowindex + "_AppearDate' value='" + PublicFuction.CNullToDate(dtNegative8.Rows[i]["AppearDate"], "yyyy-MM-dd") + "'  disabled='disabled'  style='width:98%;height:25px;line-height:18px;background:#d8d8d8;'></td>"));
                    jsPc12.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type13_" + rowindex + "_CertificateNo' id='type13_" + rowindex + "_CertificateNo' value='" + dtNegative8.Rows[i]["CertificateNo"] + "' style='width:98%;padding:5px;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;' maxlength='50'  disabled='disabled' ></div></td>"));
                    jsPc12.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type13_" + rowindex + "_Froms' id='type13_" + rowindex + "_Froms' value='" + dtNegative8.Rows[i]["Froms"] + "' style='width:98%;padding:5px;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;' maxlength='50' disabled='disabled' ></div></td>"));
                    jsPc12.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type13_" + rowindex + "_NegativeScore' id='type13_" + rowindex + "_NegativeScore' value='" + dtNegative8.Rows[i]["NegativeScore"] + "' disabled='disabled'  style='width:80%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;' maxlength='50'>"));
                    if (Type == "update" || Type == "finalCheck")
                    {
                        jsPc12.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type13_" + rowindex + "_FirstAuditScore' id='type13_" + rowindex + "_FirstAuditScore' value='" + dtNegative8.Rows[i]["FirstAuditScore"] + "'  disabled='disabled'  style='width:80%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    if ((Type == "finalCheck" && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative8.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative8.Rows[i]["SecondAudit"]))) || Type.Equals("update"))
                    {
                        jsPc12.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type13_" + rowindex + "_SecondAuditScore' id='type13_" + rowindex + "_SecondAuditScore' value='" + dtNegative8.Rows[i]["FirstAuditScore"] + "' style='width:80%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    else if (Type == "finalCheck" || Type.Equals("update"))
                    {
                        jsPc12.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type13_" + rowindex + "_SecondAuditScore' id='type13_" + rowindex + "_SecondAuditScore' value='" + (dtNegative8.Rows[i]["SecondAuditScore"].ToString().Equals("") ? dtNegative8.Rows[i]["FirstAuditScore"].ToString() : dtNegative8.Rows[i]["SecondAuditScore"].ToString()) + "'  style='width:80%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    jsPc12.Controls.Add(new LiteralControl("</tr>"));
                    rowindex++;
                }
                jsPc12.Controls.Add(new LiteralControl("<script>rowindex1='" + rowindex + "';</script>"));
            }

            DataTable dtNegative9 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and A.DetailType=9 and a.developId = '" + developId + "'");
            // DetailType 9, the last block, written to jsPc13 with prefix type14 and hidden
            // DetailType 09; type14 is the highest prefix SaveInfo accepts.
            if (dtNegative9 != null && dtNegative9.Rows.Count > 0)
            {
                int rowindex = 0;
                for (int i = 0; i < dtNegative9.Rows.Count; i++)
                {
                    jsPc13.Controls.Add(new LiteralControl("<tr>"));
                    jsPc13.Controls.Add(new LiteralControl("<td><input type='hidden' name='Type' value='00' id='type14_" + rowindex + "_Type'>"));
                    jsPc13.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='09' id='type14_" + rowindex + "_DetailType'>"));
                    jsPc13.Controls.Add(new LiteralControl("<input type='hidden' name='ID' value='" + dtNegative9.Rows[i]["ID"].ToString() + "' id='type14_" + rowindex + "_ID'>"));
                    jsPc13.Controls.Add(new LiteralControl("<input onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' readonly='readonly' name='type14_" + rowindex + "_AppearDate' id='type14_" + rowindex + "_AppearDate' value='" + PublicFuction.CNullToDate(dtNegative9.Rows[i]["AppearDate"], "yyyy-MM-dd") + "' disabled='disabled'  style='width:98%;height:25px;line-height:18px;background:#d8d8d8;'></td>"));
                    jsPc13.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type14_" + rowindex + "_CertificateNo' id='type14_" + rowindex + "_CertificateNo' value='" + dtNegative9.Rows[i]["CertificateNo"] + "' style='width:98%;padding:5px;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;' maxlength='50' disabled='disabled' ></div></td>"));
                    jsPc13.Controls.Add(new LiteralControl("<td><div><input type='input' readonly='readonly' name='type14_" + rowindex + "_Froms' id='type14_" + rowindex + "_Froms' value='" + dtNegative9.Rows[i]["Froms"] + "' style='width:98%;padding:5px;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;' maxlength='50' disabled='disabled' ></div></td>"));
                    jsPc13.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type14_" + rowindex + "_NegativeScore' id='type14_" + rowindex + "_NegativeScore' value='" + dtNegative9.Rows[i]["NegativeScore"] + "' disabled='disabled'  style='width:80%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;' maxlength='50'>"));
                    if (Type == "update" || Type == "finalCheck")
                    {
                        jsPc13.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type14_" + rowindex + "_FirstAuditScore' id='type14_" + rowindex + "_FirstAuditScore' value='" + dtNegative9.Rows[i]["FirstAuditScore"] + "' disabled='disabled'  style='width:80%;background:#d8d8d8;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    if ((Type == "finalCheck" && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative9.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dtNegative9.Rows[i]["SecondAudit"]))) || Type.Equals("update"))
                    {
                        jsPc13.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type14_" + rowindex + "_SecondAuditScore' id='type14_" + rowindex + "_SecondAuditScore' value='" + dtNegative9.Rows[i]["FirstAuditScore"] + "'  style='width:80%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    else if (Type == "finalCheck" || Type.Equals("update"))
                    {
                        jsPc13.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' readonly='readonly' name='type14_" + rowindex + "_SecondAuditScore' id='type14_" + rowindex + "_SecondAuditScore' value='" + (dtNegative9.Rows[i]["SecondAuditScore"].ToString().Equals("") ? dtNegative9.Rows[i]["FirstAuditScore"].ToString() : dtNegative9.Rows[i]["SecondAuditScore"].ToString()) + "'  style='width:80%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    jsPc13.Controls.Add(new LiteralControl("</tr>"));
                    rowindex++;
                }
                // As the last block rendered by this method, its script writes this block's count
                // to rowindex1.
                jsPc13.Controls.Add(new LiteralControl("<script>rowindex1='" + rowindex + "';</script>"));
            }
        }

        /// <summary>
        /// 查询区域
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryArea(string Condition)
        {
            // The 1=1 base lets the caller's condition, which must begin with And, be appended
            // unchanged; a null or empty condition returns every area.
            string strSql = "Select * From System_Area A Where 1=1 \n";
            if (!string.IsNullOrEmpty(Condition))
            {
                strSql += Condition;
            }
            // Ordering by parent code, then OrderID, then AreaCode fixes the option order that
            // GeneralCode binds.
            strSql += " Order By A.[ParentAreaCode],A.OrderID,A.AreaCode";

            DataTable dt = new DataTable();
            // DataSource.Query fills the new table in place; when nothing matches the table is
            // empty and the bound list ends up holding only the placeholder.
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 绑定区域
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="ddlTmp"></param>
        /// <param name="dataTerm"></param>
        public void GeneralCode(DataTable dt, HtmlSelect ddlTmp, string dataTerm)
        {
            //为下拉列表绑定数据源  
            ddlTmp.DataSource = dt;
            //设置区域名称为下拉列表的显示文本  
            ddlTmp.DataTextField = "AreaName";
            //设置区域编码为下拉列表的值  
            ddlTmp.DataValueField = "AreaCode";
            //为控件绑定数据  
            ddlTmp.DataBind();
            //设置默认显示选择“---请选择---“  
            if (ddlTmp != null)
            {
                // The placeholder with value "0" is added after DataBind, so it is the last item,
                // and selecting it makes "no choice" the default; setData treats "0" as an empty
                // region.
                ddlTmp.Items.Add(new ListItem("---请选择---", "0"));
                ddlTmp.SelectedIndex = ddlTmp.Items.Count - 1;
            }
            //如果默认选择项为空多不做处理  
            if (!string.IsNullOrEmpty(dataTerm))
            {
                //否则设置下拉列表的当前选择项为默认选择项  
                ListItem selectItem = ddlTmp.Items.FindByValue(dataTerm);
                if (selectItem != null)
                {
                    // Clearing SelectedIndex first drops the placeholder selection, so the matched
                    // item becomes the only selected one; a dataTerm with no matching AreaCode
                    // leaves the placeholder selected.
                    ddlTmp.SelectedIndex = -1;
                    selectItem.Selected = true;
                }
            }
        }

        /// <summary>
        /// 保存企业申报信息
        /// </summary>
        /// <param name="paramsBas"></param>
        /// <param name="paramsNeg"></param>
        /// <param name="DevelopID"></param>
        /// <param name="Type">更新或终审（first,update,final）</param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string SaveInfo(string paramsBas, string paramsNeg, string DevelopID, string Type, string status, string UserID, string remark)
        {
            // Labels indexed by status for the operation log, so status must parse to an integer
            // from 0 to 7; for example status 5 logs 市级审核通过 and status 6 logs 市级审核未通过.
            string[] checkType = new string[8] { "项目审核未通过", "项目审核已通过", "", "区县审核通过", "区县审核未通过", "市级审核通过", "市级审核未通过", "省级未通过" };

            ReturnCode result = new ReturnCode();
            // Without a session user the call returns -444 as escaped JSON before anything is read
            // or written.
            if (Session["UserID"] == null)
            {
                result.Code = -444;
                result.Summary = "登陆失效，请重新登陆！";
                return PublicFunction.escape(PublicFunction.Code2Json(result));
            }
            // The UserID argument sent by the client is replaced by the session value, so every
            // update, log entry and procedure call below uses the logged-in auditor.
            UserID = PublicFuction.CNullToStr(Session["UserID"]);//审核人是后台登录的审核员

            SystemUsers um = new SystemUsers();
            // A DevelopID failing IsSafeId becomes empty, so no other characters reach the
            // existence query or the update clause built from DevelopID.
            if (!IsSafeId(DevelopID))
            {
                DevelopID = string.Empty;
            }
            //判断developId是否存在，不存在则返回
            DataTable dt = new RegisterCreditInfo().QueryCompanyInfo(" and a.ID = '" + DevelopID + "'");

            // Statuses 5 and 6 overwrite the client's remark with fixed approve and reject text;
            // any other status keeps the remark as sent.
            if (status.Equals("5"))
            {
                remark = "同意";
            }
            else if (status.Equals("6"))
            {
                remark = "不同意";
            }

            // A missing record returns -100 before any update and before the operation log is
            // written.
            if (dt.Rows.Count == 0)
            {
                result.Code = -100;
                result.Summary = "该申报批次不存在，请检查是否已被删除！";
                return PublicFunction.escape(PublicFunction.Code2Json(result));
            }

            //基本信息更新
            Hashtable container = PublicFunction.Str3HashTable(PublicFunction.unescape(paramsBas));
            string commndText = string.Empty;
            // paramsBas is unescaped, turned into field and value pairs by Str3HashTable, and
            // passed to GetUpdateSql for Register_CompanyDeveloperInfo with the ID clause; an
            // empty command means no basic fields were sent and this step is skipped.
            commndText = PublicFunction.GetUpdateSql(container, "Register_CompanyDeveloperInfo", string.Format(" And ID={0}", DevelopID));
            if (commndText.Length > 0)
            {
                // A Code of zero or below stops the save here, before any score row or the record
                // state is touched.
                result = DataSource.Execute(commndText, null);
                if (!(result.Code > 0))
                {
                    result.Summary = "数据库存储出错！";
                    return PublicFunction.escape(PublicFunction.Code2Json(result));
                }
            }
            //扣分信息更新
            string neegCommondText = string.Empty;
            ArrayList listCount = new ArrayList();
            string tem = "";
            string negInfo = paramsNeg;
            // paramsNeg is a '|' separated list of items shaped typeN_row_Field=value, the same
            // shape as the element ids written by ExcellentSetDate and NegativeSetData.
            string[] aryJS = negInfo.Split('|');
            string allParams = paramsBas + paramsNeg;
            DataTable dtInsert = new DataTable();
            // Whenever any text was posted, the raw combined parameters are passed to the
            // operation log with the numeric auditor id, before they are parsed.
            if (!allParams.ToString().Equals(""))
            {
                COSystemLib.Ado.SystemOperationLog log = new COSystemLib.Ado.SystemOperationLog();
                //日志记录
                log.add(allParams, null, "UserID", PublicFuction.CNullToInt(UserID));
            }

            // At least two items are needed for the score path; a paramsNeg with no '|', an empty
            // string included, goes straight to the state update in the else branch.
            if (aryJS.Length > 1)
            {
                // First pass collects the typeN_row keys. Only consecutive repeats are collapsed
                // through tem, so items must arrive grouped by row; a key that reappears after
                // another key is added a second time.
                for (int i = 0; i < aryJS.Length; i++)
                {
                    string strJS = aryJS[i];
                    string[] aryJSC = strJS.Split('_');

                    if (aryJSC.Length > 1)
                    {
                        // Example: type1_0_ID=12|type1_0_SecondAuditScore=3|type6_0_ID=40 yields
                        // the keys type1_0 and type6_0.
                        if (!(aryJSC[0].ToString() + "_" + aryJSC[1].ToString()).Equals(tem))
                        {
                            listCount.Add(aryJSC[0].ToString() + "_" + aryJSC[1].ToString());
                            tem = aryJSC[0].ToString() + "_" + aryJSC[1].ToString();
                        }
                    }
                }
                // Second pass gathers, for each key, every item with that prefix and a head from
                // type1 to type14 into one Hashtable mapping field name to unescaped value.
                for (int i = 0; i < listCount.Count; i++)
                {
                    Hashtable value = new Hashtable();
                    for (int j = 0; j < aryJS.Length; j++)
                    {
                        string strJS = aryJS[j];
                        string[] aryJSC = strJS.Split('_');
                        if (aryJSC.Length > 1 && (aryJSC[0].ToString() + "_" + aryJSC[1].ToString()).Equals(listCount[i].ToString()) && (
                            (aryJSC[0].ToString() == "type1") ||
                            (aryJSC[0].ToString() == "type2") ||
                            (aryJSC[0].ToString() == "type3") ||
                            (aryJSC[0].ToString() == "type4") ||
                            (aryJSC[0].ToString() == "type5") ||
                            (aryJSC[0].ToString() == "type6") ||
                            (aryJSC[0].ToString() == "type7") ||
                            (aryJSC[0].ToString() == "type8") ||
                            (aryJSC[0].ToString() == "type9") ||
                            (aryJSC[0].ToString() == "type10") ||
                            (aryJSC[0].ToString() == "type11") ||
                            (aryJSC[0].ToString() == "type12") ||
                            (aryJSC[0].ToString() == "type13") ||
                            (aryJSC[0].ToString() == "type14")))
                        {
                            // Only the third '_' segment is read and split on '=', so each item
                            // needs at least three segments, and a value containing '_' or '='
                            // keeps only the text before it; a field sent twice for one row makes
                            // Hashtable.Add throw.
                            string[] aryJSCV = aryJSC[2].Split('=');
                            value.Add(aryJSCV[0], PublicFunction.unescape(aryJSCV[1]));
                        }
                    }
                    if (value.Count > 0)
                    {
                        // Each row update also sets UpdateID to the numeric auditor id and
                        // UpdateDate to the server's current time as text.
                        value.Add("UpdateID", PublicFuction.CNullToInt(UserID).ToString());
                        value.Add("UpdateDate", System.DateTime.Now.ToString());

                        // ID is removed so it serves only in the where clause, not as a column to
                        // set; a row whose ID fails IsSafeId produces no statement and is left
                        // unchanged.
                        string ID = PublicFuction.CNullToStr(value["ID"]);
                        value.Remove("ID");
                        if (IsSafeId(ID))
                        {
                            // Statements are concatenated and run as one batch below. Continuing
                            // the example, type1_0 becomes an update of Register_NegativeInfo row
                            // 12 setting SecondAuditScore 3, UpdateID and UpdateDate.
                            neegCommondText += PublicFunction.GetUpdateSql(value, "Register_NegativeInfo", string.Format(" And ID={0}", ID));
                        }
                        value.Clear();
                    }
                }

                //更新扣分数
                if (neegCommondText.Length > 0)
                {
                    // The state update runs only after the score batch succeeds; when no row
                    // produced a statement, neither runs and result keeps the outcome of the
                    // basic-info update.
                    result = DataSource.Execute(neegCommondText, null);
                    if (result.Code > 0)
                    {
                        result = UpdateDevelopInfoState(status, UserID, DevelopID, Type, result, remark);
                    }
                    // A failure in either the batch or UpdateDevelopInfoState is returned with a
                    // generic storage error text replacing its summary, and no operation log entry
                    // is written.
                    if (!(result.Code > 0))
                    {
                        result.Summary = "数据库存储出错！";
                        return PublicFunction.escape(PublicFunction.Code2Json(result));
                    }
                }
            }
            else
            {
                // Without score items the state update runs directly, and its result is returned
                // even when it reports an error code.
                result = UpdateDevelopInfoState(status, UserID, DevelopID, Type, result, remark);
            }
            // Reached on success, on the direct path whatever UpdateDevelopInfoState returned, and
            // when the score path produced no statements; the log text names the result from
            // checkType[status].
            developBll.AddDevelopOperateLogs(UserID, DevelopID, Type, "审核申报信息，结果为" + checkType[System.Convert.ToInt32(status)] + "。");
            return PublicFunction.escape(PublicFunction.Code2Json(result));
        }

        /// <summary>
        /// 更新申报信息的状态为待审核
        /// </summary>
        /// <param name="status">审核状态,3-初审（省级审核-市级申报），4-复审（省级复审-市级申报）</param>
        /// <param name="userId">操作人Id</param>
        /// <param name="developId">申报记录Id</param>
        /// <param name="type">审核类型：初审/复审/确认</param>
        /// <param name="code">操作结果状态</param>
        /// <param name="remark">审核备注</param>
        /// <returns>更新状态结果</returns>
        public ReturnCode UpdateDevelopInfoState(string status, string userId, string developId, string type, ReturnCode code, string remark)
        {
            //根据角色信息判断审核级别
            string[] checkType = new string[8] { "项目审核未通过", "项目审核已通过", "", "区县审核通过", "区县审核未通过", "市级审核通过", "市级审核未通过", "省级未通过" };

            int userIdInt = PublicFuction.CNullToInt(userId);
            int errorCount = 0;//审核结果
            // The auditor's name is looked up through developBll; without one the method returns
            // -100 and logs the failure before any procedure is run.
            string userName = developBll.GetCheckerName(userIdInt.ToString());

            if (string.IsNullOrEmpty(userName))
            {
                code.Code = -100;
                code.Summary = "审核失败，请联系管理员！";
                developBll.AddDevelopOperateLogs(userIdInt.ToString(), developId, type, "审核员信息为空，审核失败。");
                return code;
            }
            // The stored remark becomes name, full-width colon, remark and full stop; for an
            // auditor named N approving with status 5 it reads N：同意。
            remark = userName + "：" + remark + "。";
            ParameterList parms = new ParameterList();
            // Parameters for Credit_UpdateState; the parameter at index 6 is made an output and
            // read back as the error count, so the order of these addParameter calls must not
            // change.
            parms.addParameter("@userId", SqlDbType.Int, 32, userIdInt);
            parms.addParameter("@developId", SqlDbType.VarChar, 20, developId);
            parms.addParameter("@type", SqlDbType.VarChar, 20, type);
            parms.addParameter("@checkType", SqlDbType.Int, 32, PublicFuction.CNullToInt(status));
            parms.addParameter("@remark", SqlDbType.Text, 20, remark);
            parms.addParameter("@projectId", SqlDbType.VarChar, 20, string.Empty);
            parms.addParameter("@errorCount", SqlDbType.Int, 32, 0);
            parms.getParameter(6).Direction = ParameterDirection.Output;

            ReturnCode rc = DataSource.RunProc("Credit_UpdateState", parms);
            // Any error count above zero returns -100 and logs the failure; the item audit
            // statuses and scores below are then left untouched.
            errorCount = PublicFuction.CNullToInt(parms.getParameter(6).Value);
            if (errorCount > 0)
            {
                code.Code = -100;
                code.Summary = "审核过程出错！";
                developBll.AddDevelopOperateLogs(userIdInt.ToString(), developId, type, "审核过程出错。");
                return code;
            }

            // Once the procedure reports no errors, the audit status of the excellent and negative
            // items is updated to the new status for every status value.
            new RegisterCreditInfo().UpdateExcelentAndNegativeInfoAuditStatus(status, developId);

            // Approval, status 5, recalculates the excellent-info scores with the auditor's role
            // ids, refreshes the base scores through GetCheckScore, calls
            // UpdateCityScoresToProvince, and finally runs
            // Register_Credit_GetBasicInfoScoreByDevelopId, whose ReturnCode replaces the incoming
            // code as the result.
            if (status.Equals("5"))
            {
                new RegisterCreditInfo().CalculateExcellentInfoScores(developId, type, userIdInt, GetRoleArr(userId));
                //更新申报表的各项基础得分     
                new RegisterCreditInfo().GetCheckScore(developId, "0", 4, userIdInt);
                //更新评价表各级分数.，用于综合评价签章页进入保存
                developBll.UpdateCityScoresToProvince(code, developId);

                ParameterList pl = new ParameterList();
                pl.addParameter("@DevelopId", SqlDbType.VarChar, 20, developId);
                code = DataSource.RunProc("Register_Credit_GetBasicInfoScoreByDevelopId", pl);
            }
            // Statuses 6 and 7 call PublishInfo with "0" and "single" for this record; for any
            // status other than 5 the method returns the code it was given.
            if (status.Equals("6") || status.Equals("7"))
            {
                //恢复认领状态
                developBll.PublishInfo(userIdInt.ToString(), developId, "0", "single", "");
            }
            return code;
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="DevelopID">当前记录Id</param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public string ProvinceConfirm(string DevelopID,string UserID, string remark)
        {
            // Same session gate as SaveInfo: without a logged-in user the call returns -444 and
            // nothing is confirmed.
            if (Session["UserID"] == null)
            {
                return PublicFunction.escape(PublicFunction.Code2Json(new ReturnCode(-444, "登陆失效，请重新登陆！")));
            }
            // The client's UserID is ignored in favour of the session auditor, so the confirmation
            // is always recorded against the logged-in user.
            UserID = PublicFuction.CNullToStr(Session["UserID"]);//确认人是后台登录的审核员
            // Confirmation work and its result code come entirely from developBll.ProvinceConfirm,
            // and that code is returned to the browser as escaped JSON.
            ReturnCode returncode = developBll.ProvinceConfirm(DevelopID,UserID, remark);
            return PublicFunction.escape(PublicFunction.Code2Json(returncode));
        }

        #region Ado函数针对Sql转换

        private string GetFields(Hashtable container)
        {
            string strFields = string.Empty;
            IEnumerator ie = container.Keys.GetEnumerator();
            while (ie.MoveNext())
            {
                strFields += (string)ie.Current + ",";
            }
            if (strFields.Length > 0)
            {
                strFields = strFields.Substring(0, strFields.Length - 1);
            }
            return strFields;
        }

        private string GetValues(Hashtable container)
        {
            string strValues = string.Empty;
            IEnumerator ie = container.Values.GetEnumerator();
            while (ie.MoveNext())
            {
                if (ie.Current.ToString().Equals(""))
                {
                    strValues = strValues + "Null,";
                }
                else
                {
                    strValues = strValues + "'" + (string)ie.Current + "',";
                }

            }
            if (strValues.Length > 0)
            {
                strValues = strValues.Substring(0, strValues.Length - 1);
            }
            return strValues;
        }
        #endregion

        /// <summary>
        /// 检查记录Id只含字母、数字和连字符，可安全拼入查询条件
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static bool IsSafeId(string value)
        {
            // Null or empty returns true, so callers keep an empty value unchanged instead of
            // treating it as rejected.
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }
            foreach (char c in value)
            {
                // Only ASCII digits, letters and hyphen pass, and one other character fails the
                // whole value; for example "12-ab" is accepted, while "12 ab" is rejected and the
                // caller substitutes an empty id or skips the row.
                if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || c == '-'))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 通过角色UserId得到角色Id
        /// </summary>
        /// <param name="userId"></param>
        /// <returns>string</returns>
        private string[] GetRoleArr(string userId)
        {
            // Role ids come from a new CompanyDeveloperInfo rather than developBll;
            // UpdateDevelopInfoState passes them to CalculateExcellentInfoScores when a record is
            // approved.
            return new CompanyDeveloperInfo().GetRoleID(userId);
        }
        /// <summary>
        /// Plain holder pairing a boolean result with a message text, each property backed by its
        /// own private field with no checks on get or set.
        /// </summary>
        public class MsgClass
        {
            private bool _result;
            public bool result
            {
                get { return _result; }
                set { _result = value; }
            }
            private string _message;
            public string message
            {
                get { return _message; }
                set { _message = value; }
            }
        }
    }
}
