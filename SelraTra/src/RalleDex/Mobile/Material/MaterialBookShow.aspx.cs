/*
 * Code-behind for a mobile page that shows a material order booking and, when an item ID is given,
 * the item's price and delivery options. On the first request, Page_Load reads the ID and the
 * decrypted BID from the query string, then InitData fills the page's controls and the PostJson,
 * BookListJson and BillListJson strings that the markup embeds. InitData first looks up the member
 * from the session's WXID and stores their ID in Session["UserID"]. Later it compares that ID
 * against the order's MemberID. Show ends the response early when the order is missing or belongs
 * to someone else.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib.Base;
using System.Data;
using System.Xml;
using System.Web.SessionState;
using ThoughtWorks.QRCode.Codec;
namespace RalleDex.Mobile.Material
{
    public partial class MaterialBookShow : System.Web.UI.Page
    {
        /// <summary>
        /// Item ID from the "ID" query value; 0 means no item section is loaded.
        /// </summary>
        public int ResourceId = 0;
        /// <summary>
        /// Order booking ID from the decrypted "BID" query value; 0 skips the order section.
        /// </summary>
        public int BookID = 0;
        /// <summary>
        /// Delivery mode of the item; 2 selects the parameter-table delivery list, any other value
        /// the fixed list.
        /// </summary>
        protected int postType = 0;
        public int PayStatus = 0;
        /// <summary>
        /// The three JSON fields default to "[]" so the page still gets an empty array when their
        /// section is skipped or has no data.
        /// </summary>
        protected string PostJson = "[]";
        protected string BookListJson = "[]";
        protected string BillListJson = "[]";
        /// <summary>
        /// Data access objects for orders, system parameter values and members, created once per
        /// page instance.
        /// </summary>
        RegisterManager.CompanyMember.MaterialOrder bllOrder = new RegisterManager.CompanyMember.MaterialOrder();
        COSystemLib.Ado.SystemParamValue bllParam = new COSystemLib.Ado.SystemParamValue();

        RegisterManagerLib.Member bllMember = new RegisterManagerLib.Member();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Data is loaded only on the first request; on postbacks these fields keep their
            // defaults and no controls are refilled here.
            if (!this.Page.IsPostBack)
            {
                // Only a positive parsed ID is kept, so missing or non-numeric input leaves
                // ResourceId at 0.
                if (PublicFuction.CNullToInt(Request["ID"]) > 0) ResourceId = PublicFuction.CNullToInt(Request["ID"]);
                // BID arrives encrypted and is decrypted before parsing; a value that does not
                // decode to a positive number leaves BookID at 0.
                if (PublicFuction.CNullToInt(PublicFuction.Decrypt(Request["BID"])) > 0) BookID = PublicFuction.CNullToInt(PublicFuction.Decrypt(Request["BID"]));
                string Action = Request["Action"]!=null ? Request["Action"].ToString() : string.Empty;
                    InitData();
            }
        }
        public void InitData()
        {
            // The WeChat ID comes from the session; when it is empty, no member lookup runs and
            // Session["UserID"] keeps whatever it already held.
            string wxid = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WXID"]);
            if (wxid!="")
            {
                // Single quotes in the ID are doubled before it is placed in the filter text
                // passed to GetMemberInfo.
                DataTable dt=bllMember.GetMemberInfo(" and WeChatID='" + wxid.Replace("'", "''") + "'");
                if (dt != null && dt.Rows.Count > 0)
                {
                    // This session value is what the ownership check on the order later compares
                    // against.
                    System.Web.HttpContext.Current.Session["UserID"] = PublicFuction.CNullToStr(dt.Rows[0]["ID"]);
                    CompanyName.InnerText = PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                    TransName.InnerText = PublicFuction.CNullToStr(dt.Rows[0]["MemberName"]);
                    // Today's date is a default that the order's PayDate replaces when a booking
                    // is loaded below.
                    PayDate.InnerText = DateTime.Now.ToString("yyyy-MM-dd");
                    PostCode1.InnerText = PublicFuction.CNullToStr(dt.Rows[0]["PostCode"]);
                    ContactName1.InnerText = PublicFuction.CNullToStr(dt.Rows[0]["MemberName"]);
                    ContactMobile1.InnerText = PublicFuction.CNullToStr(dt.Rows[0]["Mobile"]);
                    MailAddress1.InnerText = PublicFuction.CNullToStr(dt.Rows[0]["Address"]);
                }
            }
            // Item details feed the price hidden fields and the delivery option list.
            if (ResourceId > 0)
            {
                DataTable dt = bllOrder.GetMaterialByID(ResourceId.ToString());
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    txtTitle.InnerText = PublicFuction.CNullToStr(row["MaterialName"]);
                    // If no item row is found, postType stays 0 and the fixed delivery list is
                    // used.
                    postType = PublicFuction.CNullToInt(row["PostType"]);
                    // Prices are written with two decimals. hidPostage must be set before the
                    // fixed list below, which copies its value into two entries.
                    this.hidUnitPrice.Value = PublicFuction.CNullToDec(row["UnitPrice"]).ToString("f2");
                    this.hidPostage.Value = PublicFuction.CNullToDec(row["Postage"]).ToString("f2");
                }
                if (postType == 2)
                {
                    // With postType 2 the options come from system parameters of one fixed type,
                    // serialized with the ID, name and value columns.
                    DataTable dt1 = bllParam.queryParam(" and ParamTypeID=10570501");
                    string[] Label = new string[3] { "ParamValueID", "ParamValueName", "ParamValue" };
                    PostJson = PublicFunction.Data3Json(dt1, Label);
                }
                else { PostJson = "[{\"ParamValueID\":1,\"ParamValueName\":\"快递到付\",\"ParamValue\":0.00},{\"ParamValueID\":2,\"ParamValueName\":\"邮寄\",\"ParamValue\":" + hidPostage.Value + "},{\"ParamValueID\":3,\"ParamValueName\":\"自提\",\"ParamValue\":0.00},{\"ParamValueID\":4,\"ParamValueName\":\"快递\",\"ParamValue\":" + hidPostage.Value + "}]"; }
            }
            if(BookID>0)
            {                
                // When no booking row is found, Show() ends the response instead of rendering the
                // order.
                DataTable dt = bllOrder.GetMaterialOrderBookByID(BookID.ToString());
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    PayStatus = PublicFuction.CNullToInt(row["PayStatus"]);
                    // If the booking's MemberID differs from the session's UserID, the response
                    // ends here with the not-found message.
                    if (PublicFuction.CNullToStr(row["MemberID"]) != PublicFuction.CNullToStr(Session["UserID"])) Show();
                    CompanyName.InnerText = PublicFuction.CNullToStr(row["CompanyName"]);
                    PayDate.InnerText = PublicFuction.CNullToDate(row["PayDate"]).ToString("yyyy-MM-dd");
                    TransName.InnerText = PublicFuction.CNullToStr(row["TransName"]);
                    int TransWay1 = PublicFuction.CNullToInt(row["TransWay"]);
                    // TransWay 1 and 2 have their own labels; any other value, including 0, gets
                    // the third label.
                    TransWay.InnerText = TransWay1==1 ? "邮局转账" : (TransWay1==2 ? "现金支付" : "银行转账");
                    // IsBill 0 shows one label and any other value the other; the raw value also
                    // goes to hidIsBill for the script.
                    IsBill.InnerText = PublicFuction.CNullToInt(row["IsBill"]) == 0 ? "开具发票" : "不要发票";
                    hidIsBill.Value = PublicFuction.CNullToStr(row["IsBill"]);
                    BookNum.InnerText = PublicFuction.CNullToStr(row["BookNum"]);
                    PriceCount.InnerText = PublicFuction.CNullToStr(row["PayPrice"]);
                    MPriceCount.InnerText = PublicFuction.CNullToStr(row["PayPrice"]);
                    BPriceCount.InnerText = PublicFuction.CNullToStr(row["PayPrice"]);
                    // Shown amount is PayPrice minus DiscountPrice, e.g. 120.00 − 20.00 gives
                    // "100.00".
                    PayPrice.InnerText =(PublicFuction.CNullToDec(row["PayPrice"])- PublicFuction.CNullToDec(row["DiscountPrice"])).ToString("f2");
                    DiscountPrice.InnerText = PublicFuction.CNullToStr(row["DiscountPrice"]);
                    ActuralPrice.InnerText = PublicFuction.CNullToStr(row["ActuralPrice"]);
                    sCheckRemark.InnerText = PublicFuction.CNullToStr(row["CheckRemark"]);
                    sPayStatus.InnerText = GetPayStatusName(PublicFuction.CNullToInt(row["PayStatus"]));
                    // A positive ExpSum enables the express button and passes the ExpressID to the
                    // page.
                    if (PublicFuction.CNullToInt(row["ExpSum"]) > 0) {
                        btnsend.InnerText = "查看快递信息";
                        btnsend.Disabled = false;
                        hidExpressID.Value = PublicFuction.CNullToStr(row["ExpressID"]);
                    }
                    // Status 3 swaps the express button for the update button.
                    if (PayStatus == 3)
                    {
                        btnUpdate.Visible = true;
                        btnsend.Visible = false;
                    }
                    string BookList = PublicFuction.CNullToStr(row["BookList"]);
                    // Without a stored BookList, a single entry is built from the row's own
                    // columns.
                    if (BookList == null || BookList == "" || BookList == "<Root />")
                    {
                        int BookNum1 = PublicFuction.CNullToInt(row["BookNum"]);
                        decimal UnitPrice = PublicFuction.CNullToDec(row["UnitPrice"]);//单册价格
                        decimal PayPrice1 = PublicFuction.CNullToDec(row["PayPrice"]);
                        // EachPrice is BookNum × UnitPrice and MailPrice is what remains of
                        // PayPrice. For example, 3 × 30.00 = 90.00 with PayPrice 100.00 gives
                        // MailPrice 10.00. Keys are unquoted, so this is a JavaScript literal
                        // rather than strict JSON.
                        BookListJson = "[{MailType:\"" + HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(row["MailType"])) + "\",MailPrice:\"" + (PayPrice1 - BookNum1 * UnitPrice).ToString("f2") + "\",PostCode:\"" + HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(row["PostCode"])) + "\",EachPrice:\"" + (BookNum1 * UnitPrice).ToString("f2") + "\",ContactName:\"" + HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(row["ContactName"])) + "\",ContactMobile:\"" + HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(row["Mobile"])) + "\",MailAddress:\"" + HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(row["MailAddress"])) + "\",BookNum:\"" + BookNum1 + "\"}]";
                    }
                    else
                    {
                        XmlDocument xxyDoc = new XmlDocument();
                        // With no resolver, the loader does not fetch external resources
                        // referenced by the XML.
                        xxyDoc.XmlResolver = null;
                        xxyDoc.LoadXml(BookList);
                        // Each Root/Items element becomes one delivery entry carrying its own Item
                        // array.
                        XmlNodeList xxyNodeList = xxyDoc.SelectNodes("Root/Items");
                        BookListJson = "[";
                        foreach (XmlNode xxyNode in xxyNodeList)
                        {
                            string Item = "";
                            // Each Item/Book child adds one object from its SMoth, EMoth, BookNum
                            // and BookSum attributes.
                            XmlNodeList BookNodeList = xxyNode.SelectNodes("Item/Book");
                            foreach (XmlNode BookNode in BookNodeList)
                            {
                                Item=Item+"{SMoth:\""+HttpUtility.JavaScriptStringEncode(BookNode.Attributes["SMoth"].Value)+"\",EMoth:\""+HttpUtility.JavaScriptStringEncode(BookNode.Attributes["EMoth"].Value)+"\",BookNum:\""+HttpUtility.JavaScriptStringEncode(BookNode.Attributes["BookNum"].Value)+"\",BookSum:\""+HttpUtility.JavaScriptStringEncode(BookNode.Attributes["BookSum"].Value)+"\"},";
                            }
                            BookListJson = BookListJson + "{MailType:\"" + HttpUtility.JavaScriptStringEncode(xxyNode.SelectSingleNode("MailType").InnerText) + "\",MailPrice:\"" + HttpUtility.JavaScriptStringEncode(xxyNode.SelectSingleNode("MailPrice").InnerText) + "\",PostCode:\"" + HttpUtility.JavaScriptStringEncode(xxyNode.SelectSingleNode("PostCode").InnerText) + "\",EachPrice:\"" + HttpUtility.JavaScriptStringEncode(xxyNode.SelectSingleNode("EachPrice").InnerText) + "\",ContactName:\"" + HttpUtility.JavaScriptStringEncode(xxyNode.SelectSingleNode("ContactName").InnerText) + "\",ContactMobile:\"" + HttpUtility.JavaScriptStringEncode(xxyNode.SelectSingleNode("ContactMobile").InnerText) + "\",MailAddress:\"" + HttpUtility.JavaScriptStringEncode(xxyNode.SelectSingleNode("MailAddress").InnerText) + "\",Item:[" + Item.TrimEnd(',') + "]" + "},";
                        }
                        // Trimming the trailing comma closes the array; with no Items elements the
                        // result is "[]".
                        BookListJson = BookListJson.TrimEnd(',') + "]";
                    }

                    // Invoice data is parsed only when BillList holds real content; otherwise
                    // BillListJson stays "[]".
                    string BillList = PublicFuction.CNullToStr(row["BillList"]);
                    if (BillList != null && BillList != "" && BillList != "<Root />")
                    {
                        XmlDocument xxyDoc = new XmlDocument();
                        xxyDoc.XmlResolver = null;
                        xxyDoc.LoadXml(BillList);
                        XmlNodeList xxyNodeList = xxyDoc.SelectNodes("Root/Items");
                        BillListJson = "[";
                        foreach (XmlNode xxyNode in xxyNodeList)
                        {
                            // One object per Root/Items element, each text value escaped for
                            // embedding in script.
                            BillListJson = BillListJson + "{BillTitle:\"" + HttpUtility.JavaScriptStringEncode(xxyNode.SelectSingleNode("BillTitle").InnerText) + "\",BContactName:\"" + HttpUtility.JavaScriptStringEncode(xxyNode.SelectSingleNode("BContactName").InnerText) + "\",BContactMobile:\"" + HttpUtility.JavaScriptStringEncode(xxyNode.SelectSingleNode("BContactMobile").InnerText) + "\",BillMoney:\"" + HttpUtility.JavaScriptStringEncode(xxyNode.SelectSingleNode("BillMoney").InnerText) + "\",BillCode:\"" + HttpUtility.JavaScriptStringEncode(xxyNode.SelectSingleNode("BillCode").InnerText) + "\",BillAddress:\"" + HttpUtility.JavaScriptStringEncode(xxyNode.SelectSingleNode("BillAddress").InnerText) + "\",BillRemark:\"" + HttpUtility.JavaScriptStringEncode(xxyNode.SelectSingleNode("BillRemark").InnerText) + "\"},";

                        }
                        BillListJson = BillListJson.TrimEnd(',') + "]";
                    }
                }
                else Show();
            }
        }
        /// <summary>
        /// 如果数据不存在，给出提示
        /// </summary>
        protected void Show()
        {
            // Clearing first discards any buffered page output, so the client receives only the
            // message. Response.End then stops the rest of the request.
            Response.Clear();
            Response.Write("订单不存在！");
            Response.End();
        }
        /// <summary>
        /// 获取状态中文文本
        /// </summary>
        /// <param name="PayStatus">状态数值</param>
        /// <returns>中文文本</returns>
        public string GetPayStatusName(int PayStatus)
        {
            // Values 1, 2 and 3 have their own labels; any other value, including 0, falls to the
            // default label.
            string strResult = "";
            switch (PayStatus)
            {
                case 1: strResult = "已完成"; break;
                case 2: strResult = "待缴费"; break;
                case 3: strResult = "不通过"; break;
                default: strResult = "待审核"; break;
            }
            return strResult;
        }
    }
}
