/*
 * Shows a director or standing-director recommendation record for viewing and editing. Page_Load
 * reads the web member id from session and the record ID from the request. On first load, BindCtrl
 * sets up the menus and InitUpdate fills the form; without a positive ID the user is redirected to
 * StandingMemberGeneral.aspx. InitUpdate fills controls only for the record's owner or a
 * back-office user. When the ID matches no row it calls InitAdd, which prefills contact fields
 * from the company-member record.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib;
using COSystemLib.Base;

namespace SelraTra.Association
{
    public partial class StandingMemberAddNorsalix : global::SelraTra.Common.BasePage
    {
        RegisterManager.CompanyMember.CompanyMemberRecommen bll = new RegisterManager.CompanyMember.CompanyMemberRecommen();
        /// <summary>
        /// Record status exposed to the markup. It stays 0 unless InitUpdate loads a row the user
        /// may see.
        /// </summary>
        protected int Status = 0;
        protected string RecommenFile = "";
        /// <summary>
        /// Hides the other-job-title block. InitUpdate clears it when the stored JobTitle is "0".
        /// </summary>
        protected string otherStyle = "style='display:none;'";//其他职位样式
        /// <summary>
        /// Signed-in web member id, or 0 when WEBUserID is absent. It is used for the ownership
        /// check and for InitAdd's lookup.
        /// </summary>
        private long MEMBER_ID = 0;
        protected string ContactJob = "";

        /// <summary>
        /// BasePage's OnInit logic runs only when no back-office UserID is in session.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (Session["UserID"] == null)
            {
                base.OnInit(e);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            MEMBER_ID = PublicFuction.CNullToInt64(Session["WEBUserID"]);
            long id = PublicFuction.CNullToInt64(Request["ID"]);

            // Admin mode needs a positive ID. Otherwise only an alert script is written and the
            // form stays empty.
            if (Request["isAdmin"] == "1" && id <= 0)
            {
                Response.Write("<script type='text/javascript'>alert('参数有误！')</script>");
            }
            else if (this.Page.IsPostBack == false)
            {
               
                BindCtrl();
                // BindCtrl has already run, so a non-admin request without a positive ID is set up
                // and then redirected to the general page.
                if (id > 0)
                {
                    
                    InitUpdate(id);
                }
                else
                {
                    Response.Redirect("StandingMemberGeneral.aspx");
                }
            }
        }

        private void BindCtrl()
        {
            // Admin mode hides the left menu and the master-page header areas. Web members get the
            // page's MemberServices passed to the left menu.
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
        }
        private void InitUpdate(long id)
        {

            DataTable dt = bll.GetRecommenByID(id.ToString());
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                // A record owned by another member can be viewed only when a back-office UserID is
                // in session. Otherwise an alert is written and no fields are filled.
                if (PublicFuction.CNullToInt64(row["MemberID"]) != MEMBER_ID && Session["UserID"] == null)
                {
                    Response.Write("<script type='text/javascript'>alert('你无权限查看！')</script>");
                    return;
                }
                hidId.Value = PublicFuction.CNullToStr(row["ID"]);
                txtCompanyName.Value = PublicFuction.CNullToStr(row["CompanyName"]);
                txtContactName.Value = PublicFuction.CNullToStr(row["ContactName"]);
                txtContactMail.Value = PublicFuction.CNullToStr(row["ContactMail"]);
                txtContactMobile.Value = PublicFuction.CNullToStr(row["ContactMobile"]);
                txtMobile.Value = PublicFuction.CNullToStr(row["Mobile"]);
                //职称职务
                txtDutyName.Value = PublicFuction.CNullToStr(row["DutyName"]);//职务
                txtTechnical.Value = PublicFuction.CNullToStr(row["Technical"]);//技术职称
                // A JobTitle of "0" shows the other-job-title block.
                if (PublicFuction.CNullToStr(row["JobTitle"]) == "0")
                {
                    otherStyle = "";
                }
                //政治面貌
                txtPolitical.Value = PublicFuction.CNullToStr(row["Political"]);//政治面貌
                // A DBNull value becomes an empty string through ToString.
                RecommenFile = row["RecommenFile"] == null ? "" : row["RecommenFile"].ToString();
                //备注
                txtRecommendRemark.Value = PublicFuction.CNullToStr(row["RecommendRemark"]);
                hidType.Value = row["MemberType"].ToString();
                // Member type 5 is labelled 理事 and any other value 常务理事, while hidType keeps the
                // raw value for the post-back.
                spanMemberType.InnerText = row["MemberType"].ToString()=="5"?"理事":"常务理事";
                // With type=add, the MemberType query value replaces the stored type in both the
                // hidden field and the label.
                if (!String.IsNullOrEmpty(Request.QueryString["type"]) && Request.QueryString["type"] == "add")
                {
                    hidType.Value = Request.QueryString["MemberType"];
                    spanMemberType.InnerText = Request.QueryString["MemberType"] == "5" ? "理事" : "常务理事";
                }
                Status = PublicFuction.CNullToInt(row["Status"]);

                DataTable JobTable = new COSystemLib.Ado.SystemParamValue().queryParam(10400501);
                txtContactJob.Value = PublicFuction.CNullToStr(row["ContactJob"]);

                //信息管理
                CompanyType.Value = PublicFuction.CNullToStr(row["CompanyType"]);
                txtCompanyType200.Value = PublicFuction.CNullToStr(row["CompanyType200"]);
                txtJobTitleNew.Value = PublicFuction.CNullToStr(row["JobTitleNew"]);
                Birthday.Value = PublicFuction.CNullToStr(row["Birthday"]);
                txtGraduationSchool.Value = PublicFuction.CNullToStr(row["GraduationSchool"]);
                selDutyEducation.Value = PublicFuction.CNullToStr(row["DutyEducation"]);
                txtOtherJobTitle.Value = PublicFuction.CNullToStr(row["OtherJobTitle"]);
                selSex.Value = PublicFuction.CNullToStr(row["Sex"]);
                txtWorkDate1.Value = PublicFuction.CNullToStr(row["WorkDate1"]);
                txtWorkDate2.Value = PublicFuction.CNullToStr(row["WorkDate2"]);
                txtWorkDate3.Value = PublicFuction.CNullToStr(row["WorkDate3"]);
                txtWorkDate4.Value = PublicFuction.CNullToStr(row["WorkDate4"]);
                txtWorkDate5.Value = PublicFuction.CNullToStr(row["WorkDate5"]);
                txtWorkDate6.Value = PublicFuction.CNullToStr(row["WorkDate6"]);
                txtWorkCompany1.Value = PublicFuction.CNullToStr(row["WorkCompany1"]);
                txtWorkCompany2.Value = PublicFuction.CNullToStr(row["WorkCompany2"]);
                txtWorkCompany3.Value = PublicFuction.CNullToStr(row["WorkCompany3"]);
                txtWorkCompany4.Value = PublicFuction.CNullToStr(row["WorkCompany4"]);
                txtWorkCompany5.Value = PublicFuction.CNullToStr(row["WorkCompany5"]);
                txtWorkCompany6.Value = PublicFuction.CNullToStr(row["WorkCompany6"]);
                txtWorkJob1.Value = PublicFuction.CNullToStr(row["WorkJob1"]);
                txtWorkJob2.Value = PublicFuction.CNullToStr(row["WorkJob2"]);
                txtWorkJob3.Value = PublicFuction.CNullToStr(row["WorkJob3"]);
                txtWorkJob4.Value = PublicFuction.CNullToStr(row["WorkJob4"]);
                txtWorkJob5.Value = PublicFuction.CNullToStr(row["WorkJob5"]);
                txtWorkJob6.Value = PublicFuction.CNullToStr(row["WorkJob6"]);
            }
            else
            {
                // An ID with no matching record falls back to prefilling a new form.
                InitAdd();
            }
        }

        /// <summary>
        /// Prefills company name and contact fields from the member's company record unless its
        /// Status is 7. The member type always comes from the MemberType query value, and nothing
        /// is set when no company row exists.
        /// </summary>
        private void InitAdd()
        {
            RegisterManager.CompanyMember.CompanyMember companyMember = new RegisterManager.CompanyMember.CompanyMember();
            DataTable companyMemberTable = companyMember.GetCompanyMember(MEMBER_ID.ToString());
            if (companyMemberTable != null && companyMemberTable.Rows != null && companyMemberTable.Rows.Count > 0)
            {
                DataRow companyRow = companyMemberTable.Rows[0];
                if (PublicFuction.CNullToInt(companyRow["Status"]) != 7)
                {
                    txtCompanyName.Value = PublicFuction.CNullToStr(companyRow["CompanyName"]);
                    txtContactName.Value = PublicFuction.CNullToStr(companyRow["ContactName"]);
                    txtContactMail.Value = PublicFuction.CNullToStr(companyRow["ContactMail"]);
                    txtContactMobile.Value = PublicFuction.CNullToStr(companyRow["ContactMobile"]);
                }
                hidType.Value = Request.QueryString["MemberType"];
                spanMemberType.InnerText = Request.QueryString["MemberType"]=="5"?"理事":"常务理事";

            }

        }
        /// <summary>
        /// Same option building as the form in ZwhMemberAdd, but the select has a fixed 182px
        /// width.
        /// </summary>
        protected string GetSelectJob(DataTable dt, string name, string val)
        {
            string ret = "<select name=\"" + name + "\" id=\"" + name + "\" style=\"width:182px;\">";
            bool selected = false;

            foreach (DataRow dr in dt.Rows)
            {
                selected = val.Equals(dr["ParamValueName"].ToString());
                ret = ret + "<option value=\"" + dr["ParamValueName"] + "\" " + (selected ? "selected=\"selected\"" : "") + ">" + dr["ParamValueName"] + "</option>";
            }
            ret = ret + "<option  " + (ret.IndexOf("selected") >= 0 ? "" : " selected=\"selected\" ") + " value=\"---请选择---\">---请选择---</option>";
            ret += "</select>";
            return ret;
        }
    }
}
