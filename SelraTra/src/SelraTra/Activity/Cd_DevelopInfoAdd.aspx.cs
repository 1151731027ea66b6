/*
 * Serves a form for a company developer record and also answers several background requests,
 * chosen by the "method" query value. OnInit runs first and checks the session for save and
 * getCity. Page_Load then takes the user id from WEBUserID, or from UserID if that is missing, and
 * dispatches to one of these paths: save, postFile, load by id, getCity, GetCompanyMember,
 * GetOldInfo, or the plain page. Each background path writes its reply and calls Response.End, so
 * the rest of the page never runs for it. On a normal render, the markup reads fields through
 * GetValue, GetDateValue and GetDecCalue, which choose between row and row2 from the isGet flags
 * set during Page_Load.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data;
using RegisterManagerLib;
using COSystemLib.Ado;
using Newtonsoft.Json;
using System.IO;
using Aspose.Words;
using System.Web.UI.WebControls;
using System.Text;
using COSystemLib.Base;
using RegisterManager.Activity;
using System.Data.SqlClient;
namespace SelraTra.Activity
{
    /// <summary>
    /// 企业建筑类
    /// </summary>
    public class Cd_DevelopInfoAdd : SelraTra.Common.BasePage
    {
        #region 变量
        /// <summary>
        /// Holds the developer record being edited. It is filled by the id path or by the
        /// resourceID lookup, and the value getters read it only while isGet is true.
        /// </summary>
        protected DataRow row;
        /// <summary>
        /// Holds the newest status-5 record with the same company name, found by GetOldInfo.
        /// GetValue falls back to it when isGet is false and isGet2 is true.
        /// </summary>
        protected DataRow row2;
        /// <summary>
        /// Holds the first company member row, set by GetCompanyMember and GetOldInfo.
        /// </summary>
        protected DataRow row3;
        /// <summary>
        /// Set to true once a request aims at an existing record; it makes row the getters' source.
        /// </summary>
        private bool isGet = false;
        /// <summary>
        /// Set to true when row2 was found. Both member paths reset it to false before looking.
        /// </summary>
        private bool isGet2 = false;
        private bool isGet3 = false;
        CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();

        /// <summary>
        /// Filled near the end of Page_Load, so only paths that do not end the response earlier
        /// ever set it.
        /// </summary>
        protected DataTable proTable = null;
        /// <summary>
        /// Holds the rendered HTML of the ConstructionQuality dropdown, ready to write into the
        /// markup.
        /// </summary>
        protected string ConstructionTable = "";
        /// <summary>
        /// Defaults to true. It changes only on the id path, after the ownership check passes.
        /// </summary>
        protected bool canSave = true;
        protected bool isAdmin = false;
        protected String isback;
        protected string jumptype = "";
        /// <summary>
        /// Holds YearCapital from the newest approved record created two years before the current
        /// year. It stays empty when there is no such record.
        /// </summary>
        protected string LastYearCapital = "";
        protected Resource resource;
        #endregion

        #region 控件
        protected RalleDex.SelraTra.UserControl.NorsalixLeftMenu NorsalixLeftMenu1;
        protected RalleDex.SelraTra.UserControl.HfLeftMenu HfLeftMenu1;
        protected SelraTra.UserControl.LeftMenu LeftMenu1;
        protected HtmlInputHidden hidResourceId;
        protected HtmlInputHidden hidID;
        protected HtmlInputHidden hidCompanyName;
        protected HtmlInputHidden hidMemberType;
        #endregion

        /// <summary>
        /// Runs before Page_Load. postFile requests skip every session check here; save and getCity
        /// need either session key; all other methods call base.OnInit only when UserID is absent.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //方便WEB登录，直接跳转修改
            string type = Request.QueryString["method"];
            // jumptype is kept as an empty string when missing, so later comparisons such as
            // jumptype != "web" never see null.
            if (Request.QueryString["jumptype"] != null && Request.QueryString["jumptype"] != "")
            {
                jumptype = Request.QueryString["jumptype"].ToString();
            }
            else
            {
                jumptype = "";
            }

            // isback is normalised to an empty string so the markup can print it without a null
            // check.
            isback = Request.QueryString["isback"];
            isback = string.IsNullOrEmpty(isback) ? "" : isback;
            if (type != "postFile")
            {
                if (type != "save" && type != "getCity")
                {
                    if (Session["UserID"] == null)
                    {
                        // base.OnInit is skipped whenever UserID is present, so for those users
                        // the base page's initialisation does not run from here.
                        base.OnInit(e);
                    }
                }
                else
                {
                    if (Session["WEBUserID"] == null && Session["UserID"] == null)
                    {
                        Response.Clear();
                        // Code 444 with resourceID -1 tells the caller that there is no session.
                        // Response.End stops the request here.
                        Response.Write(JsonConvert.SerializeObject(new { code = 444, resourceID = -1 }));
                        Response.End();

                    }
                }
            }
        }


        /// <summary>
        /// Dispatches on the method value. Each background branch ends the response, so the
        /// province and dropdown setup at the end runs only for page renders.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            NorsalixLeftMenu1.MemberServices = this.MemberServices;
            HfLeftMenu1.MemberServices = this.MemberServices;
            resource = new Resource();
            string type = Request.QueryString["method"];
            string resourceID = Request.QueryString["resourceID"];
            string id = Request.QueryString["id"];
            string userId = string.Empty;
            string IsProject = Request.QueryString["IsProject"];
            // jumptype is read again here, because Page_Load needs it for the no-session check
            // below.
            if (Request.QueryString["jumptype"] != null && Request.QueryString["jumptype"] != "")
                jumptype = Request.QueryString["jumptype"];

            //1.判断是否有权限执行当前动作
            if (Session["WEBUserID"] != null)
            {
                userId = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userId = Session["UserID"].ToString();
            }
            else
            {
                //jumptype后边加 用于方便WEB登录后跳转修改
                if (type != "postFile" && jumptype != "web")
                {
                    Response.Write(JsonConvert.SerializeObject(new { code = 445, resourceID = id }));
                    Response.End();
                }
            }
            // The query matches records whose activity belongs to this member, whose creation year
            // equals the current year minus two, and whose status is 5. It sorts by activity date,
            // newest first, and the first row is kept.
            var sql = @"select b.YearCapital from Register_CompanyDeveloperInfo B 
                                left join Register_WebResourceActivity C on B.WebResourceActivityID = C.ID
                                where c.memberid = " + PublicFuction.CNullToInt(userId) + @"    and CONVERT(varchar(4), B.CreateDate, 120)= YEAR(GETDATE()) - 2   and status = 5
                                order by C.CreateDate desc ";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                LastYearCapital = dt.Rows[0][0].ToString();
            }

            if (type == "save")
            {
                SelraTra.Common.Util.SetService(2, PublicFuction.CNullToInt(WEBUserID));
                //保存修改
                Response.Clear();
                RegisterManager.Activity.WebResourceActivity bll = new RegisterManager.Activity.WebResourceActivity();
                // An empty id means a new record. resourceID may come from the query string or,
                // failing that, the posted form.
                if (string.IsNullOrEmpty(id))
                {
                    if (string.IsNullOrEmpty(resourceID))
                    {
                        resourceID = Request.Form["resourceID"];
                    }
                    var sumscore = new COSystemLib.Ado.Integral().GetScoreByResourceId(resourceID);

                    var checkstatus = new COSystemLib.Ado.Integral().CheckIntegralStatus(resourceID, userId);

                    // Score is added only when the resource has a score row and
                    // CheckIntegralStatus reports it as not yet given. The year used is the
                    // current calendar year.
                    if (sumscore.Rows.Count > 0 && !checkstatus)
                    {
                        var result = new COSystemLib.Ado.Integral().AddCompanyScore(userId, DateTime.Now.Year.ToString(), sumscore.Rows[0]["TypeCode"].ToString(), sumscore.Rows[0]["TypeValue"].ToString(), sumscore.Rows[0]["TypeName"].ToString());
                    }

                    #region 唯一性检验
                    // If this user already has an activity for the resource, the reply is code 445
                    // and the request stops before Save, so one resource cannot get a second
                    // record.
                    DataTable datas = bll.GetWebResourceActivity(userId, resourceID);
                    if (datas != null && datas.Rows != null && datas.Rows.Count > 0)
                    {
                        Response.Write(JsonConvert.SerializeObject(new { code = 445, resourceID = id }));
                        Response.End();
                    }
                    #endregion
                }
                else
                {
                    DataTable own = developBll.GetByResourceId(id);
                    // A web-only user (WEBUserID set, UserID not) may only save a record whose
                    // CreateUserID equals their own id. Anyone else gets code -1 and the request
                    // stops.
                    if (Session["WEBUserID"] != null && Session["UserID"] == null && own.Rows.Count > 0 && PublicFuction.CNullToStr(own.Rows[0]["CreateUserID"]) != Session["WEBUserID"].ToString())
                    {
                        Response.Write(JsonConvert.SerializeObject(new { code = -1, resourceID = id }));
                        Response.End();
                    }
                }

                string id2 = Request.Form["CompanyInfo"];
                // id is passed by ref, so whatever Save leaves in it is what GetDevelopIdByWebRid
                // uses and what the reply returns as resourceID.
                var com = developBll.Save(Request.Form, ref id, userId);


                // IsProject 1 and 2 make the same call and differ only in the value handed to
                // CopyProject. Any other value copies nothing.
                if (IsProject == "1")
                {
                    developBll.CopyProject(userId, developBll.GetDevelopIdByWebRid(id), IsProject);
                }
                else if (IsProject == "2")
                {
                    developBll.CopyProject(userId, developBll.GetDevelopIdByWebRid(id), IsProject);
                }

                // The client gets the code from Save's result together with the id after saving.
                Response.Write(JsonConvert.SerializeObject(new { code = com.Code, resourceID = id }));
                Response.End();
            }
            else if (type == "postFile")
            {
                // Up to four file inputs are read, and a missing input gives null. Every present
                // file takes its extension from the single form field fileName1.
                HttpPostedFile fileAttchedDocument = Request.Files["fileCompanyInfo"];
                HttpPostedFile fileSatisfied = Request.Files["fileSatisfied"];

                HttpPostedFile fileBank = Request.Files["fileBank"];
                HttpPostedFile fileLogo = Request.Files["fileLogo"];

                string fileName = Request.Form["fileName1"];
                // Example: with fileName1 "docx" and both fileCompanyInfo and fileLogo posted, the
                // document check passes, but the logo's extension is also "docx", so the logo
                // check fails.
                string extAttchedDocument = fileAttchedDocument != null ? fileName : "";

                string extSatisfied = fileSatisfied != null ? fileName : "";

                string extBank = fileBank != null ? fileName : "";
                string ExtLogo = fileLogo != null ? fileName : "";

                bool save = true;

                Response.Clear();
                // The checks are chained with else-if, so only the first failing rule writes a
                // message and sets save to false.
                if (extAttchedDocument != ""
                    && extAttchedDocument != "doc" && extAttchedDocument != "docx")
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'企业介绍信息后缀名有误！'}"));
                    save = false;
                }

                else if (ExtLogo != "" && ExtLogo != "jpg" && ExtLogo != "jpeg")
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'带中文名称企业logo后缀名有误！'}"));
                    save = false;
                }
                else if (!SelraTra.Common.Util.IsSafeUploadExt(extSatisfied) || !SelraTra.Common.Util.IsSafeUploadExt(extBank))
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'上传文件后缀名有误！'}"));
                    save = false;
                }
                else
                {
                    //10M限制
                    int size = 1024 * 1024 * 10;
                    // The limit is 10,485,760 bytes, and a file exactly that size passes. If any
                    // present file is larger, nothing is saved.
                    if ((fileAttchedDocument == null || fileAttchedDocument.ContentLength <= size)
                        && (fileSatisfied == null || fileSatisfied.ContentLength <= size)
                        && (fileBank == null || fileBank.ContentLength <= size)
                        && (fileLogo == null || fileLogo.ContentLength <= size)
                        )
                    {
                    }
                    else
                    {
                        Response.Write(GetUTF8FileName("{code:-1,message:'上传文件不允许超过10Ｍ！'}"));
                        save = false;
                    }
                }

                try
                {
                    if (save)
                    {
                        // A timestamp plus a 32-character GUID gives every upload its own base
                        // name. The suffixes _1 to _4 keep this request's four files apart.
                        string fileBaseName = DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N");
                        string url1 = "";
                        string url2 = "";
                        string url3 = "";

                        string url4 = "";

                        if (extAttchedDocument != "")
                        {
                            url1 = fileBaseName + "_1." + extAttchedDocument;
                            // Files go into TrainingReg/upload under the application's physical
                            // path, with the name stored in url1 to url4.
                            fileAttchedDocument.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + url1);
                        }

                        if (extSatisfied != "")
                        {
                            url2 = fileBaseName + "_2." + extSatisfied;
                            fileSatisfied.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + url2);
                        }

                        if (extBank != "")
                        {
                            url3 = fileBaseName + "_3." + extBank;
                            fileBank.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + url3);

                        }
                        if (ExtLogo != "")
                        {
                            url4 = fileBaseName + "_4." + ExtLogo;
                            fileLogo.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/TrainingReg/upload/" + url4);
                        }

                        // The success reply names every stored file and leaves an empty string for
                        // a file that was not sent. The client keeps these names for the later
                        // save.
                        Response.Write("{code:1,message:'success',CompanyInfoFile:'" + url1 + "',fileSatisfied:'" + url2 + "',BankFile:'" + url3 + "',LogoFile:'" + url4 + "' }");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while saving gives a generic failure message. Files written
                    // before the exception stay on disk.
                    Response.Write(GetUTF8FileName("{code:-1,message:'上传失败！'}"));
                }
                // This sits outside the try, so a validation failure, a success and an exception
                // all end the request here.
                Response.End();
            }
            else if (!string.IsNullOrEmpty(id))
            {
                // isGet is set even when no row is found. The getters then see a null row and
                // return their defaults.
                isGet = true;
                DataTable datas = developBll.GetByResourceId(id);
                if (datas != null && datas.Rows != null && datas.Rows.Count > 0)
                {
                    row = datas.Rows[0];
                    //如果是网站的查看，只能查看自己的
                    if (Session["WEBUserID"] != null && Session["UserID"] == null && PublicFuction.CNullToStr(row["CreateUserID"]) != Session["WEBUserID"].ToString())
                    {
                        // An application path of "/" becomes empty so the redirect does not start
                        // with a double slash.
                        string url = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + url + "/TrainingReg'");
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
                        canSave = this.CanSave;
                    }
                    hidID.Value = row["ID"].ToString();
                }
            }
            else
            {
                DataTable datas;
                // The reply is a list of option elements whose value and text are both the city
                // name, ready for the client to drop into a select.
                if (type == "getCity")//根据省加载市
                {
                    var pName = Request.Form["pName"];
                    datas = developBll.GetCitys(pName);
                    StringBuilder sb = new StringBuilder("");
                    if (datas != null && datas.Rows != null)
                    {
                        foreach (DataRow dw in datas.Rows)
                        {
                            sb.AppendFormat("<option value='{0}'>{0}</option>", dw["City"]);
                        }
                    }
                    Response.Clear();
                    Response.Write(sb.ToString());
                    Response.End();
                }

                // Only reached when getCity did not run, since getCity always ends the response. A
                // request with no session asks for member "0".
                if (type == "GetCompanyMember")
                {
                    string companyUserId = "0";
                    if (Session["WEBUserID"] != null || Session["UserID"] != null)
                    {
                        companyUserId = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                    }
                    datas = cmBll.GetCompanyMember(companyUserId);
                    if (datas != null && datas.Rows != null && datas.Rows.Count > 0)
                    {
                        isGet3 = true;
                        isGet2 = false;
                        // The ManagerMobile column is renamed to MobilePhone so the reply key
                        // matches the form field of that name.
                        datas.Columns["ManagerMobile"].ColumnName = "MobilePhone";
                        row3 = datas.Rows[0];
                        StringBuilder sb = new StringBuilder("");
                        // The reply is built as "Name§value∮" pairs with the last ∮ trimmed, for
                        // example "CompanyName§X∮FoundDate§yyyy-MM-dd". FoundDate is reformatted,
                        // and every other value is sent as its string.
                        for (int i = 0; i < datas.Columns.Count; i++)
                        {
                            if (datas.Columns[i].ColumnName == "FoundDate")
                            {
                                sb.AppendFormat(datas.Columns[i].ColumnName + "§" + DateTime.Parse(datas.Rows[0][i].ToString()).ToString("yyyy-MM-dd") + "∮");
                            }
                            else
                                sb.AppendFormat(datas.Columns[i].ColumnName + "§" + datas.Rows[0][i].ToString() + "∮");
                        }

                        Response.Clear();
                        Response.Write(sb.ToString().TrimEnd('∮'));                        
                        Response.End();
                    }
                    else
                    {
                        Response.Clear();
                        Response.Write("");
                        Response.End();
                    }
                }
                //加载企业之前年份的信息
                if (type == "GetOldInfo")
                {
                    string companyUserId = "0";
                    if (Session["WEBUserID"] != null || Session["UserID"] != null)
                    {
                        companyUserId = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                    }
                    datas = cmBll.GetCompanyMember(companyUserId);
                    if (datas != null && datas.Rows != null && datas.Rows.Count > 0)
                    {
                        isGet3 = true;
                        isGet2 = false;
                        datas.Columns["ManagerMobile"].ColumnName = "MobilePhone";
                        row3 = datas.Rows[0];
                        #region 之前年份额外的信息
                        // Finds the newest status-5 developer record whose CompanyName matches the
                        // member's name exactly. Single quotes are doubled before the name goes
                        // into the SQL text.
                        string oldInfoSql = @"select top 1 * from Register_CompanyDeveloperInfo B 
	                            left join Register_WebResourceActivity C on B.WebResourceActivityID=C.ID
	                            where C.status=5 and  B.CompanyName ='" + PublicFuction.CNullToStr(row3["CompanyName"]).Replace("'", "''") + "' order by C.CreateDate desc";
                        DataSet ds = new DataSet();
                        COSystemLib.DataSource.Query(oldInfoSql, ds);
                        if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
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
                                    // IsApplyGood is always sent as 0, whatever the earlier record
                                    // held, so this flag is not carried over to the new year.
                                    sb.AppendFormat(ds.Tables[0].Columns[i].ColumnName + "§0" + "∮");
                                }
                                else
                                    sb.AppendFormat(ds.Tables[0].Columns[i].ColumnName + "§" + ds.Tables[0].Rows[0][i].ToString() + "∮");
                            }

                            Response.Clear();
                            Response.Write("1"+ sb.ToString().TrimEnd('∮'));                            
                            Response.End();
                        }
                        else
                        {
                            StringBuilder sb = new StringBuilder("");
                            for (int i = 0; i < datas.Columns.Count; i++)
                            {
                                if (datas.Columns[i].ColumnName == "FoundDate")
                                {
                                    sb.AppendFormat(datas.Columns[i].ColumnName + "§" + DateTime.Parse(datas.Rows[0][i].ToString()).ToString("yyyy-MM-dd") + "∮");
                                }
                                else if (datas.Columns[i].ColumnName == "IsApplyGood")
                                {
                                    // The member-data fallback also forces IsApplyGood to 0, so
                                    // both reply forms agree on it.
                                    sb.AppendFormat(datas.Columns[i].ColumnName + "§0" + "∮");
                                }
                                else
                                    sb.AppendFormat(datas.Columns[i].ColumnName + "§" + datas.Rows[0][i].ToString() + "∮");
                            }

                            Response.Clear();
                            Response.Write("2"+sb.ToString().TrimEnd('∮'));                            
                            Response.End();
                        }
                        #endregion
                       
                    }
                    else
                    {
                        Response.Clear();
                        Response.Write("");
                        Response.End();
                    }
                }
                else
                {
                    // This is the plain page load. With a resourceID, it looks for this user's
                    // activity and, if a developer record exists, loads it so the form shows it
                    // for editing.
                    if (!string.IsNullOrEmpty(resourceID))
                    {
                        datas = new RegisterManager.Activity.WebResourceActivity().GetWebResourceActivity(Session["WEBUserID"].ToString(), resourceID);
                        if (datas != null && datas.Rows != null && datas.Rows.Count > 0)
                        {
                            DataRow dr = datas.Rows[0];

                            DataTable dtedu = developBll.GetByResourceId(PublicFuction.CNullToStr(dr["ID"]));
                            if (dtedu != null && dtedu.Rows != null && dtedu.Rows.Count > 0)
                            {
                                DataRow drtedu = dtedu.Rows[0];

                                isGet = true;
                                row = drtedu;
                                hidID.Value = row["ID"].ToString();
                            }
                        }
                        // id is always empty on this branch, so the company name and member type
                        // hidden fields are filled whenever a resourceID is given.
                        if (string.IsNullOrEmpty(id))
                        {
                            string companyUserId = "0";
                            if (Session["WEBUserID"] != null || Session["UserID"] != null)
                            {
                                companyUserId = Session["WEBUserID"] != null ? Session["WEBUserID"].ToString() : Session["UserID"].ToString();
                            }
                            datas = cmBll.GetCompanyMember(companyUserId);
                            if (datas != null && datas.Rows != null && datas.Rows.Count > 0)
                            {
                                this.hidCompanyName.Value = PublicFuction.CNullToStr(datas.Rows[0]["CompanyName"]);
                                this.hidMemberType.Value = PublicFuction.CNullToStr(datas.Rows[0]["MemberType"]);
                            }
                        }
                    }
                }
            }

            // The province list is loaded for every rendered page, whichever branch set up the
            // row.
            proTable = developBll.GetProvinces();

            // The dropdown is built in code and rendered to a string. Its preselected value comes
            // from GetValue, which depends on the isGet flags set above.
            DropDownList d = new DropDownList();
            d.ID = "ConstructionQuality";
            d.Attributes.Add("name", "ConstructionQuality");
            COSystemLib.BindData BD = new COSystemLib.BindData("10400568", d, 7, GetValue("ConstructionQuality"));
            StringWriter sw = new StringWriter();
            HtmlTextWriter w = new HtmlTextWriter(sw);
            d.RenderControl(w);
            ConstructionTable = sw.ToString();

            // The resourceID is echoed back into the hidden field so a later save can post it even
            // when the query string lacks it.
            this.hidResourceId.Value = resourceID;
        }

        #region 判断是否可以保存
        /// <summary>
        /// 判断是否可以保存
        /// </summary>
        private bool CanSave
        {
            // An admin session (UserID set) depends only on the Modify right of that authorization
            // entry. A web user may save only while the record's status is not 2, 3 or 5, and only
            // with WEBUserID set.
            get
            {
                if (Session["UserID"] != null)
                {
                    COSystemLib.Base.Authorization au = new COSystemLib.Base.Authorization("107515");
                    return au.Modify;
                }
                else
                {
                    // This reads row without a null check, so it relies on being called only after
                    // row is loaded.
                    string status = PublicFuction.CNullToStr(row["status"]);
                    return status != "2" && status != "3" && status != "5" && Session["WEBUserID"] != null;
                }
            }
        }
        #endregion

        #region 文件名中文转码 防止中文乱码
        /// <summary>
        /// 文件名中文转码 防止中文乱码
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private string GetUTF8FileName(string fileName)
        {
            // Encodes the text with Encoding.Default, runs those bytes through Encoding.Convert
            // from UTF-8 to Default, and decodes the result with Default. Any exception leaves the
            // input unchanged.
            try
            {
                byte[] bytes = Encoding.Convert(Encoding.UTF8, Encoding.Default, Encoding.Default.GetBytes(fileName));
                Stream stream = new MemoryStream(bytes);
                StreamReader sr = new StreamReader(stream, Encoding.Default);
                fileName = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
            }
            catch (Exception ex)
            {

            }
            return fileName;
        }
        #endregion

        /// <summary>
        /// Reads only row, never row2. An empty column, a missing row or an unloaded record all
        /// give the fixed default "1995-01-01".
        /// </summary>
        protected string GetDateValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    if (PublicFuction.CNullToStr(row[colName]) != "")
                    {
                        return PublicFuction.CNullToDateString(row[colName]);
                    }
                    else
                    {
                        return "1995-01-01";
                    }
                }
            }
            return "1995-01-01";
        }

        protected string GetDecCalue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    // Formats the column as a decimal with "G0". Nothing is read from row2, so a
                    // form prefilled from an earlier year shows an empty string here.
                    return PublicFuction.CNullToDec(row[colName]).ToString("G0");
                }
            }
            return "";
        }

        /// <summary>
        /// Order of sources: row when isGet is true, otherwise row2 when isGet2 is true and it has
        /// the column, otherwise an empty string.
        /// </summary>
        protected string GetValue(string colName)
        {
            string value = "";
            if (isGet)
            {
                if (row != null)
                {
                    value = PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        // row2 comes from a joined query whose columns can differ from row's, so a
                        // missing column is skipped and left empty instead of throwing.
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            value = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// type 1 defaults to "0", type 2 to "0.00", and any other type to an empty string.
        /// Example: type 2 with row's value empty returns "0.00".
        /// </summary>
        protected string GetValue(string colName, int type)
        {
            string value = "";
            if (type == 1)
            {
                value = "0";
            }
            else if (type == 2)
            {
                value = "0.00";
            }
            if (isGet)
            {
                if (row != null)
                {
                    // A value from row replaces the default only when it is not empty; an empty
                    // value keeps the default.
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
                        // A value from row2 replaces the default without the length check, so an
                        // empty value there overwrites "0" or "0.00".
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            value = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
            }

            return value;
        }
    }
}
