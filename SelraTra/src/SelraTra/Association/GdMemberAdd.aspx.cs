/*
 * Builds a company member form for the signed-in member, or for a record chosen by ID when a
 * UserID session exists. Helper methods hand its values to the page markup. Page_Load chooses the
 * user ID from the session and sets up the menus. InitData then loads the record row, its status
 * entity and the save permission, and renders several select lists ahead of time as HTML strings.
 * GetValue, GetDateValue and GetOtherContact read the shared row field and return defaults until
 * InitData sets isGet, so the markup must call them after Page_Load.
 */
using RegisterManager.CompanyMember;
using COSystemLib;
using COSystemLib.Ado;
using System;
using System.Data;
using COSystemLib.Base;
using System.Web;
using SelraTra.Common;
using System.Xml.Linq;
using System.Text;
using System.Web.UI.WebControls;
using System.Linq;
using System.IO;
using RegisterManagerLib;

namespace SelraTra.Association
{
    public class GdMemberAdd : BasePage
    {
        /// <summary>
        /// The loaded record row. When the stored status is 7 it is a detached blank row, and it is
        /// null when nothing was found.
        /// </summary>
        protected DataRow row;
        /// <summary>
        /// Status entity for the row's StatusID. InitData replaces null with an empty StatusEntity,
        /// so the markup never reads null.
        /// </summary>
        protected StatusEntity ent;
        CompanyMember cmBll = new CompanyMember();
        /// <summary>
        /// Set only after InitData finds a record. While it is false, every value getter returns
        /// its default.
        /// </summary>
        bool isGet = false;
        /// <summary>
        /// 省市联动列表
        /// </summary>
        protected DataTable proTable = null;
        /// <summary>
        /// 施工资质
        /// </summary>
        protected string ConstructionTable = "";
        /// <summary>
        /// 资信等级
        /// </summary>
        protected string CreditTypeTable = "";
        /// <summary>
        /// Ready-made select HTML for the manager, contact and corporation job fields, built in
        /// InitData from the job parameter list.
        /// </summary>
        protected string ManagerJob = "";
        protected string ContactJob = "";
        protected string CorporationJob = "";
        /// <summary>
        /// 返回
        /// </summary>
        protected string isback;
        private string id;

        /// <summary>
        /// Starts as true and is overwritten with CanSave only when a record is found, so a member
        /// without a record keeps true.
        /// </summary>
        protected bool canSave = true;

        /// <summary>
        /// Field labels that Page_Load changes when RegType is 5.
        /// </summary>
        public string ZXDJname = "";
        public string ZJLname = "总经理";

        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected SelraTra.UserControl.StepMenu StepMenu1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidID;

        protected override void OnInit(System.EventArgs e)
        {
            string method = Request.QueryString["method"];
            // With isAdmin=1 and no UserID session, the base OnInit always runs. Otherwise it runs
            // only when there is no UserID session and method is neither postFile nor getCity.
            if (Request.QueryString["isAdmin"] == "1")
            {
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                    return;
                }
            }
            if (method != "postFile" && method != "getCity" && Session["UserID"] == null)
            {
                base.OnInit(e);
            }
        }


        protected void Page_Load(object sender, EventArgs e)
        {
            // RegType 5 relabels the credit level as "资质\资信等级" and the general manager as "负责人".
            // Every other RegType keeps "总经理".
            if (RegType == 5)
            {
                ZXDJname = "资质\\资信等级";
                ZJLname = "负责人";
            }
            else
            {
                ZXDJname = "资信等级";
            }

            string isAdmin = Request.QueryString["isAdmin"];
            string method = Request.QueryString["method"];
            string uid = string.Empty;
            // WEBUserID takes precedence over UserID. With neither set, uid is empty.
            if (Session["WEBUserID"] != null)
                uid = Session["WEBUserID"].ToString();
            else if (Session["UserID"] != null)
                uid = Session["UserID"].ToString();

            // The admin view hides both menus and the master page's siteTop1, divTop and pagelink.
            // This requires the master page to be a NorsalixMasterPage.
            if (isAdmin == "1")
            {
                LeftMenu1.Visible = false;
                this.StepMenu1.Visible = false;
                (this.Master as NorsalixMasterPage).siteTop1.Visible = false;
                (this.Master as NorsalixMasterPage).divTop.Visible = false;
                (this.Master as NorsalixMasterPage).pagelink.Visible = false;
            }
            if (isAdmin != "1")
            {
                // Any exception while setting up the menus is swallowed, so the form still loads.
                try
                {
                    this.LeftMenu1.MemberServices = MemberServices;
                    this.StepMenu1.ShowStepMenu = true;
                }
                catch (Exception ex)
                {
                }
            }

            InitData(uid);
        }

        protected string GetOtherContact()
        {
            // Returns an empty string unless a record row is loaded. The OtherContact column holds
            // XML, and each child element becomes a three-row contact block. Every block repeats
            // the input names ContactName1, ContactTelephone1, ContactMobile1 and ContactMail1,
            // plus a ContactJob1 select.
            if (isGet)
            {
                if (row != null)
                {
                    StringBuilder builder = new StringBuilder();
                    string OtherContact = PublicFuction.CNullToStr(row["OtherContact"]);
                    if (!string.IsNullOrEmpty(OtherContact))
                    {
                        DataTable dt = new SystemParamValue().queryParam(10400501);
                        string dts = "";

                        // XElement.Parse throws on text that is not well-formed XML, and the
                        // exception propagates out of this method.
                        XElement xe = XElement.Parse(OtherContact);
                        var ves = xe.Elements();
                        if (ves != null && ves.Count() > 0)
                        {
                            foreach (var ve in ves)
                            {
                                // Missing attributes become empty text, and present ones are
                                // HTML-encoded before they go into the value attributes. For
                                // example, an element with only ContactName="A&B" yields value
                                // 'A&amp;B' and empty phone, mobile and mail fields.
                                dts = GetSelectJob(dt, "ContactJob1", ve.Attribute("ContactJob") != null ? ve.Attribute("ContactJob").Value : "");
                                builder.AppendFormat(@"<tr><td rowspan='3'>联系人<br /><br /><a href='#' onclick='return DelContact(this);'>删除</a>
                        </td><td>姓    名</td><td><input type='text'  value='{0}' maxlength='50' class='LPT' name='ContactName1'/></td><td>电    话</td><td><input type='text'  value='{1}' maxlength='50' class='LPT' name='ContactTelephone1'/></td></tr>
                        <tr><td>手    机</td><td><input type='text'  value='{2}' maxlength='50' class='LPT' name='ContactMobile1'/></td><td>邮    箱</td><td><input type='text' value='{3}' maxlength='50' class='LPT' name='ContactMail1'/></td></tr>
                         <tr><td>职    务</td><td colspan='3'>{4}</td></tr>",
                                    ve.Attribute("ContactName") == null ? "" : HttpUtility.HtmlEncode(ve.Attribute("ContactName").Value),
                                    ve.Attribute("ContactTelephone") == null ? "" : HttpUtility.HtmlEncode(ve.Attribute("ContactTelephone").Value),
                                    ve.Attribute("ContactMobile") == null ? "" : HttpUtility.HtmlEncode(ve.Attribute("ContactMobile").Value),
                                    ve.Attribute("ContactMail") == null ? "" : HttpUtility.HtmlEncode(ve.Attribute("ContactMail").Value),
                                    dts
                                    );
                            }
                        }
                    }
                    return builder.ToString();
                }
            }
            return "";
        }
        private void InitData(string userID)
        {
            // A session with a MainMemberID above 0 receives only this message. Response.End stops
            // the request before any data is loaded.
            if (PublicFuction.CNullToInt(HttpContext.Current.Session["MainMemberID"]) > 0)
            {
                Response.Clear();
                Response.Write("子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
            }

            string id = Request.QueryString["id"];
            // An ID from the query is used only with a UserID session. Otherwise the lookup always
            // uses userID, so a member cannot load another record by passing an ID.
            DataTable dt = string.IsNullOrEmpty(id) || Session["UserID"] == null ? cmBll.GetCompanyMember(userID) : cmBll.GetCompanyMember(id);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                row = dt.Rows[0];
                // Status 7 swaps in a new row from the same table that is not attached to it, so
                // the form shows blank values.
                if (PublicFuction.CNullToInt(row["Status"]) == 7) row = dt.NewRow();
                long sID = PublicFuction.CNullToInt64(row["StatusID"]);
                if (sID != 0)
                {
                    CompanyMember_Status cmSt = new CompanyMember_Status();
                    ent = cmSt.GetEntity(sID);
                }
                isGet = true;
                // This assigns the local id declared above, not the id field. hidID carries the
                // value to the form.
                id = PublicFuction.CNullToStr(row["ID"]);
                // CanSave reads row, so it is evaluated only here, after row has been assigned.
                canSave = CanSave;
                hidID.Value = id;

            }
            if (ent == null) ent = new StatusEntity();

            proTable = cmBll.GetProvinces();

            // The construction-quality list is bound from parameter type "10400568" with the
            // stored value preselected. It is then rendered to a string with RenderControl,
            // because it is never added to the page's control tree.
            DropDownList li = new DropDownList();
            li.ID = "ConstructionQuality";
            li.Attributes.Add("name", "ConstructionQuality");
            new BindData("10400568", li, 7, GetValue("ConstructionQuality"));

            System.IO.StringWriter sw = new System.IO.StringWriter();
            System.Web.UI.HtmlTextWriter textWriter = new System.Web.UI.HtmlTextWriter(sw);
            li.RenderControl(textWriter);
            ConstructionTable = sw.ToString();

            // Job titles come from parameter 10400501. Each of the three job selects preselects
            // the row's stored job name.
            DataTable dt2 = new SystemParamValue().queryParam(10400501);
            ManagerJob = GetSelectJob(dt2, "ManagerJob", GetValue("ManagerJob"));
            ContactJob = GetSelectJob(dt2,"ContactJob", GetValue("ContactJob"));
            CorporationJob = GetSelectJob(dt2, "CorporationJob", GetValue("CorporationJob"));




            // Credit type options come from parameter 10750004 and are matched on ParamValue, not
            // on the display name.
            DataTable dt3 = new SystemParamValue().queryParam(10750004);
            CreditTypeTable = GetSelectParam(dt3, "CreditType", GetValue("CreditType"));

        }

        protected string GetSelectJob(DataTable dt, string name, string val)
        {
            string strSelect = "<select name=\"" + name + "\" id=\"" + name + "\">";
            bool isSelected = false;
            foreach (DataRow dr in dt.Rows)
            {
                isSelected = val.Equals(dr["ParamValueName"].ToString());
                strSelect += "<option value=\"" + dr["ParamValueName"] + "\" " + (isSelected ? "selected=\"selected\"" : "") + ">" + dr["ParamValueName"] + "</option>";
            }
            strSelect += "<option  " + (strSelect.IndexOf("selected") >= 0 ? "" : " selected=\"selected\" ") + " value=\"---请选择---\">---请选择---</option>";
            strSelect += "</select>";
            return strSelect;
        }
        protected string GetSelectParam(DataTable dt, string name,string val)
        {
            string strSelect = "<select name=\"" + name + "\" id=\"" + name + "\">";
            bool isSelected = false;
            foreach (DataRow dr in dt.Rows)
            {
                isSelected = val.Equals(dr["ParamValue"].ToString());
                strSelect += "<option value=\"" + dr["ParamValue"] + "\" " + (isSelected ? "selected=\"selected\"" : "") + ">" + dr["ParamValueName"] + "</option>";
            } 
            strSelect += "<option  " + (strSelect.IndexOf("selected") >= 0 ? "" : " selected=\"selected\" ") + " value=\"---请选择---\">---请选择---</option>";
            strSelect += "</select>";
            return strSelect;
        }

        protected string GetMemberType(string type)
        {
            // The type code is converted to a byte before its display name is looked up.
            return CompanyMember_Status.GetMemberTypeName(PublicFuction.CNullToByte(type));
        }
        protected string GetNewMemberType(string type)
        {
            // Looks up the name stored under parameter type "105513" for the numeric type code.
            return new SystemParamValue().getParamValueName("105513", PublicFuction.CNullToInt64(type));
        }

        public bool CanSave
        {
            get
            {
                // With a UserID session, saving follows the Modify right of authorization
                // "105510". Otherwise the row's status must not be 1, 3 or 5, and WEBUserID must
                // be non-null. For example, status "2" allows saving and status "3" does not. That
                // branch reads row, so it needs a loaded row.
                if (Session["UserID"] != null)
                {
                    Authorization auth = new Authorization("105510");
                    return auth.Modify ? true : false;
                }
                else
                {
                    string status = PublicFuction.CNullToStr(row["status"]);
                    return status != "1" && status != "3" && status != "5" && WEBUserID != null ? true : false;
                }
            }
        }

        /// <summary>
        /// 获取时间
        /// </summary>
        /// <param name="colName"></param>
        /// <returns></returns>
        protected string GetDateValue(string colName)
        {
            // Returns "1995-01-01" when there is no record or the column is empty. Otherwise the
            // value is formatted with CNullToDateString.
            if (isGet)
            {
                if (row != null)
                {
                    string date = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(date)) return "1995-01-01";
                    return PublicFuction.CNullToDateString(row[colName]);
                }
            }
            return "1995-01-01";
        }

        protected string GetValue(string colName)
        {

            // With a loaded row, the named column is returned as text, and a column that is not in
            // the table makes the DataRow indexer throw. Without a record, only CompanyName has a
            // fallback: the WorkCompany of the member whose ID is in the WEBUserID session. Every
            // other column returns an empty string.
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
                else if (colName == "CompanyName")
                {
                    RegisterManagerLib.Member cpMember = new RegisterManagerLib.Member();
                    DataTable dt0 = cpMember.Query(" And A.ID=" + Session["WEBUserID"]);
                    if (dt0 != null && dt0.Rows != null && dt0.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(dt0.Rows[0]["WorkCompany"]);
                    }
                }
            }
            else if (colName == "CompanyName")
            {
                RegisterManagerLib.Member cpMember = new RegisterManagerLib.Member();
                DataTable dt0 = cpMember.Query(" And A.ID=" + Session["WEBUserID"]);
                if (dt0 != null && dt0.Rows != null && dt0.Rows.Count > 0)
                {
                    return PublicFuction.CNullToStr(dt0.Rows[0]["WorkCompany"]);
                }
            }

            return "";
        }
    }
}
