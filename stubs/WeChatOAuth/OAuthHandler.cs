// Stand-in for WeChat's web OAuth service (snsapi_base): the authorize page of open.weixin.qq.com and the
// sns/oauth2/access_token call of api.weixin.qq.com, served by this site under the addresses that the
// settings WeChatOpenUrl and WeChatApiUrl name. Each browser is one WeChat user (a cookie holds its openid).
// Also api.weixin.qq.com's cgi-bin/token (client_credential) and wxa/getwxacodeunlimit (mini-program code:
// here a plain QR image of page and scene).
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Web;

namespace WeChatOAuth
{
    public class OAuthHandler : IHttpHandler
    {
        private const string UserCookie = "WeChatOAuthUser";

        // code -> (openid, issued); a code is used once and lives five minutes, as WeChat's do
        private static readonly ConcurrentDictionary<string, Tuple<string, DateTime>> Codes = new ConcurrentDictionary<string, Tuple<string, DateTime>>();

        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            string path = context.Request.Path;
            if (path.EndsWith("/connect/oauth2/authorize", StringComparison.OrdinalIgnoreCase))
                Authorize(context);
            else if (path.EndsWith("/sns/oauth2/access_token", StringComparison.OrdinalIgnoreCase))
                AccessToken(context);
            else if (path.EndsWith("/cgi-bin/token", StringComparison.OrdinalIgnoreCase))
                ClientToken(context);
            else if (path.EndsWith("/wxa/getwxacodeunlimit", StringComparison.OrdinalIgnoreCase))
                WxaCode(context);
            else
                context.Response.StatusCode = 404;
        }

        /// <summary>Signs the browser's user in silently (snsapi_base) and goes back to redirect_uri with code and state.</summary>
        private static void Authorize(HttpContext context)
        {
            HttpRequest q = context.Request;
            string redirect = q.QueryString["redirect_uri"];
            if (q.QueryString["appid"] != ConfigurationManager.AppSettings["appidString"] || string.IsNullOrEmpty(redirect)
                || q.QueryString["response_type"] != "code")
            {
                context.Response.StatusCode = 400;
                context.Response.Write("invalid appid, redirect_uri or response_type");
                return;
            }
            HttpCookie user = q.Cookies[UserCookie];
            string openid = user != null && !string.IsNullOrEmpty(user.Value) ? user.Value : "o" + Guid.NewGuid().ToString("N");
            context.Response.Cookies.Add(new HttpCookie(UserCookie, openid) { Expires = DateTime.Now.AddYears(1) });
            string code = Guid.NewGuid().ToString("N");
            Codes[code] = Tuple.Create(openid, DateTime.Now);
            context.Response.Redirect(redirect + (redirect.Contains("?") ? "&" : "?") + "code=" + code + "&state=" + HttpUtility.UrlEncode(q.QueryString["state"] ?? ""), false);
        }

        /// <summary>Exchanges a code for the user's openid; answers WeChat's JSON, errcode on a bad secret or code.</summary>
        private static void AccessToken(HttpContext context)
        {
            HttpRequest q = context.Request;
            context.Response.ContentType = "application/json";
            Tuple<string, DateTime> issued;
            if (q.QueryString["appid"] != ConfigurationManager.AppSettings["appidString"] || q.QueryString["secret"] != ConfigurationManager.AppSettings["appsecretString"])
                context.Response.Write("{\"errcode\":40125,\"errmsg\":\"invalid appsecret\"}");
            else if (q.QueryString["grant_type"] != "authorization_code" || !Codes.TryRemove(q.QueryString["code"] ?? "", out issued) || issued.Item2.AddMinutes(5) < DateTime.Now)
                context.Response.Write("{\"errcode\":40029,\"errmsg\":\"invalid code\"}");
            else
                context.Response.Write("{\"access_token\":\"" + Guid.NewGuid().ToString("N") + "\",\"expires_in\":7200,\"refresh_token\":\"" + Guid.NewGuid().ToString("N")
                    + "\",\"openid\":\"" + issued.Item1 + "\",\"scope\":\"snsapi_base\"}");
        }

        // access_token -> issued, for the mini-program code calls
        private static readonly ConcurrentDictionary<string, DateTime> Tokens = new ConcurrentDictionary<string, DateTime>();

        /// <summary>The application's access_token (grant_type client_credential); errcode on a bad appid or secret.</summary>
        private static void ClientToken(HttpContext context)
        {
            HttpRequest q = context.Request;
            context.Response.ContentType = "application/json";
            if (q.QueryString["grant_type"] != "client_credential" || q.QueryString["appid"] != ConfigurationManager.AppSettings["appidString"]
                || q.QueryString["secret"] != ConfigurationManager.AppSettings["appsecretString"])
            {
                context.Response.Write("{\"errcode\":40125,\"errmsg\":\"invalid appsecret\"}");
                return;
            }
            string token = Guid.NewGuid().ToString("N");
            Tokens[token] = DateTime.Now;
            context.Response.Write("{\"access_token\":\"" + token + "\",\"expires_in\":7200}");
        }

        /// <summary>A mini-program code for {"scene","page"} posted as JSON: a JPEG QR image of page?scene; errcode JSON on a bad token or a scene over 32 characters.</summary>
        private static void WxaCode(HttpContext context)
        {
            DateTime issued;
            string body;
            using (System.IO.StreamReader sr = new System.IO.StreamReader(context.Request.InputStream, System.Text.Encoding.UTF8))
                body = sr.ReadToEnd();
            Newtonsoft.Json.Linq.JObject o = Newtonsoft.Json.Linq.JObject.Parse(string.IsNullOrEmpty(body) ? "{}" : body);
            string scene = (string)o["scene"] ?? "", page = (string)o["page"] ?? "";
            if (!Tokens.TryGetValue(context.Request.QueryString["access_token"] ?? "", out issued) || issued.AddHours(2) < DateTime.Now)
                Error(context, 40001, "invalid credential, access_token is invalid or not latest");
            else if (scene.Length == 0 || scene.Length > 32)
                Error(context, 40169, "invalid length for scene");
            else
            {
                context.Response.ContentType = "image/jpeg";
                using (System.Drawing.Bitmap bmp = new ThoughtWorks.QRCode.Codec.QRCodeEncoder().Encode(page + "?" + scene))
                    bmp.Save(context.Response.OutputStream, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
        }

        private static void Error(HttpContext context, int code, string msg)
        {
            context.Response.ContentType = "application/json";
            context.Response.Write("{\"errcode\":" + code + ",\"errmsg\":\"" + msg + "\"}");
        }
    }
}
