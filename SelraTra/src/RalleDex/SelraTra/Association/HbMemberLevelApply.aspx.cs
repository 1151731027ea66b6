/*
 * Shows an editable form for one CompanyMemberRecommen record and fills it from the database when
 * the request names a record ID. Page_Load reads the current member from the WEBUserID session and
 * reads ID and ApplyType from the request. ApplyType locks the willing-position radio buttons to a
 * single choice. On first load, BindCtrl sets up the layout and the job title list, and then
 * InitUpdate copies one record's columns into the controls. InitUpdate must run after BindCtrl
 * because it selects a job title from that list. Status, otherStyle, RecommenFiles and ApplyType
 * are protected, so the page markup can read them after loading.
 */
using COSystemLib.Ado;
using System;
using System.Data;
using COSystemLib.Base;
using System.Web.UI;
using AjaxPro;
using RegisterManager.CompanyMember;

namespace RalleDex.SelraTra.Association
{
    public class HbMemberLevelApply : global::SelraTra.Common.BasePage
    {
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidId;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidType;
        protected System.Web.UI.HtmlControls.HtmlInputText txtCompanyName;
        protected System.Web.UI.HtmlControls.HtmlInputText txtContactAddress;
        protected System.Web.UI.HtmlControls.HtmlInputText txtContactTelePhone;
        protected System.Web.UI.HtmlControls.HtmlInputText txtContactName;
        protected System.Web.UI.HtmlControls.HtmlInputText txtContactMobile;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton ExistBuildParty1;
        protected System.Web.UI.HtmlControls.HtmlInputText txtPartyName;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton ExistBuildParty0;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton WillingPosition5;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton WillingPosition6;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton WillingPosition4;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton WillingPosition3;
        protected System.Web.UI.HtmlControls.HtmlTextArea txtRecommendRemark;
        protected System.Web.UI.HtmlControls.HtmlInputText txtDutyName;
        protected System.Web.UI.WebControls.DropDownList selJobTitle;
        protected System.Web.UI.HtmlControls.HtmlInputText txtOtherJob;
        protected System.Web.UI.HtmlControls.HtmlInputText txtDutyIDCard;
        protected System.Web.UI.HtmlControls.HtmlSelect txtSex;
        protected System.Web.UI.HtmlControls.HtmlSelect txtPolitical;
        protected System.Web.UI.HtmlControls.HtmlInputText txtDutyEducation;
        protected System.Web.UI.HtmlControls.HtmlInputText txtTechnical;
        protected System.Web.UI.HtmlControls.HtmlInputText txtMobile;
        protected System.Web.UI.HtmlControls.HtmlInputText txtDutyMobile;
        protected System.Web.UI.HtmlControls.HtmlInputText txtFax;
        protected System.Web.UI.HtmlControls.HtmlInputText txtPhone;
        protected System.Web.UI.HtmlControls.HtmlTextArea txtDutyResume;
        protected System.Web.UI.HtmlControls.HtmlInputHidden RecommenFile;

        /// <summary>
        /// Data access object that InitUpdate uses to fetch the record.
        /// </summary>
        CompanyMemberRecommen bll = new CompanyMemberRecommen();
        /// <summary>
        /// ID of the current web member, read from the WEBUserID session. InitUpdate compares it
        /// with the record's MemberID.
        /// </summary>
        long userId = 0;
        /// <summary>
        /// 状态
        /// </summary>
        protected int Status = 0;
        /// <summary>
        /// Inline style that the markup can put on the other-job input. InitUpdate clears it to an
        /// empty string when the stored job title is the "其它" item (value "0"), which removes
        /// display:none.
        /// </summary>
        protected string otherStyle = "style='display:none;'";
        /// <summary>
        /// Raw RecommenFile column of the loaded record. It stays empty when no record is loaded.
        /// </summary>
        protected string RecommenFiles = "";
        /// <summary>
        /// ApplyType query value. When it is non-empty, it decides which willing-position button is
        /// checked and takes precedence over the stored value in InitUpdate.
        /// </summary>
        protected string ApplyType = "";
        protected override void OnInit(System.EventArgs e)
        {
             // The base page's OnInit runs only when the UserID session value is null. When that
             // value is set, base.OnInit is skipped entirely.
             if (Session["UserID"]==null)
            {
                base.OnInit(e);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            userId = PublicFuction.CNullToInt64(Session["WEBUserID"]);
            long id = PublicFuction.CNullToInt64(Request["ID"]);
            ApplyType = PublicFuction.CNullToStr(Request["ApplyType"]);
            // A non-empty ApplyType such as "4" checks WillingPosition4 and disables the other
            // three buttons. Values outside 3–6 change nothing. This runs on every request,
            // postbacks included, so the lock is reapplied each time.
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
            // An admin request must name a record. With isAdmin=1 and an ID that is not positive,
            // only an alert script is written and no control is bound.
            if (Request["isAdmin"] == "1" && id <= 0)
            {
                Response.Write("<script type='text/javascript'>alert('参数有误！')</script>");
            }
            else if (!this.Page.IsPostBack)
            {
                BindCtrl();

                // Without a positive ID, the form stays empty apart from the job title list.
                if (id > 0)
                {
                    InitUpdate(id);
                }
            }
        }

        /// <summary>
        /// 绑定控件
        /// </summary>
        private void BindCtrl()
        {
            // The admin view hides LeftMenu1 and the master page's siteTop1, divTop and pagelink.
            // This requires the master page to be a NorsalixMasterPage; otherwise the as-cast
            // yields null.
            if (Request["isAdmin"] == "1")
            {
                LeftMenu1.Visible = false;
                (this.Master as global::SelraTra.NorsalixMasterPage).siteTop1.Visible = false;
                (this.Master as global::SelraTra.NorsalixMasterPage).divTop.Visible = false;
                (this.Master as global::SelraTra.NorsalixMasterPage).pagelink.Visible = false;
            }
            else
            {
                // Non-admin requests instead get the left menu set up with the base page's
                // MemberServices.
                LeftMenu1.MemberServices = MemberServices;
            }
            // Job titles come from system parameter type "10400501". They are shown by
            // ParamValueName and keyed by ParamValueID.
            DataTable dt = new SystemParamValue().findByType("10400501");
            if (dt != null)
            {
                selJobTitle.DataSource = dt;
                selJobTitle.DataTextField = "ParamValueName";
                selJobTitle.DataValueField = "ParamValueID";
                selJobTitle.DataBind();
                // The "其它" item with value "0" is appended after binding, so it is always last. A
                // stored JobTitle of "0" selects it.
                selJobTitle.Items.Add(new System.Web.UI.WebControls.ListItem("其它", "0"));
            }
        }

        /// <summary>
        /// 初始化更新
        /// </summary>
        /// <param name="id"></param>
        private void InitUpdate(long id)
        {
            // The ID is a long, so the appended condition holds only digits. For example, id 42
            // gives "and A.ID=42".
            DataTable dt = bll.CdGetRecommenByCondition("and A.ID=" + id.ToString());
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                // The record is shown only to the member whose ID equals its MemberID, or to any
                // request with a UserID session. Otherwise an alert is written and every control
                // stays empty.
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
                // ExistBuildParty "1" checks ExistBuildParty1 and "0" checks ExistBuildParty0. Any
                // other value leaves both unchecked.
                switch (PublicFuction.CNullToStr(dr["ExistBuildParty"].ToString()))
                {
                    case "1":
                        ExistBuildParty1.Checked = true;
                        break;
                    case "0":
                        ExistBuildParty0.Checked = true;
                        break;
                }
                // The stored WillingPosition is applied only when the request gave no ApplyType,
                // so a query value always wins.
                if (ApplyType.Equals(""))
                {
                    switch (dr["WillingPosition"].ToString())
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
                // This runs after BindCtrl filled the list, so the stored JobTitle is expected to
                // match a bound ParamValueID or "0".
                selJobTitle.SelectedValue = PublicFuction.CNullToStr(dr["JobTitle"]);
                txtDutyResume.Value = PublicFuction.CNullToStr(dr["DutyResume"]);
                if (PublicFuction.CNullToStr(dr["JobTitle"]) == "0")
                {
                    otherStyle = "";
                }
                txtPolitical.Value = PublicFuction.CNullToStr(dr["Political"]);
                txtDutyMobile.Value = PublicFuction.CNullToStr(dr["DutyMobile"]);
                RecommenFiles = dr["RecommenFile"] == null ? "" : dr["RecommenFile"].ToString();
                txtOtherJob.Value = PublicFuction.CNullToStr(dr["OtherJobTitle"]);
                txtRecommendRemark.Value = PublicFuction.CNullToStr(dr["RecommendRemark"]);
                RecommenFile.Value = PublicFuction.CNullToStr(dr["RecommenFile"]);
                // hidType normally carries the record's MemberType. A request with type=add
                // replaces it with the MemberType query value.
                hidType.Value = dr["MemberType"].ToString();
                if (!string.IsNullOrEmpty(Request.QueryString["type"]) && Request.QueryString["type"] == "add")
                {
                    hidType.Value = Request.QueryString["MemberType"];
                }
                // Status stays 0 when no record was loaded or access was refused.
                Status = PublicFuction.CNullToInt(dr["Status"]);

            }

        }
    }
}
