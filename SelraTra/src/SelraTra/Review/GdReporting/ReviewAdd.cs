/*
 * An ASP.NET page for creating and editing a company developer record tied to a web resource
 * activity, with its behaviour chosen by the "method" query value. OnInit reads "jumptype" to
 * decide which session key identifies the caller: "web" callers use Session["UserID"] and everyone
 * else uses Session["WEBUserID"]. Page_Load either answers an AJAX call and ends the response
 * (save, postFile, GetCompanyMember, GetOldInfo) or loads a record for rendering. Loading fills
 * the shared flags isGet and isGet2 and the rows row, row2 and rowMember. The protected GetValue,
 * GetValue1, GetDateValue, GetDecCalue and GetOtherContact helpers read those fields, so they give
 * meaningful results only after Page_Load has run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib;
using RegisterManager.Activity;
using RegisterManagerLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Xml.Linq;
using SelraTra.Common;
using Newtonsoft.Json;
using System.Collections;
using RegisterManager.CompanyMember;
using System.Text;

namespace SelraTra.Review.GdReporting
{
    public class ReviewAdd : BasePage
    {

        /// <summary>
        /// Business object for developer records, used for lookup by resource id, saving, project
        /// copying and member type.
        /// </summary>
        CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        CompanyMember cmBll = new CompanyMember();
        /// <summary>
        /// "0" is the "no resource" value, and every branch below treats it the same as an empty
        /// value.
        /// </summary>
        protected string resourceID = "0";
        /// <summary>
        /// isGet2 makes the value helpers read row2 when isGet is false; isGet3 is set next to it
        /// in the AJAX branches.
        /// </summary>
        bool isGet2 = false;
        bool isGet3 = false;
        /// <summary>
        /// The developer record chosen in Page_Load. The helpers read it only while isGet is true.
        /// </summary>
        protected DataRow row;
        /// <summary>
        /// The current user's first company member row. It is set only when neither id nor
        /// resourceID is given, and it is read by GetOtherContact and by GetValue1 with type "0".
        /// </summary>
        protected DataRow rowMember;
        /// <summary>
        /// The newest matching developer record found by GetOldInfo. The helpers fall back to it
        /// when isGet2 is true.
        /// </summary>
        protected DataRow row2;
        protected DataRow row3;
        /// <summary>
        /// Becomes true once Page_Load has picked a record, and it switches every value helper over
        /// to row.
        /// </summary>
        private bool isGet = false;
        protected string isback = "";
        protected DataTable proTable = null;
        protected string ConstructionTable = "";
        /// <summary>
        /// Stays true unless an owned record is loaded, in which case it is replaced by CanSave.
        /// </summary>
        protected bool canSave=true;
        protected bool isAdmin = false;
        protected Resource resource;
        protected string jumptype = "";
        COSystemLib.Ado.SystemParamValue pBll = new COSystemLib.Ado.SystemParamValue();
        /// <summary>
        /// The member type table, looked up at the start of Page_Load from RealMemberType.
        /// </summary>
        protected DataTable mDt;
        protected global::SelraTra.UserControl.LeftMenu LeftMenu1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidResourceId;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidMemberType;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyMemberID;
        protected override void OnInit(EventArgs e)
        {
            // The same key is read again in Page_Load, which does the actual dispatch.
            string method = Request.QueryString["method"];

            if (!string.IsNullOrEmpty(Request.QueryString["jumptype"]))
            {

                jumptype = Request.QueryString["jumptype"].ToString();
            }
            isback = Request.QueryString["isback"];
            // Turns a missing query value into "" so the markup can use isback without a null
            // check.
            isback = string.IsNullOrEmpty(isback) ? "" : isback;

            // For non-web callers, base.OnInit runs only when Session["WEBUserID"] is absent.
            if (jumptype != "web")
            {
                if (Session["WEBUserID"] == null)
                {
                    base.OnInit(e);
                }
            }
            else
            {
                // A web caller with no Session["UserID"] receives only a plain message, and the
                // response stops there.
                if (Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.Write("请勿非法登录！");
                    Response.End();
                }
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs before any branch. RealMemberType reads Session["WEBUserID"] when no
            // jumptype is given.
            mDt = pBll.GdDevelopGetMemberType(this.RealMemberType);
            string UserID = string.Empty;
            string id = Request.QueryString["id"];
            // The caller id comes from the same session key that OnInit checked for this jumptype.
            if (this.jumptype == "web")
            {
                UserID = Session["UserID"].ToString();
            }
            else
            {
                UserID = Session["WEBUserID"].ToString();
            }
            string member = Request.QueryString["member"];
            resource = new Resource();
            string method = Request.QueryString["method"];

            // An empty or missing resourceID becomes "0".
            this.resourceID = string.IsNullOrEmpty(Request.QueryString["resourceID"]) ? "0" : Request.QueryString["resourceID"];
            string IsProject = Request.QueryString["IsProject"];
            // Save branch: it writes a JSON reply and ends the response, so nothing after it runs.
            if (method == "save")
            {
                // Called with the caller id converted to an integer before any record checks.
                SelraTra.Common.Util.SetService(2, PublicFuction.CNullToInt(UserID));

                Response.Clear();
                RegisterManager.Activity.WebResourceActivity webresourceactivityBll = new RegisterManager.Activity.WebResourceActivity();
                // New record (no id): if the query has no resourceID, it is taken from the posted
                // form. A non-web caller who already has an activity for that resource gets code
                // 445 and never reaches GdSave.
                if (string.IsNullOrEmpty(id))
                {
                    if (string.IsNullOrEmpty(resourceID)||this.resourceID=="0")
                    {
                        this.resourceID = string.IsNullOrEmpty(Request.Form["resourceID"])?"0" : Request.Form["resourceID"];
                    }
                    DataTable webresourceactivityDt = webresourceactivityBll.GetWebResourceActivity(UserID, this.resourceID);
                    if (webresourceactivityDt != null && webresourceactivityDt.Rows != null && webresourceactivityDt.Rows.Count > 0
                        && this.jumptype != "web")
                    {
                        Response.Write(JsonConvert.SerializeObject(new { code = 445, message = id }));
                        Response.End();
                    }
                }
                else
                {
                    // Existing record: for a non-web caller the stored CreateUserID must match.
                    // Otherwise the reply is code -1. If the id has no record, the lookup returns
                    // no rows and the save still goes ahead.
                    DataTable own = developBll.GetByResourceId(id);
                    if (this.jumptype != "web" && own.Rows.Count > 0 && PublicFuction.CNullToStr(own.Rows[0]["CreateUserID"]) != UserID)
                    {
                        Response.Write(JsonConvert.SerializeObject(new { code = -1, message = id }));
                        Response.End();
                    }
                }
                // id is passed by ref, so after the call it holds whatever id GdSave reports. That
                // value goes into hidID, drives the project copy and is sent back as message.
                var returnCode=developBll.GdSave(Request.Form,ref id,UserID);

                this.hidID.Value = id;
                // IsProject "1" and "2" make the same call and pass the flag through. Any other
                // value skips the copy.
                if (IsProject== "1")
                {
                    developBll.CopyProject(UserID, developBll.GetDevelopIdByWebRid(id), IsProject);
                }
                else if(IsProject == "2")
                {
                    developBll.CopyProject(UserID, developBll.GetDevelopIdByWebRid(id), IsProject);
                }
                Response.Write(JsonConvert.SerializeObject(new { code = returnCode.Code, message = id }));
                Response.End();
            }
            else if (method == "postFile")
            {
                // Upload branch: takes up to four named files and saves them under one shared
                // generated prefix.
                System.Web.HttpPostedFile fileCompanyInfo = Request.Files["fileCompanyInfo"];
                System.Web.HttpPostedFile fileSatisfied = Request.Files["fileSatisfied"];
                System.Web.HttpPostedFile fileBank = Request.Files["fileBank"];
                System.Web.HttpPostedFile fileLogo = Request.Files["fileLogo"];
                // Every file's extension comes from the single form field fileName1. It is used
                // only when that file is present. For example, if the company info file and the
                // logo are both sent with fileName1 "doc", the first check passes but the logo
                // check fails.
                string fileName1 = Request.Form["fileName1"];
                string fileType1 = fileCompanyInfo != null ? fileName1 : "";
                string fileType2 = fileSatisfied != null ? fileName1 : "";
                string fileType3 = fileBank != null ? fileName1 : "";
                string fileType4 = fileLogo != null ? fileName1 : "";
                bool isSize = true;
                Response.Clear();
                // These checks form an else-if chain, so only the first failing message is
                // written. The size check runs only when every extension check has passed.
                if (fileType1 != "" && fileType1 != "doc" && fileType1 != "docx")
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'企业介绍信息后缀名有误！'}"));
                    isSize = false;
                }
                else if (fileType4 != "" && fileType4 != "jpg" && fileType4 != "jpeg")
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'带中文名称企业logo后缀名有误！'}"));
                    isSize = false;
                }
                else if (!SelraTra.Common.Util.IsSafeUploadExt(fileType2) || !SelraTra.Common.Util.IsSafeUploadExt(fileType3))
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'上传文件后缀名有误！'}"));
                    isSize = false;
                }
                else {
                    // 10485760 bytes is 10 × 1024 × 1024. A file that was not sent passes its part
                    // of the test.
                    int maxSize = 10485760;
                    if (!((fileCompanyInfo == null || fileCompanyInfo.ContentLength <= maxSize)
                        && (fileSatisfied == null || fileSatisfied.ContentLength <= maxSize)
                        && (fileBank==null||fileBank.ContentLength<=maxSize)
                        && (fileLogo==null||fileLogo.ContentLength<=maxSize)))
                    {
                        Response.Write(GetUTF8FileName("{code:-1,message:'上传文件不允许超过10Ｍ！'}"));
                        isSize = false;
                    }
                }
                try
                {
                    // isSize is false after any validation failure. In that case the error text
                    // already written is the whole reply.
                    if (isSize)
                    {
                        // The prefix is a yyyyMMddHHmmss timestamp followed by a 32-digit hex GUID
                        // with no hyphens. Suffixes _1 to _4 plus the extension tell the four
                        // files apart.
                        string employeeid = DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N");
                        string str1 = "";
                        string str2="";
                        string str3 = "";
                        string str4 = "";

                        if (fileType1 != "")
                        {
                            str1 = employeeid + "_1." + fileType1;
                            // Files are written under the application's physical root in
                            // TrainingReg/upload.
                            fileCompanyInfo.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + str1);
                        }
                        if (fileType2 != "")
                        {
                            str2 = employeeid + "_2." + fileType2;
                            fileSatisfied.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + str2);
                        }
                        if (fileType3 != "")
                        {
                            str3= employeeid + "_3." + fileType3;
                            fileBank.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + str3);
                        }
                        if (fileType4 != "")
                        {
                            str4 = employeeid + "_4." + fileType4;
                            fileLogo.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + str4);

                        }
                        // The reply is a JavaScript-style object with unquoted keys and
                        // single-quoted values. Each file that was not uploaded reports an empty
                        // name.
                        Response.Write("{code:1,message:'success',CompanyInfoFile:'"+str1+"',fileSatisfied:'"+str2
                            +"',BankFile:'"+str3+"',LogoFile:'"+str4+"' }");
                    }
                }
                catch (Exception ep)
                {
                    // Any exception during saving writes the failure message. Files saved before
                    // the exception are not removed here.
                    Response.Write(GetUTF8FileName("{code:-1,message:'上传文件失败！'}")); 
                }
                Response.End();
            }
            else if (!string.IsNullOrEmpty(id) || !string.IsNullOrEmpty(UserID))
            {
                isGet = true;
                DataTable dt = null;
                // Lookup order: an explicit id first, then a real resourceID for this user, then
                // the "member" query value.
                if (string.IsNullOrEmpty(id))
                {
                    if (!string.IsNullOrEmpty(resourceID) && resourceID != "0")
                    {
                        dt = this.developBll.GetByResource(resourceID, UserID);
                    }
                    else
                    {
                        // This is the only place rowMember is filled, which is why GetOtherContact
                        // and GetValue1 with type "0" produce output only on this path.
                        DataTable memberDt = cmBll.GetCompanyMember(UserID);
                        this.rowMember = memberDt.Rows.Count == 0 ? null : memberDt.Rows[0];
                        dt = this.developBll.GetBymemberid(member);
                    }
                }
                else
                {
                    dt = developBll.GetByResourceId(id);
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    row = dt.Rows[0];
                    // A non-web caller who did not create the record gets an alert script and a
                    // redirect to TrainingReg. Response.End keeps the page from rendering.
                    if (!string.IsNullOrEmpty(UserID) && PublicFuction.CNullToStr(row["CreateUserID"]) != UserID && this.jumptype != "web")
                    {
                        // An application mounted at "/" becomes "", so the redirect URL does not
                        // start with "//".
                        string appPath = this.Request.ApplicationPath == "/" ? "" : this.Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + appPath + "/TrainingReg'");
                        Response.Write("</script>");
                        Response.End();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(UserID))
                        {
                            // Set whenever a caller id exists and the ownership check passed.
                            this.isAdmin = true;
                        }
                        // CanSave reads row["status"], which is why it is evaluated only after row
                        // has been assigned.
                        this.canSave = this.CanSave;
                    }
                    this.hidID.Value = row["ID"].ToString();
                }

            }
            else
            {
                if (method == "GetCompanyMember")
                {
                    // The caller id prefers WEBUserID, then UserID, and falls back to "0" when
                    // neither is set.
                    string uid = "0";
                    if (Session["WEBUserID"]!=null||Session["UserID"]!=null)
                    {
                        uid = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString():Session["UserID"].ToString();
                    }
                    DataTable memberDt = cmBll.GetCompanyMember(uid);
                    if (memberDt != null && memberDt.Rows != null && memberDt.Rows.Count > 0)
                    {
                        this.isGet3 = true;
                        this.isGet2 = false;
                        // Renaming the column before serialising means the client receives the
                        // ManagerMobile value under the key MobilePhone.
                        memberDt.Columns["ManagerMobile"].ColumnName = "MobilePhone";
                        this.row3 = memberDt.Rows[0];
                        // The reply is "name§value" pairs joined by ∮, with the trailing ∮ trimmed
                        // off. For example: CompanyName§X∮MobilePhone§Y.
                        StringBuilder returnstr = new StringBuilder("");
                        for (int i = 0; i < memberDt.Columns.Count; i++)
                        {
                            // FoundDate is rewritten as yyyy-MM-dd, and an empty value stays
                            // empty.
                            if (memberDt.Columns[i].ColumnName == "FoundDate") 
                            returnstr.AppendFormat(memberDt.Columns[i].ColumnName + "§" + (string.IsNullOrEmpty(memberDt.Rows[0][i].ToString()) ? "" : DateTime.Parse(memberDt.Rows[0][i].ToString()).ToString("yyyy-MM-dd")) + "∮");
                            else
                                returnstr.AppendFormat(memberDt.Columns[i].ColumnName + "§" + memberDt.Rows[0][i].ToString() + "∮");
                        }
                        Response.Clear();
                        Response.Write(returnstr.ToString().TrimEnd('∮'));
                        Response.End();
                    }
                    else
                    {
                        Response.Clear();
                        // An empty body tells the client that no company member was found.
                        Response.Write("");
                        Response.End();
                    }
                }
                else if(method== "GetOldInfo")
                {
                    string uid = "0";
                    if (Session["WEBUserID"] != null || Session["UserID"] != null)
                    {
                        uid = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                    }
                    DataTable memberDt = cmBll.GetCompanyMember(uid);
                    if (memberDt != null && memberDt.Rows != null && memberDt.Rows.Count > 0)
                    {
                        this.isGet3 = true;
                        this.isGet2 = false;
                        memberDt.Columns["ManagerMobile"].ColumnName = "MobilePhone";
                        this.row3 = memberDt.Rows[0];
                        // Finds the most recent developer record, by activity CreateDate, that has
                        // the member's company name and activity status 5. Single quotes in the
                        // name are doubled so the literal stays intact.
                        string sql = @"select top 1 * from Register_CompanyDeveloperInfo B 
	                            left join Register_WebResourceActivity C on B.WebResourceActivityID=C.ID
	                            where C.status=5 and  B.CompanyName ='" + this.row3["CompanyName"].ToString().Replace("'", "''") + "' order by C.CreateDate desc";
                        DataSet ds = new DataSet();
                        COSystemLib.DataSource.Query(sql, ds);
                        // The reply starts with "1" when an earlier developer record was found and
                        // with "2" when only member data is returned. Both use the § and ∮ format.
                        if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            this.isGet2 = true;
                            this.isGet3 = false;
                            this.row2 = ds.Tables[0].Rows[0];
                            StringBuilder returnstr = new StringBuilder("");
                            for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
                            {
                                if (ds.Tables[0].Columns[i].ColumnName == "FoundDate")
                                {
                                    returnstr.AppendFormat(ds.Tables[0].Columns[i].ColumnName + "§" + 
                                        DateTime.Parse(ds.Tables[0].Rows[0][i].ToString()).ToString("yyyy-MM-dd") + "∮");
                                }
                                else if (ds.Tables[0].Columns[i].ColumnName == "IsApplyGood")
                                {
                                    // IsApplyGood is always reported as 0, whatever the stored
                                    // value is.
                                    returnstr.AppendFormat(ds.Tables[0].Columns[i].ColumnName + "§0∮");
                                }
                                else 
                                    returnstr.AppendFormat(ds.Tables[0].Columns[i].ColumnName + "§" + ds.Tables[0].Rows[0][i].ToString() + "∮");
                            }
                            Response.Clear();
                            Response.Write("1" + returnstr.ToString().TrimEnd('∮'));
                            Response.End();
                        }
                        else
                        {
                            StringBuilder returnstr = new StringBuilder("");
                            for (int i = 0; i < memberDt.Columns.Count; i++)
                            {
                                if (memberDt.Columns[i].ColumnName == "FoundDate")
                                    returnstr.AppendFormat(memberDt.Columns[i].ColumnName + "§" + (string.IsNullOrEmpty(memberDt.Rows[0][i].ToString()) ? "" : DateTime.Parse(memberDt.Rows[0][i].ToString()).ToString("yyyy-MM-dd")) + "∮");
                                else if (memberDt.Columns[i].ColumnName == "IsApplyGood")
                                {
                                    returnstr.AppendFormat(memberDt.Columns[i].ColumnName + "§0∮");
                                }
                                else
                                    returnstr.AppendFormat(memberDt.Columns[i].ColumnName + "§" + memberDt.Rows[0][i].ToString() + "∮");
                            }
                            Response.Clear();
                            Response.Write("2" + returnstr.ToString().TrimEnd('∮'));
                            Response.End();
                        }
                    }
                    else
                    {
                        Response.Clear();
                        Response.Write("");
                        Response.End();
                    }
                }
                else if (!string.IsNullOrEmpty(resourceID) && resourceID != "0")
                {
                    RegisterManager.Activity.WebResourceActivity webresourceactivityBll = new RegisterManager.Activity.WebResourceActivity();
                    DataTable webresourceactivityDt = webresourceactivityBll.GetWebResourceActivity(UserID, this.resourceID);
                    if (webresourceactivityDt != null && webresourceactivityDt.Rows != null && webresourceactivityDt.Rows.Count > 0)
                    {
                        DataRow webresourceactivityRow = webresourceactivityDt.Rows[0];
                        // The activity's own ID is used as the developer lookup key, the same way
                        // the page's id is used in the save branch.
                        DataTable dt = developBll.GetByResourceId(COSystemLib.Base.PublicFuction.CNullToStr(webresourceactivityRow["ID"]));
                        if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                        {
                            DataRow dRow = dt.Rows[0];
                            this.isGet = true;
                            this.row = dRow;
                            this.hidID.Value = this.row["ID"].ToString();
                        }
                    }
                    if (string.IsNullOrEmpty(id))
                    {
                        DataTable memberDt = cmBll.GetCompanyMember(UserID);
                        if (memberDt != null && memberDt.Rows != null && memberDt.Rows.Count > 0)
                        {
                            this.hidCompanyName.Value = PublicFuction.CNullToStr(memberDt.Rows[0]["CompanyName"]);
                            this.hidMemberType.Value = PublicFuction.CNullToStr(memberDt.Rows[0]["MemberType"]);
                            this.hidCompanyMemberID.Value = PublicFuction.CNullToStr(memberDt.Rows[0]["id"]);
                        }
                    }
                }


            }
            // The ConstructionQuality drop-down is built on every request that did not end
            // earlier. It is rendered to an HTML string so the markup can output ConstructionTable
            // directly.
            DropDownList ddlConstructionQuality = new DropDownList();
            ddlConstructionQuality.ID = "ConstructionQuality";
            ddlConstructionQuality.Attributes.Add("name", "ConstructionQuality");
            // resourceID is passed as the type argument of GetValue1. When it is "0" and rowMember
            // is set, the member's value is preselected; otherwise row or row2 supplies it.
            BindData bData7 = new BindData("10400568", ddlConstructionQuality, 7, this.GetValue1("ConstructionQuality",resourceID));
            System.IO.StringWriter strWriter = new System.IO.StringWriter();
            System.Web.UI.HtmlTextWriter hw = new HtmlTextWriter(strWriter);
            ddlConstructionQuality.RenderControl(hw);
            ConstructionTable = strWriter.ToString();


            // Sends the resolved resourceID back to the client in a hidden field.
            this.hidResourceId.Value = resourceID;
        }



        /// <summary>
        /// Back-office users (Session["UserID"]) can save when their Authorization object grants
        /// Modify. Web users can save only when they are logged in and the record status is not
        /// "2", "3" or "5"; for example, status "5" gives false.
        /// </summary>
        private bool CanSave
        {
            get
            {
                if (Session["UserID"] != null)
                {
                    Authorization a = new Authorization("107515");
                    return a.Modify;
                }
                else
                {
                    string status = PublicFuction.CNullToStr(this.row["status"]);
                    return status != "2" && status != "3" && status != "5" && Session["WEBUserID"] != null;
                }

            }
        }
        private string GetUTF8FileName(string fileName)
        {
            try
            {
                // The text is encoded with the default code page, converted as if those bytes were
                // UTF-8 into the default code page, and then read back with the default encoding.
                // If anything throws, the input string is returned unchanged.
                byte[] bytes = System.Text.Encoding.Convert(System.Text.Encoding.UTF8, System.Text.Encoding.Default, System.Text.Encoding.Default.GetBytes(fileName));
                System.IO.Stream fs = new System.IO.MemoryStream(bytes);
                System.IO.StreamReader streamReader = new System.IO.StreamReader(fs, System.Text.Encoding.Default);
                fileName = streamReader.ReadToEnd();
                streamReader.Close();
                streamReader.Dispose();

            }
            catch (Exception) { }
            return fileName;
        }


        protected string GetDateValue(string colName)
        {
            // Returns "1995-01-01" when no record is loaded or the column is empty. row2 is never
            // consulted here.
            if (this.isGet)
            {
                if (this.row != null)
                {
                string cValue=	PublicFuction.CNullToStr(this.row[colName]);
					if(string.IsNullOrEmpty(cValue)){
							return "1995-01-01";	
					}
                    return PublicFuction.CNullToDateString(this.row[colName]);
                }
            }
            return "1995-01-01";
        }
        protected string GetDecCalue(string colName)
        {
            // Formats the loaded decimal with "G0". Returns "" when nothing is loaded, and does
            // not fall back to row2.
            if (this.isGet)
            {
                if (this.row != null)
                {
                    return PublicFuction.CNullToDec(this.row[colName]).ToString("G0");
                }
            }
            return "";
        }
        protected string GetValue(string colName)
        {

            // Reads row when isGet is true (returning "" if row is null). Otherwise it reads row2
            // only when isGet2 is set and the column exists, so an unknown column gives "" instead
            // of an exception.
            if (this.isGet)
            {
                if (this.row != null)
                {
                    return PublicFuction.CNullToStr(this.row[colName]);
                }
            }
            else
            {
                string v = "";
                if (this.isGet2)
                {
                    if (this.row2 != null)
                    {
                        if (this.row2.Table.Columns.Contains(colName) && this.row2.Table.Columns.IndexOf(colName)>=0 )
                            v = PublicFuction.CNullToStr(this.row2[colName]);
                    }
                }
                return v;
            }
            return "";
        }
        /// <summary>
        /// 获取联系人
        /// </summary>
        /// <returns></returns>
        protected string GetOtherContact()
        {
            // Works only on the path that filled rowMember. OtherContact is parsed as XML, and
            // each child element becomes two table rows of editable inputs.
            if (this.isGet)
            {
                if (this.rowMember != null)
                {
                    StringBuilder strGetContect = new StringBuilder();
                    string OtherContact = PublicFuction.CNullToStr(this.rowMember["OtherContact"]);
                    if (!string.IsNullOrEmpty(OtherContact))
                    {
                        SystemParamValue dbd = new SystemParamValue();
                        DataTable dtgender = dbd.queryParam(10400501L);
                        // XElement.Parse throws on text that is not well-formed XML, and this
                        // method does not catch it.
                        XElement root = XElement.Parse(OtherContact);
                        //选择节点
                        IEnumerable<XElement> nodes = root.Elements();
                        if (nodes != null && nodes.Count() > 0)
                        {
                            foreach (XElement nodeadd in nodes)
                            {
                                // The same input names repeat for every contact. Each attribute
                                // value is HTML-encoded, and a missing attribute becomes "".
                                strGetContect.AppendFormat(@"<tr><td rowspan='2'>联系人<br /><br /><a href='#' onclick='return DelContact(this);'>删除</a>
                        </td><td>姓    名</td><td><input type='text'  value='{0}' maxlength='50' class='LPT' name='ContactName1'/></td><td>电    话</td><td><input type='text'  value='{1}' maxlength='50' class='LPT' name='ContactTelephone1'/></td></tr>
                        <tr><td>手    机</td><td><input type='text'  value='{2}' maxlength='50' class='LPT' name='ContactMobile1'/></td><td>邮    箱</td><td><input type='text' value='{3}' maxlength='50' class='LPT' name='ContactMail1'/></td></tr>"
                                                , HttpUtility.HtmlEncode(nodeadd.Attribute("ContactName") != null ? nodeadd.Attribute("ContactName").Value : "")
                                                , HttpUtility.HtmlEncode(nodeadd.Attribute("ContactTelephone") == null ? "" : nodeadd.Attribute("ContactTelephone").Value)
                                                , HttpUtility.HtmlEncode(nodeadd.Attribute("ContactMobile") == null ? "" : nodeadd.Attribute("ContactMobile").Value)
                                                , HttpUtility.HtmlEncode(nodeadd.Attribute("ContactMail") == null ? "" : nodeadd.Attribute("ContactMail").Value));
                            }
                        }
                    }
                    return strGetContect.ToString();
                }
            }
            return "";
        }
        /// <summary>
        /// With no jumptype, the lookup key is the WEBUserID session value; otherwise it is the
        /// "id" request value, passed along with jumptype.
        /// </summary>
        protected string RealMemberType {
            get {
                return this.developBll.GetMemberType(string.IsNullOrEmpty(Request.QueryString["jumptype"]) ? Session["WEBUserID"].ToString() : Request["id"], Request["jumptype"]);
            } }
        protected string GetValue1(string colName,string type)
        {
            // Type "0" with a member row returns the member's column first. Any other type, or a
            // null rowMember, falls through to row or row2.
            if (type == "0")
            {
                if (this.rowMember != null)
                {
                    return PublicFuction.CNullToStr(this.rowMember[colName]);
                }
            }
            if (this.isGet)
            {
                // Unlike GetValue, this checks that the column exists in row, so an unknown column
                // returns "".
                if (this.row != null && this.row.Table.Columns.IndexOf(colName)>=0)
                {
                    return PublicFuction.CNullToStr(this.row[colName]);
                }
                else
                    return "";
            }
            else
            {
                string v = "";
                if (this.isGet2)
                {
                    if (this.row2 != null)
                    {
                        if (this.row2.Table.Columns.Contains(colName)&&this.row2.Table.Columns.IndexOf(colName) >= 0)
                            v = PublicFuction.CNullToStr(this.row2[colName]);
                    }
                }
                return v;
            }
        }
        protected string GetValue(string colName, int type)
        {
            // Picks a default before lookup: "0" for type 1, "0.00" for type 2, and "" otherwise.
            string v = "";
            if (type == 1)
            {
                v = "0";
            }
            else if (type == 2)
            {
                v = "0.00";
            }

            if (this.isGet)
            {
                if (this.row != null)
                {
                    // An empty stored value keeps the default. For example, with type 2 and an
                    // empty column the result is "0.00".
                    if(PublicFuction.CNullToStr(this.row[colName]).Length>0)
                    return PublicFuction.CNullToStr(this.row[colName]);
                }
            }
            else
            {
                if (this.isGet2)
                {
                    if (this.row2 != null)
                    {
                        // A row2 value replaces the default whenever the column exists.
                        if (this.row2.Table.Columns.Contains(colName) && this.row2.Table.Columns.IndexOf(colName) >= 0)
                            v = PublicFuction.CNullToStr(this.row2[colName]);
                    }
                }
            }
            return v;
        }
    }
}
