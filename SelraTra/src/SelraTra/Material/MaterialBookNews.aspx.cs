/*
 * Serves one page in two modes, picked on a first (non-postback) request by the query string. With
 * method=save, Save copies posted form fields into a Hashtable, stores them through
 * bllOrder.SaveMaterialOrderBook and ends the response with a small JSON result. Otherwise
 * InitData fills the form. It first seeds BillListJson from the member's latest order, then with
 * mid loads material price, postage options and company contact details. With bid it loads a
 * stored order, overwriting those values and rebuilding BookListJson and BillListJson from the
 * order's XML columns. The JSON strings and status flags are left in fields that the page markup
 * can read.
 */
using System;
using System.Collections;

using System.Data;
using System.Xml;
using COSystemLib.Base;
using Newtonsoft.Json;

namespace SelraTra.Material
{
    public partial class MaterialBookNews : Common.BasePage
    {
        /// <summary>
        /// Used for three lookups and the save: material by mid, order by bid, and
        /// SaveMaterialOrderBook.
        /// </summary>
        RegisterManager.CompanyMember.MaterialOrder bllOrder = new RegisterManager.CompanyMember.MaterialOrder();
        /// <summary>
        /// Only read when the material's PostType is 2, to load the mail-type options.
        /// </summary>
        COSystemLib.Ado.SystemParamValue bllParam = new COSystemLib.Ado.SystemParamValue();

        /// <summary>
        /// Set from the query string in InitData; a non-empty value makes InitData load that order.
        /// </summary>
        protected string bid = "";
        /// <summary>
        /// PostType of the material loaded by mid; stays 0 when no material row is found, which
        /// selects the fixed postage list.
        /// </summary>
        protected int postType = 0;
        /// <summary>
        /// PayStatus of the loaded order. Values 1 and 2 lock the form, and 3 highlights the check
        /// remark.
        /// </summary>
        public int PayStatus = 0;
        /// <summary>
        /// Set to true alongside hiding btnSave when PayStatus is 1 or 2.
        /// </summary>
        public bool HidShow=false;

        /// <summary>
        /// Postage options as a JSON array. It keeps "[]" unless a mid is given.
        /// </summary>
        protected string PostJson = "[]";
        /// <summary>
        /// Built only when an order is loaded by bid; one object per Items node, each with a nested
        /// Item array.
        /// </summary>
        protected string BookListJson = "[]";

        protected string UserJson = "[]";
        /// <summary>
        /// May be filled twice: first by getLastBillinfo, then replaced by the loaded order's own
        /// bill list when bid matches a row.
        /// </summary>
        protected string BillListJson = "[]";

        /// <summary>
        /// Hold the same month strings written to SelMoth111 and SelMoth112, in the form year-01
        /// and year-12.
        /// </summary>
        protected string AddDivSdate = string.Empty;
        protected string AddDivEdate = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks do nothing here, so the save path is reached only by a request carrying
            // method=save in the query string with form fields posted.
            if (!Page.IsPostBack)
            {
                var method = Request.QueryString["method"];
                if (method == "save")
                {
                    // Save ends the response itself, so InitData and the rest of the page
                    // lifecycle do not run on this path.
                    Save();
                }
                else
                {
                    // Made visible before InitData because InitData hides it again for orders
                    // whose PayStatus is 1 or 2.
                    this.btnSave.Visible = true;
                    InitData();
                }
            }

        }
        /// <summary>
        /// Prefills BillListJson with the bill entries of this member's most recent order, by
        /// paydate, whose BillList is not the empty '&lt;Root/&gt;' document.
        /// </summary>
        public void getLastBillinfo()
        {
            try
            {

                // Single quotes in the session user id are doubled before being placed inside the
                // quoted literal.
                string id = @"select top 1 BillList  from Register_MaterialOrderBook  where memberid='" + Session["WEBUserID"].ToString().Replace("'", "''") + "' and convert(varchar(max),BillList)<>'<Root/>' order by paydate desc";
                DataTable dt = new DataTable();
                // The result is filled into dt; when no order matches, BillListJson keeps its "[]"
                // default.
                COSystemLib.DataSource.Query(id, null, dt);
                if (dt.Rows.Count > 0)
                {
                    XmlDocument xBill = new XmlDocument();
                    // Clearing the resolver stops LoadXml from fetching any external DTD or entity
                    // while parsing the stored text.
                    xBill.XmlResolver = null;
                    xBill.LoadXml(COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["BillList"]));
                    XmlNodeList itemsbill = xBill.SelectNodes("Root/Items");
                    BillListJson = "[";
                    foreach (XmlNode itBill in itemsbill)
                    {
                        // BillMoney is always written as an empty string here. BillTitle,
                        // BContactName, BContactMobile, BillCode, BillAddress and BillRemark are
                        // read without a null check, so a missing node throws and the empty catch
                        // ends the method. Every value goes through JavaScriptStringEncode so
                        // quotes and backslashes cannot break the string literal.
                        BillListJson += "{\"BillTitle\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BillTitle").InnerText) + "\",\"BContactName\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BContactName").InnerText) + "\",\"BContactMobile\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BContactMobile").InnerText) + "\",\"BillMoney\":\"\",\"BillCode\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BillCode").InnerText) + "\",\"BillAddress\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BillAddress").InnerText) + "\",\"InvoiceType\":\"" + (itBill.SelectSingleNode("InvoiceType") != null ? System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("InvoiceType").InnerText) : "") + "\",\"TaxpayerNO\":\"" + (itBill.SelectSingleNode("TaxpayerNO") != null ? System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("TaxpayerNO").InnerText) : "") + "\",\"BillContactInfo\":\"" + (itBill.SelectSingleNode("BillContactInfo") != null ? System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BillContactInfo").InnerText) : "") + "\",\"BankInfo\":\"" + (itBill.SelectSingleNode("BankInfo") != null ? System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BankInfo").InnerText) : "") + "\",\"BankFile\":\"" + (itBill.SelectSingleNode("BankFile") != null ? System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BankFile").InnerText) : "") + "\",\"linkBankFile\":\"" + (itBill.SelectSingleNode("linkBankFile") != null ? System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("linkBankFile").InnerText) : "") + "\",\"BillRemark\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BillRemark").InnerText) + "\"},";
                    }
                    // Removes the comma left after the last object; with no Items nodes the text
                    // "[" becomes "[]".
                    BillListJson = BillListJson.TrimEnd(',') + "]";
                }
            }
            catch { }
        }
        public void InitData()
        {
            // Runs first, so a bill list found on an order loaded later by bid replaces this
            // prefill.
            this.getLastBillinfo();
            bid = Request.QueryString["bid"];
            string mid = Request.QueryString["mid"];
            // The mid and bid blocks are independent: both can run, and the bid block then
            // overwrites company name, e-mail and phone fields set here.
            if (!string.IsNullOrEmpty(mid))
            {
                MaterialOrderID.Value = mid;
                DataTable dtM = bllOrder.GetMaterialByID(mid);
                if (dtM != null && dtM.Rows != null && dtM.Rows.Count > 0)
                {
                    DataRow drM = dtM.Rows[0];
                    MaterialName.InnerText = PublicFuction.CNullToStr(drM["MaterialName"]);
                    UnitPrice.InnerText = PublicFuction.CNullToStr(drM["UnitPrice"]);
                    // Prices are formatted with two decimals, so a UnitPrice of 12.5 becomes
                    // "12.50" in the hidden field.
                    hidUnitPrice.Value = PublicFuction.CNullToDec(drM["UnitPrice"]).ToString("f2");
                    hidPostage.Value = PublicFuction.CNullToDec(drM["Postage"]).ToString("f2");
                    postType = PublicFuction.CNullToInt(drM["PostType"]);
                    // Defaults the bill choice to rdoIsBill; a loaded order may switch it to
                    // rdoIsBil2.
                    rdoIsBill.Checked = true;
                    string my = PublicFuction.CNullToStr(drM["MaterialYear"]);
                    // An empty MaterialYear falls back to the year of CreateDate. A year Y then
                    // gives the month range Y-01 to Y-12 below.
                    if (my == "") my = COSystemLib.Base.PublicFuction.CNullToDate(drM["CreateDate"], "yyyy");
                    SelMoth111.Value = AddDivSdate = my + "-01";
                    SelMoth112.Value = AddDivEdate = my + "-12";
                }
                if (postType == 2)
                {
                    // Mail types come from the parameter table for this type id, and the same rows
                    // feed both the drop-down and PostJson with three columns each.
                    DataTable dtMT = bllParam.queryParam(" and ParamTypeID=10570501");
                    MailType1.DataTextField = "ParamValueName";
                    MailType1.DataValueField = "ParamValueID";
                    MailType1.DataSource = dtMT;
                    MailType1.DataBind();
                    string[] DataColumn = new string[] { "ParamValueID", "ParamValueName", "ParamValue" };
                    PostJson = COSystemLib.Base.PublicFunction.Data3Json(dtMT, DataColumn);
                }
                else
                    PostJson = "[{\"ParamValueID\":1,\"ParamValueName\":\"快递到付\",\"ParamValue\":0.00},{\"ParamValueID\":2,\"ParamValueName\":\"邮寄\",\"ParamValue\":" + hidPostage.Value + "},{\"ParamValueID\":3,\"ParamValueName\":\"自提\",\"ParamValue\":0.00},{\"ParamValueID\":4,\"ParamValueName\":\"快递\",\"ParamValue\":" + hidPostage.Value + "}]";

                RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();
                string MemberId = Session["WEBUserID"].ToString();
                // Company details of the logged-in member, not of the order owner, prefill the
                // contact fields.
                DataTable dtCompany = cmBll.GetCompanyMember(MemberId);
                if (dtCompany != null && dtCompany.Rows != null && dtCompany.Rows.Count > 0)
                {
                    DataRow Row = dtCompany.Rows[0];
                    txtCompanyName.Value = PublicFuction.CNullToStr(Row["CompanyName"]);
                    txtEMail.Value = PublicFuction.CNullToStr(Row["ContactMail"]);
                    // The mobile number is used when non-empty, otherwise the telephone; txtPhone
                    // below gets the same value.
                    txtMobile.Value = PublicFuction.CNullToStr(Row["ContactMobile"]) != "" ? PublicFuction.CNullToStr(Row["ContactMobile"]) : PublicFuction.CNullToStr(Row["ContactTelephone"]);
                    txtPhone.Value = PublicFuction.CNullToStr(Row["ContactMobile"]) != "" ? PublicFuction.CNullToStr(Row["ContactMobile"]) : PublicFuction.CNullToStr(Row["ContactTelephone"]);
                    // A one-element array; each value is encoded with JavaScriptStringEncode.
                    UserJson = "[{CompanyName:\"" + System.Web.HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(Row["CompanyName"])) + "\",\"ContactMail\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(Row["ContactMail"])) + "\",\"ContactTelephone\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(Row["ContactTelephone"])) + "\"  ,\"PostCode\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(Row["PostCode"])) + "\",\"ContactName\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(Row["ContactName"])) + "\",\"ContactMobile\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(Row["ContactMobile"])) + "\",\"ContactAddress\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(Row["ContactAddress"])) + "\" }]";

                }
            }
            if (!string.IsNullOrEmpty(bid))
            {
                ID.Value = bid;
                DataTable dt = bllOrder.GetMaterialOrderBookByID(bid);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    DataRow r = dt.Rows[0];
                    PayStatus = PublicFuction.CNullToInt(r["PayStatus"]);
                    // An order belonging to another member gets the same response as a missing
                    // one: Show ends the request before any field is filled.
                    if (PublicFuction.CNullToStr(r["MemberID"]) != WEBUserID) Show();
                    // Status 1 or 2 hides the save button and raises HidShow, so the stored order
                    // is only shown.
                    if (PayStatus == 1 || PayStatus == 2){this.btnSave.Visible = false;HidShow = true;}
                    txtCompanyName.Value = PublicFuction.CNullToStr(r["CompanyName"]);
                    txtEMail.Value = PublicFuction.CNullToStr(r["EMail"]);
                    txtPayDate.Value = PublicFuction.CNullToDate(r["PayDate"]).ToString("yyyy-MM-dd");
                    txtTransName.Value = PublicFuction.CNullToStr(r["TransName"]);
                    rdoTransWay.Value = PublicFuction.CNullToStr(r["TransWay"]);
                    txtContactName.Value = PublicFuction.CNullToStr(r["ContactName"]);
                    txtMobile.Value = PublicFuction.CNullToStr(r["Mobile"]);
                    txtPhone.Value = PublicFuction.CNullToStr(r["Phone"]);
                    // IsBill 0 selects rdoIsBill; any other value, including a non-numeric one
                    // converted by CNullToInt, selects rdoIsBil2.
                    if (PublicFuction.CNullToInt(r["IsBill"]) == 0)
                    {
                        rdoIsBill.Checked = true;
                    }
                    else
                    {
                        rdoIsBil2.Checked = true;
                    }
                    BookNum.InnerText = PublicFuction.CNullToStr(r["BookNum"]);
                    // The same PayPrice text is shown in four places: PriceCount, MPriceCount,
                    // BPriceCount and CheckPayPrice.
                    PriceCount.InnerText = PublicFuction.CNullToStr(r["PayPrice"]);
                    MPriceCount.InnerText = PublicFuction.CNullToStr(r["PayPrice"]);
                    BPriceCount.InnerText = PublicFuction.CNullToStr(r["PayPrice"]);
                    CheckPayPrice.InnerText = PublicFuction.CNullToStr(r["PayPrice"]);
                    CheckDiscountPrice.InnerText = PublicFuction.CNullToStr(r["DiscountPrice"]);
                    // Actual price is PayPrice minus DiscountPrice with two decimals, for example
                    // 120 and 20.5 give "99.50".
                    CheckActuralPrice.InnerText = (PublicFuction.CNullToDec(r["PayPrice"]) - PublicFuction.CNullToDec(r["DiscountPrice"])).ToString("f2");
                    CheckRemark.InnerText = PublicFuction.CNullToStr(r["CheckRemark"]);
                    // Status 3 shows the check remark in red.
                    if (PayStatus == 3) CheckRemark.Style.Add("color", "red");
                    XmlDocument x = new XmlDocument();
                    x.XmlResolver = null;
                    // BookList is expected as Root/Items, each Items holding shipping fields and
                    // Item/Book nodes.
                    x.LoadXml(PublicFuction.CNullToStr(r["BookList"]));
                    XmlNodeList items = x.SelectNodes("Root/Items");
                    BookListJson = "[";
                    foreach (XmlNode it in items)
                    {
                        string item = "";
                        XmlNodeList books = it.SelectNodes("Item/Book");
                        foreach (XmlNode b in books)
                        {
                            // SMoth, EMoth, BookNum and BookSum are required attributes of each
                            // Book node; their keys are written unquoted.
                            item += "{SMoth:\"" + System.Web.HttpUtility.JavaScriptStringEncode(b.Attributes["SMoth"].Value) + "\",EMoth:\"" + System.Web.HttpUtility.JavaScriptStringEncode(b.Attributes["EMoth"].Value) + "\",BookNum:\"" + System.Web.HttpUtility.JavaScriptStringEncode(b.Attributes["BookNum"].Value) + "\",BookSum:\"" + System.Web.HttpUtility.JavaScriptStringEncode(b.Attributes["BookSum"].Value) + "\"},";
                        }
                        // Every shipping child is optional and becomes "" when absent; the Book
                        // objects collected above form the nested Item array.
                        BookListJson += "{\"MailType\":\"" + (it.SelectSingleNode("MailType") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(it.SelectSingleNode("MailType").InnerText)) + "\",\"MailPrice\":\"" + (it.SelectSingleNode("MailPrice") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(it.SelectSingleNode("MailPrice").InnerText)) + "\",\"PostCode\":\"" + (it.SelectSingleNode("PostCode") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(it.SelectSingleNode("PostCode").InnerText)) + "\",\"EachPrice\":\"" + (it.SelectSingleNode("EachPrice") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(it.SelectSingleNode("EachPrice").InnerText)) + "\",\"ContactName\":\"" + (it.SelectSingleNode("ContactName") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(it.SelectSingleNode("ContactName").InnerText)) + "\",\"ContactMobile\":\"" + (it.SelectSingleNode("ContactMobile") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(it.SelectSingleNode("ContactMobile").InnerText)) + "\",\"MailAddress\":\"" + (it.SelectSingleNode("MailAddress") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(it.SelectSingleNode("MailAddress").InnerText)) + "\",\"MailPro\":\"" + (it.SelectSingleNode("MailPro") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(it.SelectSingleNode("MailPro").InnerText)) + "\",\"MailCity\":\"" + (it.SelectSingleNode("MailCity") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(it.SelectSingleNode("MailCity").InnerText)) + "\",\"MailArea\":\"" + (it.SelectSingleNode("MailArea") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(it.SelectSingleNode("MailArea").InnerText)) + "\",\"Item\":[" + item.TrimEnd(',') + "]},";
                    }
                    BookListJson = BookListJson.TrimEnd(',') + "]";

                    XmlDocument xBill = new XmlDocument();
                    xBill.XmlResolver = null;
                    xBill.LoadXml(PublicFuction.CNullToStr(r["BillList"]));
                    XmlNodeList itemsbill = xBill.SelectNodes("Root/Items");
                    BillListJson = "[";
                    foreach (XmlNode itBill in itemsbill)
                    {
                        // Unlike getLastBillinfo, every child is null-checked, BillMoney is read
                        // from the XML, and BillPro, BillCity and BillArea are added.
                        BillListJson += "{\"BillTitle\":\"" + (itBill.SelectSingleNode("BillTitle") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BillTitle").InnerText)) + "\",\"BContactName\":\"" + (itBill.SelectSingleNode("BContactName") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BContactName").InnerText)) + "\",\"BContactMobile\":\"" + (itBill.SelectSingleNode("BContactMobile") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BContactMobile").InnerText)) + "\",\"BillMoney\":\"" + (itBill.SelectSingleNode("BillMoney") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BillMoney").InnerText)) + "\",\"BillCode\":\"" + (itBill.SelectSingleNode("BillCode") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BillCode").InnerText)) + "\",\"BillAddress\":\"" + (itBill.SelectSingleNode("BillAddress") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BillAddress").InnerText)) + "\",\"BillPro\":\"" + (itBill.SelectSingleNode("BillPro") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BillPro").InnerText)) + "\",\"BillCity\":\"" + (itBill.SelectSingleNode("BillCity") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BillCity").InnerText)) + "\",\"BillArea\":\"" + (itBill.SelectSingleNode("BillArea") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BillArea").InnerText)) + "\",\"InvoiceType\":\"" + (itBill.SelectSingleNode("InvoiceType") != null ? System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("InvoiceType").InnerText) : "") + "\",\"TaxpayerNO\":\"" + (itBill.SelectSingleNode("TaxpayerNO") != null ? System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("TaxpayerNO").InnerText) : "") + "\",\"BillContactInfo\":\"" + (itBill.SelectSingleNode("BillContactInfo") != null ? System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BillContactInfo").InnerText) : "") + "\",\"BankInfo\":\"" + (itBill.SelectSingleNode("BankInfo") != null ? System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BankInfo").InnerText) : "") + "\",\"BankFile\":\"" + (itBill.SelectSingleNode("BankFile") != null ? System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BankFile").InnerText) : "") + "\",\"linkBankFile\":\"" + (itBill.SelectSingleNode("linkBankFile") != null ? System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("linkBankFile").InnerText) : "") + "\",\"BillRemark\":\"" + (itBill.SelectSingleNode("BillRemark") == null ? "" : System.Web.HttpUtility.JavaScriptStringEncode(itBill.SelectSingleNode("BillRemark").InnerText)) + "\"},";
                    }
                    BillListJson = BillListJson.TrimEnd(',') + "]";
                }
                else Show();
            }
        }

        /// <summary>
        /// Clears any buffered output, writes a fixed message and ends the response, so no page
        /// content or later code in InitData follows.
        /// </summary>
        protected void Show()
        {
            Response.Clear();
            Response.Write("订单不存在！");
            Response.End();
        }
        /// <summary>
        /// Copies the posted fields into a Hashtable under the key names SaveMaterialOrderBook
        /// reads, then replies with {result, msg} taken from its ReturnCode.
        /// </summary>
        public void Save()
        {
            Hashtable htIn = new Hashtable();
            htIn.Add("ID", Request.Form["ID"]);
            // The owner comes from the logged-in user, not from the posted form.
            htIn.Add("MemberId", WEBUserID);
            htIn.Add("MaterialOrderID", Request.Form["MaterialOrderID"]);

            htIn.Add("CompanyName", Request.Form["txtCompanyName"]);
            htIn.Add("EMail", Request.Form["txtEMail"]);

            htIn.Add("PayDate", Request.Form["txtPayDate"]);
            htIn.Add("TransName", Request.Form["txtTransName"]);
            htIn.Add("TransWay", Request.Form["rdoTransWay"]);
            htIn.Add("ContactName", Request.Form["txtContactName"]);
            htIn.Add("Mobile", Request.Form["txtMobile"]);
            htIn.Add("Phone", Request.Form["txtPhone"]);

            htIn.Add("IsBill", Request.Form["rdoIsBill"]);

            htIn.Add("BookNum", Request.Form["BookNum"]);
            htIn.Add("PayPrice", Request.Form["PayPrice"]);
            htIn.Add("CreateUserID",Session["WEBUserID"]);
            // unescape is applied twice, undoing two layers of escaping so the stored BookList and
            // BillList are plain XML text.
            htIn.Add("BookList", PublicFunction.unescape(PublicFunction.unescape(Request.Form["BookList"])));
            htIn.Add("BillList", PublicFunction.unescape(PublicFunction.unescape(Request.Form["BillList"])));


            COSystemLib.Base.ReturnCode rc = bllOrder.SaveMaterialOrderBook(htIn);

            // Called after every save, whatever rc.Code reports.
            Common.Util.SetService(3, PublicFuction.CNullToInt(WEBUserID));
            Response.Clear();
            // The result code and message are the only output of the save path; Response.End stops
            // the page from rendering after it.
            Response.Write(JsonConvert.SerializeObject(new { result=rc.Code, msg=rc.Message}));
            Response.End();
        }
    }
}
