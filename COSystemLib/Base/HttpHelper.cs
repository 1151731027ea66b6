/*
 * Wraps HttpWebRequest for calls to outside HTTP services. GetHeader and PostHeader send a request
 * with caller headers and a 30-second timeout, then read the whole reply as UTF-8 text. The
 * private Post builds and sends every POST and hands back the still-open response.
 * CreateSaveQRCodeNew chains these: it fetches an access token through GetHeader, posts the code
 * request through Post, and writes the returned bytes to disk.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace COSystemLib.Base
{
    /// <summary>
    /// 调用外部 HTTP 接口
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>GET 请求：url 后接查询串 data（可空），带请求头 headers，返回应答正文（UTF-8）</summary>
        public static string GetHeader(string url, string data, Dictionary<string, string> headers)
        {
            // Data is appended as given, so the caller must URL-encode it. '&' is used when the
            // url already has a query: "a?x=1" with data "y=2" gives "a?x=1&y=2".
            if (!string.IsNullOrEmpty(data)) url += (url.Contains("?") ? "&" : "?") + data;
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "GET";
            req.Timeout = 30000;
            if (headers != null)
                foreach (KeyValuePair<string, string> h in headers) req.Headers[h.Key] = h.Value;
            // GetResponse throws WebException on a non-success status or a timeout, so failures
            // arrive as exceptions rather than as reply text.
            using (WebResponse resp = req.GetResponse())
            using (StreamReader sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                return sr.ReadToEnd();
        }

        /// <summary>POST 请求：请求体 data（表单串或 JSON，UTF-8），带请求头 headers，返回应答正文（UTF-8）</summary>
        public static string PostHeader(string url, string data, Dictionary<string, string> headers)
        {
            using (WebResponse resp = Post(url, data, headers))
            using (StreamReader sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                return sr.ReadToEnd();
        }

        /// <summary>
        /// 生成小程序码并存到 savePath：page 为小程序页面，scene 为页面参数。
        /// 先以 appidString/appsecretString 取 access_token（WeChatApiUrl 下 cgi-bin/token），再调 wxa/getwxacodeunlimit 取图片；微信答错误（JSON）时抛出
        /// </summary>
        public static void CreateSaveQRCodeNew(string savePath, string page, string scene)
        {
            string api = System.Configuration.ConfigurationManager.AppSettings["WeChatApiUrl"] ?? string.Empty;
            // The trailing slash lets the relative endpoint paths below be appended directly.
            if (!api.EndsWith("/")) api += "/";
            string tokenJson = GetHeader(api + "cgi-bin/token", "grant_type=client_credential&appid=" + System.Web.HttpUtility.UrlEncode(System.Configuration.ConfigurationManager.AppSettings["appidString"])
                + "&secret=" + System.Web.HttpUtility.UrlEncode(System.Configuration.ConfigurationManager.AppSettings["appsecretString"]), null);
            string token = (string)Newtonsoft.Json.Linq.JObject.Parse(tokenJson)["access_token"];
            if (string.IsNullOrEmpty(token)) throw new WebException("取 access_token 失败：" + tokenJson);
            string body = Newtonsoft.Json.JsonConvert.SerializeObject(new { scene = scene, page = page });
            using (WebResponse resp = Post(api + "wxa/getwxacodeunlimit?access_token=" + token, body, null))
            using (MemoryStream ms = new MemoryStream())
            {
                resp.GetResponseStream().CopyTo(ms);
                // The endpoint replies with image bytes on success and a JSON error otherwise, so
                // the content type decides. The body is buffered first so the error text can be
                // put into the exception.
                if ((resp.ContentType ?? string.Empty).Contains("json"))
                    throw new WebException("生成小程序码失败：" + Encoding.UTF8.GetString(ms.ToArray()));
                File.WriteAllBytes(savePath, ms.ToArray());
            }
        }

        private static WebResponse Post(string url, string data, Dictionary<string, string> headers)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "POST";
            req.Timeout = 30000;
            string text = data ?? string.Empty;
            // The content type is chosen from the first character. A body starting with '{' is
            // sent as JSON; anything else, including an empty body, is sent as a form post.
            req.ContentType = text.StartsWith("{") ? "application/json" : "application/x-www-form-urlencoded";
            if (headers != null)
                foreach (KeyValuePair<string, string> h in headers) req.Headers[h.Key] = h.Value;
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            // ContentLength must be set before GetRequestStream is called, and it counts UTF-8
            // bytes, not characters.
            req.ContentLength = bytes.Length;
            using (Stream s = req.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
            // The caller owns the returned response and must dispose it, as PostHeader and
            // CreateSaveQRCodeNew do with using.
            return req.GetResponse();
        }
    }
}
