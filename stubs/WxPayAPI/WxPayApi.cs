// Stand-in for WxPayAPI.WxPayApi, NativePay and JsApiPay of the WeChat Pay SDK. Nothing is sent anywhere:
// a unified order answers with a code URL naming the trade number, every order query answers NOTPAY and the
// statement lists no trades, unless a test has marked a trade paid in this process (MarkPaid).
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Web.UI;

namespace WxPayAPI
{
    public class WxPayApi
    {
        private static readonly ConcurrentDictionary<string, int> Paid = new ConcurrentDictionary<string, int>();

        /// <summary>Test hook: marks a trade paid with the given amount (fen).</summary>
        public static void MarkPaid(string outTradeNo, int totalFee) { Paid[outTradeNo] = totalFee; }

        public static string GenerateOutTradeNo(string prefix)
        {
            return prefix + DateTime.Now.ToString("yyyyMMddHHmmss") + new Random().Next(999).ToString("000");
        }

        public static string GenerateNonceStr() { return Guid.NewGuid().ToString("N"); }

        public static string GenerateTimeStamp()
        {
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
        }

        private static WxPayData Fail(string msg)
        {
            WxPayData r = new WxPayData();
            r.SetValue("return_code", "FAIL");
            r.SetValue("return_msg", msg);
            return r;
        }

        public static WxPayData UnifiedOrder(WxPayData input, int timeOut = 6)
        {
            foreach (string key in new[] { "out_trade_no", "body", "total_fee", "trade_type" })
                if (!input.IsSet(key) || Convert.ToString(input.GetValue(key)) == "")
                    throw new WxPayException("缺少统一支付接口必填参数" + key + "！");
            string tradeNo = Convert.ToString(input.GetValue("out_trade_no"));
            WxPayData r = new WxPayData();
            r.SetValue("return_code", "SUCCESS");
            r.SetValue("result_code", "SUCCESS");
            r.SetValue("trade_type", input.GetValue("trade_type"));
            r.SetValue("prepay_id", "wx" + tradeNo);
            r.SetValue("code_url", "weixin://wxpay/bizpayurl?pr=" + Uri.EscapeDataString(tradeNo));
            return r;
        }

        public static WxPayData OrderQuery(WxPayData input, int timeOut = 6)
        {
            string tradeNo = Convert.ToString(input.GetValue("out_trade_no"));
            int fee;
            WxPayData r = new WxPayData();
            r.SetValue("return_code", "SUCCESS");
            r.SetValue("result_code", "SUCCESS");
            r.SetValue("out_trade_no", tradeNo);
            r.SetValue("trade_state", Paid.TryGetValue(tradeNo, out fee) ? "SUCCESS" : "NOTPAY");
            if (Paid.ContainsKey(tradeNo)) r.SetValue("total_fee", fee);
            return r;
        }

        /// <summary>对账单：本进程中标记为已支付的交易（bill_type ALL/SUCCESS）</summary>
        public static WxPayData DownloadBill(WxPayData input, int timeOut = 6)
        {
            if (!input.IsSet("bill_date")) throw new WxPayException("对账单接口中，缺少必填参数bill_date！");
            string type = Convert.ToString(input.GetValue("bill_type"));
            if (Paid.IsEmpty || type == "REFUND" || type == "RECHARGE_REFUND")
                return Fail("No Bill Exist");
            StringBuilder sb = new StringBuilder("商户订单号,总金额,交易状态\n");
            foreach (var kv in Paid)
                sb.AppendFormat("`{0},`{1:0.00},`SUCCESS\n", kv.Key, kv.Value / 100m);
            WxPayData r = new WxPayData();
            r.SetValue("result", sb.ToString());
            return r;
        }
    }

    public class NativePay
    {
        private static WxPayData Order(string productId, int totalFee, string outTradeNo, string body)
        {
            WxPayData data = new WxPayData();
            data.SetValue("body", body ?? "");
            data.SetValue("out_trade_no", outTradeNo ?? "");
            data.SetValue("total_fee", totalFee);
            data.SetValue("trade_type", "NATIVE");
            data.SetValue("product_id", productId ?? "");
            return WxPayApi.UnifiedOrder(data);
        }

        /// <summary>模式二：统一下单，返回二维码内容 code_url</summary>
        public string GetPayUrl(string productId, int totalFee, string outTradeNo, string body)
        {
            return Convert.ToString(Order(productId, totalFee, outTradeNo, body).GetValue("code_url"));
        }

        /// <summary>模式二：统一下单，返回下单结果</summary>
        public WxPayData GetPayUrl2(string productId, int totalFee, string outTradeNo, string body)
        {
            return Order(productId, totalFee, outTradeNo, body);
        }
    }

    public class JsApiPay
    {
        public Page page { get; set; }
        public string openid { get; set; }
        public string access_token { get; set; }
        public int total_fee { get; set; }
        public string goods_tag { get; set; }
        public string out_trade_no { get; set; }
        public WxPayData unifiedOrderResult { get; set; }

        public JsApiPay(Page page) { this.page = page; }

        public WxPayData GetUnifiedOrderResult()
        {
            WxPayData data = new WxPayData();
            data.SetValue("body", goods_tag ?? "");
            data.SetValue("out_trade_no", string.IsNullOrEmpty(out_trade_no) ? WxPayApi.GenerateOutTradeNo("") : out_trade_no);
            data.SetValue("total_fee", total_fee);
            data.SetValue("goods_tag", goods_tag ?? "");
            data.SetValue("trade_type", "JSAPI");
            data.SetValue("openid", openid ?? "");
            unifiedOrderResult = WxPayApi.UnifiedOrder(data);
            return unifiedOrderResult;
        }

        public string GetJsApiParameters()
        {
            WxPayData p = new WxPayData();
            p.SetValue("timeStamp", WxPayApi.GenerateTimeStamp());
            p.SetValue("nonceStr", WxPayApi.GenerateNonceStr());
            p.SetValue("package", "prepay_id=" + unifiedOrderResult.GetValue("prepay_id"));
            p.SetValue("signType", "MD5");
            return p.ToJson();
        }
    }
}
