/*
 * Shows one Hz project-result record, found either by its own id or by the recommendation it
 * belongs to. Unlike the registration page, Page_Load calls InitData on every request, postbacks
 * included, so row is reloaded each time. InitData stores the first matching row and sets isGet,
 * and the markup then reads columns through GetValue. canSave follows the same back-office-right
 * or status rule as the registration page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data;
using COSystemLib.Base;

namespace SelraTra.Association
{
    /// <summary>
    /// (杭州)协会项目成果
    /// </summary>
    public partial class StandingMemberAddHzProjectItems : SelraTra.Common.BasePage
    {
        protected DataRow row;
        protected RegisterManager.CompanyMember.StatusEntity ent;
        protected string isback;
        protected string view;
        bool isGet;
        string id;
        RegisterManager.CompanyMember.CompanyMember bll = new RegisterManager.CompanyMember.CompanyMember();

        /// <summary>
        /// Base initialization is skipped for the "postFile" and "getCity" methods, or when a
        /// back-office "UserID" is in session.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];
            if (method != "postFile" && method != "getCity" && Session["UserID"] == null)
            {
                base.OnInit(e);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            view = Request.QueryString["view"];
            string isadmin = Request.QueryString["isAdmin"];
            string method = Request.QueryString["method"];
            string userID = String.Empty;
            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userID = Session["UserID"].ToString();
            }
            if (isadmin == "1")
            {
                LeftMenu.Visible = false;
                (Master as NorsalixMasterPage).siteTop1.Visible = false;
                (Master as NorsalixMasterPage).divTop.Visible = false;
                (Master as NorsalixMasterPage).pagelink.Visible = false;
            }
            if (isadmin != "1")
            {
                try
                {
                    LeftMenu.MemberServices = this.MemberServices;
                }
                catch (Exception)
                { }
            }
            // Runs on postbacks as well, so row and the hidden fields are refreshed on every
            // request.
            InitData(userID);

        }

        private void InitData(string userID)
        {
            string idCos = Request.QueryString["id"];
            string CompanyMemberID = Request.QueryString["companyMemberID"];
            // The companyMemberID from the query string is kept in a hidden field, whether or not
            // a record is found.
            hidCompanyMemberID.Value = CompanyMemberID;
            // With an id, the filter is on a.id; otherwise it is on a.RecommenId using
            // companyMemberID. Both are passed through CNullToInt64 before being appended, so id
            // "12" gives " and a.id=12".
            DataTable dt = !string.IsNullOrEmpty(idCos) ? bll.GetHzProjectsByCompanyMemberId(" and a.id=" + PublicFuction.CNullToInt64(idCos)) : bll.GetHzProjectsByRecommenId(" and a.RecommenId=" + PublicFuction.CNullToInt64(CompanyMemberID));
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                row = dt.Rows[0];
                isGet = true;
                idCos = PublicFuction.CNullToStr(row["ID"]);
                // CanSave is evaluated only after row is set, since its web-user branch reads row
                // directly.
                canSave = CanSave;
                hidID.Value = idCos;
            }
        }

        protected bool canSave = true;
        public bool CanSave
        {
            get
            {
                if (Session["UserID"] != null)
                {
                    COSystemLib.Base.Authorization not = new COSystemLib.Base.Authorization("105510");
                    return not.Modify;
                }
                else
                {
                    string status = PublicFuction.CNullToStr(row["status"]);
                    return (status == "0" || status == "2" || status == "5") && (WEBUserID != null);
                }
            }
        }

        protected string GetValue(string colName)
        {
            if (isGet)
            {
                if (this.row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
            }
            // Returns "0" rather than an empty string when no record was loaded.
            return "0";
        }

    }
}
