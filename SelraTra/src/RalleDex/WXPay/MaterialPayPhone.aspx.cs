/*
 * Prepares a WeChat JSAPI payment for one material order. On the first load it looks up the order
 * by the bookid query value and builds a JsApiPay request from the order's price and the session's
 * WXID. It then calls GetUnifiedOrderResult and GetJsApiParameters, keeping the result in
 * wxJsApiParam for the page markup. Missing data or a thrown exception instead writes a link back
 * to the order page with the book id encrypted.
 */
using System;
using System.Data;
using System.Web.UI.HtmlControls;
using RegisterManager.CompanyMember;
using COSystemLib.Base;
using WxPayAPI;

namespace RalleDex.WXPay
{
    public class MaterialPayPhone : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm Form1;
        private string _wxJsApiParam;
        public int BookID = 0;
        /// <summary>
        /// Stays unset when InitData takes either error branch.
        /// </summary>
        public string wxJsApiParam //微信支付所需的实参
        {
            get { return _wxJsApiParam;}
            set { _wxJsApiParam = value;}
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request runs InitData, so postbacks do not build a new payment
            // request.
            if (!IsPostBack)
            {
                InitData();
            }
        }
        protected void InitData()
        {
            BookID = PublicFuction.CNullToInt(Request.QueryString["bookid"]);
            JsApiPay jsApiPay = new JsApiPay(this);
            // Book id 42 is padded to "1057000042" before it is passed to GenerateOutTradeNo.
            jsApiPay.out_trade_no = WxPayApi.GenerateOutTradeNo("1057" + BookID.ToString().PadLeft(6, '0'));
            jsApiPay.openid = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WXID"]);
            MaterialOrder bllOrder = new MaterialOrder();
            DataTable dt = bllOrder.GetMaterialOrderBookByID(BookID.ToString());
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                // Amount in cents: a PayPrice of 12.50 minus a DiscountPrice of 2.50 gives 10.00,
                // and times 100 that is 1000.
                jsApiPay.total_fee = ((PublicFuction.CNullToDec(dt.Rows[0]["PayPrice"]) - PublicFuction.CNullToDec(dt.Rows[0]["DiscountPrice"])) * 100).CNullToInt();//总金额
                jsApiPay.goods_tag = PublicFuction.CNullToStr(dt.Rows[0]["MaterialName"]);//商品标记
            }
            // A fee below one cent is rejected here, for example when the discount equals the
            // price.
            if (string.IsNullOrEmpty(jsApiPay.openid) || string.IsNullOrEmpty(jsApiPay.goods_tag) || jsApiPay.total_fee < 1)
            {
                Response.Write("<a href=\"../Mobile/Material/MaterialBookShowNorsalix.aspx?BID=" + Server.UrlEncode(PublicFuction.Encrypt(BookID.ToString())) + "\" style='color:#FF0000;font-size:20px'>页面传参出错,点击返回重试</a>");
            }
            else
            {
                try
                {
                    WxPayData unifiedOrderResult = jsApiPay.GetUnifiedOrderResult();
                    wxJsApiParam = jsApiPay.GetJsApiParameters();
                }
                catch (Exception)
                {
                    Response.Write("<a href=\"../Mobile/Material/MaterialBookShowNorsalix.aspx?BID=" + Server.UrlEncode(PublicFuction.Encrypt(BookID.ToString())) + "\" style='color:#FF0000;font-size:20px'>下单失败，点击返回重试</a>");
                }
            }
        }
    }
}
