/*
 * Serves a web form for entering rows of adverse-record details, each row with its own
 * attachments. On a plain request with an id, Page_Load loads the reporting record into row and
 * switches to view mode when its ReportingStatus is outside 3–5. It rejects users who did not
 * create the record, and setData renders one HTML table row per stored detail into BadPH. On a
 * request with method=save, it validates and stores uploaded files, refuses the save when an
 * existing record is in a status outside 3–5, saves the form through CreditInfoProject, logs the
 * action and answers with JSON. The GetValue helpers read row for the markup, and the Ajax
 * uploadFile method hands out fresh file ids.
 */
namespace SelraTra.NorsalixCreditPlatform
{
    using AjaxPro;
    using COSystemLib.Ado;
    using COSystemLib.Base;
    using Newtonsoft.Json;
    using NPOI;
    using NPOI.HPSF;
    using NPOI.HSSF.UserModel;
    using RegisterManager.Activity;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using SelraTra.Common;

    /// <summary>
    /// Page state lives for one request. Page_Load fills row and isGet before the markup calls the
    /// GetValue helpers, so those helpers return defaults on a save request or when no id was
    /// given.
    /// </summary>
    public class CreditInfoBadCredit : BasePage
    {
        /// <summary>
        /// Reporting record loaded by Page_Load when an id is present; read by GetValue,
        /// GetValueByIndex and GetEditBadFileList.
        /// </summary>
        protected DataRow row;
        protected DataRow row2;
        protected DataRow row3;
        /// <summary>
        /// True once Page_Load has looked up the record by id; GetValue reads row while it is true
        /// and falls back to row2 otherwise.
        /// </summary>
        private bool isGet;
        protected HtmlForm form1;
        protected HtmlInputHidden hidID;
        protected HtmlInputHidden hidCompanyName;
        protected HtmlInputHidden hidMemberType;
        protected PlaceHolder BadPH;
        protected HtmlInputButton btnNext;
        private CreditInfoProject creditInfoBll = new CreditInfoProject();
        /// <summary>
        /// Guards reads from row2 in the GetValue overloads when isGet is false.
        /// </summary>
        private bool isGet2 = false;
        private bool isGet3 = false;
        protected string id = string.Empty;
        protected string type = string.Empty;
        protected string UserID = string.Empty;
        protected string ManagerJob = "";
        protected string resourceid = string.Empty;
        public string BTN = string.Empty;
        public string BTN1 = string.Empty;
        public string BTN2 = string.Empty;
        /// <summary>
        /// Whitelist of extensions compared case-insensitively against each upload;
        /// Path.GetExtension yields the leading dot, so the entries carry it too.
        /// </summary>
        protected string fileTypes = ".zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif";

        protected override void OnInit(EventArgs e)
        {
            // Base initialization runs only when the session carries no WEBUserID; when a user id
            // is present, OnInit returns without calling the base.
            if (Session["WEBUserID"] == null)
            {
                base.OnInit(e);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registering the page type lets client script call the AjaxMethod uploadFile through
            // AjaxPro.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CreditInfoBadCredit));
            string uID = string.Empty;
            // Requires WEBUserID in session; ToString on a missing value throws before anything
            // else runs.
            uID = Session["WEBUserID"].ToString();
            this.UserID = uID;
            string method = Request.QueryString["method"];
            this.id = Request.QueryString["id"];
            this.type = Request.QueryString["type"];
            this.resourceid = Request.QueryString["resourceid"];
            if (this.isGet && row != null && (row["ReportingStatus"].ToString() != "3"))
                this.type = "view";
            //预警基本信息
            BTN += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" style=\"margin-left:40px;cursor:pointer;\" alt=''  onclick=\"addRow11(LessonTable,1);\" />";
            // Together with the previous line, BTN holds an add control and a delete control, each
            // an icon plus a label calling the same client function; delete asks isdel for
            // confirmation first.
            BTN += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"addRow11(LessonTable,1);\">&nbsp;新增&nbsp;&nbsp;</span>";
            BTN += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;\"  onclick=\"javascript: if (isdel()) { deleteRow('check_type1', LessonTable); }\"  />";
            BTN += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type1', LessonTable); }\" >&nbsp;删除&nbsp;</span>";
            if (method == "save")
            {
                #region 上传附件
                // Keys are the loop index plus the form field name, e.g. the fourth posted file
                // from field 0_BadFile becomes 3_0_BadFile. The index keeps keys unique when a
                // multiple-file input posts several files under one name, which Dictionary.Add
                // would otherwise reject.
                Dictionary<string, HttpPostedFile> list = new Dictionary<string, HttpPostedFile>();
                HttpFileCollection files = HttpContext.Current.Request.Files;
                #region 百合上传获取本地路径
                DataTable filepath = new DataTable();
                string basepath = "";
                if (files.Count > 0)
                {
                    // The base directory for saved files comes from the first cell of this lookup;
                    // it is read only when at least one file was posted.
                    filepath = new SystemParamValue().SelectFilePath(2010);
                    basepath = PublicFuction.CNullToStr(filepath.Rows[0][0]);
                    int i = 0;
                    // Walks keys and files in parallel by position, so files[i] is the file posted
                    // under key; empty file inputs post a blank FileName and are skipped.
                    foreach (string key in files)
                    {
                        if (key.Contains("BadFile") && !string.IsNullOrWhiteSpace(files[i].FileName))
                        {
                            list.Add(i + "_" + key, files[i]);
                        }
                        ++i;
                    }
                }
                #endregion
                if (list.Count() > 0)
                {
                    #region 上传附件 
                    int count = list.Count;
                    // More than five non-empty attachments rejects the whole request before any
                    // file is checked or written.
                    if (count > 5)
                    {
                        Response.Write(JsonConvert.SerializeObject(new { status = -1, message = "一次最多只能上传五个文件！" }));
                        Response.End();
                        return;
                    }
                    int fileTypeNum = 0;
                    int fileSize = 0;
                    System.Text.StringBuilder script = new StringBuilder("<script>alert(\"");
                    //通过文件格式和文件大小验证，获取到附件列表到集合中,校验文件大小是否合法
                    foreach (var file in list)
                    {
                        // 104857600 bytes is 100 × 1024 × 1024, the 100M limit named in the
                        // message.
                        if (file.Value.ContentLength > 104857600)
                        {
                            fileSize++;
                        }
                        // Example: report.PDF gives .PDF, which matches .pdf because of the
                        // ignore-case comparer. A file with no extension gives an empty string and
                        // is counted as a type error.
                        if (!fileTypes.Split('|').Contains(Path.GetExtension(Path.GetFileName(file.Value.FileName)), StringComparer.OrdinalIgnoreCase))
                        {
                            fileTypeNum++;
                        }
                    }
                    string fileerror = fileSize > 0 ? "有" + fileSize + "个文件超出100M" : "";
                    string maxerror = fileTypeNum > 0 ? "有" + fileTypeNum + "个文件超出范围，请上传.zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif类型文件。" : "";
                    // All files are checked first so one response can report both counts, and
                    // nothing is written if any file fails.
                    if (fileSize > 0 || fileTypeNum > 0)
                    {
                        Response.Write(JsonConvert.SerializeObject(new { status = -1, message = "" + fileerror + "。" + maxerror + "" }));
                        Response.End();
                        return;
                    }
                    //循环上传附件列表中的附件
                    string fileurl = "upload/file/public/" + DateTime.Now.ToString("yyyyMM") + "/";
                    // Files are grouped in a folder named by the current year and month in yyyyMM
                    // form, created on first use.
                    if (!Directory.Exists(basepath + fileurl))
                    {
                        Directory.CreateDirectory(basepath + fileurl);
                    }
                    foreach (var file in list)
                    {
                        string fileName = Path.GetFileName(file.Value.FileName);

                        // A 32-character hex GUID prefix keeps two uploads with the same original
                        // name from overwriting each other in the same folder.
                        string saveName = Guid.NewGuid().ToString("N") + "_" + fileName;
                        file.Value.SaveAs(basepath + fileurl + saveName);
                        
                        // Takes the second segment of the composed key, which is the field name's
                        // part before its first underscore. So 3_0_BadFile gives 0, the row number
                        // used by setData, while a plain BadFile field gives BadFile. This local
                        // shadows the type field.
                        string type = file.Key.Split('_')[1];
                        // The stored record keeps the relative URL rather than the base path, and
                        // the value taken from the key is stored as FileID.
                        AddFileToData(type, fileName, fileurl + saveName, file.Value.ContentLength.ToString());
                    }
                    #endregion
                }
                #endregion

                ///保存信息
                string id = Request.QueryString["id"];
                // The id for the duplicate check comes from the query string, but resourceid comes
                // from the posted form, not the query string read earlier.
                string resourceid = Request.Form["resourceid"];
                int status = PublicFuction.CNullToInt(Request.Form["status"]);
                DataTable dt = creditInfoBll.GetCreditInfoReportingMain(id, resourceid, uID);
                // An existing record for this id, resource and user blocks the save unless its
                // ReportingStatus is 3, 4 or 5. Response.End stops the request there, after
                // uploaded files have already been written and registered.
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    string[] statuslist = new string[3] { "3", "4", "5" };
                    if (!statuslist.Contains(dt.Rows[0]["ReportingStatus"].ToString()))
                    {
                        Response.Write(JsonConvert.SerializeObject(new { status = -1, message = "已存在预填报信息！" }));
                        Response.End();
                    }
                }
                // The whole posted form is handed over; the first row of the returned table
                // carries MainID, which keys the log entry.
                DataTable id_dt = creditInfoBll.SaveCreditInfoBadCredit(Request.Form, this.id, resourceid, status, uID);
                string newId = id_dt.Rows[0]["MainID"].ToString();
                creditInfoBll.AddDevelopOperateLogs(uID, newId, RegisterManager.Activity.ProjectLogType.Add, "提交填报信息-不良信息信用清单");
                // A successful save always answers status 200 with data 0.
                Response.Write(JsonConvert.SerializeObject(new { status = 200, data = 0 }));
                Response.End();
            }
            //显示页面信息
            else if (!string.IsNullOrEmpty(this.id))
            {
                // Set before the lookup so the GetValue helpers read row; if no record is found,
                // row stays null and they return defaults.
                this.isGet = true;
                DataTable dt = creditInfoBll.GetCreditInfoReportingInfoById(this.id);

                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    row = dt.Rows[0];
                    string[] statuslist = new string[3] { "3", "4", "5" };
                    // Statuses 3, 4 and 5 keep the form editable; any other status forces view
                    // mode.
                    if (!statuslist.Contains(dt.Rows[0]["ReportingStatus"].ToString()))
                        this.type = "view";
                    // Only the member who created the record may open it. Others get a script
                    // alert and are sent to TrainingReg under the application root, with an empty
                    // prefix when the app runs at the site root.
                    if (PublicFuction.CNullToStr(row["CreateMemberID"]) != uID)
                    {
                        string rootpath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + rootpath + "/TrainingReg'");
                        Response.Write("</script>");
                        Response.End();
                        return;
                    }
                    hidID.Value = row["ID"].ToString();

                }
                // Detail rows are rendered even when the main record lookup returned nothing.
                setData(this.id);
            }
        }
        /// <summary>
        /// Reads a column from row when isGet is set, returning empty for a null row. Otherwise it
        /// reads row2 only if isGet2 is set and the column exists, else returns empty.
        /// </summary>
        protected String GetValue(string colName)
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
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0) value = PublicFuction.CNullToStr(row2[colName]);
                    }

                }
                return value;
            }
            return "";

        }
        /// <summary>
        /// Type 1 defaults to 0, type 2 to 0.00 and any other type to empty. From row, a blank
        /// value falls back to the default, e.g. type 2 on an empty cell gives 0.00; from row2, an
        /// existing column's value is returned even when blank.
        /// </summary>
        protected String GetValue(string colName, int type)
        {
            string newValue = "";
            if (type == 1)
            {
                newValue = "0";
            }
            else if (type == 2)
            {
                newValue = "0.00";
            }
            if (isGet)
            {
                if (row != null)
                {
                    if (PublicFuction.CNullToStr(row[colName]).Length > 0) return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0) return PublicFuction.CNullToStr(row2[colName]);
                    }

                }

            }

            return newValue;
        }

        /// <summary>
        /// Columns may hold several values joined by §. For example, a§b§c with index 1 gives b,
        /// and index 3 gives empty. Only row is consulted.
        /// </summary>
        protected string GetValueByIndex(string colName, int index)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string value = PublicFuction.CNullToStr(row[colName]);
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        string[] arr = value.Split('§');

                        if (index < arr.Length)
                            return arr[index];
                    }
                }
            }
            return "";

        }
        /// <summary>
        /// Statuses 0, 1 and 2 get the list from GetEditListNewView. Every other status, and
        /// requests without a loaded record, get GetEditListNew; the id passes through CNullToInt64
        /// first.
        /// </summary>
        public string GetEditBadFileList(string BadFileID)
        {
            if (isGet && row != null && (row["ReportingStatus"].ToString() == "0" || row["ReportingStatus"].ToString() == "1" || row["ReportingStatus"].ToString() == "2"))
            {
                return new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(BadFileID));
            }
            return new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(BadFileID));
        }
        /// <summary>
        /// Allocates a new file id when the given one is zero or negative, uploads with encryption
        /// off into the public upload path, and returns the id used.
        /// </summary>
        private long uploadFile(long FileID)
        {
            FileID = FileID <= 0 ? new SystemFile().getFileId() : FileID;
            //百合上传类
            COSystemLib.Tools.FileUoload fileUpload = new COSystemLib.Tools.FileUoload();
            //不进行文件加密
            fileUpload.EncryptFlag = false;
            //设置本文件相对路径
            fileUpload.SetSavePath = "\\upload\\file\\public\\";
            //开始上传文件
            fileUpload.Uoload(FileID);
            return FileID;
        }

        /// <summary>
        /// Registers one saved file through SystemFile.Add. CreateUserID is always 0, and the
        /// timestamp is server local time in yyyy-MM-dd HH:mm:ss.
        /// </summary>
        private void AddFileToData(string fileId, string fileName, string fileUrl, string fileLength)
        {
            Hashtable addTable = new Hashtable();
            addTable.Add("CreateUserID", 0);
            addTable.Add("FileID", fileId);
            addTable.Add("FileName", fileName);
            addTable.Add("URL", fileUrl);
            addTable.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            addTable.Add("FileSize", fileLength);
            SystemFile systemInfo = new SystemFile();
            systemInfo.Add(addTable);
        }
        /// <summary>
        /// Client-callable through AjaxPro with read-write session access; allocates a new file id
        /// and returns it escaped as a string.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string uploadFile()
        {
            long fileId2 = new SystemFile().getFileId();
            return COSystemLib.Base.PublicFunction.escape(PublicFuction.CNullToStr(fileId2));
        }

        /// <summary>
        /// Renders each stored detail row for the main record as raw table markup in BadPH. Field
        /// names carry the row index as a prefix, e.g. row 0 posts 0_BadName and 0_BadFile, which
        /// is the naming the save path splits on.
        /// </summary>
        protected void setData(string id)
        {
            DataTable dt = creditInfoBll.GetBadCreditByMainId(id);
            if (dt != null && dt.Rows.Count > 0)
            {
                int index1 = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    BadPH.Controls.Add(new LiteralControl("<tr>"));
                    // The checkbox value is the row index, and the check_type1 name is what the
                    // delete control passes to deleteRow.
                    BadPH.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type1' id='check_type1_" + index1 + "' value=" + index1 + ">"));
                    // Every rendered row posts fixed Type 00 and DetailType 01 under shared names,
                    // one pair per row.
                    BadPH.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type1_" + index1 + "_Type'>"));
                    BadPH.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='01' id='type1_" + index1 + "_DetailType'></div></td>"));
                    BadPH.Controls.Add(new LiteralControl("<td><div><textarea type = 'input' name = '" + index1 + "_BadName' id = '" + index1 + "_BadName' value='" + dt.Rows[i]["BadName"] + "' style = 'width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength = '50' >" + dt.Rows[i]["BadName"] + "</textarea></div></td>"));
                    BadPH.Controls.Add(new LiteralControl("<td><div><textarea type = 'input' name = '" + index1 + "_BadBehavior' id = '" + index1 + "_BadBehavior' value='" + dt.Rows[i]["BadBehavior"] + "' style = 'width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength = '50' >" + dt.Rows[i]["BadBehavior"] + "</textarea></div></td>"));
                    BadPH.Controls.Add(new LiteralControl("<td><div><textarea type = 'input' name = '" + index1 + "_BadBehaviorType' id = '" + index1 + "_BadBehaviorType' value='" + dt.Rows[i]["BadBehaviorType"] + "' style = 'width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength = '50' >" + dt.Rows[i]["BadBehaviorType"] + "</textarea></div></td>"));
                    BadPH.Controls.Add(new LiteralControl("<td><div><textarea type = 'input' name = '" + index1 + "_BadHandlingAuthority' id = '" + index1 + "_BadHandlingAuthority' value='" + dt.Rows[i]["BadHandlingAuthority"] + "' style = 'width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength = '50' >" + dt.Rows[i]["BadHandlingAuthority"] + "</textarea></div></td>"));
                    // Dates are formatted as yyyy-MM-dd to match the WdatePicker format opened on
                    // focus.
                    BadPH.Controls.Add(new LiteralControl("<td><div><input  onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='" + index1 + "_BadProcessingDate' id='" + index1 + "_BadProcessingDate' value='" + PublicFuction.CNullToDate(dt.Rows[i]["BadProcessingDate"], "yyyy-MM-dd") + "' style='width:98%;height:25px;line-height:18px;'></div></td>"));
                    BadPH.Controls.Add(new LiteralControl("<td><div><input  onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='" + index1 + "_BadProcessingValidityPeriod' id='" + index1 + "_BadProcessingValidityPeriod' value='" + PublicFuction.CNullToDate(dt.Rows[i]["BadProcessingValidityPeriod"], "yyyy-MM-dd") + "' style='width:98%;height:25px;line-height:18px;'></div></td>"));
                    BadPH.Controls.Add(new LiteralControl("<td><div><input type='input' name = '" + index1 + "_BadDeduction' id = '" + index1 + "_BadDeduction' value='" + dt.Rows[i]["BadDeduction"] + "' style='width:98%;height:25px;line-height:18px;border:1px solid rgb(204, 204, 204);' ></div></td>"));
                    // The hidden field and the file input share the name index_BadFile, so the
                    // stored file group id and new uploads for this row post under one key.
                    BadPH.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='" + index1 + "_BadFile' id='" + index1 + "_hidBadFile' value='" + dt.Rows[i]["BadFile"] + "' />"));
                    // Existing attachments for the row, rendered by GetEditBadFileList according
                    // to the record's status.
                    BadPH.Controls.Add(new LiteralControl(GetEditBadFileList(dt.Rows[i]["BadFile"].ToString())));
                    BadPH.Controls.Add(new LiteralControl("<input type='file' multiple='multiple' name='" + index1 + "_BadFile' id='" + index1 + "_WorkFile'>"));//保存时以行的附件组号为名发出
                    BadPH.Controls.Add(new LiteralControl("</div></td>"));
                    BadPH.Controls.Add(new LiteralControl("</tr>"));
                    index1++;
                }
            }
        }
    }
}
