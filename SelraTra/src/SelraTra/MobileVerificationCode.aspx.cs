/*
 * Answers AJAX-style requests for SMS verification login, choosing one of three modes by the
 * "Code" request value and writing a JSON ReturnCode in each. Mode 1 returns the member's
 * registered mobile in masked form. Mode 2 creates a 4-digit code, stores it with the database
 * time on the member's Register_Member row, and queues an SMS built from a message template. Mode
 * 3 checks a submitted code against that stored code and time, checks the password, and then signs
 * the member in through session values. The stored code and its update time are the only state
 * linking the modes, so mode 2 must run before mode 3 can succeed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib.Ado;
using COSystemLib.Base;




namespace SelraTra
{
    /// <summary>
    /// Requests whose Code is not 1, 2 or 3 skip every branch, so Page_Load writes nothing for
    /// them.
    /// </summary>
    public class MobileVerificationCode : System.Web.UI.Page
    {
        protected HtmlForm form1;

        //短信模板不在这里控制
        protected void Page_Load(object sender, EventArgs e)
        {

            if (Request["Code"] == "1")
            {
                // UserName must be present in the request, because calling ToString on a missing
                // value throws before any JSON is written.
                DataRow user = GetRegister_Member(Request["UserName"].ToString());

                // An unknown user gives an empty mobile, so the masked message below comes out
                // empty.
                string regMobile = user == null ? "" : user["RegisterMobile"].ToString();
                ReturnCode r = new ReturnCode();
                // Code is Success even when no mobile is found. The masking keeps the first and
                // last three characters, so "13812345678" becomes "138******678". A mobile of six
                // characters or fewer gives an empty Message.
                r.Code = ReturnCode.Success;
                //隐藏手机号码中间部分
                r.Message = regMobile.Length > 6 ? regMobile.Substring(0, 3) + "******" + regMobile.Substring(regMobile.Length - 3, 3) : "";
                // Clearing the response drops any buffered page output, so the body holds only the
                // JSON. Response.End then stops the rest of the page lifecycle.
                Response.Clear();
                Response.Write(COSystemLib.Base.PublicFunction.Code2Json(r));
                Response.End();
            }
            else if (Request["Code"] == "2")
            {
                DataRow user = GetRegister_Member(Request["UserName"].ToString());

                // The stored mobile takes precedence over the request's RegisterMobile, which is
                // used only when the member has none on file.
                string regMobile = user == null ? "" : user["RegisterMobile"].ToString();
                if (string.IsNullOrWhiteSpace(regMobile))
                    regMobile = Request["RegisterMobile"].ToString();

                // The code is saved to the database before the SMS is queued, so mode 3 can check
                // it even if queueing fails.
                string vc = GenerateVerificationCode();
                // This only writes the code and getdate() into the member row; the SMS itself is
                // queued separately below.
                ReturnCode r = SendVerificationCode(this.Context, Request["UserName"].ToString(), regMobile, vc);

                if (r.Code == ReturnCode.Success)
                {


                    // The template comes from fixed keys. Its first row's ParamValue has the
                    // placeholder "验证码" replaced with the code, and ParamValueName is passed to
                    // the queue.
                    DataTable dtMessageModal = new RegisterManager.Activity.WebResourceActivity().GetMessageModal("10001","21");

                    // When neither a stored nor a posted mobile exists, no SMS is queued and r
                    // keeps the database update result.
                    if (!regMobile.Equals(""))
                    {
                       string Message = dtMessageModal.Rows[0]["ParamValue"].ToString().Replace("验证码", vc);
                       // r is replaced by the queueing result, so the JSON reports whether the
                       // message was queued.
                       r = new RegisterManager.Activity.WebResourceActivity().AddToSendMessageNew(regMobile, Message, "0", dtMessageModal.Rows[0]["ParamValueName"].ToString());
                    }
                
                }

                Response.Clear();
                Response.Write(COSystemLib.Base.PublicFunction.Code2Json(r));
                Response.End();
            }
            else if (Request["Code"] == "3")
            {
                string RegisterID = Request["UserName"].ToString();
                string PassWord = Request["PassWord"].ToString();
                string RegisterMobile = Request["RegisterMobile"].ToString();
                // The password is encrypted before lookup because MemberGet compares it directly
                // with the stored PassWord column.
                PassWord = COSystemLib.Base.PublicFuction.Encrypt(PassWord);
                ReturnCode retCode = new ReturnCode();

                retCode.Code = ReturnCode.Success;
                // dtNow comes from the web server clock, while VerificationCodeUpdateTime comes
                // from SQL getdate(). For example, a code stored at 10:00 passes until 10:30 and
                // fails after that, as long as both clocks agree.
                DateTime dtNow = DateTime.Now;
                DataRow user = GetRegister_Member(RegisterID);
                // The value is null when the user is missing or the stored time cannot be parsed,
                // and either case is treated as expired.
                DateTime? dtUpdate = user != null ? COSystemLib.Base.PublicFuction.CStrToNullableDate(user["VerificationCodeUpdateTime"].ToString()) : null;
                // 验证码不存在和已过期均不能通过验证
                if (!dtUpdate.HasValue || dtNow > dtUpdate.Value.AddMinutes(30))
                {
                    retCode.Code = -1;
                    retCode.Message = "验证码已过期";
                }
                else
                {
                    // 验证码不匹配
                    string vc = user == null ? "" : user["VerificationCode"].ToString();
                    // 验证码仅可使用一次，校验后即替换为新的未发送验证码
                    SendVerificationCode(this.Context, RegisterID, "", GenerateVerificationCode());
                    // The stored code has already been replaced by the time of this comparison, so
                    // even a wrong attempt uses it up and a new code must be requested through
                    // mode 2. The comparison is exact string equality.
                    if (vc != Request["VerificationCode"].ToString())
                    {
                        retCode.Code = -1;
                        retCode.Message = "验证码错误";
                    }
                    else
                    {
                        // The password is checked only after the code passes, and an empty table
                        // means no member matches both RegisterID and the encrypted password.
                        DataTable dtUser = MemberGet(RegisterID, PassWord);
                        if (dtUser.Rows.Count == 0)
                        {
                            retCode.Code = -1;
                            retCode.Message = "用户名或密码错误";
                        }
                        else
                        {
                            // A posted mobile is saved only after a successful login, and it
                            // overwrites any stored one.
                            if (!string.IsNullOrWhiteSpace(RegisterMobile))
                                SendRegisterMobile(Request["UserName"].ToString(), RegisterMobile);
                            // SetLogin clears the login error count and fills the session before
                            // the password-age check, so code 666 still means the member is signed
                            // in.
                            SetLogin(dtUser.Rows[0], RegisterID);
                            string chargePwdDate = dtUser.Rows[0]["ChargePwdDate"].ToString();
                            // A missing ChargePwdDate becomes DateTime.MinValue, so any positive
                            // ChargePWDCycle marks the password as expired.
                            DateTime pwdDate = !string.IsNullOrEmpty(chargePwdDate) ? PublicFuction.CNullToDate(dtUser.Rows[0]["ChargePwdDate"].ToString()) : DateTime.MinValue;
                            // For example, with a cycle of 3 months and a password changed 4
                            // months ago, the date plus the cycle falls before now and the code
                            // becomes 666.
                            if (retCode.Code > 0 && LoginSetting.ChargePWDCycle > 0 && pwdDate.AddMonths(LoginSetting.ChargePWDCycle).CompareTo(DateTime.Now)<0)
                            {
                                retCode.Code = 666;
                                retCode.Summary = "您的密码已过期，请及时更改！";
                            }
                        }
                    }
                }
                Response.Clear();
                Response.Write(COSystemLib.Base.PublicFunction.Code2Json(retCode));
                Response.End();
            }
        }

        /// <summary>
        /// Each digit is a fresh random 32-bit value taken modulo 10. Concatenating the digits
        /// keeps leading zeros, giving strings such as "0472" that are always 4 characters long.
        /// </summary>
        private string GenerateVerificationCode()
        {
            int rndNum;
            string code = string.Empty;

            using (System.Security.Cryptography.RNGCryptoServiceProvider rnd = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < 4; i++)
                {
                    rnd.GetBytes(buffer);
                    rndNum = (int)(BitConverter.ToUInt32(buffer, 0) % 10);

                    code += rndNum;

                }
            }

            return code;
        }

        /// <summary>
        /// Returns the first matching Register_Member row, or null when none matches.
        /// </summary>
        public DataRow GetRegister_Member(string RegisterID)
        {
            ReturnCode retCode = new ReturnCode();
            string sql = @"select * from Register_Member WITH(NOLOCK) Where RegisterID = @RegisterID";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@RegisterID", SqlDbType.VarChar, 64, RegisterID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, paraList, dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0];
            }

            return null;

        }

        /// <summary>
        /// Sets the code and the database's current time. Mode 2 uses this to issue a code, and
        /// mode 3 uses it to replace a code that has been checked.
        /// </summary>
        public ReturnCode SendVerificationCode(HttpContext context, string RegisterID, string RegisterMobile, string VerificationCode)
        {

            ReturnCode retCode = new ReturnCode();
            ParameterList paraList = new ParameterList();
            string sql = @"
 Update Register_Member WITH(ROWLOCK) Set VerificationCode = @VerificationCode,VerificationCodeUpdateTime=getdate() Where RegisterID=@RegisterID";

            paraList.addParameter("@VerificationCode", SqlDbType.NVarChar, 50, VerificationCode);
            paraList.addParameter("@RegisterID", SqlDbType.VarChar, 64, RegisterID);
            DataTable dataT = new DataTable();
            retCode = COSystemLib.DataSource.Query(sql, paraList, dataT);
            return retCode;
        }

        /// <summary>
        /// Overwrites the member's stored mobile with the given value.
        /// </summary>
        public ReturnCode SendRegisterMobile(string RegisterID, string RegisterMobile)
        {
            ReturnCode retCode = new ReturnCode();
            ParameterList paraList = new ParameterList();
            string sql = @"Update Register_Member WITH(ROWLOCK) Set RegisterMobile = @RegisterMobile Where RegisterID=@RegisterID";
            paraList.addParameter("@RegisterMobile", SqlDbType.NVarChar, 50, RegisterMobile);
            paraList.addParameter("@RegisterID", SqlDbType.VarChar, 64, RegisterID);
            DataTable dataT = new DataTable();
            retCode = COSystemLib.DataSource.Query(sql, paraList, dataT);
            return retCode;
        }

        /// <summary>
        /// 查询用户对象
        /// </summary>
        /// <param name="unm"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        private DataTable MemberGet(string unm, string pwd)
        {
            // IsMember2 is 1 only when MemberType exceeds 1 and status is 6. The left join keeps
            // members without a status row, leaving their MemberType and status null.
            string sql = @"Select b.MemberType,a.*,case when isnull(b.MemberType,0)>1 and b.status=6  then 1 else 0 end IsMember2,b.status   From Register_Member a 
                            left join Register_CompanyMember_Status b on a.ID=b.MemberID 
                         Where a.RegisterID=@RegisterID and a.PassWord=@PassWord ";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@RegisterID", SqlDbType.VarChar, 100, unm);
            paraList.addParameter("@PassWord", SqlDbType.VarChar, 256, pwd);

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, paraList, dt);
            return dt;
        }

        public int SetMemberLoginError(string RegisterID, bool isRemove)
        {
            string sql = @"
Declare @LoginError int
Update Register_Member WITH(ROWLOCK) Set LoginError=IsNULL(LoginError,0)+1,@LoginError=LoginError Where RegisterID=@RegisterID 
Select @LoginError As LoginError
";
            if (isRemove)
            {
                sql = @"
Declare @LoginError int
Update Register_Member WITH(ROWLOCK) Set LoginError=0,@LoginError=LoginError Where RegisterID=@RegisterID 
Select @LoginError As LoginError
";
            }
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@RegisterID", System.Data.SqlDbType.VarChar, 100, RegisterID);
            DataTable dataT = new DataTable();
            COSystemLib.DataSource.Query(sql, paraList, dataT);
            if (dataT != null && dataT.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dataT.Rows[0][0]);
            }
            return 0;
        }



        /// <summary>
        /// 设置用户登录状态
        /// </summary>
        /// <param name="User">用户对象</param>
        /// <param name="account">登录账号</param>
        public void SetLogin(DataRow User, string account)
        {
            // A blank account skips the error-count reset.
            if (!string.IsNullOrWhiteSpace(account))
                SetMemberLoginError(account, true);
            // These session keys are the login state that other pages read; WEBUserID is the
            // member row's ID.
            HttpContext.Current.Session["MemberName"] = User["MemberName"].ToString();
            HttpContext.Current.Session["WEBUserID"] = User["ID"].ToString();
            // MainMemberID is normalized through CNullToInt, so a null column is stored as that
            // conversion's result instead of an empty string.
            HttpContext.Current.Session["MainMemberID"] = COSystemLib.Base.PublicFuction.CNullToInt(User["MainMemberID"]).ToString();
            HttpContext.Current.Session["MemberType"] = User["MemberType"].ToString();
            HttpContext.Current.Session["IsMember"] = User["IsMember2"].ToString();
            HttpContext.Current.Session["IsLocal"] = "0";
            HttpContext.Current.Session["MemberID"] = User["MemberID"].ToString();
            HttpContext.Current.Session["HasDiscountPrice"] = User["IsMember2"].ToString();
            HttpContext.Current.Session["RegisterID"] = User["RegisterID"].ToString();
            HttpContext.Current.Session["WorkDept"] = User["WorkDept"].ToString();

            RegisterManager.CompanyMember.CompanyMember bll = new RegisterManager.CompanyMember.CompanyMember();

            // This lookup relies on WEBUserID having been set just above.
            DataTable companyMember = bll.GetCompanyMember(HttpContext.Current.Session["WEBUserID"].ToString());
            if (companyMember != null && companyMember.Rows != null && companyMember.Rows.Count > 0)
            {
                HttpContext.Current.Session["CompanyMemberID"] = COSystemLib.Base.PublicFuction.CNullToStr(companyMember.Rows[0]["ID"]);
                HttpContext.Current.Session["CompanyMemberStatus"] = COSystemLib.Base.PublicFuction.CNullToStr(companyMember.Rows[0]["Status"]);
            }
            else
            {
                // The keys are removed so that values from an earlier login in the same session
                // cannot remain.
                HttpContext.Current.Session.Remove("CompanyMemberID");
                HttpContext.Current.Session.Remove("CompanyMemberStatus");
            }
        }
    }
}
