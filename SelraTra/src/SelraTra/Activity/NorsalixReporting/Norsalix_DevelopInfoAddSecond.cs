/*
 * Serves a developer-declaration form page and several AJAX-style endpoints from one ASP.NET page,
 * choosing the action from the "method" query value. OnInit turns away requests that have no login
 * session, and Page_Load then dispatches: "save" stores the posted form and answers with JSON
 * carrying a code and the id, "postFile" checks and stores up to four uploads, and "getCity",
 * "GetCompanyMember" and "GetOldInfo" return text fragments. Without a method, the page loads an
 * existing declaration into row, and the markup reads it through the GetValue family, which picks
 * among row and row2 by the isGet and isGet2 flags. Every endpoint branch ends the response
 * itself, so the province table and the ConstructionQuality dropdown at the end are built only for
 * full page renders.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using COSystemLib.Base;
using RegisterManager.Activity;
using RegisterManagerLib;
using System.Data;
using Newtonsoft.Json;
using SelraTra.Common;
using LitJson;
using RegisterManager;

namespace SelraTra.Activity.NorsalixReporting
{
    /// <summary>
    /// Renders or updates one developer declaration. The same code serves administrators, who have
    /// a UserID session, and members, who have a WEBUserID session; the member checks below compare
    /// ownership only when a WEBUserID is present and no UserID is.
    /// </summary>
    public class Norsalix_DevelopInfoAddSecond : BasePage
    {
        /// <summary>
        /// Business object used to load, save, renumber and copy declarations and to look up
        /// provinces and cities.
        /// </summary>
        RegisterManager.Activity.CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();
        /// <summary>
        /// Set only while GetOldInfo finds an earlier published declaration; GetValue falls back to
        /// row2 only when this is true and isGet is false.
        /// </summary>
        bool isGet2 = false;
        bool isGet3 = false;
        /// <summary>
        /// Filled from GetProvinces on every full render, for the markup to build its province
        /// list.
        /// </summary>
        protected DataTable proTable = null;
        /// <summary>
        /// The declaration being edited. CanSave and the single-column getters read it, so it must
        /// be assigned before they run.
        /// </summary>
        protected DataRow row;        
        protected DataRow row2;
        protected DataRow row3;
        /// <summary>
        /// Holds the rendered HTML of the ConstructionQuality dropdown, built at the end of
        /// Page_Load and written out by the markup.
        /// </summary>
        protected string ConstructionTable="";
        /// <summary>
        /// Stays true unless a declaration is loaded by id, where CanSave replaces it; the
        /// resourceID path keeps the default.
        /// </summary>
        protected bool canSave = true;
        protected bool isAdmin = false;
        protected string isback = "";
        /// <summary>
        /// Capital figure from an earlier published declaration of the same member; stays empty
        /// when none is found.
        /// </summary>
        protected string LastYearCapital = "";
        /// <summary>
        /// Tells the getters that a load was attempted from row. It can be true while row is still
        /// null, so every getter also checks row.
        /// </summary>
        bool isGet = false;
        protected string jumptype = "";
        protected RegisterManagerLib.Resource resource;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidResourceId;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidMemberType;
       
        /// <summary>
        /// Rejects unauthenticated calls before Page_Load runs. "save", "getCity" and "postFile"
        /// need either session key and otherwise get JSON code 444 with id -1. For every other
        /// method, the base page's OnInit runs only when the session has no UserID.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];
            //判断是否有WEB跳转
            if (Request.QueryString["jumptype"] != null && Request.QueryString["jumptype"] != "")
            {
                // Page_Load reads this value again, so both lifecycle stages see the same jump
                // mode.
                jumptype = Request.QueryString["jumptype"].ToString();
            }
            else {
                jumptype = "";
            }

            isback = Request.QueryString["isback"];
            // Normalised to an empty string so the markup never receives null.
            isback = string.IsNullOrEmpty(isback) ? "" : isback;

            if (method != "postFile")
            {
                if (method == "save" || method == "getCity")
                {
                    if (Session["WEBUserID"] == null && Session["UserID"] == null)
                    {
                        Response.Clear();
                        // Response.End stops the request here, so Page_Load never runs for a
                        // rejected call.
                        Response.Write(JsonConvert.SerializeObject(new { code = 444, id = -1 }));
                        Response.End();
                    }
                }
                else
                {
                    if (Session["UserID"] == null)
                    {
                        base.OnInit(e);
                    }
                }
            }
            else if (Session["WEBUserID"] == null && Session["UserID"] == null)
            {
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = 444, id = -1 }));
                Response.End();
            }
        }
        /// <summary>
        /// Runs the id side effect first, then resolves the caller, then takes exactly one branch
        /// in the order save, postFile, id, getCity, GetCompanyMember, GetOldInfo, resourceID.
        /// Because a non-empty id wins over the later methods, a request carrying both an id and,
        /// say, method=getCity takes the id branch.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        
            this.resource = new Resource();
            string method = Request.QueryString["method"];
            string resourceId = Request.QueryString["resourceID"];
            string id = Request.QueryString["id"];
            // Runs whenever an id is present, including on save, so a save with an id calls
            // UpdateNumArea both here and after Save. The id is first mapped to its form number,
            // and UpdateNumArea is given a code preset to success.
            if (!string.IsNullOrEmpty(id))
            {
                string FormNumber = developBll.GetDevelopIdByWebRid(id);
                COSystemLib.Base.ReturnCode Code = new COSystemLib.Base.ReturnCode();
                Code.Code = ReturnCode.Success;
                developBll.UpdateNumArea(Code, FormNumber);             
            }


            string webUserId = string.Empty;
            string IsProject = Request.QueryString["IsProject"];

            // The "WEBUserID" session wins over "UserID", so a session holding both acts as the
            // member account.
            if (Request.QueryString["jumptype"] != null && Request.QueryString["jumptype"] != "") jumptype = Request.QueryString["jumptype"];
                //判断是否有WEB跳转
            if (Session["WEBUserID"] != null)
            {
                webUserId = Session["WEBUserID"].ToString();

            }
            else if (Session["UserID"] != null)
            {
                webUserId = Session["UserID"].ToString();
            }
            else
            {
                // With no session, only a web jump continues, and it does so with an empty
                // webUserId. postFile is excluded because OnInit has already rejected it.
                if (method != "postFile" && jumptype != "web")
                {
                    //此登录已过期，请重新登录
                    Response.Write(JsonConvert.SerializeObject(new { code = 445, id = id }));
                    Response.End();
                }

            }
            if (method == "save")
            {
                COSystemLib.Base.ReturnCode o_code;
                // WEBUserID is not declared in this class and is not the local webUserId.
                Util.SetService(2, COSystemLib.Base.PublicFuction.CNullToInt(WEBUserID));
                Response.Clear();
                RegisterManager.Activity.WebResourceActivity webResAct = new RegisterManager.Activity.WebResourceActivity();
                //判断该活动资源的发展商是否已经申报
                if (string.IsNullOrEmpty(id))
                {
                    // A new declaration may take its resource from the query or from the posted
                    // form. If this user already has an activity for that resource, the save is
                    // refused with 445, which keeps one declaration per user and resource.
                    if (string.IsNullOrEmpty(resourceId))
                    {
                        resourceId = Request.Form["resourceID"];
                    }
                    DataTable dt = webResAct.GetWebResourceActivity(webUserId, resourceId);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        //发展商已经申报,无法进行保存操作！
                        Response.Write(JsonConvert.SerializeObject(new { code = 445, id = id }));
                        Response.End();
                    }
                }
                else
                {
                    DataTable own = developBll.GetByResourceId(id);
                    // For an existing id, a member may save only a record whose CreateUserID
                    // equals their own id; otherwise code -1 is returned. Administrators skip the
                    // check, and so does an id with no stored row.
                    if (Session["WEBUserID"] != null && Session["UserID"] == null && own.Rows.Count > 0 && PublicFuction.CNullToStr(own.Rows[0]["CreateUserID"]) != Session["WEBUserID"].ToString())
                    {
                        Response.Write(JsonConvert.SerializeObject(new { code = -1, id = id }));
                        Response.End();
                    }
                }

                string CompanyInfo = Request.Form["CompanyInfo"];
                // id is passed by ref, so for a new declaration Save fills it in. The
                // UpdateNumArea, CopyProject and JSON reply that follow then all use the new id.
                o_code = developBll.Save(Request.Form, ref id, webUserId);    
                
                
                //员工表新建的时候如果没有数据，则新建一条
                developBll.UpdateNumArea(o_code, id);

                // "1" and "2" both copy projects, with the flag passed through to CopyProject; any
                // other IsProject value skips the copy.
                if (IsProject == "1")//确实是否需要添加项目
                {
                    developBll.CopyProject(webUserId, developBll.GetDevelopIdByWebRid(id), IsProject);
                }
                else if (IsProject == "2")
                {
                    developBll.CopyProject(webUserId, developBll.GetDevelopIdByWebRid(id), IsProject);
                }
                // The client gets Save's own result code, even if the later steps ran.
                Response.Write(JsonConvert.SerializeObject(new { code = o_code.Code, id = id }));
                Response.End();
            }
            else if (method == "postFile")
            {
                // Any of the four files may be missing; Request.Files yields null for a key that
                // was not posted.
                System.Web.HttpPostedFile file1 = Request.Files["fileCompanyInfo"];//企业介绍文件             
                System.Web.HttpPostedFile file2 = Request.Files["fileSatisfied"];//企业服务满意证书  
                System.Web.HttpPostedFile file3 = Request.Files["fileBank"];//银行对账单
                System.Web.HttpPostedFile file4 = Request.Files["fileLogo"];//带中文名的logo

                // One extension value serves every present file. For example, fileName1 "docx"
                // with fileCompanyInfo and fileBank both posted gives exname1 = exname3 = "docx",
                // and exname2 and exname4 stay empty.
                string filename = Request.Form["fileName1"];//1是企业介绍文件附件名称  2是企业服务满意证书  3未银行对账单  4是带中文名的logo
                //文件扩展名判断           
                string exname1 = file1 != null ? filename : "";
                string exname2 = file2 != null ? filename : "";
                string exname3 = file3 != null ? filename : "";
                string exname4 = file4 != null ? filename : "";

                bool success = true;//文件扩展名和大小格式正确，可以上传文件

                Response.Clear();

                // The checks run in order and only the first failure is reported: company info
                // must be doc or docx, the logo must be jpg or jpeg, and files 2 and 3 must pass
                // IsSafeUploadExt.
                if (exname1 != "" && exname1 != "doc" && exname1 != "docx")
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'企业介绍信息后缀名有误！'}"));
                    success = false;
                }
                else if (exname4 != "" && exname4 != "jpg" && exname4 != "jpeg")
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'带中文名称企业logo后缀名有误！'}"));
                    success = false;
                }
                else if (!SelraTra.Common.Util.IsSafeUploadExt(exname2) || !SelraTra.Common.Util.IsSafeUploadExt(exname3))
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'上传文件后缀名有误！'}"));
                    success = false;
                }
                else
                {
                    // 10 × 1024 × 1024 = 10,485,760 bytes, checked per file with a strict
                    // greater-than, so a file of exactly 10 MB is accepted. Sizes are checked only
                    // after every extension passed.
                    int fileConentLenth = 10 * 1024 * 1024;//文件大小数量小于10M
                    if ((file1 != null && file1.ContentLength > fileConentLenth) || (file2 != null && file2.ContentLength > fileConentLenth) || (file3 != null && file3.ContentLength > fileConentLenth) || (file4 != null && file4.ContentLength > fileConentLenth))
                    {
                        Response.Write(GetUTF8FileName("{code:-1,message:'上传文件不允许超过10Ｍ！'}"));
                        success = false;
                    }
                }

                // Covers failures while saving to disk; any exception turns into the generic
                // upload-failed message instead of a partial success reply.
                try
                {
                    if (success)
                    {
                        // A shared prefix of a 14-digit timestamp and a 32-hex-digit GUID, so the
                        // files of one request stay grouped. The suffixes _1 to _4 tell the slots
                        // apart, for example prefix + "_3.pdf" for the bank statement.
                        string subjectstr = System.DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N");
                        string filename1 = "", filename2 = "", filename3 = "", filename4 = "";
                        if (exname1 != "")
                        {
                            filename1 = subjectstr + "_1." + exname1;
                            // Files go under TrainingReg/upload in the application's physical
                            // folder, named only by the generated prefix, the slot suffix and the
                            // posted extension.
                            file1.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + filename1);
                        }
                        if (exname2 != "")
                        {
                            filename2 = subjectstr + "_2." + exname2;
                            file2.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + filename2);
                        }
                        if (exname3 != "")
                        {
                            filename3 = subjectstr + "_3." + exname3;
                            file3.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + filename3);
                        }
                        if (exname4 != "")
                        {
                            filename4 = subjectstr + "_4." + exname4;
                            file4.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + filename4);
                        }
                        // Slots without a file report an empty name. Keys are unquoted and values
                        // single-quoted, so the client must read this as a JavaScript object
                        // literal.
                        Response.Write("{code:1,message:'success',CompanyInfoFile:'" + filename1 + "',fileSatisfied:'" + filename2 + "',BankFile:'" + filename3 + "',LogoFile:'" + filename4 + "' }");                        
                    }
                }
                catch (System.Exception)
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'上传文件失败！'}"));
                }
                // Reached after a success, a validation message or a save failure, so every
                // postFile request ends here without rendering the page.
                Response.End();
            }
            else if (!string.IsNullOrEmpty(id))
            {
                #region 
                // Set before the lookup, so a missing record still counts as loaded and the
                // getters return their empty or default values.
                isGet = true;

                //获得数据库数据信息，并绑定表格输入框
                DataTable dt = developBll.GetByResourceId(id);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    row = dt.Rows[0];
                    //判断如果是会员进根据CreateUserID判断是否是自己申报的
                    if (Session["WEBUserID"] != null && Session["UserID"] == null && PublicFuction.CNullToStr(row["CreateUserID"]) != Session["WEBUserID"].ToString())
                    {
                        string subapp = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + subapp + "/TrainingReg'");
                        Response.Write("</script>");
                        Response.End();
                    }
                    else
                    {
                        // CanSave reads row's status for members, so it runs only after row is
                        // assigned.
                        if (Session["UserID"] != null)
                        {
                            this.isAdmin = true;
                        }
                        canSave = this.CanSave;
                    }
                    hidID.Value = row["ID"].ToString();

                    #region
                    // Picks the newest published declaration (status 5) of the same MemberID whose
                    // creation year is two years before the current year, and takes its
                    // YearCapital. MemberID is converted to an integer before it is joined into
                    // the query.
                    string yearcapital = "select b.YearCapital from Register_CompanyDeveloperInfo B \r\n                                left join Register_WebResourceActivity C on B.WebResourceActivityID = C.ID\r\n                                where c.memberid = " + PublicFuction.CNullToInt(dt.Rows[0]["MemberID"]) + "    and CONVERT(varchar(4), B.CreateDate, 120)= YEAR(GETDATE()) - 2   and status = 5\r\n                                order by C.CreateDate desc ";

                    DataTable dtyearCapital = new DataTable();
                    COSystemLib.DataSource.Query(yearcapital, null, dtyearCapital);
                    // With no matching row, LastYearCapital keeps its empty value.
                    if (dtyearCapital.Rows.Count > 0)
                    {
                        LastYearCapital = dtyearCapital.Rows[0][0].ToString();
                    }
                    #endregion
                } 
                #endregion
            }
            else if (method == "getCity")
            {
                #region 
                // Reached only without an id; an empty or null table gives an empty response.
                string pName = Request.Form["pName"];
                DataTable dt = developBll.GetCitys(pName);
                System.Text.StringBuilder str = new System.Text.StringBuilder("");
                if (dt != null && dt.Rows != null)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        // The city name serves as both the option value and its label.
                        str.AppendFormat("<option value='{0}'>{0}</option>",  row["City"]);
                    }
                }
                Response.Clear();
                Response.Write(str.ToString());
                Response.End();
                #endregion
            }
            else if(method=="GetCompanyMember")
            {
                #region 
                // Falls back to "0" only on a web jump with no session, since every other caller
                // without a session has already been stopped.
                string webUserId0 = "0";
                if (Session["WEBUserID"] != null || Session["UserID"] != null)
                {
                    webUserId0 = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                }
                DataTable dt = cmBll.GetCompanyMember(webUserId0);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    isGet3 = true;
                    isGet2 = false;
                    // Renames the column so the client sees the field name the form uses; the
                    // member table must contain ManagerMobile.
                    dt.Columns["ManagerMobile"].ColumnName = "MobilePhone";
                    row3 = dt.Rows[0];
                    System.Text.StringBuilder str = new System.Text.StringBuilder("");
                    // Writes "name§value" pairs joined by "∮", and TrimEnd drops the final
                    // separator. For example, columns CompanyName "A" and MobilePhone "1" give
                    // "CompanyName§A∮MobilePhone§1".
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        if (dt.Columns[i].ColumnName == "FoundDate")
                        {
                            // FoundDate is cut to yyyy-MM-dd. DateTime.Parse throws on an empty
                            // value, so the member row needs a parseable date.
                            str.AppendFormat(dt.Columns[i].ColumnName + "§" + DateTime.Parse(dt.Rows[0][i].ToString()).ToString("yyyy-MM-dd") + "∮");
                            continue;
                        }
                        str.AppendFormat(dt.Columns[i].ColumnName + "§" + dt.Rows[0][i].ToString() + "∮");
                    }
                    Response.Clear();
                    Response.Write(str.ToString().TrimEnd('∮'));
                    Response.End();
                }
                else
                {
                    // An empty body tells the client that no member profile exists.
                    Response.Clear();
                    Response.Write("");
                    Response.End();
                }
                #endregion    
            }
            else if (method == "GetOldInfo")
            {
                #region 
                // Prefills a new declaration: first from the newest published declaration with the
                // member's company name, otherwise from the member profile. A one-character prefix
                // tells the client which source was used.
                string webUserId0 = "0";
                if (Session["WEBUserID"] != null || Session["UserID"] != null)
                {
                    webUserId0 = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                }
                DataTable dt = cmBll.GetCompanyMember(webUserId0);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    isGet3 = true;
                    isGet2 = false;
                    dt.Columns["ManagerMobile"].ColumnName = "MobilePhone";
                    row3 = dt.Rows[0];


                    // Matches by company name alone, with single quotes doubled inside the SQL
                    // string literal; "top 1" with the descending CreateDate keeps only the newest
                    // published match.
                    string sql = "select top 1 * from Register_CompanyDeveloperInfo B \r\n\t                            left join Register_WebResourceActivity C on B.WebResourceActivityID=C.ID\r\n\t                            where C.status=5 and  B.CompanyName ='" + PublicFuction.CNullToStr(row3["CompanyName"]).Replace("'", "''") + "' order by C.CreateDate desc";


                    DataSet ds = new DataSet();
                    COSystemLib.DataSource.Query(sql, ds);
                    if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        // row2 now holds the earlier declaration. The flags mark it as the source,
                        // though this branch ends the response before any getter runs.
                        isGet2 = true;
                        isGet3 = false;
                        row2 = ds.Tables[0].Rows[0];
                        System.Text.StringBuilder str = new System.Text.StringBuilder("");
                        for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
                        {
                            if (ds.Tables[0].Columns[i].ColumnName == "FoundDate")
                            {
                                str.AppendFormat(ds.Tables[0].Columns[i].ColumnName + "§" + DateTime.Parse(ds.Tables[0].Rows[0][i].ToString()).ToString("yyyy-MM-dd") + "∮");
                                continue;
                            }
                            else if (ds.Tables[0].Columns[i].ColumnName == "IsApplyGood")
                            {
                                // IsApplyGood is always sent as "0" so the prefilled form never
                                // carries the earlier value.
                                str.AppendFormat(ds.Tables[0].Columns[i].ColumnName + "§" + "0" + "∮");
                                continue;
                            }
                            str.AppendFormat(ds.Tables[0].Columns[i].ColumnName + "§" + ds.Tables[0].Rows[0][i].ToString() + "∮");
                        }
                        Response.Clear();
                        // Prefix "1" marks data copied from an earlier published declaration.
                        Response.Write("1" + str.ToString().TrimEnd('∮'));
                        Response.End();
                    }
                    else
                    {
                        System.Text.StringBuilder str = new System.Text.StringBuilder("");
                        for (int i = 0; i < dt.Columns.Count; i++)
                        {
                            if (dt.Columns[i].ColumnName == "FoundDate")
                            {
                                str.AppendFormat(dt.Columns[i].ColumnName + "§" + DateTime.Parse(dt.Rows[0][i].ToString()).ToString("yyyy-MM-dd") + "∮");
                                continue;
                            }
                            else if (dt.Columns[i].ColumnName == "IsApplyGood")
                            {
                                str.AppendFormat(dt.Columns[i].ColumnName + "§" + "0" + "∮");
                                continue;
                            }
                            str.AppendFormat(dt.Columns[i].ColumnName + "§" + dt.Rows[0][i].ToString() + "∮");
                        }
                        Response.Clear();
                        // Prefix "2" marks data taken from the member profile, in the same pair
                        // format and with the same FoundDate and IsApplyGood handling.
                        Response.Write("2" + str.ToString().TrimEnd('∮'));
                        Response.End();
                    }
                }
                else
                {
                    Response.Clear();
                    Response.Write("");
                    Response.End();
                }
                #endregion    
            }
            else if (!string.IsNullOrEmpty(resourceId))
            {
                #region 
                // Opens the form for a resource: if this user already has an activity for it, that
                // activity's declaration is loaded into row. Otherwise isGet stays false and the
                // getters return defaults.
                RegisterManager.Activity.WebResourceActivity webResAct = new RegisterManager.Activity.WebResourceActivity();
                DataTable dt = webResAct.GetWebResourceActivity(webUserId, resourceId);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    System.Data.DataTable dtt = developBll.GetByResourceId(PublicFuction.CNullToStr(dr["ID"]));
                    //获得数据库数据信息，并绑定表格输入框       
                    if (dtt != null && dtt.Rows != null && dtt.Rows.Count > 0)
                    {
                        DataRow drt = dtt.Rows[0];                      
                        isGet = true;
                        row = drt;
                        hidID.Value = row["ID"].ToString();
                    }
                }

                // Fills the hidden company name and member type from the caller's member profile
                // when one exists.
                if (string.IsNullOrEmpty(id))
                {
                    string webUserId0 = "0";
                    if (Session["WEBUserID"] != null || Session["UserID"] != null)
                    {
                        webUserId0 = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                    }
                    dt = cmBll.GetCompanyMember(webUserId0);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        hidCompanyName.Value = PublicFuction.CNullToStr(dt.Rows[0]["CompanyName"]);
                        hidMemberType.Value = PublicFuction.CNullToStr(dt.Rows[0]["MemberType"]);
                    }
                }
                #endregion
            }

            //获取省份数据源
            proTable = developBll.GetProvinces();
            // The dropdown is built off-page and rendered to a string. It runs after row is loaded
            // so GetValue can preselect the saved ConstructionQuality.
            System.Web.UI.WebControls.DropDownList ddlu = new DropDownList();
            ddlu.ID = "ConstructionQuality";
            ddlu.Attributes.Add("name", "ConstructionQuality");
            new COSystemLib.BindData("10400568", ddlu, 7, GetValue("ConstructionQuality"));
            System.IO.StringWriter swr = new System.IO.StringWriter();
            HtmlTextWriter hwr = new HtmlTextWriter(swr);
            ddlu.RenderControl(hwr);

            ConstructionTable = swr.ToString();

            // Echoes the query value back, which is null when the request had no resourceID.
            hidResourceId.Value = resourceId;
        }
        /// <summary>
        /// For administrators, returns the Modify right of the Authorization object built for
        /// "107515". For members, returns true only while row's status is not 2, 3 or 5 and a
        /// WEBUserID is in the session. The member path reads row, so it needs an assigned row with
        /// a status column.
        /// </summary>
        private bool CanSave
        {
            //用户，判断登录用户的帐号和状态
            get
            {
                if (Session["UserID"] != null)
                {
                    COSystemLib.Base.Authorization Authorization = new COSystemLib.Base.Authorization("107515");
                    return Authorization.Modify;
                }
                else
                {
                    string status = COSystemLib.Base.PublicFuction.CNullToStr(row["status"]);//WebResourceActivity表status状态
                    //2评价初审，3专家初审，5终审公布的状态不能再修改了，反回false
                    return ((status != "2" && status != "3" && status != "5" && Session["WEBUserID"] != null));
                }
            }
        }

        /// <summary>
        /// 解决上传文件名乱码
        /// </summary>
        /// <param name="fileName"></param>
        string GetUTF8FileName(string fileName)
        {
            // Encodes the text with Encoding.Default, treats those bytes as UTF-8 and converts
            // them to Encoding.Default, then decodes the result with Encoding.Default. Any
            // exception returns the input unchanged.
            try
            {
                byte[] utf8 = System.Text.Encoding.Convert(System.Text.Encoding.UTF8, System.Text.Encoding.Default, System.Text.Encoding.Default.GetBytes(fileName));
                System.IO.Stream stream = new System.IO.MemoryStream(utf8);
                System.IO.StreamReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.Default);
                fileName = reader.ReadToEnd();
                reader.Close();
                reader.Dispose();
            }
            catch (Exception)
            {
            }
            return fileName;
        }

        /// <summary>
        /// Returns "1995-01-01" when nothing is loaded, when row is null or when the column is
        /// empty; otherwise returns the value as formatted by CNullToDateString.
        /// </summary>
        protected string GetDateValue(string colName)
        {

            //判断是否我加载完成，并且查询的表数据没有数据，信息为空
            if (isGet)
            {
                if (row != null)
                {//如果值为空，则返回初始化日期
                    if (string.IsNullOrEmpty(PublicFuction.CNullToStr(row[colName])))
                    {
                        return "1995-01-01";
                    };

                    return PublicFuction.CNullToDateString(row[colName]);
                } 
            }

            return "1995-01-01";
        }

        /// <summary>
        /// Returns "" unless row was loaded, otherwise the column's decimal value formatted with
        /// "G0".
        /// </summary>
        protected string GetDecCalue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToDec(row[colName]).ToString("G0");
                }
            }
            return "";
        }
        /// <summary>
        /// With isGet, reads only row, and a column missing from row throws. Without isGet, reads
        /// row2 only when isGet2 is set and the column exists, so the result is "" in every other
        /// case.
        /// </summary>
        protected string GetValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                string value = "";
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            value = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
                return value;

            }

            return "";
        }
        /// <summary>
        /// type picks the fallback: 1 gives "0", 2 gives "0.00", anything else "". From row, only a
        /// non-empty value replaces it; for example type 2 with an empty column returns "0.00".
        /// From row2, the column's converted value replaces it whenever the column exists.
        /// </summary>
        protected string GetValue(string colName, int type)
        {
            string Zero = "";
            if (type == 1)
            {
                Zero = "0";
            }
            else if (type == 2)
            {
                Zero = "0.00";
            }
            if (isGet)
            {
                if (row != null)
                {
                    if (PublicFuction.CNullToStr(row[colName]).Length > 0)
                        return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            Zero = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
            }

            return Zero;
        }
    }
}
