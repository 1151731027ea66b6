/*
 * Shows one material order to a member and records its payment. The first non-postback load reads
 * ID and the decrypted BID from the query string. The "paysuccess" action then calls PaySuccess,
 * and any other action calls InitData. InitData fills the buyer fields from the member matched to
 * the session's WXID, the material price and postage options from ResourceId, and the order
 * details from BookID. For an order awaiting payment it places a unified order and stores the
 * result in session under "WxPayOrder" plus BookID. PaySuccess reads that entry back, so a display
 * request for the same BookID must come first in the same session.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Xml;
using COSystemLib;
using COSystemLib.Ado;
using WxPayAPI;
using Newtonsoft.Json;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using RegisterManagerLib;

namespace RalleDex.WXPay
{
    public class MaterialBookShowNorsalix : System.Web.UI.Page
    {
        protected HtmlGenericControl txtTitle;
        protected HtmlInputHidden hidUnitPrice;
        protected HtmlInputHidden hidPostage;
        protected HtmlInputHidden hidExpressID;
        protected HtmlInputHidden UpType;
        protected HtmlGenericControl CompanyName;
        protected HtmlGenericControl Phone;
        protected HtmlGenericControl PayDate;
        protected HtmlGenericControl TransName;
        protected HtmlGenericControl TransWay;
        protected HtmlGenericControl IsBill;
        protected HtmlInputHidden hidIsBill;
        protected HtmlGenericControl BillTitle;
        protected HtmlGenericControl PostCode1;
        protected HtmlGenericControl ContactMobile1;
        protected HtmlGenericControl ContactName1;
        protected HtmlGenericControl MailAddress1;
        protected HtmlGenericControl MPriceCount;
        protected HtmlGenericControl BPriceCount;
        protected HtmlGenericControl BookNum;
        protected HtmlGenericControl PriceCount;
        protected HtmlGenericControl PayPrice;
        protected HtmlGenericControl ActuralPrice;
        protected HtmlGenericControl sPayStatus;
        protected HtmlGenericControl sCheckRemark;
        protected HtmlButton btnsend;
        protected HtmlButton btnUpdate;
        protected HtmlGenericControl divPay;
        /// <summary>
        /// JSAPI parameters for the page script; set only when the unified order and
        /// GetJsApiParameters both succeed, otherwise it stays null.
        /// </summary>
        private string _wxJsApiParam;
        private WxPayAPI.WxPayData _unifiedOrderResult;
        /// <summary>
        /// Stays 0 unless the ID query value is positive; 0 skips the material section of InitData,
        /// leaving PostJson as "[]".
        /// </summary>
        public int ResourceId = 0;
        public int BookID = 0;
        /// <summary>
        /// PostType of the material; 2 takes the post options from system parameters, any other
        /// value uses the fixed four-option list.
        /// </summary>
        protected int postType = 0;
        /// <summary>
        /// The order's PayStatus: 2 shows the pay panel and 3 shows the update button.
        /// </summary>
        public int PayStatus = 0;
        protected string PostJson = "[]";//邮寄、自提地址
        /// <summary>
        /// A JavaScript array literal of delivery entries, one per Root/Items node of the order's
        /// BookList, or one entry built from the order columns.
        /// </summary>
        protected string BookListJson = "[]";
        public string wxJsApiParam //微信支付所需的实参
        {
            get { return _wxJsApiParam;}
            set { _wxJsApiParam = value;}
        }
        public WxPayAPI.WxPayData unifiedOrderResult //微信下单
        {
            get { return _unifiedOrderResult;}
            set { _unifiedOrderResult = value;}
        }
        MaterialOrder bllOrder = new MaterialOrder();
        SystemParamValue bllParam = new SystemParamValue();
        Member bllMember = new Member();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Only positive values are kept, so a missing or non-numeric ID leaves ResourceId
                // at 0.
                if(Request["ID"].CNullToInt() > 0)
                    this.ResourceId = Request["ID"].CNullToInt();
                if(Request["BID"].Decrypt().CNullToInt() > 0)
                    this.BookID = Request["BID"].Decrypt().CNullToInt();
                // A missing Action becomes an empty string and falls to the default branch.
                string Action = Request["Action"]!=null?Request["Action"].ToString():string.Empty;
                switch (Action)
                {
                    case "paysuccess":
                        this.PaySuccess();
                        break;
                    default:
                        this.InitData();
                        break;
                }
            }
        }
        public void InitData()
        {
            string WeChatID = HttpContext.Current.Session["WXID"].CNullToStr();
            if (WeChatID != "")
            {
                // Single quotes in the WeChat ID are doubled because the value is concatenated
                // into the filter text.
                DataTable dt = bllMember.GetMemberInfo(" and WeChatID='" + WeChatID.Replace("'", "''") + "'");
                if (dt != null && dt.Rows.Count > 0)
                {
                    HttpContext.Current.Session["UserID"] = dt.Rows[0]["ID"].CNullToStr();
                    CompanyName.InnerText = dt.Rows[0]["WorkCompany"].CNullToStr();
                    BillTitle.InnerText = dt.Rows[0]["WorkCompany"].CNullToStr();
                    // Phone falls back to Mobile when the member's Phone column is empty.
                    Phone.InnerText = dt.Rows[0]["Phone"].CNullToStr()=="" ? dt.Rows[0]["Mobile"].CNullToStr() : dt.Rows[0]["Phone"].CNullToStr();
                    TransName.InnerText = dt.Rows[0]["MemberName"].CNullToStr();
                    PayDate.InnerText = DateTime.Now.ToString("yyyy-MM-dd");
                    PostCode1.InnerText = dt.Rows[0]["PostCode"].CNullToStr();
                    ContactName1.InnerText = dt.Rows[0]["MemberName"].CNullToStr();
                    ContactMobile1.InnerText = dt.Rows[0]["Mobile"].CNullToStr();
                    MailAddress1.InnerText = dt.Rows[0]["Address"].CNullToStr();
                }
            }
            if (this.ResourceId > 0)
            {
                DataTable dt1 = this.bllOrder.GetMaterialByID(this.ResourceId.ToString());
                if (dt1 != null && dt1.Rows != null && dt1.Rows.Count > 0)
                {
                    DataRow dr = dt1.Rows[0];
                    txtTitle.InnerText = dr["MaterialName"].CNullToStr();
                    this.postType = dr["PostType"].CNullToInt();
                    hidUnitPrice.Value = dr["UnitPrice"].CNullToDec().ToString("f2");
                    hidPostage.Value = dr["Postage"].CNullToDec().ToString("f2");
                }
                if (postType == 2)
                {
                    DataTable dtt = this.bllParam.queryParam(" and ParamTypeID=10570501");
                    string[] arr = new string[] { "ParamValueID", "ParamValueName", "ParamValue" };
                    PostJson = COSystemLib.Base.PublicFunction.Data3Json(dtt, arr);
                }
                else
                {
                    // Four fixed options with IDs 1–4. Options 2 and 4 cost the material's
                    // postage; options 1 and 3 cost 0.00.
                    PostJson = "[{\"ParamValueID\":1,\"ParamValueName\":\"快递到付\",\"ParamValue\":0.00},{\"ParamValueID\":2,\"ParamValueName\":\"邮寄\",\"ParamValue\":" + hidPostage.Value + "},{\"ParamValueID\":3,\"ParamValueName\":\"自提\",\"ParamValue\":0.00},{\"ParamValueID\":4,\"ParamValueName\":\"快递\",\"ParamValue\":" + hidPostage.Value + "}]";
                }
            }
            if (this.BookID > 0)
            {
                DataTable dt2 = this.bllOrder.GetMaterialOrderBookByID(this.BookID.ToString());
                if (dt2 != null && dt2.Rows != null && dt2.Rows.Count > 0)
                {
                    DataRow dr = dt2.Rows[0];
                    PayStatus = dr["PayStatus"].CNullToInt();
                    // Show ends the response, so an order belonging to another member renders
                    // nothing past this point.
                    if (dr["MemberID"].CNullToStr() != Session["UserID"].CNullToStr())
                        Show();
                    // Order values overwrite the member-derived values set earlier in this method.
                    CompanyName.InnerText = dr["CompanyName"].CNullToStr();
                    Phone.InnerText = dr["Phone"].CNullToStr();
                    PayDate.InnerText = dr["PayDate"].CNullToDate().ToString("yyyy-MM-dd");
                    TransName.InnerText = dr["TransName"].CNullToStr();
                    TransWay.InnerText = GetTransWayName(dr["TransWay"].CNullToInt());
                    BillTitle.InnerText = dr["BillTitle"].CNullToStr();
                    // IsBill 0 shows the invoice-wanted label; any other value shows the
                    // no-invoice label.
                    IsBill.InnerText = dr["IsBill"].CNullToInt() == 0 ? "开具发票" : "不要发票";
                    hidIsBill.Value = dr["IsBill"].CNullToStr();
                    BookNum.InnerText = dr["BookNum"].CNullToStr();
                    PriceCount.InnerText = dr["PayPrice"].CNullToStr();
                    MPriceCount.InnerText = dr["PayPrice"].CNullToStr();
                    BPriceCount.InnerText = dr["PayPrice"].CNullToStr();
                    PayPrice.InnerText = dr["PayPrice"].CNullToStr();
                    ActuralPrice.InnerText = dr["ActuralPrice"].CNullToStr();
                    sPayStatus.InnerText = GetPayStatusName(dr["PayStatus"].CNullToInt());
                    sCheckRemark.InnerText = dr["CheckRemark"].CNullToStr();
                    if (dr["SendStatus"].CNullToInt() == 1)
                    {
                        btnsend.InnerText = "查看快递信息";
                        btnsend.Disabled = false;
                        hidExpressID.Value = dr["ExpressID"].CNullToStr();
                    }
                    if (this.PayStatus == 3)
                    {
                        btnUpdate.Visible = true;
                    }

                    if (this.PayStatus == 2)
                    {
                        divPay.Visible = true;
                        // The amount is in cents after the discount, e.g. PayPrice 100.50 minus
                        // DiscountPrice 10.00 gives 90.50, which becomes 9050.
                        int WxPrice = ((dr["PayPrice"].CNullToDec() - dr["DiscountPrice"].CNullToDec()) * 100).CNullToInt();
                        JsApiPay jsApiPay = new JsApiPay(this);
                        // openid is the WXID session value read at the top of the method; it is
                        // empty when the session has none.
                        jsApiPay.openid = WeChatID;
                        jsApiPay.total_fee = WxPrice;
                        jsApiPay.goods_tag = dr["MaterialName"].CNullToStr();
                        try
                        {
                            unifiedOrderResult = jsApiPay.GetUnifiedOrderResult();
                            // Keyed per order so PaySuccess can find this result for the same
                            // BookID.
                            Session["WxPayOrder" + BookID] = unifiedOrderResult;
                            wxJsApiParam = jsApiPay.GetJsApiParameters();
                        }
                        catch (Exception)
                        {

                            // Any failure hides the pay panel. The session entry may already hold
                            // the result if only GetJsApiParameters failed.
                            divPay.Visible = false;
                        }
                    }
                    string BookList = dr["BookList"].CNullToStr();
                    // An empty or "<Root />" BookList produces one entry from the order columns.
                    // The mail price is what remains after the books, e.g. PayPrice 65 with 3
                    // books at 20 gives EachPrice 60.00 and MailPrice 5.00.
                    if (BookList == null || BookList == "" || BookList == "<Root />")
                    {
                        int BookNum = dr["BookNum"].CNullToInt();
                        decimal UnitPrice = dr["UnitPrice"].CNullToDec();
                        decimal PayPrice = dr["PayPrice"].CNullToDec();
                        // The keys are unquoted, so this is a JavaScript literal rather than
                        // strict JSON; text values go through JavaScriptStringEncode to stay
                        // inside their quotes.
                        BookListJson = "[{MailType:\"" + HttpUtility.JavaScriptStringEncode(dr["MailType"].CNullToStr()) + "\",MailPrice:\"" + (PayPrice - BookNum * UnitPrice).ToString("f2") + "\",PostCode:\"" + HttpUtility.JavaScriptStringEncode(dr["PostCode"].CNullToStr()) + "\",EachPrice:\"" + (BookNum * UnitPrice).ToString("f2") + "\",ContactName:\"" + HttpUtility.JavaScriptStringEncode(dr["ContactName"].CNullToStr()) + "\",ContactMobile:\"" + HttpUtility.JavaScriptStringEncode(dr["Mobile"].CNullToStr()) + "\",MailAddress:\"" + HttpUtility.JavaScriptStringEncode(dr["MailAddress"].CNullToStr()) + "\",BookNum:\"" + BookNum + "\"}]";
                    }
                    else
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(BookList);
                        // Every Items node must carry the MailType, MailPrice, PostCode,
                        // EachPrice, ContactName, ContactMobile and MailAddress children read
                        // below.
                        XmlNodeList nodeList = xmlDoc.SelectNodes("Root/Items");
                        BookListJson = "[";
                        foreach (XmlNode node in nodeList)
                        {
                            int BookNum = 0;
                            XmlNode Node1 = node.SelectSingleNode("BookNum");
                            // Without a BookNum child, the count is the sum of the BookSum
                            // attributes under Item/Book.
                            if (Node1 == null)
                                BookNum = GetBookSum(node);
                            else
                                BookNum = Node1.InnerText.CNullToInt();
                            BookListJson = BookListJson + "{MailType:\"" + HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("MailType").InnerText) + "\",MailPrice:\"" + HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("MailPrice").InnerText) + "\",PostCode:\"" + HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("PostCode").InnerText) + "\",EachPrice:\"" + HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("EachPrice").InnerText) + "\",ContactName:\"" + HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("ContactName").InnerText) + "\",ContactMobile:\"" + HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("ContactMobile").InnerText) + "\",MailAddress:\"" + HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("MailAddress").InnerText) + "\",BookNum:\"" + BookNum + "\"},";
                        }
                        // Drops the trailing comma. With no Items nodes the result is "[]".
                        BookListJson = BookListJson.TrimEnd(',') + "]";
                    }
                }
                else
                    Show();
            }
        }
        /// <summary>
        /// Adds up the BookSum attribute of every Item/Book under the node, e.g. books with 2 and 3
        /// give 5, and no books give 0. Every Book element must have the attribute.
        /// </summary>
        protected int GetBookSum(XmlNode pnode)
        {
            XmlNodeList nodeList = pnode.SelectNodes("Item/Book");
            int BookSum = 0;
            foreach (XmlNode node in nodeList)
            {
                BookSum = BookSum + node.Attributes["BookSum"].Value.CNullToInt();
            }
            return BookSum;
        }
        /// <summary>
        /// Codes 1–3 map to postal transfer, cash and online payment; any other value, 0 included,
        /// shows bank transfer.
        /// </summary>
        public string GetTransWayName(int TransWay)
        {
            string RetStr = "";
            switch (TransWay)
            {
                case 1:
                    RetStr = "邮局转账";
                    break;
                case 2:
                    RetStr = "现金支付";
                    break;
                case 3:
                    RetStr = "网上支付";
                    break;
                default:
                    RetStr = "银行转账";
                    break;
            }
            return RetStr;
        }
        /// <summary>
        /// 1 is completed, 2 awaiting payment, 3 rejected and anything else pending review,
        /// matching the checks on PayStatus in InitData.
        /// </summary>
        public string GetPayStatusName(int PayStatus)
        {
            string RetStr = "";
            switch (PayStatus)
            {
                case 1:
                    RetStr = "已完成";
                    break;
                case 2:
                    RetStr = "待缴费";
                    break;
                case 3:
                    RetStr = "不通过";
                    break;
                default:
                    RetStr = "待审核";
                    break;
            }
            return RetStr;
        }
        /// <summary>
        /// Discards buffered output and ends the response with the order-not-found message.
        /// </summary>
        protected void Show()
        {
            Response.Clear();
            Response.Write("订单不存在！");
            Response.End();
        }
        protected void PaySuccess()
        {
            // 下单结果在显示订单时记入会话（本请求不下单）
            unifiedOrderResult = Session["WxPayOrder" + BookID] as WxPayAPI.WxPayData;
            // The values come from the stored unified order result, and single quotes are doubled
            // before they are concatenated into SQL.
            string TransactionNo = unifiedOrderResult.GetValue("prepay_id").CNullToStr().Replace("'", "''");
            string TradeNo = unifiedOrderResult.GetValue("out_trade_no").CNullToStr().Replace("'", "''");
            string GoodName = unifiedOrderResult.GetValue("goods_tag").CNullToStr().Replace("'", "''");
            // One batch sets ActuralPrice to PayPrice minus DiscountPrice, PayStatus to 1
            // (completed) and TradeNo on the order, then inserts a trade record with status 1.
            string sql = "update Register_MaterialOrderBook set ActuralPrice=PayPrice-DiscountPrice,PayStatus=1,TradeNo='" + TradeNo + "' where ID=" + BookID + ";insert into Register_TradePay(TradeNo,TransactionNo,GoodName,Status,PayType) values('" + TradeNo + "','" + TransactionNo + "','" + GoodName + "',1,'微信支付');";
            var RetCode = DataSource.Execute(sql.ToString(), null);
            Response.Clear();
            // The Tuple serializes as {"Item1":code,"Item2":message}, which is what the caller
            // receives.
            Response.Write(JsonConvert.SerializeObject(new Tuple<int, string>(RetCode.Code, RetCode.Message)));
            Response.End();
        }
    }
}
