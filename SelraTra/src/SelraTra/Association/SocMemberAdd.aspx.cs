/*
 * Loads and pre-fills a company member's association application form. OnInit decides when the
 * base page's initialisation runs. Page_Load hides or configures the menus, picks the current user
 * id (WEBUserID first, then UserID) and calls InitData. InitData refuses sub-accounts, loads
 * provinces and the applicant's row, blanks that row for status 7, loads the status entity, and
 * sets isGet, canSave and hidID. GetValue, GetDateValue and GetMemberType then read from that
 * state during rendering. btnSubmit_Click flags the session member's status as represented.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using COSystemLib.Ado;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using RegisterManagerLib;
using COSystemLib;

namespace SelraTra.Association
{
    public partial class SocMemberAdd : Common.BasePage
    {
        CompanyMember cmBll = new CompanyMember();
        protected DataTable proTable = null;
        /// <summary>
        /// The application row shown on the form. It may be a blank NewRow of the same table when
        /// the stored status is 7.
        /// </summary>
        protected DataRow row;
        /// <summary>
        /// Status entity for the row; after InitData it is never null.
        /// </summary>
        protected StatusEntity ent;
        /// <summary>
        /// True only when InitData found an application row. GetValue and GetDateValue use it to
        /// choose between row data and fallbacks.
        /// </summary>
        bool isGet = false;
        protected string ConstructionTable = "";
        protected string ManagerJob = "";
        protected string ContactJob = "";
        protected string isback = "";
        protected bool canSave = true;
        private string id;

        /// <summary>
        /// With isAdmin=1 and no UserID, base.OnInit runs and nothing else is checked. Otherwise,
        /// base.OnInit runs when UserID is absent, except for the postFile and getCity methods.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];
            if (Request.QueryString["isAdmin"] == "1")
            {
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                    return;
                }
            }
            if (method != "postFile" && method != "getCity")
            {
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["RqsType"] == "1")
            {
                btnSubmit.Visible = true;
            }
            string IsAdmin = Request.QueryString["isAdmin"];
            string method = Request.QueryString["method"];
            string userId = string.Empty;
            // WEBUserID wins when both session keys are set.
            if (Session["WEBUserID"] != null)
            {
                userId = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userId = Session["UserID"].ToString();
            }

            // Admin view hides both menus and the master page's header pieces.
            if (IsAdmin == "1")
            {
                LeftMenu1.Visible = false;
                StepMenu1.Visible = false;
                (Master as NorsalixMasterPage).siteTop1.Visible = false;
                (Master as NorsalixMasterPage).divTop.Visible = false;
                (Master as NorsalixMasterPage).pagelink.Visible = false;
            }
            if (IsAdmin != "1")
            {
                // Any exception while wiring the menus is swallowed, so the form still loads.
                try
                {
                    LeftMenu1.MemberServices = MemberServices;
                    StepMenu1.ShowStepMenu = true;
                }
                catch (Exception)
                {
                }
            }
            InitData(userId);
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // Flags status rows belonging to the member id held in Session["WebUserID"], then
            // redirects to Default.aspx.
            string sql = @"update a set a.IsRepresent=1 ,RepresentDate=getdate()
 from Register_CompanyMember_Status  a
 left join Register_CompanyMember b on  a.memberid=b.MemberID
 where b.MemberID=" + PublicFuction.CNullToInt64(Session["WebUserID"]);
            ReturnCode retCode = DataSource.Execute(sql, null);
            Response.Redirect("Default.aspx");
        }
        #region 获取定义方法
        /// <summary>
        /// 初始化数据信息
        /// </summary>
        /// <param name="userID"></param>
        private void InitData(string userID)
        {
            // Sessions with a positive MainMemberID are treated as sub-accounts: they get a
            // plain-text refusal and the response ends before any data loads.
            if (PublicFuction.CNullToInt(HttpContext.Current.Session["MainMemberID"]) > 0)
            {
                Response.Clear();
                Response.Write("子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
            }
            proTable = cmBll.GetProvinces();


            // The query-string id is honoured only when UserID is in session; every other caller
            // gets the record for their own user id.
            string id = Session["UserID"] != null ? Request.QueryString["id"] : null;
            DataTable tblApply = string.IsNullOrEmpty(id) ? cmBll.GetCompanyMember(userID) : cmBll.GetCompanyMember(id);
            if (tblApply != null && tblApply.Rows != null && tblApply.Rows.Count > 0)
            {
                row = tblApply.Rows[0];
                // Status 7 replaces the loaded row with an empty row of the same schema, so the
                // form shows blank fields while isGet stays true.
                if (PublicFuction.CNullToInt(row["Status"]) == 7)//退回申请
                {
                    row = tblApply.NewRow();
                }
                long statusID = PublicFuction.CNullToInt64(row["StatusID"]);
                if (statusID != 0)
                {
                    CompanyMember_Status cmsta = new CompanyMember_Status();
                    ent = cmsta.GetEntity(statusID);
                }
                isGet = true;
                id = PublicFuction.CNullToStr(row["ID"]);
                // CanSave reads row, so it must be evaluated after row is assigned above.
                canSave = CanSave;
                hidID.Value = id;
            }
            // Guarantees ent is usable in rendering even when no row or no StatusID was found.
            if (ent == null)
            {
                ent = new StatusEntity();
            }
        }

        protected string GetMemberType(string type)
        {
            return CompanyMember_Status.GetMemberTypeName(PublicFuction.CNullToByte(type));
        }
        /// <summary>
        /// 判断是否可以保存
        /// </summary>
        /// <returns></returns>
        public bool CanSave
        {
            // With UserID in session, the answer is the Modify right of Authorization("105505").
            // Otherwise it is false when status is "1", "3" or "5" or WEBUserID is null. For
            // example, status "2" with WEBUserID set gives true, and status "3" gives false. The
            // second branch indexes row directly.
            get
            {
                if (Session["UserID"] != null)
                {
                    COSystemLib.Base.Authorization auth = new COSystemLib.Base.Authorization("105505");
                    return auth.Modify;
                }
                else
                {
                    string status = PublicFuction.CNullToStr(row["status"]);
                    return !((status == "1" || status == "3" || status == "5") || WEBUserID == null);
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns "1995-01-01" whenever no row was loaded or the column is empty; otherwise the
        /// column formatted by CNullToDateString.
        /// </summary>
        protected string GetDateValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string value = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(value))
                    {
                        return "1995-01-01";
                    }
                    return PublicFuction.CNullToDateString(row[colName]);
                }
            }
            return "1995-01-01";
        }
        /// <summary>
        ///  获取会员信息
        /// </summary>
        /// <param name="colName"></param>
        /// <returns></returns>
        protected string GetValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
                else
                {
                    if (colName == "CompanyName")
                    {
                        Member member = new Member();
                        DataTable dt = member.Query(" And A.ID=" + PublicFuction.CNullToInt64(Session["WEBUserID"]));
                        if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                        {
                            return PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                        }
                    }
                }
            }
            else
            {
                if (colName == "CompanyName")
                {
                    Member member = new RegisterManagerLib.Member();
                    DataTable dt = member.Query(" And A.ID=" + PublicFuction.CNullToInt64(Session["WEBUserID"]));
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                    }
                }
            }
            return "";
        }
    }
}
