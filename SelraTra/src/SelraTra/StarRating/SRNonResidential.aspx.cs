/*
 * Serves a non-residential star-rating declaration form for the member in the session. It finds
 * that member's activity record for the requested resource and loads it into the page, and on a
 * "save" request it validates and stores uploaded attachments before saving all posted form fields
 * but one. Page_Load picks the path from the method query value and the activity ID it finds. The
 * load path fills the row field, the hidden attachment-group inputs and ViewState, which GetValue,
 * GetSelValue and the GetFileListBy properties then read while the markup renders. Attachments are
 * kept per field under a numeric file-group ID, and AddFile writes files only into a group that is
 * new or already held by this member's record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using RegisterManager.Activity;
using COSystemLib.Base;
using COSystemLib.Tools;
using COSystemLib.Ado;
using System.Collections.Specialized;
using Newtonsoft.Json;
using SelraTra.Common;

namespace SelraTra.StarRating
{
    public partial class SRNonResidential : BasePage
    {

        /// <summary>
        /// Every star-rating query and the save in this page go through this one instance.
        /// </summary>
        WebResourceStarRating bllStarRating = new WebResourceStarRating("Register_WebResourceActivity_StarRating_NonResidential");

        /// <summary>
        /// The activity record loaded in Page_Load; GetValue, GetSelValue and GetFileStr read it
        /// only while isGet is true.
        /// </summary>
        protected DataRow row;
        /// <summary>
        /// Fallback source for GetValue, consulted only when isGet is false and isGet2 is true, and
        /// only for columns its table contains.
        /// </summary>
        protected DataRow row2;
        protected DataRow row3;
        /// <summary>
        /// Set to true once Page_Load finds an activity ID for this member and resource; until then
        /// the markup helpers treat the form as new.
        /// </summary>
        private bool isGet = false;
        private bool isGet2 = false;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// Each attachment field pairs a hidden input carrying its file-group ID with a FileUpload
        /// control of the same base name; AddFileList matches posted files and form values by those
        /// names.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidMemberType;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_YearCapital;
        protected System.Web.UI.WebControls.FileUpload File_R_YearCapital;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_TotalProfit;
        protected System.Web.UI.WebControls.FileUpload File_R_TotalProfit;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_ManageTotalArea;
        protected System.Web.UI.WebControls.FileUpload File_R_ManageTotalArea;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_ManageProjectNum;
        protected System.Web.UI.WebControls.FileUpload File_R_ManageProjectNum;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_ExcellentProjectNum;
        protected System.Web.UI.WebControls.FileUpload File_R_ExcellentProjectNum;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_ContractRenewalRate;
        protected System.Web.UI.WebControls.FileUpload File_R_ContractRenewalRate;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_CityProjectHonorNum;
        protected System.Web.UI.WebControls.FileUpload File_R_CityProjectHonorNum;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_ScoreReductionProjectAudit;
        protected System.Web.UI.WebControls.FileUpload File_R_ScoreReductionProjectAudit;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_ScoreReductionFalsification;
        protected System.Web.UI.WebControls.FileUpload File_R_ScoreReductionFalsification;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidFile_R_ScoreReductionUnprocessed;
        protected System.Web.UI.WebControls.FileUpload File_R_ScoreReductionUnprocessed;
        protected System.Web.UI.WebControls.PlaceHolder WorkPH;
        protected System.Web.UI.WebControls.PlaceHolder AwardPH;

        /// <summary>
        /// type comes from the query string and is overwritten with "view" when the loaded record's
        /// status is in ReportingStatusArr.
        /// </summary>
        protected string id = string.Empty, type = string.Empty, UserID = string.Empty, resourceid = string.Empty;
        /// <summary>
        /// HTML for the add and delete links of the two honor tables, built in Page_Load and
        /// emitted by the markup.
        /// </summary>
        public string BTN = string.Empty;
        public string BTN1 = string.Empty;
        /// <summary>
        /// Allowed extensions, pipe-separated, lower-case and with the leading dot, so they compare
        /// directly with Path.GetExtension output lowered in AddFile.
        /// </summary>
        protected string fileTypes = ".zip|.rar|.xlsx|.xls|.doc|.docx|.txt|.pdf|.jpg|.jpeg|.png|.gif";

        /// <summary>
        /// Base initialization runs only when the session holds no WEBUserID; when a user ID is
        /// present, base.OnInit is not called.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (Session["WEBUserID"] == null)
            {
                base.OnInit(e);
            }
        }

        /// <summary>
        /// Status values, compared as strings, that switch type to "view"; any other status leaves
        /// type as passed in.
        /// </summary>
        string[] ReportingStatusArr = new string[] { "2", "3", "5" };//报备状态
        protected void Page_Load(object sender, EventArgs e)
        {
            // Lets client script call the AjaxMethod uploadFile() on this page.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(SRNonResidential));

            string memberid = string.Empty;
            memberid = Session["WEBUserID"].ToString();
            UserID = memberid;

            string method = Request.QueryString["method"];
            id = Request.QueryString["id"];
            type = Request.QueryString["type"];
            resourceid = Request.QueryString["resourceid"];
            // Falls back to the posted form field of the same name when the query string has none
            // or only whitespace.
            if (string.IsNullOrWhiteSpace(resourceid))
                resourceid = Request.Form["resourceid"];

            if (isGet && row != null && ReportingStatusArr.Contains(row["Status"].ToString()))//报备审核中或以通过
                type = "view";

            var actid = "0";
            // Both values pass through CNullToInt64 before going into the filter text, so the
            // filter only ever holds numbers; actid stays "0" when no row matches, and a non-save
            // request then skips both branches below with nothing loaded.
            var dtta = bllStarRating.GetInfoByQurey($" and B.MemberID={PublicFuction.CNullToInt64(UserID)} and C.ID={PublicFuction.CNullToInt64(resourceid)}");
            if (dtta != null && dtta.Rows != null && dtta.Rows.Count > 0)
                actid = dtta.Rows[0]["ID"].ToString();

            
            // The delete link acts on checkboxes named check_type1, the name setData gives the
            // rows it writes into WorkPH.
            BTN += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" style=\"margin-left:40px;cursor:pointer;\" alt=''  onclick=\"addRow11(LessonTable,1);\" />";
            BTN += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"addRow11(LessonTable,1);\">&nbsp;新增&nbsp;&nbsp;</span>";

            BTN += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;\"  onclick=\"javascript: if (isdel()) { deleteRow('check_type1', LessonTable); }\"  />";
            BTN += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type1', LessonTable); }\" >&nbsp;删除&nbsp;</span>";

            // Same pair of links for the second table; check_type2 matches the checkboxes setData
            // writes into AwardPH.
            BTN1 += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" alt='' style=\"margin-left:40px;cursor:pointer;vertical-align:top\" onclick=\"addRow12(LessonTable1,2);\" />";
            BTN1 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;vertical-align:top\" onclick=\"addRow12(LessonTable1,2);\">&nbsp;新增&nbsp;&nbsp;</span>";

            BTN1 += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;vertical-align:top;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type2', LessonTable1); }\"  />";
            BTN1 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;vertical-align:top;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type2', LessonTable1); }\" >&nbsp;删除&nbsp;</span>";
           
            if (method == "save")
            {
                ReturnE msg = new ReturnE() { code = 200, message = "成功" };
                HttpFileCollection files = HttpContext.Current.Request.Files;
                // Attachments are validated and written before the form fields are saved; on a
                // negative code the JSON error is sent and Response.End stops the request, so
                // SRRSave is not reached.
                msg = this.AddFileList(files, Request.Form);
                if (msg.code < 0)
                {
                    Response.Write(JsonConvert.SerializeObject(new { code = msg.code, message = msg.message }));
                    Response.End();
                }
                var status = PublicFuction.CNullToInt(Request.Form["status"]);
                Hashtable ht = new Hashtable();
                // Each posted key but "extend" is copied as-is, including numbered honor inputs
                // such as 0_R_HonorName and the file-group IDs; AllKeys holds each name once, so
                // Hashtable.Add meets no duplicate.
                string[] controlID = Request.Form.AllKeys;
                for (int i = 0; i < controlID.Length; i++)
                {
                    string colName = controlID[i];
                    if (colName != "extend")
                        ht.Add(colName, Request.Form[colName]);
                }
                // varID starts as the activity ID found above, "0" when there is none, and is
                // passed by reference into SRRSave.
                string varID = actid;
                var returnCode = bllStarRating.SRRSave(ht, ref varID, memberid, status, 2);
                // The reply carries code 200 once SRRSave returns.
                Response.Write(JsonConvert.SerializeObject(new { code = 200 }));
                Response.End();
            }
            else if (actid != "0")
            {
                isGet = true;
                // Load path: runs only for a non-save request when the member already has an
                // activity for this resource.
                DataTable dt = bllStarRating.GetInfoByResourceActivityID(actid);

                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    row = dt.Rows[0];

                    if (ReportingStatusArr.Contains(row["Status"].ToString()))//报备审核中或以通过
                        type = "view";

                    // Each attachment field's group ID goes to its hidden input, so the next post
                    // sends it back, and to ViewState as a number for GetFileStr while rendering.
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

                    // The record's owner must match the session member; otherwise an alert
                    // redirects to TrainingReg and the response ends before hidID or setData run.
                    if (PublicFuction.CNullToStr(row["MemberID"]) != memberid)
                    {
                        // An application at the site root gives "/", which is dropped so the
                        // target reads "/TrainingReg" and not "//TrainingReg"; under "/app" it
                        // becomes "/app/TrainingReg".
                        var path = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + path + "/TrainingReg'");
                        Response.Write("</script>");
                        Response.End();
                    }
                    hidID.Value = row["ID"].ToString();
                }

                // Called even when no record row came back, so the honor tables are still queried
                // for this resource and member.
                setData(resourceid, memberid);
            }
        }


        //上传文件
        public ReturnE AddFileList(HttpFileCollection files, NameValueCollection data)
        {
            ReturnE msg = new ReturnE() { code = 200, message = "成功" };
            List<HttpPostedFile> hpflist1 = new List<HttpPostedFile>();
            List<HttpPostedFile> hpflist2 = new List<HttpPostedFile>();
            List<HttpPostedFile> hpflist3 = new List<HttpPostedFile>();
            List<HttpPostedFile> hpflist4 = new List<HttpPostedFile>();
            List<HttpPostedFile> hpflist5 = new List<HttpPostedFile>();
            List<HttpPostedFile> hpflist6 = new List<HttpPostedFile>();
            List<HttpPostedFile> hpflist7 = new List<HttpPostedFile>();
            List<HttpPostedFile> hpflist8 = new List<HttpPostedFile>();
            List<HttpPostedFile> hpflist9 = new List<HttpPostedFile>();
            List<HttpPostedFile> hpflist10 = new List<HttpPostedFile>();
            if (files.Count > 0)
            {
                int num = 0;
                // Enumerating the collection yields one key per posted file, and files[num] reads
                // by the same position, so each key stays paired with its own file even when a
                // field name repeats; entries with a blank FileName are skipped.
                foreach (string item in files)
                {
                    if (item == "File_R_YearCapital" && !string.IsNullOrWhiteSpace(files[num].FileName))
                        hpflist1.Add(files[num]);
                    if (item == "File_R_TotalProfit" && !string.IsNullOrWhiteSpace(files[num].FileName))
                        hpflist2.Add(files[num]);
                    if (item == "File_R_ManageTotalArea" && !string.IsNullOrWhiteSpace(files[num].FileName))
                        hpflist3.Add(files[num]);
                    if (item == "File_R_ManageProjectNum" && !string.IsNullOrWhiteSpace(files[num].FileName))
                        hpflist4.Add(files[num]);
                    if (item == "File_R_ExcellentProjectNum" && !string.IsNullOrWhiteSpace(files[num].FileName))
                        hpflist5.Add(files[num]);
                    if (item == "File_R_ContractRenewalRate" && !string.IsNullOrWhiteSpace(files[num].FileName))
                        hpflist6.Add(files[num]);
                    if (item == "File_R_CityProjectHonorNum" && !string.IsNullOrWhiteSpace(files[num].FileName))
                        hpflist7.Add(files[num]);
                    if (item == "File_R_ScoreReductionProjectAudit" && !string.IsNullOrWhiteSpace(files[num].FileName))
                        hpflist8.Add(files[num]);
                    if (item == "File_R_ScoreReductionFalsification" && !string.IsNullOrWhiteSpace(files[num].FileName))
                        hpflist9.Add(files[num]);
                    if (item == "File_R_ScoreReductionUnprocessed" && !string.IsNullOrWhiteSpace(files[num].FileName))
                        hpflist10.Add(files[num]);
                    num++;
                }
            }
            // Fields are processed in this fixed order; when one fails, files of the fields before
            // it have already been written to disk and recorded.
            msg = AddFile(hpflist1, Request.Form["File_R_YearCapital"]);
            if (msg.code < 0) return msg;
            msg = AddFile(hpflist2, Request.Form["File_R_TotalProfit"]);
            if (msg.code < 0) return msg;
            msg = AddFile(hpflist3, Request.Form["File_R_ManageTotalArea"]);
            if (msg.code < 0) return msg;
            msg = AddFile(hpflist4, Request.Form["File_R_ManageProjectNum"]);
            if (msg.code < 0) return msg;
            msg = AddFile(hpflist5, Request.Form["File_R_ExcellentProjectNum"]);
            if (msg.code < 0) return msg;
            msg = AddFile(hpflist6, Request.Form["File_R_ContractRenewalRate"]);
            if (msg.code < 0) return msg;
            msg = AddFile(hpflist7, Request.Form["File_R_CityProjectHonorNum"]);
            if (msg.code < 0) return msg;
            msg = AddFile(hpflist8, Request.Form["File_R_ScoreReductionProjectAudit"]);
            if (msg.code < 0) return msg;
            msg = AddFile(hpflist9, Request.Form["File_R_ScoreReductionFalsification"]);
            if (msg.code < 0) return msg;
            msg = AddFile(hpflist10, Request.Form["File_R_ScoreReductionUnprocessed"]);
            if (msg.code < 0) return msg;
            return msg;
        }
        /// <summary>
        /// Checks the group ID, validates the batch, then saves each file under a generated name
        /// and records it in the group; an empty list still goes through the group check.
        /// </summary>
        public ReturnE AddFile(List<HttpPostedFile> list, string fileId)
        {
            ReturnE msg = new ReturnE() { code = 200, message = "成功" };
            //附件组须是新取的组（尚无文件）或本人这份申报中的附件组
            long group = PublicFuction.CNullToInt64(fileId);
            // Example: group 0 skips the check; a group with no stored files passes; a group with
            // files passes only if some File_ column of this member's activity row holds that same
            // number.
            if (group != 0 && new SystemFile().IfExistFile(fileId) && !bllStarRating.GetInfoByQurey($" and B.MemberID={PublicFuction.CNullToInt64(UserID)} and C.ID={PublicFuction.CNullToInt64(resourceid)}").Select()
                .Any(r => r.Table.Columns.Cast<DataColumn>().Any(c => c.ColumnName.StartsWith("File_") && PublicFuction.CNullToInt64(r[c]) == group)))
                return new ReturnE() { code = -1, message = "无权操作该文件" };
            // No files for this field returns success with nothing written.
            if (list.Count() > 0)
            {
                //类型数量判断  
                int liststr = list.Count;
                // The limit counts files per field in one request, so six files on one field are
                // refused while five on each of two fields pass.
                if (liststr > 5)
                {
                    return new ReturnE() { code = -1, message = "一次最多只能上传五个文件！" };
                }
                //附件大小判断
                int sizenum = 0;
                foreach (var item in list)
                {
                    var file = item;
                    // 104857600 is 100 × 1024 × 1024 bytes; all files are checked before any is
                    // saved, so a refused batch writes nothing for this field.
                    if (file.ContentLength > 104857600)//大于100M
                    {
                        sizenum++;
                    }
                }
                string sizestr = "";
                if (sizenum > 0)
                {
                    sizestr = "有" + sizenum + "个文件超出100M";
                }

                //附件类型判断
                int typenum = 0;
                foreach (var item in list)
                {
                    var file = item;
                    // "Report.PDF" gives ".pdf" and passes; a name with no extension gives "" and
                    // counts as wrong.
                    if (!fileTypes.Split('|').Contains(System.IO.Path.GetExtension(System.IO.Path.GetFileName(file.FileName)).ToLowerInvariant()))//判断是否是默认的类型
                    {
                        typenum++;
                    }
                }
                string typestr = "";
                if (typenum > 0)
                {
                    typestr = "有" + typenum + "个文件超出范围，请上传" + fileTypes + "类型文件。";
                }

                // Both counts go into one message; one oversized file and no wrong types gives
                // "有1个文件超出100M。".
                if (sizenum > 0 || typenum > 0)
                {
                    return new ReturnE() { code = -1, message = sizestr + "。" + typestr };
                }

                // The first cell of the parameter row is the base folder; it is joined to the
                // relative path by plain concatenation, so it needs its own trailing separator.
                DataTable dt = new SystemParamValue().SelectFilePath(2010);
                string baseAddress = PublicFuction.CNullToStr(dt.Rows[0][0]);
                // Files land in a folder per month of upload, and this relative path is what the
                // file record stores as URL.
                string webAddress = "upload/file/public/" + DateTime.Now.ToString("yyyyMM") + "/";
                if (!System.IO.Directory.Exists(baseAddress + webAddress))
                {
                    System.IO.Directory.CreateDirectory(baseAddress + webAddress);
                }

                foreach (var item in list)
                {
                    var file = item;
                    var fileName = System.IO.Path.GetFileName(file.FileName);
                    // The "N" format gives 32 hex digits with no hyphens, so names do not collide
                    // on disk; the original name is kept only in the file record.
                    var saveName = Guid.NewGuid().ToString("N") + System.IO.Path.GetExtension(fileName);
                    HttpPostedFile res = file;
                    res.SaveAs(baseAddress + webAddress + saveName);
                    // Every file of the batch is recorded under the same group ID that the form
                    // posts for this field.
                    AddFileToData(fileId, fileName, webAddress + saveName, res.ContentLength.ToString());
                }
            }

            return msg;
        }


        //获取字段值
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
                string strValue = "";
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            strValue = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
                return strValue;
            }
            return "";
        }

        //获取字段值
        protected string GetValue(string colName, int type)
        {
            string strValue = "";

            if (type == 1)
            {
                strValue = "0";
            }
            else if (type == 2)
            {
                strValue = "0.00";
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
                // On the row2 path the column value replaces the default even when it is empty.
                if (isGet2)
                {
                    if (row2 != null)
                    {
                        if (row2.Table.Columns.Contains(colName) && row2.Table.Columns.IndexOf(colName) >= 0)
                            strValue = PublicFuction.CNullToStr(row2[colName]);
                    }
                }
            }

            return strValue;
        }



        //获取下拉列表选中项
        protected string GetSelValue(string colName, string val)
        {
            if (isGet)
            {
                if (row != null)
                {
                    string str = PublicFuction.CNullToStr(row[colName]);
                    if (str == val)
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
        /// Reads the group ID stored in ViewState by Page_Load; a loaded record whose status is
        /// neither "0" nor "1" gets the GetEditListNewView list, anything else, including a new
        /// form, gets GetEditListNew.
        /// </summary>
        public string GetFileStr(string FileID)
        {
            SystemFile sf = new SystemFile();
            if (isGet && row != null && row["Status"].ToString() != "0"
                && row["Status"].ToString() != "1")
            {
                return sf.GetEditListNewView(PublicFuction.CNullToInt64(ViewState[FileID]));
            }
            else
            {
                return sf.GetEditListNew(PublicFuction.CNullToInt64(ViewState[FileID]));
            }
        }
        /// <summary>
        /// The ten GetFileListBy properties let the markup ask for one attachment field's file list
        /// by a fixed name each.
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



        /// <summary>
        /// Takes a new group ID from SystemFile when the given one is zero or negative, uploads
        /// through FileUoload without encryption into the public folder, and returns the ID used.
        /// </summary>
        private long uploadFile(long FileID)
        {
            FileID = FileID <= 0 ? new SystemFile().getFileId() : FileID;

            FileUoload fp = new FileUoload();
            fp.EncryptFlag = false;
            fp.SetSavePath = @"\upload\file\public\";
            fp.Uoload(FileID); //上传文件  

            return FileID;
        }

        /// <summary>
        /// Stores one file row under the group ID with CreateUserID 0, the relative URL, the byte
        /// size as text and the current time formatted to the second.
        /// </summary>
        private void AddFileToData(string fileId, string fileName, string fileUrl, string fileLength)
        {
            Hashtable ht = new Hashtable();
            ht.Add("CreateUserID", 0);
            ht.Add("FileID", fileId);
            ht.Add("FileName", fileName);
            ht.Add("URL", fileUrl);
            ht.Add("DateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            ht.Add("FileSize", fileLength);
            SystemFile sf = new SystemFile();
            sf.Add(ht);
        }


        /// <summary>
        /// Hands the client a fresh group ID; a new ID holds no files yet, which is what lets
        /// AddFile accept it before the record stores it.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string uploadFile()
        {
            SystemFile svFile = new SystemFile();
            long ids = svFile.getFileId();
            return PublicFunction.escape(PublicFuction.CNullToStr(ids));
        }

        //添加
        protected void setData(string resourceid, string memberid)
        {

            DataTable tabdata = bllStarRating.GetStarRating_NonResidentialHonor(resourceid, memberid, 1);
            if (tabdata != null && tabdata.Rows.Count > 0)
            {
                int rowidx = 0;
                for (int i = 0; i < tabdata.Rows.Count; i++)
                {
                    // rowidx restarts at 0 for each table, and the names it builds, such as
                    // 0_R_HonorName, come back as form keys in the save Hashtable.
                    WorkPH.Controls.Add(new LiteralControl("<tr>"));
                    WorkPH.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type1' id='check_type1_" + rowidx + "' value=" + rowidx + ">"));
                    WorkPH.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type1_" + rowidx + "_Type'>"));
                    WorkPH.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='01' id='type1_" + rowidx + "_DetailType'></div></td>"));

                    // Names and levels are HTML-encoded before going into the value attribute; the
                    // date is written through CNullToDate as yyyy-MM-dd for the WdatePicker input.
                    WorkPH.Controls.Add(new LiteralControl("<td><div><input name = '" + rowidx + "_R_HonorName' id = '" + rowidx + "_R_HonorName' value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(tabdata.Rows[i]["HonorName"])) + "'  /></div></td>"));//奖项名称
                    WorkPH.Controls.Add(new LiteralControl("<td><div><input name = '" + rowidx + "_R_HonorLevel' id = '" + rowidx + "_R_HonorLevel' value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(tabdata.Rows[i]["HonorLevel"])) + "'  /></div></td>"));//获奖等级
                    WorkPH.Controls.Add(new LiteralControl("<td><div><input  onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='" + rowidx + "_R_HonorDate' id='" + rowidx + "_R_HonorDate' value='" + PublicFuction.CNullToDate(tabdata.Rows[i]["HonorDate"], "yyyy-MM-dd") + "' style='width:38%;height:25px;line-height:18px;'></div></td>"));//获奖日

                    WorkPH.Controls.Add(new LiteralControl("</tr>"));
                    rowidx++;
                }
            }

            DataTable tabdata1 = bllStarRating.GetStarRating_NonResidentialHonor(resourceid, memberid, 2);
            if (tabdata1 != null && tabdata1.Rows.Count > 0)
            {
                int rowidx = 0;
                for (int i = 0; i < tabdata1.Rows.Count; i++)
                {
                    // Rows here carry check_type2 checkboxes so the BTN1 delete link acts only on
                    // this table.
                    AwardPH.Controls.Add(new LiteralControl("<tr>"));
                    AwardPH.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type2' id='check_type2_" + rowidx + "' value=" + rowidx + ">"));
                    AwardPH.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type1_" + rowidx + "_Type'>"));
                    AwardPH.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='01' id='type1_" + rowidx + "_DetailType'></div></td>"));

                    AwardPH.Controls.Add(new LiteralControl("<td><div><input name = '" + rowidx + "_NR_HonorName' id = '" + rowidx + "_NR_HonorName' value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(tabdata1.Rows[i]["HonorName"])) + "'  /></div></td>"));//获奖名称
                    AwardPH.Controls.Add(new LiteralControl("<td><div><input name = '" + rowidx + "_NR_HonorLevel' id = '" + rowidx + "_NR_HonorLevel' value='" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(tabdata1.Rows[i]["HonorLevel"])) + "'  /></div></td>"));//获奖等级
                    AwardPH.Controls.Add(new LiteralControl("<td><div><input  onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='" + rowidx + "_NR_HonorDate' id='" + rowidx + "_NR_HonorDate' value='" + PublicFuction.CNullToDate(tabdata1.Rows[i]["HonorDate"], "yyyy-MM-dd") + "' style='width:38%;height:25px;line-height:18px;'></div></td>"));//颁发时间

                    AwardPH.Controls.Add(new LiteralControl("</tr>"));
                    rowidx++;
                }
            }
        }

        /// <summary>
        /// Result of an upload step: a negative code is a refusal with its message, and 200 means
        /// success.
        /// </summary>
        public class ReturnE
        {
            public int code;
            public string message;
        }

    }
}
