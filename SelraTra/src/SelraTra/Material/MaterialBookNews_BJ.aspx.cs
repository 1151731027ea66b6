/*
 * Shows an order form for a material's book subscription, and saves that order when the request
 * carries method=save. On a first request, Page_Load calls InitData. InitData reads the material
 * named by the "mid" query value and the existing order named by "bid", then fills the server
 * controls and builds the JSON strings PostJson, BookListJson, UserJson and BillListJson for the
 * page to render. getLastBillinfo runs before the material lookup: it sets ProNum and hasFree and
 * prefills BillListJson from the member's newest order that has invoice data, and a loaded "bid"
 * order later overwrites that list. Save copies posted form fields into a Hashtable, passes it to
 * MaterialOrder.SaveMaterialOrderBook, and replies with a JSON body of code and message instead of
 * markup.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using SelraTra.Common;
using Newtonsoft.Json;
namespace SelraTra.Material
{
    public class MaterialBookNews_BJ : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Server-side handles for controls in the page markup; each field name must match a
        /// control ID there, or the field stays null and the code that uses it throws.
        /// </summary>
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlInputHidden hidUnitPrice;
        protected HtmlInputHidden hidPostage;
        protected HtmlInputText txtCompanyName;
        protected HtmlInputHidden ID;
        protected HtmlInputHidden MaterialOrderID;
        protected HtmlInputRadioButton MaterialType1;
        protected HtmlInputRadioButton MaterialType2;
        protected HtmlInputText txtEMail;
        protected HtmlInputRadioButton rdoIsBill;
        protected HtmlInputRadioButton rdoIsBil2;
        protected HtmlInputText txtTransName;
        protected HtmlInputText txtPayDate;
        protected HtmlInputText txtMobile;
        protected HtmlSelect rdoTransWay;
        protected HtmlGenericControl MaterialName;
        protected HtmlGenericControl UnitPrice;
        protected HtmlGenericControl BookNum;
        protected HtmlGenericControl MPriceCount;
        protected HtmlGenericControl BPriceCount;
        protected HtmlGenericControl PriceCount;
        protected HtmlGenericControl CheckPayPrice;
        protected HtmlGenericControl CheckDiscountPrice;
        protected HtmlGenericControl CheckActuralPrice;
        protected HtmlGenericControl CheckRemark;
        protected HtmlInputText SelMoth111;
        protected HtmlInputText SelMoth112;
        protected HtmlSelect MailType1;
        protected HtmlInputText PostCode1;
        protected HtmlInputButton btnSave;
        
        /// <summary>
        /// Data-access object shared by InitData (reads the material and the order) and Save
        /// (writes the order).
        /// </summary>
        private MaterialOrder bllOrder = new MaterialOrder();
        private SystemParamValue bllParam = new SystemParamValue();
        protected string bid = "";//书目订单ID
        /// <summary>
        /// Taken from the material row's PostType. The value 2 makes InitData load mail types from
        /// the parameter table; any other value gives the fixed four-option postage list.
        /// </summary>
        protected int postType = 0;
        /// <summary>
        /// Loaded from the order row. On MaterialType 0 orders, 1 or 2 hides the save button and
        /// sets HidShow; 3 turns the check remark red.
        /// </summary>
        public int PayStatus = 0;
        public bool HidShow = false;
        /// <summary>
        /// These JSON fields start as "[]", so the page still gets an empty array when no "mid" or
        /// "bid" is supplied or when a lookup finds nothing.
        /// </summary>
        protected string PostJson = "[]";
        protected string BookListJson = "[]";
        protected string UserJson = "[]";
        protected string BillListJson = "[]";
        /// <summary>
        /// Set to the first and last month of the material's year, in the form yyyy-01 and yyyy-12.
        /// </summary>
        protected string AddDivSdate = string.Empty;
        protected string AddDivEdate = string.Empty;
        /// <summary>
        /// Count of Register_CompanyMemberNewProject rows for the session's CompanyMemberID, set in
        /// getLastBillinfo.
        /// </summary>
        protected int ProNum = 0;
        /// <summary>
        /// Set in getLastBillinfo when this member already has a MaterialType=1 order for the same
        /// material.
        /// </summary>
        protected bool hasFree = false;
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Page_Load does nothing on a postback. Save is reached only through a non-postback
            // request with method=save in the query string, which still posts its fields in
            // Request.Form.
            if (!Page.IsPostBack)
            {
                string method = Request.QueryString["method"];
                if (method == "save")
                {
                    Save();
                }
                else
                {
                    // The save button is shown first, and InitData may hide it again for a locked
                    // order.
                    btnSave.Visible = true;
                    InitData();
                }
            }

            
        }
        /// <summary>
        /// 获取客户最后一次开票信息
        /// </summary>
        /// <param name="mid"></param>
        /// <returns></returns>
        public void getLastBillinfo(string mid)
        {
            try
            {
                // The count query returns a single row with a single column. That value is parsed
                // into ProNum below.
                string sqlprotect = "select count(id) from Register_CompanyMemberNewProject a where a.CompanyMemberId=" + Session["CompanyMemberID"];
                DataTable dbpropro1 = new DataTable();
                DataSource.Query(sqlprotect, null, dbpropro1);
                if (dbpropro1.Rows.Count >= 0)
                {
                    ProNum = int.Parse(dbpropro1.Rows[0][0].ToString());

                    // Counts the member's MaterialType=1 orders for this material. Single quotes
                    // in mid are doubled so the value stays inside its SQL string literal, and any
                    // count above zero sets hasFree.
                    string delsql = "select count(id)  from Register_MaterialOrderBook  where MaterialType=1 and MaterialOrderID='" + mid.Replace("'", "''") + "' and memberid='" + Session["WEBUserID"].ToString() + "'";
                    DataTable dbd = new DataTable();
                    DataSource.Query(delsql, null, dbd);
                    if (int.Parse(dbd.Rows[0][0].ToString()) > 0)
                    {
                        hasFree = true;
                    }


                    // Picks the BillList of the member's newest order by paydate whose BillList is
                    // not the empty "<Root/>" document. The column is converted to varchar(max) so
                    // it can be compared as text.
                    string sqladd = "select top 1 BillList  from Register_MaterialOrderBook  where memberid='" + Session["WEBUserID"].ToString() + "' and convert(varchar(max),BillList)<>'<Root/>' order by paydate desc";
                    DataTable dbadd = new DataTable();
                    DataSource.Query(sqladd, null, dbadd);
                    XmlDocument dr = new XmlDocument();
                    // If no such order exists, Rows[0] throws. The catch then leaves BillListJson
                    // at its current value, while ProNum and hasFree have already been set.
                    dr.LoadXml(PublicFuction.CNullToStr(dbadd.Rows[0]["BillList"]));
                    // Each Root/Items node is one invoice entry.
                    XmlNodeList drs = dr.SelectNodes("Root/Items");
                    BillListJson = "[";
                    foreach (XmlNode dt in drs)
                    {
                        // BillMoney is always written empty, so the previous order's amount is not
                        // carried into the new form. InvoiceType, TaxpayerNO, BillContactInfo,
                        // BankInfo, BankFile and linkBankFile become empty strings when missing.
                        // BillTitle, BContactName, BContactMobile, BillCode, BillAddress and
                        // BillRemark are read directly, so a missing one throws into the catch.
                        BillListJson = BillListJson + "{\"BillTitle\":\"" + HttpUtility.JavaScriptStringEncode(dt.SelectSingleNode("BillTitle").InnerText) + "\",\"BContactName\":\"" + HttpUtility.JavaScriptStringEncode(dt.SelectSingleNode("BContactName").InnerText) + "\",\"BContactMobile\":\"" + HttpUtility.JavaScriptStringEncode(dt.SelectSingleNode("BContactMobile").InnerText) + "\",\"BillMoney\":\"\",\"BillCode\":\"" + HttpUtility.JavaScriptStringEncode(dt.SelectSingleNode("BillCode").InnerText) + "\",\"BillAddress\":\"" + HttpUtility.JavaScriptStringEncode(dt.SelectSingleNode("BillAddress").InnerText) + "\",\"InvoiceType\":\"" + (dt.SelectSingleNode("InvoiceType") != null ? HttpUtility.JavaScriptStringEncode(dt.SelectSingleNode("InvoiceType").InnerText) : "") + "\",\"TaxpayerNO\":\"" + (dt.SelectSingleNode("TaxpayerNO") != null ? HttpUtility.JavaScriptStringEncode(dt.SelectSingleNode("TaxpayerNO").InnerText) : "") + "\",\"BillContactInfo\":\"" + (dt.SelectSingleNode("BillContactInfo") != null ? HttpUtility.JavaScriptStringEncode(dt.SelectSingleNode("BillContactInfo").InnerText) : "") + "\",\"BankInfo\":\"" + (dt.SelectSingleNode("BankInfo") != null ? HttpUtility.JavaScriptStringEncode(dt.SelectSingleNode("BankInfo").InnerText) : "") + "\",\"BankFile\":\"" + (dt.SelectSingleNode("BankFile") != null ? HttpUtility.JavaScriptStringEncode(dt.SelectSingleNode("BankFile").InnerText) : "") + "\",\"linkBankFile\":\"" + (dt.SelectSingleNode("linkBankFile") != null ? HttpUtility.JavaScriptStringEncode(dt.SelectSingleNode("linkBankFile").InnerText) : "") + "\",\"BillRemark\":\"" + HttpUtility.JavaScriptStringEncode(dt.SelectSingleNode("BillRemark").InnerText) + "\"}" + ",";
                    }
                    // Removes the comma after the last entry. With no items, "[" trims to "[" and
                    // becomes "[]".
                    BillListJson = BillListJson.TrimEnd(',') + "]";
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// 载入数据
        /// </summary>
        public void InitData()
        {
            //需求单
            bid = Request.QueryString["bid"];
            // With an empty "mid", the material, postage and member prefill are all skipped.
            string mid = Request.QueryString["mid"];
            if (!String.IsNullOrEmpty(mid))
            {
                // Runs before the "bid" block, so an existing order's own BillList later replaces
                // the prefilled invoice list.
                getLastBillinfo(mid);
                MaterialOrderID.Value = mid;
                DataTable dt = bllOrder.GetMaterialByID(mid);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    MaterialName.InnerText = PublicFuction.CNullToStr(dr["MaterialName"]);
                    UnitPrice.InnerText = PublicFuction.CNullToStr(dr["UnitPrice"]);
                    // Formatted with two decimals, so a unit price of 12.5 becomes "12.50". The
                    // postage below is formatted the same way, and PostJson embeds it as a bare
                    // number.
                    hidUnitPrice.Value = PublicFuction.CNullToDec(dr["UnitPrice"]).ToString("f2");
                    hidPostage.Value = PublicFuction.CNullToDec(dr["Postage"]).ToString("f2");
                    postType = PublicFuction.CNullToInt(dr["PostType"]);
                    // Default invoice choice for a new order. The "bid" block sets it again from
                    // the stored IsBill value.
                    rdoIsBill.Checked = true;

                    // Uses the CreateDate year when MaterialYear is empty. That year then fills
                    // both the form's month inputs and AddDivSdate/AddDivEdate.
                    string sEYear = PublicFuction.CNullToStr(dr["MaterialYear"]);
                    if (sEYear == "") sEYear = PublicFuction.CNullToDate(dr["CreateDate"], "yyyy");
                    SelMoth111.Value = AddDivSdate = sEYear + "-01";
                    SelMoth112.Value = AddDivEdate = sEYear + "-12";
                }
                #region
                // postType is still 0 here when the material row was not found, which selects the
                // fixed list.
                if (postType == 2)
                {
                    DataTable dtParam = bllParam.queryParam(" and ParamTypeID=10570501");
                    MailType1.DataTextField = "ParamValueName";
                    MailType1.DataValueField = "ParamValueID";
                    MailType1.DataSource = dtParam;
                    MailType1.DataBind();
                    // Limits the serialized parameter rows to these three columns.
                    string[] returnFields = new string[] 
			        { 
				        "ParamValueID", "ParamValueName","ParamValue"
			        };
                    PostJson = PublicFunction.Data3Json(dtParam, returnFields);
                }
                else
                {
                    // Four fixed options: IDs 2 and 4 cost the material's postage, and IDs 1 and 3
                    // cost 0.00.
                    PostJson = "[{\"ParamValueID\":1,\"ParamValueName\":\"快递到付\",\"ParamValue\":0.00},{\"ParamValueID\":2,\"ParamValueName\":\"邮寄\",\"ParamValue\":" + hidPostage.Value + "},{\"ParamValueID\":3,\"ParamValueName\":\"自提\",\"ParamValue\":0.00},{\"ParamValueID\":4,\"ParamValueName\":\"快递\",\"ParamValue\":" + hidPostage.Value + "}]";
                }
                #endregion
                RegisterManager.CompanyMember.CompanyMember bll = new RegisterManager.CompanyMember.CompanyMember();
                string WEBUserID = Session["WEBUserID"].ToString();
                DataTable infoTable = bll.GetCompanyMember(WEBUserID);
                if (infoTable != null && infoTable.Rows != null && infoTable.Rows.Count > 0)
                {
                    DataRow row = infoTable.Rows[0];
                    txtCompanyName.Value = PublicFuction.CNullToStr(row["CompanyName"]);
                    txtEMail.Value = PublicFuction.CNullToStr(row["ContactMail"]);
                    // Uses ContactTelephone when ContactMobile is empty.
                    txtMobile.Value = PublicFuction.CNullToStr(row["ContactMobile"]) != "" ? PublicFuction.CNullToStr(row["ContactMobile"]) : PublicFuction.CNullToStr(row["ContactTelephone"]);


                    // A one-element array of the member's contact fields. Each value is passed
                    // through JavaScriptStringEncode so quotes and backslashes do not break the
                    // script literal.
                    UserJson = "[{CompanyName:\"" + HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(row["CompanyName"])) + "\",\"ContactMail\":\"" + HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(row["ContactMail"])) + "\",\"ContactTelephone\":\"" + HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(row["ContactTelephone"])) + "\"  ,\"PostCode\":\"" + HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(row["PostCode"])) + "\",\"ContactName\":\"" + HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(row["ContactName"])) + "\",\"ContactMobile\":\"" + HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(row["ContactMobile"])) + "\",\"ContactAddress\":\"" + HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(row["ContactAddress"])) + "\" }]";
                }

            }
            //其他
            if (!String.IsNullOrEmpty(bid))
            {
                // The hidden ID field carries bid, so Save receives it as the posted "ID".
                ID.Value = bid;
                DataTable dt = bllOrder.GetMaterialOrderBookByID(bid);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    PayStatus = PublicFuction.CNullToInt(dr["PayStatus"]);
                    // An order whose MemberID differs from WEBUserID is answered the same way as a
                    // missing order. Show ends the response there, so none of the order's data is
                    // loaded.
                    if (PublicFuction.CNullToStr(dr["MemberID"]) != WEBUserID) Show();
                    txtCompanyName.Value = PublicFuction.CNullToStr(dr["CompanyName"]);
                    txtEMail.Value = PublicFuction.CNullToStr(dr["EMail"]);
                    // The pay date is shown in yyyy-MM-dd form.
                    txtPayDate.Value = PublicFuction.CNullToDate(dr["PayDate"]).ToString("yyyy-MM-dd");
                    txtTransName.Value = PublicFuction.CNullToStr(dr["TransName"]);
                    rdoTransWay.Value = PublicFuction.CNullToStr(dr["TransWay"]);
                    txtMobile.Value = PublicFuction.CNullToStr(dr["Mobile"]);
                    // IsBill 0 checks rdoIsBill, and any other value checks rdoIsBil2.
                    if (PublicFuction.CNullToInt(dr["IsBill"]) == 0)
                    {
                        rdoIsBill.Checked = true;
                    }
                    else
                    {
                        rdoIsBil2.Checked = true;
                    }
                    // Only MaterialType 0 orders with PayStatus 1 or 2 get locked, with the save
                    // button hidden and HidShow set. MaterialType 1 orders stay editable.
                    if (PublicFuction.CNullToInt(dr["MaterialType"]) == 0)
                    {
                        if (PayStatus == 1 || PayStatus == 2)
                        {
                            btnSave.Visible = false;
                            HidShow = true;
                        }
                        MaterialType1.Checked = true;
                    }
                    else
                    {
                        MaterialType2.Checked = true;
                    }
                    BookNum.InnerText = PublicFuction.CNullToStr(dr["BookNum"]);
                    // All four price labels show the stored PayPrice.
                    PriceCount.InnerText = PublicFuction.CNullToStr(dr["PayPrice"]);
                    MPriceCount.InnerText = PublicFuction.CNullToStr(dr["PayPrice"]);
                    BPriceCount.InnerText = PublicFuction.CNullToStr(dr["PayPrice"]);
                    CheckPayPrice.InnerText = PublicFuction.CNullToStr(dr["PayPrice"]);
                    CheckDiscountPrice.InnerText = PublicFuction.CNullToStr(dr["DiscountPrice"]);
                    // The actual price is PayPrice minus DiscountPrice, so 100.00 and 15.50 give
                    // "84.50".
                    CheckActuralPrice.InnerText = (PublicFuction.CNullToDec(dr["PayPrice"]) - PublicFuction.CNullToDec(dr["DiscountPrice"])).ToString("f2");
                    CheckRemark.InnerText = PublicFuction.CNullToStr(dr["CheckRemark"]);
                    if (PayStatus == 3) CheckRemark.Style.Add("color", "red");
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(PublicFuction.CNullToStr(dr["BookList"]));
                    // Each Root/Items node is one shipping destination with optional mail fields;
                    // missing ones become "". Its Item/Book children must each carry SMoth, EMoth,
                    // BookNum and BookSum attributes, or the attribute access throws.
                    XmlNodeList nodes = doc.SelectNodes("Root/Items");
                    BookListJson = "[";
                    foreach (XmlNode item in nodes)
                    {
                        string lists = "";
                        XmlNodeList books = item.SelectNodes("Item/Book");
                        foreach (XmlNode book in books)
                        {
                            lists = lists + "{SMoth:\"" + HttpUtility.JavaScriptStringEncode(book.Attributes["SMoth"].Value) + "\",EMoth:\"" + HttpUtility.JavaScriptStringEncode(book.Attributes["EMoth"].Value) + "\",BookNum:\"" + HttpUtility.JavaScriptStringEncode(book.Attributes["BookNum"].Value) + "\",BookSum:\"" + HttpUtility.JavaScriptStringEncode(book.Attributes["BookSum"].Value) + "\"},";
                        }
                        // The destination object ends with an "Item" array of its books; a
                        // destination without books gets "[]".
                        BookListJson = BookListJson + "{\"MailType\":\"" + (item.SelectSingleNode("MailType") == null ? "" : HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("MailType").InnerText)) + "\",\"MailPrice\":\"" + (item.SelectSingleNode("MailPrice") == null ? "" : HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("MailPrice").InnerText)) + "\",\"PostCode\":\"" + (item.SelectSingleNode("PostCode") == null ? "" : HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("PostCode").InnerText)) + "\",\"EachPrice\":\"" + (item.SelectSingleNode("EachPrice") == null ? "" : HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("EachPrice").InnerText)) + "\",\"ContactName\":\"" + (item.SelectSingleNode("ContactName") == null ? "" : HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("ContactName").InnerText)) + "\",\"ContactMobile\":\"" + (item.SelectSingleNode("ContactMobile") == null ? "" : HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("ContactMobile").InnerText)) + "\",\"MailAddress\":\"" + (item.SelectSingleNode("MailAddress") == null ? "" : HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("MailAddress").InnerText)) + "\",\"MailPro\":\"" + (item.SelectSingleNode("MailPro") == null ? "" : HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("MailPro").InnerText)) + "\",\"MailCity\":\"" + (item.SelectSingleNode("MailCity") == null ? "" : HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("MailCity").InnerText)) + "\",\"MailArea\":\"" + (item.SelectSingleNode("MailArea") == null ? "" : HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("MailArea").InnerText)) + "\",\"Item\":[" + lists.TrimEnd(',') + "]},";
                    }
                    // Strips the trailing comma, as with the inner book list.
                    BookListJson = BookListJson.TrimEnd(',') + "]";
                    XmlDocument doc1 = new XmlDocument();
                    // Replaces any list prefilled by getLastBillinfo with this order's own
                    // invoices. Here BillMoney, BillPro, BillCity and BillArea are required nodes
                    // too, and there is no surrounding catch.
                    doc1.LoadXml(PublicFuction.CNullToStr(dr["BillList"]));
                    XmlNodeList nodes1 = doc1.SelectNodes("Root/Items");
                    BillListJson = "[";
                    foreach (XmlNode item in nodes1)
                    {
                        BillListJson = BillListJson + "{\"BillTitle\":\"" + HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("BillTitle").InnerText) + "\",\"BContactName\":\"" + HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("BContactName").InnerText) + "\",\"BContactMobile\":\"" + HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("BContactMobile").InnerText) + "\",\"BillMoney\":\"" + HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("BillMoney").InnerText) + "\",\"BillCode\":\"" + HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("BillCode").InnerText) + "\",\"BillAddress\":\"" + HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("BillAddress").InnerText) + "\",\"BillPro\":\"" + HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("BillPro").InnerText) + "\",\"BillCity\":\"" + HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("BillCity").InnerText) + "\",\"BillArea\":\"" + HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("BillArea").InnerText) + "\",\"InvoiceType\":\"" + (item.SelectSingleNode("InvoiceType") != null ? HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("InvoiceType").InnerText) : "") + "\",\"TaxpayerNO\":\"" + (item.SelectSingleNode("TaxpayerNO") != null ? HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("TaxpayerNO").InnerText) : "") + "\",\"BillContactInfo\":\"" + (item.SelectSingleNode("BillContactInfo") != null ? HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("BillContactInfo").InnerText) : "") + "\",\"BankInfo\":\"" + (item.SelectSingleNode("BankInfo") != null ? HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("BankInfo").InnerText) : "") + "\",\"BankFile\":\"" + (item.SelectSingleNode("BankFile") != null ? HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("BankFile").InnerText) : "") + "\",\"linkBankFile\":\"" + (item.SelectSingleNode("linkBankFile") != null ? HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("linkBankFile").InnerText) : "") + "\",\"BillRemark\":\"" + HttpUtility.JavaScriptStringEncode(item.SelectSingleNode("BillRemark").InnerText) + "\"}" + ",";
                    }
                    BillListJson = BillListJson.TrimEnd(',') + "]";
                }
                else Show();
            }

        }

        /// <summary>
        /// Clears buffered output, writes the not-found message and ends the response. ASP.NET's
        /// Response.End stops the rest of the request, so the caller never continues.
        /// </summary>
        protected void Show()
        {
            Response.Clear();
            Response.Write("订单不存在！");
            Response.End();
        }
        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            #region
            // Keys are the column names handed to SaveMaterialOrderBook. Hashtable.Add throws on a
            // duplicate key, and every key here is distinct.
            Hashtable values = new Hashtable();
            values.Add("MaterialType", Request.Form["rdoMaterialType"]);
            values.Add("ID", Request.Form["ID"]);
            // The member ID comes from WEBUserID rather than the form, and CreateUserID comes from
            // the session.
            values.Add("MemberId", WEBUserID);
            values.Add("MaterialOrderID", Request.Form["MaterialOrderID"]);
            values.Add("CompanyName", Request.Form["txtCompanyName"]);
            values.Add("EMail", Request.Form["txtEMail"]);
            values.Add("PayDate", Request.Form["txtPayDate"]);
            values.Add("TransName", Request.Form["txtTransName"]);
            values.Add("TransWay", Request.Form["rdoTransWay"]);
            values.Add("ContactName", Request.Form["txtContactName"]);
            values.Add("Mobile", Request.Form["txtMobile"]);
            values.Add("Phone", Request.Form["txtPhone"]);
            values.Add("IsBill", Request.Form["rdoIsBill"]);
            values.Add("BookNum", Request.Form["BookNum"]);
            values.Add("PayPrice", Request.Form["PayPrice"]);
            values.Add("CreateUserID", Session["WEBUserID"]);
            // Each list goes through PublicFunction.unescape twice, so the client must send the
            // XML encoded twice for it to be stored as plain XML.
            values.Add("BookList", PublicFunction.unescape(PublicFunction.unescape(Request.Form["BookList"])));
            values.Add("BillList", PublicFunction.unescape(PublicFunction.unescape(Request.Form["BillList"])));
            // The returned ReturnCode supplies the code and message sent back to the client.
            ReturnCode resultCode = bllOrder.SaveMaterialOrderBook(values);
            // Runs after every save, whatever resultCode holds.
            Util.SetService(3, PublicFuction.CNullToInt(WEBUserID));
            #endregion
            // Clearing first makes the body only the JSON object, for example
            // {"code":...,"message":...}, with no page markup before it.
            Response.Clear();
            Response.Write(JsonConvert.SerializeObject(new
            {
                code = resultCode.Code,
                message = resultCode.Message
            }));
            // Ends the request so no page markup is rendered after the JSON.
            Response.End();
        }
    }
}
