/*
 * Builds the form for applying to become a 新会协会员 member. It loads the company-member record either
 * for the logged-in web user or, in a back-office session, for the record named by the id query
 * value. A void (作废) record is replaced by a blank row, so the form starts empty. InitData fills
 * the shared fields row, isGet, ent, canSave and the prebuilt HTML dropdowns, and the page markup
 * later calls GetValue, GetDateValue, GetOtherContact and GetMemberType to render each field.
 * Sub-accounts are stopped before anything is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.IO;
using System.Text;
using RegisterManager;
using CompanyMember = RegisterManager.CompanyMember; // 下文以 CompanyMember.xxx 指该命名空间的类
using RegisterManagerLib;

namespace SelraTra.Association
{
    ///<summary>
    ///新会协会员添加页面
    /// </summary>
    public class FenmerexMemberAdd : Common.BasePage
    {
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected SelraTra.UserControl.StepMenu StepMenu1;
        protected HtmlInputHidden hidID;

        CompanyMember.CompanyMember cmBll = new CompanyMember.CompanyMember();
        /// <summary>
        /// Province list for the markup, loaded on every request by InitData.
        /// </summary>
        protected DataTable proTable = null;
        /// <summary>
        /// The record being edited; it is null when the user has none, or a blank new row when the
        /// stored record is void.
        /// </summary>
        protected DataRow row;
        protected string ConstructionTable = string.Empty;
        protected string ManagerJob = string.Empty;
        protected string ContactJob = string.Empty;
        /// <summary>
        /// Set to true once a record row exists, including the blank row; GetValue, GetDateValue
        /// and GetOtherContact return defaults while it is false.
        /// </summary>
        private bool isGet = false;
        private string id;
        /// <summary>
        /// InitData always leaves this non-null, using an empty StatusEntity when the record has no
        /// StatusID.
        /// </summary>
        protected CompanyMember.StatusEntity ent = null;
        /// <summary>
        /// Stays true when no record exists; otherwise it takes the value of CanSave.
        /// </summary>
        protected bool canSave = true; //本人是否能修改
        protected string isback;

        /// <summary>
        /// BasePage initialization runs only while Session["UserID"] is null; for the postFile and
        /// getCity methods it is skipped, unless isAdmin=1 and no UserID session exists.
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
            string isAdmin = Request.QueryString["isAdmin"];
            string method = Request.QueryString["method"];
            string userID = string.Empty;
            // The web user ID is preferred; the back-office UserID is used only when no web
            // session exists.
            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userID = Session["UserID"].ToString();
            }

            if (isAdmin == "1")
            {
                LeftMenu1.Visible = false;
                StepMenu1.Visible = false;
                ((NorsalixMasterPage)Master).siteTop1.Visible = false;
                ((NorsalixMasterPage)Master).divTop.Visible = false;
                ((NorsalixMasterPage)Master).pagelink.Visible = false;
            }
            // Exceptions from wiring the menus are ignored, so InitData still runs.
            if (isAdmin != "1")
            {
                try
                {
                    this.LeftMenu1.MemberServices = MemberServices;
                    StepMenu1.ShowStepMenu = true;
                }
                catch (Exception ex)
                { }
            }

            InitData(userID);
        }

        /// <summary>
        /// Turns the OtherContact XML column into extra contact table rows: each child element
        /// becomes three rows with name, telephone, mobile, mail and job inputs. It returns an
        /// empty string when no record was loaded or the column is empty.
        /// </summary>
        protected string GetOtherContact()
        {
            if (isGet)
            {
                if (row != null)
                {
                    StringBuilder reInfo = new StringBuilder();

                    string otherContacts = PublicFuction.CNullToStr(row["OtherContact"]);

                    if (!string.IsNullOrEmpty(otherContacts))
                    {
                        var dtParoject = new SystemParamValue().queryParam(10400501);
                        string jobStr = "";
                        XElement xconfig = XElement.Parse(otherContacts);
                        IEnumerable<XElement> otherContact = xconfig.Elements();
                        if (otherContact != null && otherContact.Count() > 0)
                        {
                            foreach (XElement m in otherContact)
                            {
                                // Every contact gets a job select named ContactJob1, so the posted
                                // form repeats that name once per contact, in the same way as
                                // ContactName1 and the other fields.
                                jobStr = GetSelectJob(dtParoject, "ContactJob1", (m.Attribute("ContactJob") != null) ? m.Attribute("ContactJob").Value : "");
                                // Attribute values are HTML-encoded before being placed inside
                                // value='...'; jobStr is inserted as is, because it is already
                                // select markup.
                                reInfo.AppendFormat(@"<tr><td rowspan='3'>联系人<br /><br /><a href='#' onclick='return DelContact(this);'>删除</a>
                        </td><td>姓    名</td><td><input type='text'  value='{0}' maxlength='50' class='LPT' name='ContactName1'/></td><td>电    话</td><td><input type='text'  value='{1}' maxlength='50' class='LPT' name='ContactTelephone1'/></td></tr>
                        <tr><td>手    机</td><td><input type='text'  value='{2}' maxlength='50' class='LPT' name='ContactMobile1'/></td><td>邮    箱</td><td><input type='text' value='{3}' maxlength='50' class='LPT' name='ContactMail1'/></td></tr>
                         <tr><td>职    务</td><td colspan='3'>{4}</td></tr>",
                           HttpUtility.HtmlEncode(m.Attribute("ContactName").Value),
                         HttpUtility.HtmlEncode(m.Attribute("ContactTelephone").Value),
                         HttpUtility.HtmlEncode(m.Attribute("ContactMobile").Value),
                         HttpUtility.HtmlEncode(m.Attribute("ContactMail").Value),
                         jobStr
                         );
                            }
                        }
                    }
                    return reInfo.ToString();
                }
            }
            return "";
        }
        private void InitData(string userID)
        {
            #region 如果是子账号，跳出
            // A positive MainMemberID marks a sub-account; the response ends here with a message,
            // before any record is loaded.
            if (PublicFuction.CNullToInt(Session["MainMemberID"]) > 0)
            {
                Response.Clear();
                Response.Write("子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
            }
            #endregion
            // This local variable hides the id field, so the field itself is never assigned.
            string id = Request.QueryString["id"];

            // A back-office session with an id loads that record; in every other case the record
            // of the current user ID is loaded.
            DataTable cmTable = !string.IsNullOrEmpty(id) && Session["UserID"] != null ? cmBll.GetCompanyMember(id) : cmBll.GetCompanyMember(userID);

            if (cmTable != null && cmTable.Rows != null && cmTable.Rows.Count > 0)
            {
                row = cmTable.Rows[0];

                // A void record is swapped for an empty row from the same table, so every column
                // reads as DBNull and the form shows blank values.
                if (COSystemLib.Base.PublicFuction.CNullToInt(row["Status"]) == (int)RegisterManager.CompanyMember.EnumMemberStatus.作废)
                {
                    row = cmTable.NewRow();
                }
                // The status entity is fetched only for a non-zero StatusID.
                long statusIDValue = COSystemLib.Base.PublicFuction.CNullToInt64(row["StatusID"]);
                if (statusIDValue != 0)
                {
                    ent = new RegisterManager.CompanyMember.CompanyMember_Status().GetEntity(statusIDValue);
                }
                isGet = true;
                id = COSystemLib.Base.PublicFuction.CNullToStr(row["ID"]);
                // Computed only after row is set, because the front-end branch of CanSave reads
                // row["status"].
                canSave = CanSave;
                hidID.Value = id;

            }

            if (ent == null)
            {
                ent = new RegisterManager.CompanyMember.StatusEntity();
            }

            proTable = cmBll.GetProvinces();

            // The ConstructionQuality dropdown is bound by BindData with the current value and
            // then rendered to an HTML string, so the markup can write it out directly.
            DropDownList ddl1 = new DropDownList();
            ddl1.ID = "ConstructionQuality";
            ddl1.Attributes.Add("name", "ConstructionQuality");
            BindData dd = new BindData("10400568", ddl1, 7, GetValue("ConstructionQuality"));
            StringWriter sw = new StringWriter();
            HtmlTextWriter h_writer = new HtmlTextWriter(sw);
            ddl1.RenderControl(h_writer);
            ConstructionTable = sw.ToString();

            // One parameter list feeds both the ManagerJob and the ContactJob selects, each
            // preselected with the record's current value.
            DataTable dtParoject = new SystemParamValue().queryParam(10400501);
            ManagerJob = GetSelectJob(dtParoject, "ManagerJob", GetValue("ManagerJob"));
            ContactJob = GetSelectJob(dtParoject, "ContactJob", GetValue("ContactJob"));
        }

        /// <summary>
        /// Builds a select whose option values and labels are both ParamValueName, marking an exact
        /// text match as selected, then appends a ---请选择--- option. That option is selected only
        /// when the string built so far contains no "selected"; for example val "" matches nothing,
        /// so ---请选择--- becomes the selection.
        /// </summary>
        protected string GetSelectJob(DataTable dt, string name, string val)
        {
            string temp = "<select name=\"" + name + "\" id=\"" + name + "\">";
            bool isSelect = false;
            foreach (DataRow dr in dt.Rows)
            {
                isSelect = val.Equals(dr["ParamValueName"].ToString());
                temp += "<option value=\"" + dr["ParamValueName"] + "\" " + (isSelect ? "selected=\"selected\"" : "") + ">" + dr["ParamValueName"] + "</option>";
            }
            //添加自定义选项
            temp += "<option  " + ((temp.IndexOf("selected") >= 0) ? "" : " selected=\"selected\" ") + " value=\"---请选择---\">---请选择---</option>";
            temp += "</select>";
            return temp;
        }

        /// <summary>
        /// Converts the type text to a byte and returns the display name for that member type.
        /// </summary>
        protected string GetMemberType(string type)
        {
            return CompanyMember.CompanyMember_Status.GetMemberTypeName(PublicFuction.CNullToByte(type));
        }


        /// <summary>
        /// In a back-office session, the Modify right of authorization 105510 decides; for a web
        /// user, the record must have a status other than 1, 3 or 5 and WEBUserID must be set.
        /// </summary>
        public bool CanSave
        {
            get
            {
                if (Session["UserID"] != null)
                {
                    Authorization au = new Authorization("105510");
                    return au.Modify;
                }
                else
                {
                    // Relies on row being non-null; InitData reads this property only after
                    // assigning row.
                    string statusIDValue = PublicFuction.CNullToStr(row["status"]);
                    return statusIDValue != "1"
                        && statusIDValue != "3"
                        && statusIDValue != "5"
                        && WEBUserID != null;
                }
            }
        }


        /// <summary>
        /// Returns "1995-01-01" when no record is loaded or the column is empty; otherwise the
        /// column is formatted with CNullToDateString.
        /// </summary>
        protected string GetDateValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string dateValue = PublicFuction.CNullToStr(row[colName]);

                    if (string.IsNullOrEmpty(dateValue))
                    {
                        return "1995-01-01";
                    }
                    return PublicFuction.CNullToDateString(row[colName]);
                }
                else
                {
                    return "1995-01-01";
                }
            }
            else
            {
                return "1995-01-01";
            }
        }

        /// <summary>
        /// Returns the column text of the loaded row. Only for CompanyName with no row does it fall
        /// back to the WorkCompany of the current web member; any other case returns "".
        /// </summary>
        protected string GetValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
                else if (colName == "CompanyName")
                {//企业名称
                    Member stbll = new Member();
                    // The member is looked up by Session["WEBUserID"] added to the condition
                    // string; only the first row's WorkCompany is used.
                    DataTable stTable = stbll.Query(" And A.ID=" + Session["WEBUserID"]);
                    if (stTable != null && stTable.Rows != null && stTable.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(stTable.Rows[0]["WorkCompany"]);
                    }
                }
            }
            else if (colName == "CompanyName")
            {//企业名称
                Member stbll = new Member();
                DataTable stTable = stbll.Query(" And A.ID=" + Session["WEBUserID"]);
                if (stTable != null && stTable.Rows != null && stTable.Rows.Count > 0)
                {
                    return PublicFuction.CNullToStr(stTable.Rows[0]["WorkCompany"]);
                }
            }
            return "";
        }
    }
}
