/*
 * Builds the membership application form for a company account, or for an industry administrator
 * viewing a chosen record. Page_Load picks label texts by RegType, takes the user ID from the web
 * or admin session, and hides navigation for admin views. It then calls InitData, which loads any
 * stored application row, its status entity and the save permission, and prerenders the select
 * lists that the markup embeds as strings. The markup reads field values through GetValue,
 * GetDateValue and GetOtherContact. All of these depend on row and isGet as set by InitData, and
 * return defaults when no record was found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using RegisterManager.CompanyMember;
using RegisterManagerLib;
using RegisterManager.Activity;
using System.Data;
using System.Xml.Linq;
using System.Text;
using COSystemLib.Ado;
using COSystemLib.Base;
using SelraTra.Common;

namespace SelraTra.Association
{
    public class MemberAdd : SelraTra.Common.BasePage
    {
        CompanyMember cmBll = new CompanyMember();
        /// <summary>
        /// Holds the application row shown on the form. It stays null when the account has no
        /// record, and is replaced by a blank row of the same table when the stored status is 7.
        /// </summary>
        protected DataRow row;
        protected DataTable proTable = null;
        /// <summary>
        /// These hold complete select elements rendered in InitData, which the markup writes out
        /// verbatim.
        /// </summary>
        protected string ConstructionTable = "";
        protected string CreditTypeTable = "";
        protected string ManagerJob = "";
        protected string ContactJob = "";
        protected string CorporationJob = "";
        /// <summary>
        /// Holds status details for the row's StatusID. InitData always leaves it non-null, using
        /// an empty entity when nothing was loaded.
        /// </summary>
        protected StatusEntity ent;
        /// <summary>
        /// InitData sets this once a stored application is found. Until then the field readers
        /// return their defaults.
        /// </summary>
        private bool isGet;
        /// <summary>
        /// 是否可以保存
        /// </summary>
        protected bool canSave = true;
        /// <summary>
        /// 资信等级
        /// </summary>
        public string ZXDJname = "";
        /// <summary>
        /// 负责人
        /// </summary>
        public string ZJLname = "总经理";
        /// <summary>
        /// 旧单位名
        /// </summary>
        public string OldCompanyName = "";

        protected string isback = "";
        private string id;
        protected RalleDex.SelraTra.UserControl.HfLeftMenu HfLeftMenu1;
        protected RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;
        protected SelraTra.UserControl.StepMenu StepMenu1;
        protected HtmlInputHidden hidID;
        /// <summary>
        /// The base initialisation runs only when no UserID is in session. With isAdmin=1 it always
        /// runs; otherwise it runs unless the method is postFile or getCity. When an admin session
        /// exists, it is skipped entirely.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];
            if (Request.QueryString["isAdmin"] == "1")//行业
            {
                if (Session["UserID"] == null)
                {
                    // Returning here stops the second check below from calling the base
                    // initialisation a second time for the same request.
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
            // RegType 5 uses a combined qualification and credit label and 负责人 instead of the
            // default 总经理.
            if (RegType == 5)
            {
                ZXDJname = "资质\\资信等级";
                ZJLname = "负责人";
            }
            else
            {
                ZXDJname = "资信等级";
            }

            string admin = Request.QueryString["isAdmin"];
            string method = Request.QueryString["method"];

            string userID = string.Empty;
            // The web member session takes precedence. The admin UserID is used only when no
            // WEBUserID is set, and with neither the ID stays empty.
            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();
            }
            else if(Session["UserID"] != null)
            {
                userID = Session["UserID"].ToString();
            }

            // For admin views the side menus, the step menu and the master page header parts are
            // hidden. The cast throws if the master page is not a NorsalixMasterPage.
            if(admin == "1")
            {
                this.NorsalixLeftMenu1.Visible = false;
                this.HfLeftMenu1.Visible = false;
                this.StepMenu1.Visible = false;

                ((NorsalixMasterPage)this.Master).siteTop1.Visible = false;
                ((NorsalixMasterPage)this.Master).divTop.Visible = false;
                ((NorsalixMasterPage)this.Master).pagelink.Visible = false;
            }

            if (admin != "1")
            {
                // Any exception while setting up the menus is ignored, so InitData still runs.
                try
                {
                    NorsalixLeftMenu1.MemberServices = this.MemberServices;
                    HfLeftMenu1.MemberServices = this.MemberServices;
                    StepMenu1.ShowStepMenu = true;
                }
                catch (Exception)
                {
                }
            }
            InitData(userID);
        }

        /// <summary>
        /// 是否可以保存
        /// </summary>
        public bool CanSave
        {
            // An admin session defers to the modify right of authorization 105510. A member may
            // save only while the row's status is not 1, 3 or 5 and WEBUserID is set. Because it
            // reads row, it is evaluated only after InitData has loaded one.
            get
            {
                if (Session["UserID"] != null)//行业部门
                {
                    Authorization authorization = new Authorization("105510");
                    return authorization.Modify;
                }
                else
                {
                    string status = PublicFuction.CNullToStr(row["status"]);
                    return status != "1" && status != "3" && status != "5" && WEBUserID != null;
                }
            }
        }

        /// <summary>
        /// 联系人信息拼写
        /// </summary>
        protected string GetOtherContact()
        {
            // OtherContact is parsed as XML whose child elements each describe one contact through
            // attributes. Each contact becomes a three-row table block with inputs named
            // ContactName1 and so on, so repeated contacts post as same-named fields. Missing
            // attributes become empty and text values are HTML-encoded. XElement.Parse throws on
            // malformed XML. The result is empty when no record was loaded or the column is empty.
            if (isGet)
            {
                if (this.row != null)
                {
                    StringBuilder sbC = new StringBuilder();
                    string value = PublicFuction.CNullToStr(this.row["OtherContact"]);
                    if (!string.IsNullOrEmpty(value))
                    {
                        DataTable dt = new SystemParamValue().queryParam(10400501);
                        string job = "";
                        XElement stu = XElement.Parse(value);
                        IEnumerable<XElement> stuElements = stu.Elements();
                        if (stuElements != null && stuElements.Count() > 0)
                        {
                            foreach (var tttt in stuElements)
                            {
                                // Each contact's job select is named ContactJob1 and preselects
                                // the stored ContactJob attribute. When that value matches no
                                // option, the placeholder is selected instead.
                                job = GetSelectJob(dt, "ContactJob1", tttt.Attribute("ContactJob") != null ? tttt.Attribute("ContactJob").Value : "");
                                sbC.AppendFormat(@"<tr><td rowspan='3'>联系人<br /><br /><a href='#' onclick='return DelContact(this);'>删除</a>
                        </td><td>姓    名</td><td><input type='text'  value='{0}' maxlength='50' class='LPT' name='ContactName1'/></td><td>电    话</td><td><input type='text'  value='{1}' maxlength='50' class='LPT' name='ContactTelephone1'/></td></tr>
                        <tr><td>手    机</td><td><input type='text'  value='{2}' maxlength='50' class='LPT' name='ContactMobile1'/></td><td>邮    箱</td><td><input type='text' value='{3}' maxlength='50' class='LPT' name='ContactMail1'/></td></tr>
                         <tr><td>职    务</td><td colspan='3'>{4}</td></tr>"
                                    , tttt.Attribute("ContactName") == null ? "" : HttpUtility.HtmlEncode(tttt.Attribute("ContactName").Value)
                                   , tttt.Attribute("ContactTelephone") == null ? "" : HttpUtility.HtmlEncode(tttt.Attribute("ContactTelephone").Value)//电话
                                   , tttt.Attribute("ContactMobile") == null ? "" : HttpUtility.HtmlEncode(tttt.Attribute("ContactMobile").Value)//手机
                                   , tttt.Attribute("ContactMail") == null ? "" : HttpUtility.HtmlEncode(tttt.Attribute("ContactMail").Value)//邮箱
                                   , job
                                    );
                            }
                        }

                    }

                    return sbC.ToString();
                }
            }

            return "";
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitData(string userID)
        {
            // Sub-accounts, recognised by a positive MainMemberID in session, get a plain message,
            // and the response ends before any data is loaded.
            if (PublicFuction.CNullToInt(System.Web.HttpContext.Current.Session["MainMemberID"]) > 0)
            {
                Response.Clear();
                Response.Write("子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
                return;
            }

            string id = Request.QueryString["id"];
            //检查是否已经有记录 
            DataTable dt;
            // An id in the query is used only with an admin session. Members always load the
            // record keyed by their own user ID.
            if (!string.IsNullOrEmpty(id) && Session["UserID"] != null)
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
                // Status 7 swaps in a blank row with the same columns, so the form shows empty
                // fields as for a new application, while isGet still becomes true.
                if (PublicFuction.CNullToInt(row["Status"]) == 7)
                {
                    row = dt.NewRow();
                }
                long statusID = PublicFuction.CNullToInt64(row["StatusID"]);
                if (statusID != 0)
                {
                    CompanyMember_Status companyMember_Status = new CompanyMember_Status();
                    ent = companyMember_Status.GetEntity(statusID);
                }
                isGet = true;

                // The id is taken from the row, which is empty for a blank status-7 row, and
                // placed in hidID so the page carries it to the client.
                id = PublicFuction.CNullToStr(this.row["ID"]);
                OldCompanyName = PublicFuction.CNullToStr(this.row["CompanyName"]);
                // canSave is recomputed only when a record exists; otherwise it keeps its default
                // of true.
                canSave = CanSave;
                hidID.Value = id;
            }

            if (ent == null)
            {
                ent = new StatusEntity();
            }
            proTable = cmBll.GetProvinces();

            // The ConstructionQuality list is created outside the control tree and handed to
            // BindData with parameter list 10400568 and the stored value. It is then rendered to a
            // string for the markup.
            DropDownList list = new DropDownList();
            list.ID = "ConstructionQuality";
            list.Attributes.Add("name", "ConstructionQuality");
            COSystemLib.BindData bind = new COSystemLib.BindData("10400568", list, 7, GetValue("ConstructionQuality"));

            System.IO.StringWriter sw = new System.IO.StringWriter();
            HtmlTextWriter hw = new HtmlTextWriter(sw);
            list.RenderControl(hw);
            ConstructionTable = sw.ToString();


            // One query of job parameters feeds three selects, each preselecting its own stored
            // column. GetValue sees the loaded row here because isGet was set above.
            DataTable jobDT = new SystemParamValue().queryParam(10400501);//10400501
            ManagerJob = GetSelectJob(jobDT, "ManagerJob", GetValue("ManagerJob"));//企业联系人负责人
            ContactJob = GetSelectJob(jobDT, "ContactJob", GetValue("ContactJob"));//其他联系人
            CorporationJob = GetSelectJob(jobDT, "CorporationJob", GetValue("CorporationJob"));//法定代表人


            // Credit types go through GetSelectParam, so their option values are ParamValue codes
            // rather than display names.
            DataTable dtCreditType = new SystemParamValue().queryParam(10750004);//信用类型
            CreditTypeTable = GetSelectParam(dtCreditType, "CreditType", GetValue("CreditType"));
        }

        /// <summary>
        /// 联系人职务信息拼写
        /// </summary>
        /// <param name="dt">职位数据源</param>
        /// <param name="name">控件名称</param>
        /// <param name="val">选中值</param>
        protected string GetSelectJob(DataTable dt, string name, string val)
        {
            // Each option uses ParamValueName as both value and text, and a row whose name equals
            // val is marked selected. For example, with rows A and B and val B, B is selected;
            // with an empty val, the trailing ---请选择--- placeholder is selected.
            string str = "<select name=\"" + name + "\" id=\"" + name + "\">";
            bool isTrue = false;
            foreach (DataRow dr in dt.Rows)
            {
                isTrue = val.Equals(dr["ParamValueName"].ToString());
                str += "<option value=\"" + dr["ParamValueName"] + "\" " + (isTrue ? "selected=\"selected\"" : "") + ">" + dr["ParamValueName"] + "</option>";
            }
            // Searching the built string for the word selected tells whether any earlier option
            // was marked. The placeholder is preselected only when none was.
            str += "<option  " + (str.IndexOf("selected") >= 0 ? "" : " selected=\"selected\" ") + " value=\"---请选择---\">---请选择---</option>";
            str += "</select>";
            return str;
        }

        /// <summary>
        /// 绑定字典类数据
        /// </summary>
        /// <param name="dt">职位数据源</param>
        /// <param name="name">控件名称</param>
        /// <param name="val">选中值</param>
        protected string GetSelectParam(DataTable dt, string name, string val)
        {
            // Works like GetSelectJob, except that ParamValue is both the option value and the
            // comparison key, while ParamValueName remains the visible text.
            string str = "<select name=\"" + name + "\" id=\"" + name + "\">";
            bool isTrue = false;
            foreach (DataRow dr in dt.Rows)
            {
                isTrue = val.Equals(dr["ParamValue"].ToString());
                str += "<option value=\"" + dr["ParamValue"] + "\" " + (isTrue ? "selected=\"selected\"" : "") + ">" + dr["ParamValueName"] + "</option>";
            }
            str += "<option  " + (str.IndexOf("selected") >= 0 ? "" : " selected=\"selected\" ") + " value=\"---请选择---\">---请选择---</option>";
            str += "</select>";
            return str;
        }

        /// <summary>
        /// 换入资格类型
        /// </summary>
        protected string GetMemberType(string type)
        {
            // Converts the text to a byte and asks CompanyMember_Status for the matching type
            // name.
            return RegisterManager.CompanyMember.CompanyMember_Status.GetMemberTypeName(PublicFuction.CNullToByte(type));
        }

        /// <summary>
        /// 换入资格类型
        /// </summary>
        protected string GetNewMemberType(string type)
        {
            // Looks the text up, as a numeric value ID, in parameter list 105513 and returns that
            // entry's name.
            return new SystemParamValue().getParamValueName("105513", PublicFuction.CNullToInt64(type));
        }

        /// <summary>
        /// 获取某一字段值
        /// </summary>
        protected string GetDateValue(string colName)
        {
            // Returns the column as a date string. The fixed fallback date in the code is returned
            // when no record was loaded or the column is empty.
            if (isGet)
            {
                if (this.row != null)
                {
                    string dateTimes = PublicFuction.CNullToStr(this.row[colName]);
                    if (string.IsNullOrEmpty(dateTimes))
                    {
                        return "1995-01-01";
                    }
                    return PublicFuction.CNullToDateString(this.row[colName]);
                }
            }
            return "1995-01-01";
        }

        /// <summary>
        /// 获取某一字段值
        /// </summary>
        protected string GetValue(string colName)
        {
            // With a stored record, the column is returned as text. Without one, only CompanyName
            // has a fallback: the WorkCompany of the member whose ID is WEBUserID, so a new
            // application starts with that company name. Every other column gives an empty string.
            if (isGet)
            {
                if (this.row != null)
                {
                    return PublicFuction.CNullToStr(this.row[colName]);
                }
                else
                {
                    if (colName == "CompanyName")
                    {
                        DataTable userDT = new Member().Query(" And A.ID=" + Session["WEBUserID"]);
                        if (userDT != null && userDT.Rows != null && userDT.Rows.Count > 0)
                        {
                            return PublicFuction.CNullToStr(userDT.Rows[0]["WorkCompany"]);
                        }
                    }
                }
            }
            else
            {
                if (colName == "CompanyName")
                {
                    DataTable userDT = new Member().Query(" And A.ID=" + Session["WEBUserID"]);
                    if (userDT != null && userDT.Rows != null && userDT.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(userDT.Rows[0]["WorkCompany"]);
                    }
                }
            }

            return "";
        }

    }
}
