/*
 * Sends requests to the payment API. Each public call first checks its required fields. Call, or
 * DownloadBill directly, then signs the data with the configured app id, merchant id, a fresh
 * nonce and an MD5 sign. Post sends it as UTF-8 XML to WxPayConfig.API_URL plus the API path, and
 * the reply is parsed back into WxPayData. The caller's WxPayData is changed in place and gains
 * notify_url, spbill_create_ip and the signing fields. Network failures arrive as WxPayException,
 * and the remaining helpers build order numbers, timestamps and nonces.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace WxPayAPI
{
    /// <summary>
    /// 微信支付接口：统一下单、查询订单、下载对账单；向 WxPayConfig.API_URL 发送签名的 XML
    /// </summary>
    public class WxPayApi
    {
        /// <summary>统一下单（out_trade_no、body、total_fee、trade_type 必填，JSAPI 还需 openid）</summary>
        public static WxPayData UnifiedOrder(WxPayData inputObj, int timeOut = 6)
        {
            // These checks throw before anything is signed or sent. IsSet treats a key holding
            // null as missing.
            if (!inputObj.IsSet("out_trade_no")) throw new WxPayException("缺少统一支付接口必填参数out_trade_no！");
            if (!inputObj.IsSet("body")) throw new WxPayException("缺少统一支付接口必填参数body！");
            if (!inputObj.IsSet("total_fee")) throw new WxPayException("缺少统一支付接口必填参数total_fee！");
            if (!inputObj.IsSet("trade_type")) throw new WxPayException("缺少统一支付接口必填参数trade_type！");
            if (inputObj.GetValue("trade_type").ToString() == "JSAPI" && !inputObj.IsSet("openid"))
                throw new WxPayException("统一支付接口中，缺少必填参数openid！trade_type为JSAPI时，openid为必填参数！");
            // A notify_url set by the caller is kept. Only a missing one takes the configured
            // WxPayConfig.NOTIFY_URL.
            if (!inputObj.IsSet("notify_url")) inputObj.SetValue("notify_url", WxPayConfig.NOTIFY_URL);
            // This always overwrites spbill_create_ip with the loopback address, whatever the
            // caller set.
            inputObj.SetValue("spbill_create_ip", "127.0.0.1");
            return Call("pay/unifiedorder", inputObj, timeOut);
        }

        /// <summary>查询订单（transaction_id 或 out_trade_no）</summary>
        public static WxPayData OrderQuery(WxPayData inputObj, int timeOut = 6)
        {
            if (!inputObj.IsSet("out_trade_no") && !inputObj.IsSet("transaction_id"))
                throw new WxPayException("订单查询接口中，out_trade_no、transaction_id至少填一个！");
            return Call("pay/orderquery", inputObj, timeOut);
        }

        /// <summary>下载对账单（bill_date 必填）；成功时对账单文本在 result 中</summary>
        public static WxPayData DownloadBill(WxPayData inputObj, int timeOut = 6)
        {
            if (!inputObj.IsSet("bill_date")) throw new WxPayException("对账单接口中，缺少必填参数bill_date！");
            // This signs and posts itself instead of using Call, because a successful bill
            // download answers with plain text that FromXml cannot parse.
            Sign(inputObj);
            string response = Post(inputObj.ToXml(), "pay/downloadbill", timeOut);
            WxPayData result = new WxPayData();
            // Only a reply beginning exactly with <xml> is parsed, and signature checking follows
            // the FromXml rules. Any other text is stored whole under the key result.
            if (response.StartsWith("<xml>"))
                result.FromXml(response);
            else
                result.SetValue("result", response);
            return result;
        }

        /// <summary>商户订单号：前缀 + 时间 + 三位随机数</summary>
        public static string GenerateOutTradeNo(string prefix)
        {
            // Random.Next(999) gives 0 to 998, padded to three digits. For example, 7 becomes 007,
            // so the suffix runs from 000 to 998.
            return prefix + DateTime.Now.ToString("yyyyMMddHHmmss") + new Random().Next(999).ToString("000");
        }

        public static string GenerateOutTradeNo()
        {
            return GenerateOutTradeNo(WxPayConfig.MCHID);
        }

        public static string GenerateTimeStamp()
        {
            // Whole seconds since the Unix epoch in UTC, written as a decimal string.
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
        }

        public static string GenerateNonceStr()
        {
            // The N format gives 32 lowercase hex digits without hyphens.
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// appid, mch_id and nonce_str must be set before MakeSign, because the sign covers every
        /// non-empty field except sign itself. This also means a stale sign left in the data does
        /// not affect the new one.
        /// </summary>
        private static void Sign(WxPayData inputObj)
        {
            inputObj.SetValue("appid", WxPayConfig.APPID);
            inputObj.SetValue("mch_id", WxPayConfig.MCHID);
            inputObj.SetValue("nonce_str", GenerateNonceStr());
            inputObj.SetValue("sign", inputObj.MakeSign());
        }

        private static WxPayData Call(string api, WxPayData inputObj, int timeOut)
        {
            Sign(inputObj);
            string response = Post(inputObj.ToXml(), api, timeOut);
            WxPayData result = new WxPayData();
            // FromXml verifies the reply's sign when return_code is SUCCESS and throws
            // WxPayException if it does not match.
            result.FromXml(response);
            return result;
        }

        private static string Post(string xml, string api, int timeOut)
        {
            // API_URL always ends with a slash, so the API path such as pay/orderquery is appended
            // directly.
            string url = WxPayConfig.API_URL + api;
            Log.Debug("WxPayApi", "Post " + url);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            // The timeout argument is in seconds and HttpWebRequest takes milliseconds, so the
            // default 6 becomes 6000.
            request.Timeout = timeOut * 1000;
            request.ContentType = "text/xml";
            byte[] data = Encoding.UTF8.GetBytes(xml);
            // ContentLength is the UTF-8 byte count, not the character count, and it must be set
            // before the request stream is opened.
            request.ContentLength = data.Length;
            try
            {
                using (Stream s = request.GetRequestStream())
                    s.Write(data, 0, data.Length);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader r = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return r.ReadToEnd();
            }
            catch (WebException e)
            {
                // HTTP error statuses and timeouts surface from GetResponse as WebException. They
                // are logged in full and rethrown as WxPayException carrying only the message.
                Log.Error("WxPayApi", e.ToString());
                throw new WxPayException(e.Message);
            }
        }
    }
}
