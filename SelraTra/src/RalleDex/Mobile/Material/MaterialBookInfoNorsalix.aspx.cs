/*
 * Serves a mobile page for material order bookings. A plain GET prefills contact, price and
 * postage data and, when a booking is named, reloads that booking. Action=find looks up or updates
 * a member by mobile and answers with JSON. Action=save updates members from the submitted book
 * list and stores the booking. Page_Load reads the query once per non-postback request and
 * dispatches to FindInfo, Save or InitData. Session UserID and WXID carry the member across
 * requests, ownership checks compare a booking's MemberID with session UserID, and each
 * Response.End stops the request where it is called.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

namespace RalleDex.Mobile.Material
{
    public partial class MaterialBookInfoNorsalix : Page
    {
        /// <summary>
        /// Material id taken from the ID query value; stays 0 when the value is missing or not
        /// positive, which skips the material section of InitData.
        /// </summary>
        public int ResourceId = 0;
        /// <summary>
        /// Booking id decrypted from the BID query value; 0 means no existing booking, while a
        /// positive value makes InitData load that booking and check its owner.
        /// </summary>
        public int BookID = 0;
        /// <summary>
        /// PostType of the loaded material; only the value 2 switches postage options to the system
        /// parameter list.
        /// </summary>
        protected int postType = 0;
        /// <summary>
        /// Payment status of the loaded booking, left at 0 when no booking row is found.
        /// </summary>
        public int PayStatus = 0;
        /// <summary>
        /// Postage options as JSON text; remains "[]" when no material is loaded.
        /// </summary>
        protected string PostJson = "[]";
        /// <summary>
        /// Delivery rows of the loaded booking as JSON text; remains "[]" when no booking is
        /// loaded.
        /// </summary>
        protected string BookListJson = "[]";
        RegisterManager.CompanyMember.MaterialOrder bllOrder = new RegisterManager.CompanyMember.MaterialOrder();
        COSystemLib.Ado.SystemParamValue bllParam = new COSystemLib.Ado.SystemParamValue();
        RegisterManagerLib.Member bllMember = new RegisterManagerLib.Member();
        /// <summary>
        /// Runs only on the first request, not on postbacks, so ResourceId and BookID are set
        /// before the chosen action runs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                if (COSystemLib.Base.PublicFuction.CNullToInt(Request["ID"]) > 0)
                    ResourceId = COSystemLib.Base.PublicFuction.CNullToInt(Request["ID"]);
                // BID is decrypted and converted twice, once for the test and once for the value;
                // a result of 0 or less leaves BookID at 0.
                if (COSystemLib.Base.PublicFuction.CNullToInt(COSystemLib.Base.PublicFuction.Decrypt(Request["BID"])) > 0)
                    BookID = COSystemLib.Base.PublicFuction.CNullToInt(COSystemLib.Base.PublicFuction.Decrypt(Request["BID"]));
                string Action = Request["Action"] != null ? Request["Action"].ToString() : string.Empty;
                // A missing or unknown Action falls through to InitData.
                switch (Action)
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
        /// Finds the member whose Mobile and RegisterID both equal the posted mobile. It updates
        /// that member from the posted fields only when the member is the session user or no such
        /// member exists, then writes the member row as JSON or an empty body.
        /// </summary>
        protected void FindInfo()
        {
            string iType = COSystemLib.Base.PublicFuction.CNullToStr(Request["Type"]);
            string mobile = COSystemLib.Base.PublicFuction.CNullToStr(Request["Mobile"]);
            // Single quotes in the mobile are doubled before it is placed in the quoted filter
            // text.
            string sqlWhere = " and Mobile='" + mobile.Replace("'", "''") + "'  and RegisterID='" + mobile.Replace("'", "''") + "'";
            DataTable dtExist = bllOrder.FindMemberInfo(sqlWhere);
            // isOwn is true when no member matches or the first match's ID equals session UserID;
            // a member belonging to someone else makes it false, so nothing is updated or
            // returned.
            bool isOwn = dtExist == null || dtExist.Rows.Count == 0 || COSystemLib.Base.PublicFuction.CNullToStr(dtExist.Rows[0]["ID"]) == COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            COSystemLib.Base.ParameterList mlist = new COSystemLib.Base.ParameterList();
            mlist.addParameter("@Mobile", System.Data.SqlDbType.NVarChar, 50, mobile);
            mlist.addParameter("@MemberName", System.Data.SqlDbType.NVarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(Request["MemberName"]));
            mlist.addParameter("@PostCode", System.Data.SqlDbType.NVarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(Request["PostCode"]));
            mlist.addParameter("@Phone", System.Data.SqlDbType.NVarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(Request["Phone"]));
            mlist.addParameter("@Address", System.Data.SqlDbType.NVarChar, 200, COSystemLib.Base.PublicFuction.CNullToStr(Request["MailAddress"]));
            mlist.addParameter("@WorkCompany", System.Data.SqlDbType.NVarChar, 200, COSystemLib.Base.PublicFuction.CNullToStr(Request["CompanyName"]));
            mlist.addParameter("@WeChatID", System.Data.SqlDbType.NVarChar, 200, HttpContext.Current.Session["WXID"]);
            // Each call supplies a fresh encrypted random GUID as the password parameter.
            mlist.addParameter("@PassWord", System.Data.SqlDbType.NVarChar, 100, COSystemLib.Base.PublicFuction.Encrypt(Guid.NewGuid().ToString("N")));
            if (isOwn)
            {
                var retc = bllMember.UpPhoneMember(mlist);
            }
            // The lookup is repeated so the response reflects the row after UpPhoneMember ran.
            DataTable dtUser = bllOrder.FindMemberInfo(sqlWhere);
            if (dtUser != null && dtUser.Rows.Count > 0 && isOwn)
            {
                // Only Type "1" switches the session to this member; other types just return the
                // row.
                if (iType == "1" && isOwn)
                    HttpContext.Current.Session["UserID"] = dtUser.Rows[0]["ID"];
                Response.Clear();
                Response.Write(COSystemLib.Base.PublicFunction.DR2Json(dtUser.Rows[0]));
                // Response.End stops the request here, so the empty reply below is only sent when
                // no owned row was found.
                Response.End();
            }
            Response.Clear();
            Response.Write("");
            Response.End();
        }
        /// <summary>
        /// Prefills the form in three stages, each later stage overwriting earlier values: the
        /// WeChat member bound to session WXID, then the material named by ResourceId, then the
        /// booking named by BookID.
        /// </summary>
        public void InitData()
        {
            string WXID = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["WXID"]);
            // An empty WXID skips the prefill and leaves session UserID unchanged.
            if (WXID != "")
            {
                DataTable dt = bllMember.GetMemberInfo(" and WeChatID='" + WXID.Replace("'", "''") + "'");
                if (dt != null && dt.Rows.Count > 0)
                {//微信登陆
                    Session["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ID"]);
                    CompanyName.Value = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                    BillTitle.Value = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                    // Phone falls back to the member's Mobile when the Phone column is empty.
                    Phone.Value = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Phone"]) == "" ? COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Mobile"]) : COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Phone"]);
                    TransName.Value = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["MemberName"]);
                    PayDate.Value = DateTime.Now.ToString("yyyy-MM-dd");
                    PostCode1.Value = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["PostCode"]);
                    ContactName1.Value = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["MemberName"]);
                    ContactMobile1.Value = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Mobile"]);
                    MailAddress1.Value = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Address"]);
                }
            }
            if (ResourceId > 0)
            {
                DataTable dt = bllOrder.GetMaterialByID(ResourceId.ToString());
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    DataRow drMaterial = dt.Rows[0];
                    txtTitle.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(drMaterial["MaterialName"]);
                    // Prices are formatted with two decimals, e.g. 12.5 becomes "12.50".
                    hidUnitPrice.Value = COSystemLib.Base.PublicFuction.CNullToDec(drMaterial["UnitPrice"]).ToString("f2");
                    hidPostage.Value = COSystemLib.Base.PublicFuction.CNullToDec(drMaterial["Postage"]).ToString("f2");
                    postType = COSystemLib.Base.PublicFuction.CNullToInt(drMaterial["PostType"]);
                }
                // postType stays 0 when no material row is found, so the fixed list below is used.
                if (postType == 2)
                {
                    DataTable dtMailType = bllParam.queryParam(" and ParamTypeID=10570501");
                    MailType1.DataTextField = "ParamValueName";
                    MailType1.DataValueField = "ParamValueID";
                    MailType1.DataSource = dtMailType;
                    MailType1.DataBind();
                    string[] stMail = { "ParamValueID", "ParamValueName", "ParamValue" };
                    PostJson = COSystemLib.Base.PublicFunction.Data3Json(dtMailType, stMail);
                }
                else
                {
                    // Fixed four-option list: IDs 2 and 4 carry the material's postage from
                    // hidPostage, IDs 1 and 3 carry 0.00.
                    PostJson = "[{\"ParamValueID\":1,\"ParamValueName\":\"快递到付\",\"ParamValue\":0.00},{\"ParamValueID\":2,\"ParamValueName\":\"邮寄\",\"ParamValue\":" + hidPostage.Value + "},{\"ParamValueID\":3,\"ParamValueName\":\"自提\",\"ParamValue\":0.00},{\"ParamValueID\":4,\"ParamValueName\":\"快递\",\"ParamValue\":" + hidPostage.Value + "}]";
                }
            }
            // A booking that is missing or belongs to another member ends the request through Show
            // before any field is filled.
            if (BookID > 0)
            {
                DataTable dtInfo = bllOrder.GetMaterialOrderBookByID(BookID.ToString());
                if (dtInfo != null && dtInfo.Rows != null && dtInfo.Rows.Count > 0)
                {
                    DataRow dr = dtInfo.Rows[0];
                    PayStatus = COSystemLib.Base.PublicFuction.CNullToInt(dr["PayStatus"]);
                    // The booking's MemberID must equal session UserID, which the WeChat prefill
                    // above may just have set.
                    if (COSystemLib.Base.PublicFuction.CNullToStr(dr["MemberID"]) != COSystemLib.Base.PublicFuction.CNullToStr(Session["UserID"]))
                        Show();
                    CompanyName.Value = COSystemLib.Base.PublicFuction.CNullToStr(dr["CompanyName"]);
                    Phone.Value = COSystemLib.Base.PublicFuction.CNullToStr(dr["Phone"]);
                    PayDate.Value = (COSystemLib.Base.PublicFuction.CNullToDate(dr["PayDate"])).ToString("yyyy-MM-dd");
                    TransName.Value = COSystemLib.Base.PublicFuction.CNullToStr(dr["TransName"]);
                    TransWay.Value = COSystemLib.Base.PublicFuction.CNullToStr(dr["TransWay"]);
                    BillTitle.Value = COSystemLib.Base.PublicFuction.CNullToStr(dr["BillTitle"]);
                    IsBill.Value = COSystemLib.Base.PublicFuction.CNullToStr(dr["IsBill"]);
                    BookNum.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["BookNum"]);
                    PriceCount.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["PayPrice"]);
                    MPriceCount.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["PayPrice"]);
                    BPriceCount.InnerText = COSystemLib.Base.PublicFuction.CNullToStr(dr["PayPrice"]);
                    string BookList = COSystemLib.Base.PublicFuction.CNullToStr(dr["BookList"]);
                    // An empty list or the empty "<Root />" element is treated as a single
                    // delivery built from the booking row's own columns.
                    if (BookList == null || BookList == "" || BookList == "<Root />")
                    {
                        int ibn = COSystemLib.Base.PublicFuction.CNullToInt(dr["BookNum"]);
                        decimal eup = COSystemLib.Base.PublicFuction.CNullToDec(dr["UnitPrice"]), pcount = COSystemLib.Base.PublicFuction.CNullToDec(dr["PayPrice"]);
                        // Postage is whatever the total exceeds the book cost: BookNum 3,
                        // UnitPrice 20.00 and PayPrice 72.00 give EachPrice 60.00 and MailPrice
                        // 12.00.
                        BookListJson = "[{MailType:\"" + HttpUtility.JavaScriptStringEncode(COSystemLib.Base.PublicFuction.CNullToStr(dr["MailType"])) + "\",MailPrice:\"" + (pcount - ibn * eup).ToString("f2")
                              + "\",PostCode:\"" + HttpUtility.JavaScriptStringEncode(COSystemLib.Base.PublicFuction.CNullToStr(dr["PostCode"])) + "\",EachPrice:\"" + (ibn * eup).ToString("f2")
                              + "\",ContactName:\"" + HttpUtility.JavaScriptStringEncode(COSystemLib.Base.PublicFuction.CNullToStr(dr["ContactName"])) + "\",ContactMobile:\"" + HttpUtility.JavaScriptStringEncode(COSystemLib.Base.PublicFuction.CNullToStr(dr["Mobile"])) + "\",MailAddress:\"" + HttpUtility.JavaScriptStringEncode(COSystemLib.Base.PublicFuction.CNullToStr(dr["MailAddress"])) + "\",BookNum:\"" + ibn + "\"}]";
                    }
                    else
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(BookList);
                        XmlNodeList itemNodes = doc.SelectNodes("Root/Items");
                        BookListJson = "[";
                        XmlNode BookNode;
                        int ibnum = 0;
                        // One JSON object is emitted per Root/Items node, with its fields read
                        // from that node's child elements.
                        foreach (XmlNode pnode in itemNodes)
                        {
                            ibnum = 0;
                            // Items without a BookNum element get their count by summing their
                            // Book entries through GetBookSum.
                            BookNode = pnode.SelectSingleNode("BookNum");
                            if (BookNode == null)
                                ibnum = GetBookSum(pnode);
                            else
                                ibnum = COSystemLib.Base.PublicFuction.CNullToInt(BookNode.InnerText);
                            BookListJson += "{MailType:\"" + HttpUtility.JavaScriptStringEncode(pnode.SelectSingleNode("MailType").InnerText) + "\",MailPrice:\"" + HttpUtility.JavaScriptStringEncode(pnode.SelectSingleNode("MailPrice").InnerText) + "\",PostCode:\"" + HttpUtility.JavaScriptStringEncode(pnode.SelectSingleNode("PostCode").InnerText) + "\",EachPrice:\"" + HttpUtility.JavaScriptStringEncode(pnode.SelectSingleNode("EachPrice").InnerText) + "\",ContactName:\"" + HttpUtility.JavaScriptStringEncode(pnode.SelectSingleNode("ContactName").InnerText) + "\",ContactMobile:\"" + HttpUtility.JavaScriptStringEncode(pnode.SelectSingleNode("ContactMobile").InnerText) + "\",MailAddress:\"" + HttpUtility.JavaScriptStringEncode(pnode.SelectSingleNode("MailAddress").InnerText) + "\",BookNum:\"" + ibnum + "\"},";
                        }

                        // Removes the trailing comma; with no Items nodes the text becomes "[]".
                        BookListJson = BookListJson.TrimEnd(',') + "]";
                    }
                }
                else
                    Show();
            }
        }
        /// <summary>
        /// Adds up the BookSum attribute of each Item/Book under one Items node, e.g. BookSum 2 and
        /// 5 give 7; with no Book nodes the result is 0.
        /// </summary>
        protected int GetBookSum(XmlNode pnode)
        {
            XmlNodeList itemNodes = pnode.SelectNodes("Item/Book");
            int iBNum = 0;
            foreach (XmlNode BookNode in itemNodes)
            {
                iBNum += COSystemLib.Base.PublicFuction.CNullToInt(BookNode.Attributes["BookSum"].Value);
            }

            return iBNum;
        }
        /// <summary>
        /// Replaces the response with a fixed message and ends the request, so no code after the
        /// call runs.
        /// </summary>
        protected void Show()
        {
            Response.Clear();
            Response.Write("订单不存在！");
            Response.End();
        }
        /// <summary>
        /// Stores a booking from the posted form. For an existing BookID it first requires that the
        /// booking belongs to session UserID; it then updates members from each delivery in the
        /// book list, saves the booking and answers with JSON holding the result code, message and
        /// encrypted booking id.
        /// </summary>
        public void Save()
        {
            int saveBookID = COSystemLib.Base.PublicFuction.CNullToInt(Request.Form["BookID"]);
            // A BookID of 0 or less is a new booking and skips the ownership check.
            if (saveBookID > 0)
            {
                DataTable dtOwn = bllOrder.GetMaterialOrderBookByID(saveBookID.ToString());
                if (dtOwn == null || dtOwn.Rows.Count == 0 || COSystemLib.Base.PublicFuction.CNullToStr(dtOwn.Rows[0]["MemberID"]) != COSystemLib.Base.PublicFuction.CNullToStr(Session["UserID"]))
                    Show();
            }
            // The posted BookList is unescaped twice before parsing, and this unescaped XML is
            // also what gets stored.
            string BookList = COSystemLib.Base.PublicFunction.unescape(COSystemLib.Base.PublicFunction.unescape(Request.Form["BookList"]));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(BookList);
            XmlNodeList itemNodes = doc.SelectNodes("Root/Items");
            foreach (XmlNode pnode in itemNodes)
            {
                // UpPhoneMember runs once per Book under an Items node, each time with that Items
                // node's contact data; an Items node with no Book entries updates nobody.
                XmlNodeList bookNodes = pnode.SelectNodes("Item/Book");
                foreach (XmlNode BookNode in bookNodes)
                {
                    string phone = pnode.SelectSingleNode("ContactMobile").InnerText;
                    COSystemLib.Base.ParameterList mlist = new COSystemLib.Base.ParameterList();
                    mlist.addParameter("@Mobile", System.Data.SqlDbType.NVarChar, 50, phone);
                    mlist.addParameter("@MemberName", System.Data.SqlDbType.NVarChar, 50, pnode.SelectSingleNode("ContactName").InnerText);
                    mlist.addParameter("@PostCode", System.Data.SqlDbType.NVarChar, 50, pnode.SelectSingleNode("PostCode").InnerText);
                    mlist.addParameter("@Phone", System.Data.SqlDbType.NVarChar, 50, Request.Form["Phone"]);
                    mlist.addParameter("@Address", System.Data.SqlDbType.NVarChar, 200, pnode.SelectSingleNode("MailAddress").InnerText);
                    mlist.addParameter("@WorkCompany", System.Data.SqlDbType.NVarChar, 200, Request.Form["CompanyName"]);
                    mlist.addParameter("@WeChatID", System.Data.SqlDbType.NVarChar, 200, HttpContext.Current.Session["WXID"]);
                    mlist.addParameter("@PassWord", System.Data.SqlDbType.NVarChar, 100, COSystemLib.Base.PublicFuction.Encrypt(Guid.NewGuid().ToString("N")));
                    var retc = bllMember.UpPhoneMember(mlist);
                }
            }
            // Form values are passed as they were posted, apart from MemberId and CreateUserID,
            // which come from the session.
            Hashtable ht = new Hashtable();
            ht.Add("ID", Request.Form["BookID"]);
            ht.Add("MemberId", Session["UserID"]);
            ht.Add("MaterialOrderID", Request.Form["ID"]);
            ht.Add("CompanyName", Request.Form["CompanyName"]);
            ht.Add("Phone", Request.Form["Phone"]);
            ht.Add("PayDate", Request.Form["PayDate"]);
            ht.Add("TransName", Request.Form["TransName"]);
            ht.Add("TransWay", Request.Form["TransWay"]);
            ht.Add("BillTitle", Request.Form["BillTitle"]);
            ht.Add("IsBill", Request.Form["IsBill"]);
            // Every save resets PayStatus to "0".
            ht.Add("PayStatus", "0");
            ht.Add("BookNum", Request.Form["BookNum"]);
            ht.Add("PayPrice", Request.Form["PayPrice"]);
            ht.Add("CreateUserID", Session["UserID"]);
            ht.Add("BookList", BookList);
            var ret = bllOrder.SaveMaterialOrderBook(ht);
            // Called after every save, whatever result SaveMaterialOrderBook returned.
            bllOrder.SetService(3, COSystemLib.Base.PublicFuction.CNullToInt(Session["UserID"]));
            Response.Clear();
            // The id in the reply is the posted BookID encrypted, not a value returned by the
            // save.
            Response.Write(JsonConvert.SerializeObject(new { status = ret.Code, msg = ret.Message,id=COSystemLib.Base.PublicFuction.Encrypt(ht["ID"].ToString()) }));
            Response.End();
        }

    }
}
