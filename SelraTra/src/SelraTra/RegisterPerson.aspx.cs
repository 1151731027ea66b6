/*
 * Personal registration by mobile number, confirmed with an SMS code. A request with Code=SendSMS
 * checks the number and refuses numbers that are already registered or over the send limit.
 * Otherwise it generates a six-digit code, queues it inside the message template, and counts each
 * send in System_IPErrorCount keyed by the mobile number. Regist later rebuilds the same message
 * text through CheckSMS to confirm the code, then adds the member and signs in by mobile. Replies
 * use Code and Summary fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using COSystemLib.Ado;
using RegisterManagerLib;
using COSystemLib.Base;
using RalleDex.Bll;
using System.Collections;
using Microsoft.JScript;
using AjaxPro;
using RegisterManager;
using System.Data.SqlClient;

namespace SelraTra
{
    /// <summary>
    /// 个人注册
    /// </summary>
    public partial class RegisterPerson : System.Web.UI.Page
    {
        /// <summary>
        /// Reads RegType from a newly created BasePage on every access.
        /// </summary>
        public int MemberCode
        {
            get
            {
                Common.BasePage page = new Common.BasePage();
                return page.RegType;
            }
        }
        /// <summary>
        /// Each read runs the parameter query again and returns a new DataTable.
        /// </summary>
        public DataTable EnterpriseTypeDataTable
        {
            get
            {
                return new SystemParamValue().selectParam(" and  ParamTypeID='1055400510' ");
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(RegisterPerson));

            if (!IsPostBack)
            {
                
                // Handled only on a non-postback request that carries Code=SendSMS; any other
                // first visit just renders the page.
                if (Request["Code"] != null && Request["Code"] == "SendSMS")
                {
                    // When SendSMS reaches its sending branch it writes and ends the response
                    // itself. The write below therefore runs only for the early rejections: a bad
                    // number, an already registered number, or the send limit reached.
                    ReturnCode code = SendSMS(this.Context);
                    Response.Clear();
                    Response.Write(code.Code2Json());
                    Response.End();
                }
            }
        }
        /// <summary>
        /// 发送验证短信
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private ReturnCode SendSMS(HttpContext context)
        {
            ReturnCode returnCode = new ReturnCode();

            string mobile = context.Request["Mobile"];
            // The number must be 11 characters long and start with "1". The other characters are
            // not checked here, so "1abcdefghij" passes this test; CheckSMS later requires all
            // digits.
            if (string.IsNullOrEmpty(mobile) || mobile.Length != 11 || mobile.Substring(0, 1) != "1")
            {
                returnCode.Code = -1;
                returnCode.Summary = "当前手机号错误或不存在，请重新填写！";
            }
            else
            {
                RegisterManagerLib.Member member = new RegisterManagerLib.Member();
                //判断此手机号是否存在登录名，存在则无需注册，请使用验证码登录
                if (member.ChkMember(mobile) > 0)
                {
                    returnCode.Code = -20;
                    returnCode.Summary = "当前手机号已存在，无需注册，请使用验证码登录。";
                }
                else
                {
                    // A limit of 0 or less switches the check off because of the
                    // PhoneSendMessageLimit > 0 test. For example, with limit 3 and a count of 3
                    // inside the window, the send is refused.
                    Int32 PhoneSendMessageLimit = PublicFuction.CNullToInt(GetLoginErrorMax());
                    int usedMobileCount = GetMobileUsedCount(mobile);
                    if (usedMobileCount >= PhoneSendMessageLimit && PhoneSendMessageLimit > 0)
                    {
                        returnCode.Code = -20;
                        returnCode.Summary = "1-\"发送失败！此手机号码已经发送次数已达上限被系统锁定5分钟，若需要解除锁定请联系贵公司系统管理员！";
                    }
                    else
                    {
                        string SMSCode = GenerateVerificationCode();
                        RegisterManager.Activity.WebResourceActivity webc = new RegisterManager.Activity.WebResourceActivity();
                        DataTable dtMessageType = webc.GetMessageModal("10001", "24");
                        if (!mobile.Equals(""))
                        {
                            // Requires at least one template row, otherwise Rows[0] throws. Every
                            // occurrence of the template's placeholder word is replaced by the
                            // code; CheckSMS builds the text the same way for verification.
                            string strtxt = dtMessageType.Rows[0]["ParamValue"].ToString().Replace("验证码", SMSCode);
                            returnCode = webc.AddToSendMessageNew(mobile, strtxt, "0", dtMessageType.Rows[0]["ParamValueName"].ToString());
                            // The send is counted after queuing, whatever returnCode says.
                            SetMobileUsedCount(mobile);
                        }
                        Response.Clear();
                        Response.Write(returnCode.Code2Json());
                        Response.End();
                    }
                }
            }
            return returnCode;
        }

        /// <summary>
        /// 登录发送短信最大次数
        /// </summary>
        /// <returns></returns>
        public int GetLoginErrorMax()
        {
            // Reads the per-number send limit from system parameters. A missing or empty value
            // converts to 0, which the caller treats as no limit.
            return PublicFuction.CNullToInt(new SystemParamValue().getParamValue("901001", "51"));
        }

        /// <summary>
        /// Returns how many sends the mobile has made in the current window, using the number as
        /// the IP column of System_IPErrorCount. It returns 0 when there is no row or when
        /// UpdateTime is more than 5 minutes old, and ErrorCount otherwise. For example, with
        /// UpdateTime 10:00 a call at 10:03 returns the stored count, while a call at 10:06 returns
        /// 0.
        /// </summary>
        public int GetMobileUsedCount(string mobile)
        {
            if (HttpContext.Current != null)
            {
                string ip = PublicFuction.CStrToSqlStr(mobile);
                string sql = "select * from System_IPErrorCount where IP='" + ip + "'";
                System.Data.DataTable dt = new System.Data.DataTable();
                COSystemLib.DataSource.Query(sql, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    DateTime nowTime = DateTime.Now;
                    DateTime updateTime = PublicFuction.CNullToDate(dt.Rows[0]["UpdateTime"]);

                    //距离上次登录已超过5分钟
                    if ((nowTime - updateTime) > TimeSpan.FromMinutes(5))
                    {
                        return 0;
                    }
                    else
                    {
                        return PublicFuction.CNullToInt(dt.Rows[0]["ErrorCount"]);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Counts one send. Within 5 minutes of UpdateTime the count rises by one but stops at 5.
        /// Once 5 minutes or more have passed, UpdateTime resets to now and the count to 1.
        /// UpdateTime moves only on reset, so the window is fixed from its first send: sends at
        /// 10:00, 10:02 and 10:04 give 1, 2 and 3, and a send at 10:06 starts over at 1.
        /// </summary>
        public void SetMobileUsedCount(string mobile)
        {
            if (HttpContext.Current != null)
            {
                string ip = PublicFuction.CStrToSqlStr(mobile);
                string sql = "select * from System_IPErrorCount where IP='" + ip + "'";
                System.Data.DataTable dt = new System.Data.DataTable();
                COSystemLib.DataSource.Query(sql, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    DateTime nowTime = DateTime.Now;
                    DateTime updateTime = PublicFuction.CNullToDate(dt.Rows[0]["UpdateTime"]);
                    //距离上次登录时间在5分钟以内
                    if ((nowTime - updateTime) < TimeSpan.FromMinutes(5))
                    {
                        //可登录次数小于允许登录的最大次数，则更新次数
                        if (PublicFuction.CNullToInt(dt.Rows[0]["ErrorCount"]) < 5)
                        {
                            string sqlUp = "update System_IPErrorCount set ErrorCount=IsNULL(ErrorCount,0)+1 where id=" + PublicFuction.CNullToStr(dt.Rows[0]["ID"]);
                            COSystemLib.DataSource.Execute(sqlUp, null);
                        }
                    }
                    else if ((nowTime - updateTime) >= TimeSpan.FromMinutes(5))
                    {
                        string sqlUp = "update System_IPErrorCount set UpdateTime='" + nowTime.ToString() + "',ErrorCount=1 where id=" + PublicFuction.CNullToStr(dt.Rows[0]["ID"]);
                        COSystemLib.DataSource.Execute(sqlUp, null);
                    }
                }
                else
                {
                    // The insert lists no columns, so its three values (number, GETDATE(), 1) are
                    // matched to the table's columns by position.
                    string sqlIn = "insert into System_IPErrorCount values('" + ip + "',GETDATE(),'1')";
                    COSystemLib.DataSource.Execute(sqlIn, null);
                }
            }
        }

        /// <summary>
        /// Builds six decimal digits. Each digit comes from four random bytes read as an unsigned
        /// 32-bit value, modulo 10. Leading zeros are kept because the digits are joined as a
        /// string, for example "047193".
        /// </summary>
        private string GenerateVerificationCode()
        {
            int verification;
            string code = string.Empty;
            byte[] buffer = new byte[4];
            using (System.Security.Cryptography.RNGCryptoServiceProvider ran = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                for (int i = 0; i < 6; i++)
                {
                    ran.GetBytes(buffer);
                    verification = (int)(BitConverter.ToUInt32(buffer, 0) % 10);
                    code = code + verification.ToString();
                }
            }
            return code;
        }

        #region 注册会员
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Regist(string SaveString)
        {
            try
            {
                SystemParamValue _sysParam = new SystemParamValue();
                DataTable _dt = _sysParam.queryParam(10403015L);
                int _unActive = 0;
                if (_dt != null && _dt.Rows != null && _dt.Rows.Count > 0)
                {

                    DataRow _dr = _dt.Rows[0];
                    _unActive = PublicFuction.CNullToInt(_dr["ParamValue"]);
                }
                Hashtable table = PublicFunction.Str2HashTable(SaveString);
                string str2 = table["PassWord"].ToString();

                table.Add("MemberServices", "00000");
                table.Add("MainMemberID", 0);
                table.Add("ChargePwdDate", DateTime.Now);
                table.Add("IsUsing", 1);
                //验证验证码是否正确
                if (!CheckSMS(table["Mobile"].ToString(), table["Code"].ToString()))
                {
                    return "{Code:" + -100 + ",Summary:\"" + GlobalObject.escape("验证码错误！") + "\"}";
                }
                // The verification code is removed so that Member.Add does not receive it as a
                // member field.
                if (table["Code"] != null)
                    table.Remove("Code");
                ReturnCode code = new RegisterManagerLib.Member().Add(table);
                if (code.Code >= 0)
                {
                    // On success the member is signed in through MemberLoginPerson with the mobile
                    // and the plain password kept earlier, and the reply is Code 100.
                    new Login().MemberLoginPerson("2", table["Mobile"].ToString(), null, str2);
                    return "{Code:100,Summary:\"" + GlobalObject.escape("注册成功") + "\"}";
                }
                else
                {
                    // A negative code from Member.Add is passed back in the Code field, with the
                    // summary escaped and its backslashes doubled.
                    return "{Code:" + code.Code + ",Summary:\"" + GlobalObject.escape(code.Summary).Replace("\\", "\\\\") + "\"}";
                }
            }
            catch (System.Data.EvaluateException ex)
            {
                return "{Code:100,Summary:\"" + GlobalObject.escape(ex.Message).Replace("\\", "\\\\") + "\"}";
            }
        }
        #endregion 

        #region 验证验证码是否正确
        /// <summary>
        /// Requires an 11-digit mobile and a 6-digit code. It then rebuilds the message text
        /// exactly as SendSMS does and passes it, with the template's message type, to VerifyCode,
        /// so VerifyCode receives the text that this code would have produced.
        /// </summary>
        private bool CheckSMS(string mobile, string smsCode)
        {
            //验证手机号码
            if (mobile.Length != 11 || IsNumeric(mobile) == false)
            {
                return false;
            }
            //验证验证码
            if (smsCode.Length != 6 || IsNumeric(smsCode) == false)
            {
                return false;
            }
            //验证验证码
            RegisterManager.Activity.WebResourceActivity webc = new RegisterManager.Activity.WebResourceActivity();
            DataTable dtMessageType = webc.GetMessageModal("10001", "24");
            string strtxt = dtMessageType.Rows[0]["ParamValue"].ToString().Replace("验证码", smsCode);
            string MessageType = dtMessageType.Rows[0]["ParamValueName"].ToString();
            return webc.VerifyCode(mobile, strtxt, MessageType);
        }

        /// <summary>
        /// 判断输入的字符串是否确实为数字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool IsNumeric(string str)
        {
            // Tries int.TryParse on each character and stops at the first failure; for example,
            // "12a4" fails at 'a'. An empty string returns true because the loop never runs, which
            // is why CheckSMS checks lengths first.
            bool flag = true;
            foreach (char chr in str.ToCharArray())
            {
                int result;
                flag = int.TryParse(chr.ToString(), out result);
                if (!flag) return flag;
            }
            return flag;
        }
        #endregion

        #region 检查登录名是否存在
        [AjaxPro.AjaxMethod]
        public string ChkUser(string RegisterID)
        {
            try
            {
                RegisterManagerLib.Member _mem = new RegisterManagerLib.Member();
                // A ChkMember result above zero gives Code 1 (the name is taken); zero gives Code
                // 0.
                if (_mem.ChkMember(RegisterID) > 0)
                {
                    return "{Code:1,Summary:\"" + GlobalObject.escape("已经存在\\\"" + RegisterID + "\\\"登录名") + "\"}";
                }
                else
                {
                    return "{Code:0,Summary:\"" + GlobalObject.escape("检查通过") + "\"}";
                }
            }
            catch (EvaluateException e)
            {
                return "{Code:1,Summary:\"" + GlobalObject.escape(e.Message) + "\"}";
            }
        }
        #endregion 
    }
}
