/*
 * Runs a WeChat OAuth sign-in with snsapi_base scope. With no code in the query, the page sends
 * the browser to the authorize endpoint and names itself as the redirect target, carrying purl
 * along. When WeChat returns with a code, the page exchanges it for a token and stores the openid
 * in Session. It then redirects to the unescaped purl with openid appended, or to the site root if
 * IsAllowedReturnUrl rejects that URL. A reply without an openid restarts the flow with auth=1.
 */
using System;
using System.Configuration;
using System.Web;
using System.Net;
using System.Text;
using COSystemLib.Base;

namespace RalleDex.Mobile.MainPhone
{ 
    public partial class PhoneAppid : System.Web.UI.Page
    {
        public int ResourceId = 0;
        /// <summary>
        /// LoadWeChat sets appid and appsecret, and Get_token reads them, so LoadWeChat must run
        /// first.
        /// </summary>
        public string appid = "";
        public string appsecret = "";
        protected void Page_Load(object sender, EventArgs e)
        {
           
            LoadWeChat();
        }

        public void LoadWeChat()
        {
            string code = "";
            string purl = Request.QueryString["purl"];
            appid = System.Configuration.ConfigurationSettings.AppSettings["appidString"];
            appsecret = System.Configuration.ConfigurationSettings.AppSettings["appsecretString"];
            string rstrsrc = System.Configuration.ConfigurationSettings.AppSettings["appsrcString"].TrimEnd('/') + "/Mobile/MainPhone/PhoneAppid.aspx";
            string appsrc = System.Configuration.ConfigurationSettings.AppSettings["appsrcString"];
            if (Request.QueryString["code"] != null && Request.QueryString["code"] != "")
            {
                #region 获取OpenID

                code = Request.QueryString["code"].ToString();
                OAuth_Token model = Get_token(code);
                if (model.openid != null && model.openid != "")
                {
                    Session["WXID"] = model.openid;
                    // purl arrives escaped, so it is unescaped before being checked and used.
                    string url = PublicFunction.unescape(purl);
                    if (!IsAllowedReturnUrl(url, appsrc)) url = appsrc;
                    // "/a?x=1" becomes "/a?x=1&openid=…", while "/a" becomes "/a?openid=…".
                    if (url.Contains("?")) url = url + "&openid=" + model.openid;
                    else url = url + "?openid=" + model.openid;
                    Response.Redirect(url);
                }
                else
                {
                   
                    // purl is passed on exactly as it was received, so it keeps its escaped form
                    // for the next pass.
                    Response.Redirect("PhoneAppid.aspx?purl=" + purl + "&auth=1");
                }
            }

            else
            {
                if (Request.QueryString["auth"] == "1")
                {
                    // The redirect_uri points back to this page, which is how the code reaches the
                    // branch above.
                    Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings["WeChatOpenUrl"] + "connect/oauth2/authorize?appid=" + appid + "&redirect_uri=" + rstrsrc + "?purl=" + purl + "&response_type=code&scope=snsapi_base&state=123#wechat_redirect");
                }
                else
                {
                    Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings["WeChatOpenUrl"] + "connect/oauth2/authorize?appid=" + appid + "&redirect_uri=" + rstrsrc + "?purl=" + purl + "&response_type=code&scope=snsapi_base&state=123#wechat_redirect");
                }
                #endregion 
            }
        }


        protected OAuth_Token Get_token(string Code)
        {

            string result = GetJson(System.Configuration.ConfigurationSettings.AppSettings["WeChatApiUrl"] + "sns/oauth2/access_token?appid="
                       + appid + "&secret=" + appsecret + "&code=" + Code + "&grant_type=authorization_code");
            // The caller checks openid to decide whether the exchange succeeded.
            OAuth_Token model = JsonHelper.ParseFromJson<OAuth_Token>(result);//将获取的json格式转换成其它格式
            return model;
        }
        protected string GetJson(string url)
        {
            WebClient wc = new WebClient();
            wc.Credentials = CredentialCache.DefaultCredentials;//获取或设置用于对向 Internet 资源的请求进行身份验证的网络凭据。
            wc.Encoding = Encoding.UTF8;
            string returnText = wc.DownloadString(url);
            // Replies containing errcode are still returned unchanged.
            if (returnText.Contains("errcode"))
            {
                //可能发生错误
            }
            return returnText;
        }

        private static bool IsAllowedReturnUrl(string url, string appsrc)
        {
            // A URL containing any control character is refused.
            if (string.IsNullOrEmpty(url)) return false;
            foreach (char c in url)
            {
                if (char.IsControl(c)) return false;
            }
            string trimmed = url.Trim();
            Uri target;
            if (!trimmed.StartsWith("/") && Uri.TryCreate(trimmed, UriKind.Absolute, out target))
            {
                Uri baseUri;
                return (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
                    && Uri.TryCreate(appsrc, UriKind.Absolute, out baseUri)
                    && string.Equals(target.Host, baseUri.Host, StringComparison.OrdinalIgnoreCase);
            }
            // Relative paths pass unless they start with "//", "/\" or "\", since those forms can
            // name another host.
            return !trimmed.StartsWith("//") && !trimmed.StartsWith("/\\") && !trimmed.StartsWith("\\");
        }

        
    }

}
