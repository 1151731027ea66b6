/*
 * Handles sign-in in two ways. An AJAX post carrying Code 1 or 2 is answered with a JSON
 * ReturnCode and the response ends; an ordinary visit by someone already signed in is redirected
 * to a local URL or to Default.aspx. The AJAX path checks the input, enforces a failed-attempt
 * lockout whose limit comes from a system parameter, and looks the account up with MemberGet. On
 * success it calls SetLogin, which fills the session, resets the failure counter and logs the
 * sign-in. A failed lookup increments the counter through SetMemberLoginError, and a successful
 * one may become code 666 once the password change cycle has passed.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;
using RegisterManager.CompanyMember;

namespace SelraTra
{
    /// <summary>
    /// 登陆
    /// </summary>
    public partial class GyLogin : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Code 1 checks the requested member or non-member type against the account, while
            // Code 2 signs in any matching account without that check.
            if (Request["Code"] == "1" || Request["Code"] == "2")
            {
                ReturnCode RC = MemberLogin(this.Context, Request["Code"].ToString());
                Response.Clear();
                Response.Write(PublicFunction.Code2Json(RC));
                Response.End();
                return;
            }
            if (Session["WebUserID"] != null && Session["WebUserID"].ToString().Length > 0)
            {
                string url = Request.QueryString["URL"];
                if (string.IsNullOrEmpty(url) || !IsLocalUrl(url))
                    Response.Redirect("Default.aspx");
                else
                    Response.Redirect(url);
            }
        }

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
        private ReturnCode MemberLogin(HttpContext context, string code)
        {
            ReturnCode RC = new ReturnCode();
            string RegisterID = context.Request["UserName"];
            string PassWord = context.Request["PassWord"];
            string IsMember = context.Request["IsMember"];
            // An empty user name or password returns -1 before any database call is made.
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
            // The password is encrypted before both values go through CStrToSqlStr, so MemberGet
            // compares against the stored encrypted form.
            RegisterID = PublicFuction.CStrToSqlStr(RegisterID);
            PassWord = PublicFuction.CStrToSqlStr(PublicFuction.Encrypt(PassWord));

            int ErrorCount = PublicFuction.CNullToInt(GetLoginErrorCount(RegisterID));
            int ErrorMaxCount = PublicFuction.CNullToInt(GetLoginErrorMax());
            // A limit of 0 turns the lockout off. Otherwise an account whose LoginError has
            // reached the limit is refused before its password is checked; for example, limit 5
            // and count 5 returns -10.
            if (ErrorCount >= ErrorMaxCount && ErrorMaxCount > 0)
            {
                RC.Code = -10;
                RC.Summary = "1-\"" + "登录失败！您的帐号已经被系统锁定，若需要解除锁定请联系贵公司系统管理员" + "！";
                return RC;
            }

            System.Data.DataTable DT = MemberGet(RegisterID, PassWord);
            // Only the first matching row is used.
            if (DT.Rows.Count > 0)
            {
                if (code == "1")
                {
                    // With IsMember "1", an account whose IsMember2 is "0" is refused; any other
                    // flag gets code 11 and the flag in Message. Without it, an account flagged
                    // "1" is refused with -11.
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
                            SetLogin(DT.Rows[0], RegisterID);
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
                            // IsMember2 here is not "1", so a 0 flag yields code 10.
                            RC.Code = 10 + PublicFuction.CNullToInt(DT.Rows[0]["IsMember2"]);
                            RC.Summary = DT.Rows[0]["MemberName"].ToString();
                            SetLogin(DT.Rows[0], RegisterID);
                        }
                    }
                }
                else//code==2
                {
                    // Code 2 skips the membership match: IsMember2 0 gives 10 and 1 gives 11.
                    RC.Code = 10 + PublicFuction.CNullToInt(DT.Rows[0]["IsMember2"]);
                    RC.Summary = DT.Rows[0]["MemberName"].ToString();
                    SetLogin(DT.Rows[0], RegisterID);
                }
                //--检查密码过期
                string ChargePwdDate = DT.Rows[0]["ChargePwdDate"].ToString();
                // An empty ChargePwdDate becomes DateTime.MinValue, so when a change cycle is set,
                // such an account always counts as expired.
                DateTime sDate = !string.IsNullOrEmpty(ChargePwdDate) ? PublicFuction.CNullToDate(DT.Rows[0]["ChargePwdDate"].ToString()) : DateTime.MinValue;
                //--已登陆用户检查密码是否过期
                if (RC.Code > 0 && LoginSetting.ChargePWDCycle > 0 && sDate.AddMonths(LoginSetting.ChargePWDCycle).CompareTo(DateTime.Now) < 0)
                {
                    // Only a positive code with ChargePWDCycle above 0 reaches here. For example,
                    // a cycle of 3 and a last change more than 3 months ago replaces 10 or 11 with
                    // 666; SetLogin has already run, so the session stays signed in.
                    RC.Code = 666;
                    RC.Summary = "您的密码已过期，请及时更改！";
                }
            }
            else
            {
                RC.Code = -10;
                RC.Summary = "用户名或密码错误";
                // Failures are counted only when a limit is set. The tries left are the limit
                // minus the earlier count minus one: with limit 5, a count of 3 reports 1 try left
                // and a count of 4 reports the lockout message.
                if (ErrorMaxCount > 0)
                {
                    SetMemberLoginError(RegisterID, false);
                    if (ErrorMaxCount - ErrorCount - 1 == 0)
                        RC.Summary = "1-\"" + "登录失败！您的帐号已经被系统锁定，若需要解除锁定请联系贵公司系统管理员" + "！";
                    else
                        RC.Summary = string.Format("1-密码错误，您还有{0}次尝试机会！", ErrorMaxCount - ErrorCount - 1);
                }
            }
            return RC;
        }

        /// <summary>
        /// 登录
        /// </summary>
        public string MemberLogin(string RegisterID, string PassWord)
        {
            // Signs in with no lockout, membership or expiry check. Because SetLogin gets an empty
            // account, LoginError is not reset, and SetLogin's log entry is written in addition to
            // the one here.
            try
            {
                System.Data.DataTable DT = MemberGet(RegisterID, PublicFuction.Encrypt(PassWord));
                // Returns value 0 only when exactly one row matches; two or more matching rows are
                // reported like no match.
                if (DT.Rows.Count == 1)
                {
                    SetLogin(DT.Rows[0], "");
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
        private DataTable MemberGet(string unm, string pwd)
        {
            // The left join keeps accounts that have no status row, returning them with a null
            // MemberType and IsMember2 0. IsMember2 is 1 only when MemberType is above 1 and
            // status is 6.
            string strSql = @"Select b.MemberType,a.*,case when isnull(b.MemberType,0)>1 and b.status=6  then 1 else 0 end IsMember2,b.status   From Register_Member a 
                            left join Register_CompanyMember_Status b on a.ID=b.MemberID 
                         Where a.RegisterID=@RegisterID and a.PassWord=@PassWord ";
            ParameterList pList = new ParameterList();
            pList.addParameter("@RegisterID", System.Data.SqlDbType.VarChar, 100, unm);
            pList.addParameter("@PassWord", System.Data.SqlDbType.VarChar, 200, pwd);
            System.Data.DataTable DT = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSql, pList, DT);
            return DT;
        }

        /// <summary>
        /// 修改用户登录失败登录错误记录
        /// </summary>
        public int SetMemberLoginError(string RegisterID, bool isRemove)
        {
            // Updates the RegisterID row under a row lock and selects the captured @LoginError.
            // When isRemove is true, the increment is swapped for a reset to 0.
            string strSql = @"
Declare @LoginError int
Update Register_Member WITH(ROWLOCK) Set LoginError=IsNULL(LoginError,0)+1,@LoginError=LoginError Where RegisterID=@RegisterID 
Select @LoginError As LoginError
";
            if (isRemove)
            {
                strSql = @"
Declare @LoginError int
Update Register_Member WITH(ROWLOCK) Set LoginError=0,@LoginError=LoginError Where RegisterID=@RegisterID 
Select @LoginError As LoginError
";
            }
            ParameterList pList = new ParameterList();
            pList.addParameter("@RegisterID", System.Data.SqlDbType.VarChar, 100, RegisterID);
            System.Data.DataTable DT = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSql, pList, DT);
            if (DT != null && DT.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(DT.Rows[0][0]);
            }
            return 0;
        }

        /// <summary>
        /// The limit is read from a system parameter, and a value that converts to 0 disables the
        /// lockout in MemberLogin.
        /// </summary>
        public int GetLoginErrorMax()
        {
            SystemParamValue tmpSPV = new SystemParamValue();
            object tmp = tmpSPV.getParamValue("901001", "51");
            return PublicFuction.CNullToInt(tmp);
        }
        public int GetLoginErrorCount(string RegisterID)
        {
            // Reads without locks, and an unknown RegisterID yields 0 failures.
            string strSql = "select top 1 LoginError from Register_Member with(nolock) where RegisterID=@RegisterID";
            ParameterList pList = new ParameterList();
            pList.addParameter("@RegisterID", System.Data.SqlDbType.VarChar, 100, RegisterID);
            System.Data.DataTable DT = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSql, pList, DT);
            if (DT != null && DT.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(DT.Rows[0][0]);
            }
            return 0;
        }

        public void SetLogin(System.Data.DataRow User, string account)
        {
            // A non-empty account resets the failure counter. The AJAX path passes the user name;
            // the public MemberLogin passes an empty string.
            if (!string.IsNullOrWhiteSpace(account))
                SetMemberLoginError(account, true);
            System.Web.HttpContext.Current.Session["MemberName"] = User["MemberName"].ToString();
            System.Web.HttpContext.Current.Session["WEBUserID"] = User["ID"].ToString();
            System.Web.HttpContext.Current.Session["MainMemberID"] = PublicFuction.CNullToInt(User["MainMemberID"]).ToString();
            System.Web.HttpContext.Current.Session["MemberType"] = User["MemberType"].ToString();
            // IsMember2 is stored twice, as IsMember and as HasDiscountPrice.
            System.Web.HttpContext.Current.Session["IsMember"] = User["IsMember2"].ToString();
            System.Web.HttpContext.Current.Session["IsLocal"] = "0";
            System.Web.HttpContext.Current.Session["MemberID"] = User["MemberID"].ToString();
            System.Web.HttpContext.Current.Session["HasDiscountPrice"] = User["IsMember2"].ToString();//是否有折扣价
            System.Web.HttpContext.Current.Session["RegisterID"] = User["RegisterID"].ToString();
            System.Web.HttpContext.Current.Session["WorkDept"] = User["WorkDept"].ToString();
            CompanyMember tmpCompanyMember = new CompanyMember();
            DataTable dtCompanyMember = tmpCompanyMember.GetCompanyMember(HttpContext.Current.Session["WEBUserID"].ToString());
            // Company keys are removed when no company-member row exists, so values from an
            // earlier sign-in in the same session do not remain.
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
            //记录一个登陆成功日志
            new SystemOperationLog().add("0", "学员【" + User["MemberName"].ToString() + "】,编号【" + User["ID"].ToString() + "】,登录服务平台系统", HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString(), "2");
        }
    }
}
