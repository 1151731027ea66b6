/*
 * Handles member sign-in. A request with Code=1 is an asynchronous login whose result is written
 * as JSON before the response is ended. Any other request redirects an already signed-in user to a
 * local return URL or to the default page. MemberLogin(HttpContext) checks the form fields, runs
 * the password through Encrypt, finds the member with MemberGet and, on success, calls SetLogin.
 * SetLogin is the one place that decides which session keys a signed-in member carries. The string
 * overload does the same lookup for direct callers, also writes an operation-log entry, and
 * returns a hand-built status literal.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib;
using System.Data;
using RegisterManager.CompanyMember;
namespace SelraTra
{
    public partial class QuaderioLogin : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.End stops page processing after the JSON is written, so no page markup
            // follows it.
            if (Request["Code"] == "1")
            {
                ReturnCode rc = MemberLogin(Context);
                Response.Clear();
                Response.Write(PublicFunction.Code2Json(rc));
                Response.End();
            }
            else
            {
                // The check reads "WebUserID" while SetLogin writes "WEBUserID". ASP.NET session
                // keys are case-insensitive, so both names refer to the same entry.
                if (Session["WebUserID"] != null && Session["WebUserID"].ToString().Length > 0)
                {
                    string url = Request.QueryString["URL"];
                    // Only a URL accepted by Util.IsLocalUrl is followed. An empty or rejected
                    // value goes to QuaderioDefault.aspx.
                    if (string.IsNullOrEmpty(url) || !Common.Util.IsLocalUrl(url))
                    {
                        Response.Redirect("QuaderioDefault.aspx");
                    }
                    else
                    {
                        Response.Redirect(url);
                    }
                }
            }
        }
        private ReturnCode MemberLogin(HttpContext context)
        {
            ReturnCode rc = new ReturnCode();
            string unm = context.Request["UserName"];
            string pwd = context.Request["PassWord"];
            string IsMember = context.Request["IsMember"];

            // Each empty field returns Code -1 with its own message before any lookup runs. The
            // user name is checked first, then the password.
            if (string.IsNullOrEmpty(unm))
            {
                rc.Code = -1;
                rc.Summary = "用户名不能为空";
                return rc;
            }
            if (string.IsNullOrEmpty(pwd))
            {
                rc.Code = -1;
                rc.Summary = "密码不能为空";
                return rc;
            }
            // Both values go through CStrToSqlStr because MemberGet places them inside quoted
            // literals in its SQL. The password is run through Encrypt first, so the PassWord
            // column is compared against that encrypted form.
            unm = PublicFuction.CStrToSqlStr(unm);
            pwd = PublicFuction.CStrToSqlStr(PublicFuction.Encrypt(pwd));
            DataTable dt = MemberGet(unm, pwd);
            if (dt.Rows.Count > 0)
            {
                // When the client asks for members only (IsMember=1), a match whose IsMember2 is
                // not "1" is refused with -9010 and no session is set. Otherwise Code 1 is
                // returned with ImportType in Summary for the client.
                if (IsMember == "1" && dt.Rows[0]["IsMember2"].ToString() != "1")
                {
                    rc.Code = -9010;
                    rc.Summary = "你的帐号（" + unm + "）还不是协会会员";
                }
                else
                {
                    rc.Code = 1;
                    rc.Summary = dt.Rows[0]["ImportType"].ToString();
                    SetLogin(dt.Rows[0]);
                }
            }
            else
            {
                rc.Code = -1;
                rc.Summary = "用户名或密码错误";
            }
            return rc;
        }

        /// <summary>
        /// Succeeds only when exactly one row matches, so duplicate accounts fail as a wrong
        /// password would. On success it logs the sign-in with REMOTE_ADDR and returns value 0,
        /// otherwise value 1, with the text passed through JScript escape.
        /// </summary>
        public string MemberLogin(string RegisterID, string PassWord)
        {
            try
            {
                DataTable dt = MemberGet(PublicFuction.CStrToSqlStr(RegisterID), PublicFuction.CStrToSqlStr(PublicFuction.Encrypt(PassWord)));
                if (dt.Rows.Count == 1)
                {
                    SetLogin(dt.Rows[0]);
                    SystemOperationLog bllOperationLog = new SystemOperationLog();
                    bllOperationLog.add("0", "学员" + dt.Rows[0]["MemberName"].ToString() + ",编号" + dt.Rows[0]["ID"].ToString() + ",登录服务平台系统", HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString());
                    return "{value:0,text:\"" + Microsoft.JScript.GlobalObject.escape("登录成功") + "\"}";
                }
                return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape("登录名或密码错误") + "\"}";

            }
            catch (EvaluateException ex)
            {
                return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(ex.Message) + "\"}";
            }

        }
        private DataTable MemberGet(string unm, string pwd)
        {
            // The left join keeps members that have no status row. IsMember2 is 1 only for
            // MemberType 2 to 9 with status 6. FillType falls back to 3 unless a status row exists
            // with a positive ID and status.
            string sql = @"Select b.MemberType,a.*,case when isnull(b.MemberType,0) in(2,3,4,5,6,7,8,9) and b.status=6  then 1 else 0 end IsMember2,b.status,b.ImportType
                            ,case when b.ID>0 and b.status>0 then b.FillType else 3 end FillType
                            From Register_Member a 
                            left join Register_CompanyMember_Status b on a.ID=b.MemberID 
                            Where a.RegisterID='" + unm + "' and a.PassWord='" + pwd + "' ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;

        }

        /// <summary>
        /// Overwrites the member keys in the session from the row. The row must contain MemberName,
        /// ID, MainMemberID, MemberType, IsMember2, MemberID, ImportType, FillType and WorkDept,
        /// otherwise the DataRow indexer throws.
        /// </summary>
        public void SetLogin(DataRow User)
        {
            HttpContext.Current.Session["MemberName"] = User["MemberName"].ToString();
            HttpContext.Current.Session["WEBUserID"] = User["ID"].ToString();
            HttpContext.Current.Session["MainMemberID"] = PublicFuction.CNullToInt(User["MainMemberID"]).ToString();
            HttpContext.Current.Session["MemberType"] = User["MemberType"].ToString();
            HttpContext.Current.Session["IsMember"] = User["IsMember2"].ToString();
            HttpContext.Current.Session["IsLocal"] = "0";
            HttpContext.Current.Session["MemberID"] = User["MemberID"].ToString();
            //用于判断是否有专家折扣价格权限
            HttpContext.Current.Session["HasDiscountPrice"] = User["IsMember2"].ToString();
            HttpContext.Current.Session["ImportType"] = User["ImportType"].ToString();
            HttpContext.Current.Session["FillType"] = User["FillType"].ToString();
            HttpContext.Current.Session["WorkDept"] = User["WorkDept"].ToString();

            // 企业会员账户
            RegisterManager.CompanyMember.CompanyMember bllCM = new RegisterManager.CompanyMember.CompanyMember();
            // Reads back the WEBUserID stored above, so this lookup must stay after that
            // assignment.
            DataTable dtCM = bllCM.GetCompanyMember(HttpContext.Current.Session["WEBUserID"].ToString());
            if (dtCM != null && dtCM.Rows != null && dtCM.Rows.Count > 0)
            {
                HttpContext.Current.Session["CompanyMemberID"] = PublicFuction.CNullToStr(dtCM.Rows[0]["ID"]);
                HttpContext.Current.Session["CompanyMemberStatus"] = PublicFuction.CNullToStr(dtCM.Rows[0]["Status"]);
            }
            else
            {
                // Clearing both company keys when no company record exists stops values from an
                // earlier login in the same session from carrying over.
                HttpContext.Current.Session.Remove("CompanyMemberID");
                HttpContext.Current.Session.Remove("CompanyMemberStatus");
            }
        }
    }
}
