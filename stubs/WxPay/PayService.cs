// Stand-in for the WeChat Pay merchant API service (api.mch.weixin.qq.com): /pay/unifiedorder, /pay/orderquery,
// /pay/downloadbill, answering in WeChat Pay's XML. Every order it takes stays unpaid (trade_state NOTPAY);
// only a call to /standin/pay?out_trade_no=... or ?prepay_id=... (which a test makes itself) records a payment as paid.
// Requests and answers are signed with the MD5 key of appSettings WxPayKey, as the service does.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml;

namespace WxPayStandIn
{
    /// <summary>
    /// The WeChat Pay service, registered in web.config for the path the site's WxPayApiUrl setting names.
    /// </summary>
    public class PayService : IHttpHandler
    {
        private class Trade
        {
            public string OutTradeNo, Body, TradeType, OpenId, PrepayId, TransactionId;
            public int TotalFee;
            public bool Paid;
            public DateTime PayTime;
        }

        private static readonly Dictionary<string, Trade> Trades = new Dictionary<string, Trade>();
        private static readonly object Lock = new object();

        public bool IsReusable { get { return true; } }

        private static string Key { get { return ConfigurationManager.AppSettings["WxPayKey"] ?? string.Empty; } }

        public void ProcessRequest(HttpContext context)
        {
            string path = context.Request.Path.ToLowerInvariant();
            context.Response.ContentType = "text/xml";
            context.Response.ContentEncoding = Encoding.UTF8;
            if (path.EndsWith("/standin/pay"))
            {
                context.Response.Write(SetPaid(context.Request["out_trade_no"], context.Request["prepay_id"]));
                return;
            }
            string body;
            using (StreamReader r = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = r.ReadToEnd();
            SortedDictionary<string, string> req;
            try { req = Parse(body); }
            catch (XmlException) { context.Response.Write(Fail("XML格式错误")); return; }
            // Only the MD5 signature is checked here, and any sign_type field is ignored, so a
            // request signed with HMAC-SHA256 fails as 签名错误; WeChat Pay also accepts HMAC-SHA256
            // when sign_type names it.
            if (!req.ContainsKey("sign") || req["sign"] != Sign(req))
            {
                context.Response.Write(Fail("签名错误"));
                return;
            }
            if (path.EndsWith("/pay/unifiedorder")) context.Response.Write(UnifiedOrder(req));
            else if (path.EndsWith("/pay/orderquery")) context.Response.Write(OrderQuery(req));
            else if (path.EndsWith("/pay/downloadbill")) context.Response.Write(DownloadBill(req));
            else context.Response.Write(Fail("接口不存在"));
        }

        private static string UnifiedOrder(SortedDictionary<string, string> req)
        {
            // The appid and mch_id only have to be present in this stub, which checks them against
            // no merchant account; WeChat Pay refuses a pair that does not belong together.
            string[] need = { "appid", "mch_id", "out_trade_no", "body", "total_fee", "trade_type", "notify_url" };
            foreach (string n in need)
                if (!req.ContainsKey(n) || req[n].Length == 0) return Fail("缺少参数" + n);
            int fee;
            if (!int.TryParse(req["total_fee"], out fee) || fee < 1) return Fail("total_fee 无效");
            if (req["trade_type"] == "JSAPI" && (!req.ContainsKey("openid") || req["openid"].Length == 0)) return Fail("JSAPI 支付必须传 openid");
            Trade t;
            lock (Lock)
            {
                if (Trades.TryGetValue(req["out_trade_no"], out t))
                {
                    if (t.Paid) return Answer(req, "FAIL", "ORDERPAID", "该订单已支付", null);
                }
                else
                {
                    t = new Trade { OutTradeNo = req["out_trade_no"], PrepayId = "wx" + Guid.NewGuid().ToString("N") };
                    Trades[t.OutTradeNo] = t;
                }
                t.Body = req["body"];
                t.TotalFee = fee;
                t.TradeType = req["trade_type"];
                t.OpenId = req.ContainsKey("openid") ? req["openid"] : string.Empty;
            }
            SortedDictionary<string, string> a = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "trade_type", t.TradeType },
                { "prepay_id", t.PrepayId },
            };
            if (t.TradeType == "NATIVE") a["code_url"] = "weixin://wxpay/bizpayurl?pr=" + t.PrepayId.Substring(2, 10);
            return Answer(req, "SUCCESS", null, null, a);
        }

        private static string OrderQuery(SortedDictionary<string, string> req)
        {
            // Orders are looked up only by out_trade_no; a query that gives only transaction_id
            // finds nothing here, though WeChat Pay accepts transaction_id in its place.
            string no = req.ContainsKey("out_trade_no") ? req["out_trade_no"] : string.Empty;
            Trade t;
            lock (Lock)
                Trades.TryGetValue(no, out t);
            if (t == null) return Answer(req, "FAIL", "ORDERNOTEXIST", "此交易订单号不存在", null);
            SortedDictionary<string, string> a = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "out_trade_no", t.OutTradeNo },
                { "trade_type", t.TradeType },
                { "total_fee", t.TotalFee.ToString(CultureInfo.InvariantCulture) },
                { "trade_state", t.Paid ? "SUCCESS" : "NOTPAY" },
                { "trade_state_desc", t.Paid ? "支付成功" : "订单未支付" },
            };
            if (t.Paid)
            {
                a["transaction_id"] = t.TransactionId;
                a["time_end"] = t.PayTime.ToString("yyyyMMddHHmmss");
                if (t.OpenId.Length > 0) a["openid"] = t.OpenId;
            }
            return Answer(req, "SUCCESS", null, null, a);
        }

        /// <summary>对账单：当日已支付的交易，CSV 文本（每字段前加 `）；没有交易时回 No Bill Exist</summary>
        private static string DownloadBill(SortedDictionary<string, string> req)
        {
            DateTime day;
            if (!req.ContainsKey("bill_date") || !DateTime.TryParseExact(req["bill_date"], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
                return "<xml><return_code><![CDATA[FAIL]]></return_code><return_msg><![CDATA[invalid bill_date]]></return_msg></xml>";
            string type = req.ContainsKey("bill_type") ? req["bill_type"] : "ALL";
            List<Trade> list;
            lock (Lock)
                list = Trades.Values.Where(t => t.Paid && t.PayTime.Date == day && (type == "ALL" || type == "SUCCESS")).OrderBy(t => t.PayTime).ToList();
            if (list.Count == 0)
                return "<xml><return_code><![CDATA[FAIL]]></return_code><return_msg><![CDATA[No Bill Exist]]></return_msg><error_code><![CDATA[20002]]></error_code></xml>";
            // The stub's bill has only these ten columns, fewer than WeChat Pay's bill, and it has
            // no refund rows, so a bill_type other than ALL or SUCCESS always gives No Bill Exist.
            StringBuilder sb = new StringBuilder("交易时间,公众账号ID,商户号,微信订单号,商户订单号,用户标识,交易类型,交易状态,总金额,商品名称\r\n");
            decimal total = 0;
            foreach (Trade t in list)
            {
                decimal yuan = t.TotalFee / 100m;
                total += yuan;
                sb.Append(string.Join(",", new[] { t.PayTime.ToString("yyyy-MM-dd HH:mm:ss"), req["appid"], req["mch_id"], t.TransactionId, t.OutTradeNo,
                    t.OpenId, t.TradeType, "SUCCESS", yuan.ToString("f2", CultureInfo.InvariantCulture), t.Body }.Select(f => "`" + f))).Append("\r\n");
            }
            sb.Append("总交易单数,总交易额\r\n`").Append(list.Count).Append(",`").Append(total.ToString("f2", CultureInfo.InvariantCulture)).Append("\r\n");
            return sb.ToString();
        }

        private static string SetPaid(string outTradeNo, string prepayId)
        {
            lock (Lock)
            {
                Trade t = Trades.Values.FirstOrDefault(x => x.OutTradeNo == outTradeNo || (!string.IsNullOrEmpty(prepayId) && x.PrepayId == prepayId));
                if (t == null)
                    return "<xml><return_code><![CDATA[FAIL]]></return_code><return_msg><![CDATA[ORDERNOTEXIST]]></return_msg></xml>";
                t.Paid = true;
                t.PayTime = DateTime.Now;
                t.TransactionId = "42" + DateTime.Now.ToString("yyyyMMddHHmmss") + new Random().Next(100000, 999999);
                return "<xml><return_code><![CDATA[SUCCESS]]></return_code><transaction_id><![CDATA[" + t.TransactionId + "]]></transaction_id></xml>";
            }
        }

        private static string Answer(SortedDictionary<string, string> req, string result, string errCode, string errDes, SortedDictionary<string, string> more)
        {
            SortedDictionary<string, string> a = more ?? new SortedDictionary<string, string>(StringComparer.Ordinal);
            a["return_code"] = "SUCCESS";
            a["return_msg"] = "OK";
            a["appid"] = req.ContainsKey("appid") ? req["appid"] : string.Empty;
            a["mch_id"] = req.ContainsKey("mch_id") ? req["mch_id"] : string.Empty;
            a["nonce_str"] = Guid.NewGuid().ToString("N");
            a["result_code"] = result;
            if (errCode != null) { a["err_code"] = errCode; a["err_code_des"] = errDes; }
            a["sign"] = Sign(a);
            return ToXml(a);
        }

        private static string Fail(string msg)
        {
            return "<xml><return_code><![CDATA[FAIL]]></return_code><return_msg><![CDATA[" + msg + "]]></return_msg></xml>";
        }

        private static SortedDictionary<string, string> Parse(string xml)
        {
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);
            SortedDictionary<string, string> d = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (XmlNode n in doc.DocumentElement.ChildNodes)
                if (n.NodeType == XmlNodeType.Element) d[n.Name] = n.InnerText;
            return d;
        }

        private static string ToXml(SortedDictionary<string, string> d)
        {
            StringBuilder sb = new StringBuilder("<xml>");
            foreach (var kv in d) sb.Append('<').Append(kv.Key).Append("><![CDATA[").Append(kv.Value).Append("]]></").Append(kv.Key).Append('>');
            return sb.Append("</xml>").ToString();
        }

        /// <summary>MD5 签名：非空参数按名排序拼接，加 key，转大写</summary>
        private static string Sign(SortedDictionary<string, string> d)
        {
            string s = string.Join("&", d.Where(kv => kv.Key != "sign" && kv.Value.Length > 0).Select(kv => kv.Key + "=" + kv.Value)) + "&key=" + Key;
            using (MD5 md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("X2")));
        }
    }
}
