/*
 * Loads one recommendation record, chosen by the ID in the query string, and fills the form with
 * its fields, its party-building details and the member-type label. Page_Load reads the web member
 * ID from session and rejects an admin request that has no positive ID. On the first request it
 * calls BindCtrl to set up the page chrome and the job-title list, then InitUpdate to fill the
 * controls; a request without an ID is redirected. When no record is found, InitUpdate hands over
 * to InitAdd, which prefills company and contact fields from the member's own company record.
 * Status, RecommenFile and otherStyle are set during loading for the markup to read.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using COSystemLib.Base;

namespace SelraTra.Association
{
    public partial class StandingMemberAddBJ : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Recommendation data object used by InitUpdate to fetch the record; one instance is
        /// created with each page object.
        /// </summary>
        RegisterManager.CompanyMember.CompanyMemberRecommen bll = new RegisterManager.CompanyMember.CompanyMemberRecommen();
        /// <summary>
        /// Stays 0 unless InitUpdate reaches a record and copies its Status column.
        /// </summary>
        protected int Status = 0;
        protected string RecommenFile = "";
        /// <summary>
        /// Inline attribute that hides the "other job title" input; InitUpdate sets it to empty
        /// only when the stored JobTitle is "0", the value of the appended "其它" item.
        /// </summary>
        protected string otherStyle="style='display:none;'";

        /// <summary>
        /// base.OnInit runs only when there is no "UserID" session value. With one present, base
        /// initialization is skipped whether or not isAdmin is "1". The isAdmin branch ends the
        /// same way and returns early so the base call is not made twice.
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
        /// Web member ID taken from session in Page_Load; used by the ownership check in InitUpdate
        /// and as the lookup key in InitAdd.
        /// </summary>
        long MEMBER_ID = 0;
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            MEMBER_ID = PublicFuction.CNullToInt64(Session["WEBUserID"]);
            long id = PublicFuction.CNullToInt64(Request["ID"]);
            // An admin request must carry a positive ID; otherwise only an alert script is written
            // and no control is bound or filled.
            if (Request["isAdmin"] == "1" && id <= 0)
            {
                Response.Write("<script type='text/javascript'>alert('参数有误！')</script>");
            }
            else
            {
                // Binding and filling happen only on the first request, so values posted back by
                // the browser are not overwritten.
                if (!this.Page.IsPostBack)
                {
                    BindCtrl();
                    if (id > 0)
                    {
                        InitUpdate(id);
                    }
                    else
                    {
                        // Any request with no positive ID reaches this line only in non-admin
                        // mode; Response.Redirect ends the current response by default.
                        Response.Redirect("StandingMemberGeneral.aspx");
                    }
                }
            }
        }
        /// <summary>
        /// In admin mode the left menu and the master page's header, top block and links are
        /// hidden. This needs the page to run under NorsalixMasterPage, because the `as` cast
        /// yields null for any other master.
        /// </summary>
        private void BindCtrl()
        {
            if (Request["isAdmin"] == "1")
            {
                LeftMenu1.Visible = false;
                (Master as NorsalixMasterPage).siteTop1.Visible = false;
                (Master as NorsalixMasterPage).divTop.Visible = false;
                (Master as NorsalixMasterPage).pagelink.Visible = false;
            }
            else
            {
                LeftMenu1.MemberServices = this.MemberServices;
            }
            // Job titles come from the system parameter list of type "10400501", with
            // ParamValueName shown as text and ParamValueID stored as the value.
            DataTable dt = new COSystemLib.Ado.SystemParamValue().findByType("10400501");
            if (dt != null)
            {
                selJobTitle.DataSource = dt;
                selJobTitle.DataTextField = "ParamValueName";
                selJobTitle.DataValueField = "ParamValueID";
                selJobTitle.DataBind();
                // The "其它" item with value "0" is appended after the bound items; InitUpdate
                // matches this value to reveal the free-text job title.
                selJobTitle.Items.Add(new ListItem("其它", "0"));
            }
        }

        /// <summary>
        /// Party details are written before the ownership check runs, so they are filled even when
        /// the check stops the rest of the method.
        /// </summary>
        private void InitUpdate(long id)
        {
            DataTable dt = bll.GetRecommenByID(id.ToString());
            InitPartyInfo(dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                // If the record belongs to another member, only a back-office user (UserID in
                // session) may continue. Anyone else gets an alert, and the method returns before
                // any form field is filled.
                if (PublicFuction.CNullToInt64(row["MemberID"]) != MEMBER_ID)
                {
                    if (Session["UserID"] == null)
                    {
                        Response.Write("<script type='text/javascript'>alert('你无权限查看！')</script>");
                        return;
                    }
                }
                this.hidId.Value = PublicFuction.CNullToStr(row["ID"]);
                this.txtCompanyName.Value = PublicFuction.CNullToStr(row["CompanyName"]);
                this.txtContactName.Value = PublicFuction.CNullToStr(row["ContactName"]);
                this.txtContactMobile.Value = PublicFuction.CNullToStr(row["ContactMobile"]);
                this.txtDutyEducation.Value = PublicFuction.CNullToStr(row["DutyEducation"]);
                this.txtPhone.Value = PublicFuction.CNullToStr(row["Phone"]);
                this.txtMobile.Value = PublicFuction.CNullToStr(row["Mobile"]);
                this.txtDutyName.Value = PublicFuction.CNullToStr(row["DutyName"]);
                this.txtTechnical.Value = PublicFuction.CNullToStr(row["Technical"]);
                this.txtFax.Value = PublicFuction.CNullToStr(row["Fax"]);
                // The stored JobTitle is expected to be one of the bound ParamValueID values or
                // "0", since the list was bound in BindCtrl just before.
                this.selJobTitle.SelectedValue = PublicFuction.CNullToStr(row["JobTitle"]);
                this.txtDutyResume.Value = PublicFuction.CNullToStr(row["DutyResume"]);

                if (PublicFuction.CNullToStr(row["JobTitle"]) == "0")
                {
                    otherStyle = "";
                }
                this.txtPolitical.Value = PublicFuction.CNullToStr(row["Political"]);
                // The raw column value is kept for the markup, while the hidden field below
                // receives the same column through CNullToStr.
                this.RecommenFile = row["RecommenFile"] == null ? "" : row["RecommenFile"].ToString();
                this.txtOtherJob.Value = PublicFuction.CNullToStr(row["OtherJobTitle"]);
                this.txtRecommendRemark.Value = PublicFuction.CNullToStr(row["RecommendRemark"]);
                this.hidRecommenFile.Value = PublicFuction.CNullToStr(row["RecommenFile"]);
                hidType.Value = row["MemberType"].ToString();
                // MemberType "5" shows 理事; any other value, for example "3", shows 常务理事.
                spanMemberType.InnerText = row["MemberType"].ToString() == "5" ? "理事" : "常务理事";
                // With type=add, the MemberType in the query string replaces the stored one in
                // both the hidden field and the label.
                if (!string.IsNullOrEmpty(Request.QueryString["type"]) && Request.QueryString["type"] == "add")
                {
                    hidType.Value = Request.QueryString["MemberType"];
                    spanMemberType.InnerText = Request.QueryString["MemberType"] == "5" ? "理事" : "常务理事";
                }
                this.CompanyType.Value = PublicFuction.CNullToStr(row["CompanyType"]);
                this.Sex.Value = PublicFuction.CNullToStr(row["Sex"]);
                this.Birthday.Value = PublicFuction.CNullToStr(row["Birthday"]);

                this.JobStatus.Value = PublicFuction.CNullToStr(row["JobStatus"]);
                this.JobRank.Value = PublicFuction.CNullToStr(row["JobRank"]);
                this.CheckName.Value = PublicFuction.CNullToStr(row["CheckName"]);
                this.CheckDate.Value = PublicFuction.CNullToStr(row["CheckDate"]);
                this.Status = PublicFuction.CNullToInt(row["Status"]);

                this.txtPayTaxes.Value = PublicFuction.CNullToStr(row["PayTaxes"]);
                this.txtCityManageArea.Value = PublicFuction.CNullToStr(row["CityManageArea"]);
                this.txtOutManageArea.Value = PublicFuction.CNullToStr(row["OutManageArea"]);
                this.txtLastPeopleDeputy.Value = PublicFuction.CNullToStr(row["LastPeopleDeputy"]);
                this.txtNewPeopleDeputy.Value = PublicFuction.CNullToStr(row["NewPeopleDeputy"]);
                this.txtLastPoliticalCommissar.Value = PublicFuction.CNullToStr(row["LastPoliticalCommissar"]);
                this.txtNewPoliticalCommissar.Value = PublicFuction.CNullToStr(row["NewPoliticalCommissar"]);
                this.txtOtherSocietyPost.Value = PublicFuction.CNullToStr(row["OtherSocietyPost"]);
                this.txtYearTotalRevenue.Value = PublicFuction.CNullToStr(row["YearTotalRevenue"]);
            }
            else
            {
                // No record was found for the ID, so the form is prefilled as a new application
                // instead.
                InitAdd();
            }
        }
        /// <summary>
        /// Looks up the company record for MEMBER_ID; when no row comes back, every field is left
        /// as it is.
        /// </summary>
        private void InitAdd()
        {
            DataTable dt = new RegisterManager.CompanyMember.CompanyMember().GetCompanyMember(MEMBER_ID.ToString());
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                // Company name and contact fields are copied for any status except 7; the member
                // type is always taken from the query string, and the same "5" rule decides the
                // label.
                if (PublicFuction.CNullToInt(row["Status"]) != 7)
                {
                    this.txtCompanyName.Value = PublicFuction.CNullToStr(row["CompanyName"]);
                    this.txtContactName.Value = PublicFuction.CNullToStr(row["ContactName"]);
                    this.txtContactMobile.Value = PublicFuction.CNullToStr(row["ContactMobile"]);
                }
                hidType.Value = Request.QueryString["MemberType"];
                spanMemberType.InnerText = Request.QueryString["MemberType"] == "5" ? "理事" : "常务理事";
            }
        }
        /// <summary>
        /// 党建信息
        /// </summary>
        /// <param name="dt"></param>
        private void InitPartyInfo(DataTable dt)
        {
            // Values go into InnerText, so they appear as text rather than markup; an empty or
            // null table leaves the party section untouched.
            if (dt!=null&&dt.Rows.Count>0)
            {
                DataRow row = dt.Rows[0];
                txtPartyCompanyName.InnerText = PublicFuction.CNullToStr(row["PartyCompanyName"]);
                txtPartyCompanyNature.InnerText = PublicFuction.CNullToStr(row["PartyCompanyNature"]);
                HasBuiltParty.InnerText = PublicFuction.CNullToStr(row["HasBuiltParty"]);
                txtPartyName.InnerText = PublicFuction.CNullToStr(row["RealPartyName"]);
                txtPartyMemberNum.InnerText = PublicFuction.CNullToStr(row["PartyMemberNum"]);
                txtPartyMemberFloatingNum.InnerText = PublicFuction.CNullToStr(row["PartyMemberFloatingNum"]);
                txtPartyContactPhone.InnerText = PublicFuction.CNullToStr(row["PartyContactPhone"]);
                txtParentPartyName.InnerText = PublicFuction.CNullToStr(row["ParentPartyName"]);
                txtPartyRemark.InnerText = PublicFuction.CNullToStr(row["PartyRemark"]);
            }
        }
    }
}
