/*
 * Runs a form page for entering and editing credit-information records. A save request checks
 * uploaded attachments and stores them under a monthly folder, records each one in the file table,
 * and then writes the posted form through the shared CreditInfoProject instance, replying with
 * JSON. A request carrying an id instead loads the record and switches to view mode for locked
 * statuses. It rejects members who did not create the record, then rebuilds the Work and Award
 * table rows as literal HTML in the two placeholders. GetValue, GetValueByIndex and the
 * attachment-list helpers read the row field and isGet flag set during that load, so they only
 * return data after Page_Load has taken the id branch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.Text;

using AjaxPro;

using COSystemLib.Base;

using COSystemLib.Ado;
using COSystemLib.Tools;
using System.Data.SqlClient;
using Newtonsoft.Json;
using COSystemLib;
using System.IO;


namespace SelraTra.NorsalixCreditPlatform
{
    public class CreditInfoOwnerSatisfaction : SelraTra.Common.BasePage
    {
        /// <summary>
        /// One business-object instance serves the save branch, the load branch and setData, so
        /// every read and write in a request goes through it.
        /// </summary>
        RegisterManager.Activity.CreditInfoProject creditInfoBll = new RegisterManager.Activity.CreditInfoProject();

        /// <summary>
        /// Holds the record loaded in the id branch. GetValue, GetValueByIndex and the three
        /// attachment-list helpers read its columns, ReportingStatus included, and treat a null row
        /// as no data.
        /// </summary>
        protected DataRow row;
        protected DataRow row2;
        protected DataRow row3;
        bool isGet2 = false;
        bool isGet3 = false;
        /// <summary>
        /// Set to true only in the id branch of Page_Load. The value helpers read row only when it
        /// is true, and on a save request it stays false.
        /// </summary>
        bool isGet = false;//是否仅为get请求

        protected HtmlForm form1;
        protected HtmlInputHidden hidID;
        protected HtmlInputHidden hidCompanyName;
        protected HtmlInputHidden hidMemberType;
        /// <summary>
        /// Receives the publicity-attachment group ID of the loaded record, so the value travels
        /// back with the form.
        /// </summary>
        protected HtmlInputHidden hidPublicityFile;
        protected FileUpload PublicityFile;
        protected PlaceHolder WorkPH;
        protected PlaceHolder AwardPH;
        protected HtmlInputButton btnNext;

        protected string id = string.Empty;
        protected string type = string.Empty;
        protected string UserID = string.Empty;
        protected string resourceid = string.Empty;
        /// <summary>
        /// Add and delete control markup for the Work table (LessonTable). The delete handler
        /// selects rows through checkboxes named check_type1, which setData writes for every Work
        /// row, so the two names must stay in step.
        /// </summary>
        public string BTN = string.Empty;
        /// <summary>
        /// Same controls for the Award table (LessonTable1). Its delete handler works on the
        /// check_type2 checkboxes that setData writes for Award rows.
        /// </summary>
        public string BTN1 = string.Empty;
        public string BTN2 = string.Empty;
        /// <summary>
        /// Allow-list used by every upload block. Splitting on '|' gives twelve extensions, which
        /// are compared case-insensitively with Path.GetExtension. 'Plan.PDF' passes, 'data.tar.gz'
        /// yields '.gz' and fails, and a name with no extension yields an empty string and fails.
        /// The error messages repeat this list as literal text, so both must be edited together.
        /// </summary>
        protected string fileTypes = ".zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif";

        protected override void OnInit(EventArgs e)
        {
            if (Session["WEBUserID"] == null)
            {
                base.OnInit(e);
            }
        }

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender">指针</param>
        /// <param name="e">页面属性</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            //注册类ت可以使用AJAX的方法调用
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CreditInfoOwnerSatisfaction));
            string StrMemberid = string.Empty;
            // Member ID from the session. It is the owner key for the duplicate lookup, the save
            // call and the ownership check, so the session entry must exist when this runs.
            StrMemberid = Session["WEBUserID"].ToString();
            UserID = StrMemberid;
            // method=save selects the upload-and-save branch. Otherwise a non-empty id selects the
            // load branch, and with neither the page renders with no record loaded.
            string method = Request.QueryString["method"];
            id = Request.QueryString["id"];
            type = Request.QueryString["type"];
            resourceid = Request.QueryString["resourceid"];
            if (isGet && row != null && row["ReportingStatus"].ToString() != "3") { type = "view"; }
            // The BTN strings are built on every request, including saves that end with a JSON
            // reply; they only matter when the page markup renders.
            BTN += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" style=\"margin-left:40px;cursor:pointer;\" alt=''  onclick=\"addRow11(LessonTable,1);\" />";
            BTN += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"addRow11(LessonTable,1);\">&nbsp;新增&nbsp;&nbsp;</span>";
            BTN += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;\"  onclick=\"javascript: if (isdel()) { deleteRow('check_type1', LessonTable); }\"  />";
            BTN += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type1', LessonTable); }\" >&nbsp;删除&nbsp;</span>";
            BTN1 += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" alt='' style=\"margin-left:40px;cursor:pointer;vertical-align:top\" onclick=\"addRow12(LessonTable1,2);\" />";
            BTN1 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;vertical-align:top\" onclick=\"addRow12(LessonTable1,2);\">&nbsp;新增&nbsp;&nbsp;</span>";
            BTN1 += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;vertical-align:top;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type2', LessonTable1); }\"  />";
            BTN1 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;vertical-align:top;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type2', LessonTable1); }\" >&nbsp;删除&nbsp;</span>";
            // Every reply in this branch is written with Response.Write and ends with
            // Response.End, so the page markup is never rendered for a save.
            if (method == "save")
            {
                //上传文件
                var FilePublicityFile = new List<HttpPostedFile>();
                // Work and Award files are keyed by position plus field name because a multiple
                // file input posts several files under one name. A key of the name alone would
                // make the second Dictionary.Add throw.
                var FileWorkList = new Dictionary<string, HttpPostedFile>();
                var FileAwardList = new Dictionary<string, HttpPostedFile>();
                HttpFileCollection files = HttpContext.Current.Request.Files;//文件
                DataTable Filedt = new DataTable();
                string FilePath = "";
                // With no posted files, FilePath stays empty. Every block that uses it only runs
                // when at least one file was collected.
                if (files.Count > 0)
                {

                    // The storage root is the first cell of the first row returned for this
                    // parameter. Every saved path and every created folder is prefixed with it.
                    Filedt = new SystemParamValue().SelectFilePath(2010);
                    FilePath = PublicFuction.CNullToStr(Filedt.Rows[0][0]);

                    // i counts positions in step with the key enumeration, so files[i] is the file
                    // posted under the current fileKey.
                    var i = 0;
                    foreach (string fileKey in files)
                    {
                        // Entries with a blank file name are skipped. A file input left empty
                        // still posts an entry, and counting it would trip the size, type and
                        // count checks below.
                        if (fileKey == "PublicityFile" && !string.IsNullOrWhiteSpace(files[i].FileName))
                            FilePublicityFile.Add(files[i]);

                        // Contains rather than equality, because these inputs carry a prefix
                        // before the field name, as in '12_WorkFile'.
                        if (fileKey.Contains("WorkFile") && !string.IsNullOrWhiteSpace(files[i].FileName))
                        {
                            // Key example: a file at position 3 posted as '12345_WorkFile' becomes
                            // '3_12345_WorkFile'. The save loop later splits on '_' and takes
                            // element 1, '12345', as the attachment group ID.
                            FileWorkList.Add(i + "_" + fileKey + "", files[i]);
                        }

                        if (fileKey.Contains("AwardFile") && !string.IsNullOrWhiteSpace(files[i].FileName))
                        {
                            FileAwardList.Add(i + "_" + fileKey + "", files[i]);
                        }
                        i++;
                    }
                }

                // Publicity files are the only group capped at five per request. The Work and
                // Award blocks below apply the size and type checks but no count limit.
                if (FilePublicityFile.Count() > 0)
                {
                    var numCount = FilePublicityFile.Count;//上传文件长度
                    if (numCount > 5)
                    {
                        // Each rejection writes a JSON body with code -1 and ends the response, so
                        // this group and all later groups are left unsaved.
                        Response.Write(JsonConvert.SerializeObject(new { code = -1, msg = "一次最多只能上传五个文件！" }));
                        Response.End();
                        return;
                    }
                    string strMsg = string.Empty;
                    string strMsg2 = string.Empty;
                    int Wrong_size = 0;
                    int Wrong_Type = 0;
                    var strMsg3 = new StringBuilder();
                    strMsg3.Append("<script>alert(\"");
                    foreach (var file in FilePublicityFile)
                    {
                        var attach = file;
                        // 104857600 bytes is 100 × 1024 × 1024, the 100M limit. A file of exactly
                        // that size still passes because the test is strictly greater-than.
                        if (attach.ContentLength > 104857600) { Wrong_size++; }; //文件大于100M
                        // Every file is checked before any is saved, so one bad file rejects the
                        // whole group. The counters report how many failed each test.
                        if (!fileTypes.Split('|').Contains(Path.GetExtension(attach.FileName), StringComparer.OrdinalIgnoreCase)) { Wrong_Type++; };
                    }
                    // The two parts are joined by '。' even when one is empty. With no size errors
                    // and two type errors, the message is '。' followed by the two-file type
                    // message.
                    var strMsg4 = Wrong_size > 0 ? "有" + Wrong_size + "个文件超出100M" : "";
                    var strMsg5 = Wrong_Type > 0 ? "有" + Wrong_Type + "个文件超出范围，请上传.zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif类型文件。" : "";
                    if (Wrong_size > 0 || Wrong_Type > 0)
                    {
                        Response.Write(JsonConvert.SerializeObject(new { code = -1, msg = strMsg4 + "。" + strMsg5 }));
                        Response.End();
                        return;
                    }
                    // Files go under a folder named by the current year and month as six digits
                    // from yyyyMM, so one month's uploads share a directory that is created on
                    // first use.
                    var XJPathDetail1 = "upload/file/public/" + DateTime.Now.ToString("yyyyMM") + "/";
                    if (!Directory.Exists(FilePath + XJPathDetail1))//是否存在该文件夹
                    {
                        // CreateDirectory also builds any missing parent folders, such as
                        // upload/file/public under the storage root.
                        Directory.CreateDirectory(FilePath + XJPathDetail1);
                    }
                    foreach (var file in FilePublicityFile)
                    {
                        var attach = file;
                        // GetFileName keeps only the last path segment, since some clients send a
                        // full local path as the file name.
                        var flollName = Path.GetFileName(attach.FileName);
                        // A 32-hex-digit GUID prefix (format N, no hyphens) keeps two uploads with
                        // the same original name from overwriting each other. For example,
                        // 'plan.pdf' is saved as '<32 hex digits>_plan.pdf'.
                        var saveName = Guid.NewGuid().ToString("N") + "_" + flollName;
                        attach.SaveAs(FilePath + XJPathDetail1 + saveName);
                        // The recorded URL leaves out the storage root, so the file table holds
                        // paths relative to FilePath. For publicity files, the group ID comes from
                        // the posted PublicityFile form field rather than from a file key.
                        AddFileToData(Request.Form["PublicityFile"], flollName, XJPathDetail1 + saveName, attach.ContentLength.ToString());
                    }

                }

                // Work attachments come from the per-row inputs whose names contain WorkFile. They
                // are checked as one batch across all rows, so one bad file in any row rejects
                // every Work file in the request.
                if (FileWorkList.Count() > 0)
                {
                    var numCount = FileWorkList.Count;//上传文件长度
                    string strMsg = string.Empty;
                    string strMsg2 = string.Empty;
                    int Wrong_size = 0;
                    int Wrong_Type = 0;
                    var strMsg3 = new StringBuilder();
                    strMsg3.Append("<script>alert(\"");
                    foreach (var file in FileWorkList)
                    {
                        var attach = file;
                        if (attach.Value.ContentLength > 104857600) { Wrong_size++; }
                        if (!fileTypes.Split('|').Contains(Path.GetExtension(attach.Value.FileName), StringComparer.OrdinalIgnoreCase)) { Wrong_Type++; };
                    }
                    var strMsg4 = Wrong_size > 0 ? "有" + Wrong_size + "个文件超出100M" : "";
                    var strMsg5 = Wrong_Type > 0 ? "有" + Wrong_Type + "个文件超出范围，请上传.zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif类型文件。" : "";
                    if (Wrong_size > 0 || Wrong_Type > 0)
                    {
                        Response.Write(JsonConvert.SerializeObject(new { code = -1, msg = strMsg4 + "。" + strMsg5 }));
                        Response.End();
                        return;
                    }
                    var XJPathDetail1 = "upload/file/public/" + DateTime.Now.ToString("yyyyMM") + "/";
                    if (!Directory.Exists(FilePath + XJPathDetail1))//是否存在该文件夹
                    {
                        Directory.CreateDirectory(FilePath + XJPathDetail1);
                    }
                    foreach (var file in FileWorkList)
                    {
                        var attach = file;
                        var flollName = Path.GetFileName(attach.Value.FileName);
                        var saveName = Guid.NewGuid().ToString("N") + "_" + flollName;
                        attach.Value.SaveAs(FilePath + XJPathDetail1 + saveName);
                        // The group ID is parsed from the key built during collection. A field
                        // posted without a prefix, such as 'WorkFile' at position 0, gives the key
                        // '0_WorkFile', and element 1 is then 'WorkFile' itself.
                        AddFileToData(file.Key.Split('_')[1], flollName, XJPathDetail1 + saveName, attach.Value.ContentLength.ToString());
                    }

                }
                // Award attachments follow the same checks and storage as the Work block, keyed
                // the same way.
                if (FileAwardList.Count() > 0)
                {
                    var numCount = FileAwardList.Count;//上传文件长度
                    string strMsg = string.Empty;
                    string strMsg2 = string.Empty;
                    int Wrong_size = 0;
                    int Wrong_Type = 0;
                    var strMsg3 = new StringBuilder();
                    strMsg3.Append("<script>alert(\"");
                    foreach (var file in FileAwardList)
                    {
                        var attach = file;
                        if (attach.Value.ContentLength > 104857600) { Wrong_size++; }
                        if (!fileTypes.Split('|').Contains(Path.GetExtension(attach.Value.FileName), StringComparer.OrdinalIgnoreCase)) { Wrong_Type++; };
                    }
                    var strMsg4 = Wrong_size > 0 ? "有" + Wrong_size + "个文件超出100M" : "";
                    var strMsg5 = Wrong_Type > 0 ? "有" + Wrong_Type + "个文件超出范围，请上传.zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif类型文件。" : "";
                    if (Wrong_size > 0 || Wrong_Type > 0)
                    {
                        Response.Write(JsonConvert.SerializeObject(new { code = -1, msg = strMsg4 + "。" + strMsg5 }));
                        Response.End();
                        return;
                    }
                    var XJPathDetail1 = "upload/file/public/" + DateTime.Now.ToString("yyyyMM") + "/";
                    if (!Directory.Exists(FilePath + XJPathDetail1))//是否存在该文件夹
                    {
                        Directory.CreateDirectory(FilePath + XJPathDetail1);
                    }
                    foreach (var file in FileAwardList)
                    {
                        var attach = file;
                        var flollName = Path.GetFileName(attach.Value.FileName);
                        var saveName = Guid.NewGuid().ToString("N") + "_" + flollName;
                        attach.Value.SaveAs(FilePath + XJPathDetail1 + saveName);
                        // Same key parsing as the Work loop: '5_678_AwardFile' gives the group ID
                        // '678'.
                        AddFileToData(file.Key.Split('_')[1], flollName, XJPathDetail1 + saveName, attach.Value.ContentLength.ToString());
                    }
                }


                // Duplicate check. The id comes from the query string but resourceid comes from
                // the posted form, and the lookup is limited to the current member.
                var getId = Request.QueryString["id"];
                var getresourceId = Request.Form["resourceid"];
                var getstatus = PublicFuction.CNullToInt(Request.Form["status"]);
                var getDT = creditInfoBll.GetCreditInfoReportingMain(getId, getresourceId, StrMemberid);
                if (getDT != null && getDT.Rows != null && getDT.Rows.Count > 0)
                {
                    // Statuses 3, 4 and 5 allow an existing record to be saved again. Any other
                    // status stops the save with code -1, and Response.End ends processing here,
                    // so the save call below is never reached even without a return.
                    string[] strReportingStaus = new string[] { "3", "4", "5" };

                    if (!strReportingStaus.Contains(getDT.Rows[0]["ReportingStatus"].ToString()))
                    { Response.Write(JsonConvert.SerializeObject(new { code = -1, msg = "已存在预填报信息！" })); Response.End(); }
                }

                // The whole posted form is passed on, together with the query-string id, the form
                // resourceid, the parsed status and the member. MainID in the first result row
                // identifies the saved record for the operation log.
                DataTable resultdt = creditInfoBll.SaveCreditInfoOwnerSatisfaction(Request.Form, id, getresourceId, getstatus, StrMemberid);
                var strMainId = resultdt.Rows[0]["MainID"].ToString();
                //业务日志
                creditInfoBll.AddDevelopOperateLogs(StrMemberid, strMainId, RegisterManager.Activity.ProjectLogType.Report, "提交填报信息-良好信用信息");
                // A success reply carries code 200, which separates it from the -1 rejections
                // above.
                Response.Write(JsonConvert.SerializeObject(new { code = 200, msg = 0 }));
                Response.End();
            }
            else if (!string.IsNullOrEmpty(id))
            {
                // Marks this as a load request before rendering starts, so GetValue and the list
                // helpers read the loaded record.
                isGet = true;
                // The lookup uses the id alone; the owner comparison further down is what limits
                // access to the record.
                var DT = creditInfoBll.GetCreditInfoReportingInfoById(id);
                if (DT != null && DT.Rows != null && DT.Rows.Count > 0)
                {
                    row = DT.Rows[0];
                    // Any status outside 3, 4 and 5 forces type to 'view', overriding the type
                    // taken from the query string.
                    string[] strReportingStaus = new string[] { "3", "4", "5" };
                    if (!strReportingStaus.Contains(DT.Rows[0]["ReportingStatus"].ToString()))
                    { type = "view"; }

                    // Only a non-blank PublicityFile column is copied. ViewState keeps it as an
                    // Int64 for GetEditPublicityFileList, and the hidden field carries the same
                    // value in the form.
                    if (!string.IsNullOrWhiteSpace(row["PublicityFile"].ToString()))
                    {
                        hidPublicityFile.Value = row["PublicityFile"].ToString();
                        ViewState["PublicityFile"] = PublicFuction.CNullToInt64(row["PublicityFile"].ToString());
                    }

                    // A record created by another member ends the response with an alert and a
                    // redirect, so hidID and setData are never filled for it.
                    if (PublicFuction.CNullToStr(row["CreateMemberID"]) != StrMemberid)
                    {
                        // ApplicationPath is '/' at the site root, so it is blanked to avoid
                        // '//TrainingReg'. Under a virtual directory such as '/App', the target
                        // becomes '/App/TrainingReg'.
                        string strNav = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + strNav + "/TrainingReg'");
                        Response.Write("</script>");//中断程序执行
                        Response.End();
                    }
                    // hidID carries the loaded record's ID back with the form.
                    hidID.Value = row["ID"].ToString();
                }
                // setData runs even when no main record was found. It then adds rows only if the
                // Work and Award queries return any for this id.
                setData(id);

            }

        }

        /// <summary>
        /// 根据字段名获取对应的数据，方便填充，有异常返回“”
        /// </summary>
        /// <param name="colName">字段名</param>
        /// <returns></returns>
        protected string GetValue(string colName)
        {
            // On a load request the value comes straight from row, and a null row gives an empty
            // string; the column must exist in row or the indexer throws. Otherwise the value
            // comes from row2, but only when isGet2 is set and the column exists, so an unknown
            // column name yields an empty string.
            if (isGet)//在有id的时候需要需要加载初始数据
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
            }
            else
            {
                string val = "";
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            val = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
                return val;
            }
            return "";
        }

        protected string GetValue(string colName, int type)
        {
            // The default depends on type: 1 gives '0', 2 gives '0.00', and any other type gives
            // an empty string. On a load request a non-empty column value replaces the default, so
            // type 2 with a blank column returns '0.00'.
            string def = "";
            if (type == 1)
            {
                def = "0";
            }
            else if (type == 2)
            {
                def = "0.00";
            }

            if (isGet)//在有id的时候需要需要加载初始数据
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
                        // Here row2's value replaces the default whenever the column exists, even
                        // when that value is empty.
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            def = PublicFuction.CNullToStr(row2[colName]);
                    }
                }

            }
            return def;
        }
        protected string GetValueByIndex(string colName, int index)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string val = PublicFuction.CNullToStr(row[colName]);
                    if (!string.IsNullOrWhiteSpace(val))
                    {
                        // Multi-value columns are split on '§'. For 'A§B§C', index 1 returns 'B'
                        // and index 3 returns an empty string, as does any call outside a load
                        // request.
                        string[] valArr = val.Split('§');
                        if (index < valArr.Length)
                        {
                            return valArr[index];
                        }
                    }

                }
            }
            return "";

        }
        /// <summary>
        /// 获取附件编辑列表
        /// </summary>
        public string GetEditPublicityFileList
        {
            get
            {
                // Statuses 0, 1 and 2 use GetEditListNewView; every other status, or no loaded
                // record, uses GetEditListNew. The group ID comes from the ViewState entry set in
                // Page_Load, which is absent when the record had no publicity file.
                if (isGet && row != null && (row["ReportingStatus"].ToString() == "0" || row["ReportingStatus"].ToString() == "1" || row["ReportingStatus"].ToString() == "2"))
                {

                    return new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(ViewState["PublicityFile"]));
                }
                else
                {
                    return new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(ViewState["PublicityFile"]));
                }
            }
        }
        /// <summary>
        ///  获取附件编辑列表
        /// </summary>
        /// <param name="WorkFileID"></param>
        public string GetEditWorkFileList(string WorkFileID)
        {
            // Same status rule as GetEditPublicityFileList, applied to the Work row group ID that
            // setData passes for each row.
            if (isGet && row != null && (row["ReportingStatus"].ToString() == "0" || row["ReportingStatus"].ToString() == "1" || row["ReportingStatus"].ToString() == "2"))
            {

                return new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(WorkFileID));
            }
            else
            {
                return new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(WorkFileID));
            }

        }

        /// <summary>
        ///  获取附件编辑列表
        /// </summary>
        /// <param name="AwardFileID"></param>
        public string GetEditAwardFileList(string AwardFileID)
        {
            // Same status rule again, applied to each Award row's group ID from setData.
            if (isGet && row != null && (row["ReportingStatus"].ToString() == "0" || row["ReportingStatus"].ToString() == "1" || row["ReportingStatus"].ToString() == "2"))
            {

                return new SystemFile().GetEditListNewView(PublicFuction.CNullToInt64(AwardFileID));
            }
            else
            {
                return new SystemFile().GetEditListNew(PublicFuction.CNullToInt64(AwardFileID));
            }

        }

        /// <summary>
        /// 保存附件
        /// </summary>
        /// <param name="FileID">附件ID</param>
        /// <returns>返回当前文件ID</returns>
        private long uploadFile(long FileID)
        {
            // A non-positive ID means no attachment group exists yet, so a new one is taken from
            // SystemFile before the upload. The returned value is whichever ID was used, so a
            // caller can keep a newly allocated ID.
            if (FileID <= 0)
            {
                SystemFile sf = new SystemFile();
                FileID = sf.getFileId();
            }
            FileUoload fileup = new FileUoload();
            // Files are stored without encryption under the public upload path, which is given
            // relative to the handler.
            fileup.EncryptFlag = false;
            fileup.SetSavePath = @"\upload\file\public\";//路径相对于通用处理程序的路径
            fileup.Uoload(FileID);
            return FileID;
        }

        /// <summary>
        /// 向Filedata文件表中添加记录
        /// </summary>
        /// <param name="fileId">FileID</param>
        /// <param name="fileName">文件名</param>
        /// <param name="fileUrl">地址</param>
        /// <param name="fileLength">文件大小</param>
        private void AddFileToData(string fileId, string fileName, string fileUrl, string fileLength)
        {
            // CreateUserID is always recorded as 0. The timestamp is stored as text in yyyy-MM-dd
            // HH:mm:ss form, and FileSize arrives as the byte count rendered as a string by the
            // save branch.
            Hashtable ht = new Hashtable();
            ht.Add("CreateUserID", 0);
            ht.Add("FileID", fileId);
            ht.Add("FileName", fileName);
            ht.Add("URL", fileUrl);
            ht.Add("DateTime", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ht.Add("FileSize", fileLength);
            SystemFile sf = new SystemFile();
            sf.Add(ht);
        }

        /// <summary>
        /// AJAX调用--获取文件ID
        /// </summary>
        /// <returns>文件ID</returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string uploadFile()
        {
            // Reached from the browser through the AjaxPro type registration in Page_Load. Each
            // call allocates a fresh file ID and returns it as text escaped by
            // PublicFunction.escape.
            SystemFile sf = new SystemFile();
            long FileID = sf.getFileId();

            return PublicFunction.escape(PublicFuction.CNullToStr(FileID));
        }

        /// <summary>
        /// 填充数据
        /// </summary>
        /// <param name="id"></param>
        protected void setData(string id)
        {
            // Work rows: every field name is prefixed with the zero-based row counter j, for
            // example '0_WorkName' and '1_WorkName', which keeps the fields of each row distinct
            // in the posted form. j advances with i, so the two stay equal.
            DataTable Log_dt_Series2 = creditInfoBll.GetCreditInfoWorkByMainId(id);//表2 主要成绩产出
            if (Log_dt_Series2 != null && Log_dt_Series2.Rows.Count > 0)
            {
                var j = 0;
                for (int i = 0; i < Log_dt_Series2.Rows.Count; i++)
                {
                    WorkPH.Controls.Add(new LiteralControl("<tr>"));
                    // check_type1 is the name the delete handler in BTN uses to find selected
                    // rows; the checkbox value is the row counter.
                    WorkPH.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type1' id='check_type1_" + j + "' value=" + j + ">"));//序号
                    WorkPH.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type1_" + j + "_Type'>"));
                    WorkPH.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='01' id='type1_" + j + "_DetailType'></div></td>"));


                    // Stored text is HTML-encoded in both the attribute and the element body, so
                    // quotes or angle brackets in a saved name cannot break the generated markup.
                    WorkPH.Controls.Add(new LiteralControl("<td><div><textarea type = 'input' name = '" + j + "_WorkName' id = '" + j + "_WorkName' value='" + HttpUtility.HtmlEncode(Log_dt_Series2.Rows[i]["WorkName"].ToString()) + "' style = 'width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength = '50' >" + HttpUtility.HtmlEncode(Log_dt_Series2.Rows[i]["WorkName"].ToString()) + "</textarea></div></td>"));

                    // A radio is checked only when the cell's boxed value equals the Int32
                    // literal. A cell holding another numeric type, such as a long 1, does not
                    // match.
                    WorkPH.Controls.Add(new LiteralControl("<td><div><input id='" + j + "_WorkType1' name='" + j + "_WorkType' onclick='ChangeWorkLevel(" + j + ", 1)' value='1' type='radio' class='chk' " + (Log_dt_Series2.Rows[i]["WorkType"].Equals(1) ? "checked='checked'" : "") + " />"));
                    WorkPH.Controls.Add(new LiteralControl("<label for='" + j + "_WorkType1'>标准编制</label><br />"));
                    WorkPH.Controls.Add(new LiteralControl("<input id='" + j + "_WorkType2' name='" + j + "_WorkType' onclick='ChangeWorkLevel(" + j + ",2)' value='2' type='radio' class='chk' " + (Log_dt_Series2.Rows[i]["WorkType"].Equals(2) ? "checked='checked'" : "") + " />"));
                    WorkPH.Controls.Add(new LiteralControl("<label for='" + j + "_WorkType2'>课题研究</label><br />"));
                    WorkPH.Controls.Add(new LiteralControl("<input id='" + j + "_WorkType3' name='" + j + "_WorkType' onclick='ChangeWorkLevel(" + j + ",3)' value='3' type='radio' class='chk' " + (Log_dt_Series2.Rows[i]["WorkType"].Equals(3) ? "checked='checked'" : "") + " />"));
                    WorkPH.Controls.Add(new LiteralControl("<label for='" + j + "_WorkType3'>发表文章和科技创新</label><br /></div></td>"));
                    // WorkType chooses which level radios appear: 1 gives levels 1–6, 2 gives 7–9,
                    // and 3 gives 10–11. Any other value adds no level cell for the row.
                    switch (PublicFuction.CNullToInt(Log_dt_Series2.Rows[i]["WorkType"]))
                    {
                        case 1:
                            WorkPH.Controls.Add(new LiteralControl("<td><div id='" + j + "DivWorkLevel'>"));
                            WorkPH.Controls.Add(new LiteralControl("<input id='" + j + "_WorkLevel1' name='" + j + "_WorkLevel' value='1' type='radio' class='chk' " + (Log_dt_Series2.Rows[i]["WorkLevel"].Equals(1) ? "checked='checked'" : "") + " />"));
                            WorkPH.Controls.Add(new LiteralControl("<label for='" + j + "_WorkLevel1'>国家级-企业主编</label><br />"));

                            WorkPH.Controls.Add(new LiteralControl("<input id='" + j + "_WorkLevel2' name='" + j + "_WorkLevel' value='2' type='radio' class='chk' " + (Log_dt_Series2.Rows[i]["WorkLevel"].Equals(2) ? "checked='checked'" : "") + " />"));
                            WorkPH.Controls.Add(new LiteralControl("<label for='" + j + "_WorkLevel2'>行业级-企业主编</label><br />"));
                            WorkPH.Controls.Add(new LiteralControl("<input id='" + j + "_WorkLevel3' name='" + j + "_WorkLevel' value='3' type='radio' class='chk' " + (Log_dt_Series2.Rows[i]["WorkLevel"].Equals(3) ? "checked='checked'" : "") + " />"));
                            WorkPH.Controls.Add(new LiteralControl("<label for='" + j + "_WorkLevel3'>地方级-企业主编</label><br />"));

                            WorkPH.Controls.Add(new LiteralControl("<input id='" + j + "_WorkLevel4' name='" + j + "_WorkLevel' value='4' type='radio' class='chk' " + (Log_dt_Series2.Rows[i]["WorkLevel"].Equals(4) ? "checked='checked'" : "") + " />"));
                            WorkPH.Controls.Add(new LiteralControl("<label for='" + j + "_WorkLevel4'>国家级-个人主编</label><br />"));
                            WorkPH.Controls.Add(new LiteralControl("<input id='" + j + "_WorkLevel5' name='" + j + "_WorkLevel' value='5' type='radio' class='chk' " + (Log_dt_Series2.Rows[i]["WorkLevel"].Equals(5) ? "checked='checked'" : "") + " />"));
                            WorkPH.Controls.Add(new LiteralControl("<label for='" + j + "_WorkLevel5'>行业级-个人主编</label><br />"));
                            WorkPH.Controls.Add(new LiteralControl("<input id='" + j + "_WorkLevel6' name='" + j + "_WorkLevel' value='6' type='radio' class='chk' " + (Log_dt_Series2.Rows[i]["WorkLevel"].Equals(6) ? "checked='checked'" : "") + " />"));
                            WorkPH.Controls.Add(new LiteralControl("<label for='" + j + "_WorkLevel6'>地方级-个人主编</label><br />"));
                            WorkPH.Controls.Add(new LiteralControl("</div></td>"));
                            break;
                        case 2:
                            WorkPH.Controls.Add(new LiteralControl("<td><div id='" + j + "DivWorkLevel'>"));
                            WorkPH.Controls.Add(new LiteralControl("<input id='" + j + "_WorkLevel7' name='" + j + "_WorkLevel' value='7' type='radio' class='chk' " + (Log_dt_Series2.Rows[i]["WorkLevel"].Equals(7) ? "checked='checked'" : "") + " />"));
                            WorkPH.Controls.Add(new LiteralControl("<label for='" + j + "_WorkLevel7'>国家级</label><br />"));

                            WorkPH.Controls.Add(new LiteralControl("<input id='" + j + "_WorkLevel8' name='" + j + "_WorkLevel' value='8' type='radio' class='chk' " + (Log_dt_Series2.Rows[i]["WorkLevel"].Equals(8) ? "checked='checked'" : "") + " />"));
                            WorkPH.Controls.Add(new LiteralControl("<label for='" + j + "_WorkLevel8'>行业级</label><br />"));

                            WorkPH.Controls.Add(new LiteralControl("<input id='" + j + "_WorkLevel9' name='" + j + "_WorkLevel' value='9' type='radio' class='chk' " + (Log_dt_Series2.Rows[i]["WorkLevel"].Equals(9) ? "checked='checked'" : "") + " />"));
                            WorkPH.Controls.Add(new LiteralControl("<label for='" + j + "_WorkLevel9'>地方级</label><br />"));
                            WorkPH.Controls.Add(new LiteralControl("</div></td>"));
                            break;
                        case 3:
                            WorkPH.Controls.Add(new LiteralControl("<td><div id='" + j + "DivWorkLevel'>"));
                            WorkPH.Controls.Add(new LiteralControl("<input id='" + j + "WorkLevel10' name='" + j + "_WorkLevel' value='10' type='radio' class='chk' " + (Log_dt_Series2.Rows[i]["WorkLevel"].Equals(10) ? "checked='checked'" : "") + " />"));
                            WorkPH.Controls.Add(new LiteralControl("<label for='" + j + "WorkLevel10'>发表文章</label><br />"));

                            WorkPH.Controls.Add(new LiteralControl("<input id='" + j + "WorkLevel11' name='" + j + "_WorkLevel' value='11' type='radio' class='chk' " + (Log_dt_Series2.Rows[i]["WorkLevel"].Equals(11) ? "checked='checked'" : "") + " />"));
                            WorkPH.Controls.Add(new LiteralControl("<label for='" + j + "WorkLevel11'>科技创新</label><br />"));
                            WorkPH.Controls.Add(new LiteralControl("</div></td>"));
                            break;
                    }

                    WorkPH.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='" + j + "_WorkAchievement' id='" + j + "_WorkAchievement' value='" + HttpUtility.HtmlEncode(Log_dt_Series2.Rows[i]["WorkAchievement"].ToString()) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HttpUtility.HtmlEncode(Log_dt_Series2.Rows[i]["WorkAchievement"].ToString()) + "</textarea></div></td>"));
                    // Dates are written as yyyy-MM-dd, the same format the WdatePicker field
                    // produces, so an untouched date posts back unchanged.
                    WorkPH.Controls.Add(new LiteralControl("<td><div><input  onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='" + j + "_WorkObtainDate' id='" + j + "_WorkObtainDate' value='" + PublicFuction.CNullToDate(Log_dt_Series2.Rows[i]["WorkObtainDate"], "yyyy-MM-dd") + "' style='width:98%;height:25px;line-height:18px;'></div></td>"));//批准日期
                    // The hidden input carries the row's existing attachment group ID under the
                    // name '<j>_WorkFile'. The file input below shares that name and, per its
                    // comment, is sent under the group number on save, which the save branch
                    // parses back out of the file key.
                    WorkPH.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='" + j + "_WorkFile' id='" + j + "_hidWorkFile' value='" + Log_dt_Series2.Rows[i]["WorkFile"] + "' />"));
                    // Existing files are listed with the same ReportingStatus rule that the other
                    // attachment-list helpers apply.
                    WorkPH.Controls.Add(new LiteralControl(GetEditWorkFileList(Log_dt_Series2.Rows[i]["WorkFile"].ToString()))); //显示已上传的文件
                    WorkPH.Controls.Add(new LiteralControl("<input type='file' multiple='multiple' name='" + j + "_WorkFile' id='" + j + "_WorkFile'>"));//操作上传文件（保存时以行的附件组号为名发出）
                    WorkPH.Controls.Add(new LiteralControl("</div></td>"));


                    WorkPH.Controls.Add(new LiteralControl("</tr>"));
                    j++;
                }

            }

            // Award rows repeat the Work layout with their own counter starting at 0. They use
            // check_type2 checkboxes for the BTN1 delete handler and a fixed set of six level
            // radios with no type switch.
            DataTable Log_dt_Series3 = creditInfoBll.GetCreditInfoAwardByMainId(id);
            if (Log_dt_Series3 != null && Log_dt_Series3.Rows.Count > 0)
            {
                var j = 0;
                for (int i = 0; i < Log_dt_Series3.Rows.Count; i++)
                {
                    AwardPH.Controls.Add(new LiteralControl("<tr>"));
                    AwardPH.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type2' id='check_type2_" + j + "' value=" + j + ">")); //编辑状态下 ，每行存在一个kid 让删除数据的时候找到该行
                    AwardPH.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type1_" + j + "_Type'>"));
                    AwardPH.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='01' id='type1_" + j + "_DetailType'></div></td>"));

                    AwardPH.Controls.Add(new LiteralControl("<td><div><textarea type = 'input' name = '" + j + "_AwardName' id = '" + j + "_AwardName' value='" + HttpUtility.HtmlEncode(Log_dt_Series3.Rows[i]["AwardName"].ToString()) + "' style = 'width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength = '50' >" + HttpUtility.HtmlEncode(Log_dt_Series3.Rows[i]["AwardName"].ToString()) + "</textarea></div></td>")); //奖励名称
                    AwardPH.Controls.Add(new LiteralControl("<td><div><textarea type = 'input' name = '" + j + "_AwardParty' id = '" + j + "_AwardParty' value='" + HttpUtility.HtmlEncode(Log_dt_Series3.Rows[i]["AwardParty"].ToString()) + "' style = 'width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength = '50' >" + HttpUtility.HtmlEncode(Log_dt_Series3.Rows[i]["AwardParty"].ToString()) + "</textarea></div></td>"));

                    // AwardType is free text in a textarea, unlike WorkType, which is a radio
                    // choice.
                    AwardPH.Controls.Add(new LiteralControl("<td><div><textarea type = 'input' name = '" + j + "_AwardType' id = '" + j + "_AwardType' value='" + HttpUtility.HtmlEncode(Log_dt_Series3.Rows[i]["AwardType"].ToString()) + "' style = 'width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength = '50' >" + HttpUtility.HtmlEncode(Log_dt_Series3.Rows[i]["AwardType"].ToString()) + "</textarea></div></td>"));
                    AwardPH.Controls.Add(new LiteralControl("<td><div>"));
                    AwardPH.Controls.Add(new LiteralControl("<input id='" + j + "_AwardLevel1' name='" + j + "_AwardLevel' value='1' type='radio' class='chk' " + (Log_dt_Series3.Rows[i]["AwardLevel"].Equals(1) ? "checked='checked'" : "") + " />"));
                    AwardPH.Controls.Add(new LiteralControl("<label for='" + j + "_AwardLevel1'>国家级</label><br />"));

                    AwardPH.Controls.Add(new LiteralControl("<input id='" + j + "_AwardLevel2' name='" + j + "_AwardLevel' value='2' type='radio' class='chk' " + (Log_dt_Series3.Rows[i]["AwardLevel"].Equals(2) ? "checked='checked'" : "") + " />"));
                    AwardPH.Controls.Add(new LiteralControl("<label for='" + j + "_AwardLevel2'>省级</label><br />"));

                    AwardPH.Controls.Add(new LiteralControl("<input id='" + j + "_AwardLevel3' name='" + j + "_AwardLevel' value='3' type='radio' class='chk' " + (Log_dt_Series3.Rows[i]["AwardLevel"].Equals(3) ? "checked='checked'" : "") + " />"));
                    AwardPH.Controls.Add(new LiteralControl("<label for='" + j + "_AwardLevel3'>市级</label><br />"));

                    AwardPH.Controls.Add(new LiteralControl("<input id='" + j + "_AwardLevel4' name='" + j + "_AwardLevel' value='4' type='radio' class='chk' " + (Log_dt_Series3.Rows[i]["AwardLevel"].Equals(4) ? "checked='checked'" : "") + " />"));
                    AwardPH.Controls.Add(new LiteralControl("<label for='" + j + "_AwardLevel4'>国家级-社会组织</label><br />"));
                    AwardPH.Controls.Add(new LiteralControl("<input id='" + j + "_AwardLevel5' name='" + j + "_AwardLevel' value='5' type='radio' class='chk' " + (Log_dt_Series3.Rows[i]["AwardLevel"].Equals(5) ? "checked='checked'" : "") + " />"));
                    AwardPH.Controls.Add(new LiteralControl("<label for='" + j + "_AwardLevel5'>省级-社会组织</label><br />"));
                    AwardPH.Controls.Add(new LiteralControl("<input id='" + j + "_AwardLevel6' name='" + j + "_AwardLevel' value='6' type='radio' class='chk' " + (Log_dt_Series3.Rows[i]["AwardLevel"].Equals(6) ? "checked='checked'" : "") + " />"));
                    AwardPH.Controls.Add(new LiteralControl("<label for='" + j + "_AwardLevel6'>市级-社会组织</label><br />"));
                    AwardPH.Controls.Add(new LiteralControl("</div></td>"));

                    AwardPH.Controls.Add(new LiteralControl("<td><div><input  onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='" + j + "_AwardDate' id='" + j + "_AwardDate' value='" + PublicFuction.CNullToDate(Log_dt_Series3.Rows[i]["AwardDate"], "yyyy-MM-dd") + "' style='width:98%;height:25px;line-height:18px;'></div></td>"));//批准日期
                    // Same attachment pairing as the Work rows: the hidden group ID and the file
                    // input are both named '<j>_AwardFile'.
                    AwardPH.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='" + j + "_AwardFile' id='" + j + "_hidAwardFile' value='" + Log_dt_Series3.Rows[i]["AwardFile"] + "' />"));
                    AwardPH.Controls.Add(new LiteralControl(GetEditAwardFileList(Log_dt_Series3.Rows[i]["AwardFile"].ToString()))); //显示已上传的文件
                    AwardPH.Controls.Add(new LiteralControl("<input type='file' multiple='multiple' name='" + j + "_AwardFile' id='" + j + "_AwardFile'>"));//操作上传文件（保存时以行的附件组号为名发出）
                    AwardPH.Controls.Add(new LiteralControl("</div></td>"));
                    AwardPH.Controls.Add(new LiteralControl("</tr>"));
                    j++;
                }

            }


        }
    }
}
