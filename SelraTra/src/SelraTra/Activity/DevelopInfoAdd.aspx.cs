/*
 * Serves the add and edit form for a developer certification record, plus several request modes
 * chosen by the "method" query value. "save" stores the form and answers JSON, and "postFile"
 * saves uploaded files. "getCity", "GetCompanyMember" and "GetOldInfo" answer plain text for the
 * page script. With no method the form is rendered. OnInit filters requests by session before
 * Page_Load runs. Page_Load sets one of row, row2 or row3 with its isGet flag, and the GetValue
 * helpers read those rows when the markup calls them.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using RegisterManagerLib;
using SelraTra.Common;
using RegisterManager.CompanyMember;
using System.IO;
using System.Web.UI;

namespace SelraTra.Activity
{
    /// <summary>
    /// 添加开发体系认证
    /// </summary>
    public class DevelopInfoAdd : BasePage
    {
        protected DataRow row = null;//开发体系认证
        protected DataRow row2 = null;//开发体系认证上一年信息
        protected DataRow row3 = null;//企业库信息
        /// <summary>
        /// True once the record for the current id or resource is loaded into row; GetValue,
        /// GetDateValue and GetDecCalue read row only when it is set.
        /// </summary>
        private bool isGet = false;
        /// <summary>
        /// True when a previous approved record of the same company was loaded into row2; GetValue
        /// uses row2 only when isGet is false.
        /// </summary>
        private bool isGet2 = false;
        private bool isGet3 = false;
        protected DataTable proTable = null;//省份信息
        /// <summary>
        /// Rendered HTML of the quality dropdown, built at the end of Page_Load.
        /// </summary>
        protected string ConstructionTable="";//施工质量诚信评价（评级)
        /// <summary>
        /// Stays true unless a record is loaded by id, in which case CanSave decides.
        /// </summary>
        protected bool canSave = true;
        protected bool isAdmin = false;//是管理员
        protected string LastYearCapital = "";//开发体系认证上一年信息
        protected string jumptype = "";

        protected string isback;//是否返回

        protected RegisterManagerLib.Resource resource;

        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected HtmlInputHidden hidResourceId;
        protected HtmlInputHidden hidID;
        protected HtmlInputHidden hidCompanyName;
        protected HtmlInputHidden hidMemberType;

        RegisterManager.Activity.CompanyDeveloperInfo developBll = new RegisterManager.Activity.CompanyDeveloperInfo();
        RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();

        /// <summary>
        /// "postFile" passes without a session check. "save" and "getCity" with neither session ID
        /// get JSON code 444 and the response ends. Any other request calls base.OnInit only when
        /// UserID is absent, so BasePage's init logic is skipped for UserID sessions.
        /// </summary>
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
            // Normalized so isback is never null.
            isback = string.IsNullOrEmpty(isback) ? "" : isback;

            if (method != "postFile")
            {
                if (method == "save" || method == "getCity")
                {
                    if (Session["WEBUserID"] == null && Session["UserID"] == null)
                    {
                        Response.Clear();
                        Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { code = 444, id = -1 }));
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
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            LeftMenu1.MemberServices = this.MemberServices;

            resource = new Resource();

            string method = Request.QueryString["method"];
            string resourceId = Request.QueryString["resourceID"];
            string id = Request.QueryString["id"];//开发体系认证ID
            string memberID = string.Empty;
            string IsProject = Request.QueryString["IsProject"];//1上一年项目拷贝，2上上年项目信息
            if (Request.QueryString["jumptype"] != null && Request.QueryString["jumptype"] != "")
                jumptype = Request.QueryString["jumptype"];

            // WEBUserID is preferred over UserID as the member ID.
            if (Session["WEBUserID"] != null)
            {
                memberID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                memberID = Session["UserID"].ToString();
            }
            else
            {
                // With no session, only "postFile" or jumptype "web" continue, and memberID then
                // stays empty.
                if (method != "postFile" && jumptype != "web")
                {
                    Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { code = 445, id = id }));
                    Response.End();
                }
            }

            // Takes YearCapital from the member's status 5 record created two years before the
            // current year, newest activity first; only the first row is used.
            string s1 = @"select b.YearCapital from Register_CompanyDeveloperInfo B 
                                left join Register_WebResourceActivity C on B.WebResourceActivityID = C.ID
                                where c.memberid = " + PublicFuction.CNullToInt(memberID) + @"    and CONVERT(varchar(4), B.CreateDate, 120)= YEAR(GETDATE()) - 2   and status = 5
                                order by C.CreateDate desc ";
            DataTable dtLastYear = new DataTable();
            DataSource.Query(s1, (ParameterList)null, dtLastYear);
            if (dtLastYear.Rows.Count > 0)
            {
                LastYearCapital = dtLastYear.Rows[0][0].ToString();
            }

            if (method == "save")
            {
                Util.SetService(2, PublicFuction.CNullToInt(WEBUserID));
                Response.Clear();

                RegisterManager.Activity.WebResourceActivity wa = new RegisterManager.Activity.WebResourceActivity();
                // For a new record, an existing activity of this member for the resource ends the
                // request with code 445, so a member cannot add a second one. resourceId falls
                // back to the posted form value.
                if (string.IsNullOrEmpty(id))
                {
                    if (string.IsNullOrEmpty(resourceId))
                    {
                        resourceId = Request.Form["resourceID"];
                    }
                    DataTable dt = wa.GetWebResourceActivity(memberID, resourceId);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { code = 445, id = id }));
                        Response.End();
                    }
                }
                else
                {
                    // A web member without a UserID session may only save a record they created;
                    // otherwise the response is code -1.
                    DataTable own = developBll.GetByResourceId(id);
                    if (Session["WEBUserID"] != null && Session["UserID"] == null && own.Rows.Count > 0 && PublicFuction.CNullToStr(own.Rows[0]["CreateUserID"]) != Session["WEBUserID"].ToString())
                    {
                        Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { code = -1, id = id }));
                        Response.End();
                    }
                }


                string fsysInfo1 = Request.Form["CompanyInfo"];//企业信息
                // id is passed by ref; its value after Save is what the response returns and what
                // CopyProject resolves to a developer ID.
                ReturnCode returnCode = developBll.Save(Request.Form, ref id, memberID);
                // IsProject 1 and 2 both copy projects, passing the value through; any other value
                // copies nothing.
                if (IsProject == "1")
                {
                    developBll.CopyProject(memberID, developBll.GetDevelopIdByWebRid(id), IsProject);
                }
                else if (IsProject == "2")
                {
                    developBll.CopyProject(memberID, developBll.GetDevelopIdByWebRid(id), IsProject);
                }


                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { code = returnCode.Code, id = id }));
                Response.End();
            }
            else if (method == "postFile")
            {
                HttpPostedFile myFile1 = Request.Files["fileCompanyInfo"];
                HttpPostedFile myFile2 = Request.Files["fileSatisfied"];
                HttpPostedFile myFile3 = Request.Files["fileBank"];
                HttpPostedFile myFile4 = Request.Files["fileLogo"];

                // All four files take their extension from the single fileName1 form field, given
                // without a dot, e.g. "docx"; the extension is empty for a file that was not
                // posted.
                string fileName1 = Request.Form["fileName1"];
                string fileName01 = myFile1 != null ? fileName1 : "";
                string fileName02 = myFile2 != null ? fileName1 : "";
                string fileName03 = myFile3 != null ? fileName1 : "";
                string fileName04 = myFile4 != null ? fileName1 : "";

                bool isok = true;
                Response.Clear();

                //限制企业及个人图片上传允许的类型

                if (fileName01 != "" && fileName01 != "doc" && fileName01 != "docx")
                {
                    this.Response.Write(GetUTF8FileName("{code:-1,message:'企业介绍信息后缀名有误！'}"));
                    isok = false;
                }
                else if (!SelraTra.Common.Util.IsSafeUploadExt(fileName02) || !SelraTra.Common.Util.IsSafeUploadExt(fileName03))
                {
                    this.Response.Write(GetUTF8FileName("{code:-1,message:'上传文件后缀名有误！'}"));
                    isok = false;
                }
                else if (fileName04 != "" && fileName04 != "jpg" && fileName04 != "jpeg")
                {
                    this.Response.Write(GetUTF8FileName("{code:-1,message:'带中文名称企业logo后缀名有误！'}"));
                    isok = false;
                }
                else
                {
                    // 10 MB is 10485760 bytes; every posted file must be at or under it.
                    int contentLen = 1024 * 1024 * 10;
                    if ((myFile1 == null || myFile1.ContentLength <= contentLen) && (myFile2 == null || myFile2.ContentLength <= contentLen) && (myFile3 == null || myFile3.ContentLength <= contentLen) && (myFile4 == null || myFile4.ContentLength <= contentLen))
                    {
                        //文件大小控制
                    }
                    else
                    {
                        this.Response.Write(GetUTF8FileName("{code:-1,message:'上传文件不允许超过10Ｍ！'}"));
                        isok = false;
                    }

                }

                try
                {
                    if (isok)
                    {
                        // A timestamp plus a dashless GUID makes the stem, and files are saved as
                        // stem_1.ext to stem_4.ext under TrainingReg/upload.
                        string rt = DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N");
                        string fname1 = "";
                        string fname2 = "";
                        string fname3 = "";
                        string fname4 = "";

                        if (fileName01 != "")
                        {
                            fname1 = rt + "_1." + fileName01;
                            myFile1.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + fname1);
                        }
                        if (fileName02 != "")
                        {
                            fname2 = rt + "_2." + fileName02;
                            myFile2.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + fname2);
                        }
                        if (fileName03 != "")
                        {
                            fname3 = rt + "_3." + fileName03;
                            myFile3.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + fname3);
                        }
                        if (fileName04 != "")
                        {
                            fname4 = rt + "_4." + fileName04;
                            myFile4.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + fname4);
                        }

                        // Names of files not posted are empty in this response.
                        this.Response.Write("{code:1,message:'success',CompanyInfoFile:'" + fname1 + "',fileSatisfied:'" + fname2 + "',BankFile:'" + fname3 + "',LogoFile:'" + fname4 + "' }");
                    }
                }
                catch (Exception ex)
                {
                    // Files saved before the failure remain on disk.
                    this.Response.Write(GetUTF8FileName("{code:-1,message:'文件上传失败！'}"));
                }

                Response.End();
            }
            else
            {
                if (!string.IsNullOrEmpty(id))
                {
                    isGet = true;
                    DataTable dt = developBll.GetByResourceId(id);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        row = dt.Rows[0];

                        // A web member viewing a record created by someone else is alerted and
                        // sent to TrainingReg under the application path. A root path "/" becomes
                        // "" to avoid a double slash.
                        if (Session["WEBUserID"] != null && Session["UserID"] == null && PublicFuction.CNullToStr(row["CreateUserID"]) != Session["WEBUserID"].ToString())
                        {
                            string path = Request.ApplicationPath;
                            path = path == "/" ? "" : path;
                            Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                            Response.Write("window.location='" + path + "/TrainingReg'");
                            Response.Write("</script>");
                            Response.End();
                        }
                        else
                        {
                            if (Session["UserID"] != null)
                            {
                                isAdmin = true;
                            }
                            // CanSave reads row, so it must run after row is assigned above.
                            canSave = CanSave;
                        }
                        hidID.Value = row["ID"].ToString();
                    }
                }
                else if (method == "getCity")
                {
                    string proCity = Request.Form["pName"];
                    DataTable dt = developBll.GetCitys(proCity);
                    StringBuilder option = new StringBuilder("");
                    if (dt != null && dt.Rows != null)
                    {
                        foreach (DataRow r in dt.Rows)
                        {
                            // Each city becomes an option whose value and text are both the City
                            // column.
                            option.AppendFormat("<option value='{0}'>{0}</option>", r["City"]);
                        }
                    }
                    Response.Clear();
                    Response.Write(option.ToString());
                    Response.End();
                }
                else if (method == "GetCompanyMember")
                {
                    string memberIDs = "0";
                    if (Session["WEBUserID"] != null || Session["UserID"] != null)
                    {
                        memberIDs = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                    }
                    DataTable dt = cmBll.GetCompanyMember(memberIDs);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        isGet3 = true;
                        isGet2 = false;
                        // The column is renamed so the client receives MobilePhone; the query
                        // result must contain ManagerMobile.
                        dt.Columns["ManagerMobile"].ColumnName = "MobilePhone";
                        row3 = dt.Rows[0];

                        StringBuilder option = new StringBuilder("");
                        // Output is name§value pairs joined by ∮ with the trailing ∮ removed;
                        // FoundDate is reformatted to yyyy-MM-dd, or left empty when blank.
                        for (int i = 0; i < dt.Columns.Count; i++)
                        {
                            if (dt.Columns[i].ColumnName == "FoundDate")
                            {
                                option.AppendFormat(dt.Columns[i].ColumnName + "§" + (string.IsNullOrEmpty(dt.Rows[0][i].ToString()) ? "" : DateTime.Parse(dt.Rows[0][i].ToString()).ToString("yyyy-MM-dd")) + "∮");
                            }
                            else
                                option.AppendFormat(dt.Columns[i].ColumnName + "§" + dt.Rows[0][i].ToString() + "∮");
                        }
                        Response.Clear();
                        Response.Write(option.ToString().TrimEnd('∮'));
                        Response.End();
                    }
                    else
                    {
                        Response.Clear();
                        Response.Write("");
                        Response.End();
                    }
                }
                else if (method == "GetOldInfo")
                {
                    string memberIDs = "0";
                    if (Session["WEBUserID"] != null || Session["UserID"] != null)
                    {
                        memberIDs = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                    }
                    DataTable dt = cmBll.GetCompanyMember(memberIDs);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        isGet3 = true;
                        isGet2 = false;
                        dt.Columns["ManagerMobile"].ColumnName = "MobilePhone";
                        row3 = dt.Rows[0];

                        // Finds the newest status 5 record with the member's company name; single
                        // quotes in the name are doubled.
                        string s = @"select top 1 * from Register_CompanyDeveloperInfo B 
	                            left join Register_WebResourceActivity C on B.WebResourceActivityID=C.ID
	                            where C.status=5 and  B.CompanyName ='" + PublicFuction.CNullToStr(row3["CompanyName"]).Replace("'", "''") + "' order by C.CreateDate desc";
                        DataSet dttt = new DataSet();
                        DataSource.Query(s, dttt);

                        if (dttt != null && dttt.Tables != null && dttt.Tables.Count > 0 && dttt.Tables[0].Rows.Count > 0)
                        {
                            isGet2 = true;
                            isGet3 = false;
                            row2 = dttt.Tables[0].Rows[0];

                            StringBuilder option = new StringBuilder("");
                            for (int i = 0; i < dttt.Tables[0].Columns.Count; i++)
                            {
                                if (dttt.Tables[0].Columns[i].ColumnName == "FoundDate")
                                {
                                    option.AppendFormat(dttt.Tables[0].Columns[i].ColumnName + "§" + (string.IsNullOrEmpty(dttt.Tables[0].Rows[0][i].ToString()) ? "" : DateTime.Parse(dttt.Tables[0].Rows[0][i].ToString()).ToString("yyyy-MM-dd")) + "∮");
                                }
                                else if (dttt.Tables[0].Columns[i].ColumnName == "IsApplyGood")
                                {
                                    option.AppendFormat(dttt.Tables[0].Columns[i].ColumnName + "§0∮");
                                }
                                else
                                    option.AppendFormat(dttt.Tables[0].Columns[i].ColumnName + "§" + dttt.Tables[0].Rows[0][i].ToString() + "∮");
                            }
                            Response.Clear();
                            Response.Write("1" + option.ToString().TrimEnd('∮'));
                            Response.End();
                        }
                        else
                        {
                            StringBuilder option = new StringBuilder("");
                            for (int i = 0; i < dt.Columns.Count; i++)
                            {
                                if (dt.Columns[i].ColumnName == "FoundDate")
                                {
                                    option.AppendFormat(dt.Columns[i].ColumnName + "§" + (string.IsNullOrEmpty(dt.Rows[0][i].ToString()) ? "" : DateTime.Parse(dt.Rows[0][i].ToString()).ToString("yyyy-MM-dd")) + "∮");
                                }
                                else if (dt.Columns[i].ColumnName == "IsApplyGood")
                                {
                                    option.AppendFormat(dt.Columns[i].ColumnName + "§0∮");
                                }
                                else
                                    option.AppendFormat(dt.Columns[i].ColumnName + "§" + dt.Rows[0][i].ToString() + "∮");
                            }
                            Response.Clear();
                            Response.Write("2" + option.ToString().TrimEnd('∮'));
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
                else if (!string.IsNullOrEmpty(resourceId))
                {
                    RegisterManager.Activity.WebResourceActivity wa = new RegisterManager.Activity.WebResourceActivity();
                    DataTable dt = wa.GetWebResourceActivity(memberID, resourceId);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        DataRow r = dt.Rows[0];
                        DataTable dt1 = developBll.GetByResourceId(PublicFuction.CNullToStr(r["ID"]));
                        if (dt1 != null && dt1.Rows != null && dt1.Rows.Count > 0)
                        {
                            DataRow r1 = dt1.Rows[0];
                            isGet = true;
                            row = r1;
                            hidID.Value = row["ID"].ToString();
                        }
                    }

                    if (string.IsNullOrEmpty(id))
                    {
                        string memberIDs = "0";
                        if (Session["WEBUserID"] != null || Session["UserID"] != null)
                        {
                            memberIDs = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                        }

                        DataTable dt2 = cmBll.GetCompanyMember(memberIDs);
                        if (dt2 != null && dt2.Rows != null && dt2.Rows.Count > 0)
                        {
                            hidCompanyName.Value = PublicFuction.CNullToStr(dt2.Rows[0]["CompanyName"]);
                            hidMemberType.Value = PublicFuction.CNullToStr(dt2.Rows[0]["MemberType"]);
                        }
                    }
                }
            }

            // Only reached by the render paths, since every other mode ends the response earlier.
            proTable = developBll.GetProvinces();

            DropDownList ddlCQ = new DropDownList();
            ddlCQ.ID = "ConstructionQuality";
            ddlCQ.Attributes.Add("name", "ConstructionQuality");
            // The selected value comes from GetValue, so it depends on the row and flags set
            // above.
            new BindData("10400568", ddlCQ, 7, GetValue("ConstructionQuality"));
            StringWriter sw = new StringWriter();
            HtmlTextWriter w = new HtmlTextWriter(sw);
            // Rendered to a string so the markup can output the dropdown where it needs it.
            ddlCQ.RenderControl(w);
            ConstructionTable = sw.ToString();
            hidResourceId.Value = resourceId;
        }

        /// <summary>
        /// 能修改设置
        /// </summary>
        private bool CanSave
        {
            // Admins (UserID session) need Modify rights on 107515. Web members may save only when
            // the record status is not 2, 3 or 5, which requires row to be loaded.
            get
            {
                if (Session["UserID"] != null)
                {
                    Authorization au = new Authorization("107515");
                    return au.Modify;
                }
                else
                {
                    string projectstatus = PublicFuction.CNullToStr(row["status"]);
                    return !(projectstatus == "2" || projectstatus == "3" || projectstatus == "5") && Session["WEBUserID"] != null;
                }
            }
        }

        /// <summary>
        /// Converts the Default-encoding bytes as if they were UTF-8 back to Default and reads them
        /// out; any exception returns the input unchanged. Applied to the upload response messages.
        /// </summary>
        private string GetUTF8FileName(string fileName)
        {
            try
            {
                byte[] unicodeBytes = Encoding.Convert(Encoding.UTF8, Encoding.Default, Encoding.Default.GetBytes(fileName));
                Stream stream = new MemoryStream(unicodeBytes);
                StreamReader reader = new StreamReader(stream, Encoding.Default);
                fileName = reader.ReadToEnd();
                reader.Close();
                reader.Dispose();
            }
            catch (Exception ex)
            {

            }
            return fileName;
        }

        /// <summary>
        /// Returns "1995-01-01" when no record is loaded or the column is empty; row2 is never
        /// consulted.
        /// </summary>
        protected string GetDateValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string str = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(str)) { return "1995-01-01"; }
                    return PublicFuction.CNullToDateString(row[colName]);
                }
            }
            return "1995-01-01";
        }

        /// <summary>
        /// Returns "" unless a record is loaded; otherwise the column's decimal value formatted
        /// with "G0".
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
        /// With a loaded record, returns its column. Otherwise returns the previous record's column
        /// when isGet2 is set and the column exists, else "". row3 is never read.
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
                string info = "";
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            info = PublicFuction.CNullToStr(row2[colName]);
                    }
                }

                return info;
            }
            return "";
        }

        /// <summary>
        /// The default is "0" for type 1, "0.00" for type 2 and "" otherwise. A loaded record's
        /// empty value falls back to the default, e.g. type 2 with "" gives "0.00". A row2 value
        /// replaces the default even when empty.
        /// </summary>
        protected string GetValue(string colName, int type)
        {
            string aa = "";
            if (type == 1)
            {
                aa = "0";
            }
            else if (type == 2)
            {
                aa = "0.00";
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
                            aa = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
            }

            return aa;
        }
    }
}
