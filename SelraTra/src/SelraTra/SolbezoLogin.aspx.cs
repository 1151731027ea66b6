/*
 * Handles sign-in for this page. An AJAX post with Code 1 returns a JSON ReturnCode and ends the
 * response, and a visitor already signed in is redirected to a local URL or Default.aspx.
 * MemberLogin checks the input, looks the account up through MemberGet and calls SetLogin, which
 * fills the session with account, membership and contact fields and the company-member keys. Only
 * a request for member sign-in is compared with the IsMember2 flag; any other request signs the
 * matching account in. No failure counting or password expiry applies here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data;
using COSystemLib.Base;
using RegisterManager.CompanyMember;

namespace SelraTra
{
    /// <summary>
    /// 98版
    /// </summary>
    public partial class SolbezoLogin : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only Code 1 is answered as JSON; other values fall through to the redirect check.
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
                // An absent or non-local URL falls back to Default.aspx.
                string url = Request.QueryString["URL"];
                if (string.IsNullOrEmpty(url) || !IsLocalUrl(url))
                    Response.Redirect("Default.aspx");
                else
                    Response.Redirect(url);
            }
        }

        /// <summary>
        /// Rules out empty input, leading whitespace or control characters, and the prefixes //, /\
        /// and \, then requires the rest to parse as a relative Uri.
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
            // Missing credentials return -1 before any lookup.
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
            // The password is encrypted so it compares against the stored form.
            PassWord = PublicFuction.CStrToSqlStr(PublicFuction.Encrypt(PassWord));

            System.Data.DataTable DT = MemberGet(RegisterID, PassWord);
            // Only the first matching row is used.
            if (DT.Rows.Count > 0)
            {
                if (IsMember == "1")
                {
                    // A member request succeeds only when IsMember2 is exactly "1", returning 11
                    // with the flag in Message.
                    if (DT.Rows[0]["IsMember2"].ToString() != "1")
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
                    // Any other IsMember value skips the check: IsMember2 0 gives 10 and 1 gives
                    // 11.
                    RC.Code = 10 + PublicFuction.CNullToInt(DT.Rows[0]["IsMember2"]);
                    RC.Summary = DT.Rows[0]["MemberName"].ToString();
                    SetLogin(DT.Rows[0]);
                }
            }
            else
            {
                // A failed lookup is reported and counts nothing.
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
            try
            {
                // Signs in without any membership check and returns value 0 only when exactly one
                // row matches. The log entry is written here because SetLogin writes none.
                System.Data.DataTable DT = MemberGet(RegisterID, PublicFuction.Encrypt(PassWord));
                if (DT.Rows.Count == 1)
                {
                    SetLogin(DT.Rows[0]);
                    new COSystemLib.Ado.SystemOperationLog().add("0", "学员" + DT.Rows[0]["MemberName"].ToString() + ",编号" + DT.Rows[0]["ID"].ToString() + ",登录服务平台系统", HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString());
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
            // status row still appear with 0.
            string strSql = @"Select b.MemberType, a.*,case when isnull(b.MemberType,0)>=2 and b.status=6  then 1 else 0 end IsMember2,b.status   From Register_Member a 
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
            // Sign-in through this page also copies ContactName and ContactMobile into the
            // session.
            System.Web.HttpContext.Current.Session["ContactName"] = User["ContactName"].ToString();
            System.Web.HttpContext.Current.Session["ContactMobile"] = User["ContactMobile"].ToString();
            CompanyMember tmpCompanyMember = new CompanyMember();
            DataTable dtCompanyMember = tmpCompanyMember.GetCompanyMember(HttpContext.Current.Session["WEBUserID"].ToString());
            // Company keys are written only when a company-member row exists; otherwise they are
            // cleared.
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
