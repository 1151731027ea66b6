/*
 * Shows one record of the 成都 area membership recommendation form, either to a front-end member
 * through Session["WEBUserID"] or to a back-office user through Session["UserID"] together with
 * isAdmin=1. On every request Page_Load reads the IDs and applies a WillingPosition preset taken
 * from the ApplyType query value. Only on the first request does it call BindCtrl and then
 * InitUpdate. BindCtrl must come first, because InitUpdate selects a JobTitle value from the list
 * that BindCtrl fills. The fields otherStyle, RecommenFiles and Status are left for the page
 * markup to read once loading ends.
 */
using System;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using COSystemLib.Base;
using COSystemLib.Ado;
using RegisterManager;
using SelraTra;
using SelraTra.Common;

namespace RalleDex.SelraTra.Association
{
    public class CdMemberLevelApply : BasePage
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
        protected HtmlForm form1;
        protected HtmlInputHidden hidId;
        protected HtmlInputHidden hidType;
        protected HtmlInputText txtCompanyName;
        protected HtmlInputText txtContactAddress;
        protected HtmlInputText txtContactTelePhone;
        protected HtmlInputText txtContactName;
        protected HtmlInputText txtContactMobile;
        protected HtmlInputRadioButton ExistBuildParty1;
        protected HtmlInputText txtPartyName;
        protected HtmlInputRadioButton ExistBuildParty0;
        protected HtmlInputRadioButton WillingPosition5;
        protected HtmlInputRadioButton WillingPosition6;
        protected HtmlInputRadioButton WillingPosition4;
        protected HtmlInputRadioButton WillingPosition3;
        protected HtmlTextArea txtRecommendRemark;
        protected HtmlInputText txtDutyName;
        protected DropDownList selJobTitle;
        protected HtmlInputText txtOtherJob;
        protected HtmlInputText txtDutyIDCard;
        protected HtmlSelect txtSex;
        protected HtmlSelect txtPolitical;
        protected HtmlInputText txtDutyEducation;
        protected HtmlInputText txtTechnical;
        protected HtmlInputText txtMobile;
        protected HtmlInputText txtDutyMobile;
        protected HtmlInputText txtFax;
        protected HtmlInputText txtPhone;
        protected HtmlTextArea txtDutyResume;
        protected HtmlInputHidden RecommenFile;

        //成都地区-入会推荐表
        RegisterManager.CompanyMember.CompanyMemberRecommen bll = new RegisterManager.CompanyMember.CompanyMemberRecommen();

        /// <summary>
        /// Read again from Session["WEBUserID"] on every load, because page instance fields do not
        /// survive between requests; InitUpdate compares it with the record's MemberID.
        /// </summary>
        private long userId = 0;
        protected int Status = 0;
        /// <summary>
        /// Inline style written into the markup for the free-text job input; it stays hidden unless
        /// the saved JobTitle is "0", the value of the extra 其它 item that BindCtrl appends.
        /// </summary>
        protected string otherStyle = "style='display:none;'";
        /// <summary>
        /// Raw text of the RecommenFile column for the markup; it stays empty when no record is
        /// loaded or the permission check fails.
        /// </summary>
        protected string RecommenFiles = "";
        /// <summary>
        /// When non-empty, it fixes which WillingPosition radio is checked and takes priority over
        /// the value stored in the record.
        /// </summary>
        protected string ApplyType = "";//来自于申报类型
        /// <summary>
        /// BaseNode's OnInit runs only while Session["UserID"] is null, and both branches lead to
        /// that same outcome; when Session["UserID"] is set, the base initialization is skipped
        /// entirely.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (Request["isAdmin"] == "1")
            {
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                    return;
                }
            }
            if (Session["UserID"] == null)
            {
                base.OnInit(e);
            }
        }

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // userId and id are converted afresh on each request, postbacks included.
            userId = PublicFuction.CNullToInt64(Session["WEBUserID"]);
            long id = PublicFuction.CNullToInt64(Request["ID"]);

            ApplyType = PublicFuction.CNullToStr(Request["ApplyType"]);
            // This runs before the IsPostBack check, so the preset is applied again on postbacks;
            // for example ApplyType "4" checks WillingPosition4 and disables 5, 6 and 3, while any
            // value outside 3–6 leaves every radio untouched.
            if (!ApplyType.Equals(""))
            {
                switch (ApplyType)
                {
                    case "5":
                        WillingPosition5.Checked = true;
                        WillingPosition6.Disabled = true;
                        WillingPosition4.Disabled = true;
                        WillingPosition3.Disabled = true;
                        break;
                    case "6":
                        WillingPosition6.Checked = true;
                        WillingPosition5.Disabled = true;
                        WillingPosition4.Disabled = true;
                        WillingPosition3.Disabled = true;
                        break;
                    case "4":
                        WillingPosition4.Checked = true;
                        WillingPosition5.Disabled = true;
                        WillingPosition6.Disabled = true;
                        WillingPosition3.Disabled = true;
                        break;
                    case "3":
                        WillingPosition3.Checked = true;
                        WillingPosition5.Disabled = true;
                        WillingPosition4.Disabled = true;
                        WillingPosition6.Disabled = true;
                        break;
                }
            }
            // A back-office call must name a record; with no positive ID the page shows an alert
            // and stops before binding, so the job list stays empty.
            if (Request["isAdmin"] == "1" && id <= 0)
            {
                Response.Write("<script type='text/javascript'>alert('参数有误！')</script>");
                return;
            }

            // On a postback, view state keeps the control values, so binding and loading happen
            // only on the first request.
            if (!Page.IsPostBack)
            {
                BindCtrl();
                if (id > 0)
                {
                    InitUpdate(id);
                }
            }
        }

        /// <summary>
        /// 绑定
        /// </summary>
        private void BindCtrl()
        {
            // Back-office views hide the member menu and the master page's header and links;
            // front-end views pass MemberServices to the left menu.
            if (Request["isAdmin"] == "1")
            {
                this.LeftMenu1.Visible = false;
                ((NorsalixMasterPage)Master).siteTop1.Visible = false;
                ((NorsalixMasterPage)Master).divTop.Visible = false;
                ((NorsalixMasterPage)Master).pagelink.Visible = false;
            }
            else
            {
                this.LeftMenu1.MemberServices = this.MemberServices;
            }

            //加载专业数据
            SystemParamValue pv = new SystemParamValue();
            // When this returns null, the dropdown stays unbound and even the 其它 item is missing.
            DataTable dt = pv.findByType("10400501");
            if (dt != null)
            {
                selJobTitle.DataSource = dt;
                selJobTitle.DataTextField = "ParamValueName";
                selJobTitle.DataValueField = "ParamValueID";
                selJobTitle.DataBind();
                // Added after DataBind so that 其它 (value "0") is always the last item; InitUpdate
                // checks for "0" to show the free-text job input.
                selJobTitle.Items.Add(new ListItem("其它", "0")); //隐藏输入框
            }
        }

        /// <summary>
        /// 根据Id初始化数据
        /// </summary>
        /// <param name="id"></param>
        private void InitUpdate(long id)
        {
            // The ID is added to the condition string; only the first returned row is used, and no
            // row leaves every control at its default.
            DataTable dt = bll.CdGetRecommenByCondition("and A.ID=" + id);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                // Access is allowed when the record belongs to the current web user or a
                // back-office session exists; otherwise an alert is written and the method
                // returns, leaving the fields blank and Status at 0.
                if (PublicFuction.CNullToInt64(dr["MemberID"]) != userId && Session["UserID"] == null)
                {
                    Response.Write("<script type='text/javascript'>alert('你无权限查看！')</script>");
                    return;
                }
                hidId.Value = PublicFuction.CNullToStr(dr["ID"]);
                txtContactAddress.Value = PublicFuction.CNullToStr(dr["ContactAddress"]);
                txtContactName.Value = PublicFuction.CNullToStr(dr["ContactName"]);
                txtPartyName.Value = PublicFuction.CNullToStr(dr["PartyName"]);
                txtContactTelePhone.Value = PublicFuction.CNullToStr(dr["ContactTelePhone"]);
                txtContactMobile.Value = PublicFuction.CNullToStr(dr["ContactMobile"]);

                //是否存在党组织
                switch ((PublicFuction.CNullToStr(dr["ExistBuildParty"].ToString())))
                {
                    case "1":
                        ExistBuildParty1.Checked = true;
                        break;
                    case "0":
                        ExistBuildParty0.Checked = true;
                        break;
                    default:
                        break;
                }

                //意向职位
                if (ApplyType.Equals(""))
                {
                    switch ((dr["WillingPosition"].ToString()))
                    {
                        case "5":
                            WillingPosition5.Checked = true;
                            WillingPosition6.Disabled = true;
                            WillingPosition4.Disabled = true;
                            WillingPosition3.Disabled = true;
                            break;
                        case "6":
                            WillingPosition6.Checked = true;
                            WillingPosition5.Disabled = true;
                            WillingPosition4.Disabled = true;
                            WillingPosition3.Disabled = true;
                            break;
                        case "4":
                            WillingPosition4.Checked = true;
                            WillingPosition5.Disabled = true;
                            WillingPosition6.Disabled = true;
                            WillingPosition3.Disabled = true;
                            break;
                        case "3":
                            WillingPosition3.Checked = true;
                            WillingPosition5.Disabled = true;
                            WillingPosition4.Disabled = true;
                            WillingPosition6.Disabled = true;
                            break;
                    }
                }
                txtDutyIDCard.Value = PublicFuction.CNullToStr(dr["DutyIDCard"]);
                txtSex.Value = PublicFuction.CNullToStr(dr["Sex"]);
                txtDutyEducation.Value = PublicFuction.CNullToStr(dr["DutyEducation"]);
                txtPhone.Value = PublicFuction.CNullToStr(dr["Phone"]);
                txtMobile.Value = PublicFuction.CNullToStr(dr["Mobile"]);

                txtDutyName.Value = PublicFuction.CNullToStr(dr["DutyName"]);
                txtTechnical.Value = PublicFuction.CNullToStr(dr["Technical"]);
                txtFax.Value = PublicFuction.CNullToStr(dr["Fax"]);
                // This only works because BindCtrl has already filled the list earlier in the same
                // request.
                selJobTitle.SelectedValue = PublicFuction.CNullToStr(dr["JobTitle"]);
                txtDutyResume.Value = PublicFuction.CNullToStr(dr["DutyResume"]);
                // A saved "0" is the 其它 item, so the empty style makes the free-text job input
                // visible.
                if (PublicFuction.CNullToStr(dr["JobTitle"]) == "0")
                {
                    otherStyle = "";
                }
                txtPolitical.Value = PublicFuction.CNullToStr(dr["Political"]);
                txtDutyMobile.Value = PublicFuction.CNullToStr(dr["DutyMobile"]);
                // The same column also goes into the RecommenFile hidden field below; a DBNull
                // value turns into an empty string through ToString.
                RecommenFiles = dr["RecommenFile"] == null ? "" : dr["RecommenFile"].ToString();
                txtOtherJob.Value = PublicFuction.CNullToStr(dr["OtherJobTitle"]);
                txtRecommendRemark.Value = PublicFuction.CNullToStr(dr["RecommendRemark"]);
                RecommenFile.Value = PublicFuction.CNullToStr(dr["RecommenFile"]);
                hidType.Value = dr["MemberType"].ToString();
                // In add mode the member type comes from the MemberType query value instead of the
                // stored record.
                if (!string.IsNullOrEmpty(Request.QueryString["type"]) && Request.QueryString["type"] == "add")
                {
                    hidType.Value = Request.QueryString["MemberType"];
                }
                // Exposed to the markup; it stays 0 whenever no record is loaded.
                Status = PublicFuction.CNullToInt(dr["Status"]);
            }
        }
    }
}
