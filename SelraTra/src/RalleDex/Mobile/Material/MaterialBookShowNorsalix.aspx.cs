/*
 * Shows a single material order on a mobile page, or the defaults for a new one. On the first
 * request Page_Load reads the material id, the encrypted order id and BackStatus from the query
 * string, then hands off to InitData. InitData fills the form in three passes: the signed-in
 * member's contact details, then the material's price and shipping options, then the stored order,
 * each pass overwriting fields set by the one before. The order's book list becomes BookListJson,
 * built either from its XML or from the order's own columns, with GetBookSum, GetTransWayName and
 * GetPayStatusName supplying counts and labels. Show stops the request when the order is missing
 * or belongs to another member.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using RegisterManager.CompanyMember;
using System.Xml;  

namespace RalleDex.Mobile.Material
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
        protected HtmlButton btnPay;

        /// <summary>
        /// Material id from the ID query value; it stays 0 when the value is missing or not
        /// positive, which skips the material pass in InitData.
        /// </summary>
        public int ResourceId = 0;

        /// <summary>
        /// Order id from the decrypted BID value; 0 means no order is loaded.
        /// </summary>
        public int BookID = 0;
        /// <summary>
        /// Shipping mode read from the material or the order; 2 switches PostJson to the configured
        /// parameter list.
        /// </summary>
        protected int postType = 0;
        /// <summary>
        /// Payment state of the loaded order; the values 2 and 3 decide which action button
        /// InitData shows.
        /// </summary>
        public int PayStatus = 0;
        public int BackStatus = 0;
        /// <summary>
        /// Shipping options array; it stays an empty array when no material or order sets it.
        /// </summary>
        protected string PostJson = "[]";
        /// <summary>
        /// Per-address book entries of the loaded order; it stays an empty array when no order is
        /// loaded.
        /// </summary>
        protected string BookListJson = "[]";
        private MaterialOrder bllOrder = new MaterialOrder();
        private COSystemLib.Ado.SystemParamValue bllParam = new COSystemLib.Ado.SystemParamValue();
        private RegisterManagerLib.Member bllMember = new RegisterManagerLib.Member();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first GET fills the page; postbacks keep the values already rendered.
            if (!Page.IsPostBack)
            {
                if (COSystemLib.Base.PublicFuction.CNullToInt(Request["ID"]) > 0)
                    ResourceId = COSystemLib.Base.PublicFuction.CNullToInt(Request["ID"]);

                // BID arrives encrypted, so it is decrypted before conversion; a value that does
                // not decrypt to a positive number leaves BookID at 0.
                if (COSystemLib.Base.PublicFuction.CNullToInt(COSystemLib.Base.PublicFuction.Decrypt(Request["BID"])) > 0)
                    BookID = COSystemLib.Base.PublicFuction.CNullToInt(COSystemLib.Base.PublicFuction.Decrypt(Request["BID"]));

                BackStatus = COSystemLib.Base.PublicFuction.CNullToInt(Request["BackStatus"]);

                String Action = Request["Action"] != null ? Request["Action"].ToString() : string.Empty;
                InitData();
            }
        }
        /// <summary>
        /// 显示订单数据
        /// </summary>
        public void InitData()
        {
            // The member lookup runs first because it stores UserID in the session, and the order
            // ownership check further down compares against that value.
            String wxid = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["WXID"]);
            if (wxid != "")
            {
                // Single quotes are doubled before the id is placed inside the quoted SQL literal.
                DataTable dt = bllMember.GetMemberInfo(" and WeChatID='" + wxid.Replace("'", "''") + "'");
                if (dt != null && dt.Rows.Count > 0)
                {
                    HttpContext.Current.Session["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ID"]); 
                    CompanyName.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                    BillTitle.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                    // Falls back to the mobile number when the member has no phone.
                    Phone.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Phone"]) == ""
                        ? COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Mobile"])
                        : COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Phone"]);
                    TransName.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["MemberName"]);
                    // Today's date is only a default; a loaded order replaces it with its own
                    // PayDate.
                    PayDate.InnerText = DateTime.Now.ToString("yyyy-MM-dd");
                    PostCode1.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["PostCode"]);
                    ContactName1.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["MemberName"]);
                    ContactMobile1.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Mobile"]);
                    MailAddress1.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Address"]);
                }
            }


            if (ResourceId > 0)
            {
                DataTable dt = bllOrder.GetMaterialByID(ResourceId.ToString());
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    txtTitle.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["MaterialName"]);
                    postType = COSystemLib.Base.PublicFuction.CNullToInt(dr["PostType"]);
                    // Prices are kept as two-decimal strings, so 12.5 becomes "12.50", because the
                    // same text is spliced into PostJson below.
                    hidUnitPrice.Value = COSystemLib.Base.PublicFuction.CNullToDec(dr["UnitPrice"]).ToString("f2");
                    hidPostage.Value = COSystemLib.Base.PublicFuction.CNullToDec(dr["Postage"]).ToString("f2");
                }
                // This check sits outside the row test, so with no material row postType stays 0.
                // Any value other than 2 builds a fixed four-option list, where options 2 and 4
                // carry the postage and options 1 and 3 cost 0.00.
                if (postType == 2)
                {
                    // Shipping choices come from parameter type 10570501, serialized with only the
                    // three listed columns.
                    DataTable dt1 = bllParam.queryParam(" and ParamTypeID=10570501");
                    string[] selFields = { "ParamValueID", "ParamValueName", "ParamValue" };
                    PostJson = COSystemLib.Base.PublicFunction.Data3Json(dt1, selFields);
                }
                else
                    PostJson = "[{\"ParamValueID\":1,\"ParamValueName\":\"快递到付\",\"ParamValue\":0.00},{\"ParamValueID\":2,\"ParamValueName\":\"邮寄\",\"ParamValue\":" + hidPostage.Value + "},{\"ParamValueID\":3,\"ParamValueName\":\"自提\",\"ParamValue\":0.00},{\"ParamValueID\":4,\"ParamValueName\":\"快递\",\"ParamValue\":" + hidPostage.Value + "}]";
            }
            if (BookID > 0)
            {
                DataTable dt = bllOrder.GetMaterialOrderBookByID(BookID.ToString());
                // An order id with no matching row also ends in Show.
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    // The order's own material fields are used only when no material id was given,
                    // repeating the material pass above.
                    if (ResourceId < 1)
                    {
                        txtTitle.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["MaterialName"]);
                        postType = COSystemLib.Base.PublicFuction.CNullToInt(dr["PostType"]);
                        hidUnitPrice.Value = COSystemLib.Base.PublicFuction.CNullToDec(dr["UnitPrice"]).ToString("f2");
                        hidPostage.Value = COSystemLib.Base.PublicFuction.CNullToDec(dr["Postage"]).ToString("f2");
                        if (postType == 2)
                        {
                            DataTable dt1 = bllParam.queryParam(" and ParamTypeID=10570501");
                            string[] selFields = { "ParamValueID", "ParamValueName", "ParamValue" };
                            PostJson = COSystemLib.Base.PublicFunction.Data3Json(dt1, selFields);
                        }
                        else
                            PostJson = "[{\"ParamValueID\":1,\"ParamValueName\":\"快递到付\",\"ParamValue\":0.00},{\"ParamValueID\":2,\"ParamValueName\":\"邮寄\",\"ParamValue\":" + hidPostage.Value + "},{\"ParamValueID\":3,\"ParamValueName\":\"自提\",\"ParamValue\":0.00},{\"ParamValueID\":4,\"ParamValueName\":\"快递\",\"ParamValue\":" + hidPostage.Value + "}]";

                    }

                    PayStatus = COSystemLib.Base.PublicFuction.CNullToInt(dr["PayStatus"]);

                    // An order whose MemberID differs from the session's UserID is not shown; Show
                    // ends the response, so nothing below runs for it.
                    if (COSystemLib.Base.PublicFuction.CNullToStr(dr["MemberID"]) != COSystemLib.Base.PublicFuction.CNullToStr(Session["UserID"]))
                        Show();

                    // From here the order's stored values replace the member defaults set at the
                    // top of InitData.
                    CompanyName.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["CompanyName"]);
                    Phone.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["Phone"]);
                    PayDate.InnerText = COSystemLib.Base.PublicFuction.CNullToDate(dr["PayDate"]).ToString("yyyy-MM-dd");
                    TransName.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["TransName"]);
                    TransWay.InnerText = GetTransWayName(COSystemLib.Base.PublicFuction.CNullToInt(dr["TransWay"]));
                    BillTitle.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["BillTitle"]);
                    // IsBill 0 selects the issue-invoice label and any other value the no-invoice
                    // label; the raw value is also kept in hidIsBill.
                    IsBill.InnerText = COSystemLib.Base.PublicFuction.CNullToInt(dr["IsBill"]) == 0 ? "开具发票" : "不要发票";
                    hidIsBill.Value = COSystemLib.Base.PublicFuction.CNullToStr(dr["IsBill"]);
                    BookNum.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["BookNum"]);
                    // The same PayPrice value feeds all four total fields.
                    PriceCount.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["PayPrice"]);
                    MPriceCount.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["PayPrice"]);
                    BPriceCount.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["PayPrice"]);
                    PayPrice.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["PayPrice"]);
                    ActuralPrice.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["ActuralPrice"]);
                    sPayStatus.InnerText = GetPayStatusName(COSystemLib.Base.PublicFuction.CNullToInt(dr["PayStatus"]));
                    sCheckRemark.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["CheckRemark"]);

                    // SendStatus 1 turns the send button into a tracking button and exposes
                    // ExpressID for it.
                    if (COSystemLib.Base.PublicFuction.CNullToInt(dr["SendStatus"]) == 1)
                    {
                        btnsend.InnerText = "查看快递信息";
                        btnsend.Disabled = false;
                        hidExpressID.Value = COSystemLib.Base.PublicFuction.CNullToStr(dr["ExpressID"]);
                    }
                    //重新提交
                    if (PayStatus == 3)
                    {
                        btnUpdate.Visible = true;
                    }
                    //去支付
                    if (PayStatus == 2)
                    {
                        btnPay.Visible = true;
                    }
                    String BookList = COSystemLib.Base.PublicFuction.CNullToStr(dr["BookList"]);
                    // An empty list or an empty root element means the order keeps a single
                    // address in its own columns.
                    if (BookList == null || BookList == "" || BookList == "<Root />")
                    {
                        int BookNum = COSystemLib.Base.PublicFuction.CNullToInt(dr["BookNum"]);
                        decimal UnitPrice = COSystemLib.Base.PublicFuction.CNullToDec(dr["UnitPrice"]);
                        // Postage here holds PayPrice, so MailPrice is the total minus the goods:
                        // PayPrice 110, BookNum 2 and UnitPrice 50 give EachPrice 100.00 and
                        // MailPrice 10.00.
                        Decimal Postage = COSystemLib.Base.PublicFuction.CNullToDec(dr["PayPrice"]);
                        // Keys are unquoted, so this text is a JavaScript object literal; every
                        // text value is escaped for a double-quoted string.
                        BookListJson = "[{MailType:\"" + HttpUtility.JavaScriptStringEncode(COSystemLib.Base.PublicFuction.CNullToStr(dr["MailType"])) + "\",MailPrice:\"" + (Postage - BookNum * UnitPrice).ToString("f2") + "\",PostCode:\"" + HttpUtility.JavaScriptStringEncode(COSystemLib.Base.PublicFuction.CNullToStr(dr["PostCode"])) + "\",EachPrice:\"" + (BookNum * UnitPrice).ToString("f2") + "\",ContactName:\"" + HttpUtility.JavaScriptStringEncode(COSystemLib.Base.PublicFuction.CNullToStr(dr["ContactName"])) + "\",ContactMobile:\"" + HttpUtility.JavaScriptStringEncode(COSystemLib.Base.PublicFuction.CNullToStr(dr["Mobile"])) + "\",MailAddress:\"" + HttpUtility.JavaScriptStringEncode(COSystemLib.Base.PublicFuction.CNullToStr(dr["MailAddress"])) + "\",BookNum:\"" + BookNum + "\"}]";
                    }
                    else
                    {
                        XmlDocument xmldoc = new XmlDocument();
                        // With no resolver, external resources named in the stored XML are not
                        // loaded.
                        xmldoc.XmlResolver = null;
                        xmldoc.LoadXml(BookList);
                        // Each Root/Items node becomes one entry of the array.
                        XmlNodeList nodelst = xmldoc.SelectNodes("Root/Items");
                        BookListJson = "[";

                        foreach (XmlNode node in nodelst)
                        {
                            int BookNum = 0;
                            XmlNode n = node.SelectSingleNode("BookNum");
                            // Entries without a BookNum child get their count by summing their
                            // Book elements.
                            if (n == null)
                                BookNum = GetBookSum(node);
                            else
                                BookNum = COSystemLib.Base.PublicFuction.CNullToInt(n.InnerText);
                            BookListJson += "{MailType:\"" + HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("MailType").InnerText) + "\",MailPrice:\"" + HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("MailPrice").InnerText) + "\",PostCode:\"" + HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("PostCode").InnerText) + "\",EachPrice:\"" + HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("EachPrice").InnerText) + "\",ContactName:\"" + HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("ContactName").InnerText) + "\",ContactMobile:\"" + HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("ContactMobile").InnerText) + "\",MailAddress:\"" + HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("MailAddress").InnerText) + "\",BookNum:\"" + BookNum + "\"},";
                        }
                        // Drops the comma after the last entry; with no Items nodes the result is
                        // "[]".
                        BookListJson = BookListJson.TrimEnd(',') + "]";
                    }


                }
                else
                    Show();
            }

        }

        /// <summary>
        /// Sums the BookSum attributes of every Item/Book under the node: Books with 3 and 2 give
        /// 5, and no Book elements give 0.
        /// </summary>
        protected int GetBookSum(XmlNode pnode)
        {
            XmlNodeList nodeLst = pnode.SelectNodes("Item/Book");

            int i = 0;
            foreach (XmlNode node in nodeLst)
            {
                i += COSystemLib.Base.PublicFuction.CNullToInt(node.Attributes["BookSum"].Value);
            }
            return i;
        }
        //获取交易方式
        public string GetTransWayName(int TransWay)
        {
            string payname = "";
            // Codes 1 to 3 have their own labels; every other value, 0 included, maps to the bank
            // transfer label.
            switch (TransWay)
            {
                case 1:
                    payname = "邮局转账";
                    break;
                case 2:
                    payname = "现金支付";
                    break;
                case 3:
                    payname = "网上支付";
                    break;
                default:
                    payname = "银行转账";
                    break;
            }
            return payname;
        }
        //获取支付状态
        public string GetPayStatusName(int PayStatus)
        {
            string str = "";
            // Codes 2 and 3 match the states for which InitData shows the pay and resubmit
            // buttons; 0 and unknown codes read as awaiting review.
            switch (PayStatus)
            {
                case 1:
                    str = "已完成";
                    break;
                case 2:
                    str = "待缴费";
                    break;
                case 3:
                    str = "不通过";
                    break;
                default:
                    str = "待审核";
                    break;
            }
            return str;
        }

        /// <summary>
        /// Discards any buffered output and writes only the not-found message; Response.End stops
        /// the page, so the caller goes no further.
        /// </summary>
        protected void Show()
        {
            Response.Clear();
            Response.Write("订单不存在！");
            Response.End();
        }
    }
}
