/*
 * Shows the payment page for a material order picked by the "bid" query value. The page fills in
 * the material name, price and company. A paid order (Status 1) shows the paid panel and hides the
 * image. Otherwise the page requests a native payment URL for the discounted amount and points the
 * image at a QR-code page carrying that URL.
 */
using System;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using COSystemLib.Base;
using WxPayAPI;
using RegisterManager.CompanyMember;

namespace RalleDex.WXPay
{
    public class MaterialPayment : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlGenericControl MaterialName;
        protected HtmlGenericControl PriceCount;
        protected HtmlGenericControl CompanyName;
        protected Image ImagePay;
        protected HtmlGenericControl divPayStatus;
        MaterialOrder bllOrder = new MaterialOrder();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                string sOrderBookID = Request.QueryString["bid"];
                DataTable dt = bllOrder.GetMaterialOrderBook(sOrderBookID);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    MaterialName.InnerText = dr["MaterialName"].CNullToStr();
                    PriceCount.InnerText = dr["PayPrice"].CNullToStr();
                    CompanyName.InnerText = dr["SCompanyName"].CNullToStr();
                    int PayStatus = dr["Status"].CNullToInt();
                    if (PayStatus == 1)
                    {
                        divPayStatus.Visible = true;
                        ImagePay.Visible = false;
                    }
                    else
                    {
                        // The amount due after the discount, sent to GetPayUrl2 in cents, e.g.
                        // 80.00 minus 5.00 gives 7500.
                        decimal PriceCount = dr["PayPrice"].CNullToDec() - dr["DiscountPrice"].CNullToDec();
                        string MaterialName = dr["MaterialName"].CNullToStr();
                        // The seed is "1057" plus the order ID padded to six digits, e.g. 42 gives
                        // "1057000042".
                        string TradeNo = WxPayApi.GenerateOutTradeNo("1057" + sOrderBookID.PadLeft(6, '0'));
                        NativePay nativePay = new NativePay();
                        WxPayData unifiedOrderResult = nativePay.GetPayUrl2(sOrderBookID, (PriceCount * 100).CNullToInt(), TradeNo, MaterialName);
                        string GoodsCode = unifiedOrderResult.GetValue("code_url").CNullToStr();
                        // UrlEncode keeps the whole code_url as a single data query value.
                        ImagePay.ImageUrl = "demo/MakeQRCode.aspx?data=" + System.Web.HttpUtility.UrlEncode(GoodsCode);
                    }
                }
            }
        }
    }
}
