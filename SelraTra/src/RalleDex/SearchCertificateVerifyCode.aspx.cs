/*
 * Serves a certificate-lookup page that protects a certificate behind an SMS verification code
 * sent to the phone number stored on that certificate. Each request loads the certificate by the
 * CertID parameter, and the Code parameter picks the action. A Code of 2 creates a four-digit
 * code, saves it with a timestamp on the certificate row, and queues an SMS. A Code of 3 checks a
 * submitted code against the saved one and, on a match, returns the AES-encrypted certificate ID.
 * Any other request just prepares a masked phone number for display.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Web;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace RalleDex
{
    public partial class SearchCertificateVerifyCode : System.Web.UI.Page
    {
        /// <summary>
        /// Masked phone number for display; set only on the plain page request.
        /// </summary>
        protected string Mobile = "";
        protected string cMobile = "";
        protected string NewID = "";
        /// <summary>
        /// Page outcome: 1 by default, 2 when no certificate row is found, 3 when the stored phone
        /// number is blank or not exactly 11 characters.
        /// </summary>
        protected int Status = 1;

        protected void Page_Load(object sender, EventArgs e)
        {
            var strID = Request["CertID"];
            long longID = PublicFuction.CNullToInt64(strID);
            DataTable dt = GetCertificate(longID);

            if (dt == null || dt.Rows.Count == 0)
            {
                Status=2;

                return;            
            }
            // Later steps rely on this check: the masking step takes substrings from both ends,
            // and SMS sending needs a full number.
            if (string.IsNullOrWhiteSpace(PublicFuction.CNullToStr(dt.Rows[0]["MobilePhone"])) || PublicFuction.CNullToStr(dt.Rows[0]["MobilePhone"]).Length != 11)
            {
                Status =3;

                return;
            }
          
            //电话号码
            DataRow rowList = dt.Rows[0];
            this.cMobile = PublicFuction.CNullToStr(rowList["MobilePhone"]);
            if (Request["Code"] == "2")
            {
                //上次下发不足60秒不再下发
                DateTime? sent = PublicFuction.CStrToNullableDate(rowList["VerificationCodeUpdateTime"].ToString());
                // Response.End stops the request here, so a code issued less than 60 seconds ago
                // is neither replaced nor re-sent.
                if (sent.HasValue && DateTime.Now < sent.Value.AddSeconds(60))
                {
                    Response.Clear();
                    Response.Write(PublicFunction.Code2Json(new ReturnCode { Code = -1, Message = "验证码已发送，请60秒后再试" }));
                    Response.End();
                }
                var VerificationCode = GenerateVerificationCode();//生成验证码
                // The code is saved to the database before the SMS is queued, so a later Code=3
                // request can compare against it.
                var status = SendVerificationCode(Context, longID, VerificationCode);
                var msgTable = new RegisterManager.Activity.WebResourceActivity().GetMessageModal("10001", "22");
                //发送短信验证码
                if (!cMobile.Equals(""))
                {
                    //发送短信
                    String MobileContentMemberOnLoginNoAgreement = msgTable.Rows[0]["ParamValue"].ToString().Replace("验证码", VerificationCode);//短信验证码                        
                    // When a message is queued, its result replaces the database update result as
                    // the status sent to the client.
                    status = new RegisterManager.Activity.WebResourceActivity().AddToSendMessageNew(cMobile, MobileContentMemberOnLoginNoAgreement,"0",msgTable.Rows[0]["ParamValueName"].ToString());
                }
                Response.Clear();
                Response.Write(PublicFunction.Code2Json(status));
                Response.End();
            }
            else if (Request["Code"] == "3")
            {
                DateTime? Date = null;
                var VerificationCode = Request["VerificationCode"];//验证码表单内容
                var gxVerificationCode = ""; //最新下发的验证码
                gxVerificationCode = PublicFuction.CNullToStr(rowList["VerificationCode"].ToString());//最新下发的验证码
                Date = PublicFuction.CStrToNullableDate(rowList["VerificationCodeUpdateTime"].ToString());//验证码下发时间
                var return_code = new ReturnCode {Code = ReturnCode.Success};
                DateTime gxdate = DateTime.Now;
                // A code is valid for 30 minutes from when it was saved; for example, a code saved
                // at 10:00 and checked at 10:31 is expired. A missing timestamp also counts as
                // expired.
                if (!Date.HasValue || gxdate > Date.Value.AddMinutes(30))
                {
                    return_code.Code = -1;
                    return_code.Message = "验证码已过期";
                }
                else
                {
                    // An empty stored code never matches, so a row that has never had a code sent
                    // cannot pass.
                    if (string.IsNullOrEmpty(gxVerificationCode) || gxVerificationCode != VerificationCode)
                    {
                        return_code.Code = -1;
                        return_code.Message = "验证码错误";
                    }
                    else
                    {
                        // On success the Message field carries the encrypted certificate ID
                        // instead of text.
                        return_code.Message = SetEncrypt(strID);                        
                    }
                }
                Response.Clear();
                Response.Write(PublicFunction.Code2Json(return_code));
                Response.End();
            }
            else
            {
                //隐藏手机号码中间部分
                Mobile = cMobile.Substring(0, 3) + "******" +
                         cMobile.Substring(cMobile.Length - 3, 3);
            }
        }

        /// <summary>
        /// Returns null instead of an empty table, so callers only need the null check.
        /// </summary>
        public DataTable GetCertificate(long CertID)
        {
            ParameterList par = new ParameterList();
            par.addParameter("@CetID", System.Data.SqlDbType.BigInt, 50, CertID);          
            DataTable dt = new DataTable();
            DataSource.RunProc("Certificate_GetList", par, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt;
            }
            return null;
        }
        /// <summary>
        /// 生成验证码
        /// </summary>
        /// <returns></returns>
        private string GenerateVerificationCode()
        {
            int number;
            string checkCode = String.Empty;
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < 4; i++)
                {
                    random.GetBytes(buffer);
                    // Each digit is a random unsigned 32-bit value reduced mod 10; for example,
                    // 4294967295 gives 5. Four passes build a four-digit string that can have
                    // leading zeros.
                    number = (int)(BitConverter.ToUInt32(buffer, 0) % 10);
                    checkCode += number.ToString();
                }
            }
            return checkCode;
        }

        /// <summary>
        /// 下发验证码
        /// </summary>
        /// <param name="context">上下文对象</param>
        /// <param name="id">证书ID</param>
        /// <param name="VerificationCode">验证码</param>
        public ReturnCode SendVerificationCode(HttpContext context, long id, string VerificationCode)
        {
            ReturnCode resultCode = new ReturnCode();
            ParameterList param = new ParameterList();
            // getdate() sets the timestamp on the database server, and Page_Load compares it
            // against the web server's DateTime.Now for the 60-second and 30-minute windows.
            string strSQL = "Update Register_Certificate WITH(ROWLOCK) Set VerificationCode = @VerificationCode,VerificationCodeUpdateTime=getdate() Where ID=@id";
            param.addParameter("@VerificationCode", System.Data.SqlDbType.NVarChar, 50, VerificationCode);
            param.addParameter("@id", System.Data.SqlDbType.BigInt, 64, id);
            DataTable dt = new DataTable();
            resultCode = DataSource.Query(strSQL, param, dt);
            return resultCode;
        }

        public string SetEncrypt(object ID)
        {
            // Encrypts the ID's string form with AES under a fixed key string; the same ID always
            // gives the same value for a given AES implementation.
            return AES.Encrypt(ID.ToString(), "YOUR-32-CHARACTER-AES-KEY-HERE!!");
        }       
    }
}
