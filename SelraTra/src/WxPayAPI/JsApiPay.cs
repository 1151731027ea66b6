/*
 * Wraps one JSAPI payment for WeChat Pay. The caller sets openid, total_fee, goods_tag and
 * optionally out_trade_no, then calls GetUnifiedOrderResult, which places the unified order and
 * stores the response in unifiedOrderResult. GetJsApiParameters must come after that call, because
 * it reads appid and prepay_id from the stored response to build the signed JSON handed to the
 * page.
 */
using System;
using System.Web.UI;

namespace WxPayAPI
{
    /// <summary>
    /// 公众号（JSAPI）支付：统一下单，生成页面调起支付所需的参数
    /// </summary>
    public class JsApiPay
    {
        private Page page { get; set; }
        public string openid { get; set; }
        public string access_token { get; set; }
        public int total_fee { get; set; }
        public string goods_tag { get; set; }
        /// <summary>商户订单号，不设置时下单时生成</summary>
        public string out_trade_no { get; set; }
        public WxPayData unifiedOrderResult { get; set; }

        public JsApiPay(Page page)
        {
            this.page = page;
        }

        /// <summary>统一下单；返回的应答中另记下 out_trade_no 与 goods_tag</summary>
        public WxPayData GetUnifiedOrderResult()
        {
            // The generated order number is kept in the property, so repeated calls reuse it.
            if (string.IsNullOrEmpty(out_trade_no))
                out_trade_no = WxPayApi.GenerateOutTradeNo();
            WxPayData data = new WxPayData();
            // When goods_tag is empty, the body falls back to "资料征订" (materials subscription).
            data.SetValue("body", string.IsNullOrEmpty(goods_tag) ? "资料征订" : goods_tag);
            data.SetValue("attach", goods_tag ?? string.Empty);
            data.SetValue("out_trade_no", out_trade_no);
            data.SetValue("total_fee", total_fee);
            data.SetValue("time_start", DateTime.Now.ToString("yyyyMMddHHmmss"));
            // The validity window is ten minutes from now in yyyyMMddHHmmss form; for example, a
            // start at 09:55:00 expires at 10:05:00.
            data.SetValue("time_expire", DateTime.Now.AddMinutes(10).ToString("yyyyMMddHHmmss"));
            data.SetValue("goods_tag", goods_tag ?? string.Empty);
            data.SetValue("trade_type", "JSAPI");
            data.SetValue("openid", openid ?? string.Empty);

            WxPayData result = WxPayApi.UnifiedOrder(data);
            // A response that lacks appid, or whose prepay_id is missing or empty, is logged and
            // thrown as WxPayException, and unifiedOrderResult is left unchanged.
            if (!result.IsSet("appid") || !result.IsSet("prepay_id") || result.GetValue("prepay_id").ToString() == "")
            {
                Log.Error(GetType().ToString(), "UnifiedOrder response error!");
                throw new WxPayException("UnifiedOrder response error!");
            }
            // Copies the order number and tag into the response so they sit alongside prepay_id
            // for later readers.
            result.SetValue("out_trade_no", out_trade_no);
            result.SetValue("goods_tag", goods_tag ?? string.Empty);
            unifiedOrderResult = result;
            return result;
        }

        /// <summary>页面 WeixinJSBridge.invoke('getBrandWCPayRequest', ...) 的参数（JSON）</summary>
        public string GetJsApiParameters()
        {
            WxPayData jsApiParam = new WxPayData();
            jsApiParam.SetValue("appId", unifiedOrderResult.GetValue("appid"));
            jsApiParam.SetValue("timeStamp", WxPayApi.GenerateTimeStamp());
            jsApiParam.SetValue("nonceStr", WxPayApi.GenerateNonceStr());
            jsApiParam.SetValue("package", "prepay_id=" + unifiedOrderResult.GetValue("prepay_id"));
            jsApiParam.SetValue("signType", "MD5");
            // MakeSign covers the fields set so far, so paySign has to be added last, after
            // signType MD5.
            jsApiParam.SetValue("paySign", jsApiParam.MakeSign());
            return jsApiParam.ToJson();
        }
    }
}
