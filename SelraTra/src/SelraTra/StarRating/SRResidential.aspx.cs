/*
 * Serves a residential star-rating declaration page for the signed-in session user. On a normal
 * request it looks up that user's record for the resource in the query string, copies its
 * attachment-group IDs into hidden fields and ViewState, and switches to view mode for some
 * statuses. It sends non-owners away and renders two honor tables into placeholders. With
 * method=save it checks and stores the posted files per attachment field (AddFileList, then
 * AddFile), hands the form to bllStarRating.SRRSave, and ends the response with JSON. GetValue,
 * GetSelValue and the GetFileListBy properties read the row and isGet that Page_Load sets.
 */
#region
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Tools;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxPro;
using RegisterManager.Activity;
#endregion
namespace SelraTra.StarRating
{
    public class SRResidential : SelraTra.Common.BasePage
    {
        #region 变量定义

        /// <summary>
        /// Result carrier for the save path: code 200 with a success message unless a check fails,
        /// in which case code is -1 and message holds the reason; callers only test code &lt; 0.
        /// </summary>
        public class ReturnE
        {
            public int code;
            public string message;
        }
        /// <summary>
        /// Single business object for this page, built with a fixed key string; every lookup, the
        /// honor tables and the final save go through it.
        /// </summary>
        RegisterManager.Activity.WebResourceStarRating bllStarRating = new RegisterManager.Activity.WebResourceStarRating("Register_WebResourceActivity_StarRating_Residential");

        /// <summary>
        /// Record loaded in Page_Load when the user already has one for this resource; GetValue,
        /// GetSelValue and GetFileStr read it only while isGet is true.
        /// </summary>
        protected DataRow row;
        protected DataRow row2;
        protected DataRow row3;
        bool isGet2 = false;
        /// <summary>
        /// Set to true in Page_Load once an existing record ID is found, before the row itself is
        /// fetched; it selects which data source the value helpers use.
        /// </summary>
        bool isGet;

        protected HtmlForm form1;
        protected HtmlInputHidden hidID;
        protected HtmlInputHidden hidMemberType;
        protected HtmlInputHidden hidFile_R_YearCapital;
        protected FileUpload File_R_YearCapital;
        protected HtmlInputHidden hidFile_R_TotalProfit;
        protected FileUpload File_R_TotalProfit;
        protected HtmlInputHidden hidFile_R_ManageTotalArea;
        protected FileUpload File_R_ManageTotalArea;
        protected HtmlInputHidden hidFile_R_ManageProjectNum;
        protected FileUpload File_R_ManageProjectNum;
        protected HtmlInputHidden hidFile_R_ExcellentProjectNum;
        protected FileUpload File_R_ExcellentProjectNum;
        protected HtmlInputHidden hidFile_R_ContractRenewalRate;
        protected FileUpload File_R_ContractRenewalRate;
        protected HtmlInputHidden hidFile_R_CityProjectHonorNum;
        protected FileUpload File_R_CityProjectHonorNum;
        protected HtmlInputHidden hidFile_R_ScoreReductionProjectAudit;
        protected FileUpload File_R_ScoreReductionProjectAudit;
        protected HtmlInputHidden hidFile_R_ScoreReductionFalsification;
        protected FileUpload File_R_ScoreReductionFalsification;
        protected HtmlInputHidden hidFile_R_ScoreReductionUnprocessed;
        protected FileUpload File_R_ScoreReductionUnprocessed;
        protected PlaceHolder WorkPH;
        protected PlaceHolder AwardPH;

        /// <summary>
        /// The base page's OnInit runs only when the session holds no WEBUserID; with a user in
        /// session this override returns without calling it.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if(Session["WEBUserID"] == null)
            {
                base.OnInit(e);
            }
        }

        protected string id = string.Empty;
        protected string type = string.Empty;
        protected string UserID = String.Empty;
        protected string resourceid = String.Empty;

        /// <summary>
        /// Raw HTML for the add and delete controls of the first honor table, built in Page_Load;
        /// the icon and its label carry the same onclick, so clicking either one acts.
        /// </summary>
        public string BTN = string.Empty;

        /// <summary>
        /// Pipe-separated extension whitelist with leading dots, split in AddFile and compared
        /// case-insensitively with Path.GetExtension; for example "Report.PDF" gives ".PDF", which
        /// matches ".pdf", while a name with no extension gives "" and is rejected.
        /// </summary>
        protected string fileTypes = ".zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif";
        #endregion

        public string BTN1 = string.Empty;

        /// <summary>
        /// Status values, compared as strings with row["Status"], that force type to "view".
        /// </summary>
        private string[] ReportingStatusArr =new string[]{ "2", "3", "5" };

        #region 页面加载事件  加载时间:2018年11月12日
        /// <summary>
        /// Either saves the posted form and files and ends the response with JSON, or loads the
        /// user's existing record and rows for rendering; both paths key off CreatebyId from the
        /// same lookup.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this class with AjaxPro so client script can call the AjaxMethod
            // uploadFile() to get a new attachment-group ID.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(SRResidential));

            #region 使用场景页面跳转至当前页面的参数已经在流程模块中获取Id即连接如下XXX.aspx?id=YYY

            string userId = string.Empty;
            // Requires a WEBUserID in session; calling ToString on a missing entry throws a
            // NullReferenceException.
            userId = Session["WEBUserID"].ToString();
            UserID = userId;

            string method = Request.QueryString["method"];
            id = Request.QueryString["id"];
            type = Request.QueryString["type"];
            resourceid = Request.QueryString["resourceid"];

            // A save request may carry resourceid in the posted body instead of the query string,
            // so the form value is used when the query value is blank.
            if (string.IsNullOrWhiteSpace(resourceid))
                resourceid = Request.Form["resourceid"];
            if (isGet && row != null)
            {
                if (ReportingStatusArr.Contains(row["Status"].ToString()))
                    type = "view";
            }

            string CreatebyId = "0";
            // Looks up the record for this member and resource; CreatebyId stays "0" when nothing
            // matches, otherwise it becomes the first row's ID, and that ID drives both the save
            // and the load below.
            DataTable CreateTimedt = bllStarRating.GetInfoByQurey(" and B.MemberID=" + UserID + " and C.ID=" + PublicFuction.CNullToInt64(resourceid));
            if (CreateTimedt != null && CreateTimedt.Rows != null && CreateTimedt.Rows.Count > 0)
                CreatebyId = CreateTimedt.Rows[0]["ID"].ToString();

            BTN += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" style=\"margin-left:40px;cursor:pointer;\" alt=''  onclick=\"addRow11(LessonTable,1);\" />";
            BTN += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"addRow11(LessonTable,1);\">&nbsp;新增&nbsp;&nbsp;</span>";
            // The delete icon and label run deleteRow on the rows whose check_type1 box is ticked,
            // and only when the client function isdel() returns true.
            BTN += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;\"  onclick=\"javascript: if (isdel()) { deleteRow('check_type1', LessonTable); }\"  />";
            BTN += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type1', LessonTable); }\" >&nbsp;删除&nbsp;</span>";

            
            // Same controls for the second table: addRow12 on LessonTable1 and deletion by
            // check_type2, with vertical-align:top on each element.
            BTN1 += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" alt='' style=\"margin-left:40px;cursor:pointer;vertical-align:top\" onclick=\"addRow12(LessonTable1,2);\" />";
            BTN1 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;vertical-align:top\" onclick=\"addRow12(LessonTable1,2);\">&nbsp;新增&nbsp;&nbsp;</span>";
            BTN1 += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;vertical-align:top;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type2', LessonTable1); }\"  />";
            BTN1 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;vertical-align:top;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type2', LessonTable1); }\" >&nbsp;删除&nbsp;</span>";

            // Save path: files first, then form fields; the JSON reply always ends the response,
            // so nothing after this branch runs.
            if (method == "save")
            {
                //处理Forms内容保存，成功提示。
                ReturnE re = new ReturnE()
                {
                    code = 200,
                    message = "成功"
                };
                //处理文件
                HttpFileCollection files = System.Web.HttpContext.Current.Request.Files;
                // AddFileList's result replaces the success value above, so a failed file check is
                // what decides whether the form is saved.
                re = AddFileList(files, Request.Form);
                if (re.code < 0)
                {
                    // On a file failure the client gets code, data "0" and the message, and
                    // Response.End stops the request, so SRRSave is never reached and no form data
                    // is stored.
                    Response.Write(JsonConvert.SerializeObject(new { code = re.code, data = "0", message = re.message }));
                    Response.End();
                }

                // The posted status is converted to an int and passed to SRRSave as its isReport
                // argument.
                int isReport = PublicFuction.CNullToInt(Request.Form["status"]);

                Hashtable ht = new Hashtable();
                // Copies every form key except "extend". AllKeys holds each name once, and the
                // indexer joins repeated values with commas. For example, three honor rows each
                // posting a hidden "Type" input arrive as one entry "00,00,00", so Hashtable.Add
                // sees no duplicate key.
                foreach (string keys in Request.Form.AllKeys)
                {
                    if (keys != "extend")
                        ht.Add(keys, Request.Form[keys]);
                }

                // Passed by ref so SRRSave can assign the record ID; whatever it holds afterwards
                // is returned to the client as data.
                string createid = CreatebyId;

                bllStarRating.SRRSave(ht, ref createid, userId, isReport, 1);
                
                Response.Write(JsonConvert.SerializeObject(new { code = 200, data = createid }));
                Response.End();

            }
            else
            {
                // Load path runs only when the lookup found a record; otherwise no row is set,
                // isGet stays false and the value helpers fall back to empty or default values.
                if (CreatebyId != "0")
                {
                    isGet = true;
                    DataTable dt2 = bllStarRating.GetInfoByResourceActivityID(CreatebyId);
                    if (dt2 != null && dt2.Rows != null && dt2.Rows.Count > 0)
                    {
                        row = dt2.Rows[0];
                        if (ReportingStatusArr.Contains(row["Status"].ToString()))
                            type = "view";


                        // For each attachment field the hidden input gets the stored group ID as
                        // text so it is posted back on save, and ViewState gets it as Int64 under
                        // the column name, which is the key GetFileStr reads.
                        hidFile_R_YearCapital.Value = row["File_R_YearCapital"].ToString();
                        ViewState["File_R_YearCapital"] = PublicFuction.CNullToInt64(row["File_R_YearCapital"].ToString());

                        hidFile_R_TotalProfit.Value = row["File_R_TotalProfit"].ToString();
                        ViewState["File_R_TotalProfit"] = PublicFuction.CNullToInt64(row["File_R_TotalProfit"].ToString());

                        hidFile_R_ManageTotalArea.Value = row["File_R_ManageTotalArea"].ToString();
                        ViewState["File_R_ManageTotalArea"] = PublicFuction.CNullToInt64(row["File_R_ManageTotalArea"].ToString());

                        hidFile_R_ManageProjectNum.Value = row["File_R_ManageProjectNum"].ToString();
                        ViewState["File_R_ManageProjectNum"] = PublicFuction.CNullToInt64(row["File_R_ManageProjectNum"].ToString());

                        hidFile_R_ExcellentProjectNum.Value = row["File_R_ExcellentProjectNum"].ToString();
                        ViewState["File_R_ExcellentProjectNum"] = PublicFuction.CNullToInt64(row["File_R_ExcellentProjectNum"].ToString());

                        hidFile_R_ContractRenewalRate.Value = row["File_R_ContractRenewalRate"].ToString();
                        ViewState["File_R_ContractRenewalRate"] = PublicFuction.CNullToInt64(row["File_R_ContractRenewalRate"].ToString());

                        hidFile_R_CityProjectHonorNum.Value = row["File_R_CityProjectHonorNum"].ToString();
                        ViewState["File_R_CityProjectHonorNum"] = PublicFuction.CNullToInt64(row["File_R_CityProjectHonorNum"].ToString());

                        hidFile_R_ScoreReductionProjectAudit.Value = row["File_R_ScoreReductionProjectAudit"].ToString();
                        ViewState["File_R_ScoreReductionProjectAudit"] = PublicFuction.CNullToInt64(row["File_R_ScoreReductionProjectAudit"].ToString());

                        hidFile_R_ScoreReductionFalsification.Value = row["File_R_ScoreReductionFalsification"].ToString();
                        ViewState["File_R_ScoreReductionFalsification"] = PublicFuction.CNullToInt64(row["File_R_ScoreReductionFalsification"].ToString());

                        hidFile_R_ScoreReductionUnprocessed.Value = row["File_R_ScoreReductionUnprocessed"].ToString();
                        ViewState["File_R_ScoreReductionUnprocessed"] = PublicFuction.CNullToInt64(row["File_R_ScoreReductionUnprocessed"].ToString());


                        // Ownership check: the record's MemberID is compared as a string with the
                        // session user. On a mismatch a script alert and redirect are written, and
                        // Response.End stops the page before hidID or the tables are filled.
                        if (PublicFuction.CNullToStr(row["MemberID"]) != userId)
                        {
                            string havePath = "";
                            // At the site root ApplicationPath is "/", so it is replaced by "" to
                            // avoid "//TrainingReg"; under a virtual folder such as "/SelraTra"
                            // the target becomes "/SelraTra/TrainingReg".
                            havePath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                            Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                            Response.Write("window.location='" + havePath + "/TrainingReg'");
                            Response.Write("</script>");
                            Response.End();
                        }
                        // Carries the loaded record ID into the form so it is posted back with a
                        // later save.
                        this.hidID.Value = row["ID"].ToString();
                    }

                    // Runs whenever a record ID was found, even if the detail row came back empty,
                    // and fills both honor tables for this resource and user.
                    setData(resourceid, memberid:userId);
                }
            }
            #endregion

        }
        #endregion


        #region 添加附件
        /// <summary>
        /// Sorts the uploaded files into ten lists by form input name, then runs AddFile on each
        /// list in a fixed order with the group ID posted under the same name. The first failure is
        /// returned at once, so files already written for earlier fields stay saved.
        /// </summary>
        public ReturnE AddFileList(HttpFileCollection files, System.Collections.Specialized.NameValueCollection data)
        {
            ReturnE re = new ReturnE()
            {
                code = 200,
                message = "成功"
            };
            List<HttpPostedFile> file1 = new List<HttpPostedFile>();
            List<HttpPostedFile> file2 = new List<HttpPostedFile>();
            List<HttpPostedFile> file3 = new List<HttpPostedFile>();
            List<HttpPostedFile> file4 = new List<HttpPostedFile>();
            List<HttpPostedFile> file5 = new List<HttpPostedFile>();
            List<HttpPostedFile> file6 = new List<HttpPostedFile>();
            List<HttpPostedFile> file7 = new List<HttpPostedFile>();
            List<HttpPostedFile> file8 = new List<HttpPostedFile>();
            List<HttpPostedFile> file9 = new List<HttpPostedFile>();
            List<HttpPostedFile> file10 = new List<HttpPostedFile>();
            if (files.Count > 0)
            {
                // Walks by index because several files can share one input name; AllKeys[i] is the
                // name for files[i]. An input left empty still posts a part with a blank FileName,
                // and such parts are skipped here.
                for (int i = 0; i < files.Count; i++)
                {
                    string key = files.AllKeys[i];
                    if (key == "File_R_YearCapital" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        file1.Add(files[i]);

                    if (key == "File_R_TotalProfit" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        file2.Add(files[i]);

                    if (key == "File_R_ManageTotalArea" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        file3.Add(files[i]);

                    if (key == "File_R_ManageProjectNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        file4.Add(files[i]);

                    if (key == "File_R_ExcellentProjectNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        file5.Add(files[i]);

                    if (key == "File_R_ContractRenewalRate" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        file6.Add(files[i]);

                    if (key == "File_R_CityProjectHonorNum" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        file7.Add(files[i]);

                    if (key == "File_R_ScoreReductionProjectAudit" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        file8.Add(files[i]);

                    if (key == "File_R_ScoreReductionFalsification" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        file9.Add(files[i]);

                    if (key == "File_R_ScoreReductionUnprocessed" && !string.IsNullOrWhiteSpace(files[i].FileName))
                        file10.Add(files[i]);

                }
            }

            
            //文件
            re = AddFile(file1, Request.Form["File_R_YearCapital"]);
            // Each field follows the same pattern: a negative code ends the method, and the later
            // fields are not processed.
            if (re.code < 0)
                return re;

            re = AddFile(file2, Request.Form["File_R_TotalProfit"]);
            if (re.code < 0)
                return re;


            re = AddFile(file3, Request.Form["File_R_ManageTotalArea"]);
            if (re.code < 0)
                return re;

            re = AddFile(file4, Request.Form["File_R_ManageProjectNum"]);
            if (re.code < 0)
                return re;

            re = AddFile(file5, Request.Form["File_R_ExcellentProjectNum"]);
            if (re.code < 0)
                return re;

            re = AddFile(file6, Request.Form["File_R_ContractRenewalRate"]);
            if (re.code < 0)
                return re;

            re = AddFile(file7, Request.Form["File_R_CityProjectHonorNum"]);
            if (re.code < 0)
                return re;

            re = AddFile(file8, Request.Form["File_R_ScoreReductionProjectAudit"]);
            if (re.code < 0)
                return re;

            re = AddFile(file9, Request.Form["File_R_ScoreReductionFalsification"]);
            if (re.code < 0)
                return re;

            re = AddFile(file10, Request.Form["File_R_ScoreReductionUnprocessed"]);
            if (re.code < 0)
                return re;

            // Reaching here means all ten fields passed, and re holds the last AddFile success
            // result.
            return re;
        }

        /// <summary>
        /// Validates one field's files and stores them under the attachment group given by fileId.
        /// Every check runs before any file is written, so a rejected list leaves nothing on disk
        /// for that field.
        /// </summary>
        public ReturnE AddFile(List<HttpPostedFile> list, string fileId)
        {
            ReturnE re = new ReturnE()
            {
                code = 200,
                message = "成功"
            };
            //附件组须是新取的组（尚无文件）或本人这份申报中的附件组
            long group = PublicFuction.CNullToInt64(fileId);
            // A non-zero group that already exists is accepted only if a File_ column of this
            // user's record for this resource holds the same number. For example, posting group 42
            // while the record's File_ columns hold 17 and 23 returns "无权操作该文件" and code -1.
            if (group != 0 && new SystemFile().IfExistFile(fileId) && !bllStarRating.GetInfoByQurey(" and B.MemberID=" + UserID + " and C.ID=" + PublicFuction.CNullToInt64(resourceid)).Select()
                .Any(r => r.Table.Columns.Cast<DataColumn>().Any(c => c.ColumnName.StartsWith("File_") && PublicFuction.CNullToInt64(r[c]) == group)))
                return new ReturnE() { code = -1, message = "无权操作该文件" };

            // An empty list returns success at once without touching the upload folder, so fields
            // with no new files are no-ops.
            if (list.Count() > 0)
            {
                int c = list.Count;
                // More than five files for one field rejects the whole field before size or type
                // checks.
                if (c > 5)
                    return new ReturnE() { code = -1, message = "一次最多只能上传五个文件！" };

                // count collects files over 104,857,600 bytes (100 × 1024 × 1024) and count2
                // collects files with a missing or unlisted extension; both are totalled over the
                // whole list so the message reports every problem at once.
                int count = 0, count2 = 0;
                foreach (HttpPostedFile h in list)
                {
                    var file = h;
                    if (file.ContentLength > 1024 * 1024 * 100)
                        count++;
                    string ext = Path.GetExtension(file.FileName);
                    if (string.IsNullOrEmpty(ext) || !fileTypes.Split('|').Contains(ext, StringComparer.OrdinalIgnoreCase))
                        count2++;
                }
                // With one oversized file and two bad types both parts appear, joined by "。"; with
                // only type errors the message starts with "。".
                string mesg = count > 0 ? "有" + count + "个文件超出100M" : "";
                string mesg2 = count2 > 0 ? "有" + count2 + "个文件超出范围，请上传" + fileTypes + "类型文件。" : "";

                if (count > 0 || count2 > 0)
                    return new ReturnE() { code = -1, message = mesg + "。" + mesg2 };

                // The upload root is the first cell of the first row SelectFilePath returns for
                // 2010; it is concatenated directly with typeDir, so it must end with a path
                // separator.
                SystemParamValue spv = new SystemParamValue();

                DataTable dtSpv = spv.SelectFilePath(2010);
                string UploadFilename = PublicFuction.CNullToStr(dtSpv.Rows[0][0]);
                // Relative folder under the root, ending in a six-digit year-and-month name from
                // the server clock; it is created on first use.
                string typeDir = @"upload/file/public/" + DateTime.Now.ToString("yyyyMM") + "/";
                if (!Directory.Exists(UploadFilename + typeDir))
                    Directory.CreateDirectory(UploadFilename + typeDir);

                foreach (HttpPostedFile h in list)
                {
                    var file = h;
                    // Path.GetFileName drops any client-side folder part. The original name is
                    // kept only for the database record, and the disk name is a 32-hex-digit GUID
                    // plus the original extension, so equal names never overwrite each other.
                    string fileName = Path.GetFileName(file.FileName);
                    string storedName = Guid.NewGuid().ToString("N") + Path.GetExtension(fileName);
                    file.SaveAs(UploadFilename + typeDir + storedName);
                    // Stores the record with the relative path (typeDir plus storedName), not the
                    // absolute one, under the group ID posted for this field.
                    AddFileToData(fileId, fileName, typeDir + storedName, file.ContentLength.ToString());
                }

            }

            return re;
        }
        #endregion

        #region 获取表单数据
        /// <summary>
        /// Value for a form field. With a loaded record it reads the column directly, without
        /// checking that it exists. Otherwise it reads row2 only when isGet2 is set and the column
        /// exists, and returns "" in every other case.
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
        /// 获取表单某字段的值，并指定为某值是的默认值
        /// </summary>
        /// <param name="colName"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        protected string GetValue(string colName, int type)
        {
            // Default used when no value is found: "0" for type 1, "0.00" for type 2, "" for any
            // other type; this parameter hides the page's type field inside this method.
            string s = "";
            if (type == 1)
            {
                s = "0";
            }
            else if (type == 2)
            {
                s = "0.00";
            }
            if (isGet)
            {
                if (row != null)
                {
                    // An empty stored value falls back to the default; for example, a blank amount
                    // column with type 2 renders as "0.00".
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
                        // On the row2 path the column's value replaces the default even when it is
                        // empty.
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            s = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
            }
            return s;
        }
        /// <summary>
        /// Returns the selected attribute for the option whose value equals the stored column; with
        /// no record loaded it selects the option whose value is empty. When isGet is set but row
        /// is null, nothing is selected.
        /// </summary>
        protected string GetSelValue(string colName, string val)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string dbval = PublicFuction.CNullToStr(row[colName]);
                    if (dbval == val)
                        return "selected=\"selected\"";
                }
            }
            else
            {
                if (string.IsNullOrEmpty(val))
                {
                    return "selected=\"selected\"";
                }
            }
            return "";
        }
        /// <summary>
        /// Builds the attachment list for the group ID kept in ViewState under FileID. Records with
        /// status "0" or "1", and pages with no record loaded, get the editable list
        /// (GetEditListNew); any other status gets GetEditListNewView.
        /// </summary>
        public string GetFileStr(string FileID)
        {
            if (isGet)
            {
                if (row != null)
                {
                    if (row["Status"].ToString() != "0" && row["Status"].ToString() != "1")
                        return new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(ViewState[FileID]));
                    else
                        return new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(ViewState[FileID]));
                }
            }
            return new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(ViewState[FileID]));
        }
        /// <summary>
        /// Each of these properties returns GetFileStr for one attachment field, using the same key
        /// Page_Load stored in ViewState.
        /// </summary>
        public string GetFileListByFile_R_YearCapital
        {
            get
            {
                return GetFileStr("File_R_YearCapital");
            }
        }
        public string GetFileListByFile_R_TotalProfit
        {
            get
            {
                return GetFileStr("File_R_TotalProfit");
            }
        }
        public string GetFileListByFile_R_ManageTotalArea
        {
            get
            {
                return GetFileStr("File_R_ManageTotalArea");
            }
        }
        public string GetFileListByFile_R_ManageProjectNum
        {
            get
            {
                return GetFileStr("File_R_ManageProjectNum");
            }
        }
        public string GetFileListByFile_R_ExcellentProjectNum
        {
            get
            {
                return GetFileStr("File_R_ExcellentProjectNum");
            }
        }
        public string GetFileListByFile_R_ContractRenewalRate
        {
            get
            {
                return GetFileStr("File_R_ContractRenewalRate");
            }
        }
        public string GetFileListByFile_R_CityProjectHonorNum
        {
            get
            {
                return GetFileStr("File_R_CityProjectHonorNum");
            }
        }
        public string GetFileListByFile_R_ScoreReductionProjectAudit
        {
            get
            {
                return GetFileStr("File_R_ScoreReductionProjectAudit");
            }
        }
        public string GetFileListByFile_R_ScoreReductionFalsification
        {
            get
            {
                return GetFileStr("File_R_ScoreReductionFalsification");
            }
        }
        public string GetFileListByFile_R_ScoreReductionUnprocessed
        {
            get
            {
                return GetFileStr("File_R_ScoreReductionUnprocessed");
            }
        }
       #endregion

        #region 文件上传
        /// <summary>
        /// Uses the given group ID, or a new one from getFileId when it is zero or negative, runs
        /// FileUoload's Uoload for it with a fixed save path, and returns the ID used.
        /// </summary>
        private long uploadFile(long FileID)
        {
            FileID = FileID <= 0 ? new SystemFile().getFileId() : FileID;
            new FileUoload() { EncryptFlag = false, SetSavePath = "\\upload\\file\\public\\" }.Uoload(FileID);
            return FileID;
        }

        /// <summary>
        /// 添加文件相关信息
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="fileName"></param>
        /// <param name="fileUrl"></param>
        /// <param name="fileLength"></param>
        private void AddFileToData(string fileId, string fileName, string fileUrl, string fileLength)
        {
            // Builds one attachment record with CreateUserID 0, the group ID, display name,
            // relative URL, a local timestamp as yyyy-MM-dd HH:mm:ss and the size as text, then
            // hands it to SystemFile.Add.
            Hashtable ht = new Hashtable();
            ht.Add("CreateUserID", 0);
            ht.Add("FileID", fileId);
            ht.Add("FileName", fileName);
            ht.Add("URL", fileUrl);
            ht.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ht.Add("FileSize", fileLength);
            new SystemFile().Add(ht);
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string uploadFile()
        {
            // Called from client script through AjaxPro with session access; it returns a new
            // group ID as an escaped string, which the page can post back under an attachment
            // field name for AddFile to use.
            long id = new SystemFile().getFileId();
            return PublicFunction.escape(PublicFuction.CNullToStr(id));
        }

        #endregion


        /// <summary>
        /// Renders stored honors of kind 1 into WorkPH and kind 2 into AwardPH as table rows. The
        /// checkbox values and name prefixes match what addRow11, addRow12 and deleteRow work with
        /// on the client.
        /// </summary>
        protected void setData(string resourceid,string memberid)
        {
            DataTable dt = bllStarRating.GetStarRating_ResidentialHonor(resourceid, memberid, 1);
            if (dt != null && dt.Rows.Count > 0)
            {
                //新增的编号下标
                int indexxz = 0;
                // indexxz rises with z, so each row's prefix equals its position; for example, the
                // second row gets "1_R_HonorName", "1_R_HonorLevel" and "1_R_HonorDate".
                for (int z = 0; z < dt.Rows.Count; z++)
                {
                    // 表格
                    WorkPH.Controls.Add(new LiteralControl("<tr>"));

                    WorkPH.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type1' id='check_type1_" + indexxz + "' value=" + indexxz + ">"));
                    // Every row repeats the hidden Type and DetailType inputs under the same
                    // names, so a save posts them as one comma-joined value per name.
                    WorkPH.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type1_" + indexxz + "_Type'>"));
                    WorkPH.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='01' id='type1_" + indexxz + "_DetailType'></div></td>"));
                    // Name and level are HtmlEncoded before going into single-quoted value
                    // attributes, so quotes or tags in stored text stay inside the field; the date
                    // is formatted as yyyy-MM-dd for the WdatePicker input.
                    WorkPH.Controls.Add(new LiteralControl("<td><div><input name = '" + indexxz + "_R_HonorName' id = '" + indexxz + "_R_HonorName' value='" + HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[z]["HonorName"])) + "'  /></div></td>"));
                    WorkPH.Controls.Add(new LiteralControl("<td><div><input name = '" + indexxz + "_R_HonorLevel' id = '" + indexxz + "_R_HonorLevel' value='" + HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[z]["HonorLevel"])) + "'  /></div></td>"));
                    WorkPH.Controls.Add(new LiteralControl("<td><div><input  onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='" + indexxz + "_R_HonorDate' id='" + indexxz + "_R_HonorDate' value='" + PublicFuction.CNullToDate(dt.Rows[z]["HonorDate"], "yyyy-MM-dd") + "' style='width:38%;height:25px;line-height:18px;'></div></td>"));
                    WorkPH.Controls.Add(new LiteralControl("</tr>"));
                    indexxz++;
                }
            }

            // Second table: same layout, but the names use the "_NR_" prefix and the checkboxes
            // use check_type2, while the hidden inputs keep the type1_ ids of the first table.
            DataTable dt2 = bllStarRating.GetStarRating_ResidentialHonor(resourceid, memberid, 2);
            if (dt2 != null && dt2.Rows.Count > 0)
            {
                //新增的编号下标
                int indexxz = 0;
                for (int z = 0; z < dt2.Rows.Count; z++)
                {
                    // 表格
                    AwardPH.Controls.Add(new LiteralControl("<tr>"));

                    AwardPH.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type2' id='check_type2_"+ indexxz + "' value=" + indexxz + ">"));
                    AwardPH.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type1_" + indexxz + "_Type'>"));
                    AwardPH.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='01' id='type1_" + indexxz + "_DetailType'></div></td>"));
                    AwardPH.Controls.Add(new LiteralControl("<td><div><input name = '" + indexxz + "_NR_HonorName' id = '" + indexxz + "_NR_HonorName' value='" + HttpUtility.HtmlEncode(Convert.ToString(dt2.Rows[z]["HonorName"])) + "'  /></div></td>"));
                    AwardPH.Controls.Add(new LiteralControl("<td><div><input name = '" + indexxz + "_NR_HonorLevel' id = '" + indexxz + "_NR_HonorLevel' value='" + HttpUtility.HtmlEncode(Convert.ToString(dt2.Rows[z]["HonorLevel"])) + "'  /></div></td>"));
                    AwardPH.Controls.Add(new LiteralControl("<td><div><input  onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='" + indexxz + "_NR_HonorDate' id='" + indexxz + "_NR_HonorDate' value='" + PublicFuction.CNullToDate(dt2.Rows[z]["HonorDate"], "yyyy-MM-dd") + "' style='width:38%;height:25px;line-height:18px;'></div></td>"));
                    
                    AwardPH.Controls.Add(new LiteralControl("</tr>"));
                    indexxz++;
                }
            }
        }

    }

}
