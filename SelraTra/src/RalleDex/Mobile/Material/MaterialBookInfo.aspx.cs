/*
 * Backs a mobile page for booking materials, which handles three request kinds chosen by the
 * Action parameter. "find" looks up and upserts a member by mobile number and returns JSON, "save"
 * stores the booking after upserting every mail and invoice contact as a member, and anything else
 * fills the form. InitData first binds the session to a member found by WeChat ID, then loads the
 * material's prices and mail options by ResourceId. For an existing booking it then checks
 * ownership and turns the stored XML mail and invoice lists into JavaScript array strings. Session
 * UserID is the shared state: FindInfo and InitData may set it, and InitData and Save check
 * booking ownership against it.
 */
using COSystemLib.Ado;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using RegisterManagerLib;
using System;
using System.Data;
using System.Web.UI;
using System.Xml;

namespace RalleDex.Mobile.Material
{
    public partial class MaterialBookInfo : System.Web.UI.Page
    {
        /// <summary>
        /// Material ID from the ID query value. It stays 0 when the value is missing or not
        /// positive, and that skips the material section in InitData.
        /// </summary>
        public int ResourceId = 0;
        /// <summary>
        /// Booking ID decrypted from the BID query value, where 0 skips the booking section. Save
        /// returns the booking ID encrypted, so BID round-trips through Encrypt and Decrypt.
        /// </summary>
        public int BookID = 0;
        
        /// <summary>
        /// 邮寄方式
        /// </summary>
        protected int postType = 0;
        /// <summary>
        /// PayStatus of the loaded booking, and 0 when no booking is loaded.
        /// </summary>
        public int PayStatus = 0;

        /// <summary>
        /// Set to 1 once this request has bound a member to Session UserID. Each request gets a new
        /// page object, so it starts at 0 every time.
        /// </summary>
        protected int IsSetUser = 0;
        /// <summary>
        /// Strings written out for the page, each left as "[]" (an empty array) unless InitData
        /// fills it.
        /// </summary>
        protected string PostJson = "[]";
        protected string BookListJson = "[]";
        protected string BillListJson = "[]";

        MaterialOrder bllOrder = new MaterialOrder();
        SystemParamValue bllParam = new SystemParamValue();
        Member bllMember = new Member();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Every action, including find and save, is handled only on a non-postback request.
            if (!Page.IsPostBack)
            {
                if (PublicFuction.CNullToInt(Request["ID"]) > 0)
                    ResourceId = PublicFuction.CNullToInt(Request["ID"]);

                // Decrypt runs once for the check and again for the assignment, and any result not
                // above 0 leaves BookID at 0.
                if(PublicFuction.CNullToInt(PublicFuction.Decrypt(Request["BID"])) > 0)
                    BookID = PublicFuction.CNullToInt(PublicFuction.Decrypt(Request["BID"]));

                string action = Request["Action"] != null ? Request["Action"].ToString() : string.Empty;
                switch (action)
                {
                    case "find":
                        FindInfo();
                        break;
                    case "save":
                        Save();
                        break;
                    default:
                        InitData();
                        break;
                }
            }
        }

        /// <summary>
        /// Looks up a member whose Mobile and RegisterID both equal the posted mobile. When that
        /// number is free or already belongs to the session user, it upserts the member from the
        /// posted fields and answers with the member row as JSON; otherwise it answers with an
        /// empty body.
        /// </summary>
        protected void FindInfo() 
        {
            string Type = PublicFuction.CNullToStr(Request["Type"]);
            string Mobile = PublicFuction.CNullToStr(Request["Mobile"]);
            // Quotes are doubled because the value is concatenated into the filter text, so a'b
            // becomes a''b.
            string safeMobile = Mobile.Replace("'", "''");
            string where = " and Mobile='" + safeMobile + "'  and RegisterID='" + safeMobile + "'";
            DataTable dtExist = bllOrder.FindMemberInfo(where);
            // isOwn is true when no such member exists yet or when the match's ID equals Session
            // UserID. A number registered to another member makes it false, which skips both the
            // upsert and the session binding below.
            bool isOwn = dtExist == null || dtExist.Rows.Count == 0 || PublicFuction.CNullToStr(dtExist.Rows[0]["ID"]) == PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]);
            COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
            pl.addParameter("@Mobile", System.Data.SqlDbType.NVarChar, 50, Mobile);
            pl.addParameter("@MemberName", System.Data.SqlDbType.NVarChar, 50, PublicFuction.CNullToStr(Request["MemberName"]));
            pl.addParameter("@PostCode", System.Data.SqlDbType.NVarChar, 50, PublicFuction.CNullToStr(Request["PostCode"]));
            pl.addParameter("@Phone", System.Data.SqlDbType.NVarChar, 50, PublicFuction.CNullToStr(Request["Phone"]));
            pl.addParameter("@Address", System.Data.SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(Request["MailAddress"]));
            pl.addParameter("@WorkCompany", System.Data.SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(Request["CompanyName"]));
            pl.addParameter("@WeChatID", System.Data.SqlDbType.NVarChar, 200, System.Web.HttpContext.Current.Session["WXID"]);
            // Every call builds a new password from a 32-character GUID in N format, encrypted
            // with PublicFuction.Encrypt. How it is used for an existing member is decided inside
            // UpPhoneMember.
            string pass = PublicFuction.Encrypt(Guid.NewGuid().ToString("N"));
            pl.addParameter("@PassWord", System.Data.SqlDbType.NVarChar, 100, pass);
            if (isOwn)
            {
                ReturnCode returnCode = bllMember.UpPhoneMember(pl);
            }

            // The member is queried again after the upsert so that a member UpPhoneMember has just
            // created can be found.
            DataTable dt = bllOrder.FindMemberInfo(where);
            if (dt != null && dt.Rows.Count > 0 && isOwn)
            {
                // IsSetUser is still 0 here on each request, so a found own member always becomes
                // Session UserID.
                if (IsSetUser == 0 && isOwn)
                {
                    System.Web.HttpContext.Current.Session["UserID"] = dt.Rows[0]["ID"];
                    IsSetUser = 1;
                }
                Response.Clear();
                Response.Write(PublicFunction.DR2Json(dt.Rows[0]));
                // Response.End stops the request here, so the empty write below runs only when no
                // own member was found.
                Response.End();
            }
            Response.Clear();
            Response.Write("");
            Response.End();
        }

        /// <summary>
        /// Fills the form on a first visit in three steps: member defaults from the WeChat session,
        /// then material pricing, then the stored booking values. The booking values overwrite the
        /// member defaults in the fields both set.
        /// </summary>
        public void InitData() 
        {
            string svcWeChatId = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WXID"]);
            if (!string.IsNullOrEmpty(svcWeChatId))
            {
                // Looks the member up by WeChat ID, with quotes doubled as in FindInfo.
                DataTable dtMember = bllMember.GetMemberInfo(" and WeChatID='" + svcWeChatId.Replace("'", "''") + "'");
                if (dtMember != null && dtMember.Rows.Count > 0)
                {
                    IsSetUser = 1;
                    // Binding Session UserID here also makes it the ID that the booking ownership
                    // check further down compares against.
                    System.Web.HttpContext.Current.Session["UserID"] = PublicFuction.CNullToStr(dtMember.Rows[0]["ID"]);
                    CompanyName.Value = PublicFuction.CNullToStr(dtMember.Rows[0]["WorkCompany"]);
                    hidContactName.Value = PublicFuction.CNullToStr(dtMember.Rows[0]["MemberName"]);
                    // Phone falls back to Mobile when the member's Phone column is empty.
                    hidPhone.Value = PublicFuction.CNullToStr(dtMember.Rows[0]["Phone"]) == "" ? PublicFuction.CNullToStr(dtMember.Rows[0]["Mobile"]) : PublicFuction.CNullToStr(dtMember.Rows[0]["Phone"]);
                    TransName.Value = PublicFuction.CNullToStr(dtMember.Rows[0]["MemberName"]);
                    PayDate.Value = DateTime.Now.ToString("yyyy-MM-dd");

                    // The first mail entry and the first invoice entry are both prefilled from the
                    // same member row, and BillCode1 takes the member's PostCode.
                    PostCode1.Value = PublicFuction.CNullToStr(dtMember.Rows[0]["PostCode"]);
                    ContactName1.Value = PublicFuction.CNullToStr(dtMember.Rows[0]["MemberName"]);
                    ContactMobile1.Value = PublicFuction.CNullToStr(dtMember.Rows[0]["Mobile"]);
                    MailAddress1.Value = PublicFuction.CNullToStr(dtMember.Rows[0]["Address"]);

                    BillTitle1.Value = PublicFuction.CNullToStr(dtMember.Rows[0]["WorkCompany"]);
                    BillCode1.Value = PublicFuction.CNullToStr(dtMember.Rows[0]["PostCode"]);
                    BContactName1.Value = PublicFuction.CNullToStr(dtMember.Rows[0]["MemberName"]);
                    BContactMobile1.Value = PublicFuction.CNullToStr(dtMember.Rows[0]["Mobile"]);
                    BillAddress1.Value = PublicFuction.CNullToStr(dtMember.Rows[0]["Address"]);
                }
            }

            if (ResourceId > 0)
            {
                DataTable dt = bllOrder.GetMaterialByID(ResourceId.ToString());
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    DataRow rowTemp = dt.Rows[0];
                    txtTitle.InnerText = PublicFuction.CNullToStr(rowTemp["MaterialName"]);
                    // Prices are kept as two-decimal strings, so 12.5 becomes 12.50.
                    hidUnitPrice.Value = PublicFuction.CNullToDec(rowTemp["UnitPrice"]).ToString("f2");
                    hidPostage.Value = PublicFuction.CNullToDec(rowTemp["Postage"]).ToString("f2");
                    postType = PublicFuction.CNullToInt(rowTemp["PostType"]); ;
                }

                // When postType is 2, the mail options come from system parameters of type
                // 10570501, bound to MailType1 and serialized with three columns into PostJson.
                // Any other value, including 0 when no material row was found, uses the fixed
                // four-option list.
                if (postType == 2)
                {
                    DataTable dtPost = bllParam.queryParam(" and ParamTypeID=10570501");
                    MailType1.DataTextField = "ParamValueName";
                    MailType1.DataValueField = "ParamValueID";
                    MailType1.DataSource = dtPost;
                    MailType1.DataBind();

                    string[] passFields ={ "ParamValueID", "ParamValueName", "ParamValue" };
                    PostJson = PublicFunction.Data3Json(dtPost, passFields);
                }
                else 
                {
                    // Options 1 and 3 have a zero fee, and options 2 and 4 take the material's
                    // postage as the hidPostage string, for example 8.00.
                    PostJson = "[{\"ParamValueID\":1,\"ParamValueName\":\"快递到付\",\"ParamValue\":0.00},{\"ParamValueID\":2,\"ParamValueName\":\"邮寄\",\"ParamValue\":" + hidPostage.Value + "},{\"ParamValueID\":3,\"ParamValueName\":\"自提\",\"ParamValue\":0.00},{\"ParamValueID\":4,\"ParamValueName\":\"快递\",\"ParamValue\":" + hidPostage.Value + "}]";
                }
            }

            if (BookID > 0)
            {
                DataTable dt = bllOrder.GetMaterialOrderBookByID(BookID.ToString());
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    DataRow rowTemp = dt.Rows[0];
                    PayStatus = PublicFuction.CNullToInt(rowTemp["PayStatus"]);
                    // A booking whose MemberID differs from Session UserID is treated as missing.
                    // Show ends the response, so none of the fields below are filled.
                    if (PublicFuction.CNullToStr(rowTemp["MemberID"]) != PublicFuction.CNullToStr(Session["UserID"]))
                        Show();

                    CompanyName.Value = PublicFuction.CNullToStr(rowTemp["CompanyName"]);
                    hidContactName.Value = PublicFuction.CNullToStr(rowTemp["ContactName"]);
                    hidPhone.Value = PublicFuction.CNullToStr(rowTemp["Phone"]);
                    PayDate.Value = PublicFuction.CNullToDate(rowTemp["PayDate"]).ToString("yyyy-MM-dd");
                    TransName.Value = PublicFuction.CNullToStr(rowTemp["TransName"]);
                    TransWay.Value = PublicFuction.CNullToStr(rowTemp["TransWay"]);
                    IsBill.Value = PublicFuction.CNullToStr(rowTemp["IsBill"]);

                    BookNum.InnerText = PublicFuction.CNullToStr(rowTemp["BookNum"]);
                    PriceCount.InnerText = PublicFuction.CNullToStr(rowTemp["PayPrice"]);
                    MPriceCount.InnerText = PublicFuction.CNullToStr(rowTemp["PayPrice"]);
                    BPriceCount.InnerText = PublicFuction.CNullToStr(rowTemp["PayPrice"]);

                    string bookList = PublicFuction.CNullToStr(rowTemp["BookList"]);
                    // An empty value or an empty <Root /> element means no list is stored, so one
                    // entry is built from the booking's own columns.
                    if (bookList == null || bookList == "" || bookList == "<Root />")
                    {
                        int numCount = PublicFuction.CNullToInt(rowTemp["BookNum"]);
                        decimal unitPrice = PublicFuction.CNullToDec(rowTemp["UnitPrice"]);
                        decimal priceCount = PublicFuction.CNullToDec(rowTemp["PayPrice"]);
                        // EachPrice is BookNum times UnitPrice, and MailPrice is what is left of
                        // PayPrice. For 3 books at 20.00 with a PayPrice of 75.00, EachPrice is
                        // 60.00 and MailPrice is 15.00. Keys are unquoted, so this parses as a
                        // JavaScript literal rather than strict JSON.
                        BookListJson = "[{MailType:\"" + System.Web.HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(rowTemp["MailType"])) + "\",MailPrice:\"" + ((priceCount - (numCount*unitPrice)).ToString("f2")) + "\",PostCode:\"" + System.Web.HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(rowTemp["PostCode"])) + "\",EachPrice:\"" + ((numCount * unitPrice).ToString("f2")) + "\",ContactName:\"" + System.Web.HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(rowTemp["ContactName"])) + "\",ContactMobile:\"" + System.Web.HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(rowTemp["Mobile"])) + "\",MailAddress:\"" + System.Web.HttpUtility.JavaScriptStringEncode(PublicFuction.CNullToStr(rowTemp["MailAddress"])) + "\",BookNum:\"" + numCount + "\"}]";
                    }
                    else
                    {
                        XmlDocument xd = new XmlDocument();
                        // With no resolver set, external resources referenced by the stored XML
                        // are not fetched.
                        xd.XmlResolver = null;
                        xd.LoadXml(bookList);
                        // Each Root/Items element becomes one mail entry, and each Item/Book child
                        // becomes one element of that entry's Item array.
                        XmlNodeList xnl = xd.SelectNodes("Root/Items");
                        BookListJson = "[";
                        foreach (XmlNode node in xnl)
                        {
                            string itemStr = "";
                            XmlNodeList itemList = node.SelectNodes("Item/Book");
                            foreach (XmlNode itemNode in itemList)
                            {
                                // If the SMoth, EMoth, BookNum or BookSum attribute is missing,
                                // Attributes returns null and reading Value throws.
                                itemStr += "{SMoth:\"" + System.Web.HttpUtility.JavaScriptStringEncode(itemNode.Attributes["SMoth"].Value) + "\",EMoth:\"" + System.Web.HttpUtility.JavaScriptStringEncode(itemNode.Attributes["EMoth"].Value) + "\",BookNum:\"" + System.Web.HttpUtility.JavaScriptStringEncode(itemNode.Attributes["BookNum"].Value) + "\",BookSum:\"" + System.Web.HttpUtility.JavaScriptStringEncode(itemNode.Attributes["BookSum"].Value) + "\"},";
                            }
                            // If any of these child elements is missing, SelectSingleNode returns
                            // null and reading InnerText throws.
                            BookListJson += "{MailType:\"" + System.Web.HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("MailType").InnerText) + "\",MailPrice:\"" + System.Web.HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("MailPrice").InnerText) + "\",PostCode:\"" + System.Web.HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("PostCode").InnerText) + "\",EachPrice:\"" + System.Web.HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("EachPrice").InnerText) + "\",ContactName:\"" + System.Web.HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("ContactName").InnerText) + "\",ContactMobile:\"" + System.Web.HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("ContactMobile").InnerText) + "\",MailAddress:\"" + System.Web.HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("MailAddress").InnerText) + "\",Item:[" + itemStr.TrimEnd(',') + "]},";
                        }
                        // The trailing comma is trimmed before the closing bracket, so a list with
                        // no Items elements gives "[]".
                        BookListJson = BookListJson.TrimEnd(',') + "]";
                    }

                    string billList = PublicFuction.CNullToStr(rowTemp["BillList"]);
                    // BillListJson is rebuilt only when a non-empty bill list is stored, and
                    // otherwise stays "[]".
                    if (billList != null && billList != "" && billList != "<Root />")
                    {
                        XmlDocument xd = new XmlDocument();
                        xd.XmlResolver = null;
                        xd.LoadXml(billList);
                        XmlNodeList xnl = xd.SelectNodes("Root/Items");
                        BillListJson = "[";
                        foreach (XmlNode node in xnl)
                        {
                            BillListJson += "{BillTitle:\"" + System.Web.HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("BillTitle").InnerText) + "\",BContactName:\"" + System.Web.HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("BContactName").InnerText) + "\",BContactMobile:\"" + System.Web.HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("BContactMobile").InnerText) + "\",BillMoney:\"" + System.Web.HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("BillMoney").InnerText) + "\",BillCode:\"" + System.Web.HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("BillCode").InnerText) + "\",BillAddress:\"" + System.Web.HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("BillAddress").InnerText) + "\",BillRemark:\"" + System.Web.HttpUtility.JavaScriptStringEncode(node.SelectSingleNode("BillRemark").InnerText) + "\"},";
                        }
                        BillListJson = BillListJson.TrimEnd(',') + "]";
                    }
                }
                else
                    Show();
            }
        }

        /// <summary>
        /// Replaces the whole response with a not-found message and ends it, and callers rely on
        /// Response.End to stop their own processing.
        /// </summary>
        protected void Show() 
        {
            Response.Clear();
            Response.Write("订单不存在！");
            Response.End();
        }

        /// <summary>
        /// Saves a booking posted by the page. It checks ownership of an existing booking, upserts
        /// a member for every mail and invoice contact, then stores the booking and replies with
        /// JSON.
        /// </summary>
        public void Save()
        {
            int saveBookID = PublicFuction.CNullToInt(Request.Form["BookID"]);
            if (saveBookID > 0)
            {
                DataTable dtOwn = bllOrder.GetMaterialOrderBookByID(saveBookID.ToString());
                // A missing booking, or one owned by another member, ends the request through Show
                // before anything is written.
                if (dtOwn == null || dtOwn.Rows.Count == 0 || PublicFuction.CNullToStr(dtOwn.Rows[0]["MemberID"]) != PublicFuction.CNullToStr(Session["UserID"]))
                    Show();
            }
            // Both lists are unescaped twice, so the client has to send them escaped twice. Each
            // must then be well-formed XML, because LoadXml throws on anything else, including an
            // empty string.
            string BookList = PublicFunction.unescape(PublicFunction.unescape(Request.Form["BookList"]));
            string BillList = PublicFunction.unescape(PublicFunction.unescape(Request.Form["BillList"]));

            //获取快递人员列表
            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            xd.LoadXml(BookList);
            XmlNodeList xnl = xd.SelectNodes("Root/Items");
            // Each mail entry's contact is upserted as a member with a new random encrypted
            // password. The contact mobile fills both Mobile and Phone, and the form's CompanyName
            // becomes WorkCompany.
            foreach (XmlNode node in xnl)
            {
                string mobile = node.SelectSingleNode("ContactMobile").InnerText;
                COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
                pl.addParameter("@Mobile", System.Data.SqlDbType.NVarChar, 50, mobile);
                pl.addParameter("@MemberName", System.Data.SqlDbType.NVarChar, 50, node.SelectSingleNode("ContactName").InnerText);
                pl.addParameter("@PostCode", System.Data.SqlDbType.NVarChar, 50, node.SelectSingleNode("PostCode").InnerText);
                pl.addParameter("@Phone", System.Data.SqlDbType.NVarChar, 50, mobile);
                pl.addParameter("@Address", System.Data.SqlDbType.NVarChar, 200, node.SelectSingleNode("MailAddress").InnerText);
                pl.addParameter("@WorkCompany", System.Data.SqlDbType.NVarChar, 200, Request.Form["CompanyName"]);
                pl.addParameter("@WeChatID", System.Data.SqlDbType.NVarChar, 200, System.Web.HttpContext.Current.Session["WXID"]);
                string pass = PublicFuction.Encrypt(Guid.NewGuid().ToString("N"));
                pl.addParameter("@PassWord", System.Data.SqlDbType.NVarChar, 100, pass);
                ReturnCode returnCode = bllMember.UpPhoneMember(pl);
            }

            // LoadXml replaces the document's contents, which lets the same XmlDocument be reused
            // for the invoice list.
            xd.LoadXml(BillList);
            xnl = xd.SelectNodes("Root/Items");
            foreach (XmlNode node in xnl)
            {
                // Invoice contacts are upserted the same way, with BillCode as PostCode and
                // BillAddress as Address.
                string mobile = node.SelectSingleNode("BContactMobile").InnerText;
                COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
                pl.addParameter("@Mobile", System.Data.SqlDbType.NVarChar, 50, mobile);
                pl.addParameter("@MemberName", System.Data.SqlDbType.NVarChar, 50, node.SelectSingleNode("BContactName").InnerText);
                pl.addParameter("@PostCode", System.Data.SqlDbType.NVarChar, 50, node.SelectSingleNode("BillCode").InnerText);
                pl.addParameter("@Phone", System.Data.SqlDbType.NVarChar, 50, mobile);
                pl.addParameter("@Address", System.Data.SqlDbType.NVarChar, 200, node.SelectSingleNode("BillAddress").InnerText);
                pl.addParameter("@WorkCompany", System.Data.SqlDbType.NVarChar, 200, Request.Form["CompanyName"]);
                pl.addParameter("@WeChatID", System.Data.SqlDbType.NVarChar, 200, System.Web.HttpContext.Current.Session["WXID"]);
                string pass = PublicFuction.Encrypt(Guid.NewGuid().ToString("N"));
                pl.addParameter("@PassWord", System.Data.SqlDbType.NVarChar, 100, pass);
                ReturnCode returnCode = bllMember.UpPhoneMember(pl);
            }

            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            ht.Add("ID", Request.Form["BookID"]);
            // The owning member and the creator both come from Session UserID, not from the posted
            // form.
            ht.Add("MemberId",Session["UserID"]);
            ht.Add("MaterialOrderID", Request.Form["ID"]);
            ht.Add("CompanyName", Request.Form["CompanyName"]);
            ht.Add("ContactName", Request.Form["hidContactName"]);
            ht.Add("Phone",Request.Form["hidPhone"]);
            ht.Add("PayDate", Request.Form["PayDate"]);
            ht.Add("TransName", Request.Form["TransName"]);
            ht.Add("TransWay", Request.Form["TransWay"]);
            ht.Add("IsBill", Request.Form["IsBill"]);
            ht.Add("BookNum", Request.Form["BookNum"]);
            ht.Add("PayPrice", Request.Form["PayPrice"]);
            ht.Add("CreateUserID", Session["UserID"]);
            ht.Add("BookList",BookList);
            ht.Add("BillList", BillList);
            // PayStatus is written only when the posted status is 3, and then as 0. For any other
            // value the key is left out of the table.
            if (PublicFuction.CNullToInt(Request.Form["PayStatus"]) == 3)
                ht.Add("PayStatus", 0);

            ReturnCode returncode;
            returncode = bllOrder.SaveMaterialOrderBook(ht);

            // SetService runs for the session member after every save, whatever code
            // SaveMaterialOrderBook returned.
            bllOrder.SetService(3, PublicFuction.CNullToInt(Session["UserID"]));

            Response.Clear();
            // The reply carries the save's code and message, plus the posted BookID encrypted in
            // the same form Page_Load decrypts from BID.
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { Code = returncode.Code, ReturnValue = returncode.Message, ID = PublicFuction.Encrypt(ht["ID"].ToString()) }));
            Response.End();
        }
    }
}
