/*
 * Prefills the association membership application form for the signed-in company member. Page_Load
 * works out the user from session, hides the page chrome in admin mode, then calls InitData.
 * InitData loads the member record and its status entity into the shared fields row, ent, isGet
 * and canSave. The protected helpers read those fields, so they return stored values only after
 * InitData has run. A sub-account is stopped with a message before any record is loaded.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraTra.UserControl;
using System.Data;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using System.Xml.Linq;

namespace SelraTra.Association
{
    public partial class HzYwhMemberAdd : SelraTra.Common.BasePage
    {
        /// <summary>
        /// The loaded record, or a blank row of the same table when the stored status is 7; it
        /// stays null if nothing was found.
        /// </summary>
        protected DataRow row;
        /// <summary>
        /// Status entity for the record, never null once InitData finishes, because an empty one is
        /// created as a fallback.
        /// </summary>
        protected RegisterManager.CompanyMember.StatusEntity ent;
        protected string isback;
        /// <summary>
        /// Set once a record row was found; the helpers check it before reading row.
        /// </summary>
        private bool isGet = false;
        private string id;
        CompanyMember cmBll = new CompanyMember();
        /// <summary>
        /// Defaults to true and is replaced by CanSave only when a record was found.
        /// </summary>
        protected bool canSave = true;
        protected override void OnInit(EventArgs e)
        {
            // A missing back-office session only changes flow here: base.OnInit runs and the
            // method returns early. It does so when isAdmin is 1 or the method is not postFile.
            string method = Request.QueryString["method"];
            if (Request.QueryString["isAdmin"] == "1")
            {
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                    return;
                }
            }
            if (method != "postFile")
            {
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                    return;
                }
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            string isadmin = Request.QueryString["isAdmin"];
            string method = Request.QueryString["method"];
            string userID = string.Empty;
            // The front-end session id takes precedence over the back-office one, so userID is
            // empty only when neither is set.
            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();
            }
            else
            {
                if (Session["UserID"] != null)
                {
                    userID = Session["UserID"].ToString();
                }
            }
            // In admin mode the left menu and the master page's top areas are hidden, so the form
            // shows without the site chrome.
            if (isadmin == "1")
            {
                LeftMenu.Visible = false;
                ((NorsalixMasterPage)this.Master).siteTop1.Visible = false;
                ((NorsalixMasterPage)this.Master).divTop.Visible = false;
                ((NorsalixMasterPage)this.Master).pagelink.Visible = false;
            }
            if (isadmin != "1")
            {
                try
                {
                    // Any exception from wiring the menu is swallowed, so the page still loads.
                    LeftMenu.MemberServices = MemberServices;
                }
                catch (Exception ex)
                {
                }
            }
            InitData(userID);
        }
        private void InitData(string userID)
        {
            // A positive MainMemberID marks a sub-account; the page writes a message telling it to
            // apply from the main account, and Response.End stops the request.
            if (COSystemLib.Base.PublicFuction.CNullToInt(System.Web.HttpContext.Current.Session["MainMemberID"]) > 0)
            {
                Response.Clear();
                Response.Write("子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
            }

            DataTable dt;
            id = Request.QueryString["id"];
            // The id in the query string is honoured only with a back-office session and a value
            // other than empty or "0". Otherwise the record is looked up by the current user's id.
            if (!string.IsNullOrEmpty(id)&&id!="0"&&Session["UserID"] != null)
            {
                dt = cmBll.GetCompanyMember(id);
            }
            else
            {
                dt = cmBll.GetCompanyMember(userID);
            }
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                row = dt.Rows[0];
                // Status 7 swaps in an empty row, so the form opens blank. StatusID then reads as
                // empty, no status entity is loaded, and isGet still becomes true.
                if (PublicFuction.CNullToInt(row["Status"]) == 7)
                {
                    row = dt.NewRow();
                }
                long statusId = PublicFuction.CNullToInt64(row["StatusID"]);
                if (statusId != 0)
                {
                    ent = new CompanyMember_Status().GetEntity(statusId);
                }
                isGet = true;
                id = PublicFuction.CNullToStr(row["ID"]);
                // CanSave reads row, so it must run after row is assigned above.
                canSave = CanSave;
                // The hidden fields carry the record id and register type back with the form.
                hidID.Value = id;
                hidRegisterType.Value = PublicFuction.CNullToStr(row["RegisterType"]);
            }
            if (ent == null)
            {
                ent = new RegisterManager.CompanyMember.StatusEntity();
            }
        }
        /// <summary>
        /// 获得其他联系方式
        /// </summary>
        protected string GetOtherContact()
        {
            StringBuilder sb = new StringBuilder();
            // Default markup is one empty honour row with an Add button. It is kept when there is
            // no record, no stored XML, or the XML has no child elements.
            sb.Append("<tr><td colspan='2'>\r\n                                                                              <input name='BtnAdd' type='button' class='submit' value='增加' />&nbsp;&nbsp;&nbsp;&nbsp;\r\n                                                                              <input type='text' class='NPT' value='' maxlength='50' name='HonorDate' notrequired ='1' /></td>\r\n                                                              <td colspan='2'><input type='text' class='NPT' value='' maxlength='50' name='HonorName' notrequired ='1' /></td>\r\n                                                              <td colspan='2'><input type='text' class='NPT' value='' maxlength='50' name='HonorIssuingCompany' notrequired ='1'/></td>\r\n                                                         </tr>");
            if (isGet)
            {
                if (row != null)
                {
                    string OtherContact = PublicFuction.CNullToStr(row["OtherContact"]);
                    if (!string.IsNullOrEmpty(OtherContact))
                    {
                        // OtherContact holds XML whose child elements carry HonorDate, HonorName
                        // and HonorIssuingCompany attributes. XElement.Parse throws on malformed
                        // text.
                        XElement xls = XElement.Parse(OtherContact);
                        var nodes = xls.Elements();
                        if (nodes != null && nodes.Count() > 0)
                        {
                            sb.Clear();
                            int i = 0;
                            foreach (var node in nodes)
                            {
                                // The first row gets the Add button and later rows get Delete
                                // buttons. With two stored elements, the output is an Add row then
                                // a Delete row. Missing attributes become empty, and values are
                                // HTML-encoded before going into value attributes.
                                sb.AppendFormat("<tr><td colspan='2'>\r\n                                                                         {0}&nbsp;&nbsp;&nbsp;&nbsp;\r\n                                                                         <input type='text' class='NPT' value='{1}' maxlength='50' name='HonorDate'/></td>\r\n                                                         <td colspan='2'><input type='text' class='NPT' value='{2}' maxlength='50' name='HonorName'/></td>\r\n                                                         <td colspan='2'><input type='text' class='NPT' value='{3}' maxlength='50' name='HonorIssuingCompany'/></td>\r\n                                                    </tr>", i == 0 ? "<input name='BtnAdd' type='button' class='submit' value='增加' />" : "<input name='BtnDel' type='button' class='submit' value='删除' onclick='BtnDel(this)' />", HttpUtility.HtmlEncode(node.Attribute("HonorDate") == null ? "" : node.Attribute("HonorDate").Value), HttpUtility.HtmlEncode(node.Attribute("HonorName") == null ? "" : node.Attribute("HonorName").Value), HttpUtility.HtmlEncode(node.Attribute("HonorIssuingCompany") == null ? "" : node.Attribute("HonorIssuingCompany").Value));
                                i++;
                            }
                        }
                    }
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// 是否可以修改保存按钮
        /// </summary>
        public bool CanSave
        {
            get
            {
                //判断权限
                if (Session["UserID"] != null)
                {
                    // A back-office user may save when authorization code 105510 grants Modify,
                    // whatever the record's status.
                    var au = new Authorization("105510");
                    return au.Modify;
                }
                else
                {
                    // A front-end user may save unless the stored status is 1, 3 or 5, and only
                    // while WEBUserID is not null.
                    string code = PublicFuction.CNullToStr(row["status"]);
                    return code != "1" && code != "3" && code != "5" && WEBUserID != null;
                }
            }
        }
        /// <summary>
        /// 获得日期
        /// </summary>
        protected string GetDateValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string memberType = PublicFuction.CNullToStr(row[colName]);
                    // An empty column returns "" before date formatting, so a blank field stays
                    // blank.
                    if (string.IsNullOrEmpty(memberType))
                    {
                        return "";
                    }
                    return PublicFuction.CNullToDateString(row[colName]);
                }
            }
            return "";
        }
        /// <summary>
        /// 取值
        /// </summary>
        protected string GetValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    // With a loaded row, the column is returned as text.
                    return PublicFuction.CNullToStr(row[colName]);
                }
                else
                {
                    //从会员表获取
                    if (colName == "CompanyName")
                    {
                        RegisterManagerLib.Member user = new RegisterManagerLib.Member();
                        DataTable dam = user.Query(" And A.ID=" + Session["WEBUserID"]);
                        if (dam != null && dam.Rows != null && dam.Rows.Count > 0)
                        {
                            return PublicFuction.CNullToStr(dam.Rows[0]["WorkCompany"]);
                        }
                    }
                }
            }
            else
            {
                //从会员表获取
                if (colName == "CompanyName")
                {
                    RegisterManagerLib.Member user = new RegisterManagerLib.Member();
                    DataTable dam = user.Query(" And A.ID=" + Session["WEBUserID"]);
                    if (dam != null && dam.Rows != null && dam.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(dam.Rows[0]["WorkCompany"]);
                    }
                }
            }
            return "";
        }
        protected string GetSelValue(string colName, string val)
        {
            // Returns the selected attribute for the option whose value equals the stored column.
            // For example, a stored value "2" marks only the option passed val "2".
            if (isGet)
            {
                if (row != null)
                {
                    string value = PublicFuction.CNullToStr(row[colName]);
                    if (value == val) return "selected=\"selected\"";
                }
            }
            else
            {
                // With no record loaded, the option with an empty value is the one marked
                // selected, so the blank choice is the default.
                if (string.IsNullOrEmpty(val))
                {
                    return "selected=\"selected\"";
                }
            }
            return "";
        }
    }
}
