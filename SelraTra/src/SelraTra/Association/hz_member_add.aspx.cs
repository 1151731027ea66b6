/*
 * Shows the association membership form for a company member, with an honours table rendered from
 * XML and a read-only mode when the query string carries view=1. Page_Load works out the user id,
 * preferring WEBUserID over UserID, and sets up the left menu. It then calls InitData, which loads
 * the first member record into row and fills ent, canSave, the hidden id and register-type fields,
 * and the province table. GetValue, GetDateValue, GetSelValue and GetOtherContact then read row,
 * and return empty or default markup while isGet is false. Honour columns are kept out of GetValue
 * because GetOtherContact renders them from the stored XML.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.Ado;
using RegisterManagerLib;
using System.Xml.Linq;
namespace SelraTra.Association
{
    public partial class HzMemberAdd : SelraTra.Common.BasePage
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
        /// empty or default output.
        /// </summary>
        private bool isGet=false;//是否已加载bll
        protected string isback;
        private string id;//数据ID

        protected System.Data.DataTable proTable = null;
        /// <summary>
        /// InitData replaces this default with CanSave once a record is loaded. It stays true when
        /// none is found.
        /// </summary>
        protected bool canSave = true;//只有商务助理以上权限，或者是会员本身，拥有是否可以保存信息的权限

        /// <summary>
        /// CRegisterType and CCompanyInfo copy the RegisterType and CompanyInfo columns of the
        /// loaded record. They stay null when no record is found.
        /// </summary>
        protected string CRegisterType;
        protected string CCompanyInfo;
        /// <summary>
        /// A value of 1 makes GetOtherContact render disabled inputs with no add or delete buttons.
        /// </summary>
        protected string view;//导航
        /// <summary>
        /// Base initialisation runs only when method is not postFile and no admin UserID is in
        /// session. Otherwise base.OnInit is skipped.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];

            if (method != "postFile"  && Session["UserID"] == null)
            {
                base.OnInit(e);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            view = Request.QueryString["view"];
            string isAdmin = Request.QueryString["isAdmin"];
            string method = Request.QueryString["method"];
            //公司总站申请会员，是项目部负责人查看
            string userId = string.Empty;
            // WEBUserID takes priority over UserID, and userId stays empty when neither session
            // value exists.
            if (Session["WEBUserID"] != null)
            {
                userId = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userId = Session["UserID"].ToString();


            }
             
            // With isAdmin=1 the page hides the left menu and the top parts of the master page.
            // The casts require a NorsalixMasterPage master.
            if (isAdmin == "1") {

                LeftMenu.Visible = false;
                
                ((NorsalixMasterPage)Master).siteTop1.Visible = false;
                ((NorsalixMasterPage)Master).divTop.Visible = false;
                ((NorsalixMasterPage)Master).pagelink.Visible = false;
              
            }
            #region 加载左侧会员服务菜单
            if (isAdmin != "1")
            {
              
                // Exceptions raised while handing MemberServices to the menu are discarded, so
                // InitData still runs.
                try
                {
                    //将本页的会员服务传回给masterpage里的LEFTMENU控件,在usercontrol/leftmenu.ascx[lb_Click事件处理]中设是否显示左侧菜单
                    LeftMenu.MemberServices = MemberServices;
                }
                catch (Exception ex)
                {
                }
            }
            #endregion
            
            // Runs on every load, because row, isGet and the other fields are instance fields
            // rebuilt for each request.
            InitData(userId);              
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
            string id = Request.QueryString["id"];
            // This local id hides the field. The query-string id is used only in an admin session
            // and only when it is neither empty nor 0, so an admin requesting ?id=0 loads by
            // userID instead.
            DataTable dt = (!string.IsNullOrEmpty(id) && id != "0" && Session["UserID"] != null)
                ? cmBll.GetCompanyMember(id)
                : cmBll.GetCompanyMember(userID);

            if (dt != null && dt.Rows != null && dt.Rows.Count > 0) {               
                row = dt.Rows[0];
                // A RenewRejected record is swapped for a new row from the same table. The form is
                // then built from empty columns rather than from the rejected data.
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
                // CanSave reads row, so it is called only after row has been set.
                canSave = CanSave;
                hidID.Value = id;
                hidRegisterType.Value = PublicFuction.CNullToStr(row["RegisterType"]);//一般会员更新输入的税号种类
                // CRegisterType carries the same RegisterType text that was just written to the
                // hidden input.
                CRegisterType = PublicFuction.CNullToStr(row["RegisterType"]);
                CCompanyInfo=PublicFuction.CNullToStr(row["CompanyInfo"]);
            }
            if (ent == null) {
                ent = new RegisterManager.CompanyMember.StatusEntity();
            }
            #endregion
            //获取省份[for保存后自带到表单上的省份-有此省份才有可能下拉有此值，否则没有匹配就只是显示相关的数据值，等于下拉框里无此项值]
            proTable = cmBll.GetProvincesHz();
        }
        //取得其他联系人
        protected string GetOtherContact()
        {
            // Starts with one empty honours row, which is disabled for view=1 and carries an Add
            // button otherwise. That row is returned as it is when no record is loaded, or when
            // OtherContact is empty or has no child elements.
            StringBuilder sb = new StringBuilder();
            if (view == "1")
                sb.Append(@"<tr><td colspan='2'>
                                                                              <input type='text' class='NPT' value='' maxlength='50' name='HonorDate' notrequired ='1' disabled /></td>
                                                              <td colspan='2'><input type='text' class='NPT' value='' maxlength='50' name='HonorName' notrequired ='1' disabled /></td>
                                                              <td colspan='2'><input type='text' class='NPT' value='' maxlength='50' name='HonorIssuingCompany' notrequired ='1' disabled/></td>
                                                         </tr>");
            else
                sb.Append(@"<tr><td colspan='2'>
                                                                              <input name='BtnAdd' type='button' class='submit' value='增加' />&nbsp;&nbsp;&nbsp;&nbsp;
                                                                              <input type='text' class='NPT' value='' maxlength='50' name='HonorDate' notrequired ='1' /></td>
                                                              <td colspan='2'><input type='text' class='NPT' value='' maxlength='50' name='HonorName' notrequired ='1' /></td>
                                                              <td colspan='2'><input type='text' class='NPT' value='' maxlength='50' name='HonorIssuingCompany' notrequired ='1'/></td>
                                                         </tr>");
            if (isGet)
            {
                if (row != null)
                {
                    
                    // OtherContact holds XML whose child elements carry HonorDate, HonorName and
                    // HonorIssuingCompany attributes. Malformed XML makes XElement.Parse throw out
                    // of this method.
                    string OtherContact = PublicFuction.CNullToStr(row["OtherContact"]);
                    if (!string.IsNullOrEmpty(OtherContact))
                    {
                        XElement tables = XElement.Parse(OtherContact);
                        var tableList = tables.Elements();
                        if (tableList != null && tableList.Count() > 0)
                        {
                            // The placeholder row is dropped only when at least one stored honour
                            // exists, so the table never ends up empty.
                            sb.Clear();
                            int i = 0;
                            foreach (var table in tableList)
                            {
                                // Each attribute is HTML-encoded, and a missing attribute renders
                                // as an empty input. In view=1 mode every input is disabled and no
                                // buttons appear.
                                if (view == "1")
                                    sb.AppendFormat(@"<tr><td colspan='2'>
                                                                         &nbsp;&nbsp;&nbsp;&nbsp;
                                                                         <input type='text' class='NPT' value='{0}' maxlength='50' name='HonorDate' disabled/></td>
                                                         <td colspan='2'><input type='text' class='NPT' value='{1}' maxlength='50' name='HonorName' disabled/></td>
                                                         <td colspan='2'><input type='text' class='NPT' value='{2}' maxlength='50' name='HonorIssuingCompany' disabled/></td>
                                                    </tr>", table.Attribute("HonorDate") == null ? "" : HttpUtility.HtmlEncode(table.Attribute("HonorDate").Value)
                                   , table.Attribute("HonorName") == null ? "" : HttpUtility.HtmlEncode(table.Attribute("HonorName").Value)
                                    , table.Attribute("HonorIssuingCompany") == null ? "" : HttpUtility.HtmlEncode(table.Attribute("HonorIssuingCompany").Value));
                                else
                                    sb.AppendFormat(@"<tr><td colspan='2'>
                                                                         {0}&nbsp;&nbsp;&nbsp;&nbsp;
                                                                         <input type='text' class='NPT' value='{1}' maxlength='50' name='HonorDate'/></td>
                                                         <td colspan='2'><input type='text' class='NPT' value='{2}' maxlength='50' name='HonorName'/></td>
                                                         <td colspan='2'><input type='text' class='NPT' value='{3}' maxlength='50' name='HonorIssuingCompany'/></td>
                                                    </tr>", i == 0 ? "<input name='BtnAdd' type='button' class='submit' value='增加' />" : "<input name='BtnDel' type='button' class='submit' value='删除' onclick='BtnDel(this)' />"
                                   , table.Attribute("HonorDate") == null ? "" : HttpUtility.HtmlEncode(table.Attribute("HonorDate").Value)
                                   , table.Attribute("HonorName") == null ? "" : HttpUtility.HtmlEncode(table.Attribute("HonorName").Value)
                                    , table.Attribute("HonorIssuingCompany") == null ? "" : HttpUtility.HtmlEncode(table.Attribute("HonorIssuingCompany").Value));
                                    // i counts the rendered rows in both modes. In edit mode the
                                    // first row gets the Add button and later rows get a Delete
                                    // button, so three honours give Add, Delete, Delete.
                                    i++;
                            }
                        }

                    }
       
                }
            }
            
            return sb.ToString();
        }

        /// <summary>
        /// 判断是否可以保存
        /// </summary>
        public bool CanSave
        {
            get
            {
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
                    // Needs a loaded row. InitData calls CanSave only after assigning row.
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
            // Returns the date formatted by CNullToDateString. It returns empty text both for an
            // empty column and when no record was loaded.
            if (this.isGet)
            {
                if (this.row != null)
                {
                    string ds = PublicFuction.CNullToStr(this.row[colName]);
                     if (string.IsNullOrEmpty(ds))
                     {
                       
                         return "";
                     }
                    return PublicFuction.CNullToDateString(this.row[colName]);
                }
                    
            }
            return "";
        }

        //表单数据要排除荣誉表所有相关字段"HonorDate","HonorName","HonorIssuingCompany"
        protected string GetValue(string colName)
        {

            // The honour inputs are filled by GetOtherContact from the OtherContact XML, so these
            // column names always give empty text here.
            if (colName == "HonorDate" || colName == "HonorName" || colName == "HonorIssuingCompany")
            { 
                return "";
            }
            else{
                // With a loaded row, returns the column text; an unknown column makes the DataRow
                // indexer throw. Without a row, only CompanyName falls back to the WorkCompany of
                // the member whose ID is the WEBUserID session value. That value is converted to a
                // 64-bit integer before it goes into the filter.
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
                else
                {
                    // Uses the same CompanyName fallback when no record was found at all.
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
        /// <summary>
        /// Returns the selected attribute text for one option. With a loaded row it matches when
        /// the column text equals val exactly, for example a column of 2 and a val of 2. When no
        /// record was loaded, the option with an empty val is the one selected, so a blank default
        /// option wins on a new form.
        /// </summary>
        protected string GetSelValue(string colName, string val)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string strvalue = PublicFuction.CNullToStr(row[colName]);
                    if (strvalue == val)
                        return "selected=\"selected\"";

                }

            }
            else
            {
                if (string.IsNullOrEmpty(val))
                    return "selected=\"selected\"";
                
            }
            // Every other case, including a loaded record whose value differs from val, yields no
            // attribute.
            return "";
        }
    }
}
