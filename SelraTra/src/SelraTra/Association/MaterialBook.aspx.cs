/*
 * Serves a material order booking form for a logged-in member. On a first request without
 * method=save, InitData fills the form from three sources: the material record (mid), the member's
 * company profile and, when bid is given, an existing booking. It also exposes postage options,
 * delivery lines and contact data as JSON strings for the page script. A request with method=save
 * instead posts the form to SaveMaterialOrderBook, answers with a JSON Code/Msg object and ends
 * the response. InitData writes fields in order, so values from an existing booking overwrite the
 * profile defaults set just before them. Show ends the response early when a booking is missing or
 * belongs to another member.
 */
using System;
using System.Data;
using System.Xml;
using System.Collections;
using COSystemLib.Base;

namespace SelraTra.Association
{
    public partial class MaterialBook : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Business object used both for reads in InitData and for the single write in Save.
        /// </summary>
        RegisterManager.CompanyMember.MaterialOrder bllOrder = new RegisterManager.CompanyMember.MaterialOrder();
        COSystemLib.Ado.SystemParamValue bllParam = new COSystemLib.Ado.SystemParamValue();

        /// <summary>
        /// Booking ID from the query string; it stays empty for a new booking, and then no booking
        /// data is loaded.
        /// </summary>
        protected string bid = "";
        /// <summary>
        /// Post type of the material row; the value 2 takes the postage options from system
        /// parameters instead of the fixed four-option list.
        /// </summary>
        protected int postType = 0;
        /// <summary>
        /// Payment status of a loaded booking: 1 or 2 hides the save button and 3 colours the check
        /// remark red. It stays 0 for a new booking.
        /// </summary>
        public int PayStatus = 0;
        /// <summary>
        /// Array of postage options with ParamValueID, ParamValueName and ParamValue; it stays "[]"
        /// unless a mid is given.
        /// </summary>
        protected string PostJson = "[]";
        /// <summary>
        /// One object per delivery line of a loaded booking, taken from the BookList XML or built
        /// from the flat booking columns.
        /// </summary>
        protected string BookListJson = "[]";
        /// <summary>
        /// Single-element array of the member's contact data; its keys are unquoted, so it is a
        /// JavaScript literal rather than strict JSON.
        /// </summary>
        protected string UserJson = "[]";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request is handled, and postbacks do nothing here. The method=save
            // call writes JSON and ends the response, so it never reaches InitData.
            if (!Page.IsPostBack)
            {
                string method = Request.QueryString["method"];
                if (method == "save")
                {
                    Save();
                }
                else
                {
                    // A loaded booking with PayStatus 1 or 2 hides the button again inside
                    // InitData, so this line must run before it.
                    btnSave.Visible = true;
                    InitData();
                }
            }
        }

        public void InitData()
        {
            bid = Request.QueryString["bid"];
            string mid = Request.QueryString["mid"];
            // Material and member data load only when mid is present; without it, PostJson and
            // UserJson stay "[]".
            if (!string.IsNullOrEmpty(mid))
            {
                MaterialOrderID.Value = mid;
                DataTable dtMaterial = bllOrder.GetMaterialByID(mid);
                if (dtMaterial != null && dtMaterial.Rows != null && dtMaterial.Rows.Count > 0)
                {
                    DataRow drMaterial = dtMaterial.Rows[0];
                    MaterialName.InnerText = PublicFuction.CNullToStr(drMaterial["MaterialName"]);
                    UnitPrice.InnerText = PublicFuction.CNullToStr(drMaterial["UnitPrice"]);
                    // The hidden fields hold two-decimal strings, e.g. a Postage of 8 becomes
                    // "8.00", and that same text is spliced into the fixed PostJson below.
                    hidUnitPrice.Value = PublicFuction.CNullToDec(drMaterial["UnitPrice"]).ToString("f2");
                    hidPostage.Value = PublicFuction.CNullToDec(drMaterial["Postage"]).ToString("f2");
                    postType = PublicFuction.CNullToInt(drMaterial["PostType"]);
                }
                // If no material row was found, postType stays 0 and the fixed list is built.
                if (postType == 2)
                {
                    // The options are the system parameters of type 10570501, bound to MailType1
                    // and serialized with the three listed columns.
                    DataTable dt = bllParam.queryParam(" and ParamTypeID=10570501");
                    this.MailType1.DataTextField = "ParamValueName";
                    this.MailType1.DataValueField = "ParamValueID";
                    this.MailType1.DataSource = dt;
                    this.MailType1.DataBind();
                    string[] columns = new string[] { "ParamValueID", "ParamValueName", "ParamValue" };
                    PostJson = COSystemLib.Base.PublicFunction.Data3Json(dt, columns);
                }
                else
                {
                    // Four fixed options: entries 2 and 4 cost the material's postage, and entries
                    // 1 and 3 cost 0.00.
                    PostJson = "[{\"ParamValueID\":1,\"ParamValueName\":\"快递到付\",\"ParamValue\":0.00},{\"ParamValueID\":2,\"ParamValueName\":\"邮寄\",\"ParamValue\":" + hidPostage.Value + "},{\"ParamValueID\":3,\"ParamValueName\":\"自提\",\"ParamValue\":0.00},{\"ParamValueID\":4,\"ParamValueName\":\"快递\",\"ParamValue\":" + hidPostage.Value + "}]";
                }
                RegisterManager.CompanyMember.CompanyMember register = new RegisterManager.CompanyMember.CompanyMember();
                // Requires WEBUserID in the session; ToString throws if it is absent.
                string memberID = Session["WEBUserID"].ToString();
                DataTable dtRegister = register.GetCompanyMember(memberID);
                if (dtRegister != null && dtRegister.Rows != null && dtRegister.Rows.Count > 0)
                {
                    DataRow dr = dtRegister.Rows[0];
                    this.txtCompanyName.Value = PublicFuction.CNullToStr(dr["CompanyName"]);
                    // The phone falls back to the mobile number when the telephone column is
                    // empty.
                    this.txtPhone.Value = PublicFuction.CNullToStr(dr["ContactTelephone"]) == "" ? PublicFuction.CNullToStr(dr["ContactMobile"]) : PublicFuction.CNullToStr(dr["ContactTelephone"]);
                    this.txtBillTitle.Value = PublicFuction.CNullToStr(dr["CompanyName"]);
                    string RegisterType = PublicFuction.CNullToStr(dr["RegisterType"]);
                    // For this register type, the contact name, mobile and e-mail come from the
                    // ContactMail, Telephone and ManagerMail columns instead of the usual ones.
                    if (RegisterType == "物业管理供应商")
                    {
                        this.txtContactName.Value = PublicFuction.CNullToStr(dr["ContactMail"]);
                        this.txtContactMobile.Value = PublicFuction.CNullToStr(dr["Telephone"]);
                        this.txtEMail.Value = PublicFuction.CNullToStr(dr["ManagerMail"]);
                    }
                    else
                    {
                        this.txtContactName.Value = PublicFuction.CNullToStr(dr["ContactName"]);
                        this.txtContactMobile.Value = PublicFuction.CNullToStr(dr["ContactMobile"]);
                        this.txtEMail.Value = PublicFuction.CNullToStr(dr["ContactMail"]);
                    }
                    // Every value goes through JsEncode, so quotes or line breaks in the data stay
                    // inside the double-quoted string literals.
                    this.UserJson = "[{CompanyName:\"" + JsEncode(dr["CompanyName"]) + "\",ContactMail:\"" + JsEncode(dr["ContactMail"]) + "\",ContactTelephone:\"" + JsEncode(dr["ContactTelephone"]) + "\"  ,PostCode:\"" + JsEncode(dr["PostCode"]) + "\",ContactName:\"" + JsEncode(dr["ContactName"]) + "\",ContactMobile:\"" + JsEncode(dr["ContactMobile"]) + "\",ContactAddress:\"" + JsEncode(dr["ContactAddress"]) + "\" }]";
                }
            }
            // This block runs after the profile block, so a loaded booking overwrites the company,
            // contact, phone, e-mail and bill title just filled in.
            if (!string.IsNullOrEmpty(bid))
            {
                ID.Value = bid;
                DataTable dtBook = bllOrder.GetMaterialOrderBookByID(bid);
                if (dtBook != null && dtBook.Rows != null && dtBook.Rows.Count > 0)
                {
                    DataRow dr = dtBook.Rows[0];
                    PayStatus = PublicFuction.CNullToInt(dr["PayStatus"]);
                    // A booking owned by another member ends the response through Show, the same
                    // way a missing booking does.
                    if (PublicFuction.CNullToStr(dr["MemberID"]) != WEBUserID) Show();
                    if (PayStatus == 1 || PayStatus == 2)
                    {
                        btnSave.Visible = false;
                    }
                    this.txtCompanyName.Value = PublicFuction.CNullToStr(dr["CompanyName"]);
                    this.txtContactName.Value = PublicFuction.CNullToStr(dr["ContactName"]);
                    this.txtContactMobile.Value = PublicFuction.CNullToStr(dr["Mobile"]);
                    this.txtPhone.Value = PublicFuction.CNullToStr(dr["Phone"]);
                    this.txtEMail.Value = PublicFuction.CNullToStr(dr["EMail"]);
                    this.txtPayDate.Value = PublicFuction.CNullToDate(dr["PayDate"]).ToString("yyyy-MM-dd");
                    this.txtTransName.Value = PublicFuction.CNullToStr(dr["TransName"]);
                    this.rdoTransWay.Value = PublicFuction.CNullToStr(dr["TransWay"]);
                    this.txtBillTitle.Value = PublicFuction.CNullToStr(dr["BillTitle"]);
                    this.rdoIsBill.Value = PublicFuction.CNullToStr(dr["IsBill"]);
                    this.BookNum.InnerText = PublicFuction.CNullToStr(dr["BookNum"]);
                    // The same stored total is shown in three places on the form.
                    this.PriceCount.InnerText = PublicFuction.CNullToStr(dr["PayPrice"]);
                    this.MPriceCount.InnerText = PublicFuction.CNullToStr(dr["PayPrice"]);
                    this.BPriceCount.InnerText = PublicFuction.CNullToStr(dr["PayPrice"]);
                    this.CheckRemark.InnerText = PublicFuction.CNullToStr(dr["CheckRemark"]);
                    if(PayStatus==3)this.CheckRemark.Style.Add("color", "red");
                    string BookList = PublicFuction.CNullToStr(dr["BookList"]);
                    // A booking with no usable BookList (empty, or an empty Root element) is
                    // turned into one delivery line from the flat booking columns.
                    if (BookList == null || BookList == "" || BookList == "<Root />")
                    {
                        int bsum = PublicFuction.CNullToInt(dr["BookNum"]);
                        decimal price = PublicFuction.CNullToDec(dr["UnitPrice"]);
                        decimal totalprice = PublicFuction.CNullToDec(dr["PayPrice"]);
                        // The postage is derived as the total minus books times unit price. For
                        // example, PayPrice 130, BookNum 3 and UnitPrice 40 give EachPrice 120.00
                        // and MailPrice 10.00.
                        BookListJson = "[{MailType:\"" + JsEncode(dr["MailType"]) + "\",MailPrice:\"" + (totalprice - (decimal)bsum * price).ToString("f2") + "\",PostCode:\"" + JsEncode(dr["PostCode"]) + "\",EachPrice:\"" + ((decimal)bsum * price).ToString("f2") + "\",ContactName:\"" + JsEncode(dr["ContactName"]) + "\",ContactMobile:\"" + JsEncode(dr["Mobile"]) + "\",MailAddress:\"" + JsEncode(dr["MailAddress"]) + "\",BookNum:\"" + bsum + "\"}]";
                    }
                    else 
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        // With no resolver set, external DTDs and entities referenced by the
                        // stored XML are not fetched.
                        xmlDoc.XmlResolver = null;
                        xmlDoc.LoadXml(BookList);
                        // Each Root/Items node is one delivery line. It needs all seven child
                        // elements read below; otherwise SelectSingleNode returns null and reading
                        // InnerText throws.
                        XmlNodeList nodelist = xmlDoc.SelectNodes("Root/Items");
                        BookListJson = "[";
                        foreach (XmlNode node in nodelist)
                        {
                            int bsum = 0;
                            XmlNode nodeSum = node.SelectSingleNode("BookNum");
                            // An Items node without a BookNum element gets its count summed from
                            // its nested Book attributes instead.
                            if (nodeSum == null)
                                bsum = GetBookSum(node);
                            else
                                bsum = PublicFuction.CNullToInt(nodeSum.InnerText);
                            BookListJson += "{MailType:\"" + JsEncode(node.SelectSingleNode("MailType").InnerText) + "\",MailPrice:\"" + JsEncode(node.SelectSingleNode("MailPrice").InnerText) + "\",PostCode:\"" + JsEncode(node.SelectSingleNode("PostCode").InnerText) + "\",EachPrice:\"" + JsEncode(node.SelectSingleNode("EachPrice").InnerText) + "\",ContactName:\"" + JsEncode(node.SelectSingleNode("ContactName").InnerText) + "\",ContactMobile:\"" + JsEncode(node.SelectSingleNode("ContactMobile").InnerText) + "\",MailAddress:\"" + JsEncode(node.SelectSingleNode("MailAddress").InnerText) + "\",BookNum:\"" + bsum + "\"},";
                        }
                        // Drops the trailing comma before closing the array; with no Items nodes
                        // the result is "[]".
                        BookListJson = BookListJson.TrimEnd(',') + "]";
                    }
                }
                else Show();
            }
        }

        /// <summary>
        /// Converts any value, including DBNull, to a string and escapes it for use inside a
        /// double-quoted JavaScript string.
        /// </summary>
        private static string JsEncode(object value)
        {
            return System.Web.HttpUtility.JavaScriptStringEncode(Convert.ToString(value));
        }

        /// <summary>
        /// Sums the BookSum attributes of every Item/Book under the given Items node; for example,
        /// Book elements with 2 and 5 give 7. A Book element without that attribute throws.
        /// </summary>
        protected int GetBookSum(XmlNode pnode)
        {
            XmlNodeList nodeitems = pnode.SelectNodes("Item/Book");
            int sum = 0;
            foreach (XmlNode node in nodeitems)
            {
                sum += PublicFuction.CNullToInt(node.Attributes["BookSum"].Value);
            }
            return sum;
        }

        /// <summary>
        /// Replaces the page output with a fixed message and stops the request, so nothing after a
        /// call to Show runs.
        /// </summary>
        protected void Show()
        {
            Response.Clear();
            Response.Write("订单不存在！");
            Response.End();
        }
        /// <summary>
        /// 保存资料订单
        /// </summary>
        public void Save()
        {
            // The keys are the column names handed to SaveMaterialOrderBook. The form keys match
            // the control IDs that InitData fills, and PayStatus is always reset to 0 on save.
            Hashtable columns = new Hashtable();
            columns.Add("ID", Request.Form["ID"]);
            // The owner comes from the logged-in user, not from the posted form.
            columns.Add("MemberId", WEBUserID);
            columns.Add("MaterialOrderID", Request.Form["MaterialOrderID"]);
            columns.Add("CompanyName", Request.Form["txtCompanyName"]);
            columns.Add("Phone", Request.Form["txtPhone"]);
            columns.Add("ContactName", Request.Form["txtContactName"]);
            columns.Add("Mobile", Request.Form["txtContactMobile"]);
            columns.Add("EMail", Request.Form["txtEMail"]);
            columns.Add("PayDate", Request.Form["txtPayDate"]);
            columns.Add("TransName", Request.Form["txtTransName"]);
            columns.Add("TransWay", Request.Form["rdoTransWay"]);
            columns.Add("BillTitle", Request.Form["txtBillTitle"]);
            columns.Add("IsBill", Request.Form["rdoIsBill"]);
            columns.Add("PayStatus", "0");
            columns.Add("BookNum", Request.Form["BookNum"]);
            columns.Add("PayPrice", Request.Form["PayPrice"]);
            columns.Add("CreateUserID", Session["WEBUserID"]);
            // The posted BookList passes through unescape twice; the stored text is what InitData
            // later parses as Root/Items XML.
            columns.Add("BookList", COSystemLib.Base.PublicFunction.unescape(COSystemLib.Base.PublicFunction.unescape(Request.Form["BookList"])));
            COSystemLib.Base.ReturnCode r = bllOrder.SaveMaterialOrderBook(columns);
            // This runs whatever code the save returned.
            SelraTra.Common.Util.SetService(3, PublicFuction.CNullToInt(WEBUserID));
            Response.Clear();
            // Only the result code and message are returned, and Response.End stops the rest of
            // the page lifecycle.
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { Code = r.Code, Msg = r.Message }));
            Response.End();
        }
    }
}
