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
            if (!string.IsNullOrEmpty(data)) url += (url.Contains("?") ? "&" : "?") + data;
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "GET";
            req.Timeout = 30000;
            if (headers != null)
                foreach (KeyValuePair<string, string> h in headers) req.Headers[h.Key] = h.Value;
            using (WebResponse resp = req.GetResponse())
            using (StreamReader sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                return sr.ReadToEnd();
        }
    }
}
