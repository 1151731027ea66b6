/*
 * Prepares the standing-member recommendation form. On the first request, Page_Load binds the
 * option lists and then loads an existing recommendation by the ID request value; with no ID it
 * redirects away. Recommendation fields are copied into the page controls, and Status,
 * RecommenFile, otherStyle and ContactJob are left for the markup to render. When no
 * recommendation is found, the form is prefilled from the member's own company application
 * instead. isAdmin=1 switches to a back-office view without menus and requires an ID, and the
 * owner check is skipped when a back-office UserID is in session.
 */
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using RegisterManagerLib;
using System;
using System.Data;
using System.Web;
using COSystemLib.Ado;
using COSystemLib;
using SelraTra;
using SelraTra.Common;

namespace RalleDex.SelraTra.Association
{
    public partial class StandingMemberAdd : global::SelraTra.Common.BasePage
    {
        /// <summary>
        /// Loads recommendation rows by ID for InitUpdate.
        /// </summary>
        CompanyMemberRecommen bll = new CompanyMemberRecommen();
        /// <summary>
        /// Recommendation status copied from the loaded row for the markup; stays 0 when nothing is
        /// loaded.
        /// </summary>
        protected int Status = 0;
        protected string RecommenFile = "";
        /// <summary>
        /// Inline style the markup applies to the other-job input. InitUpdate clears it when the
        /// saved JobTitle is "0", which is the value of the extra item BindCtrl appends.
        /// </summary>
        protected String otherStyle = "style='display:none;'";
        /// <summary>
        /// Front-end member ID from Session["WEBUserID"]. It is set at the start of every Page_Load
        /// and used for the owner check and for InitAdd's lookup.
        /// </summary>
        private long MEMBER_ID = 0;
        /// <summary>
        /// HTML of the contact job select, built by GetSelectJob in InitUpdate.
        /// </summary>
        protected string ContactJob = "";

        #region 初始化页面并绑定数据
        /// <summary>
        /// BasePage.OnInit runs only when no back-office UserID is in session; with UserID set it
        /// is skipped whether or not isAdmin is 1.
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
        protected void Page_Load(object sender, EventArgs e)
        {
            MEMBER_ID = PublicFuction.CNullToInt64(Session["WEBUserID"]);
            long id = PublicFuction.CNullToInt64(Request["ID"]);
            // In the back-office view an ID is required. Without one, only an alert script is
            // written and no control is bound.
            if (Request["isAdmin"] == "1" && id <= 0)
            {
                Response.Write("<script type='text/javascript'>alert('参数有误！')</script>");
            }
            else
            {
                // Binding only on the first request leaves the posted control values in place on
                // postback.
                if (!Page.IsPostBack)
                {
                    // BindCtrl must run before InitUpdate, because InitUpdate sets SelectedValue
                    // on selJobTitle and ddlQuality and needs their items in place.
                    BindCtrl();
                    if (id > 0)
                    {
                        InitUpdate(id);
                    }
                    else
                    {
                        // Without an ID there is nothing to load, so the user is sent to the
                        // general page; Response.Redirect ends the response here.
                        Response.Redirect("StandingMemberGeneral.aspx");
                    }
                }
            }
        }
        /// <summary>
        /// 绑定控件
        /// </summary> 
        private void BindCtrl()
        {
            // isAdmin=1 hides the left menu and the master page's top and link areas; otherwise
            // the left menu receives MemberServices.
            if (Request["isAdmin"] == "1")
            {
                NorsalixLeftMenu1.Visible = false;
                (Master as NorsalixMasterPage).siteTop1.Visible = false;
                (Master as NorsalixMasterPage).divTop.Visible = false;
                (Master as NorsalixMasterPage).pagelink.Visible = false;
            }
            else
            {
                NorsalixLeftMenu1.MemberServices = MemberServices;
            }
            SystemParamValue bll = new SystemParamValue();
            // Job titles come from parameter type 10400501. An extra item with value "0" is
            // appended after binding, and InitUpdate shows the other-job input when that value is
            // saved.
            DataTable dt = bll.findByType("10400501");
            if (dt != null)
            {
                selJobTitle.DataSource = dt;
                selJobTitle.DataTextField = "ParamValueName";
                selJobTitle.DataValueField = "ParamValueID";
                selJobTitle.DataBind();
                selJobTitle.Items.Add(new System.Web.UI.WebControls.ListItem("其它", "0"));
            }
            // Only the constructor is used: ddlQuality is handed over with 10400568 and 7, and the
            // instance is not kept.
            BindData bindData = new BindData("10400568", ddlQuality, 7);
        }

        // 从数据库中提取数据并写入控件
        private void InitUpdate(long id)
        {
            // If no row comes back for the ID, InitAdd prefills from the member's company
            // application instead.
            DataTable dt = bll.GetRecommenByID(id.ToString());
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                // A row belonging to another member is refused with an alert unless a back-office
                // UserID is in session; in that case no control is filled.
                if (PublicFuction.CNullToInt64(row["MemberID"]) != MEMBER_ID && Session["UserID"] == null)
                {
                    Response.Write("<script type='text/javascript'>alert('你无权限查看！')</script>");
                }
                else
                {
                    hidId.Value = PublicFuction.CNullToStr(row["ID"]);

                    txtCompanyName.Value = PublicFuction.CNullToStr(row["CompanyName"]);
                    txtContactName.Value = PublicFuction.CNullToStr(row["ContactName"]);
                    txtContactMail.Value = PublicFuction.CNullToStr(row["ContactMail"]);
                    txtContactTelePhone.Value = PublicFuction.CNullToStr(row["ContactTelePhone"]);
                    txtContactMobile.Value = PublicFuction.CNullToStr(row["ContactMobile"]);

                    txtDutyMail.Value = PublicFuction.CNullToStr(row["DutyMail"]);
                    txtDutyEducation.Value = PublicFuction.CNullToStr(row["DutyEducation"]);
                    txtPhone.Value = PublicFuction.CNullToStr(row["Phone"]);
                    txtMobile.Value = PublicFuction.CNullToStr(row["Mobile"]);
                    txtDutyName.Value = PublicFuction.CNullToStr(row["DutyName"]);
                    txtTechnical.Value = PublicFuction.CNullToStr(row["Technical"]);
                    txtFax.Value = PublicFuction.CNullToStr(row["Fax"]);
                    selJobTitle.SelectedValue = PublicFuction.CNullToStr(row["JobTitle"]);
                    txtDutyResume.Value = PublicFuction.CNullToStr(row["DutyResume"]);
                    if (PublicFuction.CNullToStr(row["JobTitle"]) == "0")
                    {
                        otherStyle = "";
                    }
                    txtPolitical.Value = PublicFuction.CNullToStr(row["Political"]);
                    txtNation.Value = PublicFuction.CNullToStr(row["Nation"]);
                    // DBNull.ToString() returns an empty string, so a missing file yields "" on
                    // either branch.
                    RecommenFile = row["RecommenFile"] == null ? "" : row["RecommenFile"].ToString();
                    txtOtherJob.Value = PublicFuction.CNullToStr(row["OtherJobTitle"]);

                    txtRecommendRemark.Value = PublicFuction.CNullToStr(row["RecommendRemark"]);

                    hidRecommenFile.Value = PublicFuction.CNullToStr(row["RecommenFile"]);

                    ddlQuality.SelectedValue = PublicFuction.CNullToStr(row["ConstructionQuality"]);

                    // The stored member type goes into the hidden field and picks the label: "5"
                    // shows one title, and every other value shows the other.
                    hidType.Value = row["MemberType"].ToString();

                    spanMemberType.InnerText = row["MemberType"].ToString() == "5" ? "理事" : "常务理事";
                    // With type=add, the member type from the query string replaces the stored one
                    // in both the hidden field and the label.
                    if (!string.IsNullOrEmpty(Request.QueryString["type"]) && Request.QueryString["type"] == "add")
                    {
                        hidType.Value = Request.QueryString["MemberType"];
                        spanMemberType.InnerText = Request.QueryString["MemberType"] == "5" ? "理事" : "常务理事";
                    }

                    Status = PublicFuction.CNullToInt(row["Status"]);


                    SystemParamValue bllValue = new SystemParamValue();
                    // The contact job is matched by name (ParamValueName), not by ID; see
                    // GetSelectJob.
                    DataTable dtValue = bllValue.queryParam(10400501);
                    ContactJob = GetSelectJob(dtValue, "ContactJob", PublicFuction.CNullToStr(row["ContactJob"]));
                }
            }
            else
            {
                InitAdd();
            }
        }

        /// <summary>
        /// Prefills a new recommendation from the company application of MEMBER_ID. Company and
        /// contact fields are copied only when its Status is not 7, the status RalvarioMemberAdd
        /// answers with a blank row. The member type always comes from the query string, and
        /// nothing is set when no application exists.
        /// </summary>
        private void InitAdd()
        {
            RegisterManager.CompanyMember.CompanyMember bll = new RegisterManager.CompanyMember.CompanyMember();

            DataTable dt = bll.GetCompanyMember(MEMBER_ID.ToString());
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                if (PublicFuction.CNullToInt(row["Status"]) != 7)
                {
                    txtCompanyName.Value = PublicFuction.CNullToStr(row["CompanyName"]);
                    txtContactName.Value = PublicFuction.CNullToStr(row["ContactName"]);
                    txtContactMail.Value = PublicFuction.CNullToStr(row["ContactMail"]);
                    txtContactTelePhone.Value = PublicFuction.CNullToStr(row["ContactTelePhone"]);
                    txtContactMobile.Value = PublicFuction.CNullToStr(row["ContactMobile"]);
                    ddlQuality.SelectedValue = PublicFuction.CNullToStr(row["ConstructionQuality"]);
                }
                hidType.Value = Request.QueryString["MemberType"];
                spanMemberType.InnerText = Request.QueryString["MemberType"] == "5" ? "理事" : "常务理事";
            }
        }
        /// <summary>
        /// 职务
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="name"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        protected string GetSelectJob(DataTable dt, string name, string val)
        {
            // Builds a select whose option values and texts are both ParamValueName, marking an
            // option selected when its name equals val exactly. A placeholder is appended last and
            // selected only if "selected" does not yet occur in the markup. Example: val "A" with
            // rows "A" and "B" selects "A", while val "" selects the placeholder. val must not be
            // null, since Equals is called on it.
            string str = "<select name=\"" + name + "\" id=\"" + name + "\">";
            bool isSelect = false;
            foreach (DataRow dr in dt.Rows)
            {
                isSelect = val.Equals(dr["ParamValueName"].ToString());
                str += "<option value=\"" + dr["ParamValueName"] + "\" " + (isSelect ? "selected=\"selected\"" : "") + ">" + dr["ParamValueName"] + "</option>";
            }
            str = str + "<option  " + (str.IndexOf("selected") >= 0 ? "" : " selected=\"selected\" ") + " value=\"---请选择---\">---请选择---</option>";
            str += "</select>";
            return str;
        }
        #endregion
    }
}
