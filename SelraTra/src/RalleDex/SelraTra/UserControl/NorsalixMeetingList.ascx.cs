/*
 * Binds a meeting list to the rptMeeting repeater on the first request and exposes per-user values
 * for the markup to read. The user comes from session, with UserID preferred over WEBUserID. The
 * representative flag, member type and company category each create a new Resource and call it
 * again on every read, so nothing is cached. The department filter for the meeting query is built
 * from a system parameter and the session's WorkDept. Meetting_7 and Meetting_72 return string
 * codes from GetMeetting_7, based on the member's IsRepresent status and a print-map row.
 */
using COSystemLib;
using COSystemLib.Base;
using RegisterManagerLib;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraTra.Common;

namespace RalleDex.SelraTra.UserControl
{
    public class NorsalixMeetingList : System.Web.UI.UserControl
    {
        protected Repeater rptMeeting;

        /// <summary>
        /// WEBUserID is used only when UserID is absent from session; if both are absent, the
        /// ToString call throws.
        /// </summary>
        public string userId
        {
            get { return Session["UserID"] == null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString(); }
        }
        /// <summary>
        /// Gives an empty string when the session has no MemberName.
        /// </summary>
        public string memberName
        {
            get { return Session["MemberName"] == null ? "" : Session["MemberName"].ToString(); }
        }

        /// <summary>
        /// 当前用户是否是代表
        /// </summary>
        public bool isOrNotRepresentative
        {
            get { return new Resource().IsOrNotMemberRepresentative(userId); }
        }

        /// <summary>
        /// Read by GetMeetting_7 when matching against the print-map codes, so every call there
        /// repeats this lookup.
        /// </summary>
        public string memberType
        {
            get { return new Resource().GetUserMemberType(userId); }
        }

        public string companyCategory
        {
            get { return new Resource().GetCompanyCategory(userId); }
        }
        /// <summary>
        /// 维权学会 组织会员选民大会
        /// </summary>
        public string Meetting_7
        {
            get { return GetMeetting_7(1); }
        }

        /// <summary>
        /// 维权学会 单位会员选民大会
        /// </summary>
        public string Meetting_72
        {
            get { return GetMeetting_7(2); }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // The list is queried and bound only on the first request; a postback does nothing
            // here.
            if (IsPostBack)
            {

            }
            else
            {
                string WorkDept = COSystemLib.Base.PublicFuction.CNullToStr(Session["WorkDept"]);//登录用户的部门编号
                string kw = "";
                // Parameter 10704017 (value ID 1) set to "1" limits meetings by department; with
                // no such row the list is not limited.
                string hzOnly = new COSystemLib.Ado.SystemParamValue().getParamValue("10704017", "1");//是否开启行业会议功能
                if (hzOnly == "1")
                {
                    // Example: a WorkDept of 1005 gives " and (A.DepartmentID < 1002 or
                    // A.DepartmentID='1005' )", so the user sees departments below 1002 plus their
                    // own; a WorkDept below 1002 sees only departments below 1002.
                    if (COSystemLib.Base.PublicFuction.CNullToInt64(WorkDept) >= 1002)
                        kw = " and (A.DepartmentID < 1002 or A.DepartmentID='" + COSystemLib.Base.PublicFuction.CNullToInt64(WorkDept) + "' )";
                    else
                        kw = " and A.DepartmentID < 1002 ";                    
                }
                // kw is passed as a SQL condition fragment starting with " and "; when it is
                // empty, no department condition is added.
                var dt = new Resource().QueryMeeting("10600103", 99, kw);
                rptMeeting.DataSource = dt;
                rptMeeting.DataBind();
            }
        }

        /// <summary>
        /// 选民大会（单位会员、个人会员）
        /// </summary>
        /// <param name="ModelType">来源模块（1、组织会员 2、个人会员）</param>
        /// <returns></returns>
        private string GetMeetting_7(int ModelType)
        {
            // Return codes: "-2" when the member has no status row. When IsRepresent is not 2,
            // ModelType 1 gives "1" and ModelType 2 gives "-1". When IsRepresent is 2, either type
            // gives "1" if memberType is listed in the print map, otherwise "0".
            DataTable dt = new DataTable();
            // The session MemberName is converted to a number and used as MemberID, and ToString
            // throws if it is missing, unlike the memberName property. isnull turns a null
            // IsRepresent into 0, which takes the non-2 branches.
            string sql = "Select isnull(IsRepresent,0) IsRepresent from Register_CompanyMember_Status Where MemberID=" + COSystemLib.Base.PublicFuction.CNullToInt64(Session["MemberName"].ToString());
            new Database().ExecuteDataset(sql, null, dt);
            if (dt == null || dt.Rows.Count == 0)
            {
                return "-2";
            }
            #region 第二种推荐的都可下载打印
            else if (ModelType == 1 && dt.Rows[0][0].ToString() != "2")
            {
                return "1";
            }
            else if (ModelType == 2 && dt.Rows[0][0].ToString() != "2")
            {
                return "-1";
            }
            #endregion
            else
            {
                //代表人下载打印投票列表权限验证
                sql = "select CMemberType from Register_ReportPrintMap where ResourceId = 15025";
                dt = new DataTable();
                new Database().ExecuteDataset(sql, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The trailing comma lets each code be matched as "code,". Example: a stored
                    // "5,12,6" becomes "5,12,6," and then "5,6," once "12," is removed, so member
                    // type 6 matches through "6,".
                    string codes = dt.Rows[0][0].ToString() + ",";
                    codes = codes.Replace("12,", "");
                    if (codes.Contains(memberType + ","))
                    {
                        return "1";
                    }
                }
                // Also returned when the print-map row is missing or memberType is not in its
                // list.
                return "0";
            }
        }
    }
}
