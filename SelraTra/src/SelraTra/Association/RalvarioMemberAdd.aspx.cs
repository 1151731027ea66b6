/*
 * Prepares the company membership application form. Page_Load picks the current user's ID, sets up
 * the menus for the front-end or back-office (isAdmin=1) view, and calls InitData, which loads the
 * application row and builds HTML pieces the markup embeds. InitData sets row and isGet, which
 * GetValue, GetDateValue, GetOtherContact and CanSave all read, so those return defaults until it
 * has run. A row with Status 7 is replaced by an empty row, so the form starts blank. Sub-account
 * sessions are stopped before any data is loaded.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

using COSystemLib.Ado;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using RegisterManagerLib;
using COSystemLib;
using System.IO;

namespace SelraTra.Association
{
    public partial class RalvarioMemberAdd : Common.BasePage
    {
        CompanyMember cmBll = new CompanyMember();
        /// <summary>
        /// Province list for the markup, set in InitData.
        /// </summary>
        protected DataTable proTable = null;
        /// <summary>
        /// The loaded application row, shared by GetValue, GetDateValue, GetOtherContact and
        /// CanSave.
        /// </summary>
        protected DataRow row;
        /// <summary>
        /// Status entity for the row's StatusID. InitData leaves an empty StatusEntity when there
        /// is none, so the markup can read it without a null check.
        /// </summary>
        protected StatusEntity ent;
        /// <summary>
        /// True once InitData has found an application row; until then the getters return defaults.
        /// </summary>
        bool isGet = false;
        protected string ConstructionTable = "";
        protected string ManagerJob = "";
        protected string ContactJob = "";
        protected string isback = "";
        /// <summary>
        /// Result of CanSave, taken once a row is loaded; stays true when no application exists.
        /// </summary>
        protected bool canSave = true;
        private string id;

        /// <summary>
        /// Requests with method postFile or getCity skip base initialization; otherwise
        /// BasePage.OnInit runs only when no back-office UserID is in session.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];
            if (Request.QueryString["isAdmin"] == "1")
            {
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                    return;
                }
            }
            if (method != "postFile" && method != "getCity")
            {
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string IsAdmin = Request.QueryString["isAdmin"];
            string method = Request.QueryString["method"];
            string userId = string.Empty;
            // The front-end WEBUserID takes precedence over the back-office UserID; with neither,
            // userId stays empty.
            if (Session["WEBUserID"] != null)
            {
                userId = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userId = Session["UserID"].ToString();
            }

            if (IsAdmin == "1")
            {
                LeftMenu1.Visible = false;
                StepMenu1.Visible = false;
                (Master as NorsalixMasterPage).siteTop1.Visible = false;
                (Master as NorsalixMasterPage).divTop.Visible = false;
                (Master as NorsalixMasterPage).pagelink.Visible = false;
            }
            if (IsAdmin != "1")
            {
                // Any exception while wiring the menus is discarded, so InitData still runs.
                try
                {
                    LeftMenu1.MemberServices = MemberServices;
                    StepMenu1.ShowStepMenu = true;
                }
                catch (Exception)
                {
                }
            }
            InitData(userId);
        }
        //联系人
        protected string GetOtherContact()
        {
            // Renders each extra contact in the OtherContact XML as three table rows, with inputs
            // named ContactName1, ContactTelephone1, ContactMobile1 and ContactMail1 and a
            // ContactJob1 select. Returns an empty string when no row is loaded or the XML is
            // empty.
            if (isGet)
            {
                if (row != null)
                {
                    StringBuilder builder = new StringBuilder();
                    string xmlContent = PublicFuction.CNullToStr(row["OtherContact"]);
                    if (!string.IsNullOrEmpty(xmlContent))
                    {
                        SystemParamValue bllValue = new SystemParamValue();
                        DataTable dt = bllValue.queryParam(10400501);
                        string strJob = "";

                        XElement xe = XElement.Parse(xmlContent);
                        var xes = xe.Elements();
                        if (xes != null && xes.Count() > 0)
                        {
                            foreach (XElement xElement in xes)
                            {
                                // ContactJob is optional and falls back to an empty value, which
                                // selects the placeholder. The other four attributes are read
                                // without a null check, so each element must carry them.
                                strJob = GetSelectJob(dt, "ContactJob1", xElement.Attribute("ContactJob") == null ? "" : xElement.Attribute("ContactJob").Value);
                                builder.AppendFormat(@"<tr><td rowspan='3'>联系人<br /><br /><a href='#' onclick='return DelContact(this);'>删除</a>
                        </td><td>姓    名</td><td><input type='text'  value='{0}' maxlength='50' class='LPT' name='ContactName1'/></td><td>电    话</td><td><input type='text'  value='{1}' maxlength='50' class='LPT' name='ContactTelephone1'/></td></tr>
                        <tr><td>手    机</td><td><input type='text'  value='{2}' maxlength='50' class='LPT' name='ContactMobile1'/></td><td>邮    箱</td><td><input type='text' value='{3}' maxlength='50' class='LPT' name='ContactMail1'/></td></tr>
                         <tr><td>职    务</td><td colspan='3'>{4}</td></tr>"
                             , HttpUtility.HtmlAttributeEncode(xElement.Attribute("ContactName").Value)
                             , HttpUtility.HtmlAttributeEncode(xElement.Attribute("ContactTelephone").Value)
                             , HttpUtility.HtmlAttributeEncode(xElement.Attribute("ContactMobile").Value)
                             , HttpUtility.HtmlAttributeEncode(xElement.Attribute("ContactMail").Value)
                             , strJob);
                            }
                        }
                    }

                    return builder.ToString();
                }
            }
            return "";
        }
        #region 获取定义方法
        /// <summary>
        /// 初始化数据信息
        /// </summary>
        /// <param name="userID"></param>
        private void InitData(string userID)
        {
            // A positive MainMemberID marks a sub-account: the response is cleared, a message is
            // written, and the request ends before any data is loaded.
            if (PublicFuction.CNullToInt(HttpContext.Current.Session["MainMemberID"]) > 0)
            {
                Response.Clear();
                Response.Write("子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
            }
            #region   数据绑定
            string id = Request.QueryString["id"];
            // The id query value is used only when a back-office UserID is in session; otherwise
            // the application is loaded by the caller's own userID.
            DataTable tblApply = (string.IsNullOrEmpty(id) || Session["UserID"] == null) ? cmBll.GetCompanyMember(userID) : cmBll.GetCompanyMember(id);
            if (tblApply != null && tblApply.Rows != null && tblApply.Rows.Count > 0)
            {
                row = tblApply.Rows[0];
                // Stores the company category under the same session key that RalvarioNotice sets
                // from typeId.
                Session["ShCompanyCategory"] = row["CompanyCategory"].ToString();
                // Status 7 swaps in a fresh row of the same table, so all fields and IDs read as
                // empty while the columns stay available to GetValue.
                if (PublicFuction.CNullToInt(row["Status"]) == 7)//退回申请
                {
                    row = tblApply.NewRow();
                }
                long statusID = PublicFuction.CNullToInt64(row["StatusID"]);
                // The status entity is loaded only for a nonzero StatusID.
                if (statusID != 0)
                {
                    CompanyMember_Status cmsta = new CompanyMember_Status();
                    ent = cmsta.GetEntity(statusID);
                }
                isGet = true;
                id = PublicFuction.CNullToStr(row["ID"]);
                // CanSave reads row, so it must come after row is assigned.
                canSave = CanSave;
                hidID.Value = id;
                hidMemberID.Value = PublicFuction.CNullToStr(row["MemberID"]);
            }
            if (ent == null)
            {
                ent = new StatusEntity();
            }
            #endregion
            proTable = cmBll.GetProvinces();
            #region 数据绑定
            // The quality list is built in code and rendered to a string that the markup embeds as
            // ConstructionTable. GetValue supplies its selected value, so row and isGet must
            // already be set.
            DropDownList dltConstructionQuality = new DropDownList();
            dltConstructionQuality.ID = "ConstructionQuality";
            dltConstructionQuality.Attributes.Add("name", "ConstructionQuality");
            BindData bindData = new BindData("10400568", dltConstructionQuality, 7, GetValue("ConstructionQuality"));
            System.IO.StringWriter sw = new System.IO.StringWriter();
            HtmlTextWriter htw = new HtmlTextWriter(sw);
            dltConstructionQuality.RenderControl(htw);
            ConstructionTable = sw.ToString();


            SystemParamValue bllValue = new SystemParamValue();
            DataTable dt = bllValue.queryParam(10400501);
            // Both job selects use parameter type 10400501 and preselect the saved value by name.
            ManagerJob = GetSelectJob(dt, "ManagerJob", GetValue("ManagerJob"));
            ContactJob = GetSelectJob(dt, "ContactJob", GetValue("ContactJob"));
            #endregion
        }

        /// <summary>
        /// Works the same as in StandingMemberAdd: options are keyed by ParamValueName, an exact
        /// match marks one selected, and the trailing placeholder is selected only when nothing
        /// else is.
        /// </summary>
        protected string GetSelectJob(DataTable dt, string name, string val)
        {
            string str = "<select name=\"" + name + "\" id=\"" + name + "\">";
            bool isSelect = false;
            foreach (DataRow dr in dt.Rows)
            {
                isSelect = val.Equals(dr["ParamValueName"].ToString());
                str += "<option value=\"" + dr["ParamValueName"] + "\" " + (isSelect ? "selected=\"selected\"" : "") + ">" + dr["ParamValueName"] + "</option>";
            }
            str = str + "<option  " + (str.IndexOf("selected") >= 0 ? "" : " selected=\"selected\" ") + " value=\"---请选择---\">---请选择---</option>";
            str += "</select>";
            return str;
        }

        protected string GetMemberType(string type)
        {
            // The type string is converted with CNullToByte before CompanyMember_Status looks up
            // its display name.
            return CompanyMember_Status.GetMemberTypeName(PublicFuction.CNullToByte(type));
        }
        /// <summary>
        /// 判断是否可以保存
        /// </summary>
        /// <returns></returns>
        public bool CanSave
        {
            // A back-office user may save when authorization 105505 grants Modify. A front-end
            // user may not when the row's status is 1, 3 or 5 or WEBUserID is null. Example:
            // status "3" gives false, and status "2" with WEBUserID set gives true. The front-end
            // branch reads row, so a row must be loaded.
            get
            {
                if (Session["UserID"] != null)
                {
                    COSystemLib.Base.Authorization auth = new COSystemLib.Base.Authorization("105505");
                    return auth.Modify;
                }
                else
                {
                    string status = PublicFuction.CNullToStr(row["status"]);
                    return !((status == "1" || status == "3" || status == "5") || WEBUserID == null);
                }
            }
        }
        #endregion

        protected string GetDateValue(string colName)
        {
            // Returns the fixed default date when no row is loaded or the column is empty;
            // otherwise it returns the value formatted by CNullToDateString.
            if (isGet)
            {
                if (row != null)
                {
                    string value = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(value))
                    {
                        return "1995-01-01";
                    }
                    return PublicFuction.CNullToDateString(row[colName]);
                }
            }
            return "1995-01-01";
        }
        /// <summary>
        ///  获取会员信息
        /// </summary>
        /// <param name="colName"></param>
        /// <returns></returns>
        protected string GetValue(string colName)
        {
            // With a loaded row, returns the column as a string. Without one, only CompanyName has
            // a fallback: the WorkCompany of the member whose ID is Session["WEBUserID"]. Every
            // other column gives an empty string.
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
                else
                {
                    if (colName == "CompanyName")
                    {
                        Member member = new Member();
                        DataTable dt = member.Query(" And A.ID=" + PublicFuction.CNullToInt64(Session["WEBUserID"]));
                        if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                        {
                            return PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                        }
                    }
                }
            }
            else
            {
                if (colName == "CompanyName")
                {
                    Member member = new RegisterManagerLib.Member();
                    DataTable dt = member.Query(" And A.ID=" + PublicFuction.CNullToInt64(Session["WEBUserID"]));
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                    }
                }
            }
            return "";
        }

    }
}
