/*
 * Implements the main sign-in page: account-name logins (Code 1), mobile-and-password logins (Code
 * 2), SMS code requests (Code 31) and SMS code logins (Code 3), each answered with a JSON
 * ReturnCode, plus redirection for visitors already signed in. Every path runs the same gate in
 * order before any credential query: account enabled, per-IP failure count, then per-account
 * failure count, both counts measured against the limit from GetLoginErrorMax. Failures raise the
 * account's LoginError column and the System_IPErrorCount row. A success clears LoginError and
 * writes the account into the session through SetLogin or SetLoginPerson.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using COSystemLib.Base;
using COSystemLib;
using System.Text;
using Microsoft.JScript;
using COSystemLib.Ado;
using RegisterManager.CompanyMember;
using System.Web.UI;
using RegisterManager.Activity;

namespace SelraTra
{
    public class Login :Page
    {
        /// <summary>
        /// Set by GetIsVerification on every Page_Load. While it is true, the account-name login
        /// checks credentials but never writes the session or runs the password-age check.
        /// </summary>
        public bool IsVerification = false;

        private SystemParamValue valueBll = new SystemParamValue();
        /// <summary>
        /// Holds the ParamValue of the parameter row read in Page_Load as an integer string, or
        /// stays empty when the row is missing. The values 15 and 1 select the contact text
        /// appended to lock messages, and 15 also selects the relaxed branch of MemberLogin.
        /// </summary>
        public string CurrRegType = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Read before anything else, because MemberLogin, SendSMS and MemberLoginPerson all
            // consult CurrRegType.
            DataTable dt = valueBll.queryParam(" and  ParamTypeID='10403015' and  ParamValueID=0 ");
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                CurrRegType = PublicFuction.CNullToInt(row["ParamValue"]).ToString();
            }
            // A URL that fails IsNotXsslParam ends the request with a script that alerts and then
            // moves to Default.aspx; Response.End prevents every later branch from running.
            bool result = PublicFunction.IsNotXsslParam(Request.QueryString["URL"]);
            if (!result)
            {

                Response.Write("<script type=\"text/javascript\" >alert('传入的参数存在非法字符！');window.onload=function(e){window.location='Default.aspx';};</script>");

                Response.End();
            }


            // Must run before MemberLogin, which reads IsVerification.
            GetIsVerification();

            // Each Code branch ends with Response.End, which stops the request, so at most one
            // branch answers. Code 1 always passes "1" as code, so MemberLogin's other branch is
            // not reached from this page.
            if (Request["Code"] == "1")
            {
                ReturnCode returnCode = MemberLogin(this.Context, Request["Code"].ToString());
                Response.Clear();
                Response.Write(PublicFunction.Code2Json(returnCode));
                Response.End();
            }
            if (Request["Code"] == "2")
            {
                string Mobile = Request["Mobile"];
                Mobile = PublicFuction.CStrToSqlStr(Mobile);
                // The password is passed as typed; MemberLoginPerson encrypts it.
                string PassWord = Request["PassWord"];

                ReturnCode returnCode = MemberLoginPerson("2", Mobile, null, PassWord);
                Response.Clear();
                Response.Write(PublicFunction.Code2Json(returnCode));
                Response.End();
            }
            if (Request["Code"] == "31")
            {
                // SendSMS writes and ends the response itself once it reaches the send step, so
                // the lines below only run for its early validation failures.
                ReturnCode returnCode = SendSMS(this.Context);
                Response.Clear();
                Response.Write(PublicFunction.Code2Json(returnCode));
                Response.End();
            }
            if (Request["Code"] == "3")
            {
                string Mobile = Request["Mobile"];
                Mobile = PublicFuction.CStrToSqlStr(Mobile);
                string SMS = Request["SMS"];

                ReturnCode returnCode = MemberLoginPerson("3", Mobile, SMS, null);
                Response.Clear();
                Response.Write(PublicFunction.Code2Json(returnCode));
                Response.End();
            }
            else
            {
                // This else belongs only to the Code 3 test; requests with Codes 1, 2 and 31 never
                // arrive here because Response.End has already stopped them. MemberType -1 is the
                // value SetLoginPerson stores for mobile logins, so mobile users are redirected
                // just like account users below.
                if (Session["MemberType"] != null && Session["MemberType"].ToString() == "-1")
                {
                    string Url = Request.QueryString["URL"];
                    if (string.IsNullOrEmpty(Url) || !Common.Util.IsLocalUrl(Url))
                    {
                        Response.Redirect("Default.aspx");
                    }
                    else
                    {
                        Response.Redirect(Url);
                    }
                    Response.End();
                }
                // Session keys are case-insensitive, so this matches the WEBUserID value that both
                // SetLogin methods store. Redirect targets must pass Common.Util.IsLocalUrl;
                // otherwise Default.aspx is used.
                if (Session["WebUserID"] != null && Session["WebUserID"].ToString().Length > 0)
                {
                    string Url = Request.QueryString["URL"];
                    if (string.IsNullOrEmpty(Url) || !Common.Util.IsLocalUrl(Url))
                    {
                        Response.Redirect("Default.aspx");
                    }
                    else
                    {
                        Response.Redirect(Url);
                    }
                }
            }
        }

        /// <summary>
        /// 企业会员
        /// </summary>
        /// <returns></returns>
        private ReturnCode MemberLogin(HttpContext context, string code)
        {
            // Result codes: -1 for missing input; -20 for a disabled account or a locked IP; -10
            // for a locked account, a wrong password, or a non-member asking for the member login;
            // -11 for a member using the non-member login; 11 or 10 plus IsMember2 on success. 666
            // or 667 replace a positive code when the password is overdue.
            ReturnCode returnCode = new ReturnCode();
            string RegisterID = context.Request["UserName"];
            string PassWord = context.Request["PassWord"];
            string IsMember = context.Request["IsMember"];//1为会员登录，0为非会员登录

            if (string.IsNullOrEmpty(RegisterID))
            {
                returnCode.Code = -1;
                returnCode.Summary = "用户名不能为空";
                return returnCode;
            }
            if (string.IsNullOrEmpty(PassWord))
            {
                returnCode.Code = -1;
                returnCode.Summary = "密码不能为空";
                return returnCode;
            }
            // The account name is escaped and the password encrypted before any lookup. The same
            // escaped RegisterID keys the enabled query, the error-count query, the failure
            // counter and the reset done in SetLogin.
            RegisterID = PublicFuction.CStrToSqlStr(RegisterID);
            PassWord = PublicFuction.CStrToSqlStr(PublicFuction.Encrypt(PassWord));

            // GetMemberIsUsing returns -1 for an unknown account, but only 0 is rejected below. An
            // unknown name therefore falls through to the credential query, finds no row and is
            // counted as a failure.
            int IsUsingNum = PublicFuction.CNullToInt(GetMemberIsUsing(RegisterID));
            int ErrorCount = PublicFuction.CNullToInt(GetLoginErrorCount(RegisterID));
            int MaxCount = PublicFuction.CNullToInt(GetLoginErrorMax());
            // The checks below run in a fixed order: disabled account, then IP lock, then account
            // lock. A MaxCount of 0 turns both locks off, because every lock test also requires
            // MaxCount > 0.
            int ipErrorCount = GetIpErrorCount();
            string activeName = CurrRegType == "15" ? " 0000-12345678" : CurrRegType == "1" ? " 综合部(000)12345678；培训部(000)12345679" : "";
            if (IsUsingNum == 0)
            {
                returnCode.Code = -20;
                returnCode.Summary = "当前账户尚未启用，请联系协会管理员处理。联系电话：" + activeName;
            }
            else if (ipErrorCount >= MaxCount && MaxCount > 0)
            {
                returnCode.Code = -20;
                returnCode.Summary = "1-\"登录失败！此IP已经错误次数已达上限被系统锁定5分钟，若需要解除锁定请联系贵公司系统管理员！";
            }
            else if (ErrorCount >= MaxCount && MaxCount > 0)
            {
                returnCode.Code = -10;
                returnCode.Summary = "账号已锁定！请联系协会处理" + activeName;
            }
            else
            {
                DataTable dr = MemberGet(RegisterID, PassWord);
                if (dr.Rows.Count > 0)
                {

                    //登录成功后跳转页面
                    if (code == "1")
                    {
                        // With CurrRegType 15 the member/non-member choice posted in IsMember is
                        // ignored, and any matching account is accepted with Code 10 or 11.
                        if (CurrRegType == "15")
                        {
                            returnCode.Code = 10 + PublicFuction.CNullToInt(dr.Rows[0]["IsMember2"]);
                            returnCode.Summary = dr.Rows[0]["MemberName"].ToString();
                            if (!IsVerification) SetLogin(dr.Rows[0], RegisterID);
                        }
                        else
                        {
                            if (IsMember == "1")
                            {
                                // The member login requires an IsMember2 other than "0". The
                                // non-member login refuses an account with -11 only when its
                                // IsMember2 is exactly "1".
                                if (dr.Rows[0]["IsMember2"].ToString() == "0")
                                {
                                    returnCode.Code = -10;
                                    returnCode.Summary = "你的帐号（" + RegisterID + "）还不是协会会员";
                                }
                                else
                                {
                                    returnCode.Code = 11;
                                    returnCode.Summary = dr.Rows[0]["MemberName"].ToString();
                                    returnCode.Message = dr.Rows[0]["IsMember2"].ToString();
                                    if (!IsVerification) SetLogin(dr.Rows[0], RegisterID);
                                }
                            }
                            else
                            {
                                if (dr.Rows[0]["IsMember2"].ToString() == "1")
                                {
                                    returnCode.Code = -11;
                                    returnCode.Summary = "你的帐号（" + RegisterID + "）不是非会员";
                                }
                                else
                                {
                                    returnCode.Code = 10 + PublicFuction.CNullToInt(dr.Rows[0]["IsMember2"]);
                                    returnCode.Summary = dr.Rows[0]["MemberName"].ToString();
                                    if (!IsVerification) SetLogin(dr.Rows[0], RegisterID);
                                }
                            }
                        }
                    }
                    else
                    {
                        returnCode.Code = 10 + PublicFuction.CNullToInt(dr.Rows[0]["IsMember2"]);
                        returnCode.Summary = dr.Rows[0]["MemberName"].ToString();
                        if (!IsVerification)
                            SetLogin(dr.Rows[0], RegisterID);
                    }
                    // The password-age check runs only when a session was set, and only changes a
                    // positive code; a refusal such as -10 or -11 keeps its own code.
                    if (!IsVerification)
                    {

                        //判断密码是否已经更新
                        DateTime? updatedate = default(DateTime?);
                        string value = dr.Rows[0]["ChargePwdDate"].ToString();
                        // An empty ChargePwdDate becomes DateTime.MinValue, so such accounts
                        // always count as overdue when a cycle is configured. Example: with
                        // ChargePWDCycle 3 and a last change four months ago, the change date plus
                        // three months is before now, so the code becomes 666 or 667.
                        updatedate = !string.IsNullOrEmpty(value) ? PublicFuction.CNullToDate(dr.Rows[0]["ChargePwdDate"].ToString()) : DateTime.MinValue;
                        if (returnCode.Code > 0)
                        {
                            if (LoginSetting.ChargePWDCycle > 0)
                            {
                                if (updatedate.Value.AddMonths(LoginSetting.ChargePWDCycle).CompareTo(DateTime.Now) < 0)
                                {
                                    // 667 is chosen when a parameter row of type 10403015 with
                                    // value 15 and a name matching the filter exists, otherwise
                                    // 666. Either way the session SetLogin already created stays
                                    // in place.
                                    DataTable dt = valueBll.queryParam(" and  ParamTypeID='10403015' and  ParamValueName like '%所属客户%' and Paramvalue='15' ");
                                    if (dt != null && dt.Rows.Count > 0)
                                    {
                                        returnCode.Code = 667;
                                    }
                                    else
                                    {
                                        returnCode.Code = 666;
                                    }
                                    returnCode.Summary = "温馨提示：您的密码长时间未更新，为确保账户安全，请尽快修改密码！";
                                }

                            }

                        }
                    }
                }
                else
                {
                    returnCode.Code = -10;
                    returnCode.Summary = "用户名或密码错误";
                    // Failures are counted only when a limit is set. ErrorCount is the value read
                    // before SetMemberLoginError raised it. Example with MaxCount 5: an ErrorCount
                    // of 3 leaves 5-3-1 = 1, and the message warns of locking after more than 1
                    // further error. An ErrorCount of 4 gives 0, and the locked message is shown
                    // at once.
                    if (MaxCount > 0)
                    {
                        SetMemberLoginError(RegisterID, false);
                        SetIPErrorCount();
                        if ((MaxCount - ErrorCount) - 1 == 0)
                            returnCode.Summary = "账号已锁定！请联系协会处理" + activeName;
                        else
                            returnCode.Summary = string.Format("用户名或密码错误！密码输入错误超过{0}次将锁定！", MaxCount - ErrorCount - 1);
                    }
                }
            }

            return returnCode;
        }

        /// <summary>
        /// Returns a JSON-style string instead of a ReturnCode. It does not escape the name, and
        /// skips the enabled check and the lock counters. It succeeds only on exactly one matching
        /// row, and passes an empty account to SetLogin, so LoginError is not reset. Only
        /// EvaluateException becomes a value 1 reply.
        /// </summary>
        public string MemberLogin(string RegisterID, string PassWord)
        {
            try
            {
                DataTable dr = MemberGet(RegisterID, PublicFuction.Encrypt(PassWord));
                if (dr.Rows.Count == 1)
                {
                    SetLogin(dr.Rows[0], "");
                    //生成登陆日记
                    SystemOperationLog o = new SystemOperationLog();
                    o.add("0", "【" + dr.Rows[0]["MemberName"].ToString() + "】服务平台用户登录成功", HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString());

                    return "{value:0,text:" + "\"" + GlobalObject.escape("登录成功") + "\"}";
                }
                else
                {
                    return "{value:1,text:" + "\"" + GlobalObject.escape("登录名或密码错误") + "\"}";
                }
            }
            catch (EvaluateException ex)
            {
                return "{value:1,text:" + "\"" + GlobalObject.escape(ex.Message) + "\"}";
            }
        }
        private DataTable MemberGet(string unm, string pwd)
        {
            // IsMember2 is 1 when the status row has a MemberType above 1 and status 6, and 0
            // otherwise. MemberTypeName comes from the parameter row of type 105513 whose
            // ParamValueID equals MemberType. Both inputs are passed as typed parameters.
            string strSQL = "Select b.MemberType,mtype.ParamValueName+'单位' as MemberTypeName,a.*,case when isnull(b.MemberType,0)>1 and b.status=6  then 1 else 0 end IsMember2,b.status   \r\n                        From Register_Member a with(nolock)\r\n                            left join Register_CompanyMember_Status b with(nolock) on a.ID=b.MemberID \r\n                            left join System_ParamValue mtype with(nolock) on mtype.paramTypeID=105513 and mtype.ParamValueID=b.MemberType\r\n                         Where a.RegisterID=@RegisterID and a.PassWord=@PassWord ";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@RegisterID", System.Data.SqlDbType.VarChar, 100, unm);
            parameters.addParameter("@PassWord", System.Data.SqlDbType.VarChar, 500, pwd);
            DataTable dtResult = new DataTable();
            COSystemLib.DataSource.Query(strSQL, parameters, dtResult);

            return dtResult;
        }

        //获取是否需要验证码登录
        private void GetIsVerification()
        {
            // The ParamFlag of the parameter row with type 10001 and value id 21 decides the flag:
            // only 1 sets IsVerification, and a missing row leaves it false.
            string sqlstr = "select isnull(ParamFlag,0) from system_paramvalue with(nolock) where ParamTypeID='10001' and paramvalueid=21";

            DataTable dt = new DataTable();

            COSystemLib.DataSource.Query(sqlstr, null, dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                IsVerification = PublicFuction.CNullToInt(dt.Rows[0][0]) == 1;
            }

        }

        public int SetMemberLoginError(string RegisterID, bool isRemove)
        {
            // A single statement both updates LoginError and returns it through a variable;
            // isRemove swaps in the version that resets it to zero. Rows are matched on RegisterID
            // only.
            string strSQL = @"
Declare @LoginError int
Update Register_Member WITH(ROWLOCK) Set LoginError=IsNULL(LoginError,0)+1,@LoginError=LoginError Where RegisterID=@RegisterID 
Select @LoginError As LoginError
";
            if (isRemove)
            {
                strSQL = @"
Declare @LoginError int
Update Register_Member WITH(ROWLOCK) Set LoginError=0,@LoginError=LoginError Where RegisterID=@RegisterID 
Select @LoginError As LoginError
";
            }
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@RegisterID", System.Data.SqlDbType.VarChar, 100, RegisterID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, parameters, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Returns the first column of the first result row, or 0 when the query returns
                // nothing.
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return 0;
        }

        //设置IP登录错误
        public void SetIPErrorCount()
        {
            // Tracks failures per client IP in a five-minute window. Within the window the count
            // rises by one per failure but stops at 5. Once five minutes have passed since
            // UpdateTime, the window restarts with count 1 and a fresh time, and an unseen IP gets
            // a new row with count 1. Example: failures at minutes 0, 2 and 4 give counts 1, 2 and
            // 3; a failure at minute 6 resets the count to 1.
            if (HttpContext.Current != null)
            {
                string IP = HttpContext.Current.Request.UserHostAddress;
                string sql = "select * from System_IPErrorCount where IP=@IP";
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@IP", System.Data.SqlDbType.VarChar, 100, IP);
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, parameters, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    DateTime now = DateTime.Now;
                    DateTime time = PublicFuction.CNullToDate(dt.Rows[0]["UpdateTime"]);
                    if ((now - time).TotalMinutes < 5)
                    {
                        if (PublicFuction.CNullToInt(dt.Rows[0]["ErrorCount"]) < 5)
                        {
                            string tempsql = "update System_IPErrorCount set ErrorCount=IsNULL(ErrorCount,0)+1 where id=" + PublicFuction.CNullToStr(dt.Rows[0]["ID"]);
                            COSystemLib.DataSource.Execute(tempsql, null);
                        }
                    }
                    else if ((now - time).TotalMinutes >= 5)
                    {
                        // The timestamp is written into the SQL as DateTime.ToString() text, so it
                        // follows the server's current culture format.
                        string tempsql = "update System_IPErrorCount set UpdateTime='" + now.ToString() + "',ErrorCount=1 where id=" + PublicFuction.CNullToStr(dt.Rows[0]["ID"]);
                        COSystemLib.DataSource.Execute(tempsql, null);
                    }
                }
                else
                {
                    // The insert lists no columns, so the three values map to the table's columns
                    // in their declared order.
                    string tempsql = "insert into System_IPErrorCount values(@IP,GETDATE(),'1')";
                    ParameterList insertParameters = new ParameterList();
                    insertParameters.addParameter("@IP", System.Data.SqlDbType.VarChar, 100, IP);
                    COSystemLib.DataSource.Execute(tempsql, insertParameters);
                }

            }
        }
        //获取IP错误次数
        public int GetIpErrorCount()
        {
            // Counts whose UpdateTime is more than five minutes old are reported as 0, so a locked
            // IP is released without any cleanup. Without an HttpContext the count is also 0.
            if (HttpContext.Current != null)
            {
                string IP = HttpContext.Current.Request.UserHostAddress;
                string sql = "select * from System_IPErrorCount where IP=@IP";
                ParameterList parameters = new ParameterList();
                parameters.addParameter("@IP", System.Data.SqlDbType.VarChar, 100, IP);
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, parameters, dt);
                if (dt != null && dt.Rows.Count > 0)
                {

                    if ((DateTime.Now - PublicFuction.CNullToDate(dt.Rows[0]["UpdateTime"])).TotalMinutes > 5)
                    {
                        return 0;
                    }
                    return PublicFuction.CNullToInt(dt.Rows[0]["ErrorCount"]);
                }
            }
            return 0;

        }

        //获取错误次数
        public int GetLoginErrorMax()
        {
            // Reads the failure limit from parameter 901001/51. Callers treat 0 as "no limit".
            return PublicFuction.CNullToInt(new SystemParamValue().getParamValue("901001", "51"));
        }

        public int GetLoginErrorCount(string RegisterID)
        {
            // Returns the account's failure count, or 0 when no account has this RegisterID.
            string strSQL = "select top 1 LoginError from Register_Member with(nolock) where RegisterID=@RegisterID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@RegisterID", System.Data.SqlDbType.VarChar, 100, RegisterID);
            DataTable dtResult = new DataTable();
            COSystemLib.DataSource.Query(strSQL, parameters, dtResult);
            if (dtResult != null && dtResult.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dtResult.Rows[0][0]);
            }
            return 0;
        }


        public int GetLoginMobileErrorCount(string mobile)
        {
            // Same count looked up by mobile number. TOP 1 without ORDER BY means the row read is
            // not fixed when several accounts share the number.
            string strSQL = "select top 1 LoginError from Register_Member with(nolock) where mobile=@mobile";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@mobile", System.Data.SqlDbType.VarChar, 100, mobile);
            DataTable dtResult = new DataTable();
            COSystemLib.DataSource.Query(strSQL, parameters, dtResult);
            if (dtResult != null && dtResult.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dtResult.Rows[0][0]);
            }
            return 0;
        }
        public int GetMemberIsUsing(string RegisterID)
        {
            // Returns IsUsing, or -1 when no account has this RegisterID. Callers read -1 as
            // unknown and 0 as not yet enabled.
            string strSQL = "select top 1 IsUsing from Register_Member with(nolock) where RegisterID=@RegisterID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@RegisterID", System.Data.SqlDbType.VarChar, 100, RegisterID);
            DataTable dtResult = new DataTable();
            COSystemLib.DataSource.Query(strSQL, parameters, dtResult);
            if (dtResult != null && dtResult.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dtResult.Rows[0][0]);
            }
            return -1;
        }
        public int GetMemberMobileIsUsing(string mobile)
        {
            // Mobile variant of the enabled check, with the same -1 and 0 convention.
            string strSQL = "select top 1 IsUsing from Register_Member with(nolock) where mobile=@mobile";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@mobile", System.Data.SqlDbType.VarChar, 100, mobile);
            DataTable dtResult = new DataTable();
            COSystemLib.DataSource.Query(strSQL, parameters, dtResult);
            if (dtResult != null && dtResult.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dtResult.Rows[0][0]);
            }
            return -1;
        }
        public void SetLogin(DataRow User, string account)
        {
            // Resetting LoginError on success means the lock count only measures consecutive
            // failures. An empty account, as passed by the string overload, leaves the count
            // untouched.
            if (!string.IsNullOrWhiteSpace(account))
                SetMemberLoginError(account, true);

            // All session values are strings. DBNull.ToString() yields an empty string, so empty
            // columns store "". IsMember and HasDiscountPrice both take IsMember2.
            HttpContext.Current.Session["MemberName"] = "" + User["MemberName"].ToString(); ;
            HttpContext.Current.Session["WEBUserID"] = User["ID"].ToString();
            HttpContext.Current.Session["MainMemberID"] = PublicFuction.CNullToInt(User["MainMemberID"]).ToString();
            HttpContext.Current.Session["MemberType"] = "" + User["MemberType"].ToString();
            HttpContext.Current.Session["MemberTypeName"] = "" + User["MemberTypeName"].ToString();
            HttpContext.Current.Session["IsMember"] = "" + User["IsMember2"].ToString();
            HttpContext.Current.Session["IsLocal"] = "0";
            HttpContext.Current.Session["MemberID"] = "" + User["MemberID"].ToString();
            HttpContext.Current.Session["HasDiscountPrice"] = "" + User["IsMember2"].ToString();
            HttpContext.Current.Session["RegisterID"] = "" + User["RegisterID"].ToString();
            HttpContext.Current.Session["WorkDept"] = "" + User["WorkDept"].ToString();

            CompanyMember cm = new CompanyMember();
            // When no company-member row exists, the two company keys are removed, so they never
            // carry over from a previous login in the same session.
            DataTable dtCompanyMember = cm.GetCompanyMember(HttpContext.Current.Session["WEBUserID"].ToString());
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

            //生成登陆日记
            SystemOperationLog o = new SystemOperationLog();
            // Every sign-in through this method writes an operation-log entry with the client
            // address from REMOTE_ADDR.
            o.add("0", "【" + User["MemberName"].ToString() + "】" + User["ID"].ToString() + "】服务平台用户登录成功", HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString(), "2");
        }


        /// <summary>
        /// Checks run in order: mobile format, account existence and enabled state, IP lock,
        /// account lock. Only then is a six-digit code generated, stored on the account and queued
        /// as a message. An unknown number also counts as a failure against the IP.
        /// </summary>
        private ReturnCode SendSMS(HttpContext context)
        {
            ReturnCode returnCode = new ReturnCode();

            string Mobile = context.Request["Mobile"];

            // Only length and first character are checked: an 11-character value starting with 1
            // passes, anything else fails.
            if (string.IsNullOrEmpty(Mobile) || Mobile.Length != 11 || Mobile.Substring(0, 1) != "1")
            {
                returnCode.Code = -1;
                returnCode.Summary = "当前手机号错误或不存在，请重新填写！";
                return returnCode;
            }
            Mobile = PublicFuction.CStrToSqlStr(Mobile);

            int IsUsingNum = PublicFuction.CNullToInt(GetMemberIsUsing(Mobile));
            if (IsUsingNum == -1)
            {
                SetIPErrorCount();
                returnCode.Code = -20;
                returnCode.Summary = "当前手机号错误或不存在，请重新填写。";
                return returnCode;
            }
            string activeName = CurrRegType == "15" ? " 0000-12345678" : "";
            if (IsUsingNum == 0)
            {
                returnCode.Code = -20;
                returnCode.Summary = "当前手机号账户尚未启用，请联系协会管理员处理。";
                return returnCode;
            }
            int MaxCount = PublicFuction.CNullToInt(GetLoginErrorMax());

            int ipErrorCount = GetIpErrorCount();
            if (ipErrorCount >= MaxCount && MaxCount > 0)
            {
                returnCode.Code = -20;
                returnCode.Summary = "1-\"登录失败！此IP已经错误次数已达上限被系统锁定5分钟，若需要解除锁定请联系贵公司系统管理员！";
                return returnCode;
            }


            int ErrorCount = PublicFuction.CNullToInt(GetLoginErrorCount(Mobile));
            if (ErrorCount >= MaxCount && MaxCount > 0)
            {
                returnCode.Code = -10;
                returnCode.Summary = "账号已锁定！请联系协会处理" + activeName;
                return returnCode;
            }

            String VerificationCode = GenerateVerificationCode();
            // The code is stored before the message is queued, so a later Code 3 login can compare
            // against it. The VerificationCodeUpdateTime written there starts its 30-minute
            // validity.
            SendVerificationCode(Mobile, VerificationCode);

            //发送验证码  Mobile
            WebResourceActivity webResourceActivity = new WebResourceActivity();
            DataTable table = webResourceActivity.GetMessageModal("10001", "23");
            if (!Mobile.Equals(""))
            {
                // Every occurrence of the placeholder word in the template's ParamValue is
                // replaced by the code, and ParamValueName is sent along with the message.
                string messageContent = table.Rows[0]["ParamValue"].ToString().Replace("验证码", VerificationCode);
                returnCode = webResourceActivity.AddToSendMessageNew(Mobile, messageContent, "0", table.Rows[0]["ParamValueName"].ToString());
            }
            // Writing and ending the response here means Page_Load's own write after SendSMS never
            // runs on this path.
            Response.Clear();
            Response.Write(PublicFunction.Code2Json(returnCode));
            Response.End();
            return returnCode;
        }

        /// <summary>
        /// Each of the six digits comes from four random bytes read as an unsigned integer modulo
        /// 10, e.g. 4294967295 % 10 = 5. The result is always six characters from 0-9, leading
        /// zeros included.
        /// </summary>
        private String GenerateVerificationCode()
        {
            int number;
            string code = String.Empty;
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < 6; i++)
                {
                    random.GetBytes(buffer);
                    number = (int)(BitConverter.ToUInt32(buffer, 0) % 10);
                    code += number.ToString();
                }
            }
            return code;
        }

        /// <summary>
        /// Stores the code and the current database time on the row whose RegisterID equals the
        /// first argument, and returns what DataSource.Query returns.
        /// </summary>
        public ReturnCode SendVerificationCode(string RegisterID, string VerificationCode)
        {
            ParameterList parameters = new ParameterList();
            string strSQL =
                @"Update Register_Member WITH(ROWLOCK) Set VerificationCode = @VerificationCode,VerificationCodeUpdateTime=getdate() Where RegisterID=@RegisterID";
            parameters.addParameter("@VerificationCode", System.Data.SqlDbType.NVarChar, 50, VerificationCode);
            parameters.addParameter("@RegisterID", System.Data.SqlDbType.VarChar, 50, RegisterID);
            DataTable dt = new DataTable();
            return COSystemLib.DataSource.Query(strSQL, parameters, dt);
        }

        /// <summary>
        /// 个人会员
        /// </summary>
        /// <returns></returns>
        public ReturnCode MemberLoginPerson(string strCode, string mobile, string sms, string pwd)
        {
            // Starts as ReturnCode.Success and is returned unchanged when login succeeds. strCode
            // "2" means mobile plus password; "3" means mobile plus SMS code.
            ReturnCode returnCode = new ReturnCode() { Code = ReturnCode.Success };
            string Mobile = mobile;
            Mobile = PublicFuction.CStrToSqlStr(mobile);
            string Sms = PublicFuction.CStrToSqlStr(sms);
            if (string.IsNullOrEmpty(Mobile) || Mobile.Length != 11 || Mobile.Substring(0, 1) != "1")
            {
                returnCode.Code = -1;
                returnCode.Summary = "当前手机号错误或不存在，请重新填写！";
                return returnCode;
            }
            if (strCode == "2" && string.IsNullOrEmpty(pwd))
            {
                returnCode.Code = -1;
                returnCode.Summary = "密码不能为空";
                return returnCode;
            }
            // Encrypted before the lookup, because MemberPswGet compares the stored PassWord
            // column with the encrypted form.
            pwd = PublicFuction.CStrToSqlStr(PublicFuction.Encrypt(pwd));

            if (strCode == "3" && (string.IsNullOrEmpty(Sms) || Sms.Length != 6))
            {
                returnCode.Code = -1;
                returnCode.Summary = "验证码不正确！";
                return returnCode;
            }

            // From here the gate mirrors SendSMS: unknown number (also counted against the IP),
            // disabled account, IP lock, then the account lock read by mobile.
            int IsUsingNum = PublicFuction.CNullToInt(GetMemberMobileIsUsing(Mobile));
            if (IsUsingNum == -1)
            {
                SetIPErrorCount();
                returnCode.Code = -20;
                returnCode.Summary = "当前手机号错误或不存在，请重新填写。";
                return returnCode;
            }
            string activeName = CurrRegType == "15" ? " 0000-12345678" : "";
            if (IsUsingNum == 0)
            {
                returnCode.Code = -20;
                returnCode.Summary = "当前手机号账户尚未启用，请联系协会管理员处理。";
                return returnCode;
            }
            int MaxCount = PublicFuction.CNullToInt(GetLoginErrorMax());

            int ipErrorCount = GetIpErrorCount();
            if (ipErrorCount >= MaxCount && MaxCount > 0)
            {
                returnCode.Code = -20;
                returnCode.Summary = "1-\"登录失败！此IP已经错误次数已达上限被系统锁定5分钟，若需要解除锁定请联系贵公司系统管理员！";
                return returnCode;
            }


            int ErrorCount = PublicFuction.CNullToInt(GetLoginMobileErrorCount(Mobile));
            if (ErrorCount >= MaxCount && MaxCount > 0)
            {
                returnCode.Code = -10;
                returnCode.Summary = "登录失败！此号码已经错误次数已达上限被系统锁定5分钟，若需要解除锁定请联系贵公司系统管理员！";
                return returnCode;
            }


            DataTable dt = new DataTable();
            if (strCode == "2")
            {
                // A failed password login counts against both the account and the IP. The
                // remaining-attempts arithmetic matches MemberLogin: MaxCount 5 and ErrorCount 2
                // leave 2.
                dt = MemberPswGet(Mobile, pwd);
                if (dt == null || dt.Rows.Count == 0)
                {
                    returnCode.Code = -10;
                    returnCode.Summary = "用户名或密码错误";
                    if (MaxCount > 0)
                    {
                        SetMemberLoginError(mobile, false);
                        SetIPErrorCount();
                        if ((MaxCount - ErrorCount) - 1 == 0)
                            returnCode.Summary = "账号已锁定！请联系协会处理" + activeName;
                        else
                            returnCode.Summary = string.Format("用户名或密码错误！密码输入错误超过{0}次将锁定！", MaxCount - ErrorCount - 1);
                    }
                    return returnCode;
                }
            }
            if (strCode == "3")
            {
                // The row is read by mobile without the status join; only its VerificationCode and
                // VerificationCodeUpdateTime are checked, and the first returned row is used.
                dt = MemberCodeGet(Mobile);
                if (dt == null || dt.Rows.Count == 0)
                {
                    returnCode.Code = -10;
                    returnCode.Summary = "用户名或验证码错误";
                    return returnCode;
                }
                else
                {
                    DataRow dr = dt.Rows[0];

                    DateTime? VerificationCodeUpdateTime = default(DateTime?);

                    string sms1 = "";
                    sms1 = PublicFuction.CNullToStr(dr["VerificationCode"].ToString());
                    VerificationCodeUpdateTime = PublicFuction.CStrToNullableDate(dr["VerificationCodeUpdateTime"].ToString());

                    DateTime time = DateTime.Now;
                    // A code is valid for 30 minutes from VerificationCodeUpdateTime, and a
                    // missing time counts as expired. These failures report through Message rather
                    // than Summary, and an expired code is not counted as a failed attempt.
                    if (!VerificationCodeUpdateTime.HasValue || time > VerificationCodeUpdateTime.Value.AddMinutes(30))
                    {
                        returnCode.Code = -1;
                        returnCode.Message = "验证码已过期";
                        return returnCode;
                    }
                    // A wrong code counts against the account and the IP only when a limit is set.
                    if (sms1 != Sms)
                    {
                        returnCode.Code = -1;
                        returnCode.Message = "验证码错误";
                        if (MaxCount > 0)
                        {
                            SetMemberLoginError(mobile, false);
                            SetIPErrorCount();
                        }
                        return returnCode;
                    }
                }
            }
            //登录成功后跳转页面

            SetLoginPerson(dt.Rows[0], Mobile);
            return returnCode;
        }
        private DataTable MemberCodeGet(string Mobile)
        {
            // SetLoginPerson later reads MemberName, ID, MainMemberID, MemberID, RegisterID and
            // WorkDept from this row.
            string strSQL = @"Select a.* 
                        From Register_Member a with(nolock)
                         Where a.Mobile=@Mobile";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@Mobile", System.Data.SqlDbType.VarChar, 100, Mobile);
            DataTable dtResult = new DataTable();
            COSystemLib.DataSource.Query(strSQL, parameters, dtResult);

            return dtResult;
        }

        private DataTable MemberPswGet(string mobile, string pwd)
        {
            // Same columns as MemberGet, but matched on mobile and encrypted password instead of
            // RegisterID.
            string strSQL = "Select b.MemberType,mtype.ParamValueName+'单位' as MemberTypeName,a.*,case when isnull(b.MemberType,0)>1 and b.status=6  then 1 else 0 end IsMember2,b.status   \r\n                        From Register_Member a with(nolock)\r\n                            left join Register_CompanyMember_Status b with(nolock) on a.ID=b.MemberID \r\n                            left join System_ParamValue mtype with(nolock) on mtype.paramTypeID=105513 and mtype.ParamValueID=b.MemberType\r\n                         Where a.mobile=@mobile and a.PassWord=@PassWord ";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@mobile", System.Data.SqlDbType.VarChar, 100, mobile);
            parameters.addParameter("@PassWord", System.Data.SqlDbType.VarChar, 500, pwd);
            DataTable dtResult = new DataTable();
            COSystemLib.DataSource.Query(strSQL, parameters, dtResult);

            return dtResult;
        }

        public void SetLoginPerson(DataRow User, string account)
        {
            // Here account is the mobile number, passed to the RegisterID-keyed reset.
            if (!string.IsNullOrWhiteSpace(account))
                SetMemberLoginError(account, true);

            HttpContext.Current.Session["MemberName"] = "" + User["MemberName"].ToString(); ;
            HttpContext.Current.Session["WEBUserID"] = User["ID"].ToString();
            HttpContext.Current.Session["MainMemberID"] = PublicFuction.CNullToInt(User["MainMemberID"]).ToString();
            // Fixed values mark a mobile sign-in: MemberType -1, which Page_Load uses to redirect
            // such users, IsMember "0" and an empty discount flag. Unlike SetLogin, this method
            // leaves the company-member keys untouched.
            HttpContext.Current.Session["MemberType"] = "-1";
            HttpContext.Current.Session["MemberTypeName"] = "" + "个人会员";
            HttpContext.Current.Session["IsMember"] = "0";
            HttpContext.Current.Session["IsLocal"] = "0";
            HttpContext.Current.Session["MemberID"] = "" + User["MemberID"].ToString();
            HttpContext.Current.Session["HasDiscountPrice"] = "";
            HttpContext.Current.Session["RegisterID"] = "" + User["RegisterID"].ToString();
            HttpContext.Current.Session["WorkDept"] = "" + User["WorkDept"].ToString();

            //生成登陆日记
            SystemOperationLog o = new SystemOperationLog();
            // Each mobile sign-in writes its own operation-log entry with the client address from
            // REMOTE_ADDR.
            o.add("0", "【" + User["MemberName"].ToString() + "】" + User["ID"].ToString() + "】服务平台个人用户登录成功", HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString(), "2");
        }
    }
}
