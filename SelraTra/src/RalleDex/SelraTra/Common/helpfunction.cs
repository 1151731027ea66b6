/*
 * Provides Base64 helpers that convert between text and Base64 using a named encoding. It also has
 * a request check that asks CompanyDeveloperInfo whether a developer and user may make a given
 * kind of request and, if not, clears the session and redirects to a login page. The session is
 * read through the current HttpContext on each use, so the check works only inside a request.
 */
using System;
using System.Text;
using System.Web;

using RegisterManager;
using RegisterManager.Activity;
using System.Web.SessionState;
using System.Data;
using COSystemLib;
using COSystemLib.Base;


namespace RalleDex.SelraTra.Common
{
    public class HelpFunction
    {
        /// <summary>
        /// Read fresh from HttpContext.Current on every access, so it is null outside a request.
        /// </summary>
        private static HttpSessionState _session { get { return System.Web.HttpContext.Current.Session; } }

        /// <summary>
        /// code_type is an encoding name passed to Encoding.GetEncoding. If the name is unknown,
        /// the catch returns the input text unchanged, so callers cannot tell encoded output from
        /// plain. Null or empty input gives an empty string.
        /// </summary>
        public static string EncodeBase64(string code_type, string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return string.Empty;
            }

            string encode = "";
            try
            {
                byte[] bytes = System.Text.Encoding.GetEncoding(code_type).GetBytes(code);
                encode = Convert.ToBase64String(bytes);
            }
            catch
            {
                encode = code;
            }
            return encode;
        }   //编码
        /// <summary>
        /// Input that is not valid Base64, or an unknown encoding name, comes back unchanged
        /// instead of throwing.
        /// </summary>
        public static string DecodeBase64(string code_type, string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return string.Empty;
            }

            string decode = "";
            try
            {
                byte[] bytes = Convert.FromBase64String(code);
                decode = System.Text.Encoding.GetEncoding(code_type).GetString(bytes);
            }
            catch
            {
                decode = code;
            }
            return decode;
        }   //解码

        //检查URL请求合法性
        public static void CheckRequestLegality(string developId, string userId, string type)
        {

            CompanyDeveloperInfo CDI = new CompanyDeveloperInfo();
            // An empty type and the three named types are each checked, and each has its own login
            // page on failure; any other type value skips the check entirely.
            if (type.Equals(""))
            {
                string strApBasePath = System.Web.HttpContext.Current.Request.ApplicationPath;
                bool b = CDI.CheckRequestLegality(developId, userId, type);
                if (b == false)
                {
                    _session.Clear();
                    // Response.Redirect with one argument ends the response, so the caller's code
                    // after a failed check does not run.
                    System.Web.HttpContext.Current.Response.Redirect(System.Web.HttpContext.Current.Request.ApplicationPath + "SelraTra/CreLogin.aspx");
                }
            }
            else if (type.Equals("totalFirstCheck") || type.Equals("finalCheck") || type.Equals("update"))
            {
                string strApBasePath = System.Web.HttpContext.Current.Request.ApplicationPath;
                bool b = CDI.CheckRequestLegality(developId, userId, type);
                if (b == false)
                {
                    _session.Clear();
                    System.Web.HttpContext.Current.Response.Redirect(System.Web.HttpContext.Current.Request.ApplicationPath + "LoginV8.aspx");
                }
            }
        }


    }
}
