/*
 * Shows the association membership form filled from the stored member record, with extra contacts
 * rendered from XML and several select lists built as HTML strings. Page_Load works out the user
 * id, preferring WEBUserID over UserID, sets up the menus and calls InitData. InitData loads the
 * first record into row, fills ent, canSave and the hidden id, and loads the provinces. It then
 * builds the construction-quality list and the two job selects from the loaded values. GetValue,
 * GetDateValue and GetOtherContact read row afterwards, and fall back to empty text or a fixed
 * default date while isGet is false.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


using System.Text;
using COSystemLib;
using COSystemLib.Ado;


using System.Xml.Linq;
using COSystemLib.Base;
using System.Data;
using RegisterManagerLib;
namespace SelraTra.Association
{
    public partial class SolbezoMemberAdd : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Holds the first member record, or a blank row from the same table when that record has
        /// the RenewRejected status. It is null when nothing is found.
        /// </summary>
        protected System.Data.DataRow row;
        protected RegisterManager.CompanyMember.StatusEntity ent;

        private RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();

        /// <summary>
        /// Set only after row has been assigned. While it is false, the value helpers fall back to
        /// empty text or a default date.
        /// </summary>
        private bool isGet=false;//是否已加载bll
        protected string isback;
        private string id;//数据ID

        protected System.Data.DataTable proTable = null;
        /// <summary>
        /// Holds the rendered HTML of the ConstructionQuality drop-down built in InitData.
        /// </summary>
        protected string ConstructionTable = "";
        /// <summary>
        /// ManagerJob and ContactJob hold complete select elements from GetSelectJob, not the
        /// chosen values.
        /// </summary>
        protected string ManagerJob = "";//单位负责人职务
        protected string ContactJob = "";//联系人职务
        /// <summary>
        /// InitData replaces this with CanSave once a record is loaded. It stays true when none is
        /// found.
        /// </summary>
        protected bool canSave = true;//只有商务助理以上权限，或者是会员本身，拥有是否可以保存信息的权限

        /// <summary>
        /// Base initialisation runs only for a request with no admin UserID in session. When method
        /// is postFile or getCity, or UserID is set, base.OnInit is skipped.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];

            if (method != "postFile" && method != "getCity" && Session["UserID"] == null) {
                base.OnInit(e);
            }
        }
       
 
        protected void Page_Load(object sender, EventArgs e)
        {
            string isAdmin = Request.QueryString["isAdmin"];
            string method = Request.QueryString["method"];
            //公司总站申请会员，是项目部负责人查看
            string userId=string.Empty;
            // WEBUserID takes priority over UserID, and userId stays empty when neither is set.
            if (Session["WEBUserID"] !=null)
            {
                userId = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userId = Session["UserID"].ToString();
      
             
            }
             
            // With isAdmin=1 the page hides both menus and the top parts of the master page. The
            // casts require a NorsalixMasterPage master.
            if (isAdmin == "1") {

                LeftMenu1.Visible = false;
                StepMenu1.Visible = false;

                ((NorsalixMasterPage)Master).siteTop1.Visible = false;
                ((NorsalixMasterPage)Master).divTop.Visible = false;
                ((NorsalixMasterPage)Master).pagelink.Visible = false;
              
            }
            #region 加载左侧会员服务菜单
            if (isAdmin != "1")
            {
              
                // Exceptions raised while wiring the member menu and step menu are discarded, so
                // InitData still runs.
                try
                {
                    //将本页的会员服务传回给masterpage里的LEFTMENU控件,在usercontrol/leftmenu.ascx[lb_Click事件处理]中设是否显示左侧菜单
                    LeftMenu1.MemberServices = MemberServices;
                    //加载步骤
                    StepMenu1.ShowStepMenu = true;
                }
                catch (Exception ex)
                {
                }
            }
            #endregion
            // Runs on every load, because row, isGet and the HTML fields are rebuilt for each
            // request.
            InitData(userId);

            
        }


        //取得其他联系人
        protected string GetOtherContact()
        {
            // Renders three table rows for each child element of the OtherContact XML: name and
            // phone, then mobile and mail, then a job select. Returns empty text when no record is
            // loaded or the column is empty, and malformed XML makes XElement.Parse throw.
            if (isGet)
            {

                if (row != null)
                {
                    StringBuilder sb = new StringBuilder();
                    string OtherContact = PublicFuction.CNullToStr(row["OtherContact"]);
                    if (!string.IsNullOrEmpty(OtherContact)) {
                        DataTable dtJobs = new COSystemLib.Ado.SystemParamValue().queryParam(10400501);

                        string selectJobs = "";
                        
                        XElement tables = XElement.Parse(OtherContact);
                        var tableList = tables.Elements();
                        if (tableList!=null && tableList.Count() > 0)
                        {
                            
                            foreach (var table in tableList)
                            {
                                // Every contact's select is named ContactJob1. It pre-selects the
                                // element's ContactJob attribute, or the placeholder when that
                                // attribute is missing.
                                selectJobs = GetSelectJob(dtJobs, "ContactJob1", table.Attribute("ContactJob") == null ? "" : table.Attribute("ContactJob").Value);

                                // The four text attributes are read without a null check, so each
                                // element must carry ContactName, ContactTelephone, ContactMobile
                                // and ContactMail. Each value is HTML-encoded before insertion.
                                sb.AppendFormat(@"<tr><td rowspan='3'>联系人<br /><br /><a href='#' onclick='return DelContact(this);'>删除</a>
                        </td><td>姓    名</td><td><input type='text'  value='{0}' maxlength='50' class='LPT' name='ContactName1'/></td><td>电    话</td><td><input type='text'  value='{1}' maxlength='50' class='LPT' name='ContactTelephone1'/></td></tr>
                        <tr><td>手    机</td><td><input type='text'  value='{2}' maxlength='50' class='LPT' name='ContactMobile1'/></td><td>邮    箱</td><td><input type='text' value='{3}' maxlength='50' class='LPT' name='ContactMail1'/></td></tr>
                         <tr><td>职    务</td><td colspan='3'>{4}</td></tr>"
                           , HttpUtility.HtmlEncode(table.Attribute("ContactName").Value)
                            , HttpUtility.HtmlEncode(table.Attribute("ContactTelephone").Value)
                            , HttpUtility.HtmlEncode(table.Attribute("ContactMobile").Value)
                            , HttpUtility.HtmlEncode(table.Attribute("ContactMail").Value)
                            , selectJobs);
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
          
        
            // A sub-account session (MainMemberID above zero) receives a plain refusal, and
            // Response.End stops the request before any data is loaded.
            if (PublicFuction.CNullToInt(System.Web.HttpContext.Current.Session["MainMemberID"]) > 0)
            {
                Response.Clear();
                Response.Write("子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
            }
            #region 查看存在用户信息
            // This local id hides the field. The query-string id is used only in an admin session;
            // otherwise the record is loaded by the caller's userID.
            string id = Request.QueryString["id"];
            DataTable dt = !string.IsNullOrEmpty(id) && Session["UserID"] != null
                ? cmBll.GetCompanyMember(id)
                : cmBll.GetCompanyMember(userID);
            
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0) {
               
                row = dt.Rows[0];
                // A RenewRejected record is swapped for a new row from the same table, so the
                // values read below come from empty columns.
                if (PublicFuction.CNullToInt(row["Status"]) == (Int32)(RegisterManager.CompanyMember.CompanyMember.StatusType.RenewRejected))
                {
                    row = dt.NewRow();
                }
                Int64 statusid = PublicFuction.CNullToInt64(row["StatusID"]);  
                if (statusid != 0) {
                    ent = new RegisterManager.CompanyMember.CompanyMember_Status().GetEntity(statusid);
                }
                isGet = true;
                id = PublicFuction.CNullToStr(row["ID"]);
                // CanSave reads row, so it is called only after row has been assigned.
                canSave = CanSave;
                hidID.Value = id;
            }
            if (ent == null) {
                ent = new RegisterManager.CompanyMember.StatusEntity();
            }
            #endregion
            
            proTable = cmBll.GetProvinces();

            // The ConstructionQuality list is created in code and never added to the page. It is
            // rendered straight into a string that is stored in ConstructionTable.
            DropDownList dlQuality = new DropDownList();
	        dlQuality.ID = "ConstructionQuality";
	        dlQuality.Attributes.Add("name","ConstructionQuality");
            // BindData is given the list and the stored ConstructionQuality value, which is empty
            // when no record was loaded.
            new COSystemLib.BindData("10400568", dlQuality, 7, GetValue("ConstructionQuality"));
            System.IO.StringWriter st = new System.IO.StringWriter();
            HtmlTextWriter htmlTW = new System.Web.UI.HtmlTextWriter(st);
            dlQuality.RenderControl(htmlTW);
            ConstructionTable = st.ToString();


            // Both job selects come from the same parameter table and pre-select the value stored
            // in the column with the same name.
            DataTable dtJobs = new COSystemLib.Ado.SystemParamValue().queryParam(10400501);
            ManagerJob = GetSelectJob(dtJobs, "ManagerJob", GetValue("ManagerJob"));
            ContactJob = GetSelectJob(dtJobs, "ContactJob", GetValue("ContactJob"));
            
        }

        /// <summary>
        /// 生成下拉选择控件的html
        /// </summary>
        /// <param name="dt">数据匹数集</param>
        /// <param name="name">控件NAME</param>
        /// <param name="val">值</param>
        /// <returns></returns>
        protected string GetSelectJob(System.Data.DataTable dt, string name, string val)
        {
            // Builds a select element as an HTML string with one option per row of dt, using
            // ParamValueName as both the value and the text. An option is selected on an exact,
            // case-sensitive match with val, so val must not be null.
            string html = "<select name=\"" + name + "\" id=\"" + name + "\">";
            bool flag = false;
            foreach (DataRow dr in dt.Rows)
            {
                flag = val.Equals(dr["ParamValueName"].ToString());
                html += "<option value=\"" + dr["ParamValueName"] + "\" " + (flag ? "selected=\"selected\"" : "") + ">" + dr["ParamValueName"] + "</option>";
      
            }
            // The placeholder goes last and is selected only when no earlier option was. For
            // options A and B, val B selects B, while an empty or unknown val selects the
            // placeholder.
            html += "<option  " + (html.IndexOf("selected") >= 0 ? "" : " selected=\"selected\" ") + " value=\"---请选择---\">---请选择---</option>";


            html += "</select>";
            return html;
        }


        /// <summary>
        /// Converts the type text to a byte with CNullToByte and returns the matching name from
        /// CompanyMember_Status.
        /// </summary>
        protected string GetMemberType(string type)
        {
            return RegisterManager.CompanyMember.CompanyMember_Status.GetMemberTypeName(PublicFuction.CNullToByte(type));
        }

        /// <summary>
        /// 判断是否可以保存
        /// </summary>
        public bool CanSave
        {
            get {
                // In an admin session, saving is allowed when the authorization object for code
                // 105510 grants Modify. A web member may save only when the record's status is not
                // 1, 3 or 5 and WEBUserID is set.
                if (Session["UserID"] != null)
                {
                    COSystemLib.Base.Authorization authorization = new COSystemLib.Base.Authorization("105510");
                    return authorization.Modify;
                }
                else
                {
                    // This branch needs a loaded row. InitData calls CanSave only after assigning
                    // row.
                    string status = PublicFuction.CNullToStr(row["status"]);

                    return (status != "1" && status != "3" && status != "5" && WEBUserID != null);
                }
            }
        }

        /// <summary>
        /// 取值通用函数[表单有关日历输入框显示值]　
        /// </summary>
        /// <param name="colName"></param>
        /// <returns></returns>
        protected string GetDateValue(string colName)
        {
            // Returns the date formatted by CNullToDateString. An empty column and an unloaded
            // page both give the same fixed default date string.
            if (this.isGet)
            {
                if (this.row != null)
                {
                     string ds = PublicFuction.CNullToStr(this.row[colName]);
                     if (string.IsNullOrEmpty(ds))
                     {
                         return "1995-01-01";
                     }
                     return PublicFuction.CNullToDateString(this.row[colName]);
                }
            }
            return "1995-01-01"; 
        }

        /// <summary>
        /// 取值通用函数[表单输入框显示值]　
        /// </summary>
        /// <param name="colName"></param>
        /// <returns></returns>
        protected string GetValue(string colName)
        {
            
            // With a loaded row, returns the column text; an unknown column makes the DataRow
            // indexer throw. Without a row, only CompanyName falls back to the WorkCompany of the
            // member whose ID is the WEBUserID session value, converted to a 64-bit integer.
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
                        DataTable dtm = new RegisterManagerLib.Member().Query(" And A.ID=" + PublicFuction.CNullToInt64(Session["WEBUserID"]));
                        if (dtm != null && dtm.Rows != null && dtm.Rows.Count > 0)
                        {
                            return PublicFuction.CNullToStr(dtm.Rows[0]["WorkCompany"]);
                        }
                    }
                }
            }
            else {
                // Uses the same CompanyName fallback when no record was found, so a new form
                // starts with the member profile's company name.
                if (colName == "CompanyName")
                {
                    DataTable dtm = new RegisterManagerLib.Member().Query(" And A.ID=" + PublicFuction.CNullToInt64(Session["WEBUserID"]));
                    if (dtm != null && dtm.Rows != null && dtm.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(dtm.Rows[0]["WorkCompany"]);
                    }
                }
            }
            return "";
        }
    }
}
