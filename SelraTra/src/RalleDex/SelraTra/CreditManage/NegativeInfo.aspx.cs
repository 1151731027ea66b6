/*
 * Renders, on a page's first request, one project's negative credit entries as editable HTML table
 * rows, in nine detail types, together with add and delete button markup for each type. Page_Load
 * reads the jump type, project id, mode (Type), view type and origin from the query string. It
 * takes the user id from session and loads the role ids, then calls setData, which needs all of
 * those fields set first. setData repeats one pattern nine times: it queries DetailType 1 to 9 of
 * the project, appends LiteralControl fragments to jsPc through jsPc8, and writes a script that
 * stores the row count.
 */
using System;
using COSystemLib.Base;
using System.Data;
using COSystemLib.Ado;
using RegisterManager.Activity;
using RegisterManagerLib;
using RalleDex.SelraTra.Common;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SelraTra.Common;

namespace RalleDex.SelraTra.CreditManage
{
    /// <summary>
    /// Per-request state lives in instance fields. Page_Load fills them from the query string and
    /// session, and setData and the status property read them. None of the rendering gives the
    /// intended columns until Page_Load has set developId, Type, origin and RoleID.
    /// </summary>
    public class NegativeInfo : BasePage
    {
        /// <summary>
        /// Used by GetDevelopStatus to look up the project status for developId.
        /// </summary>
        private CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();

        /// <summary>
        /// Parameter lookup object; Page_Load uses it to fill dtValue1 from a parameter type code.
        /// </summary>
        SystemParamValue spv = new SystemParamValue();
        DataTable dtValue = new DataTable();
        /// <summary>
        /// Filled in Page_Load only when the request is not a postback, so on postbacks it stays an
        /// empty table.
        /// </summary>
        DataTable dtValue1 = new DataTable();
        /// <summary>
        /// Filled from RegisterCreditInfo.findByParentCode in Page_Load, again only on the first
        /// request.
        /// </summary>
        DataTable dtType = new DataTable();
        #region 属性

        /// <summary>
        /// BTN through BTN8 hold button markup for the nine detail-type tables, offset by one: BTN
        /// drives LessonTable and check_type1, and BTN8 drives LessonTable8 and check_type9. All
        /// stay empty unless Page_Load's button condition holds.
        /// </summary>
        public string BTN = string.Empty;
        public string BTN1 = string.Empty;
        public string BTN2 = string.Empty;
        public string BTN3 = string.Empty;
        public string BTN4 = string.Empty;
        public string BTN5 = string.Empty;
        public string BTN6 = string.Empty;
        public string BTN7 = string.Empty;
        public string BTN8 = string.Empty;

        /// <summary>
        /// Decoded project id. setData embeds it in every query filter, and GetDevelopStatus skips
        /// the status lookup when it is empty.
        /// </summary>
        public string developId = string.Empty;
        public string resourceID = string.Empty;
        /// <summary>
        /// Decoded page mode. setData compares it case-sensitively with "finalCheck",
        /// "totalFirstCheck" and "update" to choose audit columns; an empty value is the only mode
        /// that can produce the add and delete buttons.
        /// </summary>
        public string Type = string.Empty;
        /// <summary>
        /// Decoded view type; the value "1" suppresses the add and delete buttons even when Type is
        /// empty.
        /// </summary>
        public string viewType = string.Empty;
        /// <summary>
        /// Raw jumptype value. "web" selects Session["UserID"] for the user id, and any other value
        /// selects Session["WEBUserID"].
        /// </summary>
        protected string jumpType = string.Empty;
        /// <summary>
        /// Session-derived user id kept for the page; RoleID is loaded for this id.
        /// </summary>
        public string UserID = string.Empty;
        /// <summary>
        /// Decoded origin. When it equals "zhoushanPlatform", each row shows a FileUrl download box
        /// in place of the upload control.
        /// </summary>
        protected string origin = string.Empty;
        /// <summary>
        /// Integer taken from a system parameter in Page_Load, converted with CNullToInt.
        /// </summary>
        protected int isshow = 0;
        #endregion
        #region 项目状态集合
        /// <summary>
        /// Not cached: every read calls GetDevelopStatus. A compound test in setData such as status
        /// 2 or 3 or 5 can therefore trigger several lookups for one row, evaluated left to right
        /// until one comparison matches.
        /// </summary>
        protected string status
        {
            get
            {
                return this.GetDevelopStatus();
            }
        }
        #endregion
        /// <summary>
        /// Role ids for the session user, set in Page_Load before setData. Each section's
        /// final-score column appears only when this array holds the exact string "1".
        /// </summary>
        public string[] RoleID;

        protected HtmlForm myForm;
        /// <summary>
        /// jsPc through jsPc8 receive the rows for DetailType 1 through 9 in that order. setData
        /// only appends LiteralControl children, so anything the placeholder already holds stays in
        /// front of the rows.
        /// </summary>
        protected PlaceHolder jsPc;
        protected PlaceHolder jsPc1;
        protected PlaceHolder jsPc2;
        protected PlaceHolder jsPc3;
        protected PlaceHolder jsPc4;
        protected PlaceHolder jsPc5;
        protected PlaceHolder jsPc6;
        protected PlaceHolder jsPc7;
        protected PlaceHolder jsPc8;
        protected HtmlInputButton btnSave1;
        protected HtmlInputButton Button1;

        /// <summary>
        /// Runs on every request but builds data only when IsPostBack is false. On a postback none
        /// of the query fields are read and setData is not called, so no rows are appended.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers both page types with AjaxPro so client script can reach their AjaxPro
            // methods; this sits before the postback check and so runs on every request.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ExcellentInfo));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(NegativeInfo));
            if (!IsPostBack)
            {
                #region 加载数据
                // Read first, because the branch below uses it to choose which session key
                // supplies the user id.
                this.jumpType = PublicFuction.CNullToStr(Request.QueryString["jumptype"]);
                string UserID = HelpFunction.DecodeBase64("utf-8", Request.QueryString["UserID"]);
                // Both branches replace the value decoded from the UserID query parameter, so the
                // id used from here on comes from session. With ?jumptype=web it is
                // Session["UserID"]; with any other or missing jumptype it is
                // Session["WEBUserID"].
                if (this.jumpType.Equals("web"))
                {
                    UserID = PublicFuction.CNullToStr(Session["UserID"]);
                }
                else
                {
                    UserID = PublicFuction.CNullToStr(Session["WEBUserID"]);
                }
                // Copies the local into the field of the same name; inside this method the local
                // hides the field.
                this.UserID = UserID;
                // developId, type, viewType and origin are Base64-decoded as UTF-8, while
                // resourceID is taken as plain text.
                this.developId = HelpFunction.DecodeBase64("utf-8", Request.QueryString["developId"]);
                this.Type = HelpFunction.DecodeBase64("utf-8", Request.QueryString["type"]);
                this.resourceID = PublicFuction.CNullToStr(Request.QueryString["resourceID"]);
                this.viewType = HelpFunction.DecodeBase64("utf-8", Request.QueryString["viewType"]);
                this.origin = HelpFunction.DecodeBase64("utf-8", Request.QueryString["origin"]);
                RegisterCreditInfo rci = new RegisterCreditInfo();

                //获取"一级扣分类型"列表
                dtType = rci.findByParentCode("01");
                // Loaded once per first request, alongside dtType.
                dtValue1 = spv.findByType("10400535");

                // The parameter value is converted to an int before it is stored in isshow.
                isshow = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("10405022", "1"));
                // Must run before setData, because every section's final-score test calls
                // RoleID.Contains.
                RoleID = new CompanyDeveloperInfo().GetRoleID(UserID);
                // Called only after developId, Type, origin and RoleID are set, since each
                // section's query and column choices read them.
                setData();
                #region 生成HTML代码
                // HttpRequest's indexer searches the query string, form, cookies and server
                // variables, so a View value in any of them hides all nine button sets.
                if (Request["View"] == null)
                {
                    // Buttons render only in plain edit mode: an empty Type and a viewType other
                    // than "1". For example, a type parameter that decodes to "update" gives Type
                    // "update", so every BTN string stays empty.
                    if (Type == "" && viewType != "1")
                    {
                        // Each BTN string pairs an icon and a label for add and another pair for
                        // delete. Both elements of a pair carry the same onclick, so clicking
                        // either does the same thing.
                        BTN += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" style=\"margin-left:40px;cursor:pointer;\" alt=''  onclick=\"addRow11(LessonTable,1);\" />";
                        BTN += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"addRow11(LessonTable,1);\">&nbsp;新增&nbsp;&nbsp;</span>";
                        // Delete first asks isdel(), and only on true calls deleteRow with
                        // check_type1, the checkbox name setData gives this table's rows. Renaming
                        // one side without the other breaks deletion.
                        BTN += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;\"  onclick=\"javascript: if (isdel()) { deleteRow('check_type1', LessonTable); }\"  />";
                        BTN += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type1', LessonTable); }\" >&nbsp;删除&nbsp;</span>";

                        // The second argument of addRow11 is the detail type, 2 here. This matches
                        // the type2_ field prefix and the DetailType value 02 that setData writes
                        // for rendered rows.
                        BTN1 += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" alt='' style=\"margin-left:40px;cursor:pointer;vertical-align:top\" onclick=\"addRow11(LessonTable1,2);\" />";
                        BTN1 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;vertical-align:top\" onclick=\"addRow11(LessonTable1,2);\">&nbsp;新增&nbsp;&nbsp;</span>";
                        BTN1 += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;vertical-align:top;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type2', LessonTable1); }\"  />";
                        BTN1 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;vertical-align:top;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type2', LessonTable1); }\" >&nbsp;删除&nbsp;</span>";

                        // LessonTable2 pairs with detail type 3, checkbox name check_type3 and
                        // placeholder jsPc2.
                        BTN2 += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" style=\"margin-left:40px;cursor:pointer;\" alt=''  onclick=\"addRow11(LessonTable2,3);\" />";
                        BTN2 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"addRow11(LessonTable2,3);\">&nbsp;新增&nbsp;&nbsp;</span>";
                        BTN2 += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;\"  onclick=\"javascript: if (isdel()) { deleteRow('check_type3', LessonTable2); }\"  />";
                        BTN2 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type3', LessonTable2); }\" >&nbsp;删除&nbsp;</span>";

                        // LessonTable3 pairs with type 4 and check_type4; setData fills jsPc3 for
                        // the same type.
                        BTN3 += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" style=\"margin-left:40px;cursor:pointer;\" alt=''  onclick=\"addRow11(LessonTable3,4);\" />";
                        BTN3 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"addRow11(LessonTable3,4);\">&nbsp;新增&nbsp;&nbsp;</span>";
                        BTN3 += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;\"  onclick=\"javascript: if (isdel()) { deleteRow('check_type4', LessonTable3); }\"  />";
                        BTN3 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type4', LessonTable3); }\" >&nbsp;删除&nbsp;</span>";

                        // BTN4 adds vertical-align:top, as BTN1 and BTN8 do. Otherwise the nine
                        // strings differ only in table name, type number and checkbox name.
                        BTN4 += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" alt='' style=\"margin-left:40px;cursor:pointer;vertical-align:top\" onclick=\"addRow11(LessonTable4,5);\" />";
                        BTN4 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;vertical-align:top\" onclick=\"addRow11(LessonTable4,5);\">&nbsp;新增&nbsp;&nbsp;</span>";
                        BTN4 += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;vertical-align:top;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type5', LessonTable4); }\"  />";
                        BTN4 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;vertical-align:top\" onclick=\"javascript: if (isdel()) { deleteRow('check_type5', LessonTable4); }\" >&nbsp;删除&nbsp;</span>";

                        // LessonTable5, detail type 6, checkbox check_type6.
                        BTN5 += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" style=\"margin-left:40px;cursor:pointer;\" alt=''  onclick=\"addRow11(LessonTable5,6);\" />";
                        BTN5 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"addRow11(LessonTable5,6);\">&nbsp;新增&nbsp;&nbsp;</span>";
                        BTN5 += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;\"  onclick=\"javascript: if (isdel()) { deleteRow('check_type6', LessonTable5); }\"  />";
                        BTN5 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type6', LessonTable5); }\" >&nbsp;删除&nbsp;</span>";

                        // LessonTable6, detail type 7, checkbox check_type7.
                        BTN6 += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" style=\"margin-left:40px;cursor:pointer;\" alt=''  onclick=\"addRow11(LessonTable6,7);\" />";
                        BTN6 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"addRow11(LessonTable6,7);\">&nbsp;新增&nbsp;&nbsp;</span>";
                        BTN6 += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;\"  onclick=\"javascript: if (isdel()) { deleteRow('check_type7', LessonTable6); }\"  />";
                        BTN6 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type7', LessonTable6); }\" >&nbsp;删除&nbsp;</span>";

                        // LessonTable7, detail type 8, checkbox check_type8.
                        BTN7 += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" style=\"margin-left:40px;cursor:pointer;\" alt=''  onclick=\"addRow11(LessonTable7,8);\" />";
                        BTN7 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"addRow11(LessonTable7,8);\">&nbsp;新增&nbsp;&nbsp;</span>";
                        BTN7 += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;\"  onclick=\"javascript: if (isdel()) { deleteRow('check_type8', LessonTable7); }\"  />";
                        BTN7 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type8', LessonTable7); }\" >&nbsp;删除&nbsp;</span>";

                        // Last set: LessonTable8, detail type 9 and checkbox check_type9, matching
                        // jsPc8 in setData.
                        BTN8 += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" style=\"margin-left:40px;cursor:pointer;vertical-align:top;\" alt=''  onclick=\"addRow11(LessonTable8,9);\" />";
                        BTN8 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;vertical-align:top;\" onclick=\"addRow11(LessonTable8,9);\">&nbsp;新增&nbsp;&nbsp;</span>";
                        BTN8 += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;vertical-align:top;\"  onclick=\"javascript: if (isdel()) { deleteRow('check_type9', LessonTable8); }\"  />";
                        BTN8 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;vertical-align:top;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type9', LessonTable8); }\" >&nbsp;删除&nbsp;</span>";
                    }
                }
                #endregion

                #endregion
            }
        }

        /// <summary>
        /// Builds the nine row sets by string concatenation into LiteralControl children. The
        /// sections are copies that vary only in DetailType (1 to 9), placeholder, typeN_ field
        /// prefix, checkbox name and hint label, so a change to the column layout has to be
        /// repeated in all nine.
        /// </summary>
        protected void setData()
        {
            // Doubles each single quote so the id stays inside the quoted literal of the filter
            // text passed to QueryNegativeInfo; a null developId becomes an empty string. Example:
            // ab'c becomes ab''c. The result is computed once and reused by all nine queries.
            string safeDevelopId = (developId ?? string.Empty).Replace("'", "''");

            // The filter fragment, which begins with " and", limits rows to Type 0, DetailType 1
            // and this project. The other eight queries differ only in the DetailType number.
            DataTable dt = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and A.DetailType=1 and a.developId = '" + safeDevelopId + "'");
            // A null or empty result renders nothing for this type, not even the rowindex1 script.
            if (dt != null && dt.Rows.Count > 0)
            {
                // num always equals i, starting at 0 and rising by one per row, and it builds the
                // typeN_num_ names of every field. Example: three rows give type1_0_, type1_1_ and
                // type1_2_.
                int num = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    #region
                    // Rows are opened and closed as separate fragments, so each branch below must
                    // append whole cells or the row structure shifts.
                    jsPc.Controls.Add(new LiteralControl("<tr>"));
                    // The name check_type1 is what BTN's deleteRow call targets; the checkbox
                    // value is the row number num.
                    jsPc.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type1' id='check_type1' value=" + num + ">"));
                    // Every row posts a hidden Type of 00 and a DetailType of 01 under the shared
                    // names Type and DetailType. A form post therefore carries one entry of each
                    // per rendered row, in page order.
                    jsPc.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type1_" + num + "_Type'>"));
                    jsPc.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='01' id='type1_" + num + "_DetailType'></div></td>"));

                    // The date is formatted yyyy-MM-dd, the same format the WdatePicker opens
                    // with, so a loaded date and a newly picked date share one shape.
                    jsPc.Controls.Add(new LiteralControl("<td><input onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='type1_" + num + "_AppearDate' id='type1_" + num + "_AppearDate' value='" + PublicFuction.CNullToDate(dt.Rows[i]["AppearDate"], "yyyy-MM-dd") + "' style='width:98%;height:25px;line-height:18px;'></td>"));
                    // HtmlText encodes the value for both the attribute and the body. The text
                    // between the tags is what a textarea shows and posts.
                    jsPc.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type1_" + num + "_CertificateNo' id='type1_" + num + "_CertificateNo' value='" + HtmlText(dt.Rows[i]["CertificateNo"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt.Rows[i]["CertificateNo"]) + "</textarea></div></td>"));

                    // Froms gets the same encoding and 50-character maxlength as CertificateNo.
                    jsPc.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type1_" + num + "_Froms' id='type1_" + num + "_Froms' value='" + HtmlText(dt.Rows[i]["Froms"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt.Rows[i]["Froms"]) + "</textarea></div></td>"));


                    // Remark allows 150 characters and writes its text only between the tags.
                    jsPc.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type1_" + num + "_Remark' id='type1_" + num + "_Remark'  style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' overflow='auto' maxlength='150'>" + HtmlText(dt.Rows[i]["Remark"]) + "</textarea></div></td>"));
                    // Any origin other than "zhoushanPlatform", including empty, gets the upload
                    // cell; that one origin gets the FileUrl download box.
                    if (origin != "zhoushanPlatform")
                    {
                        string FileID = "";
                        SystemFile sfile = new SystemFile();
                        // A stored FileID that prints as "" (DBNull does) or as "0" is replaced by
                        // a new id from sfile.getFileId(), so the upload control is bound to some
                        // id. Any other stored id is kept.
                        FileID = (dt.Rows[i]["FileID"].ToString() == "" || dt.Rows[i]["FileID"].ToString() == "0") ? PublicFuction.CNullToStr(sfile.getFileId()) : dt.Rows[i]["FileID"].ToString();
                        // Listing markup for the files under that id, inserted unchanged before
                        // the progress div.
                        string fileDis = sfile.GetEditList(PublicFuction.CNullToInt64(FileID));
                        jsPc.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='type1_" + num + "_FileID' id='type1_" + num + "_FileID' value='" + FileID + "' /><span id='BtnUpLoad1_" + num + "'></span>" + fileDis + "<div id='fsUploadProgress1_" + num + "'></div><script type=\"text/javascript\">new ns_swfupload({ ID: \"BtnUpLoad1_" + num + "\", UploadProgress: \"fsUploadProgress1_" + num + "\", Path: \"\\\\SelraTra\\\\upload\\\\user\\\\\", FileID: " + PublicFuction.CNullToInt64(FileID) + ", Encrypt: false });</script><div></td>"));
                                   
                    }
                    else
                    {
                        // The shown value is the text after the last slash. Example:
                        // a/b/report.pdf splits into a, b and report.pdf and shows report.pdf; an
                        // empty url splits into one empty piece and shows nothing.
                        string fileUrl = dt.Rows[i]["FileUrl"].ToString();
                        // The url is JavaScript-string-encoded first and HTML-encoded second,
                        // because it sits inside a JS string inside an HTML attribute. The browser
                        // removes the HTML layer before it runs the handler.
                        jsPc.Controls.Add(new LiteralControl("<td><div><input class='specialUrl' type='text' name='type1_" + num + "_FileUrl'  id='type1_" + num + "_FileUrl' data-url='" + HtmlText(fileUrl) + "'  value='" + HtmlText(fileUrl.Split('/')[fileUrl.Split('/').Length - 1]) + "' onclick='downLoadFile(\"" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(fileUrl)) + "\")' /></div></td>"));

                    }
                    // NegativeScore is concatenated without encoding, so a DBNull cell renders as
                    // an empty value; the leading dash is display text only.
                    jsPc.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type1_" + num + "_NegativeScore' id='type1_" + num + "_NegativeScore' value='" + dt.Rows[i]["NegativeScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;' maxlength='50'>"));
                    // Fixed hint text. Nothing in this class computes scores from it, and
                    // different sections show different figures.
                    jsPc.Controls.Add(new LiteralControl("<p style='text-align:center;color: rgb(166, 166, 166);'><Label>核实一次扣除30分</Label></p></div></td>"));                        

                    #region 初核
                    // First-audit cells appear on every row for finalCheck and totalFirstCheck.
                    // For update they appear only when status is 2, 3, 5, 6 or 7 and this row
                    // already has a FirstAuditScore. Example: update, status 6 and an empty
                    // FirstAuditScore give no first-audit cells.
                    if (Type == "finalCheck" || Type == "totalFirstCheck" || (Type.Equals("update") && (status.Equals("2") || status.Equals("3") || status.Equals("5") || status.Equals("6") || status.Equals("7")) && !string.IsNullOrEmpty(dt.Rows[i]["FirstAuditScore"].ToString())))
                    {
                        // This hidden input has an id but no name, so the form does not submit it;
                        // only script can reach it.
                        jsPc.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='type1_" + num + "_FirstAudit' value='1,0' />"));
                        // Equals(1) on the boxed cell is true only when it holds an Int32 of 1. A
                        // DBNull, a string or another numeric type leaves the radio unchecked.
                        // Both radios share one name, so at most one value posts.
                        jsPc.Controls.Add(new LiteralControl("<p><input type='radio' name='type1_" + num + "_FirstAudit' id='type1_" + num + "_FirstAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type1_" + num + "_FirstAudit_1'>通过</label></p>"));
                        jsPc.Controls.Add(new LiteralControl("<p><input type='radio' name='type1_" + num + "_FirstAudit' id='type1_" + num + "_FirstAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type1_" + num + "_FirstAudit_2'>未通过</label></p></div></td>"));

                        // Prefilled with the stored first-audit score, unencoded like
                        // NegativeScore.
                        jsPc.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type1_" + num + "_FirstAuditScore' id='type1_" + num + "_FirstAuditScore' value='" + dt.Rows[i]["FirstAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    #endregion

                    #region 复核
                    //二级核对，二级核分
                    if (Type == "finalCheck" || (Type.Equals("update") && (status.Equals("3") || status.Equals("5") || status.Equals("7")) && !string.IsNullOrEmpty(dt.Rows[i]["SecondAuditScore"].ToString())))
                    {
                        // Second-audit cells appear on every row for finalCheck. For update they
                        // appear only when status is 3, 5 or 7 and SecondAuditScore is non-empty.
                        // totalFirstCheck never gets here, so that mode shows first-audit cells
                        // alone.
                        jsPc.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='type1_" + num + "_SecondAudit' value='1,0' />"));
                        // When neither second-audit field holds anything, the radios and score are
                        // seeded from the first audit. Under update, the outer test already
                        // required SecondAuditScore.ToString() to be non-empty, so this seeding
                        // serves finalCheck rows.
                        if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dt.Rows[i]["SecondAudit"]))) //如果数据表中核查和核分数字段的数据为空，则关联初核分数，初核结果
                        {
                            // Seeded from FirstAudit: a stored first result of 1 pre-checks 通过 in
                            // the second-audit group.
                            jsPc.Controls.Add(new LiteralControl("<p><input type='radio' name='type1_" + num + "_SecondAudit' id='type1_" + num + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type1_" + num + "_SecondAudit_1'>通过</label></p>"));
                            jsPc.Controls.Add(new LiteralControl("<p><input type='radio' name='type1_" + num + "_SecondAudit' id='type1_" + num + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type1_" + num + "_SecondAudit_2'>未通过</label></p></div></td>"));
                            // The score is seeded from FirstAuditScore. Example: a first score of
                            // 30 with no second data gives a second-audit input of 30 that the
                            // reviewer can change.
                            jsPc.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type1_" + num + "_SecondAuditScore' id='type1_" + num + "_SecondAuditScore' value='" + dt.Rows[i]["FirstAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                        else //若不为空，则原数据显示
                        {
                            // Stored second-audit data is used once either field has content. A
                            // row with a score but an empty result shows the score with neither
                            // radio checked.
                            jsPc.Controls.Add(new LiteralControl("<p><input type='radio' name='type1_" + num + "_SecondAudit' id='type1_" + num + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt.Rows[i]["SecondAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type1_" + num + "_SecondAudit_1'>通过</label></p>"));
                            jsPc.Controls.Add(new LiteralControl("<p><input type='radio' name='type1_" + num + "_SecondAudit' id='type1_" + num + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt.Rows[i]["SecondAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type1_" + num + "_SecondAudit_2'>未通过</label></p></div></td>"));
                            // Shows the stored SecondAuditScore as is.
                            jsPc.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type1_" + num + "_SecondAuditScore' id='type1_" + num + "_SecondAuditScore' value='" + dt.Rows[i]["SecondAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                    }
                    #endregion

                    #region 修改

                    // The final-score column needs all three: update mode, a role list holding
                    // "1", and project status 5. RoleID.Contains is LINQ's whole-element string
                    // match.
                    if (Type == "update" && RoleID.Contains("1") && status.Equals("5"))
                    {
                        // An empty FinalAuditScore is seeded from SecondAuditScore. Example: a
                        // second score of 20 with no final score shows 20.
                        if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt.Rows[i]["FinalAuditScore"])))
                        {
                            jsPc.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type1_" + num + "_FinalAuditScore' id='type1_" + num + "_FinalAuditScore' value='" + dt.Rows[i]["SecondAuditScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                        else
                        {
                            // Once a final score exists, it is shown as stored.
                            jsPc.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type1_" + num + "_FinalAuditScore' id='type1_" + num + "_FinalAuditScore' value='" + dt.Rows[i]["FinalAuditScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                    }
                    #endregion
                    // Closes the row whichever optional cells were added, so rows can differ in
                    // cell count depending on mode and data.
                    jsPc.Controls.Add(new LiteralControl("</tr>"));
                    // Advanced only after the row is complete, so every id and name in one row
                    // shares the same num.
                    num++;
                    #endregion
                }
                // Writes the row count as a quoted string into the script variable rowindex1, e.g.
                // rowindex1='3' after three rows.
                jsPc.Controls.Add(new LiteralControl("<script>rowindex1='" + num + "';</script>"));
            }

            // Same filter shape with DetailType=2, reusing the escaped id.
            DataTable dt1 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and A.DetailType=2 and a.developId = '" + safeDevelopId + "'");
            // An empty result leaves jsPc1 without rows or script.
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                // The counter restarts at 0 in each section. type2_0_ names still differ from
                // type1_0_ names because the prefix digit changes.
                int num = 0;
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    #region 一级扣分项
                    // Rows go to jsPc1, one step behind the type number: jsPc1 holds DetailType 2.
                    jsPc1.Controls.Add(new LiteralControl("<tr>"));
                    // check_type2 matches the deleteRow call in BTN1.
                    jsPc1.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type2' id='check_type2' value=" + num + ">"));
                    jsPc1.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type2_" + num + "_Type'>"));
                    // The hidden DetailType is the zero-padded 02, while the query filter uses the
                    // plain number 2.
                    jsPc1.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='02' id='type2_" + num + "_DetailType'></div></td>"));

                    // Same yyyy-MM-dd convention as section 1.
                    jsPc1.Controls.Add(new LiteralControl("<td><input onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='type2_" + num + "_AppearDate' id='type2_" + num + "_AppearDate' value='" + PublicFuction.CNullToDate(dt1.Rows[i]["AppearDate"], "yyyy-MM-dd") + "' style='width:98%;height:25px;line-height:18px;'></td>"));
                    jsPc1.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type2_" + num + "_CertificateNo' id='type2_" + num + "_CertificateNo' value='" + HtmlText(dt1.Rows[i]["CertificateNo"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt1.Rows[i]["CertificateNo"]) + "</textarea></div></td>"));

                    jsPc1.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type2_" + num + "_Froms' id='type2_" + num + "_Froms' value='" + HtmlText(dt1.Rows[i]["Froms"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt1.Rows[i]["Froms"]) + "</textarea></div></td>"));

                    // Remark is again capped at 150 characters and filled only through the body.
                    jsPc1.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type2_" + num + "_Remark' id='type2_" + num + "_Remark'  style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' overflow='auto'  maxlength='150'>" + HtmlText(dt1.Rows[i]["Remark"]) + "</textarea></div></td>"));
                    // Same origin split as section 1; the string test is exact and case-sensitive.
                    if (origin != "zhoushanPlatform")
                    {
                        string FileID = "";
                        SystemFile sfile = new SystemFile();
                        // A stored 0 or an empty cell triggers a fresh id. Example: a cell holding
                        // 0 gets a new id from getFileId, while a cell holding 1234 keeps 1234.
                        FileID = (dt1.Rows[i]["FileID"].ToString() == "" || dt1.Rows[i]["FileID"].ToString() == "0") ? PublicFuction.CNullToStr(sfile.getFileId()) : dt1.Rows[i]["FileID"].ToString();
                        string fileDis = sfile.GetEditList(PublicFuction.CNullToInt64(FileID));
                        // Upload element ids use the digit 2: BtnUpLoad2_num and
                        // fsUploadProgress2_num.
                        jsPc1.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='type2_" + num + "_FileID' id='type2_" + num + "_FileID' value='" + FileID + "' /><span id='BtnUpLoad2_" + num + "'></span>" + fileDis + "<div id='fsUploadProgress2_" + num + "'></div><script type=\"text/javascript\">new ns_swfupload({ ID: \"BtnUpLoad2_" + num + "\", UploadProgress: \"fsUploadProgress2_" + num + "\", Path: \"\\\\SelraTra\\\\upload\\\\user\\\\\", FileID: " + PublicFuction.CNullToInt64(FileID) + ", Encrypt: false });</script><div></td>"));
                                
                    }
                    else
                    {
                        string fileUrl = dt1.Rows[i]["FileUrl"].ToString();
                        // For a url with no slash, such as report.pdf, Split gives one piece and
                        // the whole string is shown.
                        jsPc1.Controls.Add(new LiteralControl("<td><div><input class='specialUrl' type='text' name='type2_" + num + "_FileUrl'  id='type2_" + num + "_FileUrl' data-url='" + HtmlText(fileUrl) + "'  value='" + HtmlText(fileUrl.Split('/')[fileUrl.Split('/').Length - 1]) + "' onclick='downLoadFile(\"" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(fileUrl)) + "\")' /></div></td>"));

                    }
                   
                    // Score cell for type 2, taken straight from NegativeScore.
                    jsPc1.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type2_" + num + "_NegativeScore' id='type2_" + num + "_NegativeScore' value='" + dt1.Rows[i]["NegativeScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;' maxlength='50'>"));
                    // Same hint text as section 1.
                    jsPc1.Controls.Add(new LiteralControl("<p style='text-align:center;color: rgb(166, 166, 166);'><Label>核实一次扣除30分</Label></p></div></td>"));


                    #region 初核
                    // Same first-audit test as section 1, applied to dt1's FirstAuditScore.
                    // Example: finalCheck with an empty FirstAuditScore still shows the column,
                    // with no radio checked and an empty score.
                    if (Type == "finalCheck" || Type == "totalFirstCheck" || (Type.Equals("update") && (status.Equals("2") || status.Equals("3") || status.Equals("5") || status.Equals("6") || status.Equals("7")) && !string.IsNullOrEmpty(dt1.Rows[i]["FirstAuditScore"].ToString())))
                    {
                        // Unsubmitted hidden holder, as in section 1.
                        jsPc1.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='type2_" + num + "_FirstAudit' value='1,0' />"));
                        // A FirstAudit of 1 checks 通过, 0 checks 未通过 on the next radio, and
                        // anything else checks neither.
                        jsPc1.Controls.Add(new LiteralControl("<p><input type='radio' name='type2_" + num + "_FirstAudit' id='type2_" + num + "_FirstAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt1.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type2_" + num + "_FirstAudit_1'>通过</label></p>"));
                        jsPc1.Controls.Add(new LiteralControl("<p><input type='radio' name='type2_" + num + "_FirstAudit' id='type2_" + num + "_FirstAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt1.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type2_" + num + "_FirstAudit_2'>未通过</label></p></div></td>"));

                        jsPc1.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type2_" + num + "_FirstAuditScore' id='type2_" + num + "_FirstAuditScore' value='" + dt1.Rows[i]["FirstAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    #endregion

                    #region 复核
                    //二级核对，二级核分
                    if (Type == "finalCheck" || (Type.Equals("update") && (status.Equals("3") || status.Equals("5") || status.Equals("7")) && !string.IsNullOrEmpty(dt1.Rows[i]["SecondAuditScore"].ToString())))
                    {
                        // Second-audit column for type 2, under the same status set of 3, 5 and 7.
                        jsPc1.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='type2_" + num + "_SecondAudit' value='1,0' />"));
                        // Seeding needs both SecondAuditScore and SecondAudit to be empty; a
                        // single filled field is enough to show stored data.
                        if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt1.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dt1.Rows[i]["SecondAudit"]))) //如果数据表中核查和核分数字段的数据为空，则关联初核分数，初核结果
                        {
                            jsPc1.Controls.Add(new LiteralControl("<p><input type='radio' name='type2_" + num + "_SecondAudit' id='type2_" + num + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt1.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type2_" + num + "_SecondAudit_1'>通过</label></p>"));
                            jsPc1.Controls.Add(new LiteralControl("<p><input type='radio' name='type2_" + num + "_SecondAudit' id='type2_" + num + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt1.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type2_" + num + "_SecondAudit_2'>未通过</label></p></div></td>"));
                            // The score is seeded from FirstAuditScore.
                            jsPc1.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type2_" + num + "_SecondAuditScore' id='type2_" + num + "_SecondAuditScore' value='" + dt1.Rows[i]["FirstAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                        else //若不为空，则原数据显示
                        {
                            jsPc1.Controls.Add(new LiteralControl("<p><input type='radio' name='type2_" + num + "_SecondAudit' id='type2_" + num + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt1.Rows[i]["SecondAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type2_" + num + "_SecondAudit_1'>通过</label></p>"));
                            jsPc1.Controls.Add(new LiteralControl("<p><input type='radio' name='type2_" + num + "_SecondAudit' id='type2_" + num + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt1.Rows[i]["SecondAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type2_" + num + "_SecondAudit_2'>未通过</label></p></div></td>"));
                            // Shows the stored second score.
                            jsPc1.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type2_" + num + "_SecondAuditScore' id='type2_" + num + "_SecondAuditScore' value='" + dt1.Rows[i]["SecondAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                    }
                    #endregion

                    #region 修改

                    // Final column under the same three-part test.
                    if (Type == "update" && RoleID.Contains("1") && status.Equals("5"))
                    {
                        if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt1.Rows[i]["FinalAuditScore"])))
                        {
                            // Seeded from SecondAuditScore when no final score is stored.
                            jsPc1.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type2_" + num + "_FinalAuditScore' id='type2_" + num + "_FinalAuditScore' value='" + dt1.Rows[i]["SecondAuditScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                        else
                        {
                            jsPc1.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type2_" + num + "_FinalAuditScore' id='type2_" + num + "_FinalAuditScore' value='" + dt1.Rows[i]["FinalAuditScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                    }
                    #endregion
                    // Row closed after any final cell.
                    jsPc1.Controls.Add(new LiteralControl("</tr>"));
                    num++;
                    #endregion
                }
                // The count for type 2 is written to rowindex1 after jsPc1's rows.
                jsPc1.Controls.Add(new LiteralControl("<script>rowindex1='" + num + "';</script>"));
            }

            // DetailType=3 rows for jsPc2.
            DataTable dt2 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and A.DetailType=3 and a.developId = '" + safeDevelopId + "'");
            if (dt2 != null && dt2.Rows.Count > 0)
            {
                // num mirrors i: two rows produce type3_0_ and type3_1_ and end with
                // rowindex1='2'.
                int num = 0;
                for (int i = 0; i < dt2.Rows.Count; i++)
                {
                    #region 二级扣分项
                    jsPc2.Controls.Add(new LiteralControl("<tr>"));
                    // check_type3 pairs with BTN2's delete handler.
                    jsPc2.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type3' id='check_type3' value=" + num + ">"));
                    jsPc2.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type3_" + num + "_Type'>"));
                    // Hidden DetailType 03 posts with each row.
                    jsPc2.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='03' id='type3_" + num + "_DetailType'></div></td>"));

                    // Date in the same format as the picker.
                    jsPc2.Controls.Add(new LiteralControl("<td><input onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='type3_" + num + "_AppearDate' id='type3_" + num + "_AppearDate' value='" + PublicFuction.CNullToDate(dt2.Rows[i]["AppearDate"], "yyyy-MM-dd") + "' style='width:98%;height:25px;line-height:18px;'></td>"));
                    jsPc2.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type3_" + num + "_CertificateNo' id='type3_" + num + "_CertificateNo' value='" + HtmlText(dt2.Rows[i]["CertificateNo"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt2.Rows[i]["CertificateNo"]) + "</textarea></div></td>"));

                    jsPc2.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type3_" + num + "_Froms' id='type3_" + num + "_Froms' value='" + HtmlText(dt2.Rows[i]["Froms"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt2.Rows[i]["Froms"]) + "</textarea></div></td>"));

                    jsPc2.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type3_" + num + "_Remark' id='type3_" + num + "_Remark'  style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' overflow='auto' maxlength='150'>" + HtmlText(dt2.Rows[i]["Remark"]) + "</textarea></div></td>"));
                    // Upload or link cell chosen by origin, as in the other sections.
                    if (origin != "zhoushanPlatform")
                    {
                        string FileID = "";
                        SystemFile sfile = new SystemFile();
                        // The FileID test compares strings, so only an exact "" or "0" counts as
                        // missing. A value such as "00" is kept and passed on.
                        FileID = (dt2.Rows[i]["FileID"].ToString() == "" || dt2.Rows[i]["FileID"].ToString() == "0") ? PublicFuction.CNullToStr(sfile.getFileId()) : dt2.Rows[i]["FileID"].ToString();
                        string fileDis = sfile.GetEditList(PublicFuction.CNullToInt64(FileID));
                        // Uploader wired to BtnUpLoad3_num, with Encrypt set to false.
                        jsPc2.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='type3_" + num + "_FileID' id='type3_" + num + "_FileID' value='" + FileID + "' /><span id='BtnUpLoad3_" + num + "'></span>" + fileDis + "<div id='fsUploadProgress3_" + num + "'></div><script type=\"text/javascript\">new ns_swfupload({ ID: \"BtnUpLoad3_" + num + "\", UploadProgress: \"fsUploadProgress3_" + num + "\", Path: \"\\\\SelraTra\\\\upload\\\\user\\\\\", FileID: " + PublicFuction.CNullToInt64(FileID) + ", Encrypt: false });</script><div></td>"));
                                
                    }
                    else
                    {
                        string fileUrl = dt2.Rows[i]["FileUrl"].ToString();
                        // A trailing slash, as in a/b/, yields an empty last piece and an empty
                        // shown value, while data-url still holds the full url.
                        jsPc2.Controls.Add(new LiteralControl("<td><div><input class='specialUrl' type='text' name='type3_" + num + "_FileUrl'  id='type3_" + num + "_FileUrl' data-url='" + HtmlText(fileUrl) + "'  value='" + HtmlText(fileUrl.Split('/')[fileUrl.Split('/').Length - 1]) + "' onclick='downLoadFile(\"" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(fileUrl)) + "\")' /></div></td>"));

                    }
                    
                    // Negative score for type 3, written unencoded.
                    jsPc2.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type3_" + num + "_NegativeScore' id='type3_" + num + "_NegativeScore' value='" + dt2.Rows[i]["NegativeScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;' maxlength='50'>"));
                    // Hint label only.
                    jsPc2.Controls.Add(new LiteralControl("<p style='text-align:center;color: rgb(166, 166, 166);'><Label>核实一次扣除30分</Label></p></div></td>"));

                    #region 初核
                    // First-audit test. Example: totalFirstCheck shows this column whatever the
                    // project status.
                    if (Type == "finalCheck" || Type == "totalFirstCheck" || (Type.Equals("update") && (status.Equals("2") || status.Equals("3") || status.Equals("5") || status.Equals("6") || status.Equals("7")) && !string.IsNullOrEmpty(dt2.Rows[i]["FirstAuditScore"].ToString())))
                    {
                        jsPc2.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='type3_" + num + "_FirstAudit' value='1,0' />"));
                        // Checked state depends on the cell holding an Int32 of 1.
                        jsPc2.Controls.Add(new LiteralControl("<p><input type='radio' name='type3_" + num + "_FirstAudit' id='type3_" + num + "_FirstAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt2.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type3_" + num + "_FirstAudit_1'>通过</label></p>"));
                        jsPc2.Controls.Add(new LiteralControl("<p><input type='radio' name='type3_" + num + "_FirstAudit' id='type3_" + num + "_FirstAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt2.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type3_" + num + "_FirstAudit_2'>未通过</label></p></div></td>"));

                        // Stored first score.
                        jsPc2.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type3_" + num + "_FirstAuditScore' id='type3_" + num + "_FirstAuditScore' value='" + dt2.Rows[i]["FirstAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    #endregion

                    #region 复核
                    //二级核对，二级核分
                    if (Type == "finalCheck" || (Type.Equals("update") && (status.Equals("3") || status.Equals("5") || status.Equals("7")) && !string.IsNullOrEmpty(dt2.Rows[i]["SecondAuditScore"].ToString())))
                    {
                        // Under update with status 2 or 6 this column stays hidden even when a
                        // SecondAuditScore is stored, because only 3, 5 and 7 qualify.
                        jsPc2.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='type3_" + num + "_SecondAudit' value='1,0' />"));
                        // Seeding applies only when both second-audit fields are empty.
                        if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt2.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dt2.Rows[i]["SecondAudit"]))) //如果数据表中核查和核分数字段的数据为空，则关联初核分数，初核结果
                        {
                            jsPc2.Controls.Add(new LiteralControl("<p><input type='radio' name='type3_" + num + "_SecondAudit' id='type3_" + num + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt2.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type3_" + num + "_SecondAudit_1'>通过</label></p>"));
                            jsPc2.Controls.Add(new LiteralControl("<p><input type='radio' name='type3_" + num + "_SecondAudit' id='type3_" + num + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt2.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type3_" + num + "_SecondAudit_2'>未通过</label></p></div></td>"));
                            // Example: FirstAudit 0 and FirstAuditScore 10 with no second data
                            // render 未通过 checked and 10 as the second score.
                            jsPc2.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type3_" + num + "_SecondAuditScore' id='type3_" + num + "_SecondAuditScore' value='" + dt2.Rows[i]["FirstAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                        else //若不为空，则原数据显示
                        {
                            jsPc2.Controls.Add(new LiteralControl("<p><input type='radio' name='type3_" + num + "_SecondAudit' id='type3_" + num + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt2.Rows[i]["SecondAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type3_" + num + "_SecondAudit_1'>通过</label></p>"));
                            jsPc2.Controls.Add(new LiteralControl("<p><input type='radio' name='type3_" + num + "_SecondAudit' id='type3_" + num + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt2.Rows[i]["SecondAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type3_" + num + "_SecondAudit_2'>未通过</label></p></div></td>"));
                            // Stored second score.
                            jsPc2.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type3_" + num + "_SecondAuditScore' id='type3_" + num + "_SecondAuditScore' value='" + dt2.Rows[i]["SecondAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                    }
                    #endregion

                    #region 修改

                    // Example: status 3 with role 1 gives no final column; only status 5 does.
                    if (Type == "update" && RoleID.Contains("1") && status.Equals("5"))
                    {
                        if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt2.Rows[i]["FinalAuditScore"])))
                        {
                            // Seeded from SecondAuditScore.
                            jsPc2.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type3_" + num + "_FinalAuditScore' id='type3_" + num + "_FinalAuditScore' value='" + dt2.Rows[i]["SecondAuditScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                        else
                        {
                            // Stored final score.
                            jsPc2.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type3_" + num + "_FinalAuditScore' id='type3_" + num + "_FinalAuditScore' value='" + dt2.Rows[i]["FinalAuditScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                    }
                    #endregion
                    // Ends the type-3 row.
                    jsPc2.Controls.Add(new LiteralControl("</tr>"));
                    num++;
                    #endregion
                }
                // Count for type 3 into rowindex1.
                jsPc2.Controls.Add(new LiteralControl("<script>rowindex1='" + num + "';</script>"));
            }

            // DetailType=4 rows for jsPc3.
            DataTable dt3 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and A.DetailType=4 and a.developId = '" + safeDevelopId + "'");
            if (dt3 != null && dt3.Rows.Count > 0)
            {
                // Row counter for type 4.
                int num = 0;
                for (int i = 0; i < dt3.Rows.Count; i++)
                {
                    #region 三级扣分项
                    jsPc3.Controls.Add(new LiteralControl("<tr>"));
                    // check_type4 pairs with BTN3's delete handler.
                    jsPc3.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type4' id='check_type4' value=" + num + ">"));
                    jsPc3.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type4_" + num + "_Type'>"));
                    // Hidden DetailType 04.
                    jsPc3.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='04' id='type4_" + num + "_DetailType'></div></td>"));

                    // Date formatted yyyy-MM-dd.
                    jsPc3.Controls.Add(new LiteralControl("<td><input onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='type4_" + num + "_AppearDate' id='type4_" + num + "_AppearDate' value='" + PublicFuction.CNullToDate(dt3.Rows[i]["AppearDate"], "yyyy-MM-dd") + "' style='width:98%;height:25px;line-height:18px;'></td>"));
                    // Certificate number, encoded and capped at 50 characters.
                    jsPc3.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type4_" + num + "_CertificateNo' id='type4_" + num + "_CertificateNo' value='" + HtmlText(dt3.Rows[i]["CertificateNo"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt3.Rows[i]["CertificateNo"]) + "</textarea></div></td>"));

                    jsPc3.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type4_" + num + "_Froms' id='type4_" + num + "_Froms' value='" + HtmlText(dt3.Rows[i]["Froms"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt3.Rows[i]["Froms"]) + "</textarea></div></td>"));

                    jsPc3.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type4_" + num + "_Remark' id='type4_" + num + "_Remark'  style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' overflow='auto' maxlength='150'>" + HtmlText(dt3.Rows[i]["Remark"]) + "</textarea></div></td>"));
                    // Origin decides between uploader and link.
                    if (origin != "zhoushanPlatform")
                    {
                        string FileID = "";
                        SystemFile sfile = new SystemFile();
                        // An empty or "0" id is replaced by getFileId's value; any other id is
                        // kept.
                        FileID = (dt3.Rows[i]["FileID"].ToString() == "" || dt3.Rows[i]["FileID"].ToString() == "0") ? PublicFuction.CNullToStr(sfile.getFileId()) : dt3.Rows[i]["FileID"].ToString();
                        string fileDis = sfile.GetEditList(PublicFuction.CNullToInt64(FileID));
                        // Uploader ids carry the digit 4.
                        jsPc3.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='type4_" + num + "_FileID' id='type4_" + num + "_FileID' value='" + FileID + "' /><span id='BtnUpLoad4_" + num + "'></span>" + fileDis + "<div id='fsUploadProgress4_" + num + "'></div><script type=\"text/javascript\">new ns_swfupload({ ID: \"BtnUpLoad4_" + num + "\", UploadProgress: \"fsUploadProgress4_" + num + "\", Path: \"\\\\SelraTra\\\\upload\\\\user\\\\\", FileID: " + PublicFuction.CNullToInt64(FileID) + ", Encrypt: false });</script><div></td>"));
                                
                    }
                    else
                    {
                        string fileUrl = dt3.Rows[i]["FileUrl"].ToString();
                        // Shows the last url segment and downloads the full url on click.
                        jsPc3.Controls.Add(new LiteralControl("<td><div><input class='specialUrl' type='text' name='type4_" + num + "_FileUrl'  id='type4_" + num + "_FileUrl' data-url='" + HtmlText(fileUrl) + "'  value='" + HtmlText(fileUrl.Split('/')[fileUrl.Split('/').Length - 1]) + "' onclick='downLoadFile(\"" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(fileUrl)) + "\")' /></div></td>"));

                    }
                    // Score for type 4.
                    jsPc3.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type4_" + num + "_NegativeScore' id='type4_" + num + "_NegativeScore' value='" + dt3.Rows[i]["NegativeScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;' maxlength='50'>"));
                    // The hint for this type reads 5 where sections 1 to 3 read 30; it is label
                    // text only.
                    jsPc3.Controls.Add(new LiteralControl("<p style='text-align:center;color: rgb(166, 166, 166);'><Label>核实一次扣除5分</Label></p></div></td>"));

                    #region 初核
                    // First-audit columns by mode, status and stored score.
                    if (Type == "finalCheck" || Type == "totalFirstCheck" || (Type.Equals("update") && (status.Equals("2") || status.Equals("3") || status.Equals("5") || status.Equals("6") || status.Equals("7")) && !string.IsNullOrEmpty(dt3.Rows[i]["FirstAuditScore"].ToString())))
                    {
                        jsPc3.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='type4_" + num + "_FirstAudit' value='1,0' />"));
                        // Radio state taken from FirstAudit.
                        jsPc3.Controls.Add(new LiteralControl("<p><input type='radio' name='type4_" + num + "_FirstAudit' id='type4_" + num + "_FirstAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt3.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type4_" + num + "_FirstAudit_1'>通过</label></p>"));
                        jsPc3.Controls.Add(new LiteralControl("<p><input type='radio' name='type4_" + num + "_FirstAudit' id='type4_" + num + "_FirstAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt3.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type4_" + num + "_FirstAudit_2'>未通过</label></p></div></td>"));

                        // Stored first score.
                        jsPc3.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type4_" + num + "_FirstAuditScore' id='type4_" + num + "_FirstAuditScore' value='" + dt3.Rows[i]["FirstAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    #endregion

                    #region 复核
                    //二级核对，二级核分
                    if (Type == "finalCheck" || (Type.Equals("update") && (status.Equals("3") || status.Equals("5") || status.Equals("7")) && !string.IsNullOrEmpty(dt3.Rows[i]["SecondAuditScore"].ToString())))
                    {
                        // Second-audit columns for finalCheck, or for update with status 3, 5 or 7
                        // and a stored second score.
                        jsPc3.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='type4_" + num + "_SecondAudit' value='1,0' />"));
                        // Seed from the first audit when both second fields are empty.
                        if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt3.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dt3.Rows[i]["SecondAudit"]))) //如果数据表中核查和核分数字段的数据为空，则关联初核分数，初核结果
                        {
                            jsPc3.Controls.Add(new LiteralControl("<p><input type='radio' name='type4_" + num + "_SecondAudit' id='type4_" + num + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt3.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type4_" + num + "_SecondAudit_1'>通过</label></p>"));
                            jsPc3.Controls.Add(new LiteralControl("<p><input type='radio' name='type4_" + num + "_SecondAudit' id='type4_" + num + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt3.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type4_" + num + "_SecondAudit_2'>未通过</label></p></div></td>"));
                            // Seeded score comes from FirstAuditScore.
                            jsPc3.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type4_" + num + "_SecondAuditScore' id='type4_" + num + "_SecondAuditScore' value='" + dt3.Rows[i]["FirstAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                        else //若不为空，则原数据显示
                        {
                            jsPc3.Controls.Add(new LiteralControl("<p><input type='radio' name='type4_" + num + "_SecondAudit' id='type4_" + num + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt3.Rows[i]["SecondAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type4_" + num + "_SecondAudit_1'>通过</label></p>"));
                            jsPc3.Controls.Add(new LiteralControl("<p><input type='radio' name='type4_" + num + "_SecondAudit' id='type4_" + num + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt3.Rows[i]["SecondAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type4_" + num + "_SecondAudit_2'>未通过</label></p></div></td>"));
                            // Stored second score.
                            jsPc3.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type4_" + num + "_SecondAuditScore' id='type4_" + num + "_SecondAuditScore' value='" + dt3.Rows[i]["SecondAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                    }
                    #endregion

                    #region 修改

                    // A RoleID holding only "10" does not match, because Contains compares whole
                    // elements and not substrings.
                    if (Type == "update" && RoleID.Contains("1") && status.Equals("5"))
                    {
                        if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt3.Rows[i]["FinalAuditScore"])))
                        {
                            // Seeded from SecondAuditScore.
                            jsPc3.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type4_" + num + "_FinalAuditScore' id='type4_" + num + "_FinalAuditScore' value='" + dt3.Rows[i]["SecondAuditScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                        else
                        {
                            // Stored final score.
                            jsPc3.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type4_" + num + "_FinalAuditScore' id='type4_" + num + "_FinalAuditScore' value='" + dt3.Rows[i]["FinalAuditScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                    }
                    #endregion
                    // Ends the type-4 row.
                    jsPc3.Controls.Add(new LiteralControl("</tr>"));
                    num++;
                    #endregion
                }
                // Count for type 4 into rowindex1.
                jsPc3.Controls.Add(new LiteralControl("<script>rowindex1='" + num + "';</script>"));
            }

            // DetailType=5 rows for jsPc4.
            DataTable dt4 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and A.DetailType=5 and a.developId = '" + safeDevelopId + "'");
            if (dt4 != null && dt4.Rows.Count > 0)
            {
                // Row counter for type 5.
                int num = 0;
                for (int i = 0; i < dt4.Rows.Count; i++)
                {
                    #region 四级扣分项
                    jsPc4.Controls.Add(new LiteralControl("<tr>"));
                    // check_type5 pairs with BTN4's delete handler.
                    jsPc4.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type5' id='check_type5' value=" + num + ">"));
                    jsPc4.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type5_" + num + "_Type'>"));
                    // Hidden DetailType 05.
                    jsPc4.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='05' id='type5_" + num + "_DetailType'></div></td>"));

                    // Date formatted for the picker.
                    jsPc4.Controls.Add(new LiteralControl("<td><input onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='type5_" + num + "_AppearDate' id='type5_" + num + "_AppearDate' value='" + PublicFuction.CNullToDate(dt4.Rows[i]["AppearDate"], "yyyy-MM-dd") + "' style='width:98%;height:25px;line-height:18px;'></td>"));
                    jsPc4.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type5_" + num + "_CertificateNo' id='type5_" + num + "_CertificateNo' value='" + HtmlText(dt4.Rows[i]["CertificateNo"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt4.Rows[i]["CertificateNo"]) + "</textarea></div></td>"));

                    jsPc4.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type5_" + num + "_Froms' id='type5_" + num + "_Froms' value='" + HtmlText(dt4.Rows[i]["Froms"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt4.Rows[i]["Froms"]) + "</textarea></div></td>"));

                    jsPc4.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type5_" + num + "_Remark' id='type5_" + num + "_Remark'  style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' overflow='auto' maxlength='150'>" + HtmlText(dt4.Rows[i]["Remark"]) + "</textarea></div></td>"));
                    // Origin split again.
                    if (origin != "zhoushanPlatform")
                    {
                        string FileID = "";
                        SystemFile sfile = new SystemFile();
                        // FileID reused or newly obtained, by the same rule as the other sections.
                        FileID = (dt4.Rows[i]["FileID"].ToString() == "" || dt4.Rows[i]["FileID"].ToString() == "0") ? PublicFuction.CNullToStr(sfile.getFileId()) : dt4.Rows[i]["FileID"].ToString();
                        string fileDis = sfile.GetEditList(PublicFuction.CNullToInt64(FileID));
                        // Uploader ids carry the digit 5.
                        jsPc4.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='type5_" + num + "_FileID' id='type5_" + num + "_FileID' value='" + FileID + "' /><span id='BtnUpLoad5_" + num + "'></span>" + fileDis + "<div id='fsUploadProgress5_" + num + "'></div><script type=\"text/javascript\">new ns_swfupload({ ID: \"BtnUpLoad5_" + num + "\", UploadProgress: \"fsUploadProgress5_" + num + "\", Path: \"\\\\SelraTra\\\\upload\\\\user\\\\\", FileID: " + PublicFuction.CNullToInt64(FileID) + ", Encrypt: false });</script><div></td>"));
                                
                    }
                    else
                    {
                        string fileUrl = dt4.Rows[i]["FileUrl"].ToString();
                        // Download box using the url's last segment.
                        jsPc4.Controls.Add(new LiteralControl("<td><div><input class='specialUrl' type='text' name='type5_" + num + "_FileUrl'  id='type5_" + num + "_FileUrl' data-url='" + HtmlText(fileUrl) + "'  value='" + HtmlText(fileUrl.Split('/')[fileUrl.Split('/').Length - 1]) + "' onclick='downLoadFile(\"" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(fileUrl)) + "\")' /></div></td>"));

                    }
                    // Score for type 5.
                    jsPc4.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type5_" + num + "_NegativeScore' id='type5_" + num + "_NegativeScore' value='" + dt4.Rows[i]["NegativeScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;' maxlength='50'>"));
                    // Hint label reading 5.
                    jsPc4.Controls.Add(new LiteralControl("<p style='text-align:center;color: rgb(166, 166, 166);'><Label>核实一次扣除5分</Label></p></div></td>"));

                    #region 初核
                    // First-audit test.
                    if (Type == "finalCheck" || Type == "totalFirstCheck" || (Type.Equals("update") && (status.Equals("2") || status.Equals("3") || status.Equals("5") || status.Equals("6") || status.Equals("7")) && !string.IsNullOrEmpty(dt4.Rows[i]["FirstAuditScore"].ToString())))
                    {
                        jsPc4.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='type5_" + num + "_FirstAudit' value='1,0' />"));
                        // FirstAudit 1 checks 通过.
                        jsPc4.Controls.Add(new LiteralControl("<p><input type='radio' name='type5_" + num + "_FirstAudit' id='type5_" + num + "_FirstAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt4.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type5_" + num + "_FirstAudit_1'>通过</label></p>"));
                        jsPc4.Controls.Add(new LiteralControl("<p><input type='radio' name='type5_" + num + "_FirstAudit' id='type5_" + num + "_FirstAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt4.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type5_" + num + "_FirstAudit_2'>未通过</label></p></div></td>"));

                        // Stored first score.
                        jsPc4.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type5_" + num + "_FirstAuditScore' id='type5_" + num + "_FirstAuditScore' value='" + dt4.Rows[i]["FirstAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    #endregion

                    #region 复核
                    //二级核对，二级核分
                    if (Type == "finalCheck" || (Type.Equals("update") && (status.Equals("3") || status.Equals("5") || status.Equals("7")) && !string.IsNullOrEmpty(dt4.Rows[i]["SecondAuditScore"].ToString())))
                    {
                        // Second-audit test.
                        jsPc4.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='type5_" + num + "_SecondAudit' value='1,0' />"));
                        // Seeding condition.
                        if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt4.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dt4.Rows[i]["SecondAudit"]))) //如果数据表中核查和核分数字段的数据为空，则关联初核分数，初核结果
                        {
                            jsPc4.Controls.Add(new LiteralControl("<p><input type='radio' name='type5_" + num + "_SecondAudit' id='type5_" + num + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt4.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type5_" + num + "_SecondAudit_1'>通过</label></p>"));
                            jsPc4.Controls.Add(new LiteralControl("<p><input type='radio' name='type5_" + num + "_SecondAudit' id='type5_" + num + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt4.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type5_" + num + "_SecondAudit_2'>未通过</label></p></div></td>"));
                            // Seeded from FirstAuditScore.
                            jsPc4.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type5_" + num + "_SecondAuditScore' id='type5_" + num + "_SecondAuditScore' value='" + dt4.Rows[i]["FirstAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                        else //若不为空，则原数据显示
                        {
                            jsPc4.Controls.Add(new LiteralControl("<p><input type='radio' name='type5_" + num + "_SecondAudit' id='type5_" + num + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt4.Rows[i]["SecondAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type5_" + num + "_SecondAudit_1'>通过</label></p>"));
                            jsPc4.Controls.Add(new LiteralControl("<p><input type='radio' name='type5_" + num + "_SecondAudit' id='type5_" + num + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt4.Rows[i]["SecondAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type5_" + num + "_SecondAudit_2'>未通过</label></p></div></td>"));
                            // Stored second score.
                            jsPc4.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type5_" + num + "_SecondAuditScore' id='type5_" + num + "_SecondAuditScore' value='" + dt4.Rows[i]["SecondAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                    }
                    #endregion

                    #region 修改

                    // Final-score test.
                    if (Type == "update" && RoleID.Contains("1") && status.Equals("5"))
                    {
                        if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt4.Rows[i]["FinalAuditScore"])))
                        {
                            // Seeded from SecondAuditScore.
                            jsPc4.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type5_" + num + "_FinalAuditScore' id='type5_" + num + "_FinalAuditScore' value='" + dt4.Rows[i]["SecondAuditScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                        else
                        {
                            // Stored final score.
                            jsPc4.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type5_" + num + "_FinalAuditScore' id='type5_" + num + "_FinalAuditScore' value='" + dt4.Rows[i]["FinalAuditScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                    }
                    #endregion
                    // Ends the type-5 row.
                    jsPc4.Controls.Add(new LiteralControl("</tr>"));
                    num++;
                    #endregion
                }
                // Count for type 5 into rowindex1.
                jsPc4.Controls.Add(new LiteralControl("<script>rowindex1='" + num + "';</script>"));
            }

            // DetailType=6 rows for jsPc5.
            DataTable dt5 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and A.DetailType=6 and a.developId = '" + safeDevelopId + "'");
            if (dt5 != null && dt5.Rows.Count > 0)
            {
                // Row counter for type 6.
                int num = 0;
                for (int i = 0; i < dt5.Rows.Count; i++)
                {
                    #region 五级扣分项
                    jsPc5.Controls.Add(new LiteralControl("<tr>"));
                    // check_type6 pairs with BTN5.
                    jsPc5.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type6' id='check_type6' value=" + num + ">"));
                    jsPc5.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type6_" + num + "_Type'>"));
                    // Hidden DetailType 06.
                    jsPc5.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='06' id='type6_" + num + "_DetailType'></div></td>"));

                    // Date formatted for the picker.
                    jsPc5.Controls.Add(new LiteralControl("<td><input onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='type6_" + num + "_AppearDate' id='type6_" + num + "_AppearDate' value='" + PublicFuction.CNullToDate(dt5.Rows[i]["AppearDate"], "yyyy-MM-dd") + "' style='width:98%;height:25px;line-height:18px;'></td>"));
                    jsPc5.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type6_" + num + "_CertificateNo' id='type6_" + num + "_CertificateNo' value='" + HtmlText(dt5.Rows[i]["CertificateNo"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt5.Rows[i]["CertificateNo"]) + "</textarea></div></td>"));

                    jsPc5.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type6_" + num + "_Froms' id='type6_" + num + "_Froms' value='" + HtmlText(dt5.Rows[i]["Froms"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt5.Rows[i]["Froms"]) + "</textarea></div></td>"));

                    jsPc5.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type6_" + num + "_Remark' id='type6_" + num + "_Remark'  style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' overflow='auto' maxlength='150'>" + HtmlText(dt5.Rows[i]["Remark"]) + "</textarea></div></td>"));
                    // Origin split.
                    if (origin != "zhoushanPlatform")
                    {
                        string FileID = "";
                        SystemFile sfile = new SystemFile();
                        // Same FileID rule.
                        FileID = (dt5.Rows[i]["FileID"].ToString() == "" || dt5.Rows[i]["FileID"].ToString() == "0") ? PublicFuction.CNullToStr(sfile.getFileId()) : dt5.Rows[i]["FileID"].ToString();
                        string fileDis = sfile.GetEditList(PublicFuction.CNullToInt64(FileID));
                        // Uploader ids carry the digit 6.
                        jsPc5.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='type6_" + num + "_FileID' id='type6_" + num + "_FileID' value='" + FileID + "' /><span id='BtnUpLoad6_" + num + "'></span>" + fileDis + "<div id='fsUploadProgress6_" + num + "'></div><script type=\"text/javascript\">new ns_swfupload({ ID: \"BtnUpLoad6_" + num + "\", UploadProgress: \"fsUploadProgress6_" + num + "\", Path: \"\\\\SelraTra\\\\upload\\\\user\\\\\", FileID: " + PublicFuction.CNullToInt64(FileID) + ", Encrypt: false });</script><div></td>"));
                                
                    }
                    else
                    {
                        string fileUrl = dt5.Rows[i]["FileUrl"].ToString();
                        // Link box for the url.
                        jsPc5.Controls.Add(new LiteralControl("<td><div><input class='specialUrl' type='text' name='type6_" + num + "_FileUrl'  id='type6_" + num + "_FileUrl' data-url='" + HtmlText(fileUrl) + "'  value='" + HtmlText(fileUrl.Split('/')[fileUrl.Split('/').Length - 1]) + "' onclick='downLoadFile(\"" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(fileUrl)) + "\")' /></div></td>"));

                    }
                    // Score for type 6.
                    jsPc5.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type6_" + num + "_NegativeScore' id='type6_" + num + "_NegativeScore' value='" + dt5.Rows[i]["NegativeScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;' maxlength='50'>"));
                    // This section's hint reads 10, unlike its neighbours; it is still text only.
                    jsPc5.Controls.Add(new LiteralControl("<p style='text-align:center;color: rgb(166, 166, 166);'><Label>核实一次扣除10分</Label></p></div></td>"));

                    #region 初核
                    // First-audit test.
                    if (Type == "finalCheck" || Type == "totalFirstCheck" || (Type.Equals("update") && (status.Equals("2") || status.Equals("3") || status.Equals("5") || status.Equals("6") || status.Equals("7")) && !string.IsNullOrEmpty(dt5.Rows[i]["FirstAuditScore"].ToString())))
                    {
                        jsPc5.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='type6_" + num + "_FirstAudit' value='1,0' />"));
                        // Radio state from FirstAudit.
                        jsPc5.Controls.Add(new LiteralControl("<p><input type='radio' name='type6_" + num + "_FirstAudit' id='type6_" + num + "_FirstAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt5.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type6_" + num + "_FirstAudit_1'>通过</label></p>"));
                        jsPc5.Controls.Add(new LiteralControl("<p><input type='radio' name='type6_" + num + "_FirstAudit' id='type6_" + num + "_FirstAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt5.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type6_" + num + "_FirstAudit_2'>未通过</label></p></div></td>"));

                        // Stored first score.
                        jsPc5.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type6_" + num + "_FirstAuditScore' id='type6_" + num + "_FirstAuditScore' value='" + dt5.Rows[i]["FirstAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    #endregion

                    #region 复核
                    //二级核对，二级核分
                    if (Type == "finalCheck" || (Type.Equals("update") && (status.Equals("3") || status.Equals("5") || status.Equals("7")) && !string.IsNullOrEmpty(dt5.Rows[i]["SecondAuditScore"].ToString())))
                    {
                        // Second-audit test.
                        jsPc5.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='type6_" + num + "_SecondAudit' value='1,0' />"));
                        // Seeding condition.
                        if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt5.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dt5.Rows[i]["SecondAudit"]))) //如果数据表中核查和核分数字段的数据为空，则关联初核分数，初核结果
                        {
                            jsPc5.Controls.Add(new LiteralControl("<p><input type='radio' name='type6_" + num + "_SecondAudit' id='type6_" + num + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt5.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type6_" + num + "_SecondAudit_1'>通过</label></p>"));
                            jsPc5.Controls.Add(new LiteralControl("<p><input type='radio' name='type6_" + num + "_SecondAudit' id='type6_" + num + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt5.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type6_" + num + "_SecondAudit_2'>未通过</label></p></div></td>"));
                            // Seeded from FirstAuditScore.
                            jsPc5.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type6_" + num + "_SecondAuditScore' id='type6_" + num + "_SecondAuditScore' value='" + dt5.Rows[i]["FirstAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                        else //若不为空，则原数据显示
                        {
                            jsPc5.Controls.Add(new LiteralControl("<p><input type='radio' name='type6_" + num + "_SecondAudit' id='type6_" + num + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt5.Rows[i]["SecondAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type6_" + num + "_SecondAudit_1'>通过</label></p>"));
                            jsPc5.Controls.Add(new LiteralControl("<p><input type='radio' name='type6_" + num + "_SecondAudit' id='type6_" + num + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt5.Rows[i]["SecondAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type6_" + num + "_SecondAudit_2'>未通过</label></p></div></td>"));
                            // Stored second score.
                            jsPc5.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type6_" + num + "_SecondAuditScore' id='type6_" + num + "_SecondAuditScore' value='" + dt5.Rows[i]["SecondAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                    }
                    #endregion

                    #region 修改

                    // Final-score test.
                    if (Type == "update" && RoleID.Contains("1") && status.Equals("5"))
                    {
                        if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt5.Rows[i]["FinalAuditScore"])))
                        {
                            // Seeded from SecondAuditScore.
                            jsPc5.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type6_" + num + "_FinalAuditScore' id='type6_" + num + "_FinalAuditScore' value='" + dt5.Rows[i]["SecondAuditScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                        else
                        {
                            // Stored final score.
                            jsPc5.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type6_" + num + "_FinalAuditScore' id='type6_" + num + "_FinalAuditScore' value='" + dt5.Rows[i]["FinalAuditScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                    }
                    #endregion
                    // Ends the type-6 row.
                    jsPc5.Controls.Add(new LiteralControl("</tr>"));
                    num++;
                    #endregion
                }
                // Count for type 6 into rowindex1.
                jsPc5.Controls.Add(new LiteralControl("<script>rowindex1='" + num + "';</script>"));
            }

            // DetailType=7 rows for jsPc6.
            DataTable dt6 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and A.DetailType=7 and a.developId = '" + safeDevelopId + "'");
            if (dt6 != null && dt6.Rows.Count > 0)
            {
                // Row counter for type 7.
                int num = 0;
                for (int i = 0; i < dt6.Rows.Count; i++)
                {
                    #region 六级扣分项
                    jsPc6.Controls.Add(new LiteralControl("<tr>"));
                    // check_type7 pairs with BTN6.
                    jsPc6.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type7' id='check_type7' value=" + num + ">"));
                    jsPc6.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type7_" + num + "_Type'>"));
                    // Hidden DetailType 07.
                    jsPc6.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='07' id='type7_" + num + "_DetailType'></div></td>"));

                    // Date formatted for the picker.
                    jsPc6.Controls.Add(new LiteralControl("<td><input onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='type7_" + num + "_AppearDate' id='type7_" + num + "_AppearDate' value='" + PublicFuction.CNullToDate(dt6.Rows[i]["AppearDate"], "yyyy-MM-dd") + "' style='width:98%;height:25px;line-height:18px;'></td>"));
                    jsPc6.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type7_" + num + "_CertificateNo' id='type7_" + num + "_CertificateNo' value='" + HtmlText(dt6.Rows[i]["CertificateNo"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt6.Rows[i]["CertificateNo"]) + "</textarea></div></td>"));

                    jsPc6.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type7_" + num + "_Froms' id='type7_" + num + "_Froms' value='" + HtmlText(dt6.Rows[i]["Froms"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt6.Rows[i]["Froms"]) + "</textarea></div></td>"));

                    jsPc6.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type7_" + num + "_Remark' id='type7_" + num + "_Remark'  style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' overflow='auto' maxlength='150'>" + HtmlText(dt6.Rows[i]["Remark"]) + "</textarea></div></td>"));
                    // Origin split.
                    if (origin != "zhoushanPlatform")
                    {
                        string FileID = "";
                        SystemFile sfile = new SystemFile();
                        // Same FileID rule.
                        FileID = (dt6.Rows[i]["FileID"].ToString() == "" || dt6.Rows[i]["FileID"].ToString() == "0") ? PublicFuction.CNullToStr(sfile.getFileId()) : dt6.Rows[i]["FileID"].ToString();
                        string fileDis = sfile.GetEditList(PublicFuction.CNullToInt64(FileID));
                        // Uploader ids carry the digit 7.
                        jsPc6.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='type7_" + num + "_FileID' id='type7_" + num + "_FileID' value='" + FileID + "' /><span id='BtnUpLoad7_" + num + "'></span>" + fileDis + "<div id='fsUploadProgress7_" + num + "'></div><script type=\"text/javascript\">new ns_swfupload({ ID: \"BtnUpLoad7_" + num + "\", UploadProgress: \"fsUploadProgress7_" + num + "\", Path: \"\\\\SelraTra\\\\upload\\\\user\\\\\", FileID: " + PublicFuction.CNullToInt64(FileID) + ", Encrypt: false });</script><div></td>"));
                                
                    }
                    else
                    {
                        string fileUrl = dt6.Rows[i]["FileUrl"].ToString();
                        // Link box for the url.
                        jsPc6.Controls.Add(new LiteralControl("<td><div><input class='specialUrl' type='text' name='type7_" + num + "_FileUrl'  id='type7_" + num + "_FileUrl' data-url='" + HtmlText(fileUrl) + "'  value='" + HtmlText(fileUrl.Split('/')[fileUrl.Split('/').Length - 1]) + "' onclick='downLoadFile(\"" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(fileUrl)) + "\")' /></div></td>"));

                    }
                    // Score for type 7.
                    jsPc6.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type7_" + num + "_NegativeScore' id='type7_" + num + "_NegativeScore' value='" + dt6.Rows[i]["NegativeScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;' maxlength='50'>"));
                    // Hint label reading 5.
                    jsPc6.Controls.Add(new LiteralControl("<p style='text-align:center;color: rgb(166, 166, 166);'><Label>核实一次扣除5分</Label></p></div></td>"));

                    #region 初核
                    // First-audit test.
                    if (Type == "finalCheck" || Type == "totalFirstCheck" || (Type.Equals("update") && (status.Equals("2") || status.Equals("3") || status.Equals("5") || status.Equals("6") || status.Equals("7")) && !string.IsNullOrEmpty(dt6.Rows[i]["FirstAuditScore"].ToString())))
                    {
                        jsPc6.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='type7_" + num + "_FirstAudit' value='1,0' />"));
                        // Radio state from FirstAudit.
                        jsPc6.Controls.Add(new LiteralControl("<p><input type='radio' name='type7_" + num + "_FirstAudit' id='type7_" + num + "_FirstAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt6.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type7_" + num + "_FirstAudit_1'>通过</label></p>"));
                        jsPc6.Controls.Add(new LiteralControl("<p><input type='radio' name='type7_" + num + "_FirstAudit' id='type7_" + num + "_FirstAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt6.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type7_" + num + "_FirstAudit_2'>未通过</label></p></div></td>"));
                        // Stored first score.
                        jsPc6.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type7_" + num + "_FirstAuditScore' id='type7_" + num + "_FirstAuditScore' value='" + dt6.Rows[i]["FirstAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    #endregion


                    #region 复核
                    //二级核对，二级核分
                    if (Type == "finalCheck" || (Type.Equals("update") && (status.Equals("3") || status.Equals("5") || status.Equals("7")) && !string.IsNullOrEmpty(dt6.Rows[i]["SecondAuditScore"].ToString())))
                    {
                        // Second-audit test.
                        jsPc6.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='type7_" + num + "_SecondAudit' value='1,0' />"));
                        // Seeding condition.
                        if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt6.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dt6.Rows[i]["SecondAudit"]))) //如果数据表中核查和核分数字段的数据为空，则关联初核分数，初核结果
                        {
                            jsPc6.Controls.Add(new LiteralControl("<p><input type='radio' name='type7_" + num + "_SecondAudit' id='type7_" + num + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt6.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type7_" + num + "_SecondAudit_1'>通过</label></p>"));
                            jsPc6.Controls.Add(new LiteralControl("<p><input type='radio' name='type7_" + num + "_SecondAudit' id='type7_" + num + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt6.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type7_" + num + "_SecondAudit_2'>未通过</label></p></div></td>"));
                            // Seeded from FirstAuditScore.
                            jsPc6.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type7_" + num + "_SecondAuditScore' id='type7_" + num + "_SecondAuditScore' value='" + dt6.Rows[i]["FirstAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                        else //若不为空，则原数据显示
                        {
                            jsPc6.Controls.Add(new LiteralControl("<p><input type='radio' name='type7_" + num + "_SecondAudit' id='type7_" + num + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt6.Rows[i]["SecondAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type7_" + num + "_SecondAudit_1'>通过</label></p>"));
                            jsPc6.Controls.Add(new LiteralControl("<p><input type='radio' name='type7_" + num + "_SecondAudit' id='type7_" + num + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt6.Rows[i]["SecondAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type7_" + num + "_SecondAudit_2'>未通过</label></p></div></td>"));
                            // Stored second score.
                            jsPc6.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type7_" + num + "_SecondAuditScore' id='type7_" + num + "_SecondAuditScore' value='" + dt6.Rows[i]["SecondAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                    }
                    #endregion

                    #region 修改
                    // Final-score test.
                    if (Type == "update" && RoleID.Contains("1") && status.Equals("5"))
                    {
                        if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt6.Rows[i]["FinalAuditScore"])))
                        {
                            // Seeded from SecondAuditScore.
                            jsPc6.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type7_" + num + "_FinalAuditScore' id='type7_" + num + "_FinalAuditScore' value='" + dt6.Rows[i]["SecondAuditScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                        else
                        {
                            // Stored final score.
                            jsPc6.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type7_" + num + "_FinalAuditScore' id='type7_" + num + "_FinalAuditScore' value='" + dt6.Rows[i]["FinalAuditScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                    }
                    #endregion
                    // Ends the type-7 row.
                    jsPc6.Controls.Add(new LiteralControl("</tr>"));
                    num++;
                    #endregion
                }
                // Count for type 7 into rowindex1.
                jsPc6.Controls.Add(new LiteralControl("<script>rowindex1='" + num + "';</script>"));
            }

            // DetailType=8 rows for jsPc7.
            DataTable dt7 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and A.DetailType=8 and a.developId = '" + safeDevelopId + "'");
            if (dt7 != null && dt7.Rows.Count > 0)
            {
                // Row counter for type 8.
                int num = 0;
                for (int i = 0; i < dt7.Rows.Count; i++)
                {
                    #region 七级扣分项
                    jsPc7.Controls.Add(new LiteralControl("<tr>"));
                    // check_type8 pairs with BTN7.
                    jsPc7.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type8' id='check_type8' value=" + num + ">"));
                    jsPc7.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type8_" + num + "_Type'>"));
                    // Hidden DetailType 08.
                    jsPc7.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='08' id='type8_" + num + "_DetailType'></div></td>"));

                    // Date formatted for the picker.
                    jsPc7.Controls.Add(new LiteralControl("<td><input onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='type8_" + num + "_AppearDate' id='type8_" + num + "_AppearDate' value='" + PublicFuction.CNullToDate(dt7.Rows[i]["AppearDate"], "yyyy-MM-dd") + "' style='width:98%;height:25px;line-height:18px;'></td>"));
                    jsPc7.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type8_" + num + "_CertificateNo' id='type8_" + num + "_CertificateNo' value='" + HtmlText(dt7.Rows[i]["CertificateNo"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt7.Rows[i]["CertificateNo"]) + "</textarea></div></td>"));

                    jsPc7.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type8_" + num + "_Froms' id='type8_" + num + "_Froms' value='" + HtmlText(dt7.Rows[i]["Froms"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt7.Rows[i]["Froms"]) + "</textarea></div></td>"));

                    jsPc7.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type8_" + num + "_Remark' id='type8_" + num + "_Remark'  style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' overflow='auto' maxlength='150'>" + HtmlText(dt7.Rows[i]["Remark"]) + "</textarea></div></td>"));
                    // Origin split.
                    if (origin != "zhoushanPlatform")
                    {
                        string FileID = "";
                        SystemFile sfile = new SystemFile();
                        // Same FileID rule.
                        FileID = (dt7.Rows[i]["FileID"].ToString() == "" || dt7.Rows[i]["FileID"].ToString() == "0") ? PublicFuction.CNullToStr(sfile.getFileId()) : dt7.Rows[i]["FileID"].ToString();
                        string fileDis = sfile.GetEditList(PublicFuction.CNullToInt64(FileID));
                        // Uploader ids carry the digit 8.
                        jsPc7.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='type8_" + num + "_FileID' id='type8_" + num + "_FileID' value='" + FileID + "' /><span id='BtnUpLoad8_" + num + "'></span>" + fileDis + "<div id='fsUploadProgress8_" + num + "'></div><script type=\"text/javascript\">new ns_swfupload({ ID: \"BtnUpLoad8_" + num + "\", UploadProgress: \"fsUploadProgress8_" + num + "\", Path: \"\\\\SelraTra\\\\upload\\\\user\\\\\", FileID: " + PublicFuction.CNullToInt64(FileID) + ", Encrypt: false });</script><div></td>"));
                                
                    }
                    else
                    {
                        string fileUrl = dt7.Rows[i]["FileUrl"].ToString();
                        // Link box for the url.
                        jsPc7.Controls.Add(new LiteralControl("<td><div><input class='specialUrl' type='text' name='type8_" + num + "_FileUrl'  id='type8_" + num + "_FileUrl' data-url='" + HtmlText(fileUrl) + "'  value='" + HtmlText(fileUrl.Split('/')[fileUrl.Split('/').Length - 1]) + "' onclick='downLoadFile(\"" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(fileUrl)) + "\")' /></div></td>"));

                    }
                    // Score for type 8.
                    jsPc7.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type8_" + num + "_NegativeScore' id='type8_" + num + "_NegativeScore' value='" + dt7.Rows[i]["NegativeScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;' maxlength='50'>"));
                    // Hint label reading 5.
                    jsPc7.Controls.Add(new LiteralControl("<p style='text-align:center;color: rgb(166, 166, 166);'><Label>核实一次扣除5分</Label></p></div></td>"));

                    #region 初核
                    // First-audit test.
                    if (Type == "finalCheck" || Type == "totalFirstCheck" || (Type.Equals("update") && (status.Equals("2") || status.Equals("3") || status.Equals("5") || status.Equals("6") || status.Equals("7")) && !string.IsNullOrEmpty(dt7.Rows[i]["FirstAuditScore"].ToString())))
                    {
                        jsPc7.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='type8_" + num + "_FirstAudit' value='1,0' />"));
                        // Radio state from FirstAudit.
                        jsPc7.Controls.Add(new LiteralControl("<p><input type='radio' name='type8_" + num + "_FirstAudit' id='type8_" + num + "_FirstAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt7.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type8_" + num + "_FirstAudit_1'>通过</label></p>"));
                        jsPc7.Controls.Add(new LiteralControl("<p><input type='radio' name='type8_" + num + "_FirstAudit' id='type8_" + num + "_FirstAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt7.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type8_" + num + "_FirstAudit_2'>未通过</label></p></div></td>"));
                        // Stored first score.
                        jsPc7.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type8_" + num + "_FirstAuditScore' id='type8_" + num + "_FirstAuditScore' value='" + dt7.Rows[i]["FirstAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    #endregion


                    #region 复核
                    //二级核对，二级核分
                    if (Type == "finalCheck" || (Type.Equals("update") && (status.Equals("3") || status.Equals("5") || status.Equals("7")) && !string.IsNullOrEmpty(dt7.Rows[i]["SecondAuditScore"].ToString())))
                    {
                        // Second-audit test.
                        jsPc7.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='type8_" + num + "_SecondAudit' value='1,0' />"));
                        // Seeding condition.
                        if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt7.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dt7.Rows[i]["SecondAudit"]))) //如果数据表中核查和核分数字段的数据为空，则关联初核分数，初核结果
                        {
                            jsPc7.Controls.Add(new LiteralControl("<p><input type='radio' name='type8_" + num + "_SecondAudit' id='type8_" + num + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt7.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type8_" + num + "_SecondAudit_1'>通过</label></p>"));
                            jsPc7.Controls.Add(new LiteralControl("<p><input type='radio' name='type8_" + num + "_SecondAudit' id='type8_" + num + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt7.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type8_" + num + "_SecondAudit_2'>未通过</label></p></div></td>"));
                            // Seeded from FirstAuditScore.
                            jsPc7.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type8_" + num + "_SecondAuditScore' id='type8_" + num + "_SecondAuditScore' value='" + dt7.Rows[i]["FirstAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                        else //若不为空，则原数据显示
                        {
                            jsPc7.Controls.Add(new LiteralControl("<p><input type='radio' name='type8_" + num + "_SecondAudit' id='type8_" + num + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt7.Rows[i]["SecondAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type8_" + num + "_SecondAudit_1'>通过</label></p>"));
                            jsPc7.Controls.Add(new LiteralControl("<p><input type='radio' name='type8_" + num + "_SecondAudit' id='type8_" + num + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt7.Rows[i]["SecondAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type8_" + num + "_SecondAudit_2'>未通过</label></p></div></td>"));
                            // Stored second score.
                            jsPc7.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type8_" + num + "_SecondAuditScore' id='type8_" + num + "_SecondAuditScore' value='" + dt7.Rows[i]["SecondAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                    }
                    #endregion

                    #region 修改

                    // Final-score test.
                    if (Type == "update" && RoleID.Contains("1") && status.Equals("5"))
                    {
                        if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt7.Rows[i]["FinalAuditScore"])))
                        {
                            // Seeded from SecondAuditScore.
                            jsPc7.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type8_" + num + "_FinalAuditScore' id='type8_" + num + "_FinalAuditScore' value='" + dt7.Rows[i]["SecondAuditScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                        else
                        {
                            // Stored final score.
                            jsPc7.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type8_" + num + "_FinalAuditScore' id='type8_" + num + "_FinalAuditScore' value='" + dt7.Rows[i]["FinalAuditScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                    }
                    #endregion
                    // Ends the type-8 row.
                    jsPc7.Controls.Add(new LiteralControl("</tr>"));
                    num++;
                    #endregion
                }
                // Count for type 8 into rowindex1.
                jsPc7.Controls.Add(new LiteralControl("<script>rowindex1='" + num + "';</script>"));
            }

            // Last query: DetailType=9 rows for jsPc8.
            DataTable dt8 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and A.DetailType=9 and a.developId = '" + safeDevelopId + "'");
            if (dt8 != null && dt8.Rows.Count > 0)
            {
                // Row counter for type 9.
                int num = 0;
                for (int i = 0; i < dt8.Rows.Count; i++)
                {
                    #region 八级扣分项
                    jsPc8.Controls.Add(new LiteralControl("<tr>"));
                    // check_type9 pairs with BTN8's delete handler.
                    jsPc8.Controls.Add(new LiteralControl("<td><div><input type='checkbox' name='check_type9' id='check_type9' value=" + num + ">"));
                    jsPc8.Controls.Add(new LiteralControl("<input type='hidden' name='Type' value='00' id='type9_" + num + "_Type'>"));
                    // Hidden DetailType 09, the highest value this page writes.
                    jsPc8.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='09' id='type9_" + num + "_DetailType'></div></td>"));

                    // Date formatted for the picker.
                    jsPc8.Controls.Add(new LiteralControl("<td><input onfocus=\"WdatePicker({dateFmt:'yyyy-MM-dd'});\" class=\"Wdate ListIPT\" type='input' name='type9_" + num + "_AppearDate' id='type9_" + num + "_AppearDate' value='" + PublicFuction.CNullToDate(dt8.Rows[i]["AppearDate"], "yyyy-MM-dd") + "' style='width:98%;height:25px;line-height:18px;'></td>"));
                    jsPc8.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type9_" + num + "_CertificateNo' id='type9_" + num + "_CertificateNo' value='" + HtmlText(dt8.Rows[i]["CertificateNo"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt8.Rows[i]["CertificateNo"]) + "</textarea></div></td>"));

                    jsPc8.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type9_" + num + "_Froms' id='type9_" + num + "_Froms' value='" + HtmlText(dt8.Rows[i]["Froms"]) + "' style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' maxlength='50'>" + HtmlText(dt8.Rows[i]["Froms"]) + "</textarea></div></td>"));

                    jsPc8.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type9_" + num + "_Remark' id='type9_" + num + "_Remark'  style='width:98%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' overflow='auto' maxlength='150'>" + HtmlText(dt8.Rows[i]["Remark"]) + "</textarea></div></td>"));
                    // Origin split.
                    if (origin != "zhoushanPlatform")
                    {
                        string FileID = "";
                        SystemFile sfile = new SystemFile();
                        // Same FileID rule.
                        FileID = (dt8.Rows[i]["FileID"].ToString() == "" || dt8.Rows[i]["FileID"].ToString() == "0") ? PublicFuction.CNullToStr(sfile.getFileId()) : dt8.Rows[i]["FileID"].ToString();
                        string fileDis = sfile.GetEditList(PublicFuction.CNullToInt64(FileID));
                        // Uploader ids carry the digit 9.
                        jsPc8.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='type9_" + num + "_FileID' id='type9_" + num + "_FileID' value='" + FileID + "' /><span id='BtnUpLoad9_" + num + "'></span>" + fileDis + "<div id='fsUploadProgress9_" + num + "'></div><script type=\"text/javascript\">new ns_swfupload({ ID: \"BtnUpLoad9_" + num + "\", UploadProgress: \"fsUploadProgress9_" + num + "\", Path: \"\\\\SelraTra\\\\upload\\\\user\\\\\", FileID: " + PublicFuction.CNullToInt64(FileID) + ", Encrypt: false });</script><div></td>"));
                                
                    }
                    else
                    {
                        string fileUrl = dt8.Rows[i]["FileUrl"].ToString();
                        // Link box for the url.
                        jsPc8.Controls.Add(new LiteralControl("<td><div><input class='specialUrl' type='text' name='type9_" + num + "_FileUrl'  id='type9_" + num + "_FileUrl' data-url='" + HtmlText(fileUrl) + "'  value='" + HtmlText(fileUrl.Split('/')[fileUrl.Split('/').Length - 1]) + "' onclick='downLoadFile(\"" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(fileUrl)) + "\")' /></div></td>"));

                    }
                    // Score for type 9.
                    jsPc8.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type9_" + num + "_NegativeScore' id='type9_" + num + "_NegativeScore' value='" + dt8.Rows[i]["NegativeScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;' maxlength='50'>"));
                    // Hint label reading 5.
                    jsPc8.Controls.Add(new LiteralControl("<p style='text-align:center;color: rgb(166, 166, 166);'><Label>核实一次扣除5分</Label></p></div></td>"));

                    #region 初核
                    // First-audit test.
                    if (Type == "finalCheck" || Type == "totalFirstCheck" || (Type.Equals("update") && (status.Equals("2") || status.Equals("3") || status.Equals("5") || status.Equals("6") || status.Equals("7")) && !string.IsNullOrEmpty(dt8.Rows[i]["FirstAuditScore"].ToString())))
                    {
                        jsPc8.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='type9_" + num + "_FirstAudit' value='1,0' />"));
                        // Radio state from FirstAudit.
                        jsPc8.Controls.Add(new LiteralControl("<p><input type='radio' name='type9_" + num + "_FirstAudit' id='type9_" + num + "_FirstAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt8.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type9_" + num + "_FirstAudit_1'>通过</label></p>"));
                        jsPc8.Controls.Add(new LiteralControl("<p><input type='radio' name='type9_" + num + "_FirstAudit' id='type9_" + num + "_FirstAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt8.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type9_" + num + "_FirstAudit_2'>未通过</label></p></div></td>"));
                        // Stored first score.
                        jsPc8.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type9_" + num + "_FirstAuditScore' id='type9_" + num + "_FirstAuditScore' value='" + dt8.Rows[i]["FirstAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                    }
                    #endregion

                    #region 复核
                    //二级核对，二级核分
                    if (Type == "finalCheck" || (Type.Equals("update") && (status.Equals("3") || status.Equals("5") || status.Equals("7")) && !string.IsNullOrEmpty(dt8.Rows[i]["SecondAuditScore"].ToString())))
                    {
                        // Second-audit test.
                        jsPc8.Controls.Add(new LiteralControl("<td><div><input type='hidden' id='type9_" + num + "_SecondAudit' value='1,0' />"));
                        // Seeding condition.
                        if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt8.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dt8.Rows[i]["SecondAudit"]))) //如果数据表中核查和核分数字段的数据为空，则关联初核分数，初核结果
                        {
                            jsPc8.Controls.Add(new LiteralControl("<p><input type='radio' name='type9_" + num + "_SecondAudit' id='type9_" + num + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt8.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type9_" + num + "_SecondAudit_1'>通过</label></p>"));
                            jsPc8.Controls.Add(new LiteralControl("<p><input type='radio' name='type9_" + num + "_SecondAudit' id='type9_" + num + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt8.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type9_" + num + "_SecondAudit_2'>未通过</label></p></div></td>"));
                            // Seeded from FirstAuditScore.
                            jsPc8.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type9_" + num + "_SecondAuditScore' id='type9_" + num + "_SecondAuditScore' value='" + dt8.Rows[i]["FirstAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                        else //若不为空，则原数据显示
                        {
                            jsPc8.Controls.Add(new LiteralControl("<p><input type='radio' name='type9_" + num + "_SecondAudit' id='type9_" + num + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt8.Rows[i]["SecondAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type9_" + num + "_SecondAudit_1'>通过</label></p>"));
                            jsPc8.Controls.Add(new LiteralControl("<p><input type='radio' name='type9_" + num + "_SecondAudit' id='type9_" + num + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt8.Rows[i]["SecondAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type9_" + num + "_SecondAudit_2'>未通过</label></p></div></td>"));
                            // Stored second score.
                            jsPc8.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type9_" + num + "_SecondAuditScore' id='type9_" + num + "_SecondAuditScore' value='" + dt8.Rows[i]["SecondAuditScore"] + "'  style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                    }
                    #endregion

                    #region 修改

                    // Final-score test.
                    if (Type == "update" && RoleID.Contains("1") && status.Equals("5"))
                    {
                        if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt8.Rows[i]["FinalAuditScore"])))
                        {
                            // Seeded from SecondAuditScore.
                            jsPc8.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type9_" + num + "_FinalAuditScore' id='type9_" + num + "_FinalAuditScore' value='" + dt8.Rows[i]["SecondAuditScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                        else
                        {
                            // Stored final score.
                            jsPc8.Controls.Add(new LiteralControl("<td><div><span style='>display:inline-block;>line-height:25px;>vertical-align:text-bottom;'>–&nbsp;</span><input type='input' name='type9_" + num + "_FinalAuditScore' id='type9_" + num + "_FinalAuditScore' value='" + dt8.Rows[i]["FinalAuditScore"] + "' style='width:70%;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:25px;line-height:25px;padding-left:5px;'></div></td>"));
                        }
                    }
                    #endregion
                    // Ends the type-9 row.
                    jsPc8.Controls.Add(new LiteralControl("</tr>"));
                    num++;
                    #endregion
                }
                // Count for type 9 into rowindex1.
                jsPc8.Controls.Add(new LiteralControl("<script>rowindex1='" + num + "';</script>"));
            }
        }

        /// <summary>
        /// Converts any cell to text and HTML-encodes it. Convert.ToString gives an empty string
        /// for null and for DBNull, and HtmlEncode escapes characters such as &lt;, &gt; and &amp;.
        /// Example: a&lt;b becomes a&amp;lt;b.
        /// </summary>
        private static string HtmlText(object value)
        {
            return HttpUtility.HtmlEncode(Convert.ToString(value));
        }

        /// <summary>
        /// 获取项目状态
        /// </summary>
        /// <returns></returns>
        public string GetDevelopStatus()
        {
            // An empty developId returns an empty status without calling developBll. Every status
            // comparison in setData is then false, so update shows no audit or final columns,
            // while finalCheck and totalFirstCheck still show theirs.
            if (!this.developId.Equals(""))
            {
                // Delegates to CompanyDeveloperInfo with the decoded id; setData compares the
                // returned text with "2", "3", "5", "6" and "7".
                return this.developBll.GetDevelopStatus(this.developId);
            }
            else
            {
                return string.Empty;
            }
        }

        #region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent runs before base.OnInit, which raises the Init event for its
        /// subscribers.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Empty; it exists so the call in OnInit has a target.
        /// </summary>
        private void InitializeComponent()
        {
        }
        #endregion
    }
}
