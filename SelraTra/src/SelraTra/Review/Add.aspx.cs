/*
 * Serves a form page for adding or editing a developer-info record linked to a resource, and
 * branches on the "method" query value. OnInit reads jumptype and isback and checks the session
 * key that matches jumptype. Page_Load then does one of several things: saves the posted form and
 * replies with JSON, stores uploaded files, loads an existing record for the markup, or answers
 * the GetCompanyMember or GetOldInfo lookups with text whose name/value pairs are joined by § and
 * ∮. The flags isGet and isGet2 choose which of the rows row, row2 or rowMember the getter helpers
 * read, so the markup must call those helpers only after Page_Load has run. Each request also
 * renders a ConstructionQuality dropdown into the ConstructionTable string.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using System.Data;
using Newtonsoft.Json;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using RegisterManagerLib;
using RegisterManager.Activity;
using RegisterManager.CompanyMember;
using System.Text;
using System.IO;
using System.Web.UI.HtmlControls;
using SelraTra.Common;
using System.Web.UI;

namespace SelraTra.Review
{
    /// <summary>
    /// Code-behind for the add/review page. Protected fields and getter methods are read by the
    /// page markup, and private fields carry state from OnInit to Page_Load.
    /// </summary>
    public class ReviewAdd : BasePage
    {
        /// <summary>
        /// Business objects for developer-info records and company-member records. Page_Load, the
        /// getters and RealMemberType share them.
        /// </summary>
        private CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        private CompanyMember cmBll = new CompanyMember();
        /// <summary>
        /// Holds "0" when no resource is chosen. Page_Load resets it from the query string, falls
        /// back to the form on save, and finally copies it into hidResourceId.
        /// </summary>
        protected string resourceID = "0";
        /// <summary>
        /// Runs before Page_Load and sets jumptype, which Page_Load uses to choose the session key.
        /// On the non-web path BasePage.OnInit is invoked only when WEBUserID is absent from the
        /// session; with a WEBUserID present, or on the web path, it is not called.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Member-type table exposed to the markup, loaded on every request before the
            // branches.
            mDt = pBll.developGetMemberType();
            string method = Request.QueryString["method"];
            if (!string.IsNullOrEmpty(Request.QueryString["jumptype"]))
            {
                jumptype = Request.QueryString["jumptype"].ToString();
            }
            
            isback = Request.QueryString["isback"];
            // Normalizes a missing isback to "" so the markup never receives null.
            isback = string.IsNullOrEmpty(isback) ? "" : isback;
            if (jumptype != "web")
            {
                if (Session["WEBUserID"] == null)
                {
                    base.OnInit(e);
                }
            }
            else
            {
                if (Session["UserID"] == null)
                {
                    // On the web path a missing UserID gets a plain-text refusal, and Response.End
                    // stops the request before Page_Load.
                    Response.Clear();
                    Response.Write("请勿非法登录！");
                    Response.End();

                }
            }
        }

        /// <summary>
        /// isGet2 is set by GetOldInfo when a previous status-5 record was found; the getters read
        /// row2 only when it is true and isGet is false.
        /// </summary>
        bool isGet2 = false;
        bool isGet3 = false;
        protected DataTable proTable = null;
        /// <summary>
        /// HTML of the rendered ConstructionQuality dropdown, built at the end of Page_Load for the
        /// markup to write out.
        /// </summary>
        protected string ConstructionTable = "";
        /// <summary>
        /// Stays true unless Page_Load loads an existing record and passes the ownership check,
        /// which replaces it with CanSave.
        /// </summary>
        protected bool canSave = true;
        protected bool isAdmin = false;
        protected string jumptype = "";
        /// <summary>
        /// row is the loaded developer-info record, rowMember the user's company-member row, row2
        /// the latest status-5 record for the company, and row3 the company row used by the lookup
        /// methods.
        /// </summary>
        protected DataRow row;
        protected DataRow rowMember;
        protected DataRow row2;
        protected DataRow row3;
        /// <summary>
        /// True when row is the source for the getters. It is set in the load branch and in the
        /// resourceID branch.
        /// </summary>
        private bool isGet;
        protected string isback;
        protected Resource resource;
        private SystemParamValue pBll = new SystemParamValue();
        protected System.Data.DataTable mDt;
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidResourceId;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidMemberType;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidCompanyMemberID;
        /// <summary>
        /// Without a jumptype query value the member type is looked up by the WEBUserID session
        /// value, so that key must be present. Otherwise the id and jumptype request values are
        /// passed instead.
        /// </summary>
        protected string RealMemberType
        {
            get
            {
                return developBll.GetMemberType(string.IsNullOrEmpty(Request.QueryString["jumptype"]) ? Session["WEBUserID"].ToString() : Request["id"], Request["jumptype"]);
            }
        }
        /// <summary>
        /// Dispatches on "method": save and postFile write a reply and end the request. Otherwise a
        /// non-empty id or userID loads a record, and the remaining cases serve the two lookups or
        /// a resource-based load. Control reaches the dropdown rendering only when no branch has
        /// ended the response.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string userID = string.Empty;
            string id = Request.QueryString["id"];
            // Uses the same session key that OnInit checked: UserID on the web path, WEBUserID
            // otherwise.
            if (jumptype == "web")
            {
                userID = Session["UserID"].ToString();
            }
            else
            {
                userID = Session["WEBUserID"].ToString();
            }

            string memberid = Request.QueryString["member"];
            resource = new Resource();
            string method = Request.QueryString["method"];
            
            // An absent resourceID becomes "0", the value the later checks treat as "no resource".
            resourceID = string.IsNullOrEmpty(Request.QueryString["resourceID"]) ? "0" : Request.QueryString["resourceID"];
            string IsProject = Request.QueryString["IsProject"];
            // The save branch always ends with a JSON object whose code and message fields carry
            // the outcome and the record id.
            if (method == "save")
            {
                Common.Util.SetService(2, PublicFuction.CNullToInt(userID));
                Response.Clear();
                RegisterManager.Activity.WebResourceActivity webActivity = new RegisterManager.Activity.WebResourceActivity();
                // With no id the request is a new record. A user who already has an activity for
                // this resource gets code 445 and stops here, except on the web path.
                if (string.IsNullOrEmpty(id))
                {
                    //没有传来ID，表示是新加，如果已经申报过，则不用再申报
                    if (string.IsNullOrEmpty(resourceID)|| resourceID=="0")
                    {
                        // When the query string has no resourceID, the form field is used instead,
                        // so the duplicate check and later lookups see the resource the form
                        // posted.
                        resourceID = string.IsNullOrEmpty(Request.Form["resourceID"]) ? "0" : Request.Form["resourceID"];
                    }


                    DataTable dt = webActivity.GetWebResourceActivity(userID, resourceID);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0 && jumptype != "web")
                    {
                        Response.Write(JsonConvert.SerializeObject(new { code = 445, message = id }));
                        // Response.End stops the request here, so Save is not reached for a
                        // duplicate.
                        Response.End();
                    }
                }
                else
                {
                    // For an edit, non-web users must be the record's CreateUserID or they get
                    // code -1. If the id matches no record, the check is skipped and Save still
                    // runs.
                    DataTable own = developBll.GetByResourceId(id);
                    if (jumptype != "web" && own.Rows.Count > 0 && PublicFuction.CNullToStr(own.Rows[0]["CreateUserID"]) != userID)
                    {
                        Response.Write(JsonConvert.SerializeObject(new { code = -1, message = id }));
                        Response.End();
                    }
                }
                // Receives the whole posted form and the id by reference. The id it holds
                // afterwards goes into hidID and into the JSON reply.
                ReturnCode rc = developBll.Save(Request.Form, ref id, userID);
                hidID.Value = id;

                // IsProject "1" and "2" make the same CopyProject call and pass the flag through;
                // any other value copies nothing.
                if (IsProject == "1")
                {
                    developBll.CopyProject(userID, developBll.GetDevelopIdByWebRid(id), IsProject);
                }
                else if(IsProject=="2")
                {
                    developBll.CopyProject(userID, developBll.GetDevelopIdByWebRid(id), IsProject);
                }

                Response.Write(JsonConvert.SerializeObject(new { code = rc.Code, message = id }));
                Response.End();
            }
            else if (method == "postFile")
            {
                // Handles up to four file inputs. No extension is taken from the uploaded names:
                // the single form field fileName1 becomes the extension of every file that is
                // present. For example, fileName1 "docx" sent with fileCompanyInfo and fileLogo
                // gives "docx" to both slots, so the logo check below rejects the request.
                HttpPostedFile file1 = Request.Files["fileCompanyInfo"];
                HttpPostedFile file2 = Request.Files["fileSatisfied"];
                HttpPostedFile file3 = Request.Files["fileBank"];
                HttpPostedFile file4 = Request.Files["fileLogo"];
                string strFileName = Request.Form["fileName1"];
                string strExtension = "";
                string strExtensionA = "";
                string strExtensionB = "";
                string strExtensionC = "";
                if (file1 != null)
                {
                    strExtension = strFileName;
                }
                if (file2 != null)
                {
                    strExtensionA = strFileName;
                }
                if (file3 != null)
                {
                    strExtensionB = strFileName;
                }
                if (file4 != null)
                {
                    strExtensionC = strFileName;
                }


                // The checks are chained with else-if, so only the first failure is written, and
                // file size is checked only after every extension check passes.
                bool strCheckPass = true;
                Response.Clear();
                // The company-info slot accepts only doc or docx, the logo slot only jpg or jpeg,
                // and slots 2 and 3 go through IsSafeUploadExt, which also receives "" for an
                // absent file.
                if (strExtension != "" && strExtension != "doc" && strExtension != "docx")
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'企业介绍信息后缀名有误！'}"));
                    strCheckPass = false;
                }
                else if (strExtensionC != "" && strExtensionC != "jpg" && strExtensionC != "jpeg")
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'带中文名称企业logo后缀名有误！'}"));
                    strCheckPass = false;
                }
                else if (!SelraTra.Common.Util.IsSafeUploadExt(strExtensionA) || !SelraTra.Common.Util.IsSafeUploadExt(strExtensionB))
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'上传文件后缀名有误！'}"));
                    strCheckPass = false;
                }
                else
                {
                    // The limit is 10 × 1024 × 1024 = 10485760 bytes. A file exactly that size
                    // passes; one byte more fails.
                    int strfilesizes = (10 * 1024 * 1024);
                    if ((file1 != null && file1.ContentLength > strfilesizes) || (file2 != null && file2.ContentLength > strfilesizes) || (file3 != null && file3.ContentLength > strfilesizes) || (file4 != null && file4.ContentLength > strfilesizes))
                    {
                        Response.Write(GetUTF8FileName("{code:-1,message:'上传文件不允许超过10Ｍ！'}"));
                        strCheckPass = false;
                    }
                }
                // Any exception while saving replaces the success reply with a failure message.
                // Files saved before the exception stay on disk.
                try
                {
                    if ((strCheckPass))
                    {
                        // All files of one request share one base name: a yyyyMMddHHmmss timestamp
                        // plus a 32-character GUID. The suffixes _1 to _4 mark the slot, as in
                        // "<base>_4.jpg" for a logo.
                        string strNewFileName = System.DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N");
                        string strPostfileName = "";
                        string strPostfileNameA = "";
                        string strPostfileNameB = "";
                        string strPostfileNameC = "";
                        // A slot is written only when its extension is non-empty, which requires
                        // both that its file was posted and that fileName1 was non-empty.
                        if ((strExtension != ""))
                        {
                            strPostfileName = strNewFileName + "_1." + strExtension;
                            file1.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath
                    + "/TrainingReg/upload/" + strPostfileName);
                        }
                        if ((strExtensionA != ""))
                        {
                            strPostfileNameA = strNewFileName + "_2." + strExtensionA;
                            file2.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath
                    + "/TrainingReg/upload/" + strPostfileNameA);
                        }
                        if ((strExtensionB != ""))
                        {
                            strPostfileNameB = strNewFileName + "_3." + strExtensionB;
                            file3.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath
                    + "/TrainingReg/upload/" + strPostfileNameB);
                        }
                        if ((strExtensionC != ""))
                        {
                            strPostfileNameC = strNewFileName + "_4." + strExtensionC;
                            file4.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath
                    + "/TrainingReg/upload/" + strPostfileNameC);
                        }
                        // The success reply is built by string concatenation with single-quoted
                        // values rather than through JsonConvert. A slot that was not saved has an
                        // empty name.
                        Response.Write("{code:1,message:'success',CompanyInfoFile:'" + strPostfileName + "',fileSatisfied:'" + strPostfileNameA + "',BankFile:'" + strPostfileNameB + "',LogoFile:'" + strPostfileNameC + "' }");
                        

                    }
                }
                catch (Exception)
                {


                    Response.Write(GetUTF8FileName("{code:-1,message:'上传文件失败！'}"));

                }
                // Ends the request whether the checks passed or failed, so the page itself never
                // renders for postFile.
                Response.End();
            }
            else if (!string.IsNullOrEmpty(id) || !string.IsNullOrEmpty(userID))
            {


                // Marks row as the getters' source before the lookup, so with no matching record
                // the getters return defaults or empty strings.
                isGet = true;
                DataTable dt = null;
                // With no id, a non-zero resourceID selects the record by resource and user.
                // Otherwise the company-member row is loaded into rowMember and the record is
                // found by the "member" query value.
                if (string.IsNullOrEmpty(id))
                {


                    if (!string.IsNullOrEmpty(resourceID)&&resourceID!="0")
                    {
                        dt = developBll.GetByResource(resourceID,userID);
                    }
                    else
                    {

                        // This is the only place rowMember is filled, and GetOtherContact and
                        // GetValue1 with type "0" depend on it.
                        DataTable dt1 = cmBll.GetCompanyMember(userID);//查找企业信息表
                        rowMember = dt1.Rows.Count == 0 ? null : dt1.Rows[0];
                        dt = developBll.GetBymemberid(memberid);
                    }
                }
                else
                {
                    dt = developBll.GetByResourceId(id);
                }
                if (dt.Rows.Count > 0)
                {
                    row = dt.Rows[0];
                    //修改时，如果不是管理员，那么操作人必须是申请发布人
                    if ((string.IsNullOrEmpty(userID) || PublicFuction.CNullToStr(row["CreateUserID"]) != userID) && jumptype != "web")
                    {
                        string path = (Request.ApplicationPath == "/" ? "" : Request.ApplicationPath);
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + path + "/TrainingReg'");
                        Response.Write("</script>");
                        Response.End();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(userID))
                        {
                            // isAdmin becomes true whenever userID is non-empty, and CanSave is
                            // evaluated only here, after row is set.
                            isAdmin = true;
                        }
                        canSave = CanSave;
                    }
                    // Reached only when the check passed, because Response.End stops the refused
                    // request first.
                    hidID.Value = row["ID"].ToString();
                }
            }
            else
            {
                if (method == "GetCompanyMember")
                {
                    // Prefers WEBUserID over UserID and uses "0" when neither is in the session.
                    string userid1 = "0";
                    if (Session["WEBUserID"] != null || Session["UserID"] != null)
                    {
                        userid1 = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                    }
                    DataTable dt = cmBll.GetCompanyMember(userid1);//查找企业信息表
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        isGet3 = true;
                        isGet2 = false;
                        // Renaming the column makes both the reply and row3 use the key
                        // MobilePhone instead of ManagerMobile.
                        dt.Columns["ManagerMobile"].ColumnName = "MobilePhone";
                        row3 = dt.Rows[0];
                        // The reply is name§value pairs separated by ∮ with the trailing ∮
                        // trimmed, such as "CompanyName§X∮FoundDate§yyyy-MM-dd". FoundDate is
                        // reformatted to a date only, and an empty FoundDate stays empty.
                        StringBuilder sb = new StringBuilder("");
                        for (int i = 0; i < dt.Columns.Count; i++)
                        {
                            if (dt.Columns[i].ColumnName == "FoundDate")
                                sb.AppendFormat(dt.Columns[i].ColumnName + "§" + (string.IsNullOrEmpty(dt.Rows[0][i].ToString()) ? "" : DateTime.Parse(dt.Rows[0][i].ToString()).ToString("yyyy-MM-dd")) + "∮");
                            else
                                sb.AppendFormat(dt.Columns[i].ColumnName + "§" + dt.Rows[0][i].ToString() + "∮");
                        }
                        Response.Clear();
                        Response.Write(sb.ToString().TrimEnd('∮')); Response.End();
                    }
                    else
                    {
                        // An empty body tells the client that no company record exists.
                        Response.Clear(); Response.Write(""); Response.End();
                    }
                }
                else if (method == "GetOldInfo")
                {
                    string userid1 = "0";
                    if (Session["WEBUserID"] != null || Session["UserID"] != null)
                    {
                        userid1 = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                    }
                    DataTable dt = cmBll.GetCompanyMember(userid1);//查找企业信息表
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        isGet3 = true;
                        isGet2 = false;
                        dt.Columns["ManagerMobile"].ColumnName = "MobilePhone";
                        row3 = dt.Rows[0];
                        // Finds the most recent status-5 record, by CreateDate, whose CompanyName
                        // equals the user's company name. Single quotes in the name are doubled
                        // inside the SQL literal.
                        string sql = @"select top 1 * from Register_CompanyDeveloperInfo B 
	                                       left join Register_WebResourceActivity C on B.WebResourceActivityID=C.ID
	                                       where C.status=5 and  B.CompanyName ='" + PublicFuction.CNullToStr(row3["CompanyName"]).Replace("'", "''") + "' order by C.CreateDate desc";

                        DataSet ds = new DataSet();
                        DataSource.Query(sql, ds);
                        if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            // Switches the getter source to row2. The reply is prefixed "1" when
                            // it comes from this earlier record and "2" when it falls back to the
                            // company-member row.
                            isGet2 = true;
                            isGet3 = false;
                            row2 = ds.Tables[0].Rows[0];
                            StringBuilder sb = new StringBuilder("");
                            for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
                            {
                                if (ds.Tables[0].Columns[i].ColumnName == "FoundDate")
                                {
                                    sb.AppendFormat(ds.Tables[0].Columns[i].ColumnName + "§" + DateTime.Parse(ds.Tables[0].Rows[0][i].ToString()).ToString("yyyy-MM-dd") + "∮");
                                }
                                else if (ds.Tables[0].Columns[i].ColumnName == "IsApplyGood")
                                {
                                    // IsApplyGood is always sent as 0, whatever value the stored
                                    // record holds.
                                    sb.AppendFormat(ds.Tables[0].Columns[i].ColumnName + "§0∮");
                                }
                                else
                                    sb.AppendFormat(ds.Tables[0].Columns[i].ColumnName + "§" + ds.Tables[0].Rows[0][i].ToString() + "∮");
                            }
                            Response.Clear();
                            Response.Write("1" + sb.ToString().TrimEnd('∮')); Response.End();
                        }
                        else
                        {
                            // Fallback that uses the same format as GetCompanyMember, with the
                            // extra IsApplyGood override, built from the company-member row.
                            StringBuilder sb = new StringBuilder("");
                            for (int i = 0; i < dt.Columns.Count; i++)
                            {
                                if (dt.Columns[i].ColumnName == "FoundDate")
                                    sb.AppendFormat(dt.Columns[i].ColumnName + "§" + (string.IsNullOrEmpty(dt.Rows[0][i].ToString()) ? "" : DateTime.Parse(dt.Rows[0][i].ToString()).ToString("yyyy-MM-dd")) + "∮");
                                else if (dt.Columns[i].ColumnName == "IsApplyGood")
                                {
                                    sb.AppendFormat(dt.Columns[i].ColumnName + "§0∮");
                                }
                                else
                                    sb.AppendFormat(dt.Columns[i].ColumnName + "§" + dt.Rows[0][i].ToString() + "∮");
                            }
                            Response.Clear();
                            Response.Write("2"+sb.ToString().TrimEnd('∮')); Response.End();

                        }
                    }
                    else
                    {
                        Response.Clear(); Response.Write(""); Response.End();
                    }

                }
                else if (!string.IsNullOrEmpty(resourceID) && resourceID != "0")
                {
                    // Looks up the user's activity for the resource, then loads the developer-info
                    // record keyed by that activity's ID into row, so the form opens pre-filled.
                    DataTable dt1 = new WebResourceActivity().GetWebResourceActivity(userID, resourceID);
                    if (dt1 != null && dt1.Rows != null && dt1.Rows.Count > 0)
                    {
                        DataRow rrr = dt1.Rows[0];
                        DataTable resourceTable = developBll.GetByResourceId(PublicFuction.CNullToStr(rrr["ID"]));
                        if (resourceTable != null && resourceTable.Rows != null && resourceTable.Rows.Count > 0)
                        {
                            DataRow rrr1 = resourceTable.Rows[0];
                            isGet = true;
                            row = rrr1;
                            hidID.Value = row["ID"].ToString();
                        }
                    }
                    // For a new entry, hidden fields receive the company's name, member type and
                    // id from the company-member table.
                    if (string.IsNullOrEmpty(id))
                    {
                        DataTable companyTable = cmBll.GetCompanyMember(userID);
                        if (companyTable != null && companyTable.Rows != null && companyTable.Rows.Count > 0)
                        {
                            hidCompanyName.Value = PublicFuction.CNullToStr(companyTable.Rows[0]["CompanyName"]);
                            hidMemberType.Value = PublicFuction.CNullToStr(companyTable.Rows[0]["MemberType"]);
                            hidCompanyMemberID.Value = PublicFuction.CNullToStr(companyTable.Rows[0]["id"]);
                        }
                    }
                }
            }

            // The dropdown is built in code and rendered to a string. Its selected value comes
            // from GetValue1 with resourceID as the type argument, so a resourceID of "0" makes
            // GetValue1 read rowMember first.
            DropDownList mallControl1 = new DropDownList();
            mallControl1.ID = "ConstructionQuality";
            mallControl1.Attributes.Add("name", "ConstructionQuality");
            BindData bd = new BindData("10400568", mallControl1, 7, GetValue1("ConstructionQuality", resourceID));
            StringWriter sw = new StringWriter();
            HtmlTextWriter mHtmlTextWriter = new HtmlTextWriter(sw);
            mallControl1.RenderControl(mHtmlTextWriter);
            ConstructionTable = sw.ToString();
            // Sends the resolved resourceID (query value, form fallback or "0") back to the
            // client.
            hidResourceId.Value = resourceID;
        }
        /// <summary>
        /// With a UserID session, the Modify flag of Authorization "107515" decides. Otherwise
        /// saving needs a WEBUserID and a record status other than "2", "3" or "5"; for example,
        /// status "5" gives false. row must already be set when this runs.
        /// </summary>
        private bool CanSave
        {
            get
            {
                if (Session["UserID"] != null)
                {
                    Authorization author = new Authorization("107515");
                    return author.Modify;
                }
                else
                {
                    string status = PublicFuction.CNullToStr(row["status"]);
                    return status != "2" && status != "3" && status != "5" && Session["WEBUserID"] != null;
                }
            }
        }
        /// <summary>
        /// Takes the Default-encoding bytes of the text, converts them from UTF-8 to Default, and
        /// reads them back with Default. Any exception is swallowed and the input is returned
        /// unchanged. Only postFile's error messages pass through it.
        /// </summary>
        private String GetUTF8FileName(String fileName)
        {
            try
            {
                Byte[] byte1 = System.Text.Encoding.Convert(System.Text.Encoding.UTF8, System.Text.Encoding.Default, System.Text.Encoding.Default.GetBytes(fileName));
                Stream s2 = new MemoryStream(byte1);
                System.IO.StreamReader sr = new StreamReader(s2, System.Text.Encoding.Default);
                fileName = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
            }
            catch (Exception)
            {
            }
            return fileName;

        }
        /// <summary>
        /// Reads only row. It returns "1995-01-01" when nothing is loaded or the column is empty,
        /// and otherwise the value formatted by CNullToDateString.
        /// </summary>
        protected string GetDateValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string colValue = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(colValue))
                    {
                        return "1995-01-01";
                    }
                    return PublicFuction.CNullToDateString(row[colName]);
                }
            }
            return "1995-01-01";
        }
        /// <summary>
        /// Formats the decimal value of a column in row with "G0", and returns "" when no record
        /// was loaded or row is null.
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
        /// Reads row when isGet is set, with no check that the column exists. Otherwise it reads
        /// row2 when isGet2 is set and the column exists. In every other case it returns "".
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
                string colValue = "";
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            colValue = PublicFuction.CNullToStr(row2[colName]);
                    }

                }
                return colValue;
            }
            return "";
        }
        /// <summary>
        /// Builds editable contact rows from the XML in rowMember's OtherContact column. Each child
        /// element gives two table rows whose inputs are named ContactName1, ContactTelephone1,
        /// ContactMobile1 and ContactMail1. Missing attributes become "", and values are
        /// HTML-encoded. XElement.Parse throws on malformed XML, and nothing here catches it.
        /// </summary>
        protected string GetOtherContact()
        {
            if (isGet)
            {
                if (rowMember != null)
                {
                    StringBuilder sb = new StringBuilder();
                    string strValue = PublicFuction.CNullToStr(rowMember["OtherContact"]);
                    if (!string.IsNullOrEmpty(strValue))
                    {
                        SystemParamValue pBll = new SystemParamValue();
                        DataTable dt = pBll.queryParam(10400501);
                        XElement root = XElement.Parse(strValue);
                        var root1 = root.Elements();

                        if (root1 != null && root1.Count() > 0)
                        {
                            foreach (var ele in root1)
                            {
                                sb.AppendFormat(@"<tr><td rowspan='2'>联系人<br /><br /><a href='#' onclick='return DelContact(this);'>删除</a>
                        </td><td>姓    名</td><td><input type='text'  value='{0}' maxlength='50' class='LPT' name='ContactName1'/></td><td>电    话</td><td><input type='text'  value='{1}' maxlength='50' class='LPT' name='ContactTelephone1'/></td></tr>
                        <tr><td>手    机</td><td><input type='text'  value='{2}' maxlength='50' class='LPT' name='ContactMobile1'/></td><td>邮    箱</td><td><input type='text' value='{3}' maxlength='50' class='LPT' name='ContactMail1'/></td></tr>",
                                        HttpUtility.HtmlEncode(ele.Attribute("ContactName") == null ? "" : ele.Attribute("ContactName").Value), HttpUtility.HtmlEncode(ele.Attribute("ContactTelephone") == null ? "" : ele.Attribute("ContactTelephone").Value),
                                       HttpUtility.HtmlEncode(ele.Attribute("ContactMobile") == null ? "" : ele.Attribute("ContactMobile").Value), HttpUtility.HtmlEncode(ele.Attribute("ContactMail") == null ? "" : ele.Attribute("ContactMail").Value));
                            }
                        }
                    }
                    return sb.ToString();
                }
            }
            return "";
        }
        /// <summary>
        /// A type of "0" with rowMember loaded returns the member column directly. Otherwise it
        /// behaves like GetValue, but it returns "" for a column missing from row instead of
        /// indexing it.
        /// </summary>
        protected string GetValue1(string colName, string type)
        {
            if (type == "0")
            {
                if (rowMember != null)
                {

                    return PublicFuction.CNullToStr(rowMember[colName]);
                }
            }
            if (isGet)
            {
                if (row != null)
                {
                    if (row.Table.Columns.IndexOf(colName) >= 0)
                    {
                        return PublicFuction.CNullToStr(row[colName]);
                    }
                    else
                        return "";
                }
            }
            else
            {
                string colValue = "";
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            colValue = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
                return colValue;
            }
            return "";
        }

        /// <summary>
        /// The default is "0" for type 1, "0.00" for type 2 and "" for any other type. A value from
        /// row replaces it only when non-empty, but the value from row2 replaces it even when
        /// empty; for example, type 2 with an empty row2 column gives "" rather than "0.00".
        /// </summary>
        protected string GetValue(string colName,int type)
        {
            string colValue = "";
            if (type == 1)
            {
                colValue = "0";
            }
            else if (type == 2) {
                colValue = "0.00";
            }
            if (isGet)
            {
                if (row != null)
                {
                    if (PublicFuction.CNullToStr(row[colName]).Length>0)
                    return PublicFuction.CNullToStr(row[colName]);
                }
            } else {
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            colValue = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
            }
            return colValue;
        }
    }
    
}
