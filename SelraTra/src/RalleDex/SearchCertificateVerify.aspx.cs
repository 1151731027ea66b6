/*
 * Holds the verification flag that SearchCertificate checks, stored as an encrypted cookie.
 * CertificateVerify is exposed through AjaxPro so client script can set the flag to "1". The
 * static property reads the cookie from the current request and writes it to the current response.
 * ClearIsCertificateVerify expires it.
 */
using System;
using System.Web;
using AjaxPro;
using COSystemLib.Ado;
using COSystemLib.Base;
namespace RalleDex
{
    public partial class SearchCertificateVerify : System.Web.UI.Page
    {
        protected override void OnInit(EventArgs e)
        {
            if (Session["WEBUserID"] == null)
            {
                base.OnInit(e);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this type with AjaxPro so its AjaxMethod members can be called from client
            // script.
            Utility.RegisterTypeForAjax(typeof(SearchCertificateVerify));
        }

        /// <summary>
        /// Requests read-write session access for the AJAX call.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void CertificateVerify()
        {
            IsCertificateVerify = "1";
        }

        /// <summary>
        /// The getter decrypts the cookie value, and a missing cookie gives an empty string, which
        /// callers comparing with "1" treat as unverified. The setter writes the encrypted value
        /// with a 30-minute expiry.
        /// </summary>
        public static string IsCertificateVerify
        {
            get
            {
                var cookie = HttpContext.Current.Request.Cookies.Get("IsCertificateVerify");
                if (cookie != null)
                {
                    return PublicFuction.Decrypt(cookie.Value);
                }
                return string.Empty;
            }
            set
            {
                var cookie = new HttpCookie("IsCertificateVerify", PublicFuction.Encrypt(value));
                cookie.Expires = DateTime.Now.AddMinutes(30); //设置会话Cookie 30分钟过期
                HttpContext.Current.Response.Cookies.Add(cookie); //创建会话Cookie
            }
        }
        /// <summary>
        /// Does nothing when the request carries no such cookie. Otherwise it resends the cookie
        /// dated one day back so the browser drops it.
        /// </summary>
        public static void ClearIsCertificateVerify()
        {
            var cookie = HttpContext.Current.Request.Cookies.Get("IsCertificateVerify");
            if (cookie != null)
            {
                cookie.Expires = DateTime.Now.AddDays(-1);  //删除Cookie
                HttpContext.Current.Response.Cookies.Add(cookie);
            }
        }
    }
}
