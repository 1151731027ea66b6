/*
 * Serves the page where a company fills in or edits its developer-info application, and also
 * answers background requests that are picked by the "method" query value. OnInit runs first and
 * decides which session check applies. Page_Load then takes the member code from WEBUserID (outer
 * site) or UserID (intranet) and either handles save, postFile, getCity, GetCompanyMember or
 * GetOldInfo, each of which writes a reply and calls Response.End, or loads the record into row
 * and sets isGet. When the markup renders, GetValue, GetDateValue and GetDecCalue read from row
 * and those flags, so they return defaults unless Page_Load loaded a record first.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using RalleDex.SelraTra.UserControl;
using COSystemLib;
using COSystemLib.Base;
using RegisterManager.Activity;
using SelraTra.Common;
using RegisterManagerLib;
using Newtonsoft.Json;

namespace SelraTra.Activity.NorsalixReporting
{
    /// <summary>
    /// Page class whose fields are filled by Page_Load and then read by the markup and the value
    /// helpers during rendering.
    /// </summary>
    public class Norsalix_DevelopInfoAdd : BasePage
    {
        /// <summary>
        /// Developer-info record loaded by id or through resourceID; GetValue, GetDateValue,
        /// GetDecCalue and CanSave read it when isGet is true.
        /// </summary>
        protected DataRow row;
        /// <summary>
        /// Newest application with status 5 for the same company name; set only in the GetOldInfo
        /// branch.
        /// </summary>
        protected DataRow row2;
        /// <summary>
        /// First company-member row of the current member, with ManagerMobile renamed to
        /// MobilePhone.
        /// </summary>
        protected DataRow row3;
        CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();
        /// <summary>
        /// True once row has been loaded, so the helpers read row instead of returning their
        /// defaults.
        /// </summary>
        private bool isGet;
        private bool isGet2 = false;
        private bool isGet3 = false;
        protected DataTable proTable = null;

        protected string isback;
        protected string ConstructionTable = "";
        /// <summary>
        /// Stays true unless a record is opened by id, in which case CanSave sets it.
        /// </summary>
        protected bool canSave = true;
        protected bool isAdmin = false;
        /// <summary>
        /// YearCapital of the member's newest status-5 application created two years before the
        /// current year; stays empty when there is none.
        /// </summary>
        protected string LastYearCapital = "";

        protected RegisterManagerLib.Resource resource;

        protected NorsalixLeftMenu NorsalixLeftMenu1;
        protected HfLeftMenu HfLeftMenu1;
        protected HtmlInputHidden hidResourceId;
        protected HtmlInputHidden hidID;
        protected HtmlInputHidden hidCompanyName;
        protected HtmlInputHidden hidMemberType;

        protected string jumptype = "";           // "web"网站平台登录， ""内网jhinformatin 登录

        /// <summary>
        /// 权限检查，内网与外网使用不同的权限检查方式
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // postFile skips every check here, so uploads need no session. save and getCity reply
            // with code 444 when neither session key is set. Any other method calls base.OnInit
            // only when UserID is missing, so intranet sessions skip it.
            string method = Request.QueryString["method"];
            if (Request.QueryString["jumptype"] != null && Request.QueryString["jumptype"] != "")
            {
                jumptype = Request.QueryString["jumptype"].ToString();
            }
            else { jumptype = ""; }
            isback = Request.QueryString["isback"];
            // isback is normalised to an empty string so the markup never gets null.
            isback = string.IsNullOrEmpty(isback) ? "" : isback;
            if (!(method == "postFile"))
            {
                if (method == "save" || method == "getCity")
                {
                    if ((Session["WEBUserID"] == null && Session["UserID"] == null))
                    {
                        Response.Clear();
                        Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { code = 444, id = -1 }));
                        Response.End();
                    }
                }
                else if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Both left menus get the page's MemberServices before any branch can end the
            // response.
            this.NorsalixLeftMenu1.MemberServices = this.MemberServices;
            this.HfLeftMenu1.MemberServices = this.MemberServices;
            resource = new RegisterManagerLib.Resource();
            string method = Request.QueryString["method"];



            string resourceID = Request.QueryString["resourceID"];
            string id = Request.QueryString["id"];
            string memberCode = string.Empty;
            string IsProject = Request.QueryString["IsProject"];
            if (Request.QueryString["jumptype"] != null && Request.QueryString["jumptype"] != "")
                jumptype = Request.QueryString["jumptype"];

            // WEBUserID is checked before UserID, so when both are set the outer-site id becomes
            // the member code.
            if (Session["WEBUserID"] != null)
            {
                memberCode = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                memberCode = Session["UserID"].ToString();
            }
            else
            {
                // With no session, the page replies with code 445 and stops, except for postFile
                // or jumptype "web", where memberCode stays empty.
                if (method != "postFile" && jumptype != "web")
                {
                    Response.Write(JsonConvert.SerializeObject(new { code = 445, id = id }));
                    Response.End();
                }
            }

            #region 获取上一年注册资本

            
            // Takes applications of this member with status 5 whose CreateDate year equals the
            // current year minus 2, newest activity first; with current year Y, only rows created
            // in Y-2 match.
            string sqlStr = @"select b.YearCapital from Register_CompanyDeveloperInfo B 
                                left join Register_WebResourceActivity C on B.WebResourceActivityID = C.ID
                                where c.memberid = " + PublicFuction.CNullToInt(memberCode) + @"    and CONVERT(varchar(4), B.CreateDate, 120)= YEAR(GETDATE()) - 2   and status = 5
                                order by C.CreateDate desc ";
          
            DataTable orders = new DataTable();
            DataSource.Query(sqlStr, null, orders);
            if (orders.Rows.Count > 0)
            {
                // Only the first column of the newest row is kept.
                LastYearCapital = orders.Rows[0][0].ToString();
            }

            #endregion


            // 保存 或 批准 操作
            if (method == "save")
            {
                Util.SetService(2, PublicFuction.CNullToInt(this.WEBUserID));
                Response.Clear();
                WebResourceActivity _bll = new WebResourceActivity();
                // A missing id means a new application. resourceID falls back to the posted form
                // value. A score is added once when the resource has a score definition and the
                // member has none for it yet. The duplicate check runs after the score step, and
                // an existing activity for the same member and resource ends the request with code
                // 445.
                if (string.IsNullOrEmpty(id))
                {
                    if (string.IsNullOrEmpty(resourceID))
                        resourceID = Request.Form["resourceID"];
                    var dt = new COSystemLib.Ado.Integral().GetScoreByResourceId(resourceID);
                    var isHave = new COSystemLib.Ado.Integral().CheckIntegralStatus(resourceID,memberCode);//是否存在积分
                    if (dt.Rows.Count > 0 && !isHave)
                    {
                        var dr = new COSystemLib.Ado.Integral().AddCompanyScore(memberCode, DateTime.Now.Year.ToString(), dt.Rows[0]["TypeCode"].ToString(), dt.Rows[0]["TypeValue"].ToString(), dt.Rows[0]["TypeName"].ToString());
                    }
                    DataTable resArr = _bll.GetWebResourceActivity(memberCode, resourceID);
                    if (resArr != null && resArr.Rows != null && resArr.Rows.Count > 0)
                    {
                        Response.Write(JsonConvert.SerializeObject(new { code = 445, id = id }));
                        Response.End();
                    }
                }
                else
                {
                    // For an existing id, an outer-site user with no intranet session may only
                    // save a record whose CreateUserID matches WEBUserID, otherwise the reply is
                    // code -1. When no record is found, the check is skipped.
                    DataTable own = developBll.GetByResourceId(id);
                    if (Session["WEBUserID"] != null && Session["UserID"] == null && own.Rows.Count > 0 && PublicFuction.CNullToStr(own.Rows[0]["CreateUserID"]) != Session["WEBUserID"].ToString())
                    {
                        Response.Write(JsonConvert.SerializeObject(new { code = -1, id = id }));
                        Response.End();
                    }
                }

                string hidCompanyId = Request.Form["CompanyInfo"];
              
                // Save reads the whole posted form and may set id through ref, so the reply below
                // carries the id of a newly created record.
                ReturnCode reValue = developBll.Save(Request.Form, ref id, memberCode);

                //解决数据可一键导入至项目信息
                if (IsProject == "1")
                {
                    developBll.CopyProject(memberCode, id, IsProject);
                }
                else if (IsProject == "2")
                {
                    developBll.CopyProject(memberCode, id, IsProject);
                }
                Response.Write(JsonConvert.SerializeObject(new { code = reValue.Code, id = id }));
                Response.End();
            }
            else if (method == "postFile")
            {
                // Each file counts as present when its part is posted, and every present file
                // takes its extension from the single form field fileName1, so all uploads in one
                // request share one extension.
                HttpPostedFile postFile = Request.Files["fileCompanyInfo"];
                HttpPostedFile postFile2 = Request.Files["fileSatisfied"];
                HttpPostedFile postFile3 = Request.Files["fileBank"];
                HttpPostedFile postFile4 = Request.Files["fileLogo"];//企业logo
                string fileName = Request.Form["fileName1"];

                string postFileType = postFile != null ? fileName : "";

                string postFileType2 = postFile2 != null ? fileName : "";
                string postFileType3 = postFile3 != null ? fileName : "";
                string postFileType4 = postFile4 != null ? fileName : "";//企业logo
                bool checkSuccess = true;
                Response.Clear();
                // Only the first failing check writes a message: the first file must be doc or
                // docx, the logo jpg or jpeg, and files 2 and 3 must pass IsSafeUploadExt.
                if (postFileType != "" && postFileType != "doc" && postFileType != "docx")
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'企业介绍信息后缀名有误！'}"));

                    checkSuccess = false;
                }
                else if (postFileType4 != "" && postFileType4 != "jpg" && postFileType4 != "jpeg")
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'带中文名称企业logo后缀名有误！'}"));

                    checkSuccess = false;
                }
                else if (!SelraTra.Common.Util.IsSafeUploadExt(postFileType2) || !SelraTra.Common.Util.IsSafeUploadExt(postFileType3))
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'上传文件后缀名有误！'}"));

                    checkSuccess = false;
                }
                else
                {
                    // 10485760 bytes is 10 × 1024 × 1024. Any single present file above it fails
                    // the whole upload.
                    int size = 10485760;    // 10M
                    if ((postFile != null && postFile.ContentLength > size)
                        || (postFile2 != null && postFile2.ContentLength > size)
                        || (postFile3 != null && postFile3.ContentLength > size)|| (postFile4 != null && postFile4.ContentLength > size))
                    {
                        Response.Write(GetUTF8FileName("{code:-1,message:'上传文件不允许超过10Ｍ！'}"));
                        checkSuccess = false;
                    }
                }

                try
                {
                    if (checkSuccess == true)
                    {
                        // All files get one timestamp-plus-GUID prefix, and the _1 to _4 suffix
                        // keeps the names apart within one request.
                        string fileData = DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N");
                        string fileName1 = "";
                        string fileName2 = "";
                        string fileName3 = "";
                        string fileName4 = "";
                        if (postFileType != "")
                        {
                            fileName1 = fileData + "_1." + postFileType;
                            postFile.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + @"/TrainingReg/upload/" + fileName1);
                        }

                        if (postFileType2 != "")
                        {
                            fileName2 = fileData + "_2." + postFileType2;
                            postFile2.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + @"/TrainingReg/upload/" + fileName2);
                        }

                        if (postFileType3 != "")
                        {
                            fileName3 = fileData + "_3." + postFileType3;
                            postFile3.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + @"/TrainingReg/upload/" + fileName3);
                        }
                        if (postFileType4 != "")
                        {
                            fileName4 = fileData + "_4." + postFileType4;
                            postFile4.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + @"/TrainingReg/upload/" + fileName4);
                        }
                        
                        // Replies with the stored names as a single-quoted object literal; the
                        // name of each file not sent stays empty.
                        Response.Write("{code:1,message:'success',CompanyInfoFile:'" + fileName1 + "',fileSatisfied:'" + fileName2 + "',BankFile:'" + fileName3 + "',LogoFile:'" + fileName4 + "' }");
                    }
                }
                catch (Exception ex)
                {
                    // Files saved before the exception stay on disk; the reply reports failure
                    // only.
                    Response.Write(GetUTF8FileName("{code:-1,message:'上传文件失败！'}"));
                }
                // Ends the request whether validation, saving or the catch wrote the reply.
                Response.End();
            }
            else if (!string.IsNullOrEmpty(id) )
            {
                // A non-empty id is tested before getCity, GetCompanyMember and GetOldInfo, so
                // those methods are only reached when no id is given.
                isGet = true;
                
                    DataTable companyTable = developBll.GetByResourceId(id);
                    if (companyTable != null && companyTable.Rows != null && companyTable.Rows.Count > 0)
                    {
                        row = companyTable.Rows[0];
                     

                        // Outer-site users who did not create the record get a script alert and a
                        // redirect to TrainingReg under the application path.
                        if (Session["WEBUserID"] != null && Session["UserID"] == null && PublicFuction.CNullToStr(row["CreateUserID"]) != Session["WEBUserID"].ToString() )
                        {
                            // An application at the root has ApplicationPath "/", and it is
                            // replaced by an empty string so the redirect does not start with a
                            // double slash.
                            string path = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                            Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                            Response.Write("window.location='" + path + "/TrainingReg'");
                            Response.Write("</script>");
                            Response.End();
                        }
                        else
                        {
                            // Any intranet session marks the viewer as admin.
                            if (Session["UserID"] != null)
                            {
                                isAdmin = true;
                            }

                            // CanSave reads row, so it is evaluated only here, after row is set.
                            canSave = CanSave;
                        }

                        hidID.Value = row["ID"].ToString();
                    }
              
            }
            else if (method == "getCity")
            {
                // Returns one option tag per city, with City as both value and text; a null table
                // gives an empty reply.
                string selectP = Request.Form["pName"];
                DataTable companyTable = developBll.GetCitys(selectP);
                StringBuilder str = new StringBuilder("");
                if (companyTable != null && companyTable.Rows != null)
                {
                    foreach (DataRow row in companyTable.Rows)
                    {
                        str.AppendFormat("<option value='{0}'>{0}</option>", row["City"]);
                    }
                }

                Response.Clear();
                Response.Write(str.ToString());
                Response.End();
            }
            else if (method == "GetCompanyMember")
            {
                // Falls back to member id "0" when neither session key is set.
                string memberId = "0";
                if (Session["WEBUserID"] != null || Session["UserID"] != null)
                {
                    memberId = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                }
                DataTable dttable = cmBll.GetCompanyMember(memberId);
                if (dttable != null && dttable.Rows != null && dttable.Rows.Count > 0)
                {
                    isGet3 = true;
                    isGet2 = false;
                    // The rename makes the client receive the mobile number under the key
                    // MobilePhone.
                    dttable.Columns["ManagerMobile"].ColumnName = "MobilePhone";
                    row3 = dttable.Rows[0];
                    StringBuilder str = new StringBuilder("");

                    // The reply is Name§Value pairs joined by ∮, such as
                    // "CompanyName§A∮MobilePhone§B" once the trailing ∮ is trimmed. FoundDate is
                    // parsed and rewritten as yyyy-MM-dd.
                    for (int i = 0; i < dttable.Columns.Count; i++)
                    {
                        if (dttable.Columns[i].ColumnName == "FoundDate")
                        {
                            str.AppendFormat(dttable.Columns[i].ColumnName + "§" + DateTime.Parse(dttable.Rows[0][i].ToString()).ToString("yyyy-MM-dd") + "∮");
                        }
                        else
                            str.AppendFormat(dttable.Columns[i].ColumnName + "§" + dttable.Rows[0][i].ToString() + "∮");
                    }

                    Response.Clear();
                    Response.Write(str.ToString().TrimEnd('∮'));
                    Response.End();
                }
                else
                {
                    // An empty reply tells the client that no company member was found.
                    Response.Clear();
                    Response.Write(string.Empty);
                    Response.End();
                }
            }
            else if (method == "GetOldInfo")
            {
                string memberId = "0";
                if (Session["WEBUserID"] != null || Session["UserID"] != null)
                {
                    memberId = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                }
                DataTable dttable = cmBll.GetCompanyMember(memberId);
                if (dttable != null && dttable.Rows != null && dttable.Rows.Count > 0)
                {
                    isGet3 = true;
                    isGet2 = false;
                    dttable.Columns["ManagerMobile"].ColumnName = "MobilePhone";
                    row3 = dttable.Rows[0];
                    #region 获取老版本企业申请表上次年审记录
                    // Finds the newest status-5 application under the member's company name.
                    // Single quotes in the name are doubled so the name stays inside the SQL
                    // literal.
                    String sql = @"select top 1 * from Register_CompanyDeveloperInfo B 
	                            left join Register_WebResourceActivity C on B.WebResourceActivityID=C.ID
	                            where C.status=5 and  B.CompanyName ='" + PublicFuction.CNullToStr(row3["CompanyName"]).Replace("'", "''") + "' order by C.CreateDate desc";
                    DataSet oldInfodt = new DataSet();
                    DataSource.Query(sql,oldInfodt);
                    if (oldInfodt != null && oldInfodt.Tables != null && oldInfodt.Tables.Count > 0 && oldInfodt.Tables[0].Rows.Count > 0)
                    {
                        isGet2 = true;
                        isGet3 = false;
                        row2 = oldInfodt.Tables[0].Rows[0];
                        StringBuilder str = new StringBuilder("");
                        for (int i = 0; i < oldInfodt.Tables[0].Columns.Count; i++)
                        {
                            if (oldInfodt.Tables[0].Columns[i].ColumnName == "FoundDate")
                            {
                                str.AppendFormat(oldInfodt.Tables[0].Columns[i].ColumnName + "§" + DateTime.Parse(oldInfodt.Tables[0].Rows[0][i].ToString()).ToString("yyyy-MM-dd") + "∮");
                            }
                            else if (oldInfodt.Tables[0].Columns[i].ColumnName == "IsApplyGood")
                            {
                                // IsApplyGood is always sent as 0, whatever the stored value is.
                                str.AppendFormat(oldInfodt.Tables[0].Columns[i].ColumnName + "§0∮");
                            }
                            else
                                str.AppendFormat(oldInfodt.Tables[0].Columns[i].ColumnName + "§" + oldInfodt.Tables[0].Rows[0][i].ToString() + "∮");
                        }
                        Response.Clear();
                        // The leading "1" tells the client that the fields come from the previous
                        // application. The "2" below marks fields taken from the member record.
                        Response.Write("1"+str.ToString().TrimEnd('∮'));
                        Response.End();
                    }
                    #endregion
                    else
                    {
                        StringBuilder str = new StringBuilder("");

                        for (int i = 0; i < dttable.Columns.Count; i++)
                        {
                            if (dttable.Columns[i].ColumnName == "FoundDate")
                            {
                                str.AppendFormat(dttable.Columns[i].ColumnName + "§" + DateTime.Parse(dttable.Rows[0][i].ToString()).ToString("yyyy-MM-dd") + "∮");
                            }
                            else if (dttable.Columns[i].ColumnName == "IsApplyGood")
                            {
                                str.AppendFormat(dttable.Columns[i].ColumnName + "§0∮");
                            }
                            else
                                str.AppendFormat(dttable.Columns[i].ColumnName + "§" + dttable.Rows[0][i].ToString() + "∮");
                        }

                        Response.Clear();
                        Response.Write("2"+str.ToString().TrimEnd('∮'));
                        Response.End();
                    }
                }
                else
                {
                    Response.Clear();
                    Response.Write(string.Empty);
                    Response.End();
                }
            }
            else if (!string.IsNullOrEmpty(resourceID))     // 获取资源号，加载资源信息
            {
                DataTable activityTable = new WebResourceActivity().GetWebResourceActivity(memberCode, resourceID);
                if (activityTable != null && activityTable.Rows != null && activityTable.Rows.Count > 0)
                {
                    DataRow activityRow = activityTable.Rows[0];
                    DataTable companyTable = developBll.GetByResourceId(PublicFuction.CNullToStr(activityRow["ID"]));
                    if (companyTable != null && companyTable.Rows != null && companyTable.Rows.Count > 0) {
                        DataRow companyRow = companyTable.Rows[0];
                        isGet = true;                        
                        row = companyRow;
                        hidID.Value = row["ID"].ToString();
                    }                   
                }
                // A non-empty id is always taken by the earlier branch, so this check always
                // passes here.
                if (string.IsNullOrEmpty(id))
                {
                    string memberId = "0";
                    if (Session["WEBUserID"] != null || Session["UserID"] != null)
                    {
                        memberId = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                    }
                    DataTable dttable = cmBll.GetCompanyMember(memberId);
                    if (dttable != null && dttable.Rows != null && dttable.Rows.Count > 0)
                    {
                        // The company name and member type of the current member go into hidden
                        // fields for the form.
                        hidCompanyName.Value = PublicFuction.CNullToStr(dttable.Rows[0]["CompanyName"]);
                            hidMemberType.Value = PublicFuction.CNullToStr(dttable.Rows[0]["MemberType"]);
                    }
                }

            }
            // Reached only by normal page loads, since every method branch ends the response. The
            // province list and the rendered ConstructionQuality dropdown HTML are prepared for
            // the markup.
            proTable = developBll.GetProvinces();
            DropDownList dropDown = new DropDownList();
            dropDown.ID = "ConstructionQuality";
            dropDown.Attributes.Add("name", "ConstructionQuality");
            // The selected value comes from GetValue, so it is the stored ConstructionQuality when
            // a record was loaded and empty otherwise.
            new COSystemLib.BindData("10400568", dropDown, 7, GetValue("ConstructionQuality"));
            System.IO.StringWriter writer = new System.IO.StringWriter();
            HtmlTextWriter write = new HtmlTextWriter(writer);
            dropDown.RenderControl(write);
            ConstructionTable = writer.ToString();
            // Copies the query value, which may be null when none was given.
            hidResourceId.Value = resourceID;
        }


        /// <summary>
        /// 检查保存权限
        /// </summary>
        /// <returns></returns>
        private bool CanSave
        {
            // Intranet users get the Modify right of their authorization. Outer-site users may
            // save only while the record's status is not 2, 3 or 5 and a WEBUserID session exists.
            // The getter reads row, so it needs a loaded record.
            get
            {
                if (Session["UserID"] != null)
                {
                    Authorization auth = new Authorization("107515");
                    return auth.Modify;
                }

                string status = PublicFuction.CNullToStr(row["status"]);
                return status != "2" && status != "3" && status != "5" && Session["WEBUserID"] != null;
            }
        }

        #region(去除中文乱码)
        /// <summary>
        /// Converts the message text between UTF8 and the system default encoding and decodes the
        /// result with the default encoding. Any exception returns the input unchanged.
        /// </summary>
        private string GetUTF8FileName(string fileName)
        {
            try
            {
                byte[] bytes = System.Text.Encoding.Convert(System.Text.Encoding.UTF8, System.Text.Encoding.Default, System.Text.Encoding.Default.GetBytes(fileName));
                System.IO.Stream stream = new System.IO.MemoryStream(bytes);
                System.IO.StreamReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.Default);
                fileName = reader.ReadToEnd();
                reader.Close();
                reader.Dispose();
            }
            catch (Exception ex)
            {
            }
            return fileName;
        }
        #endregion

        /// <summary>
        /// Returns "1995-01-01" when no record was loaded or the column is empty; otherwise row's
        /// value goes through CNullToDateString. row2 is never consulted.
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
            }
            return "1995-01-01";
        }
        /// <summary>
        /// Gives an empty string without a loaded record, otherwise the column as a decimal
        /// formatted with "G0"; row2 is never consulted.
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
        /// 返回的宁不为null empty 
        /// </summary>
        /// <param name="colName"></param>
        /// <returns></returns>
        protected string GetValue(string colName)
        {
            // Uses row when a record was loaded. Otherwise it uses row2 when isGet2 is set and the
            // column exists. All other cases give an empty string, which is also the result when
            // isGet is true but row is null.
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {

                string returnstr = "";
                
                if (isGet2)
                {
                    
                    if (row2 != null)
                    {
                        // The column check lets callers ask for fields that the previous
                        // application table lacks without the DataRow indexer throwing; row has no
                        // such check.
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            returnstr = PublicFuction.CNullToStr(row2[colName]);//排它

					}
                }
              
                return returnstr;
	}
            return "";
        }

        /// <summary>
        /// 返回的不为null empty
        /// </summary>
        /// <param name="colName"></param>
        /// <returns></returns>
        protected string GetValue(string colName, int type)
        {
            // type 1 defaults to "0", type 2 to "0.00" and any other type to an empty string. With
            // type 2 and an empty value in row, the result is "0.00".
            string returnstr = "";
            if (type == 1)
            {
                returnstr = "0";
            }
            if (type == 2)
            {
                returnstr = "0.00";
            }
            if (isGet)
            {
                if (row != null)
                {
                    // Only a non-empty row value replaces the default. A row2 value below replaces
                    // it even when that value is empty.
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
                            returnstr = PublicFuction.CNullToStr(row2[colName]);//排它

					}
                }
                
            }

            return returnstr;
        }
    }
}
