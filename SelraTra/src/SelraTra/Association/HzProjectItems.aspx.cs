/*
 * Loads one association project record for a member or an admin and exposes it to the page markup.
 * Page_Load works out the acting user from the session, hides the site menus in admin mode and
 * then calls InitData. InitData picks the record either by the id query value or by
 * companyMemberID, keeps the first row in row, and sets isGet, canSave, hidArea and the hidden
 * inputs. The markup then reads the record through GetValue and the ent status object. CanSave
 * reads row, so it must only be read after InitData has assigned it.
 */
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraTra.UserControl;

namespace SelraTra.Association
{
    public partial class HzProjectItems : SelraTra.Common.BasePage
    {
        /// <summary>
        /// First matching project row, or a new empty row of the same table; it stays null when the
        /// query returned nothing.
        /// </summary>
        protected DataRow row;
        /// <summary>
        /// Status entity loaded from the row's StatusID. InitData always leaves it non-null,
        /// creating an empty entity when no status was loaded, so the markup can read its members
        /// directly.
        /// </summary>
        protected RegisterManager.CompanyMember.StatusEntity ent;
        protected string isback, view;
        /// <summary>
        /// Set to true only after InitData has loaded a row; GetValue uses it to choose between the
        /// row and the member table.
        /// </summary>
        bool isGet = false;
        string id;

        CompanyMember cmBll = new CompanyMember();
        protected bool canSave = true;
        /// <summary>
        /// Computed in InitData from the loaded row's RegisterType; it stays false when no row was
        /// found.
        /// </summary>
        protected bool hidArea = false;//表示是供应商或第三方的
        protected override void OnInit(EventArgs e)
        {
            // Whether base.OnInit runs here depends on the isAdmin and method query values
            // together with UserID in the session; postFile and getCity requests skip the second
            // session check.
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
            view = Request.QueryString["view"];

            string isadmin = Request.QueryString["isAdmin"];
            string method = Request.QueryString["method"];
            // WEBUserID takes precedence over UserID; when neither is set, userID stays empty.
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
            // Admin mode hides the left menu and the master page's top bar, header block and page
            // links, so the form renders on its own.
            if (isadmin == "1")
            {
                LeftMenu.Visible = false;
                ((NorsalixMasterPage)this.Master).siteTop1.Visible = false;
                ((NorsalixMasterPage)this.Master).divTop.Visible = false;
                ((NorsalixMasterPage)this.Master).pagelink.Visible = false;
            }
            if (isadmin != "1")
            {
                try
                {
                    // An exception from assigning MemberServices is caught and ignored, so
                    // InitData still runs.
                    LeftMenu.MemberServices = MemberServices;
                }
                catch (Exception ex)
                {
                }
            }
            InitData(userID);
        }
        private void InitData(string userID)
        {
            // A MainMemberID above zero marks a sub-account. The request ends with a message
            // asking the user to apply with the main account, and Response.End stops the rest of
            // InitData from running.
            if (COSystemLib.Base.PublicFuction.CNullToInt(System.Web.HttpContext.Current.Session["MainMemberID"]) > 0)
            {
                Response.Clear();
                Response.Write("子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
            }
            DataTable dt;
            id = Request.QueryString["id"];
            string companyMemberID = Request.QueryString["companyMemberID"];
            hidCompanyMemberID.Value = companyMemberID;

            // An explicit id selects one project row; otherwise the projects of companyMemberID
            // are queried and only the first is used. Both values go through CNullToInt64 first,
            // so only a number is appended to the filter text.
            if (!string.IsNullOrEmpty(id))
            {
                dt = cmBll.GetHzProjectsByCompanyMemberId(" and a.id=" + PublicFuction.CNullToInt64(id));
            }
            else
            {
                dt = cmBll.GetHzProjectsByCompanyMemberId(" and a.CompanyMemberId=" + PublicFuction.CNullToInt64(companyMemberID));
            }
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                row = dt.Rows[0];
                // A row whose Status is 7 is replaced by a new empty row of the same table, so the
                // form shows blank fields instead of that record's values.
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
                // CanSave reads row, which is set only inside this branch; when nothing is found,
                // canSave keeps its default of true.
                canSave = CanSave;
                hidID.Value = id;
                string registerType = PublicFuction.CNullToStr(row["RegisterType"]);
                // For example, a RegisterType of 供应商 gives true, while any other value, including
                // an empty one, gives false.
                hidArea = registerType == "供应商" || registerType == "白蚁防治" || registerType == "第三方机构";
            }
            if (ent == null)
            {
                ent = new RegisterManager.CompanyMember.StatusEntity();
            }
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
                    // 105510, whatever the row status.
                    var au = new Authorization("105510");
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
        /// 取值
        /// </summary>
        protected string GetValue(string colName)
        {
            // When a row was loaded, the column is returned as text. Without a row, only
            // CompanyName has a value, read from WorkCompany of the member whose ID is
            // Session["WEBUserID"]; every other column falls through to "0".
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
            return "0";
        }
    }
}
