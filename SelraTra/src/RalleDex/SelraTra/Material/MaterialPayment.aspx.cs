/*
 * Shows a material order's name, listed price and seller company, and turns the order's payable
 * amount into a payment QR code image. This only happens on the first GET, not on postback. The
 * order row is loaded by the bid query value. Its discounted amount, TradeNo and material name go
 * to NativePay.GetPayUrl. The returned payment URL becomes the data query of MakeQRCode.aspx,
 * which the ImagePay control uses as its image source. When no row is found, the labels stay empty
 * and no image is set.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WxPayAPI;
using RegisterManager.CompanyMember;

namespace RalleDex.SelraTra.Material
{
    // 在线付款（微信二维码生成）
    public class MaterialPayment : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected HtmlGenericControl MaterialName;
        protected HtmlGenericControl PriceCount;
        protected HtmlGenericControl CompanyName;
        protected System.Web.UI.WebControls.Image ImagePay;
        private MaterialOrder bllOrder = new MaterialOrder();
        protected void Page_Load(object sender, EventArgs e)
        {
            
            if (!Page.IsPostBack)
            {
                string id = Request.QueryString["bid"];
                string mid = Request.QueryString["mid"];
                DataTable dt = bllOrder.GetMaterialOrderBook(id);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    MaterialName.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(row["MaterialName"]);
                    PriceCount.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(row["PayPrice"]);
                    CompanyName.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(row["SCompanyName"]);
                    // The payable amount is PayPrice minus DiscountPrice, while PriceCount above
                    // shows PayPrice before the discount; e.g. 120.50 - 20.00 = 100.50.
                    decimal tmpPayPrice = COSystemLib.Base.PublicFuction.CNullToDec(row["PayPrice"]) - COSystemLib.Base.PublicFuction.CNullToDec(row["DiscountPrice"]);

                    string product_name = COSystemLib.Base.PublicFuction.CNullToStr(row["MaterialName"]);

                    string out_trade_no = COSystemLib.Base.PublicFuction.CNullToStr(row["TradeNo"]);//唯一的编号
                    string notifyUrlSpec = Request.Url.ToString().Substring(0, Request.Url.ToString().IndexOf("SelraTra")) + "WXPay/demo/NativeNotifyPage.aspx";//异步通知url
                    NativePay NATIVE = new NativePay();
                    // The amount is passed as a whole number of the smallest currency unit: 100.50
                    // × 100 = 10050.
                    string url = NATIVE.GetPayUrl(id, COSystemLib.Base.PublicFuction.CNullToInt(tmpPayPrice * 100), out_trade_no, product_name);

                    // UrlEncode keeps the payment URL's own ? and & characters from splitting the
                    // data parameter.
                    ImagePay.ImageUrl = "../../WXPay/demo/MakeQRCode.aspx?data=" + HttpUtility.UrlEncode(url); 
                }
            }
        }


    }
}
