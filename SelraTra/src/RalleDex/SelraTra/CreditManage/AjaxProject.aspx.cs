/*
 * Acts as a single ASP.NET endpoint for a credit-declaration workflow. Page_Load reads the method
 * request value and invokes the public instance method of that name; the invoked methods read the
 * query string, form, session or uploaded files and write back an HTML fragment, a JSON string or
 * plain text. The lookup methods turn area and street tables into option tags. SaveProject,
 * DeleteProject, H5_UploadFile and Project_DeleteFile change project data and files, while
 * PassProjectItem, CheckPass, PutUpDevelopInfo and PublishInfo move a declaration through review
 * and publishing. They share the developBll business object, and several follow a state change
 * with UpdateProjectNumAndArea and an operation log entry.
 */
using AjaxPro;
using COSystemLib;
using COSystemLib.Base;
using RalleDex.Models;
using Newtonsoft.Json;
using RegisterManager.Activity;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml.Linq;

namespace RalleDex.SelraTra.CreditManage
{
    /// <summary>
    /// Used as a dispatcher rather than a rendered page: most handlers call Response.Clear to empty
    /// the buffer and Response.End to stop the page before its own markup renders, so only the
    /// written payload reaches the client.
    /// </summary>
    public class AjaxProject : System.Web.UI.Page
    {
        /// <summary>
        /// Created together with the page object, so each request gets its own instance, and every
        /// handler in that request uses it.
        /// </summary>
        private CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        /// <summary>
        /// Maps a stored PropertyType code to its label by index, with an empty label at index 0.
        /// Code 2 gives 高层住宅, and a code above 10 makes the indexer throw
        /// ArgumentOutOfRangeException. GetProjects and GetProjectInfoByPid declare local lists
        /// with the same contents that hide these fields.
        /// </summary>
        private List<string> listType = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
        /// <summary>
        /// Maps CostType codes by index: 1 and 2 are the two fee models, and 0 gives an empty
        /// string.
        /// </summary>
        private List<string> listCostType = new List<string>() { "", "包干制", "酬金制" };
        /// <summary>
        /// Maps QwnersCommittee codes by index: 1 is 未成立 (not formed), 2 is 已成立 (formed), and 0 is
        /// blank.
        /// </summary>
        private List<string> listCommittee = new List<string>() { "", "未成立", "已成立" };
        /// <summary>
        /// Maps yes/no flags such as IsOld and IsSecurity: 1 is 否 (no), 2 is 是 (yes), and 0 is
        /// blank.
        /// </summary>
        private List<string> listIsNot = new List<string>() { "", "否", "是" };

        /// <summary>
        /// 页面加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Request[] searches the query string first, then the form, cookies and server
            // variables, so method may arrive by either GET or POST.
            string method = Request["method"];
            System.Type t = typeof(AjaxProject);
            // Only public, instance methods declared on this class itself are found, with a
            // case-sensitive name match. The static helpers RandomCode and GetDevelopInfo and
            // inherited Page members cannot be reached. A missing method value makes GetMethod
            // throw ArgumentNullException before the null check below.
            System.Reflection.MethodInfo m = t.GetMethod(method, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
            if (m == null)
            {
                // An unknown name surfaces as an unhandled exception rather than as a written
                // error payload.
                throw new Exception("The method \"" + method + "\" is not found.");
            }

            // Invoke passes no arguments, so only parameterless methods can be called this way;
            // GetOperateBtn, which takes four, would make Invoke throw a parameter-count
            // exception. Exceptions thrown inside the target reach this caller wrapped in
            // TargetInvocationException.
            m.Invoke(this, null);
        }

        /// <summary>
        /// 获得省信息
        /// </summary>
        public void GetProvince()
        {
            // Writes one option tag per province, with the code as value and the name as text; a
            // null or empty table writes an empty body.
            DataTable dataTable = developBll.GetProvinces2();
            var strBuilder = new StringBuilder("");
            if (dataTable != null && dataTable.Rows != null)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    strBuilder.AppendFormat("<option value='{0}'>{1}</option>", row["AreaCode"], row["AreaName"]);
                }
            }
            // Clear drops whatever is already buffered and End stops the page, so the option
            // fragment is the whole response.
            Response.Clear();
            Response.Write(strBuilder.ToString());
            Response.End();
        }

        /// <summary>
        /// 获得市信息
        /// </summary>
        public void GetCity()
        {
            // areaCode is the province code used as a GetProvince option value; GetCitys2 returns
            // that province's cities in the same AreaCode/AreaName shape.
            var areaCode = Request["areaCode"];
            var dataTable = developBll.GetCitys2(areaCode);
            var strBuilder = new StringBuilder("");
            if (dataTable != null && dataTable.Rows != null)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    strBuilder.AppendFormat("<option value='{0}'>{1}</option>", row["AreaCode"], row["AreaName"]);
                }
            }
            Response.Clear();
            Response.Write(strBuilder.ToString());
            Response.End();
        }

        /// <summary>
        /// 获得省信息(name做value)
        /// </summary>
        public void GetProvinceName()
        {
            DataTable dataTable = developBll.GetProvinces2();
            var strBuilder = new StringBuilder("");
            if (dataTable != null && dataTable.Rows != null)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    // Unlike GetProvince, the name becomes the submitted value and the code moves
                    // to the id attribute, so each option still carries both.
                    strBuilder.AppendFormat("<option value='{0}' id='{1}'>{2}</option>", row["AreaName"], row["AreaCode"], row["AreaName"]);
                }
            }
            Response.Clear();
            Response.Write(strBuilder.ToString());
            Response.End();
        }

        /// <summary>
        /// 获取市(name做value)
        /// </summary>
        public void GetCityName()
        {
            // Takes the same area code as GetCity and differs only in output: the name serves as
            // both value and text, so no code is written.
            var areaCode = Request["areaCode"];
            var dataTable = developBll.GetCitys2(areaCode);
            var strBuilder = new StringBuilder("");
            if (dataTable != null && dataTable.Rows != null)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    strBuilder.AppendFormat("<option value='{0}'>{1}</option>", row["AreaName"], row["AreaName"]);
                }
            }
            Response.Clear();
            Response.Write(strBuilder.ToString());
            Response.End();
        }

        /// <summary>
        /// 获取街道
        /// </summary>
        public void GetStreet()
        {
            // Streets are looked up by area code; the returned table must have StreetCode and
            // StreetName columns, and StreetCode becomes the option value.
            var areaCode = Request["areaCode"];
            var dataTable = developBll.GetStreets(areaCode);
            var strBuilder = new StringBuilder("");
            if (dataTable != null && dataTable.Rows != null)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    strBuilder.AppendFormat("<option value='{0}'>{1}</option>", row["StreetCode"], row["StreetName"]);
                }
            }
            Response.Clear();
            Response.Write(strBuilder.ToString());
            Response.End();
        }

        /// <summary>
        /// Saves each of six optional upload fields that is present, checking its extension first,
        /// and writes one result object per field processed. Two files therefore produce two
        /// objects back to back, and a request with no files gets an empty body.
        /// </summary>
        public void H5_UploadFile()
        {
            // Request.Files returns null for a field that was not posted, so each block below is
            // skipped when its field is absent.
            var contractFile = Request.Files["FileContract"];
            var houseFile = Request.Files["FileHouse"];
            var oldFile = Request.Files["FileOld"];
            var businessLicense = Request.Files["businessLicense"];
            var taxproof = Request.Files["taxproof"];
            var socialSecurity = Request.Files["socialSecurity"];
            // Allowed extensions; the match below ignores case, so PDF and pdf both pass.
            var fileEnum = new[] { "zip", "rar", "pdf", "jpg", "jpeg", "png", "doc", "docx", "xls", "xlsx" };
            Response.Clear();
            try
            {
                string fileFull = "";
                // One timestamp is shared by every file in this request; the letter prefix (C, H,
                // O, B, T, S) keeps the names apart within one request.
                var dateFormat = DateTime.Now.ToString("yyyyMMddHHmmssss");
                if (contractFile != null)
                {
                    // The extension is the last dot-separated piece: report.v2.PDF splits into 3
                    // parts, point is 3, and index 2 gives PDF. A name with no dot yields one
                    // part, so the whole name is checked as the extension.
                    var point = contractFile.FileName.Split('.').Length;
                    if (!fileEnum.Contains<string>(contractFile.FileName.Split('.')[point - 1], StringComparer.OrdinalIgnoreCase))
                    {
                        // Replies use JavaScript object-literal style with unquoted keys and
                        // single quotes. A rejected file does not stop later fields from being
                        // processed.
                        Response.Write("{code:-1,message:'" + "请按规定上传文件！" + "'}");
                    }
                    else
                    {
                        // The stored name drops the client's base name and keeps only the prefix,
                        // the timestamp and the extension as the client spelled it, e.g.
                        // CFile_<timestamp>.PDF.
                        fileFull = "CFile_" + dateFormat + "." + contractFile.FileName.Split('.')[point - 1];
                        // Files go to the physical application path plus SelraTra/upload;
                        // Project_DeleteFile deletes from the same folder, so the filePath
                        // returned here is the FileName it expects.
                        contractFile.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/SelraTra/upload/" + fileFull);//上传文件路径
                        // filePath carries only the generated file name, without the folder.
                        Response.Write("{code:1,message:'" + "上传成功！" + "',filePath:'" + fileFull + "'}");
                    }
                }
                // Each later block repeats the same check, save and reply for its own field;
                // fileFull is overwritten each time, so only the reply text keeps each name.
                if (houseFile != null)
                {
                    var point = houseFile.FileName.Split('.').Length;
                    if (!fileEnum.Contains<string>(houseFile.FileName.Split('.')[point - 1], StringComparer.OrdinalIgnoreCase))
                    {
                        Response.Write("{code:-1,message:'" + "请按规定上传文件！" + "'}");
                    }
                    else
                    {
                        fileFull = "HFile_" + dateFormat + "." + houseFile.FileName.Split('.')[point - 1];
                        houseFile.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/SelraTra/upload/" + fileFull);
                        Response.Write("{code:1,message:'" + "上传成功！" + "',filePath:'" + fileFull + "'}");
                    }
                }
                if (oldFile != null)
                {
                    var point = oldFile.FileName.Split('.').Length;
                    if (!fileEnum.Contains<string>(oldFile.FileName.Split('.')[point - 1], StringComparer.OrdinalIgnoreCase))
                    {
                        Response.Write("{code:-1,message:'" + "请按规定上传文件！" + "'}");
                    }
                    else
                    {
                        fileFull = "OFile_" + dateFormat + "." + oldFile.FileName.Split('.')[point - 1];
                        oldFile.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/SelraTra/upload/" + fileFull);
                        Response.Write("{code:1,message:'" + "上传成功！" + "',filePath:'" + fileFull + "'}");
                    }
                }
                if (businessLicense != null)
                {
                    var point = businessLicense.FileName.Split('.').Length;
                    if (!fileEnum.Contains<string>(businessLicense.FileName.Split('.')[point - 1], StringComparer.OrdinalIgnoreCase))
                    {
                        Response.Write("{code:-1,message:'" + "请按规定上传文件！" + "'}");
                    }
                    else
                    {
                        fileFull = "BFile_" + dateFormat + "." + businessLicense.FileName.Split('.')[point - 1];
                        businessLicense.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/SelraTra/upload/" + fileFull);
                        Response.Write("{code:1,message:'" + "上传成功！" + "',filePath:'" + fileFull + "'}");
                    }
                }
                if (taxproof != null)
                {
                    var point = taxproof.FileName.Split('.').Length;
                    if (!fileEnum.Contains<string>(taxproof.FileName.Split('.')[point - 1], StringComparer.OrdinalIgnoreCase))
                    {
                        Response.Write("{code:-1,message:'" + "请按规定上传文件！" + "'}");
                    }
                    else
                    {
                        fileFull = "TFile_" + dateFormat + "." + taxproof.FileName.Split('.')[point - 1];
                        taxproof.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/SelraTra/upload/" + fileFull);
                        Response.Write("{code:1,message:'" + "上传成功！" + "',filePath:'" + fileFull + "'}");
                    }
                }
                if (socialSecurity != null)
                {
                    var point = socialSecurity.FileName.Split('.').Length;
                    if (!fileEnum.Contains<string>(socialSecurity.FileName.Split('.')[point - 1], StringComparer.OrdinalIgnoreCase))
                    {
                        Response.Write("{code:-1,message:'" + "请按规定上传文件！" + "'}");
                    }
                    else
                    {
                        fileFull = "SFile_" + dateFormat + "." + socialSecurity.FileName.Split('.')[point - 1];
                        socialSecurity.SaveAs(HttpContext.Current.Request.PhysicalApplicationPath + "/SelraTra/upload/" + fileFull);
                        Response.Write("{code:1,message:'" + "上传成功！" + "',filePath:'" + fileFull + "'}");
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from name handling or a save lands here after replies have already
                // been written for earlier fields, so the body can hold success objects followed
                // by this failure.
                Response.Write("{code:-1,message:'上传失败，请联系系统管理员！'}");
            }
            // End sits outside the try block, so it runs after both outcomes.
            Response.End();
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        public void Project_DeleteFile()
        {
            // The generated name returned by H5_UploadFile, relative to the upload folder.
            string filename = Request["FileName"];
            string projectId = Request["projectId"];
            string deleteFormFile = Request["deleteOrigin"];//删除菜单修改所用
            string fileType = Request["fileType"];//文件类型
            string developId = Request["developId"];//项目发展商申报编号
            // The same folder H5_UploadFile writes to, here with backslash separators.
            var uploadDir = Request.PhysicalApplicationPath + "SelraTra\\upload\\";
            var delPath = uploadDir + filename;
            if (!string.IsNullOrEmpty(filename))
            {
                // The file is removed only when Util.IsUnderFolder accepts the combined path for
                // the upload folder and the file exists; otherwise the reply is 文件不存在.
                if (global::SelraTra.Common.Util.IsUnderFolder(uploadDir, delPath) && File.Exists(delPath))
                {
                    File.Delete(delPath);

                    //删除基础信息文件
                    if ((!string.IsNullOrEmpty(developId) && deleteFormFile.Equals("basicInfo")) || (!string.IsNullOrEmpty(projectId) && deleteFormFile.Equals("projectInfo")))
                    {
                        // The record update runs only after a successful delete, and only for
                        // basicInfo with a developId or projectInfo with a projectId. deleteOrigin
                        // must be sent whenever developId or projectId is non-empty, because
                        // Equals is called on it.
                        developBll.UpdateFileInfo(projectId, developId, fileType, deleteFormFile);
                    }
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


        /// <summary>
        /// 初审--发展商管理人员对项目信息进行审核
        /// </summary>
        public void PassProjectItem()
        {
            // Starts as success and is changed below only when the procedure reports errors.
            MsgClass mc = new MsgClass()
            {
                result = true,
                message = "该条项目记录审核成功！"
            };
            string projectId = Request["id"];//项目编号
            // Per the field comment, 0 approves and 1 rejects; the string is passed as the int
            // parameter @checkType.
            string checkType = Request["passType"];//审核类型0-通过，1-不通过
            string userId = Request["userId"];
            string developId = Request["developId"];
            string type = Request["type"];
            int updateNumber = 0;
            // Parameters are added in a fixed order because @errorCount is read back by index 6;
            // inserting a parameter before it would shift that index.
            ParameterList pl = new ParameterList();
            pl.addParameter("@userId", System.Data.SqlDbType.Int, 32, userId);
            pl.addParameter("@developId", System.Data.SqlDbType.VarChar, 20, developId);
            pl.addParameter("@type", System.Data.SqlDbType.VarChar, 20, type);
            pl.addParameter("@checkType", System.Data.SqlDbType.Int, 32, checkType);
            // The remark is empty for a single-project review; CheckPass sends the reviewer's
            // remark through the same procedure.
            pl.addParameter("@remark", System.Data.SqlDbType.Text, 20, string.Empty);
            pl.addParameter("@projectId", System.Data.SqlDbType.VarChar, 20, projectId);
            pl.addParameter("@errorCount", System.Data.SqlDbType.Int, 32, 0);
            // Marks @errorCount as output so the procedure's value for it can be read after the
            // call.
            pl.getParameter(6).Direction = ParameterDirection.Output;
            var returnCode = DataSource.RunProc("Credit_UpdateState", pl);
            updateNumber = PublicFuction.CNullToInt(pl.getParameter(6).Value);
            // A positive error count means failure; zero keeps the success message.
            if (updateNumber > 0)
            {
                mc.result = false;
                mc.message = "该条项目记录审核失败！";
            }
            //修改项目数及地区涉及的项目数
            ReturnCode resultCode = new ReturnCode();
            // Counts are refreshed and the log written whatever the outcome; the log text embeds
            // the project id and 成功 or 失败 taken from mc.result.
            developBll.UpdateProjectNumAndArea(resultCode, developId, type);
            developBll.AddDevelopOperateLogs(userId, developId, type, "编号为" + projectId + "的项目审核" + (mc.result ? "成功" : "失败") + "。");
            Response.Write(JsonConvert.SerializeObject(mc));
        }

        /// <summary>
        /// 根据发展商申报编号查询发展商
        /// </summary>
        public void GetDevelopInfoByDid()
        {
            string developId = Request["developId"];//发展商申报编号
            // GetDevelopAllInfo must return four tables in a fixed order: 0 basic company fields
            // (first row only), 1 excellent-record rows, 2 negative-record rows, 3 project rows.
            // An empty table 0 makes Rows[0] throw.
            DataSet ds = developBll.GetDevelopAllInfo(developId);
            DevelopInfo di = new DevelopInfo();
            BasicInfo bi = new BasicInfo();
            bi.companyName = ds.Tables[0].Rows[0]["CompanyName"].ToString();
            bi.corporationCode = ds.Tables[0].Rows[0]["CorporationCode"].ToString();
            bi.corporation = ds.Tables[0].Rows[0]["Corporation"].ToString();
            bi.createDate = ds.Tables[0].Rows[0]["CreateDate"].ToString();
            bi.registerType = ds.Tables[0].Rows[0]["RegisterType"].ToString();
            bi.address = ds.Tables[0].Rows[0]["Address"].ToString();
            di.basicInfo = bi;
            //优秀信息添加
            for (int j = 0; j < ds.Tables[1].Rows.Count; j++)
            {
                // Each excellent row is copied as strings; ToString on a DBNull cell yields an
                // empty string.
                Models.ExcellentInfo ei = new Models.ExcellentInfo();
                ei.detailType = ds.Tables[1].Rows[j]["DetailType"].ToString();
                ei.typeName = ds.Tables[1].Rows[j]["TypeName"].ToString();
                ei.level = ds.Tables[1].Rows[j]["Level"].ToString();
                ei.remark = ds.Tables[1].Rows[j]["Remark"].ToString();
                ei.negativeScore = ds.Tables[1].Rows[j]["NegativeScore"].ToString();
                di.excellentList.Add(ei);
            }
            //不良行为加分信息
            for (int j = 0; j < ds.Tables[2].Rows.Count; j++)
            {
                // Negative-record rows are copied the same way, with their own fields such as the
                // certificate number and source.
                Models.NegativeInfo ni = new Models.NegativeInfo();
                ni.detailType = ds.Tables[2].Rows[j]["DetailType"].ToString();
                ni.appearDate = ds.Tables[2].Rows[j]["AppearDate"].ToString();
                ni.certificateNo = ds.Tables[2].Rows[j]["CertificateNo"].ToString();
                ni.froms = ds.Tables[2].Rows[j]["Froms"].ToString();
                ni.remark = ds.Tables[2].Rows[j]["Remark"].ToString();
                ni.negativeScore = ds.Tables[2].Rows[j]["NegativeScore"].ToString();
                di.negativeList.Add(ni);
            }
            //项目信息
            for (int j = 0; j < ds.Tables[3].Rows.Count; j++)
            {
                ProjectInfo pi = new ProjectInfo();
                pi.id = ds.Tables[3].Rows[j]["ID"].ToString();
                // The address is a plain concatenation of province, city, area and street address
                // with no separator.
                pi.address = ds.Tables[3].Rows[j]["Province"].ToString() + ds.Tables[3].Rows[j]["City"].ToString()
                    + ds.Tables[3].Rows[j]["Area"].ToString() + ds.Tables[3].Rows[j]["Address"].ToString();
                pi.projectName = ds.Tables[3].Rows[j]["ProjectName"].ToString();
                // SonProperty holds an XML document whose root's child elements each describe one
                // property type in the project; an empty or malformed value makes Parse throw.
                var sonProperty = XElement.Parse(ds.Tables[3].Rows[j]["SonProperty"].ToString());
                var sons = sonProperty.Elements();
                foreach (var first in sons)
                {
                    SonProperty sp = new SonProperty();
                    // Example: an element with PropertyType="2" and buildArea="5000" becomes 高层住宅
                    // with area 5000. A missing attribute makes .Value throw
                    // NullReferenceException.
                    sp.propertyType = listType[PublicFuction.CNullToInt(first.Attribute("PropertyType").Value)];
                    sp.buildArea = first.Attribute("buildArea").Value;
                    pi.sonPropertyList.Add(sp);
                }
                // The contract period is shown as the begin date, 至, then the end date.
                pi.contractDate = ds.Tables[3].Rows[j]["ContractBeginDate"].ToString() + "至" + ds.Tables[3].Rows[j]["ContractCloseDate"].ToString();
                pi.companyName = ds.Tables[3].Rows[j]["CompanyName"].ToString();
                pi.developName = ds.Tables[3].Rows[j]["DevelopName"].ToString();
                pi.projectPerson = ds.Tables[3].Rows[j]["ProjectPerson"].ToString();
                di.projectList.Add(pi);
            }
            string result = JsonConvert.SerializeObject(di);
            Response.Write(result);
        }

        #region--发展商信息与项目信息添加与项目信息---

        /// <summary>
        /// 添加与修改项目信息
        /// </summary>
        public void SaveProject()
        {
            string projectId = Request["projectId"];
            string type = Request["type"];
            // Back-office users (UserID in session) act for the userId sent with the request;
            // members (WEBUserID) act as themselves whatever userId they send.
            string userId = Session["UserID"] != null ? Request["userId"] : PublicFuction.CNullToStr(Session["WEBUserID"]);//会员是本会话登录的会员
            string developId = Request["developId"];
            // Applies only to members. It rejects the request when the developId from Request[] or
            // from the posted form is not theirs, or when the existing project belongs to another
            // declaration. && binds tighter than ||, so the last test reads (projectId present and
            // its declaration not mine). Both developId sources are checked because Request[]
            // prefers the query string over the form.
            if (Session["WEBUserID"] != null && (!developBll.IsMyDevelop(developId) || !developBll.IsMyDevelop(Request.Form["developId"]) || !string.IsNullOrEmpty(projectId) && !developBll.IsMyDevelop(developBll.GetProjectDevelopId(projectId))))
            {
                //会员只能在自己的申报中保存自己的项目（未登录的下面答登入失效）
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = -1, message = "无权操作该记录", data = "无权操作该记录" }));
                Response.End();
                return;
            }
            // A missing type makes Equals throw NullReferenceException; projectFirstCheck takes
            // the first branch, and any other value, including empty, takes the second.
            if (type.Equals("projectFirstCheck"))
            {
                // Response.End ends the request, which is what keeps the rest of the method from
                // running without a login.
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { code = 444, message = "登入失效", data = "-1'" }));
                    Response.End();
                }
                // Fixed keys go in first, then each posted form field under its own name. A form
                // field named id, CompanyMemberID, CreateDate or status makes Dictionary.Add throw
                // ArgumentException, and so does a posted ProjectCode at the later Add.
                var dic = new Dictionary<string, string>();
                dic.Add("id", projectId);
                dic.Add("CompanyMemberID", userId);
                dic.Add("CreateDate", DateTime.Now.ToString("yyyy-MM-dd"));
                dic.Add("status", "0");
                foreach (var formKey in Request.Form.Keys)
                {
                    var fKey = (string)formKey;
                    dic.Add(fKey, Request.Form[fKey]);
                }
                //获取发展商基础信息
                DataTable dt = GetDevelopInfo(developId, type);
                //生成项目编码
                string codePrefix = dt.Rows[0]["MemberID"].ToString() +
                                 Request.Form["Area"].ToString() +
                                 Request.Form["Street"].ToString();
                // The code prefix is the declaration's MemberID plus the posted Area and Street
                // values. A random suffix is drawn until SelectSameProjectCode reports the full
                // code unused. Example: MemberID 1001, Area 330106, Street 002 and suffix 57 give
                // 100133010600257. A missing Area or Street field makes ToString throw.
                bool isSameCode = true;
                string randomCode = "";
                while (isSameCode)
                {
                    // RandomCode returns 1 to 9998 without padding, so the suffix is one to four
                    // digits long.
                    randomCode = RandomCode();
                    isSameCode = developBll.SelectSameProjectCode(codePrefix + randomCode);
                }
                dic.Add("ProjectCode", codePrefix + randomCode);
                string saveResult = "";
                // The whole dictionary goes to SaveProjectForZjCredit, which returns its result
                // text through saveResult; that text is sent back as data together with the return
                // code.
                var returnCode = developBll.SaveProjectForZjCredit(dic, ref saveResult);
                // An absent projectId (null) is not equal to "", so only an explicitly empty
                // projectId is logged as 新增 (new). dic["ProjectName"] throws KeyNotFoundException
                // if the form has no ProjectName.
                developBll.AddDevelopOperateLogs(userId, developId, type, (projectId == "" ? "新增" : "修改") + dic["ProjectName"] + "的项目信息。");
                //修改项目数及地区涉及的项目数
                developBll.UpdateProjectNumAndArea(new ReturnCode(), developId, type);
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = returnCode.Code, message = "", data = saveResult }));
                Response.End();
            }
            else
            {
                // Same session guard as the first branch.
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { code = 444, message = "登入失效", data = "-1'" }));
                    Response.End();
                }
                var dic = new Dictionary<string, string>();
                dic.Add("id", projectId);
                dic.Add("CompanyMemberID", userId);
                dic.Add("CreateDate", DateTime.Now.ToString("yyyy-MM-dd"));
                // status 0 is set only for an empty type; for other types status comes from the
                // form if it posts one.
                if (type.Equals(""))
                {
                    dic.Add("status", "0");
                }

                foreach (var formKey in Request.Form.Keys)
                {
                    var fKey = (string)formKey;
                    dic.Add(fKey, Request.Form[fKey]);
                }

                // Reads the posted developId, not the Request[] value, so a form without developId
                // throws KeyNotFoundException here. An empty value is logged and answered with
                // code 444, and End stops the save.
                if (string.IsNullOrEmpty(dic["developId"]))
                {
                    developBll.AddDevelopOperateLogs(userId, developId, type, "会员编号为" + userId + "的企业填报项目时申报编号为空！");
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { code = 444, message = "保存失败，请联系管理员！" }));
                    Response.End();
                }
                //生成项目编码
                string codePrefix = userId +
                                 Request.Form["Area"].ToString() +
                                 Request.Form["Street"].ToString();
                // Same code search as the first branch, but the prefix starts with userId instead
                // of the declaration's MemberID.
                bool isSameCode = true;
                string randomCode = "";
                while (isSameCode)
                {
                    randomCode = RandomCode();
                    isSameCode = developBll.SelectSameProjectCode(codePrefix + randomCode);
                }
                dic.Add("ProjectCode", codePrefix + randomCode);
                string saveResult = "";
                var returnCode = developBll.SaveProjectForZjCredit(dic, ref saveResult);
                developBll.AddDevelopOperateLogs(userId, developId, type, (projectId == "" ? "新增" : "修改") + dic["ProjectName"] + "的项目信息。");
                //修改项目数及地区涉及的项目数
                developBll.UpdateProjectNumAndArea(new ReturnCode(), developId, type);
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = returnCode.Code, message = "", data = saveResult }));
                Response.End();
            }
        }

        /// <summary>
        /// 生成随机码
        /// </summary>
        /// <returns></returns>
        public static string RandomCode()
        {
            // A new Random is created on each call; Next(1, 9999) excludes the upper bound, so
            // results run from 1 to 9998.
            Random ran = new Random();
            string randomKey = ran.Next(1, 9999).ToString();
            return randomKey;
        }

        /// <summary>
        /// 根据发展商申报编号获取发展商
        /// </summary>
        /// <param name="developId">发展商申报编号</param>
        /// <param name="type">检查类型</param>
        /// <returns></returns>
        public static DataTable GetDevelopInfo(string developId, string type)
        {
            // Fills a new table from Credit_GetCreditInfo using developId and type. SaveProject
            // reads MemberID from its first row, so an empty result makes that read throw.
            var dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@developId", System.Data.SqlDbType.VarChar, 20, developId);
            pl.addParameter("@type", System.Data.SqlDbType.VarChar, 20, type);
            DataSource.RunProc("Credit_GetCreditInfo", pl, dt);
            return dt;
        }

        /// <summary>
        /// 通过发展商申报编号判断项目属于待修改状态的发展商，还是表中无该申报编号发展商
        /// </summary>
        public void GetDevelopInfoState()
        {
            string developId = Request["developId"];//发展商申报编号
            // The state text from GetDevelopRecordState is written unchanged, with no JSON
            // wrapping.
            string result = developBll.GetDevelopRecordState(developId);
            Response.Clear();
            Response.Write(result);
            Response.End();
        }

        /// <summary>
        /// 完成项目信息上报
        /// </summary>
        public void PutUpDevelopInfo()
        {
            // Starts as failure; only a successful FinishDeclareInfo sets result to true.
            MsgClass mc = new MsgClass()
            {
                result = false,
                message = "上报信息失败！"
            };
            string developId = Request["developId"];
            // Same identity rule as SaveProject.
            string userId = Session["UserID"] != null ? Request["userId"] : PublicFuction.CNullToStr(Session["WEBUserID"]);//会员是本会话登录的会员
            string type = Request["type"];
            // Rejects an empty developId, a missing type or a declaration the session does not
            // own, answering with the failure MsgClass; Response.End stops the method there.
            if (string.IsNullOrEmpty(developId) || type == null || !developBll.IsMyDevelop(developId))//会员只上报自己的申报
            {
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(mc));
                Response.End();
            }
            //判断项目是否已上传附件
            var dt = developBll.CheckFileState(developId);
            if (dt.Rows.Count > 0)
            {
                // Example: three rows whose first project is A give 上报信息失败！"A"等3个项目附件未上传！, which
                // names only the first project plus the count.
                string sm = "\"" + dt.Rows[0]["ProjectName"].ToString() + "\"";
                if (dt.Rows.Count > 1)
                {
                    sm += "等" + dt.Rows.Count + "个";
                }
                sm += "项目附件未上传！";
                mc.message += sm;
            }
            else
            {
                var returnCode = developBll.FinishDeclareInfo(developId);
                //修改项目数及地区涉及的项目数
                ReturnCode resultCode = new ReturnCode();
                // Counts are refreshed whether or not FinishDeclareInfo succeeded.
                developBll.UpdateProjectNumAndArea(resultCode, developId, type);
                if (returnCode.Code == ReturnCode.Success)
                {
                    mc.result = true;
                    mc.message = "上报信息成功，请耐心等待审核结果！";
                    ParameterList pl = new ParameterList();
                    pl.addParameter("@DevelopId", System.Data.SqlDbType.VarChar, 20, developId);
                    // On success the basic-info score procedure runs for this declaration before
                    // the log entry is written.
                    DataSource.RunProc("Register_Credit_GetBasicInfoScoreByDevelopId", pl);
                    developBll.AddDevelopOperateLogs(userId, developId, type, "上报信息。");
                }
            }
            string json = JsonConvert.SerializeObject(mc);
            Response.Clear();
            Response.Write(json);
            Response.End();
        }
        #endregion
        #region --发展商信息与项目信息显示与脚本方法--

        /// <summary>
        /// 导入成功显示日志
        /// </summary>
        public void UpFinish()
        {
            string userId = Request["userId"];
            string developId = Request["developId"];
            string type = Request["type"];
            string viewType = Request["viewType"];
            // Both developId and userId are required; otherwise a plain error string ends the
            // request.
            if (string.IsNullOrEmpty(developId) || string.IsNullOrEmpty(userId))
            {
                Response.Clear();
                Response.Write("显示导入日志失败！");
                Response.End();
            }
            var returnStr = new StringBuilder();
            // Import errors are looked up by userId alone.
            var dt = developBll.GetProjectError(userId);
            if (dt != null)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Lists at most the first five error rows, numbered 1 to 5.
                    if (i == 5)
                    {
                        break;
                    }
                    returnStr.Append("<tr><td class=\"errorId\">" + (i + 1) + "</td><td class=\"errorMsg\">" + dt.Rows[i]["Content"] + "</td></tr>");
                }
            }
            // The § marker is appended even when there are no errors, so it follows any rows in
            // every response from this method.
            returnStr.Append("§");
            ReturnCode resultCode = new ReturnCode();
            // The code is preset to Success before the count update receives it.
            resultCode.Code = ReturnCode.Success;
            //修改项目数及地区涉及的项目数
            developBll.UpdateProjectNumAndArea(resultCode, developId, type);
            Response.Clear();
            Response.Write(returnStr.ToString());
            Response.End();
        }

        /// <summary>
        /// 拼接项目数据
        /// </summary>
        public void GetProjects()
        {
            string userId = Request["userId"];
            string developId = Request["developId"];
            string type = Request["type"];
            string viewType = Request["viewType"];
            var returnStr = new StringBuilder();
            DataTable dt = null;
            // type selects the query. projectFirstCheck passes developId and userId to
            // GetProjectsByDevelopIdAndArea, while totalFirstCheck, finalCheck, update and empty
            // load every project of the declaration. Any other value leaves dt null and the
            // response empty, and a missing type throws at the first Equals.
            if (type.Equals("projectFirstCheck"))
            {
                dt = developBll.GetProjectsByDevelopIdAndArea(developId, userId);
            }
            else if (type.Equals("totalFirstCheck") || type.Equals("finalCheck") || type.Equals("update") || type.Equals(""))
            {
                dt = developBll.GetProjectsByDevelopId2(developId);
            }
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                // Local copies of the label lists that hide the fields of the same name; the
                // indexes mean the same thing.
                var listType = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
                var listCostType = new List<string>() { "", "包干制", "酬金制" };
                var listCommittee = new List<string>() { "", "未成立", "已成立" };
                // listIsNot is indexed with IsOld and IsSecurity below. A database null in those
                // cells arrives as DBNull.Value, not null, so the != null tests pass and the value
                // still goes through CNullToInt.
                var listIsNot = new List<string>() { "", "否", "是" };
                // Row numbers in the sortNum cell start at 1 and increase by one per project.
                int sort = 1;
                foreach (DataRow row in dt.Rows)
                {
                    // Each project's SonProperty XML has one child per property type; First()
                    // throws InvalidOperationException when there are none.
                    var sonProperty = XElement.Parse(PublicFuction.CNullToStr(row["SonProperty"]));
                    var sons = sonProperty.Elements();
                    var firstSon = sons.First();
                    // Each project becomes a tbody whose class and id are the project ID. Its
                    // first row holds the shared cells with rowspan set to the number of property
                    // elements ({1}), plus the first property's four cells; three elements give
                    // rowspan 3 and two extra rows below. Empty location parts fall back to 选择省,
                    // 选择市, 选择区县 and 无街道. Address, names, person and phone are HTML-encoded.
                    returnStr.AppendFormat("<tbody class='{0}' id='{0}'><tr>\r\n" +
                                              "                                              <td style='width:29px' class='sortNum' rowspan='{1}'>{2}</td>\r\n" +
                                              "                                              <td style='width:112px' rowspan='{1}'>{3}<br />{4}<br/>{5}<br/>{6}<br/>{7}</td>\r\n" +
                                              "                                              <td style='width:87px' rowspan='{1}'>{8}</td>\r\n\r\n" +
                                              "                                              <td style='width:75px' >{9}</td>\r\n" +//物业类型
                                              "                                              <td style='width:72px' name='buildArea'>{10}</td>\r\n" +//建筑面积
                                              "                                              <td style='display:none'>{11}</td>\r\n" +//物业收费标准
                                              "                                              <td style='display:none'>{12}</td>\r\n\r\n" +//住宅楼栋数
                                              "                                              <td style='width:93px' rowspan='{1}'>{13}<br/>至<br/>{14}</td>\r\n" +//合同周期
                                              "                                              <td style='width:88px' rowspan='{1}'>{15}</td>\r\n" +//物业服务企业
                                              "                                              <td style='width:84px' rowspan='{1}'>{16}</td>\r\n" +//开发企业
                                              "                                              <td style='width:65px' rowspan='{1}'>{17}</td>\r\n" +//项目负责人
                                              "                                              <td rowspan='{1}' style='display:none'>{18}</td>\r\n" +
                                              "                                              <td style='width:54px' rowspan='{1}'>{19}</td>\r\n" +//是否老旧小区
                                              "                                              <td style='width:55px' rowspan='{1}'>{20}</td>\r\n" +//是否参加保险
                                              "                                              <td rowspan='{1}' style='display:none'>{21}</td>\r\n\r\n" +//社区专项维修资金
                                              "                                              <td rowspan='{1}' style='display:none'>{22}</td>\r\n" +
                                              "                                              <td style='width:58px' rowspan='{1}'>{23}</td>\r\n" +
                                              "                                              <td style='width:56px'rowspan='{1}'>{24}</td>\r\n" +
                                              "                                              <td style='width:59px'rowspan='{1}'>{25}</td>\r\n"
                                               + "                                              <td rowspan='{1}'style='display:none'>{26}</td>\r\n"
                                               + "                                              <td rowspan='{1}'style='display:none'>{27}</td>\r\n"
                                               + "                                              <td rowspan='{1}'style='display:none'>{28}</td>", PublicFuction.CNullToStr(row["ID"]),
                                                                                 sons.Count<XElement>(), sort++,
                                                                                 PublicFuction.CNullToStr(row["p"]) != "" ? PublicFuction.CNullToStr(row["p"]) : "选择省",
                                                                                 PublicFuction.CNullToStr(row["c"]) != "" ? PublicFuction.CNullToStr(row["c"]) : "选择市",
                                                                                 PublicFuction.CNullToStr(row["a"]) != "" ? PublicFuction.CNullToStr(row["a"]) : "选择区县",
                                                                                 PublicFuction.CNullToStr(row["s"]) != "" ? PublicFuction.CNullToStr(row["s"]) : "无街道",
                                                                                 HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Address"])),
                                                                                 HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ProjectName"])),
                                                                                 listType[PublicFuction.CNullToInt(firstSon.Attribute("PropertyType").Value)],
        firstSon.Attribute("buildArea").Value,
        firstSon.Attribute("CostStandard").Value,
        firstSon.Attribute("ProjectHomeNum") != null ? firstSon.Attribute("ProjectHomeNum").Value : "",
                                                                                PublicFuction.CNullToStr(row["ContractBeginDate"]),
                                                                                PublicFuction.CNullToStr(row["ContractCloseDate"]),
                                                                                 HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["CompanyName"])),
                                                                                 HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["DevelopName"])),
                                                                                 HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ProjectPerson"])),
                                                                                HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ProjectManagePhone"])),
                                                                                PublicFuction.CNullToStr(row["IsOld"] != null ?
                                                                                listIsNot[PublicFuction.CNullToInt(row["IsOld"])]
                                                                                : ""),
                                                                                PublicFuction.CNullToStr(row["IsSecurity"] != null ?
                                                                                listIsNot[PublicFuction.CNullToInt(row["IsSecurity"])]
                                                                                : ""),
                                                                                PublicFuction.CNullToStr(row["YearCapital"] != null ? row["YearCapital"] : ""),
                                                                                PublicFuction.CNullToStr(row["CostPercent"]),
                                                                                listCostType[PublicFuction.CNullToInt(row["CostType"])],
                                                                                listCommittee[PublicFuction.CNullToInt(row["QwnersCommittee"])],
                                                                                GetOperateBtn(PublicFuction.CNullToStr(row["status"]), viewType, type, developId),
                                                                                PublicFuction.CNullToStr(row["ContractFile"] != null ? row["ContractFile"] : ""),
                                                                                PublicFuction.CNullToStr(row["HouseFile"] != null ? row["HouseFile"] : ""),
                                                                                PublicFuction.CNullToStr(row["OldFile"] != null ? row["OldFile"] : "")
                                                                                );
                    // The counter skips the first element, already written in the opening row, and
                    // emits one four-cell row for each remaining element; a missing ProjectHomeNum
                    // is written as empty.
                    int firstRow = -1;
                    foreach (var son in sons)
                    {
                        firstRow++;
                        if (firstRow == 0)
                        {
                            continue;
                        }
                        returnStr.AppendFormat("<tr><td>{0}</td><td name='buildArea' class='Center'>{1}</td><td class='Center'style='display:none'>{2}</td><td class='Center' style='display:none'>{3}</td></tr>",
                            listType[PublicFuction.CNullToInt(son.Attribute("PropertyType").Value)],
    son.Attribute("buildArea").Value,
    son.Attribute("CostStandard").Value,
    son.Attribute("ProjectHomeNum") != null ?//兼容上报前项目数据
    son.Attribute("ProjectHomeNum").Value : "");
                    }
                    // Closes the project's tbody after its extra rows.
                    returnStr.Append("</tbody>");
                }
            }
            Response.Clear();
            Response.Write(returnStr.ToString());
            Response.End();
        }

        /// <summary>
        /// 操作按钮
        /// </summary>
        /// <param name="status">项目记录状态</param>
        /// <param name="viewType">查看类型</param>
        /// <param name="type">检查类型</param>
        /// <returns></returns>
        public string GetOperateBtn(string status, string viewType, string type, string developId)
        {
            // Empty type and viewType together mean the initial declaration page. If
            // GetBeforeStatus returns empty, edit and delete links are shown; otherwise status 1
            // hides them and other statuses keep them. When called from GetProjects, this branch
            // queries GetBeforeStatus once per project row.
            if (type.Equals("") && viewType.Equals(""))//申报初始状态进行判断修改还是填写申报初始信息
            {
                string beforeStatus = developBll.GetBeforeStatus(developId);
                if (beforeStatus.Equals(""))//第一次进行申报
                {
                    return "<span><a class='update' href='javascript:void(0);'>修改</a></span>&nbsp;<span><a class='del' href='javascript:void(0);'>删除</a></span>";
                }
                else
                {

                    if (status.Equals("1"))//状态为"1"为已审核
                    {
                        return "";
                    }
                    else
                    {
                        return "<span><a class='update' href='javascript:void(0);'>修改</a></span>&nbsp;<span><a class='del' href='javascript:void(0);'>删除</a></span>";
                    }
                }
            }
            //修改上报页面
            else if (type.Equals("update"))
            {
                // On the update page the mark is √ for status 1 and × for any other status,
                // followed by an edit link.
                return "<span>" + (status == "1" ? "√" : "×") +
                  "<br/><a class='update' href='javascript:void(0);'>修改</a></span>";
            }
            //初审
            else if (type.Equals("projectFirstCheck"))
            {
                // In first review, status 0 offers edit, pass and reject links; any other status
                // shows √ for 1 or × otherwise, plus an edit link.
                if (status.Equals("0"))//状态为"0为待审核"
                {
                    return "<span><a class='update' href='javascript:void(0);'>修改</a></span><br/><br/><span><a class='pass' href='javascript:void(0);'>通过</a></span><br/><br/><span><a class='noPass' href='javascript:void(0);'>不通过</a></span>";
                }
                else
                {
                    return "<span>" + (status == "1" ? "√" : "×") +
                  "<br/><a class='update' href='javascript:void(0);'>修改</a></span>";
                }

            }
            else
            {
                // Every other combination, including an empty type with a non-empty viewType, is
                // read-only. Status 0 or empty shows no mark, 1 shows √, anything else shows ×,
                // followed by a 查看 (view) link. Example: type finalCheck with status 2 gives × and
                // 查看.
                return "<span>" + ((status == "0" || status == "") ? "" :
                   status == "1" ? "√" : "×") +
                   "<br/><a class='update' href='javascript:void(0);'>查看</a></span>";
            }
        }

        /// <summary>
        /// 删除项目
        /// </summary>
        public void DeleteProject()
        {
            // Response.End stops the request when neither session key is set.
            if (Session["WEBUserID"] == null && Session["UserID"] == null)
            {
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = 444, message = "登入失效" }));
                Response.End();
            }
            string projectId = Request["projectId"];
            string type = Request["type"];
            string userId = Session["UserID"] != null ? Request["userId"] : PublicFuction.CNullToStr(Session["WEBUserID"]);//会员是本会话登录的会员
            string developId = Request["developId"];
            // Ownership is judged by the declaration that owns the project, not by the developId
            // sent; the log entry still records the developId that was sent.
            bool isMine = developBll.IsMyDevelop(developBll.GetProjectDevelopId(projectId));//会员只删自己申报中的项目
            // A project the caller does not own gets code -1 with 无权操作该记录, and no delete or log
            // entry follows.
            var returnCode = isMine ? developBll.DelProject(projectId) : new ReturnCode(-1, "无权操作该记录");
            if (isMine) developBll.AddDevelopOperateLogs(userId, developId, type, "删除项目信息。");
            Response.Clear();
            Response.Write(JsonConvert.SerializeObject(new { code = returnCode.Code, message = returnCode.Summary }));
            Response.End();
        }

        /// <summary>
        /// 审核
        /// </summary>
        public void CheckPass()
        {
            // Log texts indexed by the status sent to this method: 0 project rejected, 1 project
            // approved, 2 blank, 3/4 county pass/fail, 5/6 city pass/fail, 7 province fail. A
            // status outside 0 to 7 throws IndexOutOfRangeException at the log call, after
            // Credit_UpdateState has already run.
            string[] checkState =
            {
                "项目审核未通过","项目审核已通过","","区县审核通过","区县审核未通过",
                "市级审核通过","市级审核未通过","省级未通过"
            };
            MsgClass mc = new MsgClass()
            {
                result = true,
                message = "成功!"
            };
            if (Session["WEBUserID"] == null && Session["UserID"] == null)
            {
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = 444, message = "登入失效" }));
                Response.End();
            }
            string userId = Request["userId"];
            string developId = Request["developId"];
            string type = Request["type"];
            // status must be numeric: a missing value throws NullReferenceException and non-digits
            // throw FormatException. AuditRemark is required in the same way.
            int status = int.Parse(Request["status"].ToString());
            string audit = Request["AuditRemark"].ToString();
            if (audit.Equals(""))
            {
                audit = "同意";
            }
            int updateNumber = 0;
            // A userId with no checker name ends the review before the procedure runs, and the
            // reason is logged.
            string checkerName = developBll.GetCheckerName(userId);
            //检查审核人信息
            if (string.IsNullOrEmpty(checkerName))
            {
                mc.result = false;
                mc.message = "审核失败，请联系管理员!";
                developBll.AddDevelopOperateLogs(userId, developId, type, "审核员信息为空，审核失败。");
            }
            else
            {
                // The stored remark is the checker name, a full-width colon, the remark and a full
                // stop; an empty remark becomes the name followed by ：同意。.
                audit = checkerName + "：" + audit + "。";
                //审核级别
                ParameterList pl = new ParameterList();
                // Same Credit_UpdateState call as PassProjectItem, but with status as @checkType,
                // the remark at size 250 and an empty projectId, so the whole declaration is
                // reviewed. @errorCount at index 6 is again the output.
                pl.addParameter("@userId", System.Data.SqlDbType.Int, 32, userId);
                pl.addParameter("@developId", System.Data.SqlDbType.VarChar, 20, developId);
                pl.addParameter("@type", System.Data.SqlDbType.VarChar, 20, type);
                pl.addParameter("@checkType", System.Data.SqlDbType.Int, 32, status);
                pl.addParameter("@remark", System.Data.SqlDbType.Text, 250, audit);
                pl.addParameter("@projectId", System.Data.SqlDbType.VarChar, 20, string.Empty);
                pl.addParameter("@errorCount", System.Data.SqlDbType.Int, 32, 0);
                pl.getParameter(6).Direction = ParameterDirection.Output;
                var returnCode = DataSource.RunProc("Credit_UpdateState", pl);
                updateNumber = PublicFuction.CNullToInt(pl.getParameter(6).Value);
                // A positive error count skips every follow-up update and logs the failure.
                if (updateNumber > 0)
                {
                    mc.result = false;
                    mc.message = "审核失败，请联系管理员!";
                    developBll.AddDevelopOperateLogs(userId, developId, type, "审核申报信息失败，检查Credit_UpdateState过程。");
                }
                else
                {
                    //修改项目数及地区涉及的项目数
                    if (type.Equals("projectFirstCheck"))
                    {
                        ReturnCode resultCode = new ReturnCode();
                        // First review calls UpdateProjectNumAndArea and then
                        // UpdateCompanyScoresToCounty with the same code object.
                        developBll.UpdateProjectNumAndArea(resultCode, developId, type);
                        developBll.UpdateCompanyScoresToCounty(resultCode, developId);

                    }
                    // Status 3, a county pass in checkState, triggers UpdateCountyScoresToCity for
                    // any type; status 5 triggers UpdateCityScoresToProvince only when type is
                    // finalCheck.
                    if (status.Equals(3))
                    {
                        developBll.UpdateCountyScoresToCity(new ReturnCode(), developId);
                    }
                    //省级审核需要更新市得分到发展商记录表
                    if (type.Equals("finalCheck") && status.Equals(5))
                    {
                        var resultCode = new ReturnCode();
                        developBll.UpdateCityScoresToProvince(resultCode, developId);
                    }
                    //通过信息分
                    if (status.Equals(1) || status.Equals(3) || status.Equals(5))
                    {
                        // Statuses 1, 3 and 5, the passing entries of checkState, rerun the
                        // basic-info score procedure.
                        ParameterList pl2 = new ParameterList();
                        pl2.addParameter("@DevelopId", System.Data.SqlDbType.VarChar, 20, developId);
                        DataSource.RunProc("Register_Credit_GetBasicInfoScoreByDevelopId", pl2);
                    }
                    //不通过退回发布
                    if (status.Equals(4) || status.Equals(6) || status.Equals(7))
                    {
                        // Statuses 4, 6 and 7, the failing entries, call PublishInfo with state 0
                        // in single mode.
                        developBll.PublishInfo(userId, developId, "0", "single", "");
                    }
                    // Statuses 0 and 2 also reach this log; status 2 logs an empty result text.
                    developBll.AddDevelopOperateLogs(userId, developId, type, "审核申报信息，结果为" + checkState[status] + "。");
                }
            }
            Response.Clear();
            Response.Write(JsonConvert.SerializeObject(mc));
            Response.End();
        }

        /// <summary>
        /// 获取用户的角色ID
        /// </summary>
        public void GetRoleIds()
        {
            // Writes the role id string from GetRoleIDString unchanged.
            string userId = Request["userId"];
            Response.Clear();
            Response.Write(developBll.GetRoleIDString(userId));
            Response.End();
        }

        /// <summary>
        /// 根据项目ID查询项目信息
        /// </summary>
        public void GetProjectInfoByPid()
        {
            var listType = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
            var listCostType = new List<string>() { "", "包干制", "酬金制" };
            var listCommittee = new List<string>() { "", "未成立", "已成立" };
            var listIsNot = new List<string>() { "", "否", "是" };
            string projectId = Request["projectId"];
            // With no projectId nothing is written and the response is not ended.
            if (!string.IsNullOrEmpty(projectId))
            {
                // Expects at least one row and uses the first; an empty table makes Rows[0] throw.
                var dt = developBll.GetProjectInfoByPid(projectId);
                var pi = new ProjectInfo();
                pi.id = dt.Rows[0]["ID"].ToString();
                // The location joins province, city and county with no separator and keeps the
                // street address in its own field, unlike GetDevelopInfoByDid.
                pi.projectCity = dt.Rows[0]["province"].ToString() + dt.Rows[0]["city"].ToString() + dt.Rows[0]["county"].ToString();
                pi.address = dt.Rows[0]["Address"].ToString();
                pi.projectName = dt.Rows[0]["ProjectName"].ToString();
                var sonProperty = XElement.Parse(dt.Rows[0]["SonProperty"].ToString());
                var sons = sonProperty.Elements();
                foreach (var first in sons)
                {
                    SonProperty sp = new SonProperty();
                    sp.propertyType = listType[PublicFuction.CNullToInt(first.Attribute("PropertyType").Value)];
                    sp.buildArea = first.Attribute("buildArea").Value;
                    // ProjectHomeNum may be absent from an element and then becomes empty;
                    // CostStandard must be present, or .Value throws.
                    sp.projectHomeNum = first.Attribute("ProjectHomeNum") != null ? first.Attribute("ProjectHomeNum").Value : "";/*楼栋数*/
                    sp.costStandard = first.Attribute("CostStandard").Value;/*物业收费标准*/
                    pi.sonPropertyList.Add(sp);
                }
                pi.contractDate = dt.Rows[0]["ContractBeginDate"].ToString() + "至" + dt.Rows[0]["ContractCloseDate"].ToString();
                pi.companyName = dt.Rows[0]["CompanyName"].ToString();
                pi.developName = dt.Rows[0]["DevelopName"].ToString();
                pi.projectPerson = dt.Rows[0]["ProjectPerson"].ToString();
                pi.projectPersonNumber = dt.Rows[0]["ProjectManagePhone"].ToString();
                pi.costPercent = dt.Rows[0]["CostPercent"].ToString();
                // Code columns are mapped by index through the local lists, e.g. CostType 2 gives
                // 酬金制 and IsOld 1 gives 否.
                pi.costType = listCostType[PublicFuction.CNullToInt(dt.Rows[0]["CostType"].ToString())];
                pi.qwnersCommittee = listCommittee[PublicFuction.CNullToInt(dt.Rows[0]["QwnersCommittee"].ToString())];
                pi.isOld = listIsNot[PublicFuction.CNullToInt(dt.Rows[0]["IsOld"].ToString())];
                pi.isSecurity = listIsNot[PublicFuction.CNullToInt(dt.Rows[0]["IsSecurity"].ToString())];
                pi.yearCapital = dt.Rows[0]["YearCapital"].ToString();
                var jsonStr = JsonConvert.SerializeObject(pi);
                Response.Clear();
                Response.Write(jsonStr);
                Response.End();
            }
        }
        #endregion
        #region--发展商的操作方法--

        /// <summary>
        /// 发布信息--(待审核信息不可发布)
        /// </summary>
        public void PublishInfo()
        {
            MsgClass mc = new MsgClass()
            {
                result = true,
                message = "操作成功!"
            };
            // An empty publishState fails without calling the business layer.
            string publishState = PublicFuction.CNullToStr(Request["publishState"]);
            string developId = PublicFuction.CNullToStr(Request["developId"]);
            string userId = PublicFuction.CNullToStr(Request["userId"]);
            if (!string.IsNullOrEmpty(publishState))
            {
                //进行发布操作
                var returnCode = developBll.PublishInfo(userId, developId, publishState, "single", "");
                // Any code other than ReturnCode.Success reports 操作失败.
                if (returnCode.Code != ReturnCode.Success)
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
            Response.Write(JsonConvert.SerializeObject(mc));
            Response.End();
        }
        #endregion
        /// <summary>
        /// 获取优秀表现评分
        /// </summary>
        public void GetExcellentScores()
        {
            // A fixed query with no parameters for the five top-level types 01 to 05.
            string sql = @"select TypeName,TypeValue from Register_TypeValue_Integral where ParentTypeCode=0 and TypeCode in('01','02','03','04','05')";
            DataTable dataTable = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dataTable);
            // Json.NET writes the DataTable as an array of row objects with TypeName and TypeValue
            // properties; the response is neither cleared nor ended.
            Response.Write(JsonConvert.SerializeObject(dataTable));
        }
    }
}
