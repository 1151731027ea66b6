/*
 * Supplies the left menu's markup with values about the logged-in member. These are the home URL
 * for the current registration type, an encrypted user ID query fragment, the member's logo URL
 * and info fields, the stop flag, and whether the third-party entry shows. Every helper reads the
 * member ID from Session["WEBUserID"] and runs its own query on each call, so nothing is shared or
 * cached between them. Page_Load does nothing; all work happens when the markup calls these
 * methods.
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
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using COSystemLib.Ado;

namespace SelraTra.UserControl
{
    public partial class LeftMenu : UserControlBase
    {
        /// <summary>
        /// Exists so code can reach the markup's MenuList element; nothing here assigns it.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl MenuList;
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Registration types 2 to 7 each map to their own page. Every other value, such as 1 or 8,
        /// keeps Default.aspx. All results start with PathPrefix.
        /// </summary>
        public string GetDefaultUrl()
        {
            string url = SelraTra.Common.Util.PathPrefix + "Default.aspx";
            int regType = SelraTra.Common.Util.RegType;
            if (regType == 2)
                url = SelraTra.Common.Util.PathPrefix + "RalvarioDefault.aspx";
            else if (regType == 3)
                url = SelraTra.Common.Util.PathPrefix + "QuaderioDefault.aspx";
            else if (regType == 4)
                url = SelraTra.Common.Util.PathPrefix + "TorvevioDefault.aspx";
            else if (regType == 5)
                url = SelraTra.Common.Util.PathPrefix + "LorririoDefault.aspx";
            else if (regType == 6)
                url = SelraTra.Common.Util.PathPrefix + "FenmerexLogin.aspx";
            else if (regType == 7)
                url = SelraTra.Common.Util.PathPrefix + "BelriraLogin.aspx";
            return url;
        }

        /// <summary>
        /// Starts with "&amp;", so it must be appended to a URL that already has a query string.
        /// The encrypted ID is URL-encoded so whatever characters Encrypt produces survive in the
        /// query.
        /// </summary>
        public string GetRalvarioPx()
        {
            return "&id=" + Server.UrlEncode(PublicFuction.Encrypt(PublicFuction.CNullToStr(Session["WEBUserID"])));
        }

        /// <summary>
        /// Returns the URL column of the member's first row, or an empty string when no member row
        /// is found.
        /// </summary>
        public string GetFileLogoUrl()
        {
            string fileLogo = "";

            CompanyMember cm = new CompanyMember();
            DataTable dt = cm.GetRegister_MemberByID(PublicFuction.CNullToStr(Session["WEBUserID"]));
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                fileLogo = PublicFuction.CNullToStr(dt.Rows[0]["URL"]);

            return fileLogo;
        }

        /// <summary>
        /// Type 1 returns CompanyInfo; any other value returns IsMember. With no member row, both
        /// give an empty string.
        /// </summary>
        public string GetMemberInfo(int type)
        {
            string memberInfo = "";
            CompanyMember cm = new CompanyMember();
            DataTable dt = cm.GetRegister_MemberByID(PublicFuction.CNullToStr(Session["WEBUserID"]));
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                if (type == 1)
                    memberInfo = PublicFuction.CNullToStr(dt.Rows[0]["CompanyInfo"]);
                else
                    memberInfo = PublicFuction.CNullToStr(dt.Rows[0]["IsMember"]);
            }
            return memberInfo;
        }

        public string GetIsStopMember()
        {
            string isStopMember = "";

            CompanyMember cm = new CompanyMember();
            // The session value is converted to Int64 before it goes into the SQL text, so the
            // statement always receives a number.
            string strSql = "select IsStopMember from Register_Member where ID=" + PublicFuction.CNullToInt64(Session["WEBUserID"]);
            DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            // An empty string comes back when no row matches the ID.
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                isStopMember = PublicFuction.CNullToStr(dt.Rows[0]["IsStopMember"]);
            }

            return isStopMember;
        }

        /// <summary>
        /// 是否有第三方机构权限
        /// </summary>
        /// <returns>0:显示目前 1:显示第三方机构</returns>
        public int GetThirdPartyAuth()
        {
            SystemParamValue sp = new SystemParamValue();
            // Values 7 and 8 of parameter 1055400520 hold comma-separated lists of member types
            // and company types.
            DataTable dtParam = sp.queryParam(1055400520);
            // Select(...)[0] needs a row with ParamValueID 7, and likewise 8 on the next line;
            // without one it throws IndexOutOfRangeException.
            string thirdPartyAuthor = dtParam.Select("ParamValueID=7")[0]["ParamValue"].ToString();
            string thirdPartyCompanyType = dtParam.Select("ParamValueID=8")[0]["ParamValue"].ToString();

            CompanyMember cm = new CompanyMember();
            DataTable dt1 = cm.GetRegister_MemberByID(PublicFuction.CNullToStr(Session["WEBUserID"]));
            // Any missing member row or blank list leads straight to 0.
            if (
                dt1 != null && dt1.Rows != null && dt1.Rows.Count > 0 &&
                !string.IsNullOrWhiteSpace(thirdPartyAuthor) && !string.IsNullOrWhiteSpace(thirdPartyCompanyType)
                )
            {
                string[] aryAuthor = thirdPartyAuthor.Split(',');
                string[] aryCompanyType = thirdPartyCompanyType.Split(',');
                // Both lists must contain an exact string match; no trimming is done. Example:
                // "2,3" with MemberType 3 and "1" with CompanyType 1 gives 1, but "2, 3" would
                // hold " 3" and not match.
                if (aryAuthor.Any(a => a == PublicFuction.CNullToStr(dt1.Rows[0]["MemberType"])) &&
                    aryCompanyType.Any(a => a == PublicFuction.CNullToStr(dt1.Rows[0]["CompanyType"]))
                    )
                {
                    return 1;
                }
            }
            return 0;
        }

    }
}
