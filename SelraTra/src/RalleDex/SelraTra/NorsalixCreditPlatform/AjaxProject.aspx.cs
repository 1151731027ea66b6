/*
 * Serves AJAX calls for the credit-reporting pages. Page_Load takes the request's "method" value
 * and uses reflection to call the public parameterless instance method of this class with that
 * name. Each handler reads request, form and session values. It then calls the
 * CompanyDeveloperInfo or CreditInfoProject business objects, or a stored procedure through
 * DataSource, and writes an HTML fragment or JSON straight to the response. The first handlers
 * fill area dropdowns, upload and delete attachment files, and save, list, delete and audit
 * projects of a declaration keyed by developId; the later ones maintain annual reporting projects
 * keyed by MainID. Most handlers clear the response, write, and call Response.End, so nothing
 * after that point runs.
 */
using Aspose.Words;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using RegisterManager.Activity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;
using System.Web.SessionState;
using System.Web.UI;
using System.IO;
using System.Data;
namespace RalleDex.SelraTra.NorsalixCreditPlatform
{
    public partial class AjaxProject : System.Web.UI.Page
    {
        /// <summary>
        /// Business object for declarations, their projects, checkers, scores and operation logs;
        /// the handlers before the annual-reporting region use it.
        /// </summary>
        CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        /// <summary>
        /// Business object for the annual reporting records keyed by MainID; the handlers in the
        /// annual-reporting region use it.
        /// </summary>
        CreditInfoProject creditInfoBll = new CreditInfoProject();

        /// <summary>
        /// Single entry point for every AJAX call. The flags limit the lookup to public instance
        /// methods declared in this class, so inherited Page members and the static RandomCode and
        /// GetDevelopInfo cannot be reached. The name match is case-sensitive, so method=GetCity
        /// runs GetCity but method=getcity does not.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string method = Request["method"];
            System.Type type = typeof(AjaxProject);
            // GetMethod throws when the method value is absent, so every call must carry it.
            System.Reflection.MethodInfo method2 = type.GetMethod(method, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
            // An unknown name surfaces as an unhandled exception, not as a JSON error object.
            if (method2 == null)
                throw new Exception("The method \"" + method + "\" is not found.");
            // Invoke passes no arguments, so a public method that takes parameters, such as
            // GetOperateBtn, fails with a parameter-count exception if requested; an exception
            // thrown inside a handler arrives wrapped in a TargetInvocationException.
            method2.Invoke(this, null);
        }
        #region 获取省市区下拉列表
        /// <summary>
        /// Writes one option element per province, with the area code as the value and the area
        /// name as the text. A null table gives an empty body.
        /// </summary>
        public void GetProvince()
        {
            DataTable dt = developBll.GetProvinces2();
            StringBuilder sb = new StringBuilder("");
            if (dt != null && dt.Rows != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    sb.AppendFormat("<option value='{0}'>{1}</option>", dr["AreaCode"], dr["AreaName"]);
                }
            }
            // Clear drops anything already buffered so only the options are sent, and End stops
            // the request right after the write.
            Response.Clear();
            Response.Write(sb.ToString());
            Response.End();
        }

        /// <summary>
        /// areaCode is the code selected in the province list; GetCitys2 returns its cities,
        /// written as options in the same code/name shape as GetProvince.
        /// </summary>
        public void GetCity()
        {
            var areaCode = Request["areaCode"];
            DataTable dt = developBll.GetCitys2(areaCode);
            StringBuilder sb = new StringBuilder("");
            if (dt != null && dt.Rows != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    sb.AppendFormat("<option value='{0}'>{1}</option>", dr["AreaCode"], dr["AreaName"]);
                }
            }
            Response.Clear();
            Response.Write(sb.ToString());
            Response.End();
        }
        
        /// <summary>
        /// Same rows as GetProvince, but the name becomes the option value and the code moves into
        /// the id attribute. A form post then submits the name while the code stays readable from
        /// the element; for example code "11" and name "X" give &lt;option value='X'
        /// id='11'&gt;X&lt;/option&gt;.
        /// </summary>
        public void GetProvinceName()
        {
            DataTable dt = developBll.GetProvinces2();
            StringBuilder sb = new StringBuilder("");
            if (dt != null && dt.Rows != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    sb.AppendFormat("<option value='{0}' id='{1}'>{2}</option>", dr["AreaName"], dr["AreaCode"], dr["AreaName"]);
                }
            }
            Response.Clear();
            Response.Write(sb.ToString());
            Response.End();
        }
        /// <summary>
        /// Name-based counterpart of GetCity: the city name fills both value and text, and no code
        /// is emitted.
        /// </summary>
        public void GetCityName()
        {
            var areaCode = Request["areaCode"];
            DataTable dt = developBll.GetCitys2(areaCode);
            StringBuilder sb = new StringBuilder("");
            if (dt != null && dt.Rows != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    sb.AppendFormat("<option value='{0}'>{1}</option>", dr["AreaName"], dr["AreaName"]);
                }
            }
            Response.Clear();
            Response.Write(sb.ToString());
            Response.End();
        }
        /// <summary>
        /// Lists the streets under an area code, using StreetCode as the value and StreetName as
        /// the text.
        /// </summary>
        public void GetStreet()
        {
            string areaCode = Request["areaCode"];
            DataTable dt = developBll.GetStreets(areaCode);
            StringBuilder sb = new StringBuilder("");
            if (dt != null && dt.Rows != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    sb.AppendFormat("<option value='{0}'>{1}</option>", dr["StreetCode"], dr["StreetName"]);
                }
            }
            Response.Clear();
            Response.Write(sb.ToString());
            Response.End();
        }
        #endregion
        #region 文件上传
        //H5上传图片
        public void H5_UploadFile()
        {
            // Each of the six optional file fields is checked and saved independently, in this
            // fixed order, and each writes its own result object. Posting two files therefore
            // returns two objects back to back in one body, and posting none returns an empty
            // body. All six share one timestamp, so their names differ only by the prefix letter
            // C, H, O, B, T or S.
            HttpPostedFile FileContract = Request.Files["FileContract"];
            HttpPostedFile FileHouse = Request.Files["FileHouse"];
            HttpPostedFile FileOld = Request.Files["FileOld"];
            HttpPostedFile businessLicense = Request.Files["businessLicense"];
            HttpPostedFile taxproof = Request.Files["taxproof"];
            HttpPostedFile socialSecurity = Request.Files["socialSecurity"];
            // The extension is matched case-insensitively against this list, without a leading
            // dot.
            string[] types = new string[] { "zip", "rar", "pdf", "jpg", "jpeg", "png", "doc", "docx", "xls", "xlsx" };
            Response.Clear();
            try
            {
                string filePath = "";
                // The format has 21 digits, seven of them fractions of a second, so uploads made
                // in different requests get distinct names unless they land on the same
                // 100-nanosecond tick.
                string timeS = DateTime.Now.ToString("yyyyMMddHHmmssfffffff");
                if (FileContract != null)
                {
                    // The extension is the text after the last dot. For "plan.v2.PDF" the split
                    // gives 3 parts, index 2 is "PDF", which is accepted; for "scan" with no dot
                    // the single part "scan" is taken as the extension and rejected.
                    int length1 = FileContract.FileName.Split('.').Length;
                    if (!types.Contains(FileContract.FileName.Split('.')[length1 - 1], StringComparer.OrdinalIgnoreCase))
                    {
                        // Replies in this method use JavaScript object-literal syntax, with
                        // unquoted keys and single quotes, rather than strict JSON, so the client
                        // must parse them accordingly.
                        Response.Write("{code:-1,message:'请按规定上传文件！'}");
                    }
                    else
                    {


                        // The original file name is discarded; only the prefix, the timestamp and
                        // the extension in its original case remain, e.g. "CFile_" + timestamp +
                        // ".PDF".
                        filePath = "CFile_" + timeS + "." + FileContract.FileName.Split('.')[length1 - 1];
                        //文件保存目录路径 
                        FileContract.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/SelraTra/upload/" + filePath);
                        // filePath is the relative name under SelraTra/upload, which is the form
                        // Project_DeleteFile expects as FileName.
                        Response.Write("{code:1,message:'上传成功！',filePath:'" + filePath + "'}");
                    }
                }
                // Same check-and-save steps as FileContract, with prefix HFile_.
                if (FileHouse != null)
                {
                    int length2 = FileHouse.FileName.Split('.').Length;
                    if (!types.Contains(FileHouse.FileName.Split('.')[length2 - 1], StringComparer.OrdinalIgnoreCase))
                    {
                        Response.Write("{code:-1,message:'请按规定上传文件！'}");
                    }
                    else
                    {

                        filePath = "HFile_" + timeS + "." + FileHouse.FileName.Split('.')[length2 - 1];
                        //文件保存目录路径 
                        FileHouse.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/SelraTra/upload/" + filePath);
                        Response.Write("{code:1,message:'上传成功！',filePath:'" + filePath + "'}");
                    }
                }
                // Same steps with prefix OFile_.
                if (FileOld != null)
                {
                    int length3 = FileOld.FileName.Split('.').Length;
                    if (!types.Contains(FileOld.FileName.Split('.')[length3 - 1], StringComparer.OrdinalIgnoreCase))
                    {
                        Response.Write("{code:-1,message:'请按规定上传文件！'}");
                    }
                    else
                    {

                        filePath = "OFile_" + timeS + "." + FileOld.FileName.Split('.')[length3 - 1];
                        //文件保存目录路径 
                        FileOld.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/SelraTra/upload/" + filePath);
                        Response.Write("{code:1,message:'上传成功！',filePath:'" + filePath + "'}");
                    }
                }
                // Same steps with prefix BFile_.
                if (businessLicense != null)
                {
                    int length3 = businessLicense.FileName.Split('.').Length;
                    if (!types.Contains(businessLicense.FileName.Split('.')[length3 - 1], StringComparer.OrdinalIgnoreCase))
                    {
                        Response.Write("{code:-1,message:'请按规定上传文件！'}");
                    }
                    else
                    {

                        filePath = "BFile_" + timeS + "." + businessLicense.FileName.Split('.')[length3 - 1];
                        //文件保存目录路径 
                        businessLicense.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/SelraTra/upload/" + filePath);
                        Response.Write("{code:1,message:'上传成功！',filePath:'" + filePath + "'}");
                    }
                }
                // Same steps with prefix TFile_.
                if (taxproof != null)
                {
                    int length3 = taxproof.FileName.Split('.').Length;
                    if (!types.Contains(taxproof.FileName.Split('.')[length3 - 1], StringComparer.OrdinalIgnoreCase))
                    {
                        Response.Write("{code:-1,message:'请按规定上传文件！'}");
                    }
                    else
                    {

                        filePath = "TFile_" + timeS + "." + taxproof.FileName.Split('.')[length3 - 1];
                        //文件保存目录路径 
                        taxproof.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/SelraTra/upload/" + filePath);
                        Response.Write("{code:1,message:'上传成功！',filePath:'" + filePath + "'}");
                    }
                }
                // Same steps with prefix SFile_.
                if (socialSecurity != null)
                {
                    int length3 = socialSecurity.FileName.Split('.').Length;
                    if (!types.Contains(socialSecurity.FileName.Split('.')[length3 - 1], StringComparer.OrdinalIgnoreCase))
                    {
                        Response.Write("{code:-1,message:'请按规定上传文件！'}");
                    }
                    else
                    {

                        filePath = "SFile_" + timeS + "." + socialSecurity.FileName.Split('.')[length3 - 1];
                        //文件保存目录路径 
                        socialSecurity.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/SelraTra/upload/" + filePath);
                        Response.Write("{code:1,message:'上传成功！',filePath:'" + filePath + "'}");
                    }
                }
            }
            catch (Exception)
            {
                // If a later file fails to save, this failure object follows any success objects
                // already written, and files saved earlier stay on disk.
                Response.Write("{code:-1,message:'上传失败，请联系系统管理员！'}");
            }
            // End is outside the try block so that ending the request is not caught by the general
            // catch and turned into a failure message.
            Response.End();
        }

        /// <summary>
        /// 项目里删除附件
        /// </summary>
        public void Project_DeleteFile()
        {
            // Removes an attachment from the upload folder. When the request also names the owning
            // record, it clears that record's reference in the database through UpdateFileInfo.
            // Replies use strict JSON with code 1 or -1.
            string fileName = Request["FileName"];
            string projectId = Request["projectId"];
            string deleteOrigin = Request["deleteOrigin"];
            string fileType = Request["fileType"];
            string developId = Request["developId"];


            // GetFullPath normalises the folder, and the trailing separator stays on the result;
            // IsInsideFolder relies on that separator.
            string uploadDir = Path.GetFullPath(Request.PhysicalApplicationPath + "SelraTra\\upload\\");
            // fileName is appended as given, so it may contain subfolders or ".." segments; those
            // are resolved only in IsInsideFolder.
            string path = uploadDir + fileName;
            if (!string.IsNullOrEmpty(fileName))
            {
                // The resolved path must lie under the upload folder and exist. For example
                // "..\\x.txt" resolves beside the folder, fails the check, and gets the same
                // "文件不存在!" reply as a missing file.
                if (IsInsideFolder(path, uploadDir) && System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                    // && binds tighter than ||, so the database is updated when developId is set
                    // with origin basicInfo, or when projectId is set with origin projectInfo.
                    // This runs only after the physical delete succeeded.
                    if (!string.IsNullOrEmpty(developId) && deleteOrigin.Equals("basicInfo") || !string.IsNullOrEmpty(projectId) && deleteOrigin.Equals("projectInfo"))
                    {
                        developBll.UpdateFileInfo(projectId, developId, fileType, deleteOrigin);
                    }
                    // Unlike most handlers, this one neither clears nor ends the response.
                    Response.Write("{\"code\":1,\"message\":\"删除成功!\"}");
                }
                else
                {
                    Response.Write("{\"code\":-1,\"message\":\"文件不存在!\"}");
                }
            }
            else
            {
                Response.Write("{\"code\":-1,\"message\":\"文件名为空!\"}");
            }
        }

        private static bool IsInsideFolder(string path, string folder)
        {
            try
            {
                return Path.GetFullPath(path).StartsWith(folder, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
        /// <summary>
        /// 行项目审核
        /// </summary>
        public void PassProjectItem()
        {
            // The result starts as success and is flipped to failure by the checks below.
            MsgClass mc = new MsgClass { result = true, message = "该条项目记录审核成功！" };

            string id = Request["id"];
            string passType = Request["passType"];
            // The auditor is the back-office user in Session UserID; when nobody is logged in this
            // is an empty string.
            string userId = PublicFuction.CNullToStr(Session["UserID"]);//审核人是后台登录的审核员
            string developId = Request["developId"];
            string type = Request["type"];
            int returnProCode = 0;
            // Only a user for whom GetCheckerName returns a name may audit. Anyone else gets a
            // failure object, and the method returns without recomputing totals or logging.
            if (string.IsNullOrEmpty(developBll.GetCheckerName(userId)))
            {
                mc.result = false;
                mc.message = "该条项目记录审核失败！";
                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(mc));
                return;
            }

            // Parameter order matters: @errorCount is the seventh parameter added, so
            // getParameter(6) refers to it. passType becomes @checkType, the project id goes in
            // @projectId, and the remark is empty.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@userId", SqlDbType.Int, 32, userId);
            paramList.addParameter("@developId", SqlDbType.VarChar, 20, developId);
            paramList.addParameter("@type", SqlDbType.VarChar, 20, type);
            paramList.addParameter("@checkType", SqlDbType.Int, 32, passType);
            paramList.addParameter("@remark", SqlDbType.Text, 20, string.Empty);
            paramList.addParameter("@projectId", SqlDbType.VarChar, 20, id);
            paramList.addParameter("@errorCount", SqlDbType.Int, 32, 0);
            // @errorCount is switched to an output parameter so that Credit_UpdateState can report
            // how many errors it met.
            paramList.getParameter(6).Direction = ParameterDirection.Output;
            ReturnCode rc = COSystemLib.DataSource.RunProc("Credit_UpdateState", paramList);
            // The ReturnCode of the procedure is not consulted; success is judged only by this
            // output, where any value above 0 means failure.
            returnProCode = PublicFuction.CNullToInt(paramList.getParameter(6).Value);
            if (returnProCode > 0)
            {
                mc.result = false;
                mc.message = "该条项目记录审核失败！";
            }

            // Project totals are recomputed and the log is written whether the audit passed or
            // failed. The log text names the project id and ends in 成功 or 失败.
            developBll.UpdateProjectNumAndArea(new ReturnCode(), developId, type);
            developBll.AddDevelopOperateLogs(userId, developId, type, "编号为" + id + "的项目审核" + (mc.result ? "成功" : "失败") + "。");
            // The JSON is written without Clear or End.
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(mc));
        }
        //返回单个申报信息
        public void GetDevelopInfoByDid()
        {
            // GetDevelopAllInfo must return four tables in this order: basic information, which
            // needs at least one row, then excellent facts, negative facts and projects. Each
            // table is copied field by field into the model and the whole model is serialised.
            string reportID = Request["developId"];
            DataSet ds = developBll.GetDevelopAllInfo(reportID);
            Models.DevelopInfo developInfo = new Models.DevelopInfo();
            Models.BasicInfo baseInfo = new Models.BasicInfo();

            baseInfo.companyName = ds.Tables[0].Rows[0]["CompanyName"].ToString();
            baseInfo.corporationCode = ds.Tables[0].Rows[0]["CorporationCode"].ToString();
            baseInfo.corporation = ds.Tables[0].Rows[0]["Corporation"].ToString();
            baseInfo.createDate = ds.Tables[0].Rows[0]["CreateDate"].ToString();
            baseInfo.registerType = ds.Tables[0].Rows[0]["RegisterType"].ToString();
            baseInfo.address = ds.Tables[0].Rows[0]["Address"].ToString();
            developInfo.basicInfo = baseInfo;
            for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
            {
                Models.ExcellentInfo exInfo = new Models.ExcellentInfo();
                exInfo.detailType = ds.Tables[1].Rows[i]["DetailType"].ToString();
                exInfo.typeName = ds.Tables[1].Rows[i]["TypeName"].ToString();
                exInfo.level = ds.Tables[1].Rows[i]["Level"].ToString();
                exInfo.remark = ds.Tables[1].Rows[i]["Remark"].ToString();
                exInfo.negativeScore = ds.Tables[1].Rows[i]["NegativeScore"].ToString();
                developInfo.excellentList.Add(exInfo);
            }
            for (int i = 0; i < ds.Tables[2].Rows.Count; i++)
            {
                Models.NegativeInfo ntInfo = new Models.NegativeInfo();
                ntInfo.detailType = ds.Tables[2].Rows[i]["DetailType"].ToString();
                ntInfo.appearDate = ds.Tables[2].Rows[i]["AppearDate"].ToString();
                ntInfo.certificateNo = ds.Tables[2].Rows[i]["CertificateNo"].ToString();
                ntInfo.froms = ds.Tables[2].Rows[i]["Froms"].ToString();
                ntInfo.remark = ds.Tables[2].Rows[i]["Remark"].ToString();
                ntInfo.negativeScore = ds.Tables[2].Rows[i]["NegativeScore"].ToString();
                developInfo.negativeList.Add(ntInfo);
            }
            for (int i = 0; i < ds.Tables[3].Rows.Count; i++)
            {
                Models.ProjectInfo prInfo = new Models.ProjectInfo();
                prInfo.id = ds.Tables[3].Rows[i]["ID"].ToString();
                // The parts are joined with no separator, so province "P", city "C", area "D" and
                // address "No.1" become "PCDNo.1".
                prInfo.address = ds.Tables[3].Rows[i]["Province"].ToString()
                    + ds.Tables[3].Rows[i]["City"].ToString()
                    + ds.Tables[3].Rows[i]["Area"].ToString()
                    + ds.Tables[3].Rows[i]["Address"].ToString();
                prInfo.projectName = ds.Tables[3].Rows[i]["ProjectName"].ToString(); ;
                string fieldname = ds.Tables[3].Rows[i]["SonProperty"].ToString();
                // SonProperty holds an XML root with one child element per property type, each
                // carrying PropertyType and buildArea attributes. Parse throws on an empty or
                // malformed value.
                System.Xml.Linq.XElement xe = System.Xml.Linq.XElement.Parse(fieldname); //读取XML文档的根元素  
                IEnumerable<System.Xml.Linq.XElement> elements = xe.Elements();//遍历根元素中的每一个根元素 
                foreach (System.Xml.Linq.XElement element in elements)
                {
                    Models.SonProperty sonProperty = new Models.SonProperty();
                    // listType here is the instance field. PropertyType "2" maps to index 2,
                    // "高层住宅"; codes above 10 fall outside the list and throw.
                    sonProperty.propertyType = listType[PublicFuction.CNullToInt(element.Attribute("PropertyType").Value)];
                    sonProperty.buildArea = element.Attribute("buildArea").Value;
                    prInfo.sonPropertyList.Add(sonProperty);
                }
                // Start and end dates are joined with "至", e.g. "B至E".
                prInfo.contractDate = ds.Tables[3].Rows[i]["ContractBeginDate"].ToString() + "至" + ds.Tables[3].Rows[i]["ContractCloseDate"].ToString();
                prInfo.companyName = ds.Tables[3].Rows[i]["CompanyName"].ToString();
                prInfo.developName = ds.Tables[3].Rows[i]["DevelopName"].ToString();
                prInfo.projectPerson = ds.Tables[3].Rows[i]["ProjectPerson"].ToString();
                developInfo.projectList.Add(prInfo);

            }
            // Written without Clear or End.
            string t = Newtonsoft.Json.JsonConvert.SerializeObject(developInfo);
            Response.Write(t);


        }

        /// <summary>
        /// 保存项目
        /// </summary>
        public void SaveProject()
        {
            // Saves one project of a declaration. It checks ownership, copies every form field
            // into a dictionary, generates a unique project code, stores the project through
            // SaveProjectForZjCredit, logs, recomputes totals and replies with {code, message,
            // msg}. The two branches below differ only in the empty-developId check of the
            // projectFirstCheck branch.
            String projectId = Request["projectId"];
            String type = Request["type"];
            // With a back-office session (UserID), the acting user comes from the request's
            // userId; otherwise it is the member in WEBUserID.
            String userId = Session["UserID"] != null ? Request["userId"] : PublicFuction.CNullToStr(Session["WEBUserID"]);//会员是本会话登录的会员
            String developId = Request["developId"];
            // Request[] looks in the query string before the form, so these two calls cover a
            // developId in either place, and both must belong to the caller. && binds tighter than
            // ||, so the stored develop id of the project is checked only when projectId is given.
            if (!developBll.IsMyDevelop(developId) || !developBll.IsMyDevelop(Request.Form["developId"]) || !string.IsNullOrEmpty(projectId) && !developBll.IsMyDevelop(developBll.GetProjectDevelopId(projectId)))
            {
                //会员只能在自己的申报中保存自己的项目
                Response.Clear();
                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { code = -1, message = "无权操作该记录", msg = "无权操作该记录" }));
                Response.End();
                return;
            }
            // type selects the branch; any value other than projectFirstCheck takes the second
            // branch.
            if (type.Equals("projectFirstCheck"))
            {
                // The four fixed keys are added first. Dictionary.Add rejects duplicates, so a
                // form field named id, CompanyMemberID, CreateDate or status in the same letter
                // case makes the save throw; the same holds for ProjectCode, added further down.
                Dictionary<String, String> dc = new Dictionary<string, string>();
                dc.Add("id", projectId);
                dc.Add("CompanyMemberID", userId);
                dc.Add("CreateDate", DateTime.Now.ToString("yyyy-MM-dd"));
                // Every saved project, new or edited, starts again at status "0". In the
                // projectFirstCheck list, GetOperateBtn shows the pass and noPass links for that
                // status.
                dc.Add("status", "0");
                foreach (string needKey in Request.Form.Keys)
                {
                    dc.Add(needKey, Request.Form[needKey]);
                }

                // This reads the developId posted in the form. An empty value is logged and
                // answered with code 444, and End stops the request.
                if (string.IsNullOrEmpty(dc["developId"]))
                {
                    developBll.AddDevelopOperateLogs(userId, developId, type, "会员编号为" + userId + "的企业填报项目时申报编号为空！");

                    Response.Clear();
                    Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new
                    {
                        code = 444,
                        message = "保存失败，请联系管理员！"
                    }));
                    Response.End();
                }

                bool flag = true;
                // The code prefix is the MemberID from the first row of Credit_GetCreditInfo,
                // followed by the form's Area and Street. For example MemberID "M7", Area "12",
                // Street "34" and random 56 give "M7123456". A new code is generated on every
                // save, edits included.
                string projectStr = GetDevelopInfo(developId, type).Rows[0]["MemberID"].ToString() + Request.Form["Area"].ToString() + Request.Form["Street"].ToString();
                string randomCode = "";
                // Draws a new number until SelectSameProjectCode reports that the full code does
                // not exist yet.
                while (flag)
                {
                    randomCode = RandomCode();
                    flag = developBll.SelectSameProjectCode(projectStr + randomCode.ToString());

                }
                dc.Add("ProjectCode", projectStr + randomCode);

                string msg = "";
                ReturnCode rc =  developBll.SaveProjectForZjCredit(dc, ref msg);
                // The log says 新增 only when projectId is exactly empty; a missing parameter (null)
                // is logged as 修改. ProjectName must be among the form fields, or the lookup
                // throws.
                developBll.AddDevelopOperateLogs(userId, developId, type, (projectId == "" ? "新增" : "修改") + dc["ProjectName"] + "的项目信息。");
                // Totals are recomputed whether or not the save succeeded; the reply passes on
                // rc.Code and the message text filled in by the business object.
                developBll.UpdateProjectNumAndArea(new ReturnCode(), developId, type);

                Response.Clear();
                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    code = rc.Code,
                    message = "",
                    msg=msg
                }));
                Response.End();
            }
            else
            {
                // Same steps as the branch above, without the empty-developId check.
                Dictionary<String, String> dc = new Dictionary<string, string>();
                dc.Add("id", projectId);
                dc.Add("CompanyMemberID", userId);
                dc.Add("CreateDate", DateTime.Now.ToString("yyyy-MM-dd"));
                dc.Add("status", "0");
                foreach (string needKey in Request.Form.Keys)
                {
                    dc.Add(needKey, Request.Form[needKey]);
                }

                System.Data.DataTable dtDevelop = GetDevelopInfo(developId, type);

                bool flag = true;
                string projectStr = dtDevelop.Rows[0]["MemberID"].ToString() + Request.Form["Area"].ToString() + Request.Form["Street"].ToString();
                string randomCode = "";
                while (flag)
                {
                    randomCode = RandomCode();
                    flag = developBll.SelectSameProjectCode(projectStr + randomCode.ToString());

                }
              
                dc.Add("ProjectCode", projectStr + randomCode);

                string msg = "";
                ReturnCode rc = developBll.SaveProjectForZjCredit(dc,ref msg);
                developBll.AddDevelopOperateLogs(userId, developId, type, (projectId == "" ? "新增" : "修改") + dc["ProjectName"] + "的项目信息。");
                developBll.UpdateProjectNumAndArea(new ReturnCode(), developId, type);

                Response.Clear();
                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    code = rc.Code,
                    message = "",
                    msg=msg
                }));
                Response.End();
            }

        }

        /// <summary>
        /// Next(1, 9999) excludes its upper bound, so the result lies between 1 and 9998. It has no
        /// zero padding, so the suffix is one to four digits long, e.g. "7" or "1234".
        /// </summary>
        public static string RandomCode()
        {
            Random random = new Random();
            return random.Next(1, 9999).ToString();
        }

        /// <summary>
        /// Runs Credit_GetCreditInfo for a declaration and type and returns the filled table.
        /// SaveProject reads Rows[0] of it, so the procedure must return at least one row there.
        /// </summary>
        public static System.Data.DataTable GetDevelopInfo(string developId, string type)
        {
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@developId", SqlDbType.VarChar, 20, developId);
            pl.addParameter("@type", SqlDbType.VarChar, 20, type);
            DataSource.RunProc("Credit_GetCreditInfo", pl, dt);
            return dt;
        }
        /// <summary>
        /// 获取上报状态
        /// </summary>
        public void GetDevelopInfoState()
        {
            // Writes the state string from GetDevelopRecordState as plain text, not as JSON.
            string developId = Request["developId"];
            string state = developBll.GetDevelopRecordState(developId);
            Response.Clear();
            Response.Write(state);
            Response.End();
        }
        /// <summary>
        /// 提交上报
        /// </summary>
        public void PutUpDevelopInfo()
        {
            // The result starts as failure; only the success path below sets it to true.
            MsgClass mc = new MsgClass { result = false, message = "上报信息失败！" };
            string developId = Request["developId"];
            // Same rule for choosing the acting user as in SaveProject.
            string userId = Session["UserID"] != null ? Request["userId"] : PublicFuction.CNullToStr(Session["WEBUserID"]);//会员是本会话登录的会员
            string type = Request["type"];
            // A missing developId, a missing type, or a declaration the caller does not own gets
            // the failure object, and End stops the request.
            if (string.IsNullOrEmpty(developId) || type == null || !developBll.IsMyDevelop(developId))//会员只上报自己的申报
            {
                Response.Clear();
                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(mc));
                Response.End();
            }
            // Each returned row is a project whose attachments are missing, and any row blocks the
            // submission. With two rows, the first named "A", the message becomes
            // "上报信息失败！\"A\"等2个项目附件未上传！".
            DataTable dt = developBll.CheckFileState(developId);
            if (dt.Rows.Count > 0)
            {
                string projectName = "\"" + dt.Rows[0]["ProjectName"].ToString() + "\"";
                if (dt.Rows.Count > 1)
                {
                    projectName = projectName + "等" + dt.Rows.Count + "个";
                }
                projectName += "项目附件未上传！";
                mc.message += projectName;
            }
            else
            {
                // FinishDeclareInfo carries out the submission. Totals are recomputed right after,
                // whatever its result.
                ReturnCode rc = developBll.FinishDeclareInfo(developId);
                ReturnCode rc1 = new ReturnCode();
                developBll.UpdateProjectNumAndArea(rc1, developId, type);
                if (rc.Code == ReturnCode.Success)
                {
                    mc.result = true;
                    mc.message = "上报信息成功，请耐心等待审核结果！";
                    ParameterList p1 = new ParameterList();
                    p1.addParameter("@DevelopId", SqlDbType.VarChar, 20, developId);

                    // On success the basic-information score is recomputed and the submission
                    // logged; the procedure's result is not checked.
                    DataSource.RunProc("Register_Credit_GetBasicInfoScoreByDevelopId", p1);
                    developBll.AddDevelopOperateLogs(userId, developId, type, "上报信息。");
                }
            }
            string tt = Newtonsoft.Json.JsonConvert.SerializeObject(mc);
            Response.Clear();
            Response.Write(tt);
            Response.End();
        }
        //会员单位查询项目数据
        public void GetProjects()
        {
            // Lists the projects of a declaration as HTML table bodies. userId here is taken from
            // the request, not from the session.
            string userId = Request["userId"];
            string developId = Request["developId"];
            string type = Request["type"];
            string viewType = Request["viewType"];
            StringBuilder sb = new StringBuilder();
            DataTable tb = null;
            // projectFirstCheck filters by developId and userId. The four listed types use
            // GetProjectsByDevelopId2, and any other type leaves tb null, which gives an empty
            // body.
            if (type.Equals("projectFirstCheck"))
            {
                tb = developBll.GetProjectsByDevelopIdAndArea(developId,userId);
            }
            else if (type.Equals("totalFirstCheck") || type.Equals("finalCheck") || type.Equals("update") || type.Equals(""))
            {
                tb = developBll.GetProjectsByDevelopId2(developId);
            }

            if (tb != null && tb.Rows != null && tb.Rows.Count > 0)
            {
                // These local lists hide the instance fields of the same names. Each stored code
                // is an index, with 0 or an empty value giving "".
                List<string> listType = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
                List<string> listCostType = new List<string>() { "", "包干制", "酬金制" };
                List<string> listCommittee = new List<string>() { "", "未成立", "已成立" };
                List<string> listIsNot = new List<string>() { "", "否", "是" };
                int j = 1;
                foreach (DataRow dr in tb.Rows)
                {
                    string fieldname = PublicFuction.CNullToStr(dr["SonProperty"]);
                    // SonProperty must parse and have at least one child element, because First()
                    // throws on an empty sequence.
                    System.Xml.Linq.XElement xe = System.Xml.Linq.XElement.Parse(fieldname); //读取XML文档的根元素  
                    IEnumerable<System.Xml.Linq.XElement> elements = xe.Elements();//遍历根元素中的每一个根元素  
                    System.Xml.Linq.XElement first = elements.First();
                    // The first sub-property shares the project's row, and project-level cells
                    // span as many rows as there are sub-properties; three children give
                    // rowspan='3', this row plus two more below. {2} takes j++, numbering projects
                    // 1, 2, 3 in table order. Hidden cells keep CostStandard, ProjectHomeNum,
                    // IsOld and similar values in the markup without showing them. Address and
                    // ProjectName go through HtmlEncode.
                    sb.AppendFormat(@"<tbody class='{0}' id='{0}'><tr>
                                              <td style='width:29px' class='sortNum' rowspan='{1}'>{2}</td>
                                              <td style='width:112px' rowspan='{1}'>{3}<br />{4}<br/>{5}<br/>{6}<br/>{7}</td>
                                              <td style='width:87px' rowspan='{1}'>{8}</td>

                                              <td style='width:75px' >{9}</td>
                                              <td style='width:72px' name='buildArea'>{10}</td>
                                              <td style='display:none'>{11}</td>
                                              <td style='display:none'>{12}</td>

                                              <td style='width:93px' rowspan='{1}'>{13}<br/>至<br/>{14}</td>
                                              <td style='width:88px' rowspan='{1}'>{15}</td>
                                              <td style='width:84px' rowspan='{1}'>{16}</td>
                                              <td style='width:65px' rowspan='{1}'>{17}</td>
                                              <td rowspan='{1}' style='display:none'>{18}</td>
                                              <td style='width:54px' rowspan='{1}'>{19}</td>
                                              <td style='width:55px' rowspan='{1}'>{20}</td>
                                              <td rowspan='{1}' style='display:none'>{21}</td>

                                              <td rowspan='{1}' style='display:none'>{22}</td>
                                              <td style='width:58px' rowspan='{1}'>{23}</td>
                                              <td style='width:56px'rowspan='{1}'>{24}</td>
                                              <td style='width:59px'rowspan='{1}'>{25}</td>
                                              <td rowspan='{1}'style='display:none'>{26}</td>
                                              <td rowspan='{1}'style='display:none'>{27}</td>
                                              <td rowspan='{1}'style='display:none'>{28}</td>",
                        PublicFuction.CNullToStr(dr["ID"]),
                        elements.Count(),
                        j++,
                        PublicFuction.CNullToStr(dr["p"]) != "" ? PublicFuction.CNullToStr(dr["p"]) : "选择省",
                        PublicFuction.CNullToStr(dr["c"]) != "" ? PublicFuction.CNullToStr(dr["c"]) : "选择市",
                        PublicFuction.CNullToStr(dr["a"]) != "" ? PublicFuction.CNullToStr(dr["a"]) : "选择区县",
                        PublicFuction.CNullToStr(dr["s"]) != "" ? PublicFuction.CNullToStr(dr["s"]) : "无街道",
                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["Address"])),
                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dr["ProjectName"])),
                        listType[PublicFuction.CNullToInt(first.Attribute("PropertyType").Value)],
                        first.Attribute("buildArea").Value,
                        first.Attribute("CostStandard").Value,
                        first.Attribute("ProjectHomeNum") != null ? first.Attribute("ProjectHomeNum").Value : "",
                        PublicFuction.CNullToStr(dr["ContractBeginDate"]),
                        PublicFuction.CNullToStr(dr["ContractCloseDate"]),
                        PublicFuction.CNullToStr(dr["CompanyName"]),
                        PublicFuction.CNullToStr(dr["DevelopName"]),
                        PublicFuction.CNullToStr(dr["ProjectPerson"]),
                        PublicFuction.CNullToStr(dr["ProjectManagePhone"]),
                        PublicFuction.CNullToStr(dr["IsOld"] != null ? listIsNot[PublicFuction.CNullToInt(dr["IsOld"])] : ""),
                        PublicFuction.CNullToStr(dr["IsSecurity"] != null ? listIsNot[PublicFuction.CNullToInt(dr["IsSecurity"])] : ""),
                        PublicFuction.CNullToStr(dr["YearCapital"] != null ? dr["YearCapital"] : ""),
                        PublicFuction.CNullToStr(dr["CostPercent"]),
                        listCostType[PublicFuction.CNullToInt(dr["CostType"])],
                        listCommittee[PublicFuction.CNullToInt(dr["QwnersCommittee"])],
                        GetOperateBtn(PublicFuction.CNullToStr(dr["status"]), viewType, type, developId),
                        PublicFuction.CNullToStr(dr["ContractFile"] != null ? dr["ContractFile"] : ""),
                        PublicFuction.CNullToStr(dr["HouseFile"] != null ? dr["HouseFile"] : ""),
                        PublicFuction.CNullToStr(dr["OldFile"] != null ? dr["OldFile"] : "")
                        );
                    // k counts children so that the first, already written in the header row, is
                    // skipped. Each further child adds a row holding only the four cells that are
                    // not spanned.
                    int k = -1;
                    foreach (System.Xml.Linq.XElement element in elements)
                    {
                        k++;
                        if (k == 0)
                        {
                            continue;
                        }
                        sb.AppendFormat(@"<tr><td>{0}</td><td name='buildArea' class='Center'>{1}</td><td class='Center'style='display:none'>{2}</td><td class='Center' style='display:none'>{3}</td></tr>",
                            listType[PublicFuction.CNullToInt(element.Attribute("PropertyType").Value)],
                            element.Attribute("buildArea").Value,
                            element.Attribute("CostStandard").Value,
                            element.Attribute("ProjectHomeNum") != null ? element.Attribute("ProjectHomeNum").Value : ""
                            );
                    }
                    // Closes the body opened by the format string, one per project.
                    sb.Append("</tbody>");
                }
            }
            Response.Clear();
            Response.Write(sb.ToString());
            Response.End();
        }


        /// <summary>
        /// Builds the action cell of a project row from its status, the list's viewType and type,
        /// and, in one case, the declaration's earlier status. Anchors have no target; the class
        /// names update, del, pass and noPass tell the actions apart.
        /// </summary>
        public string GetOperateBtn(string status, string viewType, string type, string developId)
        {
            // With both type and viewType empty, an empty GetBeforeStatus result shows edit and
            // delete on every row; otherwise rows with status "1" get no links and the rest get
            // edit and delete.
            if (type.Equals("") && viewType.Equals(""))
            {

                string beforeStatus = developBll.GetBeforeStatus(developId);
                if (beforeStatus.Equals(""))
                {
                    return "<span><a class='update' href='javascript:void(0);'>修改</a></span>&nbsp;<span><a class='del' href='javascript:void(0);'>删除</a></span>";
                }
                else
                {
                    if (status.Equals("1"))
                    {
                        return "";
                    }
                    else
                    {
                        return "<span><a class='update' href='javascript:void(0);'>修改</a></span>&nbsp;<span><a class='del' href='javascript:void(0);'>删除</a></span>";
                    }
                }
           
            }
            else if (type.Equals("update"))
            {
                // Update view: √ for status "1" and × for anything else, including "0", followed
                // by an edit link.
                return "<span>" + (status == "1" ? "√" : "×") + "<br/><a class='update' href='javascript:void(0);'>修改</a></span>";
            }
            else if (type.Equals("projectFirstCheck"))
            {
                // Status "0", which SaveProject sets, shows edit, pass and noPass; any other
                // status shows the mark and an edit link.
                if (status.Equals("0"))
                {
                    return "<span><a class='update' href='javascript:void(0);'>修改</a></span><br/><br/><span><a class='pass' href='javascript:void(0);'>通过</a></span><br/><br/><span><a class='noPass' href='javascript:void(0);'>不通过</a></span>";

                }
                return "<span>" + (status == "1" ? "√" : "×") + "<br/><a class='update' href='javascript:void(0);'>修改</a></span>";
            }
            else
            {
                // Any other type shows no mark for "0" or an empty status, √ for "1" and ×
                // otherwise. The link reads 查看 but keeps the class 'update'.
                return "<span>" + (status == "0" || status == "" ? "" : (status == "1" ? "√" : "×")) + "<br/><a class='update' href='javascript:void(0);'>查看</a></span>";
            }

        }

        public void DeleteProject()
        {
            // Deletes one project if the caller owns its declaration.
            string projectId = Request["projectId"];

            String type = Request["type"];
            String userId = Session["UserID"] != null ? Request["userId"] : PublicFuction.CNullToStr(Session["WEBUserID"]);//会员是本会话登录的会员
            String developId = Request["developId"];

            // Ownership is decided by the develop id stored on the project. The request's
            // developId and type only go into the log.
            bool isMine = developBll.IsMyDevelop(developBll.GetProjectDevelopId(projectId));//会员只删自己申报中的项目
            // A project the caller does not own is neither deleted nor logged; the reply carries
            // -1 and the message from that ReturnCode.
            ReturnCode rc = isMine ? developBll.DelProject(projectId) : new ReturnCode(-1, "无权操作该记录");
            if (isMine) developBll.AddDevelopOperateLogs(userId, developId, type, "删除项目信息。");
            Response.Clear();
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { code = rc.Code, message = rc.Summary }));
            Response.End();
        }
        /// <summary>
        /// 提交审核结果
        /// </summary>
        public void CheckPass()
        {
            // The array is indexed by status: 0 and 1 are the project results, 2 has no text, and
            // 3 to 7 are the county, city and province results. It only feeds the log at the end,
            // so a status outside 0 to 7 throws there, after Credit_UpdateState has already run.
            String[] typeArray = new String[] { "项目审核未通过", "项目审核已通过", "", "区县审核通过", "区县审核未通过", "市级审核通过", "市级审核未通过", "省级未通过" };
            MsgClass mc = new MsgClass { result = true, message = "成功!" };
            // The auditor is the back-office user in Session UserID.
            String userID = PublicFuction.CNullToStr(Session["UserID"]);//审核人是后台登录的审核员
            String developId = Request["developId"];
            String type = Request["type"];
            // status must be an integer, since int.Parse throws otherwise, and AuditRemark must be
            // present because ToString is called on it.
            int status = int.Parse(Request["status"].ToString());
            String AuditRemark = Request["AuditRemark"].ToString();
            // A blank remark is recorded as "同意".
            if (AuditRemark.Equals("")) AuditRemark = "同意";
            int result = 0;
            string roleName = developBll.GetCheckerName(userID);
            if (string.IsNullOrEmpty(roleName))
            {
                mc.result = false;
                mc.message = "审核失败，请联系管理员!";
                developBll.AddDevelopOperateLogs(userID, developId, type, "审核员信息为空，审核失败。");

            }
            else {

                // The remark is prefixed with the checker's name, so name "R" and a blank remark
                // give "R：同意。".
                AuditRemark = roleName + "：" + AuditRemark + "。";

                // Same parameter layout as in PassProjectItem, with @errorCount at index 6. Here
                // the remark is filled and the project id left empty.
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@userId", SqlDbType.Int, 32, userID);
                paramList.addParameter("@developId", SqlDbType.VarChar, 20, developId);
                paramList.addParameter("@type", SqlDbType.VarChar, 20, type);
                paramList.addParameter("@checkType", SqlDbType.Int, 32, status);
                paramList.addParameter("@remark", SqlDbType.Text, 250, AuditRemark);
                paramList.addParameter("@projectId", SqlDbType.VarChar, 20, string.Empty);
                paramList.addParameter("@errorCount", SqlDbType.Int, 32, 0);
                paramList.getParameter(6).Direction = ParameterDirection.Output;
                
                ReturnCode rc= COSystemLib.DataSource.RunProc("Credit_UpdateState", paramList);

                result = PublicFuction.CNullToInt(paramList.getParameter(6).Value);
                // Any error count above 0 means failure. It is logged with the procedure name, and
                // none of the follow-up steps run.
                if (result > 0)
                {
                    mc.result = false;
                    mc.message = "审核失败，请联系管理员!";
                    developBll.AddDevelopOperateLogs(userID, developId, type, "审核申报信息失败，检查Credit_UpdateState过程。");
                }
                else
                {


                    // The follow-ups below are independent and several can apply at once. For
                    // example type projectFirstCheck with status 3 recomputes totals, copies
                    // company scores to county, copies county scores to city, and recomputes the
                    // basic-information score.
                    if (type.Equals("projectFirstCheck"))
                    {
                        ReturnCode rc1 = new ReturnCode();
                        developBll.UpdateProjectNumAndArea(rc1, developId, type);

                        developBll.UpdateCompanyScoresToCounty(rc1, developId);
                    }
                    // Status 3 copies county scores up to city level, whatever the type.
                    if (status.Equals(3))
                    {
                        developBll.UpdateCountyScoresToCity(new ReturnCode(), developId);
                    }
                    // Only a finalCheck with status 5 copies city scores up to province level.
                    if (type.Equals("finalCheck") && status.Equals(5))
                    {
                        ReturnCode rc1 = new ReturnCode();
                        developBll.UpdateCityScoresToProvince(rc1, developId);
                    }
                    // Statuses 1, 3 and 5, the passed results in typeArray, recompute the
                    // declaration's basic-information score.
                    if (status.Equals(1) || status.Equals(3) || status.Equals(5))
                    {

                        ParameterList p1 = new ParameterList();
                        p1.addParameter("@DevelopId", SqlDbType.VarChar, 20, developId);

                        DataSource.RunProc("Register_Credit_GetBasicInfoScoreByDevelopId", p1);
                    }
                    // Statuses 4, 6 and 7, the not-passed county, city and province results, call
                    // PublishInfo with state "0" in single mode.
                    if (status.Equals(4) || status.Equals(6) || status.Equals(7))
                    {
                        developBll.PublishInfo(userID, developId, "0", "single","");
                    }

                    // The log names the result text from typeArray.
                    developBll.AddDevelopOperateLogs(userID, developId, type, "审核申报信息，结果为" + typeArray[status] + "。");
                }
            }
            Response.Clear();
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(mc));
            Response.End();
        }
        //获取所属单位
        public void GetRoleIds()
        {
            // Writes the role string of the given user as plain text.
            String userId = Request["userId"];
            Response.Clear();
            Response.Write(developBll.GetRoleIDString(userId));
            Response.End();
        }
        //返回单条项目
        public void GetProjectInfoByPid()
        {
            // Returns one project as JSON. These local lists hide the instance fields, and
            // listCommittee accepts codes 0 to 2. An empty projectId writes nothing and does not
            // end the response.
            List<string> listType = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
            List<string> listCostType = new List<string>() { "", "包干制", "酬金制" };
            List<string> listCommittee = new List<string>() { "", "未成立", "已成立" };
            List<string> listIsNot = new List<string>() { "", "否", "是" };
            String projectId = Request["projectId"];
            if (!string.IsNullOrEmpty(projectId))
            {
                // The lookup must return at least one row; this query names the area columns
                // province, city and county.
                System.Data.DataTable tb = developBll.GetProjectInfoByPid(projectId);
                Models.ProjectInfo prInfo = new Models.ProjectInfo();
                prInfo.id = tb.Rows[0]["ID"].ToString();
                prInfo.projectCity = tb.Rows[0]["province"].ToString() + tb.Rows[0]["city"].ToString() + tb.Rows[0]["county"].ToString();
                prInfo.address = tb.Rows[0]["Address"].ToString();
                prInfo.projectName = tb.Rows[0]["ProjectName"].ToString();
                string fieldname = tb.Rows[0]["SonProperty"].ToString();
                System.Xml.Linq.XElement xe = System.Xml.Linq.XElement.Parse(fieldname); //读取XML文档的根元素  
                IEnumerable<System.Xml.Linq.XElement> elements = xe.Elements();//遍历根元素中的每一个根元素 
                // Every child element here needs all four attributes: PropertyType, buildArea,
                // ProjectHomeNum and CostStandard. A missing attribute makes Attribute return null
                // and the read throws, whereas GetProjects tolerates a missing ProjectHomeNum.
                foreach (System.Xml.Linq.XElement element in elements)
                {
                    Models.SonProperty sonProperty = new Models.SonProperty();
                    sonProperty.propertyType = listType[PublicFuction.CNullToInt(element.Attribute("PropertyType").Value)];
                    sonProperty.buildArea = element.Attribute("buildArea").Value;
                    sonProperty.projectHomeNum = element.Attribute("ProjectHomeNum").Value;
                    sonProperty.costStandard = element.Attribute("CostStandard").Value;
                    prInfo.sonPropertyList.Add(sonProperty);
                }
                prInfo.contractDate = tb.Rows[0]["ContractBeginDate"].ToString() + "至" + tb.Rows[0]["ContractCloseDate"].ToString();
                prInfo.companyName = tb.Rows[0]["CompanyName"].ToString();
                prInfo.developName = tb.Rows[0]["DevelopName"].ToString();
                prInfo.projectPerson = tb.Rows[0]["ProjectPerson"].ToString();
                prInfo.projectPersonNumber = tb.Rows[0]["ProjectManagePhone"].ToString();
                prInfo.costPercent = tb.Rows[0]["CostPercent"].ToString();
                // Codes are converted to int and used as indexes, so 1 gives 包干制 and 2 gives 酬金制;
                // an empty value gives index 0 and "".
                prInfo.costType = listCostType[PublicFuction.CNullToInt(tb.Rows[0]["CostType"].ToString())];
                prInfo.qwnersCommittee = listCommittee[PublicFuction.CNullToInt(tb.Rows[0]["QwnersCommittee"].ToString())];
                prInfo.isOld = listIsNot[PublicFuction.CNullToInt(tb.Rows[0]["IsOld"].ToString())];
                prInfo.isSecurity = listIsNot[PublicFuction.CNullToInt(tb.Rows[0]["IsSecurity"].ToString())];
                prInfo.yearCapital = tb.Rows[0]["YearCapital"].ToString();
                string tt = Newtonsoft.Json.JsonConvert.SerializeObject(prInfo);
                Response.Clear();
                Response.Write(tt);
                Response.End();
            }
        }
        /// <summary>
        /// 公示结果
        /// </summary>
        public void PublishInfo()
        {
            // The result starts as success; it fails when publishState is empty, when the session
            // user is not a checker, or when PublishInfo does not return Success.
            MsgClass mc = new MsgClass { result = true, message = "操作成功!" };
            string publishState = PublicFuction.CNullToStr(Request["publishState"]);
            string developId = PublicFuction.CNullToStr(Request["developId"]);
            string userId = PublicFuction.CNullToStr(Session["UserID"]);//公示人是后台登录的审核员
            if (!string.IsNullOrEmpty(publishState) && !string.IsNullOrEmpty(developBll.GetCheckerName(userId)))
            {
                // Publishes one declaration in single mode; the last argument is passed empty.
                ReturnCode rc = developBll.PublishInfo(userId, developId, publishState, "single","");
                if (rc.Code != ReturnCode.Success)
                {
                    mc.result = false;
                    mc.message = "操作失败！";
                }
            }
            else
            {
                mc.result = false;
                mc.message = "操作失败！";
            }
            Response.Clear();
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(mc));
            Response.End();
        }
        /// <summary>
        /// 获取优秀事实
        /// </summary>
        public void GetExcellentScores()
        {
            // Fixed query with no request input. Json.NET writes the table as an array of row
            // objects with TypeName and TypeValue. The response is not ended.
            String strSql = "select TypeName,TypeValue from Register_TypeValue_Integral where ParentTypeCode=0 and TypeCode in('01','02','03','04','05')";
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(dt));
        }
        public void GetFirstAssessmentProvincialUsers()
        {
            // The left join followed by isnull(...) > 0 keeps only users whose role name equals a
            // parameter value of the given type and value id. A user holding two such roles
            // appears twice. The nolock hints read without taking shared locks, so uncommitted
            // rows can show.
            String strSql=@"
                            select a.UserName,a.UserID from System_Users a with(nolock)
                            left join System_RoleUser b with(nolock) on a.UserID = b.UserID
                            left join System_Roles c with(nolock) on b.RoleID = c.RoleID
                            left join System_ParamValue p1 with(nolock) on ParamTypeID = '10403015' and ParamValueID = 11 and c.RoleName = p1.ParamValue
                            where isnull(p1.ParamValueID,0)> 0
                            order by a.UserName asc";
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSql, null, dt);
            StringBuilder sb = new StringBuilder("");
            if (dt != null && dt.Rows != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    sb.AppendFormat("<option value='{0}'>{1}</option>", dr["UserID"], dr["UserName"]);
                }
            }
            Response.Clear();
            Response.Write(sb.ToString());
            Response.End();
        }

        /// <summary>
        /// Inserts one SystemFile row per saved file. fileId groups the rows, so several files
        /// saved in one request share one id. CreateUserID is fixed at 0 and the time is stored to
        /// the second.
        /// </summary>
        private void AddFileToData(string fileId, string fileName, string fileUrl, string fileLength)
        {
            Hashtable hash = new Hashtable();
            hash.Add("CreateUserID", 0);
            hash.Add("FileID", fileId);
            hash.Add("FileName", fileName);
            hash.Add("URL", fileUrl);
            hash.Add("DateTime", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            hash.Add("FileSize", fileLength);
            new SystemFile().Add(hash);
        }

        /// <summary>
        /// Index is the stored PropertyType code: 0 is empty and 1 to 10 name the property types.
        /// Only GetDevelopInfoByDid reads this field; the other handlers declare local lists of the
        /// same name.
        /// </summary>
        private List<string> listType = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
        /// <summary>
        /// Index is the stored cost type code: 1 包干制, 2 酬金制.
        /// </summary>
        private List<string> listCostType = new List<string>() { "", "包干制", "酬金制" };
        /// <summary>
        /// Index is the stored committee code, 0 to 2; GetCreditProjects uses a local copy with a
        /// fourth entry.
        /// </summary>
        private List<string> listCommittee = new List<string>() { "", "未成立", "已成立" };
        /// <summary>
        /// Shared 0/1/2 mapping for yes/no fields: empty, 否, 是.
        /// </summary>
        private List<string> listIsNot = new List<string>() { "", "否", "是" };
        
        #region 诚信建设信息采集

        /// <summary>
        /// Entries carry a leading dot to match Path.GetExtension, so "a.PDF" yields ".PDF", which
        /// matches case-insensitively. The list also admits .txt and .gif, unlike H5_UploadFile.
        /// </summary>
        protected string fileTypes = ".zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif";

        public void SaveCreditInfoProject()
        {

            // id comes from the query string and identifies the main reporting record; resourceid
            // comes from the form.
            string id = Request.QueryString["id"];
            string resourceID = Request.Form["resourceid"];
            string UserID = PublicFuction.CNullToStr(Session["WEBUserID"]);

            // Without a member session the reply is code 444, and End stops the request before any
            // file or data is touched.
            if (Session["WEBUserID"] == null)
            {
                Response.Clear();
                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    code = 444,
                    message = "登入失效",
                    newResuorceId = "-1'"
                }));
                Response.End();
            }

            #region 文件上传

            //文件上传
            List<HttpPostedFile> fileList = new List<HttpPostedFile>();
            // Enumerating an HttpFileCollection yields its keys in posted order, so index i pairs
            // each key with its file. This collects every file posted under HonorFile, where the
            // name indexer would return only the first. Inputs left empty have a blank FileName
            // and are skipped.
            HttpFileCollection Files = HttpContext.Current.Request.Files;

            if (Files.Count > 0)
            {
                int i = 0;
                foreach (string fileIndex in Files)
                {
                    if (fileIndex == "HonorFile" && !string.IsNullOrWhiteSpace(Files[i].FileName)) fileList.Add(Files[i]);
                    i++;
                }
            }
            if (fileList.Count() > 0)
            {
                int fileCount = fileList.Count;
                // More than five files rejects the whole request, and nothing is saved.
                if (fileCount > 5)
                {
                    Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new
                    {
                        code = -1,
                        message = "一次最多只能上传五个文件！"
                    }));
                    Response.End();
                    return;
                }

                int outSize = 0;
                int outTyte = 0;
                foreach (var file in fileList)
                {
                    // 104857600 bytes is 100 × 1024 × 1024, the limit the message calls 100M.
                    if (file.ContentLength > 104857600) outSize += 1;
                    if (!fileTypes.Split('|').Contains(System.IO.Path.GetExtension(file.FileName), StringComparer.OrdinalIgnoreCase)) outTyte += 1;
                }
                // Both counts are reported together, and a file can count in both. One oversized
                // file and two of the wrong type give "有1个文件超出100M。有2个文件超出范围…"; with only type
                // errors the message starts with "。".
                string Msg_size = outSize > 0 ? "有" + outSize + "个文件超出100M" : "";
                string Msg_tyte = outTyte > 0 ? "有" + outTyte + "个文件超出范围，请上传.zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif类型文件。" : "";
                if (outSize > 0 || outTyte > 0)
                {
                    Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new
                    {
                        code = -1,
                        message = Msg_size + "。" + Msg_tyte
                    }));
                    Response.End();
                    return;
                }

                string upFilePath, upPath, filename;//文件保存目录路径 
                // The base directory is the first cell of the first row returned for this
                // parameter id.
                DataTable dt = new SystemParamValue().SelectFilePath(2010L);
                upFilePath = PublicFuction.CNullToStr(dt.Rows[0][0]);
                // Files go into a monthly subfolder named yyyyMM under upload/file/public, which
                // is created on first use.
                upPath = "upload/file/public/" + DateTime.Now.ToString("yyyyMM") + "/";
                if (!Directory.Exists(upFilePath + upPath))
                {
                    Directory.CreateDirectory(upFilePath + upPath);
                }

                foreach (var file in fileList)
                {
                    filename = Path.GetFileName(file.FileName);
                    // The stored name is a 32-hex-digit GUID plus the original extension, so the
                    // original name survives only in the database row.
                    string saveName = Guid.NewGuid().ToString("N") + Path.GetExtension(filename);
                    // Each file is saved and then recorded. All of them take
                    // Request.Form["HonorFile"] as their group id, and files saved before an
                    // exception stay on disk.
                    file.SaveAs(upFilePath + upPath + saveName);
                    //写入数据库
                    AddFileToData(Request.Form["HonorFile"], filename, upPath + saveName, file.ContentLength.ToString());
                }
            }
            #endregion


            // 保存
            var sameBidder = string.Empty;
            // Stores the form against the main record with mode 2; the ReturnCode is not checked,
            // and files saved above stay even if this fails.
            creditInfoBll.SaveCreditInfoProject(Request.Form, id, resourceID, 2, UserID);

            // The log type depends on the form's ProjectID: blank logs an addition, anything else
            // an edit.
            creditInfoBll.AddDevelopOperateLogs(UserID, id, string.IsNullOrWhiteSpace(Request.Form["ProjectID"]) ? ProjectLogType.上报信息_物业服务项目清单新增 : ProjectLogType.上报信息_物业服务项目清单修改, "提交填报信息-物业服务项目清单");
            //更新总表项目总数和面积
            creditInfoBll.UpdateProjectNumAndArea(id, resourceID, 2, UserID);

            Response.Clear();
            // The reply is code 200 once the steps above finish.
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                code = 200,
                message = "",
                newResuorceId = sameBidder
            }));
            Response.End();
        }
        /// <summary>
        /// 获取物特性项目数据
        /// </summary>
        public void GetCreditProjects()
        {
            // id is the main reporting record whose projects are listed.
            string creditInfoProjectID = Request["id"];
            StringBuilder sb = new StringBuilder();
            DataTable tb = null;
            tb = creditInfoBll.GetProjectsByMainID(creditInfoProjectID);

            if (tb != null && tb.Rows != null && tb.Rows.Count > 0)
            {
                List<string> listType = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
                List<string> listCostType = new List<string>() { "", "包干制", "酬金制" };
                // This copy adds 筹备中 at index 3, so committee code 3 is valid here but not in the
                // field of the same name.
                List<string> listCommittee = new List<string>() { "", "未成立", "已成立", "筹备中" };
                List<string> listIsNot = new List<string>() { "", "否", "是" };
                List<string> listHonor = new List<string>() { "", "无", "优秀项目", "垃圾分类示范项目" };
                int j = 1;
                foreach (DataRow dr in tb.Rows)
                {
                    string fieldname = PublicFuction.CNullToStr(dr["SonProperty"]);
                    System.Xml.Linq.XElement xe = System.Xml.Linq.XElement.Parse(fieldname); //读取XML文档的根元素  
                    IEnumerable<System.Xml.Linq.XElement> elements = xe.Elements();//遍历根元素中的每一个根元素  
                    System.Xml.Linq.XElement first = elements.First();
                    // Same rowspan layout as GetProjects. The body's name attribute carries the
                    // HonorFile group id. The PropertyType, IsAffordableHousing and
                    // IsOldResidentialArea cells take the first sub-property's build area ({7}) as
                    // their class.
                    sb.AppendFormat(@"<tbody class='{0}' id='{0}' name='{20}'><tr>
                                              <td class='sortNum' rowspan='{1}'>{2}</td>
                                              <td rowspan='{1}'>{3}</td>
                                              <td rowspan='{1}'>{4}</td>
                                              <td rowspan='{1}'>{5}</td>

                                              <td name='PropertyType' class='{7}'>{6}</td>
                                              <td name='buildArea'>{7}</td>

                                              <td rowspan='{1}'>{8}</td>

                                              <td>{9}</td>

                                              <td rowspan='{1}' name='PropertyServiceFeesRate'>{10}</td>
                                              <td rowspan='{1}'>{11}</td>
                                              <td rowspan='{1}'>{12}</td>
                                              <td rowspan='{1}' name='IsInformationDisclosure'>{13}</td>
                                              <td rowspan='{1}' name='IsrefuseClassification'>{14}</td>
                                              <td rowspan='{1}' name='IsPartyOrganization'>{15}</td>
                                              <td rowspan='{1}' name='IsAffordableHousing' class='{7}'>{16}</td>
                                              <td rowspan='{1}' name='IsOldResidentialArea' class='{7}'>{17}</td>
                                              <td rowspan='{1}'>{18}</td>
                                              <td rowspan='{1}'>{19}</td>",
                        PublicFuction.CNullToStr(dr["ID"]),
                        elements.Count(),
                        j++,
                        PublicFuction.CNullToStr(dr["ProvinceName"]) != "" ? PublicFuction.CNullToStr(dr["ProvinceName"]) : "选择省",
                        PublicFuction.CNullToStr(dr["CityName"]) != "" ? PublicFuction.CNullToStr(dr["CityName"]) : "选择市",
                        PublicFuction.CNullToStr(dr["ProjectName"]),
                        listType[PublicFuction.CNullToInt(first.Attribute("PropertyType").Value)],
                        first.Attribute("buildArea").Value,
                        PublicFuction.CNullToStr(dr["ContractDeadline"]),
                        first.Attribute("CostStandard").Value,
                        PublicFuction.CNullToStr(dr["PropertyServiceFeesRate"]),
                        listCostType[PublicFuction.CNullToInt(dr["ChargeMethod"])],
                        listCommittee[PublicFuction.CNullToInt(dr["OwnerCommitteeMember"])],
                        listIsNot[PublicFuction.CNullToInt(dr["IsInformationDisclosure"])],
                        listIsNot[PublicFuction.CNullToInt(dr["IsrefuseClassification"])],
                        listIsNot[PublicFuction.CNullToInt(dr["IsPartyOrganization"])],
                        listIsNot[PublicFuction.CNullToInt(dr["IsAffordableHousing"])],
                        listIsNot[PublicFuction.CNullToInt(dr["IsOldResidentialArea"])],
                        listHonor[PublicFuction.CNullToInt(dr["Honor"])],
                        GetCreditProjectOperateBtn(creditInfoProjectID, PublicFuction.CNullToInt(dr["ReportingStatus"])),
                        (dr["HonorFile"] != null ? (dr["HonorFile"].ToString()) : ""));
                    int k = -1;
                    foreach (System.Xml.Linq.XElement element in elements)
                    {
                        k++;
                        if (k == 0)
                        {
                            continue;
                        }
                        // Each further sub-property adds a row with type, area and cost standard,
                        // and its type cell is likewise classed by its build area.
                        sb.AppendFormat(@"<tr><td name='PropertyType' class='{1}'>{0}</td><td name='buildArea'>{1}</td><td>{2}</td></tr>",
                            listType[PublicFuction.CNullToInt(element.Attribute("PropertyType").Value)],
                            element.Attribute("buildArea").Value,
                            element.Attribute("CostStandard").Value
                            );
                    }
                    sb.Append("</tbody>");
                }
            }
            Response.Clear();
            Response.Write(sb.ToString());
            Response.End();
        }

        /// <summary>
        /// Maps ReportingStatus to the action cell: 0 to 3 give a view link, 4 and 5 give edit and
        /// delete, and anything else gives nothing. It takes parameters, so Page_Load cannot call
        /// it directly.
        /// </summary>
        public string GetCreditProjectOperateBtn(string MainID, int ReportingStatus)
        {
            switch (ReportingStatus)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                 return "<span><a class='update' href='javascript:void(0);'>查看</a></span>&nbsp;<span>";
                case 4:
                case 5:
                 return "<span><a class='update' href='javascript:void(0);'>修改</a></span>&nbsp;<span><a class='del' href='javascript:void(0);'>删除</a></span>";
                default:
                    return ""; 
            }
        }





        /// <summary>
        /// Same markup as GetCreditProjects, except that column 19 holds the attachment list for
        /// the row's HonorFile instead of the action links.
        /// </summary>
        public void GetCreditProjectsViewFile()
        {
            string creditInfoProjectID = Request["id"];
            StringBuilder sb = new StringBuilder();
            DataTable tb = null;
            tb = creditInfoBll.GetProjectsByMainID(creditInfoProjectID);

            if (tb != null && tb.Rows != null && tb.Rows.Count > 0)
            {
                List<string> listType = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
                List<string> listCostType = new List<string>() { "", "包干制", "酬金制" };
                List<string> listCommittee = new List<string>() { "", "未成立", "已成立", "筹备中" };
                List<string> listIsNot = new List<string>() { "", "否", "是" };
                List<string> listHonor = new List<string>() { "", "无", "优秀项目", "垃圾分类示范项目" };
                int j = 1;
                foreach (DataRow dr in tb.Rows)
                {
                    string fieldname = PublicFuction.CNullToStr(dr["SonProperty"]);
                    System.Xml.Linq.XElement xe = System.Xml.Linq.XElement.Parse(fieldname); //读取XML文档的根元素  
                    IEnumerable<System.Xml.Linq.XElement> elements = xe.Elements();//遍历根元素中的每一个根元素  
                    System.Xml.Linq.XElement first = elements.First();
                    sb.AppendFormat(@"<tbody class='{0}' id='{0}' name='{20}'><tr>
                                              <td class='sortNum' rowspan='{1}'>{2}</td>
                                              <td rowspan='{1}'>{3}</td>
                                              <td rowspan='{1}'>{4}</td>
                                              <td rowspan='{1}'>{5}</td>

                                              <td name='PropertyType' class='{7}'>{6}</td>
                                              <td name='buildArea'>{7}</td>

                                              <td rowspan='{1}'>{8}</td>

                                              <td>{9}</td>

                                              <td rowspan='{1}' name='PropertyServiceFeesRate'>{10}</td>
                                              <td rowspan='{1}'>{11}</td>
                                              <td rowspan='{1}'>{12}</td>
                                              <td rowspan='{1}' name='IsInformationDisclosure'>{13}</td>
                                              <td rowspan='{1}' name='IsrefuseClassification'>{14}</td>
                                              <td rowspan='{1}' name='IsPartyOrganization'>{15}</td>
                                              <td rowspan='{1}' name='IsAffordableHousing' class='{7}'>{16}</td>
                                              <td rowspan='{1}' name='IsOldResidentialArea' class='{7}'>{17}</td>
                                              <td rowspan='{1}'>{18}</td>
                                              <td rowspan='{1}'>{19}</td>",
                        PublicFuction.CNullToStr(dr["ID"]),
                        elements.Count(),
                        j++,
                        PublicFuction.CNullToStr(dr["ProvinceName"]) != "" ? PublicFuction.CNullToStr(dr["ProvinceName"]) : "选择省",
                        PublicFuction.CNullToStr(dr["CityName"]) != "" ? PublicFuction.CNullToStr(dr["CityName"]) : "选择市",
                        PublicFuction.CNullToStr(dr["ProjectName"]),
                        listType[PublicFuction.CNullToInt(first.Attribute("PropertyType").Value)],
                        first.Attribute("buildArea").Value,
                        PublicFuction.CNullToStr(dr["ContractDeadline"]),
                        first.Attribute("CostStandard").Value,
                        PublicFuction.CNullToStr(dr["PropertyServiceFeesRate"]),
                        listCostType[PublicFuction.CNullToInt(dr["ChargeMethod"])],
                        listCommittee[PublicFuction.CNullToInt(dr["OwnerCommitteeMember"])],
                        listIsNot[PublicFuction.CNullToInt(dr["IsInformationDisclosure"])],
                        listIsNot[PublicFuction.CNullToInt(dr["IsrefuseClassification"])],
                        listIsNot[PublicFuction.CNullToInt(dr["IsPartyOrganization"])],
                        listIsNot[PublicFuction.CNullToInt(dr["IsAffordableHousing"])],
                        listIsNot[PublicFuction.CNullToInt(dr["IsOldResidentialArea"])],
                        listHonor[PublicFuction.CNullToInt(dr["Honor"])],
                        GetEditProjectFileList(dr["HonorFile"].ToString()),
                        (dr["HonorFile"] != null ? (dr["HonorFile"].ToString()) : ""));
                    int k = -1;
                    foreach (System.Xml.Linq.XElement element in elements)
                    {
                        k++;
                        if (k == 0)
                        {
                            continue;
                        }
                        sb.AppendFormat(@"<tr><td name='PropertyType' class='{1}'>{0}</td><td name='buildArea'>{1}</td><td>{2}</td></tr>",
                            listType[PublicFuction.CNullToInt(element.Attribute("PropertyType").Value)],
                            element.Attribute("buildArea").Value,
                            element.Attribute("CostStandard").Value
                            );
                    }
                    sb.Append("</tbody>");
                }
            }
            Response.Clear();
            Response.Write(sb.ToString());
            Response.End();
        }

        /// <summary>
        /// 文件列表
        /// </summary>
        /// <param name="ProjectFileID"></param>
        /// <returns></returns>
        public string GetEditProjectFileList(string ProjectFileID)
        {
            // Converts the group id with CNullToInt64 and returns the markup that SystemFile
            // builds for that group.
            return new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(ProjectFileID));
        }



        public void DeleteCreditProject()
        {
            // Requires a member session; ToString throws when WEBUserID is missing.
            string UserID = Session["WEBUserID"].ToString();
            string projectId = Request["projectId"];
            DataTable dt = creditInfoBll.GetProjectByID(projectId);
            // An unknown project id is answered with -1, and End stops the request.
            if (dt == null || dt.Rows.Count == 0)
            {
                Response.Clear();
                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { code = -1, message = "输出不存在" }));
                Response.End();
            }
            string MainID = PublicFuction.CNullToStr(dt.Rows[0]["MainID"]);

            // Ownership holds when the main record can be found for this user; the second argument
            // is left empty.
            bool isMine = creditInfoBll.GetCreditInfoReportingMain(MainID, "", UserID).Rows.Count > 0;//会员只删自己年度上报中的项目
            ReturnCode rc = isMine ? creditInfoBll.DeleteProject(projectId) : new ReturnCode(-1, "无权操作该记录");
            if (isMine) creditInfoBll.AddDevelopOperateLogs(UserID, MainID, ProjectLogType.上报信息_删除, "删除项目信息。");
            // After a permitted delete, the log is written and the totals of the main record
            // recomputed.
            if (isMine) creditInfoBll.UpdateProjectNumAndArea(MainID, "", 2, UserID);//更新总表项目总数和面积
            Response.Clear();
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new { code = rc.Code, message = rc.Summary }));
            Response.End();
        }
        #endregion

        #region 物业服务（顾问服务）保存
        //查询eConsultantNum,eConsultantArea字段
        public void GetCreditPropertyServiceProjects()
        {
            // MainID goes in as a parameter. All columns of the matching rows are serialised, and
            // the response is not ended.
            string MainID = Request.QueryString["MainID"];
            string strSql = "select * from CreditPropertyServiceProjects with(nolock) where MainID=@MainID";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MainID", SqlDbType.NVarChar, 20, MainID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paramList, dt);
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(dt));
        }

        /// <summary>
        /// 保存物业服务（顾问服务）
        /// </summary>
        public void SaveCreditPropertyServiceProjects()
        {
            // A blank field counts as 0. float.Parse uses the current culture and throws on text
            // that is not a number, e.g. "12.5" gives 12.5.
            float tecNum = string.IsNullOrWhiteSpace(Request.Form["a216"]) ? 0 : float.Parse(Request.Form["a216"]);
            float tecArea = string.IsNullOrWhiteSpace(Request.Form["b216"]) ? 0 : float.Parse(Request.Form["b216"]);
            float conNum = string.IsNullOrWhiteSpace(Request.Form["a217"]) ? 0 : float.Parse(Request.Form["a217"]);
            float conArea = string.IsNullOrWhiteSpace(Request.Form["b217"]) ? 0 : float.Parse(Request.Form["b217"]);

            string mainID = Request.QueryString["MainID"];
            string resourceID = Request.QueryString["ResourceID"];
            string UserID = Session["WEBUserID"].ToString();

            //调用存储过程
            ParameterList paramList = new ParameterList();
            // Type 2 is the same mode SaveCreditInfoProject uses, and the record is stored with
            // status UnSending.
            paramList.addParameter("@Type", SqlDbType.Int, 5, 2);
            paramList.addParameter("@MainID", SqlDbType.NVarChar, 20, mainID);
            paramList.addParameter("@ResourceID", SqlDbType.NVarChar, 20, resourceID);
            paramList.addParameter("@Status", SqlDbType.Int, 10, ProjectStatus.UnSending);
            paramList.addParameter("@UserID", SqlDbType.NVarChar, 10, UserID);
            paramList.addParameter("@ConsultantNum", SqlDbType.Int, 10, tecNum);
            paramList.addParameter("@ConsultantArea", SqlDbType.Decimal, 18, tecArea);
            paramList.addParameter("@ContractReserveNum", SqlDbType.Int, 10, conNum);
            paramList.addParameter("@ContractReserveArea", SqlDbType.Decimal, 18, conArea);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Credit_SaveCreditPropertyServiceProjects", paramList, dt);
            Response.Clear();
            // A positive rc.Code maps to 200 with an empty message; anything else maps to -1 with
            // the procedure's summary.
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                code = rc.Code > 0 ? 200 : -1,
                message = rc.Code > 0 ? "" : rc.Summary
            }));
            Response.End();
        }
        #endregion

        /// <summary>
        /// Runs Credit_SubmitCreditInfoProject for the main record with status UnSending; the reply
        /// is code 200 whatever rc holds.
        /// </summary>
        public void SubmitCreditProject()
        {
            string mainID = Request.QueryString["MainID"];
            string resourceID = Request.QueryString["ResourceID"];
            string UserID = Session["WEBUserID"].ToString();

            //调用存储过程
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MainID", SqlDbType.NVarChar, 20, mainID);
            paramList.addParameter("@ResourceID", SqlDbType.NVarChar, 20, resourceID);
            paramList.addParameter("@Status", SqlDbType.Int, 10, ProjectStatus.UnSending);
            paramList.addParameter("@UserID", SqlDbType.NVarChar, 10, UserID);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Credit_SubmitCreditInfoProject", paramList, dt);
            Response.Clear();
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                code = 200,
                message = ""
            }));
            Response.End();
        }

       /// <summary>
        /// 年度上报
       /// </summary>
        public void CreditSubmitCreditReportingMain()
        {
            // Submits the annual report and, on success, runs the system scoring.
            string mainID = Request.QueryString["MainID"];
            string resourceID = Request.QueryString["ResourceID"];
            string UserID = Session["WEBUserID"].ToString();

            //调用存储过程 
            ParameterList paramList = new ParameterList();
            // @ErrMsg is added first so that getParameter(0) refers to it; it is an output of up
            // to 50 characters.
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paramList.getParameter(0).Direction = ParameterDirection.Output;
            paramList.addParameter("@MainID", SqlDbType.NVarChar, 20, mainID);
            paramList.addParameter("@ResourceID", SqlDbType.NVarChar, 20, resourceID);
            paramList.addParameter("@UserID", SqlDbType.NVarChar, 10, UserID);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Credit_SubmitCreditReportingMain", paramList, dt);
            // On success, Credit_SystemScore runs with the same parameter list, including @ErrMsg,
            // MainID, ResourceID and UserID.
            if (rc.Code > 0)
            {
                 DataSource.RunProc("Credit_SystemScore", paramList);
            }
            else
            {
                // On failure the summary is replaced by the procedure's error text.
                rc.Summary = paramList.getParameter(0).Value.ToString();
            }

            Response.Clear();
            // The message sent is the text between the first and second hyphen, so "E-已上报-1"
            // yields "已上报"; a summary without a hyphen makes the split index throw.
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                code = rc.Code,
                message = rc.Summary.Split('-')[1]
            }));

            Response.End();
        }

        public void UpFinish()
        {
            string UserID = Session["WEBUserID"].ToString();
            string mainID = Request["MainID"];
            string resourceID = Request["ResourceID"];

            // An empty mainID gets a plain-text failure message, and End stops the request.
            if (string.IsNullOrEmpty(mainID) || string.IsNullOrEmpty(UserID))
            {
                Response.Clear();
                Response.Write("显示导入日志失败！");
                Response.End();
            }
            StringBuilder sb = new StringBuilder();
            // Reads the import errors recorded for this user, one table row per entry.
            DataTable dt = creditInfoBll.GetProjectError(UserID);
            if (dt != null)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Stops after five entries: rows 0 to 4, numbered 1 to 5 in the output.
                    if (i == 5)
                    {
                        break;
                    }
                    sb.Append("<tr><td class=\"errorId\">" + (i + 1) + "</td><td class=\"errorMsg\">" + dt.Rows[i]["Content"] + "</td></tr>");
                }
            }
            // The "§" separator is always appended, so a run with no errors replies with just "§".
            sb.Append("§");

            // Totals for the main record are recomputed before the reply is written.
            creditInfoBll.UpdateProjectNumAndArea(mainID, resourceID, 2, UserID);
            Response.Clear();
            Response.Write(sb.ToString());
            Response.End();
        }
    }
}
