/*
 * Builds a NATIVE (scan-to-pay) unified order and sends it through WxPayApi.UnifiedOrder.
 * GetPayUrl2 returns the whole reply, and GetPayUrl keeps only its code_url.
 */
namespace WxPayAPI
{
    /// <summary>
    /// 扫码（NATIVE）支付：统一下单取得二维码链接 code_url
    /// </summary>
    public class NativePay
    {
        /// <summary>统一下单，返回二维码链接</summary>
        public string GetPayUrl(string productId, int total_fee, string out_trade_no, string body)
        {
            // A reply without code_url, such as a failed order, gives an empty string here rather
            // than null.
            return (GetPayUrl2(productId, total_fee, out_trade_no, body).GetValue("code_url") ?? string.Empty).ToString();
        }

        /// <summary>统一下单，返回应答（code_url 为二维码链接）</summary>
        public WxPayData GetPayUrl2(string productId, int total_fee, string out_trade_no, string body)
        {
            WxPayData data = new WxPayData();
            data.SetValue("body", body);
            data.SetValue("attach", body);
            // A null or empty out_trade_no is replaced by one from WxPayApi.GenerateOutTradeNo,
            // which starts with the merchant id.
            data.SetValue("out_trade_no", string.IsNullOrEmpty(out_trade_no) ? WxPayApi.GenerateOutTradeNo() : out_trade_no);
            // total_fee is kept as an int, so ToXml writes it without a CDATA wrapper.
            data.SetValue("total_fee", total_fee);
            // Both times are local server time in yyyyMMddHHmmss, and the expiry is ten minutes
            // after the start.
            data.SetValue("time_start", System.DateTime.Now.ToString("yyyyMMddHHmmss"));
            data.SetValue("time_expire", System.DateTime.Now.AddMinutes(10).ToString("yyyyMMddHHmmss"));
            data.SetValue("goods_tag", body);
            data.SetValue("trade_type", "NATIVE");
            data.SetValue("product_id", productId);
            WxPayData result = WxPayApi.UnifiedOrder(data);
            Log.Info(GetType().ToString(), "Get native pay mode 2 url : " + result.GetValue("code_url"));
            return result;
        }
    }
}
