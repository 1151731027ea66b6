/*
 * Loads a company member's application, along with the province list, for this membership form and
 * exposes them to the markup. Page_Load resolves the acting user, then either hides the left and
 * step menus in admin mode or turns the step menu on, and calls InitData. InitData fills proTable,
 * picks the record by id for an admin session or by the user's own ID, keeps the first row and
 * sets isGet, canSave and hidID. The markup reads the record through GetValue, GetDateValue and
 * GetMemberType, which depend on the state InitData leaves behind.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraTra.UserControl;
using System.Data;
using COSystemLib.Base;
using RegisterManager.CompanyMember;

namespace SelraTra.Association
{
    public partial class jyhqSchMemberAdd : SelraTra.Common.BasePage
    {
        /// <summary>
        /// First matching member row, or a new empty row of the same table; it stays null when the
        /// query returned nothing.
        /// </summary>
        protected DataRow row;
        protected RegisterManager.CompanyMember.StatusEntity ent;
        bool isGet = false;
        protected string isback;
        string id;
        CompanyMember cmBll = new CompanyMember();

        /// <summary>
        /// Province table from GetProvinces, filled on every InitData call.
        /// </summary>
        protected DataTable proTable = null;
        protected string ConstructionTable = "";
        protected string ManagerJob = "";
        protected string ContactJob = "";
        protected bool canSave = true;
        protected override void OnInit(EventArgs e)
        {
            // Whether base.OnInit runs depends on isAdmin, the method query value and UserID in
            // the session; postFile and getCity requests skip the second check.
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
                    return;
                }
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            string isadmin = Request.QueryString["isAdmin"];
            string method = Request.QueryString["method"];
            // WEBUserID wins over UserID; this value is the lookup key whenever the id query value
            // is not used.
            string userID = string.Empty;
            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();
            }
            else
            {
                if (Session["UserID"] != null)
                {
                    userID = Session["UserID"].ToString();
                }
            }
            // Admin mode hides both menus and the master page's top bar, header block and page
            // links.
            if (isadmin == "1")
            {
                LeftMenu1.Visible = false;
                StepMenu1.Visible = false;
                ((NorsalixMasterPage)this.Master).siteTop1.Visible = false;
                ((NorsalixMasterPage)this.Master).divTop.Visible = false;
                ((NorsalixMasterPage)this.Master).pagelink.Visible = false;
            }
            if (isadmin != "1")
            {
                // The step menu is shown only outside admin mode. An exception from either
                // assignment is caught and ignored, so InitData still runs.
                try
                {
                    LeftMenu1.MemberServices = MemberServices;
                    StepMenu1.ShowStepMenu = true;
                }
                catch (Exception ex)
                {
                }
            }
            InitData(userID);
        }
        private void InitData(string userID)
        {
            // The provinces are loaded before the sub-account check, so they are fetched even when
            // the request is about to end.
            proTable = cmBll.GetProvinces();
            // A MainMemberID above zero marks a sub-account. The request ends with a message
            // asking for the main account, and Response.End prevents the lookup below.
            if (COSystemLib.Base.PublicFuction.CNullToInt(System.Web.HttpContext.Current.Session["MainMemberID"]) > 0)
            {
                Response.Clear();
                Response.Write("子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
            }

            DataTable dt;
            id = Request.QueryString["id"];
            // The id query value is used only when it is non-empty and UserID is in the session;
            // unlike HzYwhMemberAdd, a value of "0" is still passed to the lookup.
            if (!string.IsNullOrEmpty(id) && Session["UserID"] != null)
            {
                dt = cmBll.GetCompanyMember(id);
            }
            else
            {
                dt = cmBll.GetCompanyMember(userID);
            }
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                row = dt.Rows[0];
                // A row with Status 7 is replaced by a new empty row, so the form shows blank
                // values instead of that record.
                if (PublicFuction.CNullToInt(row["Status"]) == 7)
                {
                    row = dt.NewRow();
                }
                long statusId = PublicFuction.CNullToInt64(row["StatusID"]);
                if (statusId != 0)
                {
                    ent = new CompanyMember_Status().GetEntity(statusId);
                }
                isGet = true;
                id = PublicFuction.CNullToStr(row["ID"]);
                // CanSave reads row, so it is evaluated only once row is set; otherwise canSave
                // keeps its default of true.
                canSave = CanSave;
                hidID.Value = id;
            }
            if (ent == null)
            {
                ent = new RegisterManager.CompanyMember.StatusEntity();
            }
        }
        protected string GetMemberType(string type)
        {
            // Converts the text with CNullToByte and returns the member type name that
            // CompanyMember_Status gives for that byte.
            return CompanyMember_Status.GetMemberTypeName(PublicFuction.CNullToByte(type));
        }

        /// <summary>
        /// 是否可以修改保存按钮
        /// </summary>
        public bool CanSave
        {
            get
            {
                //判断权限
                if (Session["UserID"] != null)
                {
                    // Users with UserID in the session get the Modify right of authorization code
                    // 105505, whatever the row status.
                    var au = new Authorization("105505");
                    return au.Modify;
                }
                else
                {
                    // Otherwise the row status decides. For example, status "2" with WEBUserID set
                    // gives true, while "1", "3" or "5" always give false.
                    string code = PublicFuction.CNullToStr(row["status"]);
                    return code != "1" && code != "3" && code != "5" && WEBUserID != null;
                }
            }
        }
        /// <summary>
        /// 获得日期
        /// </summary>
        protected string GetDateValue(string colName)
        {
            // Falls back to 1995-01-01 both when no row was loaded and when the column is empty,
            // so a date input always gets a value.
            if (isGet)
            {
                if (row != null)
                {
                    string memberType = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(memberType))
                    {
                        return "1995-01-01";
                    }
                    return PublicFuction.CNullToDateString(row[colName]);
                }
            }
            return "1995-01-01";
        }
        /// <summary>
        /// 取值
        /// </summary>
        protected string GetValue(string colName)
        {
            // With a loaded row, the column is returned as text. Without one, only CompanyName has
            // a value, taken from WorkCompany of the member whose ID is Session["WEBUserID"];
            // other columns give an empty string.
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
                else
                {
                    //从会员表获取
                    if (colName == "CompanyName")
                    {
                        RegisterManagerLib.Member user = new RegisterManagerLib.Member();
                        DataTable dam = user.Query(" And A.ID=" + Session["WEBUserID"]);
                        if (dam != null && dam.Rows != null && dam.Rows.Count > 0)
                        {
                            return PublicFuction.CNullToStr(dam.Rows[0]["WorkCompany"]);
                        }
                    }
                }
            }
            else
            {
                //从会员表获取
                if (colName == "CompanyName")
                {
                    RegisterManagerLib.Member user = new RegisterManagerLib.Member();
                    DataTable dam = user.Query(" And A.ID=" + Session["WEBUserID"]);
                    if (dam != null && dam.Rows != null && dam.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(dam.Rows[0]["WorkCompany"]);
                    }
                }
            }
            return "";
        }
    }
}
