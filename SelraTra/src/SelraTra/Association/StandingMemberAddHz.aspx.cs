/*
 * Serves a registration page that loads one stored record by the id in the query string and gives
 * the markup helpers that fill text inputs, dates, select options and repeated honor rows.
 * Page_Load reads query and session values and hides page chrome when isAdmin is 1. On the first
 * request it either calls InitData or, when id is not positive, redirects to the general page.
 * InitData chooses the record, keeps it in row, sets isGet and copies several columns into fields
 * and hidden inputs. The helpers read row only when isGet is set; otherwise they fall back to
 * empty output, except for the company name and empty-valued options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Text;
using System.Xml.Linq;
using COSystemLib.Base;

namespace SelraTra.Association
{
    /// <summary>
    /// 理事单位注册（杭州）
    /// </summary>
    public partial class StandingMemberAddHz : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Record chosen by InitData; every Get helper reads its columns, and it stays null when no
        /// record was found.
        /// </summary>
        protected DataRow row;
        /// <summary>
        /// Created empty by InitData when not already set; nothing in this class fills it further.
        /// </summary>
        protected RegisterManager.CompanyMember.StatusEntity ent;
        protected string isback;
        protected string CRegisterType;
        protected string CCompanyInfo;
        /// <summary>
        /// Query value; when it equals 1 the honor rows are built from the disabled templates
        /// without add or delete buttons.
        /// </summary>
        protected string view;
        protected string UpdateUserID;
        /// <summary>
        /// Starts from the query string and is overwritten by the record's MemberType when InitData
        /// finds a row.
        /// </summary>
        protected string MemberType;
        /// <summary>
        /// Set only by InitData after a row is found; the helpers check it before touching row.
        /// </summary>
        bool isGet;
        string id;

        protected override void OnInit(EventArgs e)
        {
            // Base initialization runs only when the method value is not postFile and no UserID is
            // in session; in every other case base.OnInit is skipped.
            string method = Request.QueryString["method"];
            if (method!= "postFile" && Session["UserID"] == null)
            {
                base.OnInit(e);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            view = Request.QueryString["view"];
            string isadmin = Request.QueryString["isAdmin"];
            string method = Request.QueryString["method"];
            string userID = String.Empty;
            MemberType = Request.QueryString["MemberType"];
            CRegisterType = Request.QueryString["RegisterType"];
            // WEBUserID takes precedence over UserID; if neither is set, userID stays empty and is
            // passed on that way.
            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userID = Session["UserID"].ToString();
            }
            // The numeric id decides both the admin guard below and whether InitData runs, while
            // InitData rereads the id as a string.
            long id = PublicFuction.CNullToInt64(Request.QueryString["id"]);
            // An admin request without a positive id only gets an alert script and skips the rest
            // of the page setup.
            if (Request.QueryString["isAdmin"] == "1" && id <= 0)
            {
                Response.Write("<script type='text/javascript'>alert('参数有误！')</script>");
            }
            else
            {
                // Admin requests hide the left menu and three areas of the master page.
                if (isadmin == "1")
                {
                    LeftMenu.Visible = false;
                    (Master as NorsalixMasterPage).siteTop1.Visible = false;
                    (Master as NorsalixMasterPage).divTop.Visible = false;
                    (Master as NorsalixMasterPage).pagelink.Visible = false;
                }
                if (isadmin != "1")
                {
                    // Any exception while assigning the menu's services is swallowed, so the page
                    // still renders.
                    try
                    {
                        LeftMenu.MemberServices = this.MemberServices;
                    }
                    catch (Exception)
                    {}
                }
                
                // Data is loaded only on the first request; on postbacks row stays null and isGet
                // false.
                if (!this.Page.IsPostBack)
                {
                    if (id > 0)
                    {
                        InitData(userID);
                    }
                    else
                    {
                        // A non-positive id sends the user to StandingMemberGeneralHz.aspx instead
                        // of loading a record.
                        Response.Redirect("StandingMemberGeneralHz.aspx");
                    }
                }
            }
        }

        private void InitData(string userID)
        {
            // A positive MainMemberID in session ends the response with a plain text message
            // before any data is read.
            if (PublicFuction.CNullToInt(Session["MainMemberID"])>0)
            {
                Response.Clear();
                Response.Write("子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
            }
            RegisterManager.CompanyMember.CompanyMember bll = new RegisterManager.CompanyMember.CompanyMember();
            RegisterManager.CompanyMember.CompanyMemberRecommen bll2 = new RegisterManager.CompanyMember.CompanyMemberRecommen();

            string idCos = Request.QueryString["id"];
               
                idCos = !string.IsNullOrWhiteSpace(PublicFuction.CNullToStr(Request.QueryString["id"])) ? PublicFuction.CNullToStr(Request.QueryString["id"]) : idCos;          

            // A non-empty id other than "0" selects the record by id, otherwise it is looked up by
            // user id; for example id=15 calls HzGetRecommenByID("15").
            DataTable dt = !string.IsNullOrEmpty(idCos) && idCos != "0" ? bll2.HzGetRecommenByID(idCos.ToString()) : bll2.HzGetRecommenByMemberID(userID);
            // When the record belongs to another member and the visitor has no UserID session, an
            // alert is written and loading stops, so row stays null and isGet false.
            if (dt != null && dt.Rows.Count > 0 && PublicFuction.CNullToInt64(dt.Rows[0]["MemberID"]) != PublicFuction.CNullToInt64(Session["WEBUserID"]) && Session["UserID"] == null)
            {
                Response.Write("<script type='text/javascript'>alert('你无权限查看！')</script>");
                return;
            }
            // With no recommendation record, the company member record for the same user is tried
            // next.
            if (dt == null || dt.Rows == null || dt.Rows.Count == 0) dt = bll.GetCompanyMember(userID);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                // Only the first row is used.
                row = dt.Rows[0];
                isGet = true;
                idCos = PublicFuction.CNullToStr(row["id"]);
                // CanSave reads row for visitors without UserID, so it is evaluated only after row
                // has been set.
                canSave = CanSave;
                // The record's own id and register type go into hidden fields so they are posted
                // back with the form.
                hidID.Value = idCos;
                hidRegisterType.Value = PublicFuction.CNullToStr(row["RegisterType"]);
                CRegisterType = PublicFuction.CNullToStr(row["RegisterType"]);
                CCompanyInfo = PublicFuction.CNullToStr(row["CompanyInfo"]);
                UpdateUserID = PublicFuction.CNullToStr(row["UpdateUserID"]);
                MemberType = PublicFuction.CNullToStr(row["MemberType"]);
            }
            if (this.ent == null)
            {
                ent = new RegisterManager.CompanyMember.StatusEntity();
            }
            // The province table is loaded whenever InitData gets this far, even when no record
            // was found.
            proTable = bll.GetProvincesHz();
        }

        /// <summary>
        /// Defaults to true and keeps that value whenever InitData does not reach a record.
        /// </summary>
        protected bool canSave = true;
        public bool CanSave
        {
            get
            {
                // Users with UserID get the Modify flag of an Authorization built from the code
                // passed in; others may save only when the record status is 0, 2 or 5 and
                // WEBUserID is not null, so status "2" gives true and status "1" gives false.
                if (Session["UserID"] != null)
                {
                    COSystemLib.Base.Authorization not = new COSystemLib.Base.Authorization("105510");
                    return not.Modify;
                }
                else
                {
                    string status = PublicFuction.CNullToStr(row["status"]);
                    return (status == "0" || status == "2" || status == "5") && (WEBUserID != null);
                }
            }
        }

        /// <summary>
        /// 获取其他荣誉的输入行
        /// </summary>
        /// <returns></returns>
        protected string GetOtherContact()
        {
            // Starts with one blank honor row, disabled in view mode and with an add button
            // otherwise; this row is returned when no stored honors exist.
            StringBuilder strHtml = new StringBuilder();
            if (view == "1")
                strHtml.Append(@"<tr><td colspan='2'>
                                                                              <input type='text' class='NPT' value='' maxlength='50' name='HonorDate' notrequired ='1' disabled /></td>
                                                              <td colspan='2'><input type='text' class='NPT' value='' maxlength='50' name='HonorName' notrequired ='1' disabled /></td>
                                                              <td colspan='2'><input type='text' class='NPT' value='' maxlength='50' name='HonorIssuingCompany' notrequired ='1' disabled/></td>
                                                         </tr>");
            else
                strHtml.Append(@"<tr><td colspan='2'>
                                                                              <input name='BtnAdd' type='button' class='submit' value='增加' />&nbsp;&nbsp;&nbsp;&nbsp;
                                                                              <input type='text' class='NPT' value='' maxlength='50' name='HonorDate' notrequired ='1' /></td>
                                                              <td colspan='2'><input type='text' class='NPT' value='' maxlength='50' name='HonorName' notrequired ='1' /></td>
                                                              <td colspan='2'><input type='text' class='NPT' value='' maxlength='50' name='HonorIssuingCompany' notrequired ='1'/></td>
                                                         </tr>");
            if (isGet)
            {
                if (row != null)
                {
                    // OtherContact holds XML whose root's child elements carry HonorDate,
                    // HonorName and HonorIssuingCompany attributes; a missing attribute becomes an
                    // empty value.
                    string str = PublicFuction.CNullToStr(row["OtherContact"]);
                    if (!string.IsNullOrEmpty(str))
                    {
                        XElement root = XElement.Parse(str.ToString());
                        IEnumerable<XElement> item = root.Elements();
                        // When stored honors exist, the blank row is discarded and one row is
                        // built per element.
                        if (item != null&&item.Count()>0)
                        {
                            strHtml.Clear();
                            int index = 0;
                            foreach (XElement xe in item)
                            {
                                // In edit mode the first row gets the add button and later rows a
                                // delete button calling BtnDel, so three elements give add,
                                // delete, delete; attribute values are HTML-encoded before going
                                // into value attributes.
                                if (view == "1")
                                    strHtml.AppendFormat(@"<tr><td colspan='2'>
                                                                         {0}&nbsp;&nbsp;&nbsp;&nbsp;
                                                                         <input type='text' class='NPT' value='{1}' maxlength='50' name='HonorDate' disabled/></td>
                                                         <td colspan='2'><input type='text' class='NPT' value='{2}' maxlength='50' name='HonorName' disabled/></td>
                                                         <td colspan='2'><input type='text' class='NPT' value='{3}' maxlength='50' name='HonorIssuingCompany' disabled/></td>
                                                    </tr>", HttpUtility.HtmlEncode(xe.Attribute("HonorDate") == null ? "" : xe.Attribute("HonorDate").Value), HttpUtility.HtmlEncode(xe.Attribute("HonorName") == null ? "" : xe.Attribute("HonorName").Value), HttpUtility.HtmlEncode(xe.Attribute("HonorIssuingCompany") == null ? "" : xe.Attribute("HonorIssuingCompany").Value));
                                else
                                    strHtml.AppendFormat(@"<tr><td colspan='2'>
                                                                         {0}&nbsp;&nbsp;&nbsp;&nbsp;
                                                                         <input type='text' class='NPT' value='{1}' maxlength='50' name='HonorDate'/></td>
                                                         <td colspan='2'><input type='text' class='NPT' value='{2}' maxlength='50' name='HonorName'/></td>
                                                         <td colspan='2'><input type='text' class='NPT' value='{3}' maxlength='50' name='HonorIssuingCompany'/></td>
                                                    </tr>", index == 0 ? "<input name='BtnAdd' type='button' class='submit' value='增加' />" : "<input name='BtnDel' type='button' class='submit' value='删除' onclick='BtnDel(this)' />", HttpUtility.HtmlEncode(xe.Attribute("HonorDate") == null ? "" : xe.Attribute("HonorDate").Value), HttpUtility.HtmlEncode(xe.Attribute("HonorName") == null ? "" : xe.Attribute("HonorName").Value), HttpUtility.HtmlEncode(xe.Attribute("HonorIssuingCompany") == null ? "" : xe.Attribute("HonorIssuingCompany").Value));
                                index++;
                            }
                        }
                    }
                }
            }
            return strHtml.ToString();
        }

        protected string GetDateValue(string colName)
        {
            if (isGet)
            {
                if (this.row != null)
                {
                    // An empty column gives an empty string; otherwise the value is formatted by
                    // CNullToDateString.
                    string str = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(str))
                    {
                        return "";
                    }
                    else
                    {
                        return PublicFuction.CNullToDateString(row[colName]);
                    }
                }
            }
            return "";
        }

        protected string GetValue(string colName)
        {
            // Honor fields always return empty here; their values come from the OtherContact rows
            // built by GetOtherContact.
            if (colName == "HonorDate" || colName == "HonorName" || colName == "HonorIssuingCompany")
            {
                return "";
            }
            else
            {
                if (isGet)
                {
                    if (this.row != null)
                    {
                        // With a record, any column is returned as text.
                        return PublicFuction.CNullToStr(row[colName]);
                    }
                    else if (colName == "CompanyName")
                    {
                        RegisterManagerLib.Member bMem = new RegisterManagerLib.Member();
                        DataTable dtMem = bMem.Query(" And A.ID=" + Session["WEBUserID"]);
                        if (dtMem != null && dtMem.Rows != null && dtMem.Rows.Count > 0)
                        {
                            return PublicFuction.CNullToStr(dtMem.Rows[0]["WorkCompany"]);
                        }
                    }
                }
                else if (colName == "CompanyName")
                {
                    // Without a record, CompanyName falls back to the WorkCompany of the member
                    // whose ID is in WEBUserID; other columns return empty.
                    RegisterManagerLib.Member bMem = new RegisterManagerLib.Member();
                    DataTable dtMem = bMem.Query(" And A.ID=" + Session["WEBUserID"]);
                    if (dtMem != null && dtMem.Rows != null && dtMem.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(dtMem.Rows[0]["WorkCompany"]);
                    }
                }
                return "";
            }
        }

        protected string GetSelValue(string colName, string val)
        {
            // With a record, the selected attribute is returned only when the column equals val,
            // for example column "2" and val "2"; without one, the option whose val is empty is
            // selected, making a blank choice the default.
            if (isGet)
            {
                if (row != null)
                {
                    string str = PublicFuction.CNullToStr(row[colName]);
                    if (str == val)
                        return "selected=\"selected\"";
                }
            }
            else
            {
                if (string.IsNullOrEmpty(val))
                {
                    return "selected=\"selected\"";
                }
            }
            return "";
        }

        /// <summary>
        /// Filled by InitData from GetProvincesHz; stays null on postbacks and whenever InitData is
        /// not reached.
        /// </summary>
        protected DataTable proTable = null;
    }
}
