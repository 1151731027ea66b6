/*
 * Obtains a WeChat openid for a page and returns it as a JSONP-style call instead of a redirect.
 * Without a code it sends the browser to the WeChat OAuth authorize URL, with this handler plus
 * the original purl as redirect_uri. WeChat returns with a code, Get_token exchanges it for an
 * openid, and the reply passes the openid and the purl extended by it to the callback. The appid
 * fields are set per request inside LoadWeChat, so Get_token must run after them.
 */
using System;
using System.Linq;
using System.Configuration;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using System.Net;
using COSystemLib.Base;

namespace RalleDex.Mobile.MainPhone
{
    public class JSPhoneAppid : IHttpHandler, IRequiresSessionState
    {
        public string appid = "";
        public string appsecret = "";
        public string rstrsrc = "";
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            string fun = PublicFuction.CNullToStr(context.Request.QueryString["callbackparam"]);
            // The callback name must be a dotted identifier path such as 'app.done'; anything else
            // becomes empty, so the reply then starts with '(' instead of a function name.
            if (!Regex.IsMatch(fun, @"^[A-Za-z_$][0-9A-Za-z_$]*(\.[A-Za-z_$][0-9A-Za-z_$]*)*$")) fun = "";
            LoadWeChat(context,fun);
        }

        public void LoadWeChat(HttpContext context,string callback)
        {
            string code = "";
            string purl = context.Request.QueryString["purl"];
            appid = System.Configuration.ConfigurationSettings.AppSettings["appidString"];
            appsecret = System.Configuration.ConfigurationSettings.AppSettings["appsecretString"];
            rstrsrc = System.Configuration.ConfigurationSettings.AppSettings["appsrcString"].TrimEnd('/') + "/Mobile/MainPhone/JSPhoneAppid.ashx";
            // A non-empty code means WeChat has redirected back after authorization.
            if (context.Request.QueryString["code"] != null && context.Request.QueryString["code"] != "")
            {
                code = context.Request.QueryString["code"].ToString();
                OAuth_Token o = Get_token(code);
                if (o.openid != null && o.openid != "")
                {

                    string url = PublicFunction.unescape(purl);
                        context.Response.Clear();
                        // The openid is appended with '&' when purl already has a query and with
                        // '?' otherwise, e.g. 'a.aspx?x=1' becomes 'a.aspx?x=1&openid=…' before
                        // being escaped.
                        if (url.LastIndexOf("?") >= 0)
                        {
                            context.Response.Write(callback + "({ReturnCode:" + 0 + ",ReturnAppid:\"" + o.openid + "\",ReturnUrl:\"" + PublicFunction.escape(url + "&openid=" + o.openid) + "\"})");
                        }
                        else
                        {
                            context.Response.Write(callback + "({ReturnCode:" + 0 + ",ReturnAppid:\"" + o.openid + "\",ReturnUrl:\"" + PublicFunction.escape(url + "?openid=" + o.openid) + "\"})");
                        }
                        // Response.End stops the request so nothing is written after the reply.
                        context.Response.End();
                }
                else
                {
                    // No openid in the token reply: restart with auth=1, which the branch below
                    // turns into a fresh authorization request.
                    context.Response.Redirect("JSPhoneAppid.ashx?purl=" + purl + "&auth=1");
                }
            }

            else
            {
                if (context.Request.QueryString["auth"] == "1")
                {
                    context.Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings["WeChatOpenUrl"] + "connect/oauth2/authorize?appid=" + appid + "&redirect_uri=" + rstrsrc + "?purl=" + purl + "&response_type=code&scope=snsapi_base&state=123#wechat_redirect");
                }
                else
                {
                    context.Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings["WeChatOpenUrl"] + "connect/oauth2/authorize?appid=" + appid + "&redirect_uri=" + rstrsrc + "?purl=" + purl + "&response_type=code&scope=snsapi_base&state=123#wechat_redirect");
                }
            }
        }


        protected OAuth_Token Get_token(string Code)
        {
            string result = GetJson(System.Configuration.ConfigurationSettings.AppSettings["WeChatApiUrl"] + "sns/oauth2/access_token?appid="
                      + appid + "&secret=" + appsecret + "&code=" + Code + "&grant_type=authorization_code");
            OAuth_Token model = JsonHelper.ParseFromJson<OAuth_Token>(result);

            return model;
        }
        /// <summary>
        /// Downloads the body as UTF-8 text; a body containing errcode is still returned unchanged,
        /// so callers receive the raw error JSON.
        /// </summary>
        protected string GetJson(string url)
        {
            WebClient wc = new WebClient();
            wc.Credentials = CredentialCache.DefaultCredentials;//获取或设置用于对向 Internet 资源的请求进行身份验证的网络凭据。
            wc.Encoding = Encoding.UTF8;
            string returnText = wc.DownloadString(url);
            if (returnText.Contains("errcode"))
            {
                //可能发生错误
            }
            return returnText;
        }
        /// <summary>
        /// Not reusable, so each request gets a fresh instance with its own appid fields.
        /// </summary>
        public bool IsReusable {
            get {
                return false;
            }
        }
    }
}
