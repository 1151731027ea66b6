/*
 * Builds the association-membership application form for the signed-in web member, or, when the
 * isAdmin query value is 1, for the member named by the id request value. OnInit and Page_Load
 * both end an admin request that has no UserID in session. Page_Load then sets up the menus and
 * calls InitData. InitData loads the company-member row and sets row, isGet, ent and canSave, then
 * builds the two job selects. The markup reads values through GetValue and GetDateValue, which
 * rely on InitData having run first.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RegisterManager;
using RegisterManager.CompanyMember;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace RalleDex.SelraTra.Association
{
    public partial class ZwhMemberAdd : global::SelraTra.Common.BasePage
    {
        /// <summary>
        /// First row returned for the member. When its Status is 7 it is replaced by a new blank
        /// row from the same table, so the form shows no stored values.
        /// </summary>
        protected DataRow row;
        /// <summary>
        /// Set only when InitData found at least one row. While it is false, GetValue and
        /// GetDateValue return their fallback values.
        /// </summary>
        protected bool isGet;
        private CompanyMember cmBll = new CompanyMember();
        /// <summary>
        /// Never null after InitData. It comes from CompanyMember_Status when the row has a nonzero
        /// StatusID, otherwise it is a new empty StatusEntity.
        /// </summary>
        protected StatusEntity ent;
        protected string ManagerJob = "";
        protected string ContactJob = "";
        /// <summary>
        /// Stays true when no row was found; otherwise InitData takes it from CanSave.
        /// </summary>
        protected bool canSave = true;
        /// <summary>
        /// Raw isAdmin query value; only the exact text "1" turns on admin mode.
        /// </summary>
        protected string isAdmin = "";

         /// <summary>
         /// Runs before Page_Load, so an admin request without a back-office UserID gets an empty
         /// response before any page work.
         /// </summary>
         protected override void OnInit(EventArgs e)
        {
            if (Request.QueryString["isAdmin"] == "1")
            {
                if (Session["UserID"] == null)
                {
                    Response.Clear();
                    // Response.End stops the request, so nothing after it runs for this request.
                    Response.End();
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            isAdmin = Request.QueryString["isAdmin"];
            string userID = string.Empty;

            if (isAdmin == "1")
            {
                if (Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.End();
                }

                // In admin mode the record is chosen by the id request value instead of the web
                // member's own session id.
                userID = Request["id"].ToString();
            }
            else
            {
                // A web member always works on their own record, keyed by WEBUserID.
                userID = Session["WEBUserID"].ToString();
            }


            if (isAdmin == "1")
            {
                // The admin view shows the bare form: the left menu, step menu and master-page
                // header areas are hidden.
                NorsalixLeftMenu1.Visible = false;
                StepMenu1.Visible = false;
                (Master as global::SelraTra.NorsalixMasterPage).siteTop1.Visible = false;
                (Master as global::SelraTra.NorsalixMasterPage).divTop.Visible = false;
                (Master as global::SelraTra.NorsalixMasterPage).pagelink.Visible = false;
            }
            if(isAdmin!="1")
            {
                // Any exception raised while turning on the step menu is swallowed, so the form
                // still loads.
                try
                {
                    StepMenu1.ShowStepMenu = true;
                }
                catch (Exception ex)
                { }
            }
            InitData(userID);
        }

        public void InitData(string userID)
        {
            // A positive MainMemberID in session marks a sub-account. It is stopped with a message
            // telling it to apply from the main account.
            if (PublicFuction.CNullToInt(System.Web.HttpContext.Current.Session["MainMemberID"]) > 0)
            {
                Response.Clear();
                Response.Write("子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
            }
            // Only admin mode takes memberID from the query-string id. When that value is empty,
            // the lookup falls back to userID.
            string memberID = isAdmin == "1" ? Request.QueryString["id"] : null;
            DataTable dt;
            if (!string.IsNullOrEmpty(memberID))
            {
                dt = cmBll.GetCompanyMember(memberID);
            }
            else
            {
                dt = cmBll.GetCompanyMember(userID);
            }
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                row = dt.Rows[0];
                // Status 7 is treated as a fresh application: row becomes a blank row, and later
                // reads of StatusID and ID find no stored data.
                if (PublicFuction.CNullToInt(row["Status"]) == 7)
                    row = dt.NewRow();
                long statusID = PublicFuction.CNullToInt64(row["StatusID"]);
                if (statusID != 0)
                {
                    ent = new CompanyMember_Status().GetEntity(statusID);
                }
                isGet = true;
                // memberID is replaced by the row's own ID and stored in hidID for the post-back.
                memberID = PublicFuction.CNullToStr(row["ID"]);
                canSave = CanSave;
                hidID.Value = memberID;
            }
            if (ent == null)
            {
                ent = new StatusEntity();
            }

            // Both job selects are built from the same system parameter table, 10400501.
            DataTable JobTable = new SystemParamValue().queryParam(10400501);
            ManagerJob = GetSelectJob(JobTable, "ManagerJob", GetValue("ManagerJob"));
            ContactJob = GetSelectJob(JobTable, "ContactJob", GetValue("ContactJob"));
        }

        /// <summary>
        /// Returns the loaded row's column value when data was loaded. Otherwise, and only for
        /// CompanyName, it returns the WorkCompany of the member whose WEBUserID is in session.
        /// Every other case yields an empty string. InitData sets row whenever it sets isGet, so
        /// the inner CompanyName branch runs only if row is null at that point.
        /// </summary>
        protected string GetValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
                else
                if (colName == "CompanyName")
                {
                    DataTable dt = new RegisterManagerLib.Member().Query(" And A.ID=" + PublicFuction.CNullToInt64(Session["WEBUserID"]));
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                    }
                }
            }
            else
                if (colName == "CompanyName")
                {
                    DataTable dt = new RegisterManagerLib.Member().Query(" And A.ID=" + PublicFuction.CNullToInt64(Session["WEBUserID"]));
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                    }
                }

            return "";
        }

        /// <summary>
        /// Returns the row's column as a date string. It returns 1995-01-01 when no data was loaded
        /// or when the raw column text is empty; that test uses CNullToStr before CNullToDateString
        /// formats the value.
        /// </summary>
        protected string GetDateValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string date = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(date))
                    {
                        return "1995-01-01";
                    }
                    return PublicFuction.CNullToDateString(row[colName]);
                }
            }
            return "1995-01-01";
        }

        /// <summary>
        /// A back-office user (UserID in session) needs Modify rights from Authorization "105505".
        /// A web member may save only when the row status is not 1, 3 or 5 and WEBUserID is set;
        /// for example, status "3" gives false. The getter reads row, so it must run after row is
        /// assigned.
        /// </summary>
        public bool CanSave
        {
            get
            {
                if (Session["UserID"] != null)
                {
                    Authorization authen = new Authorization("105505");
                    return authen.Modify;
                }
                else
                {
                    string status = PublicFuction.CNullToStr(row["status"]);

                    return status != "1" && status != "3" && status != "5" && Session["WEBUserID"] != null;
                }
            }
        }
        
        /// <summary>
        /// Builds select markup with one option per ParamValueName and marks the option equal to
        /// val. val must not be null, because Equals is called on it.
        /// </summary>
        protected string GetSelectJob(DataTable dt, string name, string val)
        {
            string ret = "<select name=\"" + name + "\" id=\"" + name + "\">";
            bool selected = false;

            foreach (DataRow dr in dt.Rows)
            {
                selected = val.Equals(dr["ParamValueName"].ToString());
                ret = ret + "<option value=\"" + dr["ParamValueName"] + "\" " + (selected ? "selected=\"selected\"" : "") + ">" + dr["ParamValueName"] + "</option>";
            }
            // The placeholder is marked selected only when the text "selected" does not already
            // appear in the markup built so far. For example, a val that matches no row leaves the
            // placeholder selected.
            ret = ret + "<option  " + (ret.IndexOf("selected") >= 0 ? "" : " selected=\"selected\" ") + " value=\"---请选择---\">---请选择---</option>";
            ret += "</select>";
            return ret;
        }
    }
}
