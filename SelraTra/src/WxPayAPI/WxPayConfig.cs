/*
 * Supplies the merchant settings used by signing and posting. Each value is either set directly
 * through its property or read from appSettings on every access. NOTIFY_URL and API_URL turn
 * relative settings into absolute ones against the current HTTP request, and they stay relative
 * when there is no request. A missing setting gives an empty string rather than null.
 */
using System;
using System.Configuration;
using System.Web;

namespace WxPayAPI
{
    /// <summary>
    /// 微信支付商户配置，取自 appSettings：appidString（公众号）、WxPayMchId（商户号）、WxPayKey（签名密钥）、
    /// WxPayApiUrl（支付接口地址，相对地址按当前请求的站点补全）、WxPayNotifyUrl（支付结果通知地址）
    /// </summary>
    public class WxPayConfig
    {
        /// <summary>
        /// These back fields stay null until a property is set. While they are null, the getters
        /// fall back to appSettings, so setting null restores the configured value.
        /// </summary>
        private static string apiUrl, appId, mchId, key;

        /// <summary>以下各项可直接设置（不在站点中调用时），否则取 appSettings</summary>
        public static string APPID { get { return appId ?? ConfigurationManager.AppSettings["appidString"] ?? string.Empty; } set { appId = value; } }
        public static string MCHID { get { return mchId ?? ConfigurationManager.AppSettings["WxPayMchId"] ?? string.Empty; } set { mchId = value; } }
        public static string KEY { get { return key ?? ConfigurationManager.AppSettings["WxPayKey"] ?? string.Empty; } set { key = value; } }
        /// <summary>
        /// There is no setter for this one, so the notify address always comes from appSettings.
        /// </summary>
        public static string NOTIFY_URL { get { return Absolute(ConfigurationManager.AppSettings["WxPayNotifyUrl"] ?? string.Empty); } }

        /// <summary>支付接口地址（以 / 结尾）</summary>
        public static string API_URL
        {
            get
            {
                string url = apiUrl ?? Absolute(ConfigurationManager.AppSettings["WxPayApiUrl"] ?? string.Empty);
                // A slash is added when the address lacks one. For example, a setting of pay
                // becomes pay/, so WxPayApi can append pay/unifiedorder directly.
                return url.EndsWith("/") ? url : url + "/";
            }
            set { apiUrl = value; }
        }

        private static string Absolute(string url)
        {
            // Relative addresses are resolved against the current request URL the way a browser
            // resolves a link. Outside a request, HttpContext.Current is null and the value is
            // returned unchanged.
            if (url.StartsWith("http://") || url.StartsWith("https://") || HttpContext.Current == null)
                return url;
            return new Uri(HttpContext.Current.Request.Url, url).ToString();
        }
    }
}
