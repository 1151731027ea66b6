/*
 * Builds and saves the positive-record part of a credit declaration for one development ID. On
 * first load, Page_Load reads the query string and session into fields. getSelect then writes
 * JavaScript option arrays into jsPc, and setData writes the stored rows of five detail types as
 * HTML table rows into jsPc to jsPc4. Each row shows audit columns that depend on Type, viewType,
 * status and the user's roles. Client script calls the AjaxMethod members to get scores,
 * sub-option selects and new file IDs. SaveInfo checks the session and record ownership, deletes
 * and logs the old rows of the chosen category, inserts rows parsed from a pipe-delimited string,
 * and finally recalculates scores through UpdateScore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using RalleDex.SelraTra.Common;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using RegisterManagerLib;
using HumanResourceLib.HumanInfo;
using RegisterManager.Activity;

namespace RalleDex.SelraTra.CreditManage
{
    /// <summary>
    /// Page class whose fields hold per-request state. Page_Load fills them on first load only, and
    /// getSelect and setData read them afterwards. On a postback none of the first-load setup runs,
    /// so developId, Type, status and dtType keep their initial empty values and no rows are
    /// rendered into the placeholders.
    /// </summary>
    public class ExcellentInfo : global::SelraTra.Common.BasePage
    {
        protected HtmlForm myForm;
        /// <summary>
        /// jsPc receives two things in order: first the script block of option arrays from
        /// getSelect, then the table rows for detail type 1 from setData. jsPc1, jsPc2, jsPc3 and
        /// jsPc4 receive the rows for detail types 2, 3, 4 and 5 respectively, each with its own
        /// closing rowindex1 script.
        /// </summary>
        protected PlaceHolder jsPc;
        protected PlaceHolder jsPc1;
        protected PlaceHolder jsPc2;
        protected PlaceHolder jsPc3;
        protected PlaceHolder jsPc4;

        /// <summary>
        /// Each read creates a new CompanyDeveloperInfo and queries the roles for the current
        /// UserID field. Page_Load and SaveInfo must therefore set UserID before anything reads
        /// this property, or the lookup runs with an empty string. setData reads it once per
        /// rendered row and UpdateScore once per matching branch, so every read repeats the query.
        /// </summary>
        public string[] RoleID
        {
            get
            {
               return  new CompanyDeveloperInfo().GetRoleID(UserID);
            }
        }
        /// <summary>
        /// Shared instance used for the development status lookup in Page_Load and for the
        /// operation log written at the end of SaveInfo.
        /// </summary>
        CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        /// <summary>
        /// Reads system parameters; Page_Load uses it once to fill isshow.
        /// </summary>
        SystemParamValue spv = new SystemParamValue();

        DataTable dtValue = new DataTable();
        DataTable dtValue1 = new DataTable();
        /// <summary>
        /// Top-level type rows loaded in Page_Load with parent code "01". getSelect writes them
        /// into tmpArray and uses their row count to decide whether tmpArray1 is filled. setData
        /// uses them as the IntegralType options of every detail type 1 row. The table stays empty
        /// on postbacks because only the first load fills it.
        /// </summary>
        private DataTable dtType = new DataTable();
        Education edu = new Education();
        /// <summary>
        /// Button HTML built in Page_Load and left empty unless the page is on its first load, has
        /// no View request value, has an empty Type and has a viewType other than "1". An empty
        /// string renders nothing, so read-only and audit views show no add or delete controls.
        /// </summary>
        public string BTN = String.Empty;
        public string BTN1 = string.Empty;
        public string BTN2 = string.Empty;
        public string BTN3 = string.Empty;
        public string BTN4 = string.Empty;
        public string BTN5 = string.Empty;
        /// <summary>
        /// Values decoded from the query string in Page_Load. developId filters every query in
        /// setData. Type and viewType choose which audit columns setData renders and whether the
        /// buttons are built.
        /// </summary>
        public string developId = String.Empty;
        public string resourceID = string.Empty;
        public string Type = string.Empty;
        public string viewType = string.Empty;
        protected string jumpType = String.Empty;
        /// <summary>
        /// Set from the session in Page_Load and again in SaveInfo. RoleID reads it, so its value
        /// decides which roles count in setData and UpdateScore.
        /// </summary>
        public string UserID = String.Empty;
        protected string origin = string.Empty;
        /// <summary>
        /// Development status from GetDevelopStatus. setData compares it with the literal values
        /// "2", "3", "5", "6" and "7" to decide which audit columns appear.
        /// </summary>
        protected string status = string.Empty;
        /// <summary>
        /// Integer read from a system parameter on first load.
        /// </summary>
        protected int isshow = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            // The Ajax type registration runs on every request, postbacks included, so client
            // script can call the AjaxMethod members on any load. Everything after the IsPostBack
            // test runs on the first load only.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ExcellentInfo));
            AjaxPro.Utility.RegisterTypeForAjax(typeof(NegativeInfo));
            if (!IsPostBack)
            {
                // jumptype is read raw, without Base64 decoding. The value "web" picks
                // Session["UserID"]; any other value, including a missing one, picks
                // Session["WEBUserID"].
                jumpType = PublicFuction.CNullToStr(Request.QueryString["jumptype"]);
                string userId = HelpFunction.DecodeBase64("utf-8", Request.QueryString["UserID"]);
                // Both branches overwrite userId with a session value, so the identity used on
                // this page comes from the session, whatever the UserID query value decodes to.
                if (jumpType.Equals("web"))
                {
                    userId = PublicFuction.CNullToStr(Session["UserID"]);

                }
                else
                {
                    userId = PublicFuction.CNullToStr(Session["WEBUserID"]);
                }
                // developId has to be decoded before the status lookup on the next line, because
                // GetDevelopStatus is called with it. A missing developId parameter gives whatever
                // DecodeBase64 returns for null.
                developId = HelpFunction.DecodeBase64("utf-8", Request.QueryString["developId"]);
                status = developBll.GetDevelopStatus(developId);
                // Type is compared in setData with "totalFirstCheck", "finalCheck" and "update".
                // Together with viewType it also decides whether the BTN markup is built below.
                Type = HelpFunction.DecodeBase64("utf-8", Request.QueryString["type"]); 
                 // Unlike its neighbours, resourceID is taken as plain text and is not
                 // Base64-decoded.
                 resourceID = PublicFuction.CNullToStr(Request.QueryString["resourceID"]);
                viewType = HelpFunction.DecodeBase64("utf-8", Request.QueryString["viewType"]);
                origin = HelpFunction.DecodeBase64("utf-8", Request.QueryString["origin"]);
                // dtType has to be loaded before getSelect runs. getSelect writes its rows into
                // tmpArray and fills tmpArray1 only when it has rows; setData then reuses it for
                // the type 1 selects.
                dtType = new RegisterCreditInfo().findByParentCode("01");
                //判断从哪进入页面 展示隐藏后，隐藏个人信息              
                isshow = PublicFuction.CNullToInt(spv.getParamValue("10405022", "1"));//系统参数判断是否要隐藏个人信息
                // UserID is assigned before setData because setData reads RoleID, and RoleID looks
                // up roles for this field.
                UserID = userId;
                // getSelect runs before setData, so its script block is the first control added to
                // jsPc. The option arrays therefore appear in the page ahead of every rendered
                // row.
                getSelect();
                setData();
                // Request["View"] looks at the query string, form, cookies and server variables.
                // Any View value, even an empty one, skips all button markup.
                if (Request["View"] == null)
                {
                    // Buttons are built only when Type is empty and viewType is not "1". For
                    // example, Type "" with viewType "0" builds all five strings, while Type
                    // "update" or viewType "1" leaves them empty.
                    if (Type == "" && viewType != "1")
                    {
                        // Each button string pairs an image and a label that call the same
                        // handler. The add handler is addRow1 on LessonTable. The delete handler
                        // runs only when isdel() returns true and passes "check_type1", the same
                        // name setData gives each type 1 row checkbox. That shared name is how the
                        // rendered rows and the delete control are linked.
                        BTN += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" style=\"margin-left:590px;cursor:pointer;\" alt=''  onclick=\"addRow1(LessonTable);\" />"; ;
                        BTN += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\"  onclick=\"addRow1(LessonTable);\">&nbsp;新增&nbsp;&nbsp;</span>";
                        BTN += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" style=\"cursor:pointer;\" alt='' onclick=\"javascript: if (isdel()) { deleteRow('check_type1', LessonTable); }\"  />";
                        BTN += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type1', LessonTable); }\" >&nbsp;删除</span>";

                        // BTN1 to BTN4 follow the same pattern for the next four tables: addRow2
                        // to addRow5 go with check_type2 to check_type5 and LessonTable1 to
                        // LessonTable4. Only the left margin differs between the strings.
                        BTN1 += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" style=\"margin-left:632px;cursor:pointer;\" alt=''  onclick=\"addRow2(LessonTable1);\" />";
                        BTN1 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\"  onclick=\"addRow2(LessonTable1);\">&nbsp;新增&nbsp;&nbsp;</span>";
                        BTN1 += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;\"  onclick=\"javascript: if (isdel()) { deleteRow('check_type2', LessonTable1); }\"  />";
                        BTN1 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type2', LessonTable1); }\" >&nbsp;删除</span>";


                        BTN2 += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" style=\"margin-left:638px;cursor:pointer;\" alt=''  onclick=\"addRow3(LessonTable2);\" />";
                        BTN2 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\"  onclick=\"addRow3(LessonTable2);\">&nbsp;新增&nbsp;&nbsp;</span>";
                        BTN2 += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;\"  onclick=\"javascript: if (isdel()) { deleteRow('check_type3', LessonTable2); }\"  />";
                        BTN2 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type3', LessonTable2); }\" >&nbsp;删除</span>";

                        BTN3 += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" style=\"margin-left:610px;cursor:pointer;\" alt=''  onclick=\"addRow4(LessonTable3);\" />";
                        BTN3 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\"  onclick=\"addRow4(LessonTable3);\">&nbsp;新增&nbsp;&nbsp;</span>";
                        BTN3 += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;\"  onclick=\"javascript: if (isdel()) { deleteRow('check_type4', LessonTable3); }\"  />";
                        BTN3 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type4', LessonTable3); }\" >&nbsp;删除</span>";

                        BTN4 += "<img src=\"../../css/72D141BF-EBB2-47AA-8A7E-78C79581467A@1x.png\" style=\"margin-left:638px;cursor:pointer;\" alt=''  onclick=\"addRow5(LessonTable4);\" />";
                        BTN4 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\"  onclick=\"addRow5(LessonTable4);\">&nbsp;新增&nbsp;&nbsp;</span>";
                        BTN4 += "<img src=\"../../css/784C6DA1-1BA9-45F3-8198-DD4C00B8E034@1x.png\" alt='' style=\"cursor:pointer;\"  onclick=\"javascript: if (isdel()) { deleteRow('check_type5', LessonTable4); }\"  />";
                        BTN4 += "<span style=\"font-family:PingFangSC-Regular;font-size:15px;color:#333333;cursor:pointer;\" onclick=\"javascript: if (isdel()) { deleteRow('check_type5', LessonTable4); }\" >&nbsp;删除</span>";
                    }
                }
            }
        }

        /// <summary>
        /// 获得下拉框
        /// </summary>
        /// <returns></returns>
        private void getSelect()
        {
            // Emits one script element that declares tmpArray to tmpArray6. Each entry is
            // "name-code" taken from a RegisterCreditInfo lookup, for client code to build selects
            // from.
            StringBuilder sb = new StringBuilder();
            sb.Append("<script language=javascript>\r\n");//声明生成javaScript
            //循环生成下拉框中JS代码
            sb.Append("var tmpArray = new Array();\r\n");  //生成JS数组变量 tmpArray
            sb.Append("var tmpArray1 = new Array();\r\n");  //生成JS数组变量 tmpArray1
            // Each entry concatenates TypeName, a hyphen and TypeCode. For example, a row with
            // TypeName "A" and TypeCode "0102" at index 0 produces tmpArray[0]='A-0102'. Row order
            // follows the order findByParentCode returns.
            for (int i = 0; i < dtType.Rows.Count; i++)
            {
                string name = dtType.Rows[i]["TypeName"].ToString();
                string value = dtType.Rows[i]["TypeCode"].ToString();
                // These first three arrays end each assignment with a line break instead of a
                // semicolon. JavaScript's automatic semicolon insertion ends each statement at the
                // newline, so the \r\n is what keeps the assignments separate.
                sb.Append("tmpArray[" + i + "]='" + name + "-" + value + "'\r\n");
            }
            // tmpArray1 is filled only when the "01" lookup returned rows. Otherwise it is still
            // declared but stays an empty array. Its rows always come from the fixed parent code
            // "0101", not from any particular dtType row.
            if (dtType.Rows.Count > 0)
            {
                DataTable dt = new RegisterCreditInfo().findByParentCode("0101");
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string name = dt.Rows[i]["TypeName"].ToString();
                    string value = dt.Rows[i]["TypeCode"].ToString();
                    sb.Append("tmpArray1[" + i + "]='" + name + "-" + value + "'\r\n");
                }
            }
            //标识获奖级别
            DataTable dtResearch = new RegisterCreditInfo().findByParentCode("02");
            // The remaining arrays are always declared and filled unconditionally, each from its
            // own parent code. An empty lookup leaves the matching array empty.
            sb.Append("var tmpArray2 = new Array();\r\n");  //生成JS数组变量 tmpArray2
            for (int i = 0; i < dtResearch.Rows.Count; i++)
            {
                string name = dtResearch.Rows[i]["TypeName"].ToString();
                string value = dtResearch.Rows[i]["TypeCode"].ToString();
                sb.Append("tmpArray2[" + i + "]='" + name + "-" + value + "'\r\n");
            }
            //保证金缴存情况
            DataTable dtMargin = new RegisterCreditInfo().findByParentCode("03");
            sb.Append("var tmpArray3 = new Array();\r\n");  //生成JS数组变量 tmpArray3
            for (int i = 0; i < dtMargin.Rows.Count; i++)
            {
                string name = dtMargin.Rows[i]["TypeName"].ToString();
                string value = dtMargin.Rows[i]["TypeCode"].ToString();

                // From tmpArray3 on, each assignment ends with an explicit semicolon as well as
                // the line break.
                sb.Append("tmpArray3[" + i + "]='" + name + "-" + value + "';\r\n");
            }
            //党建工作
            DataTable dtPD = new RegisterCreditInfo().findByParentCode("04");
            sb.Append("var tmpArray4 = new Array();\r\n");  //生成JS数组变量 tmpArray4
            for (int i = 0; i < dtPD.Rows.Count; i++)
            {
                string name = dtPD.Rows[i]["TypeName"].ToString();
                string value = dtPD.Rows[i]["TypeCode"].ToString();

                sb.Append("tmpArray4[" + i + "]='" + name + "-" + value + "';\r\n");
            }
            //品牌活动宣传
            DataTable dtPD1 = new RegisterCreditInfo().findByParentCode("0401");
            sb.Append("var tmpArray5 = new Array();\r\n");  //生成JS数组变量 tmpArray5
            for (int i = 0; i < dtPD1.Rows.Count; i++)
            {
                string name = dtPD1.Rows[i]["TypeName"].ToString();
                string value = dtPD1.Rows[i]["TypeCode"].ToString();

                sb.Append("tmpArray5[" + i + "]='" + name + "-" + value + "';\r\n");
            }
            //奖项
            DataTable dtEx = new RegisterCreditInfo().findByParentCode("05");
            sb.Append("var tmpArray6 = new Array();\r\n");  //生成JS数组变量 tmpArray6
            for (int i = 0; i < dtEx.Rows.Count; i++)
            {
                string name = dtEx.Rows[i]["TypeName"].ToString();
                string value = dtEx.Rows[i]["TypeCode"].ToString();

                sb.Append("tmpArray6[" + i + "]='" + name + "-" + value + "';\r\n");
            }
            sb.Append("</script>");
            // The whole script is added as a single LiteralControl, so it renders as one block at
            // the start of jsPc, before the rows setData adds next.
            jsPc.Controls.Add(new LiteralControl(sb.ToString()));
        }


       /// <summary>
       /// 添加值
       /// </summary>
        protected void setData()
        {
            // Apostrophes are doubled before developId goes into the filter strings. For example,
            // "a'b" becomes "a''b". A null developId stays null, and string concatenation turns it
            // into an empty string between the quotes.
            string sqlDevelopId = EscapeSql(developId);
             ////获奖、违纪表
            DataTable dt = new RegisterCreditInfo().QueryNegativeInfo(" and a.developId = '" + sqlDevelopId + "'");
            ////优秀 技术档案管理类
            DataTable dt1 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=1 and A.DetailType=1 and a.developId = '" + sqlDevelopId + "'");
            // Rows are written only when the query returned a table with at least one row.
            // Otherwise jsPc holds only the getSelect script, and no rowindex1 script is emitted
            // for this table.
            if (dt1 != null)
            {
                if (dt1.Rows.Count > 0)
                {
                    // The counter a always equals i and gives each row its index in field names.
                    // For example, the third row gets type1_2_Remark. SaveInfo groups posted
                    // fields by this "type1_index" prefix.
                    int a = 0;
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        
                            jsPc.Controls.Add(new LiteralControl("<tr>"));                         
                            // The hidden Type and DetailType inputs share one name across all rows
                            // and carry ids that are unique per row. Their values "01" and "01"
                            // mark the row as detail type 1.
                            jsPc.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='Type' value='01' id='type1_" + a + "_Type'>"));
                            jsPc.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='01' id='type1_" + a + "_DetailType'>"));
                            // The checkbox value is the row index. Its name, check_type1, is the
                            // one the delete button passes to deleteRow.
                            jsPc.Controls.Add(new LiteralControl("<input type='checkbox' name='check_type1' id='check_type1' value=" + a + "></div></td>"));
                            // The first-level select lists every dtType row after a placeholder
                            // option "0". Its change handler is passed 1, the table's detail
                            // index.
                            jsPc.Controls.Add(new LiteralControl("<td><div><select name='type1_" + a + "_IntegralType' id='type1_" + a + "_IntegralType' style=' style='style='width:100px;height:30px;'   onchange='ChangeType(this,1)'><option value='0'>---请选择---</option>"));
                            for (int l = 0; l < dtType.Rows.Count; l++)
                            {
                                jsPc.Controls.Add(new LiteralControl("<option value='" + dtType.Rows[l]["TypeCode"].ToString() + "'>" + dtType.Rows[l]["TypeName"].ToString() + "</option>"));
                            }
                            // This inline script selects the stored IntegralType by value. It
                            // works only because it comes after all option elements are written,
                            // so the stored code already exists as an option when the script runs.
                            jsPc.Controls.Add(new LiteralControl("<script>eval(\"myForm.type1_" + a + "_IntegralType\").value='" + dt1.Rows[i]["IntegralType"].ToString() + "';</script> \r\n"));
                            jsPc.Controls.Add(new LiteralControl("</select></div></td>"));
                            // The second-level options come from findByCode on the row's stored
                            // IntegralID. The stored IntegralID is then selected the same way, by
                            // an inline script placed after the options.
                            DataTable dtl = new RegisterCreditInfo().findByCode(PublicFuction.CNullToStr(dt1.Rows[i]["IntegralID"]));
                            jsPc.Controls.Add(new LiteralControl("<td><div><span type='IntegralID'><select name='type1_" + a + "_IntegralID' id='type1_" + a + "_IntegralID'   onchange='ChangeArea(this,1)' style='width:70px;height:30px;'><option value='0'>---请选择---</option>"));
                            for (int l = 0; l < dtl.Rows.Count; l++)
                            {
                                jsPc.Controls.Add(new LiteralControl("<option value='" + dtl.Rows[l]["TypeCode"].ToString() + "'>" + dtl.Rows[l]["TypeName"].ToString() + "</option>"));
                            }
                            jsPc.Controls.Add(new LiteralControl("<script>eval(\"myForm.type1_" + a + "_IntegralID\").value='" + dt1.Rows[i]["IntegralID"].ToString() + "';</script> \r\n"));
                            jsPc.Controls.Add(new LiteralControl("</select></span></div></td>"));
                            // Rows use one of two attachment modes. Any origin other than the one
                            // literal compared here gets an upload widget with a FileID. That
                            // literal origin gets a read-only text box showing the stored FileUrl.
                            if (origin != "zhoushanPlatform")
                            {
                                // An empty or "0" FileID gets a new ID from SystemFile.getFileId.
                                // For example, FileID "" yields a fresh ID, while FileID "57" is
                                // kept as "57". A new ID is requested on every render of a row
                                // that has no file yet.
                                string attachmentId = dt1.Rows[i]["FileID"].ToString() == "" || dt1.Rows[i]["FileID"].ToString() == "0" ? PublicFuction.CNullToStr(new SystemFile().getFileId()) : dt1.Rows[i]["FileID"].ToString();
                                // The widget HTML combines three parts: GetEditList's output for
                                // the ID, a progress div, and an ns_swfupload call. The call's ID
                                // and UploadProgress match BtnUpLoad1_a and fsUploadProgress1_a.
                                // The digit after the prefix is the table index, which keeps ids
                                // unique across all five tables.
                                string StrHandlerUploadFileScript = new SystemFile().GetEditList(PublicFuction.CNullToInt64(attachmentId)) + "<div id='fsUploadProgress1_" + a + "'></div><script type=\"text/javascript\">new ns_swfupload({ ID: \"BtnUpLoad1_" + a + "\", UploadProgress: \"fsUploadProgress1_" + a + "\", Path: \"\\\\SelraTra\\\\upload\\\\user\\\\\", FileID: " + PublicFuction.CNullToInt64(attachmentId) + ", Encrypt: false });</script>";
                                // The hidden type1_a_FileID carries the attachment ID back with
                                // the row's fields, so SaveInfo stores it as a column with the
                                // rest of the row.
                                jsPc.Controls.Add(new LiteralControl("<td><div style='width:180px'><input type='hidden' name='type1_" + a + "_FileID' id='type1_" + a + "_FileID' value='" + attachmentId + "' /><span id='BtnUpLoad1_" + a + "'></span>" + StrHandlerUploadFileScript + "<div></td>"));
                            }
                            else
                            {
                                string url = dt1.Rows[i]["FileUrl"].ToString();
                                // The text box shows only the last slash-separated segment of the
                                // URL, while data-url and the click handler keep the full value.
                                // For example, "/upload/user/a.pdf" displays "a.pdf", and a URL
                                // without a slash displays the whole string.
                                jsPc.Controls.Add(new LiteralControl("<td><div><input  style='width:180px' class='specialUrl' type='text' name='type1_" + a + "_FileUrl'  id='type1_" + a + "_FileUrl' data-url='" + dt1.Rows[i]["FileUrl"].ToString() + "'  value='" + dt1.Rows[i]["FileUrl"].ToString().Split('/')[dt1.Rows[i]["FileUrl"].ToString().Split('/').Length - 1] + "' onclick='downLoadFile(\"" + dt1.Rows[i]["FileUrl"].ToString() + "\")' /></div></td>"));
                            }                           
                            // The remark is HTML-encoded before it goes inside the textarea, so
                            // markup characters in the stored text show as text. A DBNull remark
                            // becomes an empty textarea through CNullToStr.
                            jsPc.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type1_" + a + "_Remark' id='type1_" + a + "_Remark'  style='width:100%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' overflow='auto' maxlength='150'>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt1.Rows[i]["Remark"])) + "</textarea></div></td>"));
                            // The self score is read-only here. It is the only score input with
                            // the class type1; the other four tables do not set that class.
                            jsPc.Controls.Add(new LiteralControl("<td><div><input type='input' class='type1' name='type1_" + a + "_NegativeScore' id='type1_" + a + "_NegativeScore' value='" + dt1.Rows[i]["NegativeScore"] + "' readonly='readonly' style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                            //初审
                            if (Type == "totalFirstCheck" || Type == "finalCheck" || (Type.Equals("update")
                               && ((status.Equals("2") || status.Equals("3") || status.Equals("5") || status.Equals("6") || status.Equals("7")))
                               && (!string.IsNullOrEmpty(dt1.Rows[i]["FirstAuditScore"].ToString()))) || (viewType=="1" &&  status.Equals("5")))
                            {
                                // The hidden input has an id but no name, so it is not posted. The
                                // two radios share the name type1_a_FirstAudit, so only the
                                // checked one is posted.
                                jsPc.Controls.Add(new LiteralControl("<td><div style='width:100px'><input type='hidden' id='type1_" + a + "_FirstAudit' value='1,0' />"));
                                // object.Equals(1) is true only when the cell holds a boxed Int32
                                // equal to 1. DBNull, or any other numeric type, leaves both
                                // radios unchecked.
                                jsPc.Controls.Add(new LiteralControl("<input type='radio' name='type1_" + a + "_FirstAudit' id='type1_" + a + "_FirstAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt1.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type1_" + a + "_FirstAudit_1'>通过</label>"));
                                jsPc.Controls.Add(new LiteralControl("<input type='radio' name='type1_" + a + "_FirstAudit' id='type1_" + a + "_FirstAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt1.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type1_" + a + "_FirstAudit_2'>未通过</label></div></td>"));
                                jsPc.Controls.Add(new LiteralControl("<td><div><input type='input' name='type1_" + a + "_FirstAuditScore' id='type1_" + a + "_FirstAuditScore' value='" + dt1.Rows[i]["FirstAuditScore"] + "'  readonly='readonly'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));                               
                            }
                            //复审
                            if (Type == "finalCheck" || Type.Equals("update")
                              && ((status.Equals("3") || status.Equals("5") || status.Equals("7")))
                              && (!string.IsNullOrEmpty(dt1.Rows[i]["SecondAuditScore"].ToString())) || (viewType == "1" && status.Equals("5")))
                            {
                                jsPc.Controls.Add(new LiteralControl("<td><div style='width:100px'><input type='hidden' id='type1_" + a + "_SecondAudit' value='1,0' />"));
                                //第一次审核
                                if (String.IsNullOrEmpty(PublicFuction.CNullToStr(dt1.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dt1.Rows[i]["SecondAudit"])))
                                {
                                    jsPc.Controls.Add(new LiteralControl("<input type='radio' name='type1_" + a + "_SecondAudit' id='type1_" + a + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt1.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type1_" + a + "_SecondAudit_1'>通过</label>"));
                                    jsPc.Controls.Add(new LiteralControl("<input type='radio' name='type1_" + a + "_SecondAudit' id='type1_" + a + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt1.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type1_" + a + "_SecondAudit_2'>未通过</label></div></td>"));
                                    jsPc.Controls.Add(new LiteralControl("<td><div><input type='input' name='type1_" + a + "_SecondAuditScore' id='type1_" + a + "_SecondAuditScore' value='" + dt1.Rows[i]["FirstAuditScore"] + "'  readonly='readonly'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                                }
                               
                                else
                                {
                                    // When either second-audit value is stored, the saved
                                    // SecondAudit and SecondAuditScore are shown instead of the
                                    // first-audit values.
                                    jsPc.Controls.Add(new LiteralControl("<input type='radio' name='type1_" + a + "_SecondAudit' id='type1_" + a + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt1.Rows[i]["SecondAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type1_" + a + "_SecondAudit_1'>通过</label>"));
                                    jsPc.Controls.Add(new LiteralControl("<input type='radio' name='type1_" + a + "_SecondAudit' id='type1_" + a + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt1.Rows[i]["SecondAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type1_" + a + "_SecondAudit_2'>未通过</label></div></td>"));
                                    jsPc.Controls.Add(new LiteralControl("<td><div><input type='input' name='type1_" + a + "_SecondAuditScore' id='type1_" + a + "_SecondAuditScore' value='" + dt1.Rows[i]["SecondAuditScore"] + "'  readonly='readonly'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                                }
                            }
                            //终审
                            if (Type == "update" && RoleID.Contains("1") && status.Equals("5")
                            || (viewType == "1" && status.Equals("5")))
                            {                               
                                // An empty FinalAuditScore is pre-filled from SecondAuditScore.
                                // Unlike the other score inputs, the final score has no readonly
                                // attribute, so it stays editable in both branches.
                                if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt1.Rows[i]["FinalAuditScore"])))
                                {
                                    jsPc.Controls.Add(new LiteralControl("<td><div style='width:60px;'><input type='input' name='type1_" + a + "_FinalAuditScore' id='type1_" + a + "_FinalAuditScore' value='" + dt1.Rows[i]["SecondAuditScore"] + "' style='background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                                }
                                else
                                {
                                    jsPc.Controls.Add(new LiteralControl("<td><div><input type='input' name='type1_" + a + "_FinalAuditScore' id='type1_" + a + "_FinalAuditScore' value='" + dt1.Rows[i]["FinalAuditScore"] + "'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                                }
                              
                            }
                   
                            jsPc.Controls.Add(new LiteralControl("</tr>"));
                        // a advances once per written row, so after the loop it equals the number
                        // of rows rendered for this table.
                        a = a + 1;
                    }
                    // rowindex1 is set to the rendered row count as a string. For example, three
                    // rows produce rowindex1='3'. The same variable name is assigned after each of
                    // the five tables.
                    jsPc.Controls.Add(new LiteralControl("<script>rowindex1='" + a + "';</script>"));
                }
            }

            //物业服务项目创优
            DataTable dt2 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=1 and A.DetailType=2 and a.developId = '" + sqlDevelopId + "'");
            if (dt2 != null)
            {
                if (dt2.Rows.Count > 0)
                {
                    int a = 0;
                    for (int i = 0; i < dt2.Rows.Count; i++)
                    {
                        jsPc1.Controls.Add(new LiteralControl("<tr>"));
                        jsPc1.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='Type' value='01' id='type2_" + a + "_Type'>"));
                        jsPc1.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='02' id='type2_" + a + "_DetailType'>"));
                        jsPc1.Controls.Add(new LiteralControl("<input type='checkbox' name='check_type2' id='check_type2' value=" + a + "></td>"));

                        // The option list is queried inside the row loop, so each row repeats the
                        // same findByParentCode call.
                        DataTable dt21 = new RegisterCreditInfo().findByParentCode("02");
                        jsPc1.Controls.Add(new LiteralControl("<td><div><select name='type2_" + a + "_IntegralID' id='type2_" + a + "_IntegralID' style='width:100px;height:30px;'  onchange='ChangeArea(this,2)' ><option value='0'>---请选择---</option>"));
                        for (int j = 0; j < dt21.Rows.Count; j++)
                        {
                            jsPc1.Controls.Add(new LiteralControl("<option value='" + dt21.Rows[j]["TypeCode"].ToString() + "'>" + dt21.Rows[j]["TypeName"].ToString() + "</option>"));

                        }
                        // The stored IntegralID is selected by an inline script placed after the
                        // options, the same way as in the type 1 rows.
                        jsPc1.Controls.Add(new LiteralControl("<script>eval(\"myForm.type2_" + a + "_IntegralID\").value='" + dt2.Rows[i]["IntegralID"].ToString() + "';</script> \r\n"));
                        jsPc1.Controls.Add(new LiteralControl("</select><div></td>"));
                        if (origin != "zhoushanPlatform")
                        {
                            // Attachment handling matches type 1. An empty or "0" FileID gets a
                            // fresh ID, and the element ids use the digit 2 so they stay distinct
                            // from the other tables.
                            string attachmentId = dt2.Rows[i]["FileID"].ToString() == "" || dt2.Rows[i]["FileID"].ToString() == "0" ? PublicFuction.CNullToStr(new SystemFile().getFileId()) : dt2.Rows[i]["FileID"].ToString();
                            string StrHandlerUploadFileScript = new SystemFile().GetEditList(PublicFuction.CNullToInt64(attachmentId)) + "<div id='fsUploadProgress2_" + a + "'></div><script type=\"text/javascript\">new ns_swfupload({ ID: \"BtnUpLoad2_" + a + "\", UploadProgress: \"fsUploadProgress2_" + a + "\", Path: \"\\\\SelraTra\\\\upload\\\\user\\\\\", FileID: " + PublicFuction.CNullToInt64(attachmentId) + ", Encrypt: false });</script>";
                            jsPc1.Controls.Add(new LiteralControl("<td><div style='width:180px'><input type='hidden' name='type2_" + a + "_FileID' id='type2_" + a + "_FileID' value='" + attachmentId + "' /><span id='BtnUpLoad2_" + a + "'></span>" + StrHandlerUploadFileScript + "</div></td>"));
                        }
                        else
                        {
                            string url = dt2.Rows[i]["FileUrl"].ToString();
                            jsPc1.Controls.Add(new LiteralControl("<td><div><input  style='width:180px' class='specialUrl' type='text' name='type2_" + a + "_FileUrl'  id='type2_" + a + "_FileUrl' data-url='" + dt2.Rows[i]["FileUrl"].ToString() + "'  value='" + dt2.Rows[i]["FileUrl"].ToString().Split('/')[dt2.Rows[i]["FileUrl"].ToString().Split('/').Length - 1] + "' onclick='downLoadFile(\"" + dt2.Rows[i]["FileUrl"].ToString() + "\")' /></div></td>"));
                        }
                        jsPc1.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type2_" + a + "_Remark' id='type2_" + a + "_Remark' style='width:100%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' overflow='auto' maxlength='150'>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt2.Rows[i]["Remark"])) + "</textarea></div></td>"));
                        jsPc1.Controls.Add(new LiteralControl("<td><div><input type='input' name='type2_" + a + "_NegativeScore' id='type2_" + a + "_NegativeScore' value='" + dt2.Rows[i]["NegativeScore"] + "' readonly='readonly'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                        //初审
                        if (Type == "finalCheck" || Type == "totalFirstCheck" || (Type.Equals("update")
                        && ((status.Equals("2") || status.Equals("3") || status.Equals("5") || status.Equals("6") || status.Equals("7")))
                        && (!string.IsNullOrEmpty(dt2.Rows[i]["FirstAuditScore"].ToString()))) || (viewType == "1" && status.Equals("5")))
                        {
                            jsPc1.Controls.Add(new LiteralControl("<td><div  style='width:100px'><input type='hidden' id='type2_" + a + "_FirstAudit' value='1,0' />"));
                            jsPc1.Controls.Add(new LiteralControl("<input type='radio' name='type2_" + a + "_FirstAudit' id='type2_" + a + "_FirstAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt2.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type2_" + a + "_FirstAudit_1'>通过</label>"));
                            jsPc1.Controls.Add(new LiteralControl("<input type='radio' name='type2_" + a + "_FirstAudit' id='type2_" + a + "_FirstAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt2.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type2_" + a + "_FirstAudit_2'>未通过</label></div></td>"));
                            jsPc1.Controls.Add(new LiteralControl("<td><div><input type='input' name='type2_" + a + "_FirstAuditScore' id='type2_" + a + "_FirstAuditScore' value='" + dt2.Rows[i]["FirstAuditScore"] + "'  readonly='readonly'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));


                        }
                        //复审
                        if (Type == "finalCheck"
                         || Type.Equals("update")
                         && ((status.Equals("3") || status.Equals("5") || status.Equals("7")))
                         && (!string.IsNullOrEmpty(dt2.Rows[i]["SecondAuditScore"].ToString())) || (viewType == "1" && status.Equals("5")))
                        {
                            jsPc1.Controls.Add(new LiteralControl("<td><div style='width:100px'><input type='hidden' id='type2_" + a + "_SecondAudit' value='1,0' />"));
                            // When no second-audit values are stored, they are pre-filled from
                            // FirstAudit and FirstAuditScore, exactly as in the type 1 rows.
                            if (String.IsNullOrEmpty(PublicFuction.CNullToStr(dt2.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dt2.Rows[i]["SecondAudit"])))
                            {
                                jsPc1.Controls.Add(new LiteralControl("<input type='radio' name='type2_" + a + "_SecondAudit' id='type2_" + a + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt2.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type2_" + a + "_SecondAudit_1'>通过</label>"));
                                jsPc1.Controls.Add(new LiteralControl("<input type='radio' name='type2_" + a + "_SecondAudit' id='type2_" + a + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt2.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type2_" + a + "_SecondAudit_2'>未通过</label></div></td>"));
                                jsPc1.Controls.Add(new LiteralControl("<td><div><input type='input' name='type2_" + a + "_SecondAuditScore' id='type2_" + a + "_SecondAuditScore' value='" + dt2.Rows[i]["FirstAuditScore"] + "'  readonly='readonly'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                            }
                            else
                            {
                                jsPc1.Controls.Add(new LiteralControl("<input type='radio' name='type2_" + a + "_SecondAudit' id='type2_" + a + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt2.Rows[i]["SecondAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type2_" + a + "_SecondAudit_1'>通过</label>"));
                                jsPc1.Controls.Add(new LiteralControl("<input type='radio' name='type2_" + a + "_SecondAudit' id='type2_" + a + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt2.Rows[i]["SecondAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type2_" + a + "_SecondAudit_2'>未通过</label></div></td>"));
                                jsPc1.Controls.Add(new LiteralControl("<td><div><input type='input' name='type2_" + a + "_SecondAuditScore' id='type2_" + a + "_SecondAuditScore' value='" + dt2.Rows[i]["SecondAuditScore"] + "'  readonly='readonly'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                            }
                        }
                        //终审
                        if (Type == "update" && RoleID.Contains("1") && status.Equals("5")
                            || (viewType == "1" && status.Equals("5")))
                        {
                            if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt2.Rows[i]["FinalAuditScore"])))
                            {
                                jsPc1.Controls.Add(new LiteralControl("<td><div><input type='input' name='type2_" + a + "_FinalAuditScore' id='type2_" + a + "_FinalAuditScore' value='" + dt2.Rows[i]["SecondAuditScore"] + "'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                            }
                            else
                            {
                                jsPc1.Controls.Add(new LiteralControl("<td><div><input type='input' name='type2_" + a + "_FinalAuditScore' id='type2_" + a + "_FinalAuditScore' value='" + dt2.Rows[i]["FinalAuditScore"] + "'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                            }
                        }
                       
                        jsPc1.Controls.Add(new LiteralControl("</tr>"));
                        a = a + 1;
                    }
                    // This sets rowindex1 to this table's row count, assigning the same variable
                    // as the type 1 table.
                    jsPc1.Controls.Add(new LiteralControl("<script>rowindex1='" + a + "';</script>"));
                }
            }
            //  ////守合同
            DataTable dt3 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=1 and A.DetailType=3 and a.developId = '" + sqlDevelopId + "'");
            if (dt3 != null)
            {
                if (dt3.Rows.Count > 0)
                {
                    int a = 0;
                    for (int i = 0; i < dt3.Rows.Count; i++)
                    {
                        jsPc2.Controls.Add(new LiteralControl("<tr>"));
                        jsPc2.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='Type' value='01' id='type3_" + a + "_Type'>"));
                        jsPc2.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='03' id='type3_" + a + "_DetailType'>"));
                        jsPc2.Controls.Add(new LiteralControl("<input type='checkbox' name='check_type3' id='check_type3' value=" + a + "></div></td>"));
                        // As with type 2, the option lookup runs once per row inside the loop.
                        DataTable dtbuketype = new RegisterCreditInfo().findByParentCode("03");
                        jsPc2.Controls.Add(new LiteralControl("<td><div><select name='type3_" + a + "_IntegralID' id='type3_" + a + "_IntegralID' style='width:100px;height:30px;'   onchange='ChangeArea(this,3)' ><option value='0'>---请选择---</option>"));
                        for (int j = 0; j < dtbuketype.Rows.Count; j++)
                        {
                            jsPc2.Controls.Add(new LiteralControl("<option value='" + dtbuketype.Rows[j]["TypeCode"].ToString() + "'>" + dtbuketype.Rows[j]["TypeName"].ToString() + "</option>"));
                        }
                        jsPc2.Controls.Add(new LiteralControl("<script>eval(\"myForm.type3_" + a + "_IntegralID\").value='" + dt3.Rows[i]["IntegralID"].ToString() + "';</script> \r\n"));
                        jsPc2.Controls.Add(new LiteralControl("</select></div></td>"));
                        if (origin != "zhoushanPlatform")
                        {
                            // An empty or "0" FileID is replaced by a fresh getFileId value.
                            // Element ids use the digit 3.
                            string attachmentId = dt3.Rows[i]["FileID"].ToString() == "" || dt3.Rows[i]["FileID"].ToString() == "0" ? PublicFuction.CNullToStr(new SystemFile().getFileId()) : dt3.Rows[i]["FileID"].ToString();
                            string StrHandlerUploadFileScript = new SystemFile().GetEditList(PublicFuction.CNullToInt64(attachmentId)) + "<div id='fsUploadProgress3_" + a + "'></div><script type=\"text/javascript\">new ns_swfupload({ ID: \"BtnUpLoad3_" + a + "\", UploadProgress: \"fsUploadProgress3_" + a + "\", Path: \"\\\\SelraTra\\\\upload\\\\user\\\\\", FileID: " + PublicFuction.CNullToInt64(attachmentId) + ", Encrypt: false });</script>";
                            jsPc2.Controls.Add(new LiteralControl("<td><div  style='width:180px'><input type='hidden' name='type3_" + a + "_FileID' id='type3_" + a + "_FileID' value='" + attachmentId + "' /><span id='BtnUpLoad3_" + a + "'></span>" + StrHandlerUploadFileScript + "</div></td>"));
                        }
                        else
                        {
                            string url = dt3.Rows[i]["FileUrl"].ToString();
                            jsPc2.Controls.Add(new LiteralControl("<td><div><input style='width:180px' class='specialUrl' type='text' name='type3_" + a + "_FileUrl'  id='type3_" + a + "_FileUrl' data-url='" + dt3.Rows[i]["FileUrl"].ToString() + "'  value='" + dt3.Rows[i]["FileUrl"].ToString().Split('/')[dt3.Rows[i]["FileUrl"].ToString().Split('/').Length - 1] + "' onclick='downLoadFile(\"" + dt3.Rows[i]["FileUrl"].ToString() + "\")' /></div></td>"));
                        }                      
                        jsPc2.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type3_" + a + "_Remark' id='type3_" + a + "_Remark'  style='width:100%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' overflow='auto' maxlength='150'>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt3.Rows[i]["Remark"])) + "</textarea></div></td>"));
                        jsPc2.Controls.Add(new LiteralControl("<td><div><input type='input' name='type3_" + a + "_NegativeScore' id='type3_" + a + "_NegativeScore' value='" + dt3.Rows[i]["NegativeScore"] + "' readonly='readonly'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                        //初审
                        if (Type == "finalCheck" || Type == "totalFirstCheck" || (Type.Equals("update")
                         && ((status.Equals("2") || status.Equals("3") || status.Equals("5") || status.Equals("6") || status.Equals("7")))
                         && !String.IsNullOrEmpty(PublicFuction.CNullToStr(dt3.Rows[i]["FirstAuditScore"]))) || (viewType == "1" && status.Equals("5")))
                        {
                            jsPc2.Controls.Add(new LiteralControl("<td><div style='width:100px'><input type='hidden' id='type3_" + a + "_FirstAudit' value='1,0' />"));
                            jsPc2.Controls.Add(new LiteralControl("<input type='radio' name='type3_" + a + "_FirstAudit' id='type3_" + a + "_FirstAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt3.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type3_" + a + "_FirstAudit_1'>通过</label>"));
                            jsPc2.Controls.Add(new LiteralControl("<input type='radio' name='type3_" + a + "_FirstAudit' id='type3_" + a + "_FirstAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt3.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type3_" + a + "_FirstAudit_2'>未通过</label></div></td>"));
                            jsPc2.Controls.Add(new LiteralControl("<td><div><input type='input' name='type3_" + a + "_FirstAuditScore' id='type3_" + a + "_FirstAuditScore' value='" + dt3.Rows[i]["FirstAuditScore"] + "'  readonly='readonly'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));                      

                        }
                        //复审
                        if (Type == "finalCheck"
                          || Type.Equals("update")
                         && ((status.Equals("3") || status.Equals("5") || status.Equals("7")))
                         && (!string.IsNullOrEmpty(dt3.Rows[i]["SecondAuditScore"].ToString())) || (viewType == "1" && status.Equals("5")))
                        {
                            jsPc2.Controls.Add(new LiteralControl("<td><div style='width:100px'><input type='hidden' id='type3_" + a + "_SecondAudit' value='1,0' />"));
                            //第一次审核
                            if (String.IsNullOrEmpty(PublicFuction.CNullToStr(dt3.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dt3.Rows[i]["SecondAudit"])))
                            {
                                jsPc2.Controls.Add(new LiteralControl("<input type='radio' name='type3_" + a + "_SecondAudit' id='type3_" + a + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt3.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type3_" + a + "_SecondAudit_1'>通过</label>"));
                                jsPc2.Controls.Add(new LiteralControl("<input type='radio' name='type3_" + a + "_SecondAudit' id='type3_" + a + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt3.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type3_" + a + "_SecondAudit_2'>未通过</label></div></td>"));
                                jsPc2.Controls.Add(new LiteralControl("<td><div><input type='input' name='type3_" + a + "_SecondAuditScore' id='type3_" + a + "_SecondAuditScore' value='" + dt3.Rows[i]["FirstAuditScore"] + "'  readonly='readonly'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                            }
                            else
                            {
                                jsPc2.Controls.Add(new LiteralControl("<input type='radio' name='type3_" + a + "_SecondAudit' id='type3_" + a + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt3.Rows[i]["SecondAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type3_" + a + "_SecondAudit_1'>通过</label>"));
                                jsPc2.Controls.Add(new LiteralControl("<input type='radio' name='type3_" + a + "_SecondAudit' id='type3_" + a + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt3.Rows[i]["SecondAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type3_" + a + "_SecondAudit_2'>未通过</label></div></td>"));
                                jsPc2.Controls.Add(new LiteralControl("<td><div><input type='input' name='type3_" + a + "_SecondAuditScore' id='type3_" + a + "_SecondAuditScore' value='" + dt3.Rows[i]["SecondAuditScore"] + "'  readonly='readonly'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                            }
                        }
                        //终审
                        if (Type == "update" && RoleID.Contains("1") && status.Equals("5")
                            || (viewType == "1" && status.Equals("5")))
                        {
                            if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt3.Rows[i]["FinalAuditScore"])))
                            {
                                jsPc2.Controls.Add(new LiteralControl("<td><div><input type='input' name='type3_" + a + "_FinalAuditScore' id='type3_" + a + "_FinalAuditScore' value='" + dt3.Rows[i]["SecondAuditScore"] + "'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                            }
                            else
                            {
                                jsPc2.Controls.Add(new LiteralControl("<td><div><input type='input' name='type3_" + a + "_FinalAuditScore' id='type3_" + a + "_FinalAuditScore' value='" + dt3.Rows[i]["FinalAuditScore"] + "'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                            }
                        }
                        jsPc2.Controls.Add(new LiteralControl("</tr>"));
                        a = a + 1;
                    }
                    jsPc2.Controls.Add(new LiteralControl("<script>rowindex1='" + a + "';</script>"));
                }
            }
            //编写相关其他标准
            DataTable dt4 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=1 and A.DetailType=4 and a.developId = '" + sqlDevelopId + "'");
            if (dt4 != null)
            {
                if (dt4.Rows.Count > 0)
                {
                    int a = 0;
                    for (int i = 0; i < dt4.Rows.Count; i++)
                    {
                        jsPc3.Controls.Add(new LiteralControl("<tr>"));
                        jsPc3.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='Type' value='01' id='type4_" + a + "_Type'>"));
                        jsPc3.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='04' id='type4_" + a + "_DetailType'>"));
                        jsPc3.Controls.Add(new LiteralControl("<input type='checkbox' name='check_type4' id='check_type4' value=" + a + "></div></td>"));
                        // The "04" lookup is repeated for every row inside the loop.
                        DataTable dtPD = new RegisterCreditInfo().findByParentCode("04");                      
                        jsPc3.Controls.Add(new LiteralControl("<td><div><select name='type4_" + a + "_IntegralType' id='type4_" + a + "_IntegralType' style='width:100px;height:30px;' onchange='ChangeType(this,4)' ><option value='0'>---请选择---</option>"));
                        for (int k = 0; k < dtPD.Rows.Count; k++)
                        {
                            jsPc3.Controls.Add(new LiteralControl("<option value='" + dtPD.Rows[k]["TypeCode"].ToString() + "'>" + dtPD.Rows[k]["TypeName"].ToString() + "</option>"));
                        }
                        // Here the selecting script and the closing select tag share one literal.
                        // The script still comes after every option, so the stored IntegralType
                        // can be selected.
                        jsPc3.Controls.Add(new LiteralControl("<script>eval(\"myForm.type4_" + a + "_IntegralType\").value='" + dt4.Rows[i]["IntegralType"].ToString() + "';</script></select></div></td>\r\n"));
                        // The second-level options are loaded for each row from that row's own
                        // stored IntegralID, so different rows can list different options.
                        DataTable dt41 = new RegisterCreditInfo().findByCode(PublicFuction.CNullToStr(dt4.Rows[i]["IntegralID"]));
                        jsPc3.Controls.Add(new LiteralControl("<td><div><span type='IntegralID'><select name='type4_" + a + "_IntegralID' id='type4_" + a + "_IntegralID'   onchange='ChangeArea(this,4)' style='width:70px;height:30px;'><option value='0'>---请选择---</option>"));
                        for (int l = 0; l < dt41.Rows.Count; l++)
                        {
                            jsPc3.Controls.Add(new LiteralControl("<option value='" + dt41.Rows[l]["TypeCode"].ToString() + "'>" + dt41.Rows[l]["TypeName"].ToString() + "</option>"));
                        }
                        jsPc3.Controls.Add(new LiteralControl("<script>eval(\"myForm.type4_" + a + "_IntegralID\").value='" + dt4.Rows[i]["IntegralID"].ToString() + "';</script> \r\n"));
                        jsPc3.Controls.Add(new LiteralControl("</select></span></div></td>"));
                        if (origin != "zhoushanPlatform")
                        {
                            // Attachment ID rule as before. Element ids use the digit 4.
                            string attachmentId = dt4.Rows[i]["FileID"].ToString() == "" || dt4.Rows[i]["FileID"].ToString() == "0" ? PublicFuction.CNullToStr(new SystemFile().getFileId()) : dt4.Rows[i]["FileID"].ToString();
                            string StrHandlerUploadFileScript = new SystemFile().GetEditList(PublicFuction.CNullToInt64(attachmentId)) + "<div id='fsUploadProgress4_" + a + "'></div><script type=\"text/javascript\">new ns_swfupload({ ID: \"BtnUpLoad4_" + a + "\", UploadProgress: \"fsUploadProgress4_" + a + "\", Path: \"\\\\SelraTra\\\\upload\\\\user\\\\\", FileID: " + PublicFuction.CNullToInt64(attachmentId) + ", Encrypt: false });</script>";
                            jsPc3.Controls.Add(new LiteralControl("<td><div style='width:180px'><input type='hidden' name='type4_" + a + "_FileID' id='type4_" + a + "_FileID' value='" + attachmentId + "' /><span id='BtnUpLoad4_" + a + "'></span>" + StrHandlerUploadFileScript + "</div></td>"));
                        }
                        else
                        {
                            string url = dt4.Rows[i]["FileUrl"].ToString();
                            jsPc3.Controls.Add(new LiteralControl("<td><div><input  style='width:180px' class='specialUrl' type='text' name='type4_" + a + "_FileUrl'  id='type4_" + a + "_FileUrl' data-url='" + dt4.Rows[i]["FileUrl"].ToString() + "'  value='" + dt4.Rows[i]["FileUrl"].ToString().Split('/')[dt4.Rows[i]["FileUrl"].ToString().Split('/').Length - 1] + "' onclick='downLoadFile(\"" + dt4.Rows[i]["FileUrl"].ToString() + "\")' /></div></td>"));
                        }
                        jsPc3.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type4_" + a + "_Remark' id='type4_" + a + "_Remark' style='width:100%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' overflow='auto'  maxlength='150'>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt4.Rows[i]["Remark"])) + "</textarea></div></td>"));
                        jsPc3.Controls.Add(new LiteralControl("<td><div><input type='input' name='type4_" + a + "_NegativeScore' id='type4_" + a + "_NegativeScore' value='" + dt4.Rows[i]["NegativeScore"] + "' readonly='readonly'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                        //初审
                        if (Type == "finalCheck" || Type == "totalFirstCheck" || (Type.Equals("update")
                         && ((status.Equals("2") || status.Equals("3") || status.Equals("5") || status.Equals("6") || status.Equals("7")))
                         && (!string.IsNullOrEmpty(dt4.Rows[i]["FirstAuditScore"].ToString()))) || (viewType == "1" && status.Equals("5")))
                        {
                            jsPc3.Controls.Add(new LiteralControl("<td><div style='width:100px'><input type='hidden' id='type4_" + a + "_FirstAudit' value='1,0' />"));
                            jsPc3.Controls.Add(new LiteralControl("<input type='radio' name='type4_" + a + "_FirstAudit' id='type4_" + a + "_FirstAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt4.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type4_" + a + "_FirstAudit_1'>通过</label>"));
                            jsPc3.Controls.Add(new LiteralControl("<input type='radio' name='type4_" + a + "_FirstAudit' id='type4_" + a + "_FirstAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt4.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type4_" + a + "_FirstAudit_2'>未通过</label></div></td>"));
                            jsPc3.Controls.Add(new LiteralControl("<td><div><input type='input' name='type4_" + a + "_FirstAuditScore' id='type4_" + a + "_FirstAuditScore' value='" + dt4.Rows[i]["FirstAuditScore"] + "'  readonly='readonly'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                        }
                        //复审
                        if (Type == "finalCheck"
                          || Type.Equals("update")
                         && ((status.Equals("3") || status.Equals("5") || status.Equals("7")))
                         && (!string.IsNullOrEmpty(dt4.Rows[i]["SecondAuditScore"].ToString())) || (viewType == "1" && status.Equals("5")))
                        {
                            jsPc3.Controls.Add(new LiteralControl("<td><div style='width:100px'><input type='hidden' id='type4_" + a + "_SecondAudit' value='1,0' />"));
                            //第一次审核
                            if (String.IsNullOrEmpty(PublicFuction.CNullToStr(dt4.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dt4.Rows[i]["SecondAudit"])))
                            {
                                jsPc3.Controls.Add(new LiteralControl("<input type='radio' name='type4_" + a + "_SecondAudit' id='type4_" + a + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt4.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type4_" + a + "_SecondAudit_1'>通过</label>"));
                                jsPc3.Controls.Add(new LiteralControl("<input type='radio' name='type4_" + a + "_SecondAudit' id='type4_" + a + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt4.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type4_" + a + "_SecondAudit_2'>未通过</label></div></td>"));
                                jsPc3.Controls.Add(new LiteralControl("<td><div><input type='input' name='type4_" + a + "_SecondAuditScore' id='type4_" + a + "_SecondAuditScore' value='" + dt4.Rows[i]["FirstAuditScore"] + "' readonly='readonly'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                            }
                            else
                            {
                                jsPc3.Controls.Add(new LiteralControl("<input type='radio' name='type4_" + a + "_SecondAudit' id='type4_" + a + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt4.Rows[i]["SecondAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type4_" + a + "_SecondAudit_1'>通过</label>"));
                                jsPc3.Controls.Add(new LiteralControl("<input type='radio' name='type4_" + a + "_SecondAudit' id='type4_" + a + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt4.Rows[i]["SecondAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type4_" + a + "_SecondAudit_2'>未通过</label></div></td>"));
                                jsPc3.Controls.Add(new LiteralControl("<td><div><input type='input' name='type4_" + a + "_SecondAuditScore' id='type4_" + a + "_SecondAuditScore' value='" + dt4.Rows[i]["SecondAuditScore"] + "' readonly='readonly'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                            }
                        }
                        //终审
                        if (Type == "update" && RoleID.Contains("1") && status.Equals("5")
                            || (viewType == "1" && status.Equals("5")))
                        {
                            if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt4.Rows[i]["FinalAuditScore"])))
                            {
                                jsPc3.Controls.Add(new LiteralControl("<td><div><input type='input' name='type4_" + a + "_FinalAuditScore' id='type4_" + a + "_FinalAuditScore' value='" + dt4.Rows[i]["SecondAuditScore"] + "'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                            }
                            else
                            {
                                jsPc3.Controls.Add(new LiteralControl("<td><div><input type='input' name='type4_" + a + "_FinalAuditScore' id='type4_" + a + "_FinalAuditScore' value='" + dt4.Rows[i]["FinalAuditScore"] + "'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                            }
                        }
                        jsPc3.Controls.Add(new LiteralControl("</tr>"));
                        a = a + 1;
                    }
                    jsPc3.Controls.Add(new LiteralControl("<script>rowindex1='" + a + "';</script>"));
                }
            }
            ////垃圾分类
            DataTable dt5 = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=1 and A.DetailType=5 and a.developId = '" + sqlDevelopId + "'");
            if (dt5 != null)
            {
                if (dt5.Rows.Count > 0)
                {
                    int a = 0;
                    for (int i = 0; i < dt5.Rows.Count; i++)
                    {
                        jsPc4.Controls.Add(new LiteralControl("<tr>"));
                        jsPc4.Controls.Add(new LiteralControl("<td><div><input type='hidden' name='Type' value='01' id='type5_" + a + "_Type'>"));
                        jsPc4.Controls.Add(new LiteralControl("<input type='hidden' name='DetailType' value='05' id='type5_" + a + "_DetailType'>"));
                        jsPc4.Controls.Add(new LiteralControl("<input type='checkbox' name='check_type5' id='check_type5' value=" + a + "></div></td>"));
                        // The "05" option list is queried again for each row.
                        DataTable dtty = new RegisterCreditInfo().findByParentCode("05");                      
                        jsPc4.Controls.Add(new LiteralControl("<td><div><select name='type5_" + a + "_IntegralID' id='type5_" + a + "_IntegralID'  onchange='ChangeArea(this,5)' style='width:100px;height:30px;'><option value='0'>---请选择---</option>"));
                        for (int j = 0; j < dtty.Rows.Count; j++)
                        {
                            jsPc4.Controls.Add(new LiteralControl("<option value='" + dtty.Rows[j]["TypeCode"].ToString() + "'>" + dtty.Rows[j]["TypeName"].ToString() + "</option>"));
                        }
                        jsPc4.Controls.Add(new LiteralControl("<script>eval(\"myForm.type5_" + a + "_IntegralID\").value='" + dt5.Rows[i]["IntegralID"].ToString() + "';</script> \r\n"));
                        jsPc4.Controls.Add(new LiteralControl("</select></div></td>"));
                        if (origin != "zhoushanPlatform")
                        {
                            // Attachment ID rule as before. Element ids use the digit 5.
                            string attachmentId = dt5.Rows[i]["FileID"].ToString() == "" || dt5.Rows[i]["FileID"].ToString() == "0" ? PublicFuction.CNullToStr(new SystemFile().getFileId()) : dt5.Rows[i]["FileID"].ToString();
                            string StrHandlerUploadFileScript = new SystemFile().GetEditList(PublicFuction.CNullToInt64(attachmentId)) + "<div id='fsUploadProgress5_" + a + "'></div><script type=\"text/javascript\">new ns_swfupload({ ID: \"BtnUpLoad5_" + a + "\", UploadProgress: \"fsUploadProgress5_" + a + "\", Path: \"\\\\SelraTra\\\\upload\\\\user\\\\\", FileID: " + PublicFuction.CNullToInt64(attachmentId) + ", Encrypt: false });</script>";
                            jsPc4.Controls.Add(new LiteralControl("<td><div style='width:180px'><input type='hidden' name='type5_" + a + "_FileID' id='type5_" + a + "_FileID' value='" + attachmentId + "' /><span id='BtnUpLoad5_" + a + "'></span>" + StrHandlerUploadFileScript + "</div></td>"));
                        }
                        else
                        {
                            string url = dt5.Rows[i]["FileUrl"].ToString();
                            jsPc4.Controls.Add(new LiteralControl("<td><div><input style='width:180px' class='specialUrl' type='text' name='type5_" + a + "_FileUrl'  id='type5_" + a + "_FileUrl' data-url='" + dt5.Rows[i]["FileUrl"].ToString() + "'  value='" + dt5.Rows[i]["FileUrl"].ToString().Split('/')[dt5.Rows[i]["FileUrl"].ToString().Split('/').Length - 1] + "' onclick='downLoadFile(\"" + dt5.Rows[i]["FileUrl"].ToString() + "\")' /></div></td>"));
                        }                       
                        jsPc4.Controls.Add(new LiteralControl("<td><div><textarea type='input' name='type5_" + a + "_Remark' id='type5_" + a + "_Remark'  style='width:100%;padding:5px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:63px;' overflow='auto' maxlength='150'>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(dt5.Rows[i]["Remark"])) + "</textarea></div></td>"));
                        jsPc4.Controls.Add(new LiteralControl("<td><div><input type='input' name='type5_" + a + "_NegativeScore' id='type5_" + a + "_NegativeScore' value='" + dt5.Rows[i]["NegativeScore"] + "' readonly='readonly' style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                        //初审
                        if (Type == "finalCheck" || Type == "totalFirstCheck" || (Type.Equals("update")
                         && ((status.Equals("2") || status.Equals("3") || status.Equals("5") || status.Equals("6") || status.Equals("7")))
                         && (!string.IsNullOrEmpty(dt5.Rows[i]["FirstAuditScore"].ToString()))) || (viewType == "1" && status.Equals("5")))
                        {
                            jsPc4.Controls.Add(new LiteralControl("<td><div style='width:100px'><input type='hidden' id='type5_" + a + "_FirstAudit' value='1,0' />"));
                            jsPc4.Controls.Add(new LiteralControl("<input type='radio' name='type5_" + a + "_FirstAudit' id='type5_" + a + "_FirstAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt5.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type5_" + a + "_FirstAudit_1'>通过</label>"));
                            jsPc4.Controls.Add(new LiteralControl("<input type='radio' name='type5_" + a + "_FirstAudit' id='type5_" + a + "_FirstAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt5.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type5_" + a + "_FirstAudit_2'>未通过</label></div></td>"));
                            jsPc4.Controls.Add(new LiteralControl("<td><div><input type='input' name='type5_" + a + "_FirstAuditScore' id='type5_" + a + "_FirstAuditScore' value='" + dt5.Rows[i]["FirstAuditScore"] + "' readonly='readonly'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                        }
                        //复审
                        if (Type == "finalCheck"
                          || Type.Equals("update")
                         && ((status.Equals("3") || status.Equals("5") || status.Equals("7")))
                         && (!string.IsNullOrEmpty(dt5.Rows[i]["SecondAuditScore"].ToString())) || (viewType == "1" && status.Equals("5")))
                        {
                            jsPc4.Controls.Add(new LiteralControl("<td><div style='width:100px'><input type='hidden' id='type5_" + a + "_SecondAudit' value='1,0' />"));
                            //第一次审核
                            if (String.IsNullOrEmpty(PublicFuction.CNullToStr(dt5.Rows[i]["SecondAuditScore"])) && string.IsNullOrEmpty(PublicFuction.CNullToStr(dt5.Rows[i]["SecondAudit"])))
                            {
                                jsPc4.Controls.Add(new LiteralControl("<input type='radio' name='type5_" + a + "_SecondAudit' id='type5_" + a + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt5.Rows[i]["FirstAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type5_" + a + "_SecondAudit_1'>通过</label>"));
                                jsPc4.Controls.Add(new LiteralControl("<input type='radio' name='type5_" + a + "_SecondAudit' id='type5_" + a + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt5.Rows[i]["FirstAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type5_" + a + "_SecondAudit_2'>未通过</label></div></td>"));
                                jsPc4.Controls.Add(new LiteralControl("<td><div><input type='input' name='type5_" + a + "_SecondAuditScore' id='type5_" + a + "_SecondAuditScore' value='" + dt5.Rows[i]["FirstAuditScore"] + "' readonly='readonly'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                            }
                            else
                            {
                                jsPc4.Controls.Add(new LiteralControl("<input type='radio' name='type5_" + a + "_SecondAudit' id='type5_" + a + "_SecondAudit_1' value='1' onclick='SetCheck(this,1)' " + (dt5.Rows[i]["SecondAudit"].Equals(1) ? "checked='checked'" : "") + " ><label for='type5_" + a + "_SecondAudit_1'>通过</label>"));
                                jsPc4.Controls.Add(new LiteralControl("<input type='radio' name='type5_" + a + "_SecondAudit' id='type5_" + a + "_SecondAudit_2' value='0' onclick='SetCheck(this,1)' " + (dt5.Rows[i]["SecondAudit"].Equals(0) ? "checked='checked'" : "") + " ><label for='type5_" + a + "_SecondAudit_2'>未通过</label></div></td>"));
                                jsPc4.Controls.Add(new LiteralControl("<td><div><input type='input' name='type5_" + a + "_SecondAuditScore' id='type5_" + a + "_SecondAuditScore' value='" + dt5.Rows[i]["SecondAuditScore"] + "' readonly='readonly'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                            }
                        }
                        //终审
                        if (Type == "update" && RoleID.Contains("1") && status.Equals("5")
                            || (viewType == "1" && status.Equals("5")))
                        {
                            if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt5.Rows[i]["FinalAuditScore"])))
                            {
                                jsPc4.Controls.Add(new LiteralControl("<td><div><input type='input' name='type5_" + a + "_FinalAuditScore' id='type5_" + a + "_FinalAuditScore' value='" + dt5.Rows[i]["SecondAuditScore"] + "'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                            }
                            else
                            {
                                jsPc4.Controls.Add(new LiteralControl("<td><div><input type='input' name='type5_" + a + "_FinalAuditScore' id='type5_" + a + "_FinalAuditScore' value='" + dt5.Rows[i]["FinalAuditScore"] + "'  style='width:60px;background:#ffffff;border:1px solid #cccccc;border-radius:3px;height:30px;line-height:30px;padding-left:5px;'></div></td>"));
                            }
                        }
                        jsPc4.Controls.Add(new LiteralControl("</tr>"));
                        a = a + 1;
                    }
                    // Assigns rowindex1 again, this time with this table's row count.
                    jsPc4.Controls.Add(new LiteralControl("<script>rowindex1='" + a + "';</script>"));
                }
            }



        }
       //获奖、违纪表上传附件
        [AjaxPro.AjaxMethod]
        public string uploadFile()
        {
            // Requests a new attachment ID from SystemFile and returns it as an escaped string.
            // Client script can then attach files to a row added after the page loaded.
            long attachmentId = new SystemFile().getFileId();
            return PublicFunction.escape(PublicFuction.CNullToStr(attachmentId));
        }
        [AjaxPro.AjaxMethod]
        public string GetScore(String TypeCode)
        {
            // Looks up the TypeValue for one type code, with apostrophes in the code doubled
            // first. TypeValue defaults to "0", so an unknown code returns "0". When several rows
            // match, only the first is used.
            DataTable dt =new RegisterCreditInfo().GetTypeValue(" and a.TypeCode = '" + EscapeSql(TypeCode) + "'");
            string TypeValue = "0";
            if (dt.Rows.Count > 0)
            {
                TypeValue = PublicFuction.CNullToStr(dt.Rows[0]["TypeValue"]);
            }
            return PublicFunction.escape(PublicFuction.CNullToStr(TypeValue));
        }

        [AjaxPro.AjaxMethod]
        public string GetIntegralID(string IntegralType,string indexrow,string Type)
        {
            // Builds the second-level select for a row added or changed on the client. It uses the
            // same type{Type}_{indexrow}_IntegralID naming as setData, so SaveInfo parses these
            // rows the same way. For example, Type "4" and indexrow "2" give type4_2_IntegralID.
            // An empty lookup returns only the placeholder option.
            DataTable dt = new RegisterCreditInfo().findByParentCode(IntegralType);
            StringBuilder strIntegralID = new StringBuilder();
            strIntegralID.Append("<select name='type" + Type + "_" + indexrow + "_IntegralID' id='type" + Type + "_" + indexrow + "_IntegralID' style='width:98%;height:30px;' onchange='ChangeArea(this," + Type + " ) '><option value='0'>---请选择---</option>");
            if (dt.Rows.Count > 0)
            {
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    strIntegralID.Append("<option value='" + dt.Rows[j]["TypeCode"].ToString() + "'>" + dt.Rows[j]["TypeName"].ToString() + "</option>");

                }
                
            }
            strIntegralID.Append("</select>");
            // The HTML is escaped with PublicFunction.escape before it is returned, the same as
            // every other Ajax result on this page.
            return PublicFunction.escape(Convert.ToString(strIntegralID));
        }
        
        protected override void OnInit(EventArgs e)
        {
            // InitializeComponent runs before base.OnInit, so anything it wires up exists before
            // the base page's initialisation.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {

        }


        /// <summary>
        /// The ReadWrite session requirement lets this Ajax call read Session. Without it, the
        /// login check below would have no session to read. The method returns an escaped JSON
        /// ReturnCode in every path.
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string SaveInfo(string SaveString, string DevelopID,string type, string CheckType, string UserID, string jumpType)
        {
            ReturnCode returnCode = new ReturnCode();
            SystemUsers util = new SystemUsers();
            // && binds tighter than ||, so the login is rejected in two cases: WEBUserID is
            // missing and jumpType is not "web", or UserID is missing and jumpType is "web".
            // Either case returns code 444.
            if (Session["WEBUserID"] == null && jumpType != "web" || Session["UserID"] == null && jumpType == "web")
            {
                returnCode.Code = 444;
                returnCode.Summary = "登陆失效，请重新登陆！";
                return PublicFunction.escape(PublicFunction.Code2Json(returnCode));
            }
            // The UserID argument is replaced by the session value, chosen by jumpType in the same
            // way as Page_Load, so the value the client sends is not used.
            UserID = PublicFuction.CNullToStr(jumpType == "web" ? Session["UserID"] : Session["WEBUserID"]);
            // The field is also set because RoleID reads this.UserID. UpdateScore's role checks
            // then see the session user.
            this.UserID = UserID;
            string sqlDevelopID = EscapeSql(DevelopID);
            // The resource row is looked up by the escaped DevelopID. Its MemberID is what the
            // ownership check compares against.
            DataTable dtR = new RegisterCreditInfo().QueryResourceInfo(" and a.ID = '" + sqlDevelopID + "'");//会员只能改自己的申报（审核员 jumptype=web 除外）
            // A missing record is refused for every caller. For a record that exists, non-"web"
            // callers must have a session user equal to MemberID. For example, MemberID "12" with
            // user "13" returns -1; with jumpType "web" the ownership test is skipped.
            if (dtR.Rows.Count == 0 || jumpType != "web" && PublicFuction.CNullToStr(dtR.Rows[0]["MemberID"]) != UserID)
            {
                returnCode.Code = -1;
                returnCode.Summary = "无权操作该记录";
                return PublicFunction.escape(PublicFunction.Code2Json(returnCode));
            }

            string strSql = string.Empty;
            ArrayList lisArrayList = new ArrayList();
            string tmpfile = "";
            // 将前台参数字符串，转换成几维数组
            string[] tmp = SaveString.Split('|');
            //日志清空
            string contextlog = string.Empty;
            DataTable dtold = new DataTable();
            //保存删除前的数据日志
            if (type == "1")
            {
                dtold = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=1 and a.DevelopID = '" + sqlDevelopID + "'");
                if (dtold.Rows.Count > 0)
                {
                    for (int i = 0; i < dtold.Rows.Count; i++)
                    {
                        string detailType = PublicFuction.CNullToStr(dtold.Rows[i]["DetailType"]);
                        //优秀获奖写入日志清空
                        if (detailType == "1")
                        {
                           
                            DataTable dtnegativeInfo = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=1 and A.DetailType=1 and a.DevelopID = '" + sqlDevelopID + "'");
                            if (dtnegativeInfo.Rows.Count > 0)
                            {
                                // The log text starts with a header and then adds one line per
                                // stored row, numbered from 1, with the row's values separated by
                                // pipes.
                                contextlog = "删除企业和员工获得表彰奖励：| 获奖类别 | 获奖级别 | 详细描述 | 自评分数 | <br /> ";
                                for (int j = 0; j < dtnegativeInfo.Rows.Count; j++)
                                {
                                    contextlog = contextlog + "第" + (j + 1) + "条记录：  IntegralID Remark NegativeScore | " + dtnegativeInfo.Rows[j]["IntegralType"].ToString() + " | " + dtnegativeInfo.Rows[j]["IntegralID"].ToString() + " | " + dtnegativeInfo.Rows[j]["Remark"].ToString() + " | " + dtnegativeInfo.Rows[j]["NegativeScore"].ToString() + " | <br />";
                                }
                            }
                            // The delete is executed at once and separately from the insert batch
                            // built later. The old rows are therefore already gone if the inserts
                            // fail.
                            DataSource.Execute(" delete from Register_NegativeInfo where Type=1 and DetailType=1 and DevelopID = '" + sqlDevelopID + "' ");
                        }
                        if (detailType == "2")
                        {
                            
                            DataTable dtnegativeInfo = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=1 and A.DetailType=2 and a.DevelopID = '" + sqlDevelopID + "'");
                            if (dtnegativeInfo.Rows.Count > 0)
                            {
                                contextlog = "删除物业服务项目创优：| 获奖级别 | 详细描述 | 自评分数 | <br /> ";
                                for (int j = 0; j < dtnegativeInfo.Rows.Count; j++)
                                {
                                    contextlog = contextlog + "第" + (j + 1) + "条记录： | " + dtnegativeInfo.Rows[j]["IntegralID"].ToString() + " | " + dtnegativeInfo.Rows[j]["Remark"].ToString() + " | " + dtnegativeInfo.Rows[j]["NegativeScore"].ToString() + " | <br />";
                                }
                            }
                            DataSource.Execute(" delete from Register_NegativeInfo where Type=1 and DetailType=2 and DevelopID = '" + sqlDevelopID + "' ");
                        }
                        if (detailType == "3")
                        {                           
                            DataTable dtnegativeInfo = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=1 and A.DetailType=3 and a.DevelopID = '" + sqlDevelopID + "'");
                            if (dtnegativeInfo.Rows.Count > 0)
                            {
                                contextlog = "之删除守合同重信用企业：| 获奖级别 | 详细描述 | 自评分数 | <br /> ";
                                for (int j = 0; j < dtnegativeInfo.Rows.Count; j++)
                                {
                                    contextlog = contextlog + "第" + (j + 1) + "条记录： | " + dtnegativeInfo.Rows[j]["IntegralID"].ToString() + " | " + dtnegativeInfo.Rows[j]["Remark"].ToString() + " | " + dtnegativeInfo.Rows[j]["NegativeScore"].ToString() + " | <br />";
                                }
                            }
                            DataSource.Execute(" delete from Register_NegativeInfo where Type=1 and DetailType=3 and DevelopID = '" + sqlDevelopID + "' ");
                        }
                        if (detailType == "4")
                        {                            
                            DataTable dtnegativeInfo = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=1 and A.DetailType=4 and a.DevelopID = '" + sqlDevelopID + "'");
                            if (dtnegativeInfo.Rows.Count > 0)
                            {
                                contextlog = "之删除编写物业服务相关标准：| 获奖类别 |获奖级别 | 详细描述 | 自评分数 | <br /> ";
                                for (int j = 0; j < dtnegativeInfo.Rows.Count; j++)
                                {
                                    contextlog = contextlog + "第" + (j + 1) + "条记录： | " + dtnegativeInfo.Rows[j]["IntegralType"].ToString() + " | " + dtnegativeInfo.Rows[j]["IntegralID"].ToString() + " | " + dtnegativeInfo.Rows[j]["Remark"].ToString() + " | " + dtnegativeInfo.Rows[j]["NegativeScore"].ToString() + " | <br />";
                                }
                            }
                            DataSource.Execute(" delete from Register_NegativeInfo  where Type=1 and DetailType=4 and DevelopID = '" + sqlDevelopID + "' ");
                        }
                        if (detailType == "5")
                        {
                            DataTable dtnegativeInfo = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=1 and A.DetailType=5 and a.DevelopID = '" + sqlDevelopID + "'");
                            if (dtnegativeInfo.Rows.Count > 0)
                            {
                                contextlog = "之删除垃圾分类示范小区：| 获奖级别 | 详细描述 | 自评分数 | <br /> ";
                                for (int j = 0; j < dtnegativeInfo.Rows.Count; j++)
                                {
                                    contextlog = contextlog + "第" + (j + 1) + "条记录： | " + dtnegativeInfo.Rows[j]["IntegralID"].ToString() + " | " + dtnegativeInfo.Rows[j]["Remark"].ToString() + " | " + dtnegativeInfo.Rows[j]["NegativeScore"].ToString() + " | <br />";
                                }
                            }
                            DataSource.Execute(" delete from Register_NegativeInfo where Type=1 and DetailType=5 and DevelopID = '" + sqlDevelopID + "' ");
                        }
                    }


                }
            }

            DataTable dt = new DataTable();
            // For type "10", all Type=0 rows are logged and then deleted. The delete runs even
            // when there were no rows.
            if (type == "10")
            {
                dt = new RegisterCreditInfo().QueryNegativeInfo(" and A.Type=0 and a.DevelopID = '" + sqlDevelopID + "'");
                if (dt.Rows.Count > 0)
                {
                    contextlog = "之删除不良信息：| 不良信息类型 | 详细描述 | 自评分数 | <br /> ";
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        contextlog = contextlog + "第" + (i + 1) + "条记录： | " + dt.Rows[i]["DetailType"].ToString() + " | " + dt.Rows[i]["Remark"].ToString() + " | " + dt.Rows[i]["NegativeScore"].ToString() + " | <br />";
                    }


                }
                DataSource.Execute(" delete from Register_NegativeInfo where Type=0 and DevelopID = '" + sqlDevelopID + "' ");
            }
            // An operation log entry is written only when some branch produced text, which means
            // at least one stored row existed before the delete.
            if (!contextlog.ToString().Equals(""))
            {
                SystemOperationLog systemOperat = new SystemOperationLog();                
                systemOperat.add(contextlog, null, "UserID", PublicFuction.CNullToInt(UserID));

            }
            // Inserts are built only when SaveString has more than one segment. For example, ""
            // gives one segment and skips this block, while "type1_0_Remark=a|type1_0_FileID=5"
            // gives two.
            if (tmp.Length > 1)
            {
                // Collects the "prefix_index" keys in order, skipping only a repeat of the key
                // just seen. The client must send each row's fields next to each other. A prefix
                // that reappears after another one is added again and produces a second insert.
                for (int i = 0; i < tmp.Length; i++)
                {
                    // 将参数按下划线分隔开
                    string st = tmp[i];
                    string[] tdn = st.Split('_');
                    if (tdn.Length > 1)
                    {
                        if (!(tdn[0].ToString() + "_" + tdn[1].ToString()).Equals(tmpfile))
                        {
                            lisArrayList.Add(tdn[0].ToString() + "_" + tdn[1].ToString());
                            tmpfile = tdn[0].ToString() + "_" + tdn[1].ToString();
                        }
                    }

                }
                for (int i = 0; i < lisArrayList.Count; i++)
                {
                    //通用 解析保存的数据
                    Hashtable htLeft = new Hashtable();
                    Hashtable htRight = new Hashtable();
                    Hashtable htLeft2 = new Hashtable();
                    Hashtable htRight2 = new Hashtable();
                    Hashtable htRight3 = new Hashtable();
                    Hashtable htRight4 = new Hashtable();
                    //优良表彰
                    for (int j = 0; j < tmp.Length; j++)
                    {

                        // Every segment is scanned again for each collected row key, and its field
                        // goes to the hashtable for its prefix. Rows of types 1 to 5 each get
                        // their own table.
                        string st = tmp[j];
                        if (st.Split('_').Length > 1)
                        {

                            if (st.Split('_')[0].ToString() + "_" + st.Split('_')[1].ToString() == lisArrayList[i].ToString())
                            {
                                if (st.Split('_')[0].ToString() == "type1")
                                {
                                    // Only the third underscore part is used, split at '=' into
                                    // field name and value. A raw '_' or '=' in a value would cut
                                    // it short, so values must arrive escaped; unescape runs after
                                    // the split. Two segments with the same field name in one row
                                    // make Hashtable.Add throw.
                                    string[] ds = st.Split('_')[2].Split('=');
                                    htLeft.Add(ds[0], PublicFunction.unescape(ds[1]));

                                }
                                if (st.Split('_')[0].ToString() == "type2")
                                {
                                    string[] ds = st.Split('_')[2].Split('=');
                                    htRight.Add(ds[0], PublicFunction.unescape(ds[1]));

                                }
                                if (st.Split('_')[0].ToString() == "type3")
                                {
                                    string[] ds = st.Split('_')[2].Split('=');
                                    htRight2.Add(ds[0], PublicFunction.unescape(ds[1]));

                                }
                                if (st.Split('_')[0].ToString() == "type4")
                                {
                                    string[] ds = st.Split('_')[2].Split('=');
                                    htRight3.Add(ds[0], PublicFunction.unescape(ds[1]));

                                }
                                if (st.Split('_')[0].ToString() == "type5")
                                {
                                    string[] ds = st.Split('_')[2].Split('=');
                                    htRight4.Add(ds[0], PublicFunction.unescape(ds[1]));

                                }
                                //不良表彰
                                if ((st.Split('_')[0].ToString() == "type6" || st.Split('_')[0].ToString() == "type7" || st.Split('_')[0].ToString() == "type8" || st.Split('_')[0].ToString() == "type9"))                              
                                
                                {
                                    string[] ds = st.Split('_')[2].Split('=');
                                    htLeft2.Add(ds[0], PublicFunction.unescape(ds[1]));
                                }
                            }

                        }

                    }
                    if (htLeft.Count > 0)
                    {
                        // Audit columns are added before the statement is built. The IDs are
                        // CNullToInt of the session user, and the dates are ToShortDateString,
                        // which follows the server's culture.
                        htLeft.Add("DevelopID", DevelopID);
                        htLeft.Add("UpdateID", PublicFuction.CNullToInt(UserID).ToString());
                        htLeft.Add("CreateID", PublicFuction.CNullToInt(UserID).ToString());
                        htLeft.Add("UpdateDate", DateTime.Now.ToShortDateString());
                        htLeft.Add("CreateDate", DateTime.Now.ToShortDateString());                    
                        // GetFields and GetValues enumerate the same unmodified Hashtable, so
                        // columns and values come out in matching order. Each insert is appended
                        // to one batch, separated by a newline.
                        strSql = strSql + "insert into Register_NegativeInfo ( " + GetFields(htLeft) + " ) values ( " + GetValues(htLeft) + " ) \n ";
                        htLeft.Clear();
                    }
                    if (htRight.Count > 0)
                    {
                        htRight.Add("DevelopID", DevelopID);
                        htRight.Add("UpdateID", PublicFuction.CNullToInt(UserID).ToString());
                        htRight.Add("CreateID", PublicFuction.CNullToInt(UserID).ToString());
                        htRight.Add("UpdateDate", DateTime.Now.ToShortDateString());
                        htRight.Add("CreateDate", DateTime.Now.ToShortDateString());                     
                        strSql = strSql + "insert into Register_NegativeInfo ( " + GetFields(htRight) + " ) values ( " + GetValues(htRight) + " ) \n ";
                        htRight.Clear();
                    }
                    // The type 3 to type 5 and type6 to type9 rows get the same five audit
                    // columns, added in a different order. Their position in the statement comes
                    // from Hashtable order in any case.
                    if (htRight2.Count > 0)
                    {                       
                        htRight2.Add("UpdateID", PublicFuction.CNullToInt(UserID).ToString());
                        htRight2.Add("CreateID", PublicFuction.CNullToInt(UserID).ToString());                      
                        htRight2.Add("DevelopID", DevelopID);
                        htRight2.Add("UpdateDate", DateTime.Now.ToShortDateString());
                        htRight2.Add("CreateDate", DateTime.Now.ToShortDateString());                     
                        strSql = strSql + "insert into Register_NegativeInfo ( " + GetFields(htRight2) + " ) values ( " + GetValues(htRight2) + " ) \n ";
                        htRight2.Clear();
                    }
                    if (htRight3.Count > 0)
                    {                       
                        htRight3.Add("UpdateID", PublicFuction.CNullToInt(UserID).ToString());
                        htRight3.Add("CreateID", PublicFuction.CNullToInt(UserID).ToString());
                        htRight3.Add("DevelopID", DevelopID);
                        htRight3.Add("UpdateDate", DateTime.Now.ToShortDateString());
                        htRight3.Add("CreateDate", DateTime.Now.ToShortDateString());                      
                        strSql = strSql + "insert into Register_NegativeInfo ( " + GetFields(htRight3) + " ) values ( " + GetValues(htRight3) + " ) \n ";
                        htRight3.Clear();
                    }
                    if (htRight4.Count > 0)
                    {                        
                        htRight4.Add("UpdateID", PublicFuction.CNullToInt(UserID).ToString());
                            htRight4.Add("CreateID", PublicFuction.CNullToInt(UserID).ToString());
                            htRight4.Add("DevelopID", DevelopID);
                            htRight4.Add("UpdateDate", DateTime.Now.ToShortDateString());
                            htRight4.Add("CreateDate", DateTime.Now.ToShortDateString());                    
                        strSql = strSql + "insert into Register_NegativeInfo ( " + GetFields(htRight4) + " ) values ( " + GetValues(htRight4) + " ) \n ";
                        htRight4.Clear();
                    }
                    if (htLeft2.Count > 0)
                    {
                        htLeft2.Add("UpdateID", PublicFuction.CNullToInt(UserID).ToString());
                        htLeft2.Add("CreateID", PublicFuction.CNullToInt(UserID).ToString());
                        htLeft2.Add("DevelopID", DevelopID);
                        htLeft2.Add("UpdateDate", DateTime.Now.ToShortDateString());
                        htLeft2.Add("CreateDate", DateTime.Now.ToShortDateString());
                        strSql = strSql + "insert into Register_NegativeInfo ( " + GetFields(htLeft2) + " ) values ( " + GetValues(htLeft2) + " ) \n ";
                        htLeft2.Clear();
                    }

                }

                // All inserts run as a single Execute call. A Code of 0 or less returns a storage
                // error, and the score update and operation log are skipped.
                if (strSql.Length > 0)
                {

                    returnCode = DataSource.Execute(strSql);

                    if (returnCode.Code <= 0)
                    {
                        returnCode.Summary = "数据库存储出错！";
                        return PublicFunction.escape(PublicFunction.Code2Json(returnCode));
                    }
                }
            }
            // Scores are recalculated and the operation is logged even when nothing was inserted,
            // for example after a save that only cleared rows.
            UpdateScore(CheckType, type, DevelopID, UserID);
            // The log label depends only on type: "1" picks the first wording, and any other value
            // picks the second.
            developBll.AddDevelopOperateLogs(UserID, DevelopID, CheckType, "操作" + (type == "1" ? "优良" : "不良") + "信息。");
            //判断空提交
            if (!(tmp.Length > 1))
            {
                if ((type == "1" && dtold.Rows.Count <= 0) || (type == "10" && dt.Rows.Count <= 0))
                {
                    returnCode.Code = ReturnCode.Success;
                    returnCode.Summary = "没有提交任何数据！";
                }
            }
            return PublicFunction.escape(PublicFunction.Code2Json(returnCode));

        }
        /// <summary>
        /// 计算分数
        /// </summary>
        public void UpdateScore(string CheckType, string type, string  DevelopID, string userId)
        {
            //初审
            if (CheckType.Equals("") && type.Equals("1"))
            {
              // CheckType picks the stage and type picks the calculation. Type "1" calls
              // CalculateExcellentInfoScores with the CheckType and RoleID. Type "10" calls
              // GetCheckScore with stage number 0, 3, 4 or 6 for empty, totalFirstCheck,
              // finalCheck and update. Any other pair does nothing, and update also requires role
              // "1".
              new RegisterCreditInfo().CalculateExcellentInfoScores(DevelopID, CheckType,PublicFuction.CNullToInt(userId), RoleID);
            }
            if (CheckType.Equals("") && type.Equals("10"))
            {
                new RegisterCreditInfo().GetCheckScore(DevelopID, "0", 0, PublicFuction.CNullToInt(userId));
            }
            //复审
            if (CheckType == "totalFirstCheck" && type == "1")
            {
                new RegisterCreditInfo().CalculateExcellentInfoScores(DevelopID, CheckType, PublicFuction.CNullToInt(userId), RoleID);
            }
            if (CheckType == "totalFirstCheck" && type == "10")
            {
                new RegisterCreditInfo().GetCheckScore(DevelopID, "0", 3, PublicFuction.CNullToInt(userId));
            }
            //终审
             if (CheckType == "finalCheck" && type == "1")
            {
                new RegisterCreditInfo().CalculateExcellentInfoScores(DevelopID, CheckType, PublicFuction.CNullToInt(userId), RoleID);
            }
            if (CheckType == "finalCheck" && type == "10")
            {
                new RegisterCreditInfo().GetCheckScore(DevelopID, "0", 4, PublicFuction.CNullToInt(userId));
            }
            //修改
            if (CheckType == "update" &&   RoleID.Contains("1") && type == "1")
            {
                new RegisterCreditInfo().CalculateExcellentInfoScores(DevelopID, CheckType, PublicFuction.CNullToInt(userId), RoleID);
            }
            if (CheckType == "update" && RoleID.Contains("1") && type == "10")
            {
                new RegisterCreditInfo().GetCheckScore(DevelopID, "0", 6, PublicFuction.CNullToInt(userId));
            }
        }
        /// <summary>
        /// Hashtable 生成 insert语句
        /// </summary>
        /// <param name="container"></param>
        /// <returns></returns>
        string GetFields(Hashtable container)
        {
            // Joins the valid keys with commas and then drops the trailing comma. For example,
            // keys Remark and DevelopID give "Remark,DevelopID" in Hashtable order. Keys that fail
            // IsColumnName are skipped, and no valid keys gives an empty string.
            string strFields = string.Empty;
            IDictionaryEnumerator enumerator = container.GetEnumerator();
            while (enumerator.MoveNext())
            {
                string key = (string)enumerator.Key;
                if (!IsColumnName(key))
                {
                    continue;
                }
                strFields = strFields + key + ",";
            }
            if (strFields.Length > 0)
            {
                strFields = strFields.Substring(0, strFields.Length - 1);
            }
            return strFields;
        }

        string GetValues(Hashtable container)
        {
            // Applies the same key filter as GetFields, so values stay aligned with the column
            // list. An empty string becomes unquoted Null; anything else is quoted with
            // apostrophes doubled, so "it's" becomes 'it''s'. The (string) cast throws if a value
            // is not a string.
            string strValues = string.Empty;
            IDictionaryEnumerator enumerator = container.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (!IsColumnName((string)enumerator.Key))
                {
                    continue;
                }
                if (enumerator.Value.ToString().Equals(""))
                {
                    strValues = strValues + "Null" + ",";
                }
                else
                {
                    strValues = strValues + "'" + EscapeSql((string)enumerator.Value) + "',";
                }
            }
            if (strValues.Length > 0)
            {
                strValues = strValues.Substring(0, strValues.Length - 1);
            }
            return strValues;
        }

        private static string EscapeSql(string value)
        {
            // Doubles every apostrophe and returns null unchanged. Callers that concatenate the
            // result get an empty string for null.
            return value == null ? value : value.Replace("'", "''");
        }

        private static bool IsColumnName(string name)
        {
            // Accepts only names made of ASCII letters, digits and underscores that do not start
            // with a digit. "Remark" and "File_ID" pass, while "1abc", "a b" and "" fail.
            if (string.IsNullOrEmpty(name) || (name[0] >= '0' && name[0] <= '9'))
            {
                return false;
            }
            foreach (char c in name)
            {
                if (!((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '_'))
                {
                    return false;
                }
            }
            return true;
        }

        // 生成修改语句
        string updateDataSql(string keys, string values, string developId)
        {
            // Pairs key and value by position after splitting both on commas. A value that
            // contains a comma shifts every later pair, and fewer values than keys throws
            // IndexOutOfRangeException. Values are inserted as given, so callers must quote them.
            string[] col = keys.Split(',');
            string[] colvalue = values.Split(',');
            StringBuilder sql = new StringBuilder();
            sql.Append("update Register_NegativeInfo set ");
            for (int i = 0; i < col.Length; i++)
            {
                sql.Append(col[i]);
                sql.Append("=");
                sql.Append(colvalue[i]);
                // A comma goes after every pair except the last. For example, keys "A,B" with
                // values "1,2" give "A=1,B=2".
                if (i != keys.Split(',').Length - 1) { sql.Append(","); }
            }
            // The result ends with " and ", so the caller has to append a further condition before
            // the statement is complete.
            sql.Append(" where developId=" + developId + " and ");
            return sql.ToString();
        }

    }
}
