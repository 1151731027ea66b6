/*
 * Handles member sign-in for this page. A request whose Code field is "1" goes to
 * MemberLogin(HttpContext), which checks the posted name and password, looks up the member by name
 * and encrypted password, and writes the ReturnCode as JSON. Any other request from a visitor
 * whose session already holds WebUserID is redirected onward. On a match, SetLogin copies the
 * member row into session values and cookies, then loads the company membership record. The public
 * MemberLogin overload does the same lookup but returns a hand-built JSON string and writes an
 * operation log entry.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using RalleDex.Bll;
using COSystemLib.Ado;
using System.Data;
using COSystemLib.Base;
using LitJson;
using Microsoft.JScript;
using RegisterManager.CompanyMember;

namespace RalleDex.SelraTra
{
    public partial class RalvarioLogin : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.End stops the page here, so only the JSON reaches the client and no page
            // markup follows it.
            if (Request["Code"] == "1")
            {
                ReturnCode retCode = new ReturnCode();
                retCode = MemberLogin(this.Context);
                Response.Clear();
                Response.Write(retCode.Code2Json());
                Response.End();
            }
            else
            {
                // A visitor with no WebUserID in session falls through, and the login page renders
                // normally.
                if (Session["WebUserID"] != null && Session["WebUserID"].ToString().Length > 0)
                {
                    string url = Request.QueryString["URL"];
                    if (string.IsNullOrEmpty(url) || !IsLocalReturnUrl(url))
                    {
                        Response.Redirect("RalvarioDefault.aspx");
                    }
                    else
                    {
                        Response.Redirect(url);
                    }
                }
            }
            
        }
        /// <summary>
        /// An absolute URI fails the relative parse. Strings starting with "//", "/\" or "\" can
        /// parse as relative, yet browsers may read them as a path to another host, so they are
        /// rejected separately.
        /// </summary>
        private static bool IsLocalReturnUrl(string url)
        {
            Uri parsed;
            return Uri.TryCreate(url, UriKind.Relative, out parsed) && !url.StartsWith("//") && !url.StartsWith("/\\") && !url.StartsWith("\\");
        }
        #region 会员登陆
        /// <summary>
        /// 检查登录
        /// </summary>
        /// <param name="context">Http描述实例</param>
        /// <returns>登录返回码</returns>
        private ReturnCode MemberLogin(HttpContext context)
        {
            // Code is -1 on every failure and 1 on success. On success, Summary carries the
            // member's ImportType rather than a message.
            ReturnCode returnCode = new ReturnCode();
            //检查传递字符合法性
            string userName = context.Request["UserName"];
            string userPassWord = context.Request["PassWord"];
            string isMember = context.Request["IsMember"];
            // Empty or missing fields stop here with a message, and no query is run.
            if (string.IsNullOrEmpty(userName))
            {
                returnCode.Code = -1;
                returnCode.Summary = "用户名不能为空！";
            }
            else if (string.IsNullOrEmpty(userPassWord))
            {
                returnCode.Code = -1;
                returnCode.Summary = "密码不能为空！";
            }
            else
            {
                // The name goes into the query text, so it is first passed through CStrToSqlStr.
                // The password is encrypted before the same treatment, because it is compared
                // against the stored encrypted value.
                userName = userName.CStrToSqlStr();
                DataTable dt = MemberGet(userName, PublicFuction.CStrToSqlStr(PublicFuction.Encrypt(userPassWord)));
                // When several rows match, only the first one is used.
                if (dt != null && dt.Rows.Count > 0)
                {
                    returnCode.Code = 1;
                    returnCode.Summary = dt.Rows[0]["ImportType"].ToString();
                    SetLogin(dt.Rows[0]);
                    return returnCode;
                }
                // A second lookup is tried only when IsMember is "1" and the password is 9 or 18
                // characters long. It uses the same arguments as the first lookup.
                if (isMember == "1")
                {
                    if (userPassWord.Length == 9 || userPassWord.Length == 18)
                    {
                        DataTable dtNew = MemberNewGet(userName, PublicFuction.CStrToSqlStr(PublicFuction.Encrypt(userPassWord)));
                        if (dtNew.Rows.Count > 0)
                        {
                            returnCode.Code = 1;
                            returnCode.Summary = dtNew.Rows[0]["ImportType"].ToString();
                            SetLogin(dtNew.Rows[0]);
                        }
                        else
                        {
                            returnCode.Code = -1;
                            returnCode.Summary = "用户名或密码错误";
                        }
                        // The fallback branch returns whatever its outcome, so it never reaches
                        // the generic failure below.
                        return returnCode;
                    }
                }
                // Reached when the first lookup fails and the fallback is not taken. For example,
                // IsMember is "0", or the password is 8 characters long.
                returnCode.Code = -1;
                returnCode.Summary = "用户名或密码错误";
                
                return returnCode;
            }
            // Reached only by the two empty-input branches.
            return returnCode;
        }

        //Method:MemberLogin
        /// <summary>
        /// 会员登陆
        /// </summary>
        /// <param name="RegisterID">登陆名</param>
        /// <param name="PassWord">登陆密码</param>
        /// <returns>返回JSON格式{value:0,text:"登陆成功!"}</returns>
        /// 
        public string MemberLogin(string RegisterID, string PassWord)
        {
            // Success needs exactly one matching row. Zero rows, or two rows with the same name
            // and password, give value 1. Message text is escaped with the JScript escape
            // function.
            try
            {
                DataTable dt = MemberGet(PublicFuction.CStrToSqlStr(RegisterID), PublicFuction.CStrToSqlStr(PublicFuction.Encrypt(PassWord)));
                if (dt.Rows.Count == 1)
                {
                    SetLogin(dt.Rows[0]);
                    // The log entry records the member name, the ID and the client's remote
                    // address.
                    new SystemOperationLog().add("0", "学员" + dt.Rows[0]["MemberName"].ToString() + ",编号" + dt.Rows[0]["ID"].ToString() + ",登录服务平台系统", System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString());
                    return "{value:0,text:\"" + GlobalObject.escape("登录成功") + "\"}";
                }
                else
                {
                    return "{value:1,text:\"" + GlobalObject.escape("登录名或密码错误") + "\"}";
                }
            }
            catch (EvaluateException ex)
            {
                // Only EvaluateException is turned into JSON here. Any other exception propagates
                // to the caller.
                return "{value:1,text:\"" + GlobalObject.escape(ex.Message) + "\"}";
            }
        }
        /// <summary>
        /// 获取登录用户信息
        /// </summary>
        /// <param name="unm">登录名</param>
        /// <param name="pwd">登录密码</param>
        /// <returns></returns>
        private DataTable MemberGet(string unm, string pwd)
        {
            // The left join still returns members with no status row, with MemberType and status
            // null. isnull treats a missing MemberType as 0. IsMember2 is 1 only when MemberType
            // is at least 2 and status is 6.
            string _sql = $@"Select b.MemberType,a.*,case when isnull(b.MemberType,0)>=2 and b.status=6  then 1 else 0 end IsMember2,b.status,b.ImportType,b.FillType  
                            From Register_Member a 
                            left join Register_CompanyMember_Status b on a.ID=b.MemberID 
                            Where a.RegisterID='{unm}' and a.PassWord='{pwd}' ";
            DataTable _dt = new DataTable();
            COSystemLib.DataSource.Query(_sql, null, _dt);
            return _dt;
        }
        /// <summary>
        /// The query text is the same as in MemberGet.
        /// </summary>
        private DataTable MemberNewGet(string unm, string pwd)
        {
            string _sql = $@"Select b.MemberType,a.*,case when isnull(b.MemberType,0)>=2 and b.status=6  then 1 else 0 end IsMember2,b.status,b.ImportType,b.FillType  
                            From Register_Member a 
                            left join Register_CompanyMember_Status b on a.ID=b.MemberID 
                            Where a.RegisterID='{unm}' and a.PassWord='{pwd}' ";
            DataTable _dt = new DataTable();
            COSystemLib.DataSource.Query(_sql, null, _dt);
            return _dt;
        }

        /// <summary>
        /// The row must have the columns MemberName, ID, MainMemberID, MemberType, IsMember2,
        /// IsMember, MemberID, WorkDept and Phone. Indexing a missing column throws.
        /// </summary>
        public void SetLogin(DataRow User)
        {
            HttpContext.Current.Session["MemberName"] = User["MemberName"].ToString();
            HttpContext.Current.Session["WEBUserID"] = User["ID"].ToString();
            HttpContext.Current.Session["MainMemberID"] = PublicFuction.CNullToInt(User["MainMemberID"]).ToString();
            HttpContext.Current.Session["MemberType"] = User["MemberType"].ToString();
            HttpContext.Current.Session["IsMember"] = User["IsMember2"].ToString();
            // The session IsLocal value is always "0", while the cookie below is worked out from
            // Phone.
            HttpContext.Current.Session["IsLocal"] = "0";
            HttpContext.Current.Session["MemberID"] = User["MemberID"].ToString();
            HttpContext.Current.Session["HasDiscountPrice"] = User["IsMember2"].ToString();
            HttpContext.Current.Session["WorkDept"] = User["WorkDept"].ToString();
            HttpContext.Current.Response.Cookies["RalvarioMemberName"].Value = PublicFuction.Encrypt(User["MemberName"].ToString());
            HttpContext.Current.Response.Cookies["RalvarioWEBUserID"].Value = PublicFuction.Encrypt(User["ID"].ToString());
            HttpContext.Current.Response.Cookies["RalvarioMemberType"].Value = PublicFuction.Encrypt(User["MemberType"].ToString());
            HttpContext.Current.Response.Cookies["RalvarioIsMember"].Value = PublicFuction.Encrypt(User["IsMember"].ToString());
            // For example, "010-1234" splits into two parts with a prefix other than "021", so the
            // value is "0". "021-1234" gives "1". "12345" has no dash, so it also gives "1".
            HttpContext.Current.Response.Cookies["RalvarioIsLocal"].Value = PublicFuction.Encrypt((User["Phone"].ToString().Split('-').Length >= 2 && !User["Phone"].ToString().Split('-')[0].Equals("021")) ? "0" : "1");
            HttpContext.Current.Response.Cookies["RalvarioMemberID"].Value = PublicFuction.Encrypt(User["MemberID"].ToString());
            // Unlike the other cookies, this value is stored without encryption.
            HttpContext.Current.Response.Cookies["RalvarioHasDiscountPrice"].Value = User["IsMember2"].ToString();

            //获取综合服务公司ID
            CompanyMember com = new CompanyMember();
            // This reads the WEBUserID set above, so it must run after those session assignments.
            DataTable dt = com.GetCompanyMember(HttpContext.Current.Session["WEBUserID"].ToString());
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                HttpContext.Current.Session["CompanyMemberID"] = PublicFuction.CNullToStr(dt.Rows[0]["ID"]);
                HttpContext.Current.Session["CompanyMemberStatus"] = PublicFuction.CNullToStr(dt.Rows[0]["Status"]);
            }
            else
            {
                // Clears company values left in the session by an earlier login, so no stale
                // company ID remains.
                HttpContext.Current.Session.Remove("CompanyMemberID");
                HttpContext.Current.Session.Remove("CompanyMemberStatus");
            }
        }
        #endregion

    }
}
