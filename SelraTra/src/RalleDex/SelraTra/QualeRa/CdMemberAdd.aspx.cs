/*
 * Web Forms page code-behind for a company's association member application form. It loads the
 * member record, then pre-renders HTML fragments that the markup writes out: select lists, a
 * rendered dropdown and repeated contact blocks. Page_Load picks labels and menu visibility from
 * RegType and the isAdmin query flag, then calls InitData. InitData fills row, isGet and ent
 * before building the fragments, because GetValue and GetOtherContact read that state. CanSave
 * decides editability: a signed-in admin session is checked through Authorization, and an ordinary
 * member is checked by record status.
 */
using System;
using System.Data;
using System.IO;
using System.Xml.Linq;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using RegisterManager.CompanyMember;
using SelraTra.Common;
using System.Text;
using System.Linq.Expressions;
using System.Web;
namespace RalleDex.SelraTra.QualeRa
{
    public class CdMemberAdd : global::SelraTra.Common.BasePage
    {
        CompanyMember cmBll = new CompanyMember();

        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
        protected global::SelraTra.UserControl.StepMenu StepMenu1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidID;

        /// <summary>
        /// Member record read by every value helper; after a successful load it is never null, but
        /// it may be a blank row.
        /// </summary>
        protected DataRow row;
        protected StatusEntity ent;
        /// <summary>
        /// Set only in InitData once a record exists; while false, GetValue can still return the
        /// member's company name and other getters return defaults.
        /// </summary>
        bool isGet = false;
        protected DataTable proTable = null;
        protected string ConstructionTable = "", CreditTypeTable = "";

        protected string ManagerJob = "",ContactJob = "", CorporationJob = "";

        protected bool canSave = true;
        protected string isback = "";
        string id;

        public string ZXDJname = "";
        public string ZJLname = "总经理";

        /// <summary>
        /// base.OnInit runs only when the method is neither postFile nor getCity and no UserID is
        /// in session; an admin session therefore skips the base initialisation entirely.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string submitid = Request.QueryString["method"];
            //公用方法除外;
            if (submitid != "postFile" && submitid != "getCity" && Session["UserID"] == null)
                base.OnInit(e);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            #region
            // RegType 5 relabels both captions; every other type keeps the default ZJLname and
            // only sets ZXDJname.
            if (RegType == 5)
            {
                ZXDJname = "资质\\资信等级";
                ZJLname = "负责人";
                
            }
            else
                ZXDJname = "资信等级";

            #endregion
            string isAdmin = Request.QueryString["isAdmin"];
            string submitid = Request.QueryString["method"];
            string webUserID = string.Empty;
            if (Session["WEBUserID"] != null)
            {
                webUserID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                webUserID = Session["UserID"].ToString();
            }

            if (isAdmin == "1")
            {
                LeftMenu1.Visible = false;
                StepMenu1.Visible = false;
                ((global::SelraTra.NorsalixMasterPage)this.Master).siteTop1.Visible = false;
                ((global::SelraTra.NorsalixMasterPage)this.Master).divTop.Visible = false;
                ((global::SelraTra.NorsalixMasterPage)this.Master).pagelink.Visible = false;
               
            }
            // Failures while wiring the menus are ignored so the form still loads.
            if (isAdmin != "1")
            {
                try
                {
                    LeftMenu1.MemberServices = MemberServices;
                    StepMenu1.ShowStepMenu = true;
                }
                catch (Exception) { }
            }

            InitData(webUserID);
        }
        /// <summary>
        /// 得到联系人方式
        /// </summary>
        /// <returns></returns>
        protected string GetOtherContact()
        {
            // Returns an empty string until a record is loaded, so new applicants get no extra
            // contact blocks.
            if (this.isGet)
            {
                if (row != null)
                {
                    StringBuilder sb = new StringBuilder();
                    // OtherContact holds an XML fragment; each child element becomes one contact
                    // block and its attributes supply the fields.
                    string value = PublicFuction.CNullToStr(this.row["OtherContact"]);
                    if (!string.IsNullOrEmpty(value))
                    {
                        //jobTable
                        DataTable dt = (new SystemParamValue()).queryParam(10400501);
                        string job = "";
                        XElement xe = XElement.Parse(value, LoadOptions.None);
                        var Cont = xe.Elements();
                        if (Cont != null && Cont.Count() > 0)
                        {
                            foreach (var e in Cont)
                            {
                                // Each block gets its own job select named ContactJob1; missing
                                // attributes become empty strings, so an element without
                                // ContactJob preselects the placeholder option.
                                job =GetSelectJob(dt, "ContactJob1", e.Attribute("ContactJob")!=null? e.Attribute("ContactJob").Value:"");
                                // Every block reuses the same input names, so the browser posts
                                // the contacts as repeated fields in document order; attribute
                                // values are HTML-encoded before going into value='...'.
                                sb.AppendFormat("<tr><td rowspan='3'>联系人<br /><br /><a href='#' onclick='return DelContact(this);'>删除</a>\r\n                        </td><td>姓    名</td><td><input type='text'  value='{0}' maxlength='50' class='LPT' name='ContactName1'/></td><td>电    话</td><td><input type='text'  value='{1}' maxlength='50' class='LPT' name='ContactTelephone1'/></td></tr>\r\n                        <tr><td>手    机</td><td><input type='text'  value='{2}' maxlength='50' class='LPT' name='ContactMobile1'/></td><td>邮    箱</td><td><input type='text' value='{3}' maxlength='50' class='LPT' name='ContactMail1'/></td></tr>\r\n                         <tr><td>职    务</td><td colspan='3'>{4}</td></tr>", HttpUtility.HtmlEncode(e.Attribute("ContactName")==null?"":e.Attribute("ContactName").Value), HttpUtility.HtmlEncode(e.Attribute("ContactTelephone")==null?"":e.Attribute("ContactTelephone").Value), HttpUtility.HtmlEncode(e.Attribute("ContactMobile")==null?"":e.Attribute("ContactMobile").Value), HttpUtility.HtmlEncode(e.Attribute("ContactMail")==null ? "" : e.Attribute("ContactMail").Value), job);
                            }
                        }
                    }
                    return sb.ToString();
                }
            }
            return "";
        }
        private void InitData(string userID)
        {
            // Sub-accounts carry a positive MainMemberID; for them the response is replaced with a
            // message and ended, so nothing below runs.
            if (PublicFuction.CNullToInt(System.Web.HttpContext.Current.Session["MainMemberID"]) > 0)
            {
                Response.Clear();
                Response.Write("子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
            }
            string id = Request.QueryString["id"];
            // The id query parameter is honoured only when an admin UserID is in session;
            // otherwise the record is looked up by the session user id passed in.
            DataTable dt = !string.IsNullOrEmpty(id) && Session["UserID"] != null ? cmBll.GetCompanyMember(id) : cmBll.GetCompanyMember(userID);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                this.row = dt.Rows[0];

                // A record with Status 7 is swapped for an empty row from the same table, so the
                // form shows blank fields while isGet is still set.
                if (PublicFuction.CNullToInt(this.row["Status"]) == 7)
                    this.row = dt.NewRow();
                Int64 statusId = PublicFuction.CNullToInt64(this.row["StatusID"]);
                if (statusId != 0) ent = (new CompanyMember_Status()).GetEntity(statusId);
                this.isGet = true;
                // Assigns the local id declared above, not the class field of the same name.
                id = PublicFuction.CNullToStr(this.row["ID"]);
                // Evaluated here because CanSave reads row, which is only set at this point.
                canSave = this.CanSave;
                hidID.Value = id;

            }
            if (null == ent)
            {
                this.ent = new StatusEntity();
            }
            proTable = cmBll.GetProvinces();
            //ConstructionQuality
            DropDownList dp = new DropDownList();
            dp.ID = "ConstructionQuality";
            dp.Attributes.Add("name", "ConstructionQuality");
            // The dropdown is never added to the page; it is bound here and rendered to a string
            // that the markup writes out as ConstructionTable.
            BindData bindData = new BindData("10400568", dp, 7, GetValue("ConstructionQuality"));
            StringWriter sw = new StringWriter();
            System.Web.UI.HtmlTextWriter Htw = new HtmlTextWriter(sw);
            dp.RenderControl(Htw);
            ConstructionTable = sw.ToString();
            //jobTable
            DataTable joptb = (new SystemParamValue()).queryParam(10400501);
            // All three job selects share one parameter table and preselect the stored value for
            // their column.
            this.ManagerJob = this.GetSelectJob(joptb, "ManagerJob", this.GetValue("ManagerJob"));
            this.ContactJob = this.GetSelectJob(joptb, "ContactJob", this.GetValue("ContactJob"));
            CorporationJob = this.GetSelectJob(joptb, "CorporationJob", this.GetValue("CorporationJob"));
            //CreditType   
            DataTable CreditType = (new SystemParamValue()).queryParam(10750004);
            CreditTypeTable = this.GetSelectParam(CreditType, "CreditType", this.GetValue("CreditType"));
        }
        /// <summary>
        /// Option value and text are both ParamValueName, and the match with val is exact and
        /// case-sensitive.
        /// </summary>
        protected string GetSelectJob(DataTable dt, string name, string val)
        {
            string result = "<select name=\"" + name + "\" id=\"" + name + "\">";
            bool chk = false;
            foreach (DataRow dr in dt.Rows)
            {
                chk = val.Equals(dr["ParamValueName"].ToString());
                result = result + "<option value=\"" + dr["ParamValueName"] + "\" " + (chk ? "selected=\"selected\"" : "") + ">" + dr["ParamValueName"] + "</option>";
            }
            // A trailing placeholder option is appended and marked selected only when no earlier
            // option was; for example, val "" with two rows yields two unselected options plus a
            // selected placeholder.
            result = result + "<option  " + (result.IndexOf("selected") >= 0 ? "" : " selected=\"selected\" ") + " value=\"---请选择---\">---请选择---</option>";
            result += "</select>";
            return result;
        }
        /// <summary>
        /// Same shape as GetSelectJob, but each option posts ParamValue, shows ParamValueName and
        /// is matched to val by ParamValue.
        /// </summary>
        protected string GetSelectParam(DataTable dt, string name, string val)
        {
            string result = "<select name=\"" + name + "\" id=\"" + name + "\">";
            bool chk = false;
            foreach (DataRow dr in dt.Rows)
            {
                chk = val.Equals(dr["ParamValue"].ToString());
                result = result + "<option value=\"" + dr["ParamValue"] + "\" " + (chk ? "selected=\"selected\"" : "") + ">" + dr["ParamValueName"] + "</option>";
            }
            result = result + "<option  " + (result.IndexOf("selected") >= 0 ? "" : " selected=\"selected\" ") + " value=\"---请选择---\">---请选择---</option>";
            result += "</select>";
            return result;
        }
        protected string GetMemberType(string type)
        {
            return CompanyMember_Status.GetMemberTypeName(PublicFuction.CNullToByte(type));
        }

        protected string GetNewMemberType(string type)
        {
            return (new SystemParamValue()).getParamValueName("105513", PublicFuction.CNullToInt64(type));
        }

        /// <summary>
        ///em1管理员有操作所有企业的基本信息的权限
        /// </summary>
        public bool CanSave
        {
            get
            {
                //em1管理员时，有添加、删除，修改的权限
                if ((Session["UserID"] != null))
                {
                    Authorization canToNext = new Authorization("105510");
                    return  canToNext.Modify;
                }
                // Runs only without an admin session and dereferences row, so it needs InitData to
                // have loaded a record.
                string value = PublicFuction.CNullToStr(this.row["status"]);
                //冻结企业不能进行修改
                return value != "1" && value != "3" && value != "5" && (this.WEBUserID != null);
            }
        }


        /// <summary>
        /// Falls back to 1995-01-01 when no record is loaded, the row is null or the column is
        /// empty; otherwise the stored value is formatted as a date string.
        /// </summary>
        protected string GetDateValue(string colName)
        {
            if (this.isGet)
            {
                if (this.row != null)
                {
                    string val = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(val))
                    {
                        return "1995-01-01";
                    }
                    return PublicFuction.CNullToDateString(row[colName]);
                }
            }
            return "1995-01-01";
        }
        //返回已存在的值
        protected string GetValue(string colName)
        {
            // A loaded row answers every column, including empty strings; the member lookup below
            // is reached only when no row exists.
            if (this.isGet)
            {
                if (this.row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
                else if (colName == "CompanyName")
                {
                    // CompanyName alone falls back to the WorkCompany of the member whose id is in
                    // WEBUserID; any other column without a row returns "".
                    DataTable dt = (new RegisterManagerLib.Member()).Query(" And A.ID=" + Session["WEBUserID"]);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                    }
                }
            }
            else
            {
                // New applicants with no record still get their company name prefilled, from the
                // same member lookup as above.
                if (colName == "CompanyName")
                {
                    DataTable dt = (new RegisterManagerLib.Member()).Query(" And A.ID=" + Session["WEBUserID"]);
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
