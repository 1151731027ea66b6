/*
 * Serves a page for entering a company developer-info record tied to a resource activity, and also
 * acts as an endpoint picked by the "method" query value. OnInit checks the session first: save
 * and getCity stop with JSON code 444 when neither session key is set, and postFile skips every
 * check. Page_Load then either handles a request and ends the response (save, postFile, getCity,
 * GetCompanyMember, GetOldInfo), or loads a record for the markup. To load a record it sets
 * row/isGet or row2/isGet2 and builds the province table and the construction-quality drop-down.
 * The Get* helpers read those rows, so the markup only gets values after Page_Load has run.
 */
using RegisterManagerLib;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using System.IO;
using Newtonsoft.Json;
using SelraTra.Common;
using System.Text;
using Aspose.Words;
using System.Web.UI.HtmlControls;
using RegisterManager.Activity;
using RegisterManager.CompanyMember;

namespace SelraTra.Activity
{
    public partial class DevelopInfoAddSecond : BasePage
    {
        /// <summary>
        /// Business object used here to load, save and copy developer records and to list provinces
        /// and cities.
        /// </summary>
        private CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        private RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();
        /// <summary>
        /// row is the record being edited, row2 the newest matching record found by GetOldInfo, and
        /// row3 the company member row.
        /// </summary>
        protected DataRow row = null, row2 = null, row3 = null;
        /// <summary>
        /// The value helpers check isGet before isGet2, so row always wins over row2 when both are
        /// set.
        /// </summary>
        bool isGet = false, isGet2 = false, isGet3 = false;
        /// <summary>
        /// Filled from developBll.GetProvinces on every request that reaches the end of Page_Load.
        /// </summary>
        protected DataTable proTable = null;
        /// <summary>
        /// Holds the rendered HTML of the ConstructionQuality drop-down, built at the end of
        /// Page_Load.
        /// </summary>
        protected string ConstructionTable = "";
        /// <summary>
        /// Stays true unless a record is loaded by id, when it is recomputed from CanSave.
        /// </summary>
        protected bool canSave = true;
        protected bool isAdmin = false;
        /// <summary>
        /// Normalised so the markup never sees null: a missing or empty query value becomes "".
        /// </summary>
        protected string isback;
        /// <summary>
        /// Set only when the YearCapital query in Page_Load returns a row; otherwise it stays
        /// empty.
        /// </summary>
        protected string LastYearCapital = "";
        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];
            if (Request.QueryString["jumptype"] != null && Request.QueryString["jumptype"] != "")
            {
                jumptype = Request.QueryString["jumptype"].ToString();
            }
            else
            {
                jumptype = "";
            }
            isback = Request.QueryString["isback"];
            isback = string.IsNullOrEmpty(isback) ? "" : isback;
            // Upload requests pass through without any session check or base initialisation.
            if (method != "postFile")
            {
                if (method == "save" || method == "getCity")
                {
                    // Either a front-end (WEBUserID) or an admin (UserID) session is enough for
                    // save and getCity.
                    if (Session["WEBUserID"] == null && Session["UserID"] == null)
                    {
                        Response.Clear();
                        // Response.End stops the request here, so Page_Load never runs for an
                        // unauthenticated save or getCity.
                        Response.Write(JsonConvert.SerializeObject(new { code = 444, id = -1 }));
                        Response.End();
                    }
                }
                else
                {
                    // Base initialisation runs only when there is no UserID session; with an admin
                    // session it is skipped.
                    if (Session["UserID"] == null)
                    {
                        base.OnInit(e);
                    }
                }
            }
        }
        /// <summary>
        /// Created anew on each Page_Load.
        /// </summary>
        protected RegisterManagerLib.Resource resource;
        protected void Page_Load(object sender, EventArgs e)
        {
            resource = new RegisterManagerLib.Resource();
            string method = Request.QueryString["method"];
            string resourceID = Request.QueryString["resourceID"];
            string id = Request.QueryString["id"];
            // WebName takes WEBUserID first and falls back to UserID; it identifies the user in
            // the lookups and saves below.
            string WebName = string.Empty;
            string IsProject = Request.QueryString["IsProject"];
            if (Request.QueryString["jumptype"] != null && Request.QueryString["jumptype"] != "") jumptype = Request.QueryString["jumptype"];
            if (Session["WEBUserID"] != null)
            {
                WebName = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                WebName = Session["UserID"].ToString();
            }
            else
            {
                // With no session, the request is answered with JSON code 445 and ended, unless it
                // is an upload or jumptype is "web". In those cases WebName stays empty and
                // processing continues.
                if (method != "postFile" && jumptype != "web")
                {
                    Response.Write(JsonConvert.SerializeObject(new { code = 445, id = id }));
                    Response.End();
                }
            }
            if (method == "save")
            {
                Util.SetService(2,PublicFuction.CNullToInt(WEBUserID));
                //保存信息
                Response.Clear();
                RegisterManager.Activity.WebResourceActivity activity = new RegisterManager.Activity.WebResourceActivity();
                // A new record has no id, so resourceID falls back to the posted form. If this
                // user already has an activity for that resource, the request is answered with
                // code 445 and nothing is saved.
                if (string.IsNullOrEmpty(id))
                {
                    if (string.IsNullOrEmpty(resourceID))
                    {
                        resourceID = Request.Form["resourceID"];
                    }
                    DataTable dt = activity.GetWebResourceActivity(WebName, resourceID);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        Response.Write(JsonConvert.SerializeObject(new { code = 445, id = id }));
                        Response.End();
                    }

                }
                else
                {
                    // For an existing record, a front-end session without UserID may only save a
                    // record whose CreateUserID equals its own WEBUserID; otherwise the answer is
                    // code -1. Admin sessions skip this check.
                    DataTable own = developBll.GetByResourceId(id);
                    if (Session["WEBUserID"] != null && Session["UserID"] == null && own.Rows.Count > 0 && PublicFuction.CNullToStr(own.Rows[0]["CreateUserID"]) != Session["WEBUserID"].ToString())
                    {
                        Response.Write(JsonConvert.SerializeObject(new { code = -1, id = id }));
                        Response.End();
                    }
                }
                string ComType = Request.Form["CompanyInfo"];
                // id is passed by ref, so the id written to the response is whatever Save leaves
                // in it.
                COSystemLib.Base.ReturnCode code = developBll.Save(Request.Form, ref id, WebName);

                // IsProject values 1 and 2 both call CopyProject and pass the flag through; the
                // developer id is looked up from id after Save. Any other value skips the copy.
                if (IsProject == "1")
                {
                    developBll.CopyProject(WebName, developBll.GetDevelopIdByWebRid(id), IsProject);
                }
                else if (IsProject == "2")
                {
                    developBll.CopyProject(WebName, developBll.GetDevelopIdByWebRid(id), IsProject);
                }

                Response.Write(JsonConvert.SerializeObject(new { code = code.Code, id = id }));
                Response.End();
            }
            else if (method == "postFile")
            {
                //上传附件信息
                System.Web.HttpPostedFile file1 = Request.Files["fileCompanyInfo"];
                // All four files take their extension from the one form field fileName1. A file
                // that was not posted gets "", and is then skipped by the checks and the save.
                System.Web.HttpPostedFile file2 = Request.Files["fileSatisfied"];
                System.Web.HttpPostedFile file3 = Request.Files["fileBank"];
                System.Web.HttpPostedFile file4 = Request.Files["fileLogo"];
                string fileExtension = Request.Form["fileName1"];
                string extension1 = file1 != null ? fileExtension : "";
                string extension2 = file2 != null ? fileExtension : "";
                string extension3 = file3 != null ? fileExtension : "";
                string extension4 = file4 != null ? fileExtension : "";
                bool allowCopy = true;
                Response.Clear();
                // The checks run in order and only the first failure writes a message. The company
                // info file must be doc/docx, the logo jpg/jpeg, and the other two must pass
                // IsSafeUploadExt.
                if (extension1 != "" && extension1 != "doc" && extension1 != "docx")
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'企业介绍信息后缀名有误！'}"));
                    allowCopy = false;
                }
                else if (extension4 != "" && extension4 != "jpg" && extension4 != "jpeg")
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'带中文名称企业logo后缀名有误！'}"));
                    allowCopy = false;
                }
                else if (!SelraTra.Common.Util.IsSafeUploadExt(extension2) || !SelraTra.Common.Util.IsSafeUploadExt(extension3))
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'上传文件后缀名有误！'}"));
                    allowCopy = false;
                }
                else
                {
                    // 1024 * 1024 * 10 = 10,485,760 bytes. A file of exactly that size passes, and
                    // files that were not posted are not checked.
                    int fileMaxSize = 1024 * 1024 * 10;
                    if ((file1 == null || file1.ContentLength <= fileMaxSize) && (file2 == null || file2.ContentLength <= fileMaxSize) && (file3 == null || file3.ContentLength <= fileMaxSize) && (file4 == null || file4.ContentLength <= fileMaxSize))
                    {

                    }
                    else
                    {
                        Response.Write(GetUTF8FileName("{code:-1,message:'上传文件不允许超过10Ｍ！'}"));
                        allowCopy = false;
                    }
                }
                try
                {
                    if (allowCopy)
                    {
                        // A timestamp to the second plus a 32-digit hex GUID. The suffixes _1 to
                        // _4 below tell the four files apart, so all of them share this one key.
                        string uniqueKey = DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N");
                        string attachFile1 = "";
                        string attachFile2 = "";
                        string attachFile3 = "";
                        string attachFile4 = "";
                        if (extension1 != "")
                        {
                            attachFile1 = uniqueKey + "_1." + extension1;
                            // Files are written to TrainingReg/upload under the application's
                            // physical path.
                            file1.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + attachFile1);
                        }
                        if (extension2 != "")
                        {
                            attachFile2 = uniqueKey + "_2." + extension2;
                            file2.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + attachFile2);
                        }
                        if (extension3 != "")
                        {
                            attachFile3 = uniqueKey + "_3." + extension3;
                            file3.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + attachFile3);
                        }
                        if (extension4 != "")
                        {
                            attachFile4 = uniqueKey + "_4." + extension4;
                            file4.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + attachFile4);
                        }
                        // Names of files that were not saved are empty strings. The reply is a
                        // single-quoted script-style literal, not strict JSON.
                        Response.Write("{code:1,message:'success',CompanyInfoFile:'" + attachFile1 + "',fileSatisfied:'" + attachFile2 + "',BankFile:'" + attachFile3 + "',LogoFile:'" + attachFile4 + "' }");
                    }
                }
                catch (Exception ex)
                {
                    Response.Write("{code:1,message:'success'}");
                }
                Response.End();
            }
            else if (!string.IsNullOrEmpty(id))
            {
                // isGet is set before the lookup. If no row is found, row stays null and the
                // helpers return their defaults.
                isGet = true;
                DataTable dtResult = developBll.GetByResourceId(id);
                if (dtResult != null && dtResult.Rows != null && dtResult.Rows.Count > 0)
                {
                    row = dtResult.Rows[0];
                    // Applies the same owner check as save, but answers with a script alert and a
                    // redirect to /TrainingReg. strPath is empty when the app runs at the root, so
                    // the path does not start with "//".
                    if (Session["WEBUserID"] != null && Session["UserID"] == null && PublicFuction.CNullToStr(row["CreateUserID"]) != Session["WEBUserID"].ToString())
                    {
                        string strPath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + strPath + "/TrainingReg'");
                        Response.Write("</script>");
                        Response.End();
                    }
                    else
                    {
                        if (Session["UserID"] != null)
                        {
                            isAdmin = true;
                        }
                        // CanSave reads row["status"], so it must come after row is assigned.
                        canSave = CanSave;
                    }
                    // Passes the record's ID to the client in a hidden field.
                    hidID.Value = row["ID"].ToString();
                }

                #region 取去年注资金额

                if (dtResult != null && dtResult.Rows != null && dtResult.Rows.Count > 0)
                {
                // Takes YearCapital from this member's records with status 5 that were created two
                // years before the current year. For example, when GETDATE is in year Y, records
                // from Y−2 match. CONVERT style 120 gives the four-digit year, and the newest
                // activity comes first.
                string sql = @"select b.YearCapital from Register_CompanyDeveloperInfo B 
                                left join Register_WebResourceActivity C on B.WebResourceActivityID = C.ID
                                where c.memberid = " + dtResult.Rows[0]["MemberID"].ToString() + "    " +
                             @"and CONVERT(varchar(4), B.CreateDate, 120)= YEAR(GETDATE()) - 2   and status = 5
                                order by C.CreateDate desc ";
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, null, dt);
                if (dt.Rows.Count > 0)
                {
                    // Only the first cell of the first row is used.
                    LastYearCapital = dt.Rows[0][0].ToString();
                }
                }

                #endregion
            }
            else if (method == "getCity")
            {
                // Each city becomes an option whose value and text are both the city name. The
                // reply is empty when the table is null.
                string pName = Request.Form["pName"];
                DataTable dt = developBll.GetCitys(pName);
                StringBuilder str = new StringBuilder("");
                if (dt != null && dt.Rows != null)
                {
                    foreach (DataRow row in dt.Rows)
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
                #region 获取公司信息
                // "0" is passed as the user when there is no session.
                string WebUserName = "0";
                if (Session["WEBUserID"] != null || Session["UserID"] != null)
                {
                    WebUserName = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                }
                DataTable tableData = cmBll.GetCompanyMember(WebUserName);
                if (tableData != null && tableData.Rows != null && tableData.Rows.Count > 0)
                {
                    isGet3 = true;
                    isGet2 = false;
                    // Renames the column so the reply uses the key MobilePhone instead of
                    // ManagerMobile.
                    tableData.Columns["ManagerMobile"].ColumnName = "MobilePhone";
                    row3 = tableData.Rows[0];
                    StringBuilder str = new StringBuilder("");
                    // The reply is name§value pairs joined by ∮, and TrimEnd drops the trailing ∮.
                    // For example, columns A and B give "A§x∮B§y".
                    for (int j = 0; j < tableData.Columns.Count; j++)
                    {
                        if (tableData.Columns[j].ColumnName == "FoundDate")
                        {
                            // FoundDate is reparsed and written as yyyy-MM-dd. DateTime.Parse
                            // throws if the value is empty.
                            str.AppendFormat(tableData.Columns[j].ColumnName + "§" + DateTime.Parse(tableData.Rows[0][j].ToString()).ToString("yyyy-MM-dd") + "∮");
                        }
                        else
                            str.AppendFormat(tableData.Columns[j].ColumnName + "§" + tableData.Rows[0][j].ToString() + "∮");
                    }
                    Response.Clear();
                    Response.Write(str.ToString().TrimEnd('∮'));
                    Response.End();
                }
                else
                {
                    Response.Clear();
                    Response.Write("");
                    Response.End();
                }
                #endregion
            }
            else if (method == "GetOldInfo")
            {
                #region 获取企业最新信息
                // Looks up the member first and then the newest status-5 developer record with the
                // same company name. The reply is prefixed "1" with that record's fields, or "2"
                // with the member's fields when there is none, and is empty when there is no
                // member.
                string WebUserName = "0";
                if (Session["WEBUserID"] != null || Session["UserID"] != null)
                {
                    WebUserName = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                }
                DataTable tableData = cmBll.GetCompanyMember(WebUserName);

                if (tableData != null && tableData.Rows != null && tableData.Rows.Count > 0)
                {
                    isGet3 = true;
                    isGet2 = false;
                    tableData.Columns["ManagerMobile"].ColumnName = "MobilePhone";
                    row3 = tableData.Rows[0];
                    // Apostrophes in the company name are doubled before it is placed in the
                    // quoted literal. select * returns the columns of both joined tables.
                    string sql = @"select top 1 * from Register_CompanyDeveloperInfo B 
	                            left join Register_WebResourceActivity C on B.WebResourceActivityID=C.ID
	                            where C.status=5 and  B.CompanyName ='" + PublicFuction.CNullToStr(row3["CompanyName"]).Replace("'", "''") + "' order by C.CreateDate desc";
                    DataSet ds = new DataSet();
                    COSystemLib.DataSource.Query(sql, ds);
                    if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        isGet2 = true;
                        isGet3 = false;
                        row2 = ds.Tables[0].Rows[0];
                        StringBuilder str = new StringBuilder("");

                        for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
                        {
                            if (ds.Tables[0].Columns[j].ColumnName == "FoundDate")
                            {
                                str.AppendFormat(ds.Tables[0].Columns[j].ColumnName + "§" + DateTime.Parse(ds.Tables[0].Rows[0][j].ToString()).ToString("yyyy-MM-dd") + "∮");
                            }
                            else if (ds.Tables[0].Columns[j].ColumnName == "IsApplyGood")
                            {
                                // IsApplyGood is always sent as 0, whatever is stored.
                                str.AppendFormat(ds.Tables[0].Columns[j].ColumnName + "§0∮");
                            }
                            else
                                str.AppendFormat(ds.Tables[0].Columns[j].ColumnName + "§" + ds.Tables[0].Rows[0][j].ToString() + "∮");
                        }
                        Response.Clear();
                        Response.Write("1" + str.ToString().TrimEnd('∮'));
                        Response.End();
                    }
                    else
                    {
                        StringBuilder str = new StringBuilder("");
                        for (int j = 0; j < tableData.Columns.Count; j++)
                        {
                            if (tableData.Columns[j].ColumnName == "FoundDate")
                            {
                                str.AppendFormat(tableData.Columns[j].ColumnName + "§" + DateTime.Parse(tableData.Rows[0][j].ToString()).ToString("yyyy-MM-dd") + "∮");
                            }
                            else if (tableData.Columns[j].ColumnName == "IsApplyGood")
                            {
                                // The member fallback also forces IsApplyGood to 0, so both
                                // replies agree on it.
                                str.AppendFormat(tableData.Columns[j].ColumnName + "§0∮");
                            }
                            else
                                str.AppendFormat(tableData.Columns[j].ColumnName + "§" + tableData.Rows[0][j].ToString() + "∮");
                        }
                        Response.Clear();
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
            else if (!string.IsNullOrEmpty(resourceID))
            {
                //通过获奖资源来的
                DataTable dt = new RegisterManager.Activity.WebResourceActivity().GetWebResourceActivity(WebName, resourceID);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    DataTable tableResult = developBll.GetByResourceId(PublicFuction.CNullToStr(row["ID"]));
                    if (tableResult != null && tableResult.Rows != null && tableResult.Rows.Count > 0)
                    {
                        DataRow drResult = tableResult.Rows[0];
                        isGet = true;
                        this.row = drResult;
                        hidID.Value = this.row["ID"].ToString();
                    }
                }
                // Fills the hidden company name and member type from the member row for a new
                // entry.
                if (string.IsNullOrEmpty(id))
                {
                    string WebUserName = "0";
                    if (Session["WEBUserID"] != null || Session["UserID"] != null)
                    {
                        WebUserName = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                    }
                    DataTable tableData = cmBll.GetCompanyMember(WebUserName);
                    if (tableData != null && tableData.Rows != null && tableData.Rows.Count > 0)
                    {
                        hidCompanyName.Value = PublicFuction.CNullToStr(tableData.Rows[0]["CompanyName"]);
                        hidMemberType.Value = PublicFuction.CNullToStr(tableData.Rows[0]["MemberType"]);
                    }
                }
            }

            // Reached only by requests not ended above, that is, normal page renders.
            DataTable dt2 = developBll.GetProvinces();
            this.proTable = dt2;

            // The drop-down is built off the page, bound through BindData with its current value
            // taken from GetValue, then rendered into a string for the markup.
            DropDownList ddl = new DropDownList();
            ddl.ID = "ConstructionQuality";
            ddl.Attributes.Add("name", "ConstructionQuality");
            new BindData("10400568", ddl, 7, GetValue("ConstructionQuality"));
            //取得值的Html
            System.IO.StringWriter sw = new System.IO.StringWriter();
            HtmlTextWriter w = new HtmlTextWriter(sw);
            ddl.RenderControl(w);
            ConstructionTable = sw.ToString();

            // Echoes the resourceID from the query string to the client, even when it is null.
            this.hidResourceId.Value = resourceID;
        }
        #region 公司附属方法

        protected string jumptype = "";
        /// <summary>
        /// An admin session depends only on the Modify right of Authorization("107515"). Otherwise
        /// saving is allowed when the status is not 2, 3 or 5 and a front-end session exists; this
        /// path needs row to be set.
        /// </summary>
        private bool CanSave
        {
            get
            {
                if (Session["UserID"] != null)
                {
                    //如果是管理员可以进行修改的话
                    COSystemLib.Base.Authorization at = new COSystemLib.Base.Authorization("107515");
                    return at.Modify;
                }
                string strStatus = PublicFuction.CNullToStr(row["status"]);
                return strStatus != "2" && strStatus != "3" && strStatus != "5" && Session["WEBUserID"] != null;
            }
        }
        /// <summary>
        /// Encodes the text with the default encoding, converts those bytes from UTF-8 to Default,
        /// then decodes them again with Default. If any step throws, the input is returned
        /// unchanged.
        /// </summary>
        private string GetUTF8FileName(string fileName)
        {
            try
            {
                byte[] data = Encoding.Convert(Encoding.UTF8, Encoding.Default, Encoding.Default.GetBytes(fileName));
                Stream stream = new MemoryStream(data);
                StreamReader sr = new StreamReader(stream, Encoding.Default);
                fileName = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
            }
            catch (Exception e)
            {

            }
            return fileName;
        }
        /// <summary>
        /// Reads only row, never row2. It returns "1995-01-01" when there is no loaded record or
        /// the column is empty.
        /// </summary>
        protected string GetDateValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string outYear = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(outYear))
                    {
                        return "1995-01-01";
                    }
                    return PublicFuction.CNullToDateString(row[colName]);
                }
            }
            return "1995-01-01";
        }

        /// <summary>
        /// Formats the decimal with "G0", so no fixed number of decimals is forced. It returns ""
        /// when there is no loaded record.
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
        /// When isGet is set, reads row directly, and a column missing from row throws. Otherwise
        /// it reads row2 only if the column exists, else returns "".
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
                string ret = "";
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)

                            ret = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
                return ret;
            }
            return "";
        }
        /// <summary>
        /// The default is "0" for type 1, "0.00" for type 2 and "" otherwise. With row, an empty
        /// value falls back to the default; for example, type 2 with an empty column gives "0.00".
        /// With row2, a present column replaces the default even when empty.
        /// </summary>
        protected string GetValue(string colName, int type)
        {
            string result = "";
            if (type == 1)
            {
                result = "0";
            }
            else if (type == 2)
            {
                result = "0.00";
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
                            result = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
            }
            return result;
        }
        #endregion
    }
}
