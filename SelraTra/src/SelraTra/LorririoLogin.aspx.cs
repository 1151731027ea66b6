/*
 * Serves a sign-in page. An AJAX post with Code 1 returns a JSON ReturnCode and ends the response,
 * and a visitor already signed in is redirected to a local URL or Default.aspx. MemberLogin checks
 * the input, finds the account with MemberGet, matches the requested member or non-member type
 * against the computed IsMember2 flag, and calls SetLogin on success. No failed-attempt counter or
 * password expiry applies here. SetLogin fills the session, sets its timeout to 60 minutes and
 * writes a WEBUserID cookie that lasts one day.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data;
using COSystemLib.Base;
using COSystemLib.Ado;
using RegisterManager.CompanyMember;
namespace SelraTra
{
    public partial class LorririoLogin : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only Code 1 is answered as an AJAX sign-in; any other value falls through to the
            // redirect check.
            if (Request["Code"] == "1")
            {
                ReturnCode RC = MemberLogin(this.Context);
                Response.Clear();
                Response.Write(PublicFunction.Code2Json(RC));
                Response.End();
                return;
            }
            if (Session["WebUserID"] != null && Session["WebUserID"].ToString().Length > 0)
            {
                // An absent or non-local URL sends the visitor to Default.aspx instead.
                string url = Request.QueryString["URL"];
                if (string.IsNullOrEmpty(url) || !IsLocalUrl(url))
                    Response.Redirect("Default.aspx");
                else
                    Response.Redirect(url);
            }
        }

        /// <summary>
        /// Accepts only strings that parse as a relative Uri once empty input, leading whitespace
        /// or control characters, and the prefixes //, /\ and \ are ruled out.
        /// </summary>
        private static bool IsLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url) || char.IsWhiteSpace(url[0]) || char.IsControl(url[0]))
                return false;
            if (url.StartsWith("//") || url.StartsWith("/\\") || url.StartsWith("\\"))
                return false;
            Uri uri;
            return Uri.TryCreate(url, UriKind.Relative, out uri);
        }

        /// <summary>
        /// Ajax方式明细登陆
        /// </summary>
        private ReturnCode MemberLogin(HttpContext context)
        {
            ReturnCode RC = new ReturnCode();
            string RegisterID = context.Request["UserName"];
            string PassWord = context.Request["PassWord"];
            string IsMember = context.Request["IsMember"];
            // Missing credentials return -1 without querying the database.
            if (string.IsNullOrEmpty(RegisterID))
            {
                RC.Code = -1;
                RC.Summary = "用户名不能为空";
                return RC;
            }
            if (string.IsNullOrEmpty(PassWord))
            {
                RC.Code = -1;
                RC.Summary = "密码不能为空";
                return RC;
            }
            RegisterID = PublicFuction.CStrToSqlStr(RegisterID);
            // The password is encrypted before the lookup so it matches the stored form.
            PassWord = PublicFuction.CStrToSqlStr(PublicFuction.Encrypt(PassWord));


            System.Data.DataTable DT = MemberGet(RegisterID, PassWord);
            // Only the first matching row is read.
            if (DT.Rows.Count > 0)
            {
                // With IsMember "1", a flag of "0" is refused; any other flag gets 11 with the
                // flag in Message. Any other IsMember value refuses an account flagged "1" with
                // -11.
                if (IsMember == "1")
                {
                    if (DT.Rows[0]["IsMember2"].ToString() == "0")
                    {
                        RC.Code = -10;
                        RC.Summary = "你的帐号（" + RegisterID + "）还不是协会会员";
                    }
                    else
                    {
                        RC.Code = 11;
                        RC.Summary = DT.Rows[0]["MemberName"].ToString();
                        RC.Message = DT.Rows[0]["IsMember2"].ToString();
                        SetLogin(DT.Rows[0]);
                    }
                }
                else
                {
                    if (DT.Rows[0]["IsMember2"].ToString() == "1")
                    {
                        RC.Code = -11;
                        RC.Summary = "你的帐号（" + RegisterID + "）不是非会员";
                    }
                    else
                    {
                        // The flag here is not "1", so a 0 flag yields code 10.
                        RC.Code = 10 + PublicFuction.CNullToInt(DT.Rows[0]["IsMember2"]);
                        RC.Summary = DT.Rows[0]["MemberName"].ToString();
                        SetLogin(DT.Rows[0]);
                    }
                }
            }
            else
            {
                // A failed lookup only reports an error and counts nothing.
                RC.Code = -10;
                RC.Summary = "用户名或密码错误";
            }
            return RC;
        }

        /// <summary>
        /// 登录
        /// </summary>
        public string MemberLogin(string RegisterID, string PassWord)
        {
            // Signs in with no membership check and returns value 0 only when exactly one row
            // matches. The log entry is written here because this SetLogin writes none.
            try
            {
                System.Data.DataTable DT = MemberGet(RegisterID, PublicFuction.Encrypt(PassWord));
                if (DT.Rows.Count == 1)
                {
                    SetLogin(DT.Rows[0]);
                    new SystemOperationLog().add("0", "学员" + DT.Rows[0]["MemberName"].ToString() + ",编号" + DT.Rows[0]["ID"].ToString() + ",登录服务平台系统", HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString());
                    return "{value:0,text:\"" + Microsoft.JScript.GlobalObject.escape("登录成功") + "\"}";
                }
                return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape("登录名或密码错误") + "\"}";
            }
            catch (System.Data.EvaluateException ex)
            {
                return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(ex.Message) + "\"}";
            }
        }

        /// <summary>
        /// 获取登陆用户信息
        /// </summary>
        private System.Data.DataTable MemberGet(string unm, string pwd)
        {
            // IsMember2 is 1 only for MemberType 2 or more with status 6, and accounts with no
            // status row still come back with 0.
            string strSql = @"Select b.MemberType,a.*,case when isnull(b.MemberType,0)>=2 and b.status=6  then 1 else 0 end IsMember2,b.status   From Register_Member a 
                            left join Register_CompanyMember_Status b on a.ID=b.MemberID 
                         Where a.RegisterID=@RegisterID and a.PassWord=@PassWord ";
            ParameterList pList = new ParameterList();
            pList.addParameter("@RegisterID", System.Data.SqlDbType.VarChar, 100, unm);
            pList.addParameter("@PassWord", System.Data.SqlDbType.VarChar, 200, pwd);
            System.Data.DataTable DT = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSql, pList, DT);
            return DT;
        }

        public void SetLogin(System.Data.DataRow User)
        {
            System.Web.HttpContext.Current.Session["MemberName"] = User["MemberName"].ToString();
            System.Web.HttpContext.Current.Session["WEBUserID"] = User["ID"].ToString();
            System.Web.HttpContext.Current.Session["MainMemberID"] = PublicFuction.CNullToInt(User["MainMemberID"]).ToString();
            System.Web.HttpContext.Current.Session["MemberType"] = User["MemberType"].ToString();
            System.Web.HttpContext.Current.Session["IsMember"] = User["IsMember2"].ToString();
            System.Web.HttpContext.Current.Session["IsLocal"] = "0";
            System.Web.HttpContext.Current.Session["MemberID"] = User["MemberID"].ToString();
            System.Web.HttpContext.Current.Session["HasDiscountPrice"] = User["IsMember2"].ToString();//是否有折扣价
            System.Web.HttpContext.Current.Session["RegisterID"] = User["RegisterID"].ToString();
            System.Web.HttpContext.Current.Session["WorkDept"] = User["WorkDept"].ToString();
            // Each sign-in through this page sets the session timeout to 60 minutes.
            System.Web.HttpContext.Current.Session.Timeout = 60;
            // The cookie carries the account ID and expires one day after sign-in.
            Response.Cookies["WEBUserID"].Value = User["ID"].ToString();
            Response.Cookies["WEBUserID"].Expires = DateTime.Now.AddDays(1);
            CompanyMember tmpCompanyMember = new CompanyMember();
            DataTable dtCompanyMember = tmpCompanyMember.GetCompanyMember(HttpContext.Current.Session["WEBUserID"].ToString());
            // Company keys are set only when the account has a company-member row; otherwise they
            // are cleared.
            if (dtCompanyMember != null && dtCompanyMember.Rows != null && dtCompanyMember.Rows.Count > 0)
            {
                HttpContext.Current.Session["CompanyMemberID"] = PublicFuction.CNullToStr(dtCompanyMember.Rows[0]["ID"]);
                HttpContext.Current.Session["CompanyMemberStatus"] = PublicFuction.CNullToStr(dtCompanyMember.Rows[0]["Status"]);
            }
            else
            {
                HttpContext.Current.Session.Remove("CompanyMemberID");
                HttpContext.Current.Session.Remove("CompanyMemberStatus");
            }
        }
    }
}
