/*
 * Shows a company member's association application form, fills it from the stored record, and lets
 * the member mark the application as submitted. Page_Load works out the current user id, sets up
 * the menus and then calls InitData. InitData loads the first matching record into row and fills
 * ent, canSave, the hidden id and the job select lists. GetValue, GetDateValue and GetOtherContact
 * read row after that and return empty text while isGet is false. btnSubmit_Click sets the
 * IsRepresent flag for the member and redirects.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


using System.Text;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.Ado;
using System.Data;
using RegisterManagerLib;

using System.Xml.Linq;
namespace SelraTra.Association
{
    public partial class HfZwhMember : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Holds the first record returned for the member. If that record has the RenewRejected
        /// status, it holds a blank row from the same table instead. It stays null when InitData
        /// finds nothing.
        /// </summary>
        protected System.Data.DataRow row;
        /// <summary>
        /// Status details for the loaded record. InitData never leaves it null: it falls back to an
        /// empty StatusEntity.
        /// </summary>
        protected RegisterManager.CompanyMember.StatusEntity ent;

        private RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();

        /// <summary>
        /// InitData sets this only after row has been assigned. While it is false, the value
        /// helpers return empty text.
        /// </summary>
        private bool isGet=false;//是否已加载bll
        protected string isback;
        private string id;//数据ID

        /// <summary>
        /// Each of these three fields holds a complete select element as HTML, built by
        /// GetSelectJob in InitData, not just the chosen value.
        /// </summary>
        protected string ManagerJob = "";//单位负责人职务
        protected string ContactJob = "";//联系人角色
        protected string CorporationJob = "";
       
        /// <summary>
        /// Filled in InitData from cmBll.GetProvinces on every load.
        /// </summary>
        protected System.Data.DataTable proTable = null;

        /// <summary>
        /// Holds the SatisfiedContent of the loaded record with a comma appended. It stays empty
        /// when no record is found.
        /// </summary>
        public string Evaluat="";
        

        /// <summary>
        /// The base initialisation runs only for a request with no admin UserID in session. When
        /// method is postFile or getCity, or UserID is set, base.OnInit is skipped entirely.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];

            if (method != "postFile" && method != "getCity" && Session["UserID"] == null) {
                base.OnInit(e);
            }
         
              
        }
      
        /// <summary>
        /// InitData replaces this default with CanSave once a record is loaded. With no record it
        /// stays true.
        /// </summary>
        protected bool canSave = true;//只有商务助理以上权限，或者是会员本身，拥有是否可以保存信息的权限
        protected void btnSubmit_Click(object sender, EventArgs e)
        {

            // Marks the status rows of the logged-in web member as represented and stamps them
            // with the database's current time. The WEBUserID session value is converted to a
            // 64-bit integer before it is joined into the statement.
            string sql = @"update a set a.IsRepresent=1 ,RepresentDate=getdate()
 from Register_CompanyMember_Status  a
 left join Register_CompanyMember b on  a.memberid=b.MemberID
 where b.MemberID=" + PublicFuction.CNullToInt64(Session["WebUserID"]);

            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Execute(sql);

            // Response.Redirect ends the request here, so the form is not rendered again after
            // submission.
            Response.Redirect("Default.aspx");

         
 

        }
        protected void Page_Load(object sender, EventArgs e)
        {

            // The submit button is made visible only when the query string carries RqsType=1.
            // Otherwise its visibility is left as it was.
            if (Request.QueryString["RqsType"] == "1")   
            {
                btnSubmit.Visible = true;
            
            }

            string isAdmin = Request.QueryString["isAdmin"];
            string method = Request.QueryString["method"];
            //公司总站申请会员，是项目部负责人查看
            string userId = string.Empty;
            // The web-member session takes priority. The admin UserID is used only when no
            // WEBUserID exists, and userId stays empty if neither is set.
            if (Session["WEBUserID"] != null)
            {
                userId = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userId = Session["UserID"].ToString();


            }
             
            // With isAdmin=1 the page hides the left menu, the step menu and the top parts of the
            // master page. The casts require the master page to be a NorsalixMasterPage.
            if (isAdmin == "1") {

                  HfLeftMenu1.Visible = false;
                  StepMenu1.Visible = false;

                ((NorsalixMasterPage)Master).siteTop1.Visible = false;
                ((NorsalixMasterPage)Master).divTop.Visible = false;
                ((NorsalixMasterPage)Master).pagelink.Visible = false;
              
            }
            #region 加载左侧会员服务菜单
            if (isAdmin != "1")
            {
              
                // Any exception raised while wiring the member menu and step menu is discarded, so
                // InitData still runs.
                try
                {
                    //将本页的会员服务传回给masterpage里的LEFTMENU控件,在usercontrol/leftmenu.ascx[lb_Click事件处理]中设是否显示左侧菜单
                    HfLeftMenu1.MemberServices = MemberServices;
                    //加载步骤
                    StepMenu1.ShowStepMenu = true;
                }
                catch (Exception ex)
                {
                }
            }
            #endregion
            // Runs on every load, postbacks included, because row, isGet and the select HTML are
            // instance fields that must be rebuilt for each request.
            InitData(userId);

          
        }


        //取得其他联系人
        protected string GetOtherContact()
        {
            // Builds one table row for each child element of the XML stored in
            // OtherServerCompanyName. Each row has a delete button and inputs for company name,
            // contact name and yearly contract amount. Returns empty text when no record is loaded
            // or the column is empty.
            if (isGet)
            {

                if (row != null)
                {
                    StringBuilder sb = new StringBuilder();
                    // XElement.Parse throws on malformed XML, and nothing in this method catches
                    // it.
                    string OtherContact = PublicFuction.CNullToStr(row["OtherServerCompanyName"]);
                    if (!string.IsNullOrEmpty(OtherContact))
                    {
                        DataTable dtJobs = new COSystemLib.Ado.SystemParamValue().queryParam(10400501);

                        XElement tables = XElement.Parse(OtherContact);
                        var tableList = tables.Elements();
                        if (tableList != null && tableList.Count() > 0)
                        {
                            
                            foreach (var table in tableList)
                            {
                                // Each attribute is attribute-encoded before it goes into a value
                                // attribute, and a missing attribute gives an empty input. For
                                // example, an element that carries only ServerCompanyName produces
                                // a row with two blank boxes.
                                sb.AppendFormat(@"<tr><td><input name='BtnDel' type='button' class='submit' value='删 除' onclick='BtnDel(this)' />&nbsp;&nbsp;&nbsp;&nbsp;
                                                                                         <input type='text'  value='{0}' maxlength='10' class='LPT' name='ServerCompanyName1'/></td>
                                                                                <td><input type='text'  value='{1}' maxlength='12' class='IPT' name='ServerCompanyContactName1'/></td>
                                                                                <td><input type='text'  value='{2}' maxlength='10' class='IPT' name='YearContractAmount1'/></td>
                                                                          </tr>"
                               
                                ,table.Attribute("ServerCompanyName") == null ? "" : HttpUtility.HtmlAttributeEncode(table.Attribute("ServerCompanyName").Value)
                                 , table.Attribute("ServerCompanyContactName") == null ? "" : HttpUtility.HtmlAttributeEncode(table.Attribute("ServerCompanyContactName").Value)
                                 
                                , table.Attribute("YearContractAmount") == null ? "" : HttpUtility.HtmlAttributeEncode(table.Attribute("YearContractAmount").Value));
                        }
                            }
                   

                    }
                    return sb.ToString();
                }
            }
            return "";
        }



        /// <summary>
        /// Fills row, ent, isGet, canSave, hidID, Evaluat, proTable and the three job selects. The
        /// selects are built last because GetValue returns stored values only once isGet is set.
        /// </summary>
        private void InitData(string userID)
        {
        
            // A session with MainMemberID above zero receives a plain-text refusal. Response.End
            // stops the request here, so none of the loading below runs for it.
            if (PublicFuction.CNullToInt(System.Web.HttpContext.Current.Session["MainMemberID"]) > 0)
            {
                Response.Clear();
                Response.Write("子账号无法申请协会会员，请用主账号登录申请！");
                Response.End();
            }
            //获取省级行政区
            proTable = cmBll.GetProvinces();
            #region 查看存在用户信息
            // This local id hides the field of the same name. A query-string id is used only in an
            // admin session (UserID set). A web member always loads by its own user id, so ?id=42
            // without UserID still loads the caller's record.
            string id = Request.QueryString["id"];
            DataTable dt = !string.IsNullOrEmpty(id) && Session["UserID"] != null
                ? cmBll.GetCompanyMember(id)
                : cmBll.GetCompanyMember(userID);


            
            // Only the first returned row is used. With no rows, row stays null, isGet stays false
            // and canSave keeps its default of true.
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0) {
               
                row = dt.Rows[0];
                // A RenewRejected record is swapped for a new, unsaved row from the same table.
                // Every value read below then comes from that empty row instead of the rejected
                // data.
                if (PublicFuction.CNullToInt(row["Status"]) == (Int32)(RegisterManager.CompanyMember.CompanyMember.StatusType.RenewRejected))
                {
                    row = dt.NewRow();
                }
                // ent is fetched from the status table only for a non-zero StatusID.
                Int64 statusid = PublicFuction.CNullToInt64(row["StatusID"]);  
                if (statusid != 0) {
                    ent = new RegisterManager.CompanyMember.CompanyMember_Status().GetEntity(statusid);
                }
                isGet = true;
                id = PublicFuction.CNullToStr(row["ID"]);
                // CanSave reads row, so it is evaluated only here, after row has been assigned.
                canSave = CanSave;

                hidID.Value = id;

                // A trailing comma is always added: a stored a,b becomes a,b, and an empty string
                // becomes a single comma.
                this.Evaluat = PublicFuction.CNullToStr(row["SatisfiedContent"])+",";
            }
            if (ent == null) {
                ent = new RegisterManager.CompanyMember.StatusEntity();
            }
            #endregion

            // The same parameter table feeds all three selects. Each select pre-selects the value
            // stored in the column of row with the same name.
            DataTable dtJobs = new COSystemLib.Ado.SystemParamValue().queryParam(10400501);
            ManagerJob = GetSelectJob(dtJobs, "ManagerJob", GetValue("ManagerJob"));
            ContactJob = GetSelectJob(dtJobs, "ContactJob", GetValue("ContactJob"));

            CorporationJob = GetSelectJob(dtJobs, "CorporationJob", GetValue("CorporationJob"));
            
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
            // Builds a select element as an HTML string with one option per row of dt.
            // ParamValueName serves as both the value and the text. An option is marked selected
            // on an exact, case-sensitive match with val, so val must not be null.
            string html = "<select name=\"" + name + "\" id=\"" + name + "\">";
            bool flag = false;
            foreach (DataRow dr in dt.Rows)
            {
                flag = val.Equals(dr["ParamValueName"].ToString());
                html += "<option value=\"" + dr["ParamValueName"] + "\" " + (flag ? "selected=\"selected\"" : "") + ">" + dr["ParamValueName"] + "</option>";
      
            }
            // The placeholder option goes last and is selected only when no earlier option was.
            // For options A and B, val B selects B and leaves the placeholder plain, while an
            // empty or unknown val selects the placeholder.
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
            get
            {
                // In an admin session (UserID set), saving is allowed when the authorization
                // object for code 105505 grants Modify. A web member may save only when the
                // record's status is not 1, 3 or 5 and WEBUserID is set.
                if (Session["UserID"] != null)
                {
                    COSystemLib.Base.Authorization authorization = new COSystemLib.Base.Authorization("105505");
                    return authorization.Modify;
                }
                else
                {
                    // This branch reads row, so it needs a loaded record. InitData calls CanSave
                    // only after row is assigned.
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
            // Returns the column formatted by CNullToDateString. An empty column yields a fixed
            // default date string, and an unloaded page yields empty text.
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
            return "";
        }

        /// <summary>
        /// 取值通用函数[表单输入框显示值]　
        /// </summary>
        /// <param name="colName"></param>
        /// <returns></returns>
        protected string GetValue(string colName)
        {
            
            // With a loaded row, returns the column as text; an unknown column name makes the
            // DataRow indexer throw. Without a row, only CompanyName has a fallback, and every
            // other column gives empty text.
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
                        // The fallback looks up the member whose ID is the WEBUserID session
                        // value, converted to a 64-bit integer, and returns the WorkCompany of the
                        // first match.
                        DataTable dtm = new RegisterManagerLib.Member().Query(" And A.ID=" + PublicFuction.CNullToInt64(Session["WEBUserID"]));
                        if (dtm != null && dtm.Rows != null && dtm.Rows.Count > 0)
                        {
                            return PublicFuction.CNullToStr(dtm.Rows[0]["WorkCompany"]);
                        }
                    }
                }
              
            }
            else
            {
                // Uses the same CompanyName fallback when no record was found, so a new
                // applicant's company name starts filled in from the member profile.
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
