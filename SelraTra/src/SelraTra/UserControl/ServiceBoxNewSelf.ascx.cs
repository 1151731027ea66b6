/*
 * On every request, loads the current user's company member data. It keeps the first row in row,
 * copies its representative, remark, council and member type values into public fields, and
 * serialises the whole table to JSON in JsonCompany. On the first load only, it also looks up the
 * question user for the session's RegisterID to set CodeId and IsShow.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib.Base;
using Newtonsoft.Json;

namespace SelraTra.UserControl
{
    public partial class ServiceBoxNewSelf : UserControlBase
    {
        /// <summary>
        /// One business object per control instance, created with the control.
        /// </summary>
        private RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();

        /// <summary>
        /// Stays null, and the public fields keep their defaults, when the query returns null or no
        /// rows.
        /// </summary>
        protected DataRow row = null;

        public int IsRepresent = 0;
        public string RepresentRemark = "";
        public string CouncilID = "";
        public int MemberType = 0;

        protected string JsonCompany = "[]";
        private string _CodeId;
        private bool _IsShow;

        protected string CodeId
        {
            get { return _CodeId; }
            set { _CodeId = value; }
        }
        protected bool IsShow
        {
            get { return _IsShow; }
            set { _IsShow = value; }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on postbacks too, so these fields are refreshed on every request.
            DataTable dt = cmBll.GetCompanyMember(this.WEBUserID.ToString());
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                row = dt.Rows[0];
                // Serialises every row of the table, while the fields below take only the first
                // row.
                JsonCompany = JsonConvert.SerializeObject(dt);
                IsRepresent = PublicFuction.CNullToInt(row["IsRepresent"]);
                RepresentRemark = PublicFuction.CNullToStr(row["RepresentRemark"]);
                CouncilID = PublicFuction.CNullToStr(row["CouncilID"]);
                MemberType = PublicFuction.CNullToInt(row["MemberType"]);
            }

            if (!IsPostBack)
            {
                // Falls back to an empty string when the session has no RegisterID.
                var RegisterID = HttpContext.Current.Session["RegisterID"] == null ? "" : HttpContext.Current.Session["RegisterID"].ToString();
                var dt1 = new RegisterManagerLib.MemberRegister().GetQuestionUser(RegisterID);
                // IsShow stays false on postbacks and whenever no record is returned.
                if (dt1 != null)
                {
                    this.CodeId = PublicFuction.CNullToStr(dt1["CodeId"]);
                    this.IsShow = true;
                }
            }

        }
    }
}
