/*
 * Renders a survey questionnaire as raw HTML and saves its answers through AJAX calls. Page_Load
 * puts query-string and session values into page fields. It then calls GetInvestItem, which walks
 * survey item, question group, question and answer rows and has BindInvestItem, BindQuestionGroup,
 * BindQuestion, BindAnswer, HandleTwoDim and HandleSonAnswer append markup to dataHolder and
 * script lines to jsHolder. Controls are pre-filled from CRM_InvestResult rows matched on RowID.
 * Opening and closing tags are written by different methods, so the order of the calls must be
 * kept. SaveAnswer parses a delimited answer string, rebuilds the result rows in one SQL batch and
 * returns an escaped object literal holding an error text and the top OrderID of
 * CRM_InvestOtherContent; SaveNext returns only that OrderID.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using COSystemLib.Base;
using COSystemLib;
using SelraTra.Common;
using AjaxPro;
using Microsoft.JScript;
namespace RalleDex.SelraTra.Invest
{
    public partial class InvestCustomer : BasePage
    {
        /// <summary>
        /// Survey type. It is overwritten in Page_Load, concatenated into the item query and
        /// compared with "2" in BindAnswer to choose the question layout.
        /// </summary>
        protected string InvestType = "2";
        /// <summary>
        /// Parsed from the OrderID query value through CNullToInt.
        /// </summary>
        protected int NextOrderID = 0;
        protected string PageNum = "1";//当前页
        /// <summary>
        /// Session WEBUserID as text, or "0" when absent or not numeric. It keys every
        /// CRM_InvestResult lookup and chooses the participant heading.
        /// </summary>
        protected string RowID = string.Empty;
        /// <summary>
        /// Starts empty, so Page_Load always replaces it with the anonymous label.
        /// </summary>
        protected string CustomerName = string.Empty;
        protected string InvestName = string.Empty;
        protected string InvestRemark = string.Empty;
        /// <summary>
        /// Participant heading chosen in GetInvestItem from the plan's IsAnonymous flag and RowID.
        /// </summary>
        protected string UserInfo = string.Empty;
        
      
        /// <summary>
        /// True when the OnlyCanRead query key is present.
        /// </summary>
        public bool bolRead = false;
        /// <summary>
        /// Inserted verbatim into every generated input, radio, checkbox and textarea tag. Empty
        /// keeps controls editable; the disabled attribute makes the whole form read-only.
        /// </summary>
        public string canEdit = "";
        /// <summary>
        /// Count of distinct answered questions as text, filled by BindAnswerRate and capped there
        /// at ShouldAnswered.
        /// </summary>
        protected string HasAnswered = "0";//已回答
        /// <summary>
        /// Count of visible questions that need an answer, filled by BindAnswerRate.
        /// </summary>
        protected string ShouldAnswered = "0";//应答
        /// <summary>
        /// Running question number printed before each main question. GetInvestItem resets it to 0
        /// and BindAnswer increments it.
        /// </summary>
        protected int QuestionNum = 0;
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Registers the page type with AjaxPro so that client script can call the AjaxMethod
            // members SaveAnswer and SaveNext.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(InvestCustomer));
            InvestType = PublicFuction.CNullToStr (Request.QueryString["InvestType"]);
            NextOrderID = PublicFuction.CNullToInt(Request.QueryString["OrderID"]);
            RowID = PublicFuction.CNullToStr(HttpContext.Current.Session["WEBUserID"]);
            // When this ends up empty, GetInvestItem falls back to the plan's PlanName.
            InvestName = PublicFunction.unescape(PublicFuction.CNullToStr(Request.QueryString["InvestName"]));
            // Only the presence of the key counts; any value, even an empty one, makes the form
            // read-only.
            bolRead = (Request.QueryString["OnlyCanRead"] == null ? false : true);
            if (bolRead) canEdit = "disabled='disabled'";
            // An empty type falls back to "2", but a non-numeric one falls back to "1". For
            // example, "" becomes "2" and "abc" becomes "1".
            if (InvestType.Length == 0)
            {
                InvestType = "2";
            }
            try
            {
                // The converted value is discarded; the call only tests that the text is an
                // integer, and the exception picks the fallback.
                System.Convert.ToInt32(InvestType);
            }
            catch
            {
                InvestType = "1";
            }
            // A missing session user becomes "0", which GetInvestItem treats as the non-member
            // heading case.
            if (RowID.Length == 0)
            {
                RowID = "0";
            }
            try
            {
                // Same integer test as for InvestType, so RowID is numeric before it is
                // concatenated into the queries below.
                System.Convert.ToInt32(RowID);
            }
            catch
            {
                RowID = "0";
            }
            //默认为匿名登录
            if (CustomerName.Length == 0)
            {
                // The text assigned here is the anonymous label.
                CustomerName = "匿名";
            }
            // Builds the whole questionnaire markup on every load.
            GetInvestItem();         
        }

        /// <summary>
        /// 设置调查状态
        /// </summary>
        /// <param name="RowID"></param>
        /// <param name="InvestStatus"></param>
        private void SetInvestStatus(string RowID, string InvestStatus)
        {
            // Sets the status of one CRM_InvestSwatch row. A ReturnCode with Code zero or below is
            // treated as failure and its Summary is thrown.
            string Sql = "update CRM_InvestSwatch set InvestStatus = " + InvestStatus + " where ID = " + RowID;
            ReturnCode returnCode = DataSource.Execute(Sql, null);
            if (returnCode.Code <= 0)
            {
                throw new Exception(returnCode.Summary);
            }
        }
        /// <summary>
        /// 根据一级调查项获取二级调查项
        /// </summary>
        private void GetInvestItem()
        {
            // Selects every layer-1 item of the plans with this survey type. ParentName comes from
            // a left self-join, so it is null for items without a parent. The query has no ORDER
            // BY, so the item order comes from the database.
            string Sql = @"select a.ID, b.InvestItemName ParentName, a.InvestItemName,c.PlanName,c.IsAnonymous,c.InvestTarget,c.InvestRemark
from CRM_InvestItem a
inner join CRM_InvestPlan c on a.InvestID = C.ID
left join CRM_InvestItem b on a.ParentID = b.ID
where a.Layer = 1 and c.InvestType = " + InvestType;            
            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.Query(Sql, null, dt);
            if (returnCode.Code <= 0)
            {
                throw new Exception(returnCode.Summary);
            }
            // With no items, only the message is shown and nothing is added to dataHolder.
            if (dt.Rows.Count == 0)
            {
                PublicFuction.PopMsg("目前没有调查的内容！");
            }
            else
            {
                QuestionNum = 0;
                // Header fields come from the first row only, so when several plans share the
                // type, the first row's plan supplies the remark and name. Windows line breaks are
                // turned into HTML breaks.
                InvestRemark = dt.Rows[0]["InvestRemark"].ToString ().Replace ("\r\n","<br />");
                if(InvestName.Length <1) InvestName = dt.Rows[0]["PlanName"].ToString();
                //标题栏
                if (PublicFuction.CNullToInt(dt.Rows[0]["IsAnonymous"]) == 0)
                {
                    if (RowID == "0")//企业
                    {
                        UserInfo = "参与调研单位：XX单位";
                    }
                    else//会员
                    {
                        UserInfo = "参与调研单位：" + HttpContext.Current.Session["MemberName"];
                    }
                }
                else
                    UserInfo = "匿名参与调研";

                // For each item, BindInvestItem opens an outer row, cell and table that
                // BindQuestionGroup then closes, so the two calls must stay paired and in this
                // order.
                string[] InvestItemID = new string[dt.Rows.Count];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    InvestItemID[i] = dt.Rows[i][0].ToString();
                    BindInvestItem(InvestItemID[i]);
                    BindQuestionGroup(InvestItemID[i]);
                }
            }
        }

        /// <summary>
        /// 获取回答率
        /// </summary>
        private void BindAnswerRate()
        {
            // Counts distinct questions that have at least one result row for this user.
            string Sql = "select count(distinct QuestionID) from CRM_InvestResult where RowID = " + RowID;
            DataTable dt = new DataTable();
            // The return code is not checked here; an empty table leaves HasAnswered at its
            // previous value.
            DataSource.Query(Sql,null,dt);
            if (dt.Rows.Count > 0)
            {
                HasAnswered = dt.Rows[0][0].ToString();
            }
            // Counts visible questions, leaving out main questions of type-2 (matrix) groups,
            // because the matrix main question only carries the column headers.
            Sql = @"select count(ID) from CRM_InvestQuestion
where ID not in (
select a.ID 
from CRM_InvestQuestion a
left join CRM_InvestQuestionGroup b on b.ID = a.QuestionGroupID 
where b.QuestionGroupType = 2 and a.IsMainQuestion = 1
) and IsShow = 1";
            dt = new DataTable();
            DataSource.Query(Sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                ShouldAnswered = dt.Rows[0][0].ToString();
            }
            // Caps the answered count at the required count; for example, 12 answered against 10
            // required reports 10.
            if (int.Parse(HasAnswered) > int.Parse(ShouldAnswered))
            {
                HasAnswered = ShouldAnswered;
            }
        }
        /// <summary>
        /// 绑定二级调查项
        /// </summary>
        /// <param name="InvestItemID"></param>
        private void BindInvestItem(string InvestItemID)
        {
            DataTable dt = new DataTable();
            // Re-reads the single layer-1 item by its ID to get its display name.
            string Sql = @"select a.ID, b.InvestItemName ParentName, a.InvestItemName
from CRM_InvestItem a
left join CRM_InvestItem b on a.ParentID = b.ID
where a.Layer = 1 and a.ID = " + InvestItemID;
            ReturnCode returnCode = DataSource.Query(Sql, null, dt);
            if (returnCode.Code <= 0)
            {
                throw new Exception(returnCode.Summary);
            }
            // The outer row, cell and table are opened only when the item exists, while
            // BindQuestionGroup writes the closing tags unconditionally.
            if (dt.Rows.Count > 0)
            {
                dataHolder.Controls.Add(new LiteralControl("<tr><td style=\"margin-top:3px\">\r\n"));
                dataHolder.Controls.Add(new LiteralControl("<table height='100%' cellSpacing='0' cellPadding='0' width='100%' style='border:none'>\r\n")); //表格最外层
                dataHolder.Controls.Add(new LiteralControl("<tr>\r\n"));
                dataHolder.Controls.Add(new LiteralControl("<td colspan='2' class=\"Label\">"));
                dataHolder.Controls.Add(new LiteralControl(dt.Rows[0]["InvestItemName"].ToString()));
                dataHolder.Controls.Add(new LiteralControl("</td>"));
                dataHolder.Controls.Add(new LiteralControl("</tr>\r\n"));
            }
        }
        /// <summary>
        /// 绑定调查问题组
        /// </summary>
        /// <param name="InvestItemID">二级调查项ID</param>
        private void BindQuestionGroup(string InvestItemID)
        {
            // Groups are ordered by orderByID and then ID, so groups with equal orderByID keep a
            // stable order.
            string Sql = "select * from CRM_InvestQuestionGroup where InvestItemID = " + InvestItemID + " order by orderByID ,ID";
            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.Query(Sql, null, dt);
            if (returnCode.Code <= 0)
            {
                throw new Exception(returnCode.Summary);
            }
            if (dt.Rows.Count > 0)
            {
                string QuestionGroupID, QuestionGroupType, QuestionGroupName, ForwardGroupID, DependenceGroupID;
                // All column values are passed on as strings; DBNull becomes an empty string.
                foreach (DataRow dr in dt.Rows)
                {
                    QuestionGroupID = dr["ID"].ToString();
                    QuestionGroupType = dr["QuestionGroupType"].ToString();
                    QuestionGroupName = dr["QuestionGroupName"].ToString();
                    ForwardGroupID = dr["ForwardGroupID"].ToString();
                    DependenceGroupID = dr["DependenceGroupID"].ToString();
                    BindQuestion(QuestionGroupID, QuestionGroupType, QuestionGroupName, ForwardGroupID, DependenceGroupID);
                }
            }    
            // Closes the table, cell and row opened in BindInvestItem and adds a 10-pixel spacer
            // row before the next item.
            dataHolder.Controls.Add(new LiteralControl("</table>\r\n"));
            dataHolder.Controls.Add(new LiteralControl("</td>"));
            dataHolder.Controls.Add(new LiteralControl("</tr>\r\n"));
            dataHolder.Controls.Add(new LiteralControl("<tr><td height=\"10\">&nbsp;</td></tr>\r\n"));
        }
        /// <summary>
        /// 绑定问题
        /// </summary>
        /// <param name="QuestionGroupID"></param>
        /// <param name="QuestionGroupType"></param>
        /// <param name="QuestionGroupName"></param>
        /// <param name="ForwardGroupID"></param>
        /// <param name="DependenceGroupID"></param>
        private void BindQuestion(string QuestionGroupID, string QuestionGroupType, string QuestionGroupName,
            string ForwardGroupID, string DependenceGroupID)
        {
            // Only visible main questions are listed here; matrix sub-questions (IsMainQuestion 0)
            // are rendered by HandleTwoDim.
            string Sql = "select * from CRM_InvestQuestion where IsShow = 1 and IsMainQuestion = '1' and QuestionGroupID = " + QuestionGroupID;
            DataTable dt = new DataTable();
            // The return code is not checked here; a failed query yields an empty table and no
            // questions.
            ReturnCode returnCode = DataSource.Query(Sql, null, dt);
            // The group's question count is passed along so that BindAnswer writes the group title
            // only for groups that have questions.
            int CountInQuestionGroup = dt.Rows.Count;
            bool FirstColInQuestionGroup = true;
            string QuestionID, QuestionOrder, QuestionName, QuestionKind, IsGotta, MinAnswerCount, MaxAnswerCount,
                MaxInputLength,
                ValidateExpression;
            foreach (DataRow dr in dt.Rows)
            {
                QuestionID = dr["ID"].ToString();
                QuestionOrder = dr["QuestionOrder"].ToString();
                QuestionName = dr["QuestionName"].ToString();
                QuestionKind = dr["QuestionKind"].ToString();
                IsGotta = dr["IsGotta"].ToString();
                MinAnswerCount = dr["MinAnswerCount"].ToString();
                MaxAnswerCount = dr["MaxAnswerCount"].ToString();
                MaxInputLength = dr["MaxInputLength"].ToString();
                // A stored length of "0" becomes 100 characters; a null length becomes an empty
                // string and is left as is.
                if (MaxInputLength.Equals("0"))
                {
                    MaxInputLength = "100";
                }
                ValidateExpression = dr["ValidateExpression"].ToString();
                BindAnswer(QuestionGroupID, QuestionGroupType, QuestionGroupName, ForwardGroupID, DependenceGroupID,
                    QuestionID, QuestionOrder, QuestionName, QuestionKind, IsGotta, MinAnswerCount, MaxAnswerCount,
                    MaxInputLength, ValidateExpression, FirstColInQuestionGroup, CountInQuestionGroup);
                // Only the first question of the group is passed true, so the group title is
                // written once.
                FirstColInQuestionGroup = false;
            }
        }
        /// <summary>
        /// 绑定问题答案
        /// </summary>
        /// <param name="QuestionGroupID">问题组编号</param>
        /// <param name="QuestionGroupType">问题组类型</param>
        /// <param name="QuestionGroupName">问题组名称</param>
        /// <param name="ForwardGroupID">跳转组编号</param>
        /// <param name="DependenceGroupID">依赖组编号</param>
        /// <param name="QuestionID">问题编号</param>
        /// <param name="QuestionOrder">问题顺序</param>
        /// <param name="QuestionName">问题名称</param>
        /// <param name="QuestionKind">问题类型</param>
        /// <param name="IsGotta">必填</param>
        /// <param name="MinAnswerCount">最小回答数</param>
        /// <param name="MaxAnswerCount">最大回答数</param>
        /// <param name="MaxInputLength">填空长度</param>
        /// <param name="ValidateExpression">校验表达式</param>
        /// <param name="FirstColInQuestionGroup">组内第一个问题</param>
        /// <param name="CountInQuestionGroup">组内问题数</param>
        private void BindAnswer(string QuestionGroupID, string QuestionGroupType, string QuestionGroupName, string ForwardGroupID, string DependenceGroupID,
            string QuestionID, string QuestionOrder, string QuestionName, string QuestionKind, string IsGotta, string MinAnswerCount, string MaxAnswerCount,
            string MaxInputLength, string ValidateExpression, bool FirstColInQuestionGroup, int CountInQuestionGroup)
        {
            // The group title row goes before the first question of the group.
            if (FirstColInQuestionGroup && CountInQuestionGroup > 0)
            {
                dataHolder.Controls.Add(new LiteralControl("<tr><td colspan='2' class=\"QuestionTitle\">" + QuestionGroupName + "</td></tr>\r\n"));                
            }
            string AnswerValue = string.Empty;
            // Kinds 3 to 7 pre-load the first non-empty AnswerValue saved by this user. IndexOf is
            // a substring test, so it works for single-digit kinds, and an empty kind also matches
            // at index 0.
            if ("34567".IndexOf(QuestionKind) != -1)
            {
                DataTable AnswerValueTab = new DataTable();
                DataSource.Query("select AnswerValue from CRM_InvestResult where QuestionID = " + QuestionID + 
                    " and RowID = " + RowID + " and AnswerValue <> ''", null, AnswerValueTab);
                AnswerValue = AnswerValueTab.Rows.Count > 0 ? AnswerValueTab.Rows[0][0].ToString() : string.Empty ;
            }
            string AnswerString = string.Empty;
            // Kinds 2, 5 and 8 pre-load the saved AnswerString, the combined row SaveAnswer writes
            // for multi-answer questions.
            if ("258".IndexOf(QuestionKind) != -1)
            {
                DataTable AnswerStringTab = new DataTable();
                DataSource.Query("select AnswerString from CRM_InvestResult where QuestionID = " + QuestionID + 
                    " and RowID = " + RowID + " and AnswerString <> ''", null, AnswerStringTab);
                AnswerString = AnswerStringTab.Rows.Count > 0 ? AnswerStringTab.Rows[0][0].ToString() : string.Empty;
            }
            // For kind 7, every "[]" in the question text becomes an inline text box named
            // AnswersFor_<question id>. For example, "staff [] people" shows a box between the two
            // words.
            if (QuestionKind.Equals("7"))
            {
                string strInput = "<input type=text " + canEdit + " class=S_UTB maxlength=" + MaxInputLength + " name=AnswersFor_" + QuestionID + ">";
                QuestionName = QuestionName.Replace("[]", strInput); 
            }
            // The question text is hidden when it is exactly "*" or contains "/"; the order number
            // is still shown.
            string strQuestion = "<font>" + QuestionOrder + (QuestionName == "*" || QuestionName.Contains("/") ? "" : QuestionName) + "</font>";  
            // These attributes go on the question's tr element so that page script can read
            // whether the question is required, its kind and the allowed answer counts. Kind 7
            // also carries the saved value.
            string strSubject = " IsGotta=\"" + IsGotta + "\" QuestionKind=\"" + QuestionKind + "\" MinAnswerCount=\"" + MinAnswerCount +
                "\" MaxAnswerCount=\"" + MaxAnswerCount + "\"";
            if (QuestionKind.Equals("7"))
            {
                strSubject += " AnswerValue=\"" + AnswerValue + "\"";
            }
            if (IsGotta.Equals("1"))
            {
                strQuestion += "<font color=red>&nbsp;*</font>";
            }
            QuestionNum++;
            // Type "2" adds two line breaks after the question text; other types use a single
            // compact row.
            if (InvestType.Equals("2"))//民企，要分行
            {
                dataHolder.Controls.Add(new LiteralControl("<tr" + strSubject + " id=tr_" + QuestionID + "><td class=\"QuestionContent\"> "
                    + QuestionNum +"、"+strQuestion + " <br/><br/></td></tr>\r\n"));
                dataHolder.Controls.Add(new LiteralControl("\r\n"));
            }
            else
            {
                dataHolder.Controls.Add(new LiteralControl("<tr" + strSubject + " id=tr_" + QuestionID + "><td class=\"QuestionContent\" >"
                     + QuestionNum +"、"+ strQuestion + "</td></tr> \r\n"));
            }
            // Type-1 group questions are appended to the PageQuestion array in the page script so
            // that the client side can find them.
            if (QuestionGroupType.Equals("1"))//单页问题，JS中会用到
            {
                jsHolder.Controls.Add(new LiteralControl("PageQuestion[PageQuestion.length] = \"" + QuestionID + "\"; \r\n"));
            }
            // A matrix question opens a bordered table with a header cell. The answer loop adds
            // one header cell per answer, HandleTwoDim adds the sub-question rows, and the table
            // is closed after that.
            if (QuestionGroupType.Equals("2"))//双向矩阵问题
            {
                dataHolder.Controls.Add(new LiteralControl("<table cellSpacing=0 cellPadding=0 width=100% align=center border=1 class=TABLE><tr><td class=TD align=center><b>问题</b></td> \r\n"));
            }
            // Loads the top-level answers (ParentID 0) with this user's result. IsChecked is the
            // result's RowID or 0, and AnswerValue is null when nothing is saved.
            string sqlAnswer = @"select a.*, isnull(b.RowID,0) IsChecked,b.AnswerValue
from CRM_InvestAnswer a
left join CRM_InvestResult b on b.RowID = " + RowID + @" and b.AnswerID = a.ID
where a.QuestionID = " + QuestionID + " and a.ParentID = 0 order by a.ID ";
            DataTable dtAnswer = new DataTable();
            ReturnCode returnCode = DataSource.Query(sqlAnswer, null, dtAnswer);
            if (returnCode.Code <= 0)
            {
                throw new Exception(returnCode.Summary);
            }
            #region 回答项目
            bool DecideQuestion = false;
            bool NotEdit = false;//不可修改
            bool LongText = false;
            // These two exact question names make a kind 3 or 6 field read-only and fill it with
            // the session MemberName when nothing is saved.
            if (QuestionName == "企业名称" || QuestionName == "协会名称")
            {
                NotEdit = true;
                if (AnswerValue=="")
                    AnswerValue = PublicFuction.CNullToStr(HttpContext.Current.Session["MemberName"]);
            }
            // Questions whose text contains one of these unit markers or the project-overview
            // label get class "Short" on their text inputs.
            if (QuestionName.Contains("(个)") || QuestionName.Contains("(名)") || QuestionName.Contains("(万元)") ||
                QuestionName.Contains("(元)") || QuestionName.Contains("(件)") || QuestionName.Contains("(%)") || QuestionName.Contains("项目概况"))
                LongText = true;
            // This exact question name changes the kind 8 layout: text-only options drop the
            // leading label, and the label is placed after the text box.
            if (QuestionName == "企业所在省市")
                DecideQuestion = true;
            if (dtAnswer.Rows.Count > 0)
            {
                string AnswerType, AnswerOrder, AnswerName, AnswerImage, DisplayType, LinkQuestionID, AnswerSonType,
                    ParentID, IsLeaf;
                string IsChecked,AnswerValue1,AnswerRowID;
                string Template = string.Empty;
                string AnswerID = string.Empty;
                string AnswerContent = string.Empty;
                // The click handler is attached to checkboxes only, and it is reset for each
                // answer.
                string OnClick = "onclick=cb_onclick()";
                string TmpStr = string.Empty;
                dataHolder.Controls.Add(new LiteralControl("<tr><td class=\"QuestionItem\">\r\n"));
                bool FirstAnswerInQuestion = true;
                foreach (DataRow dr in dtAnswer.Rows)
                {
                    AnswerRowID = dr["ID"].ToString();
                    AnswerType = dr["AnswerType"].ToString();
                    AnswerOrder = dr["AnswerOrder"].ToString();
                    AnswerName = dr["AnswerName"].ToString();
                    AnswerImage = dr["AnswerImage"].ToString();
                    DisplayType = dr["DisplayType"].ToString();
                    LinkQuestionID = dr["LinkQuestionID"].ToString();
                    AnswerSonType = dr["AnswerSonType"].ToString();
                    ParentID = dr["ParentID"].ToString();
                    IsLeaf = dr["IsLeaf"].ToString();
                    // A matched result gives its RowID and a missing one gives 0, and only values
                    // above 0 count as checked. With RowID "0", even saved choices stay unchecked.
                    IsChecked = int.Parse(dr["IsChecked"].ToString()) > 0 ? "checked" : "";
                    AnswerValue1 = dr["AnswerValue"].ToString();
                    // Fills the DisplayType template: [Order] is dropped, and [Name] and [Image]
                    // are substituted. For example, "[Order][Name]" with the name "Yes" gives
                    // "Yes".
                    Template = DisplayType.Replace("[Order]", "").Replace("[Name]", AnswerName).Replace("[Image]", AnswerImage);
                    AnswerContent = "AnswersFor_" + QuestionID;
                    // The control id joins the question, the answer row and the linked question,
                    // for example Answer_12_34_0. All options of a question share the name
                    // AnswersFor_<question id>.
                    AnswerID = "Answer_" + QuestionID + "_" + AnswerRowID + "_" + LinkQuestionID;
                    OnClick = "onclick=cb_onclick()";
                    TmpStr = string.Empty;
                    // An AnswerOrder of "ENTER", in any case, starts this option on a new line.
                    if (AnswerOrder.ToUpper().Equals("ENTER"))//回车情况下，换行
                    {
                        dataHolder.Controls.Add(new LiteralControl("<br>\r\n"));
                    }
                    FirstAnswerInQuestion = false;
                    // int.Parse throws on a non-numeric kind. Kinds 3 and 6 produce nothing in
                    // this loop even when they have answer rows.
                    switch (int.Parse(QuestionKind))
                    {
                        case 1://单选项
                        case 4:
                            // In a matrix group, each choice becomes a column header cell rather
                            // than a radio button; the radios are written per sub-question in
                            // HandleTwoDim.
                            if (QuestionGroupType.Equals("2"))//双向矩阵
                            {
                                dataHolder.Controls.Add(new LiteralControl("<td class=TD align=center>" + AnswerName + "</td> \r\n"));
                            }
                            else
                            {
                                // Radios share one name, so the browser allows a single choice per
                                // question.
                                TmpStr = "<input type=radio " + canEdit + " id=" + AnswerID + " name="
                                    + AnswerContent + " " + IsChecked + "><label for=" + AnswerID + ">&nbsp;" + Template + "</label>";
                            }
                            break;
                        case 2://多选项
                        case 5:
                            TmpStr = "<input type=checkbox " + canEdit + " id=" + AnswerID + " name=" + AnswerContent + " " + OnClick + " " + IsChecked
                                + "><label for=" + AnswerID + ">&nbsp;" + Template + "</label>";
                            break;
                        // Kind 7 shows only the template text, because its inputs are already
                        // inside the question text.
                        case 7:
                            TmpStr = Template;
                            break;
                        case 8:
                            // Kind 8 mixes types: any AnswerSonType other than "1" gets a
                            // checkbox, and "1" is a text-only option.
                            if (AnswerSonType != "1")
                            {
                                TmpStr = "<input type=checkbox " + canEdit + " id=" + AnswerID + " name=" + AnswerContent + " " + OnClick + " " + IsChecked
                                + "><label for=" + AnswerID + ">&nbsp;" + Template + "</label>\r\n"; 
                            }
                            else
                                if (!DecideQuestion) TmpStr = "<label>&nbsp;" + Template + "</label>" + "\r\n"; 
                            // Son types 3 and 1 also get a text box pre-filled with this answer's
                            // HTML-encoded saved value and limited to MaxInputLength.
                            if (AnswerSonType.Equals("3") || AnswerSonType.Equals("1"))//选项为填空或是为填空补充题
                            {
                                if (DecideQuestion)
                                {
                                    TmpStr += "<input type=text " + canEdit + " class=\"Short\" id=" + AnswerID + " name=" + AnswerContent + " maxlength="
                                        + MaxInputLength + " " + ValidateExpression + " value=\"" + HttpUtility.HtmlEncode(AnswerValue1) + "\">" + "\r\n" +
                                        "<label>&nbsp;" + Template + "</label>\r\n";
                                }
                                else
                                {
                                    TmpStr += "<input type=text " + canEdit + " " + (LongText ? "class=\"Short\"" : "") + " id=" + AnswerID + " name=" + AnswerContent + " maxlength="
                                           + MaxInputLength + " " + ValidateExpression + " value=\"" + HttpUtility.HtmlEncode(AnswerValue1) + "\">" + "\r\n";
                                }
                            }
                            // A leaf answer with IsLeaf "1" gets its child answers appended inline
                            // in parentheses by HandleSonAnswer.
                            if (IsLeaf.Equals("1"))//叶子节点
                            {
                                TmpStr += HandleSonAnswer(AnswerRowID, QuestionID);
                            }
                            break;
                    }
                    // Matrix header cells were already appended directly, so TmpStr stays empty
                    // for them and nothing else is added.
                    if (TmpStr.Length > 0)
                    {
                        dataHolder.Controls.Add(new LiteralControl(TmpStr + "&nbsp;&nbsp;\r\n"));
                    }
                }
                TmpStr = string.Empty;
                // After the options, kinds 4 and 5 get one extra free-text box with the fixed id
                // suffix _0_0, pre-filled from the AnswerValue loaded earlier.
                AnswerID = "Answer_" + QuestionID + "_0_0";
                AnswerContent = "AnswersFor_" + QuestionID;
                switch (int.Parse(QuestionKind))
                {
                    case 4://判断填空
                    case 5:
                        TmpStr = "<input type=text " + canEdit + " class=UTB id=" + AnswerID + " name=" + AnswerContent + " maxlength="
                            + MaxInputLength + " " + ValidateExpression + " value=" + AnswerValue + ">";
                        break;
                }
                if (TmpStr.Length > 0)
                {
                    dataHolder.Controls.Add(new LiteralControl(TmpStr + "&nbsp;&nbsp;\r\n"));
                }

                // For a matrix, the sub-question rows are added first, then the header row and the
                // table are closed, and then the outer cell is closed.
                if (QuestionGroupType.Equals("2"))
                {
                    HandleTwoDim(QuestionGroupID);
                    dataHolder.Controls.Add(new LiteralControl("</tr></table>"));
                }
                dataHolder.Controls.Add(new LiteralControl("</td></tr>\r\n"));
            }
            #endregion
            #region 添空项目,没有回答项目
            else
            {
                // With no answer rows, the question is a fill-in: kind 3 gets a text box and kind
                // 6 a textarea. Other kinds get an empty cell.
                string AnswerID = "Answer_" + QuestionID + "_0_0";
                string AnswerContent = "AnswersFor_" + QuestionID;
                string TmpStr = string.Empty;
                dataHolder.Controls.Add(new LiteralControl("<tr><td class=\"QuestionItem\" >\r\n"));
                switch (int.Parse(QuestionKind))
                {
                    case 3://单项填空
                        TmpStr = "<input type=text " + canEdit + (LongText ? " class=\"Short\"" : "") + " id=" + AnswerID + " name=" + AnswerContent + " maxlength="
                            + MaxInputLength + " " + ValidateExpression + (NotEdit ? "  readonly=\"true\"" : "") + "  value=\"" + HttpUtility.HtmlEncode(AnswerValue) + "\"  >";
                        break;
                    case 6://回答文本框
                        // A textarea shows its element content, which here is the encoded saved
                        // value.
                        TmpStr = "<textarea " + canEdit + " id=" + AnswerID + " name=" + AnswerContent + (NotEdit ? "  readonly=\"true\"" : "") + "  value=\"" + HttpUtility.HtmlEncode(AnswerValue) + "\">" + HttpUtility.HtmlEncode(AnswerValue) + "</textarea>";
                        break;
                }
                if (TmpStr.Length > 0)
                {
                    dataHolder.Controls.Add(new LiteralControl(TmpStr + "&nbsp;&nbsp;\r\n"));
                }
                dataHolder.Controls.Add(new LiteralControl("</td></tr>\r\n"));
            }
            #endregion 
            // A dotted separator row follows every question, whatever its kind.
            dataHolder.Controls.Add(new LiteralControl("<tr><td style='height: 5px;border-top: 1px dotted #000;line-height: 1px;'>&nbsp;</td></tr>\r\n"));
        }
        /// <summary>
        /// 双向矩阵问题
        /// </summary>
        /// <param name="QuestionGroupID"></param>
        private void HandleTwoDim(string QuestionGroupID)
        {
            // Lists the group's sub-questions (IsMainQuestion '0'), joined through answers that
            // link to them and to this user's results. A sub-question linked from several answers
            // appears once per link.
            string Sql = @"select a.*, isnull(c.RowID,0) IsChecked
from CRM_InvestQuestion a
left join CRM_InvestAnswer b on b.LinkQuestionID = a.ID
left join CRM_InvestResult c on c.RowID = " + RowID + @" and c.AnswerID = b.ID
where a.QuestionGroupID = " + QuestionGroupID + @" and a.IsMainQuestion = '0'
order by a.ID";
            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.Query(Sql, null, dt);
            if (returnCode.Code <= 0)
            {
                throw new Exception(returnCode.Summary);
            }
            string QuestionID, QuestionOrder, QuestionName, QuestionKind, IsGotta, MinAnswerCount, MaxAnswerCount,
                MaxInputLength,
                ValidateExpression, IsChecked;
            string StrSubject = string.Empty;
            foreach (DataRow dr in dt.Rows)
            {
                QuestionID = dr["ID"].ToString();
                QuestionOrder = dr["QuestionOrder"].ToString();
                QuestionName = dr["QuestionName"].ToString();
                QuestionKind = dr["QuestionKind"].ToString();
                IsGotta = dr["IsGotta"].ToString();
                MinAnswerCount = dr["MinAnswerCount"].ToString();
                MaxAnswerCount = dr["MaxAnswerCount"].ToString();
                MaxInputLength = dr["MaxInputLength"].ToString();
                ValidateExpression = dr["ValidateExpression"].ToString();
                // IsChecked comes from isnull(...,0) and is never empty, so this test always
                // yields an empty string and the row is never given the disabled attribute.
                IsChecked = dr["IsChecked"].ToString().Length > 0 ? "" : "disabled";
                StrSubject = " IsGotta=\"" + IsGotta + "\" QuestionKind=\"" + QuestionKind + "\" MinAnswerCount=\"" + MinAnswerCount +
                    "\" MaxAnswerCount=\"" + MaxAnswerCount + "\"";
                // Each sub-question becomes a row with the same validation attributes as a main
                // question and its name in the first cell. It is then added to PageQuestion.
                dataHolder.Controls.Add(new LiteralControl("<tr" + StrSubject + " id=tr_" + QuestionID + " " + IsChecked + ">"
                    + "<td class=TD><font color=green>" + QuestionName + "</font></td> \r\n"));
                jsHolder.Controls.Add(new LiteralControl("PageQuestion[PageQuestion.length] = \"" + QuestionID + "\"; \r\n"));
                // Loads all answers of the sub-question, including child answers, in ID order,
                // with this user's result.
                Sql = @"select a.*, isnull(b.RowID,0) IsChecked
from CRM_InvestAnswer a
left join CRM_InvestResult b on b.RowID = " + RowID + @" and b.AnswerID = a.ID
where a.QuestionID = " + QuestionID + " order by a.ID";
                DataTable dtAnswer = new DataTable();
                // The return code is not checked; a failed query leaves the row with only its name
                // cell.
                DataSource.Query(Sql, null, dtAnswer);
                string AnswerType, AnswerOrder, AnswerName, AnswerImage, DisplayType, LinkQuestionID, AnswerChecked;
                foreach (DataRow drAnswer in dtAnswer.Rows)
                {
                    string AnswerID = drAnswer["ID"].ToString();
                    AnswerType = drAnswer["AnswerType"].ToString();
                    AnswerOrder = drAnswer["AnswerOrder"].ToString();
                    AnswerName = drAnswer["AnswerName"].ToString();
                    AnswerImage = drAnswer["AnswerImage"].ToString();
                    DisplayType = drAnswer["DisplayType"].ToString();
                    LinkQuestionID = drAnswer["LinkQuestionID"].ToString();
                    // Same checked rule as in BindAnswer: a result RowID above 0 marks the choice.
                    AnswerChecked = int.Parse(drAnswer["IsChecked"].ToString()) > 0 ? "checked" : "";
                    string Template = DisplayType.Replace("[Order]", AnswerOrder).Replace("[Name]",
                        AnswerName).Replace("[Image]", AnswerImage);
                    string AnswerContent = "AnswersFor_" + QuestionID;
                    string AnswerID2 = "Answer_" + QuestionID + "_" + AnswerID + "_" + LinkQuestionID;
                    string OnClick = "onclick=cb_onclick()";
                    string TmpStr = string.Empty;
                    // Cells line up under the header columns only by position. Each sub-question
                    // therefore needs as many answers, in ID order, as the main question has
                    // choices. Kinds other than 1, 2 and 3 still write an empty cell.
                    switch (int.Parse(QuestionKind))
                    {
                        case 1://单选项
                            TmpStr = "<input type=radio " + canEdit + " id=" + AnswerID2 + " name=" + AnswerContent + " "
                                + AnswerChecked + " " + IsChecked + ">";
                            break;
                        case 2://多选项
                            TmpStr = "<input type=checkbox " + canEdit + " id=" + AnswerID2 + " name=" + AnswerContent + " " 
                                + OnClick + " " 
                                + AnswerChecked + " " + IsChecked + ">";
                            break;
                        case 3://单项填空
                            TmpStr = "<input type=text " + canEdit + " class=S_UTB id=" + AnswerID2 + " name=" + AnswerContent + " maxlength="
                            + MaxInputLength + " " + IsChecked + ">";
                            break;
                    }
                    dataHolder.Controls.Add(new LiteralControl("<td class=TD align=center>" + TmpStr + "</td>\r\n"));
                }
                dataHolder.Controls.Add(new LiteralControl("</tr> \r\n"));
            }
        }
        /// <summary>
        /// 处理二级回答选项
        /// </summary>
        /// <param name="ParentAnswerID"></param>
        /// <returns></returns>
        private string HandleSonAnswer(string ParentAnswerID, string QuestionID)
        {
            string ResultStr = "";
            // Loads the child answers of one parent answer with this user's results. The markup is
            // returned as a string rather than appended, so that BindAnswer can place it inline
            // right after the parent option.
            string Sql = @"select a.*, isnull(b.RowID,0) IsChecked,b.AnswerValue
from CRM_InvestAnswer a
left join CRM_InvestResult b on b.RowID = " + RowID + @" and b.AnswerID = a.ID
where a.QuestionID = " + QuestionID + " and a.ParentID = " + ParentAnswerID + " order by a.ID ";
            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.Query(Sql, null, dt);
            if (returnCode.Code <= 0)
            {
                throw new Exception(returnCode.Summary);
            }
            // With no children the result stays empty, so no parentheses are shown.
            if (dt.Rows.Count > 0)
            {
                // 计算回答的文本
                string AnswerType, AnswerOrder, AnswerName, AnswerImage, DisplayType, LinkQuestionID, AnswerSonType,
                        ParentID, IsLeaf;
                string IsChecked, AnswerValue;
                string Template = string.Empty;
                string AnswerID = string.Empty;
                string AnswerContent = string.Empty;
                string OnClick = "onclick=cb_onclick()";
                string SonAnswer = string.Empty;
                // Child options are wrapped in full-width parentheses.
                ResultStr += "（";
                foreach (DataRow dr in dt.Rows)
                {
                    AnswerID = dr["ID"].ToString();
                    AnswerType = dr["AnswerType"].ToString();
                    AnswerOrder = dr["AnswerOrder"].ToString();
                    AnswerName = dr["AnswerName"].ToString();
                    AnswerImage = dr["AnswerImage"].ToString();
                    DisplayType = dr["DisplayType"].ToString();
                    LinkQuestionID = dr["LinkQuestionID"].ToString();
                    AnswerSonType = dr["AnswerSonType"].ToString();
                    ParentID = dr["ParentID"].ToString();
                    IsLeaf = dr["IsLeaf"].ToString();
                    IsChecked = int.Parse(dr["IsChecked"].ToString()) > 0 ? "checked" : "";
                    AnswerValue = dr["AnswerValue"].ToString();
                    Template = DisplayType.Replace("[Order]", "").Replace("[Name]", AnswerName).Replace("[Image]", AnswerImage);
                    AnswerContent = "AnswersFor_" + QuestionID;
                    // AnswerID first holds the row ID and is then overwritten with the composite
                    // control id, so the order of these two assignments matters.
                    AnswerID = "Answer_" + QuestionID + "_" + AnswerID + "_" + LinkQuestionID;
                    OnClick = "onclick=cb_onclick()";
                    SonAnswer = string.Empty;
                    if (AnswerOrder.ToUpper().Equals("ENTER"))//回车情况下，换行
                    {
                        ResultStr += "<br> \n\r";
                    }
                    // int.Parse throws on an empty or non-numeric AnswerSonType. Type 1 gives a
                    // label and a text box, type 2 a checkbox, and type 3 a checkbox plus a text
                    // box with the same id; other values add nothing.
                    switch (int.Parse(AnswerSonType))
                    {
                        case 1://回答性填空
                            ResultStr += Template + "<input type=text " + canEdit + " class=UTB id=" + AnswerID + " name=" + AnswerContent
                                + " maxlength=200  value=\"" + HttpUtility.HtmlEncode(AnswerValue) + "\">&nbsp;\r\n";
                            break;
                        case 2://文本选项
                            ResultStr += "<input type=checkbox " + canEdit + " id=" + AnswerID + " name=" + AnswerContent + " " + OnClick
                                + " " + IsChecked + "><label for=" + AnswerID + ">&nbsp;" + Template + "</label>&nbsp;\r\n";
                            break;
                        case 3://数字文本选项
                            ResultStr += "<input type=checkbox " + canEdit + " id=" + AnswerID + " name=" + AnswerContent + " " + OnClick
                                + " " + IsChecked + "><label for=" + AnswerID + ">&nbsp;" + Template + "</label>\r\n";
                            ResultStr += "<input type=text " + canEdit + " class=UTB id=" + AnswerID + " name=" + AnswerContent
                                + " maxlength=200  value=\"" + HttpUtility.HtmlEncode(AnswerValue) + "\">&nbsp;\r\n";
                            break;
                    }
                }
                ResultStr += "）";
            }
            return ResultStr;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="RowID"></param>
        /// <param name="AnswerInfo"></param>
        /// <param name="InvestType"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.Read)]
        public string SaveAnswer(string RowID,string AnswerInfo,string InvestType)
        {
            // Any failure is caught below and returned as text; an empty result string means the
            // save succeeded.
            string strRet = string.Empty;
            int ordsum = 0;
            try
            {
                // int.Parse normalises the posted ID, for example " 07" becomes "7", and throws on
                // non-numeric text. The save continues only when the ID equals the session
                // WEBUserID, which reads as 0 when absent.
                RowID = int.Parse(RowID).ToString();
                if (RowID != PublicFuction.CNullToInt(HttpContext.Current.Session["WEBUserID"]).ToString())
                {
                    throw new Exception("无效的用户");
                }
                StringBuilder Sql = new StringBuilder();
                // AnswerInfo holds question entries separated by '￥'. Each entry has three
                // '￡'-separated fields: the question id, the '§'-separated answer ids and the
                // '§'-separated values in matching positions. A missing field throws here.
                string[] strArr1 = AnswerInfo.Split('￥');
                for (int i = 0; i < strArr1.Length; i++)
                {
                    string[] strArr2 = strArr1[i].Split('￡');
                    string strQuestionID = int.Parse(strArr2[0]).ToString();
                    string AnswersForID = strArr2[1];
                    string strValue = strArr2[2];
                    // Comma-wrapped list of the answer ids already handled for this question; it
                    // is reset for each question.
                    string _SplitsToAnswerID = ",";
                    // All earlier results of this user for the question are deleted first, so the
                    // inserts below replace them. An empty answer-id field only clears the
                    // question.
                    Sql.Append("delete from CRM_InvestResult where RowID = " 
                        + RowID + " and QuestionID = " + strQuestionID ).Append("\r\n");
                    if (AnswersForID.Length > 0)
                    {
                        // When there are several answer ids, the raw id list is also stored as one
                        // AnswerString row with a trailing '§'. For example, "34§35" is stored as
                        // "34§35§".
                        if (AnswersForID.IndexOf("§") != -1)//回答内容
                        {
                            Sql.Append("insert into CRM_InvestResult (RowID, QuestionID, AnswerString) values (" +
                            RowID + "," + strQuestionID + ",'" + AnswersForID.Replace("'", "''") + "§')").Append("\r\n");
                        }
                        string[] arr1 = AnswersForID.Split('§');
                        string[] arr2 = strValue.Split('§');
                        for (int j = 0; j < arr1.Length; j++)
                        {
                            // Each id goes through int.Parse, so an empty segment such as the one
                            // after a trailing '§' throws and aborts the whole save. The value
                            // list must have at least as many entries as the id list.
                            arr1[j] = int.Parse(arr1[j]).ToString();
                            //未回答过的资料
                            if (_SplitsToAnswerID.IndexOf("," + arr1[j] + ",") == -1)
                            {
                                Sql.Append("insert into CRM_InvestResult (RowID, QuestionID, AnswerID,AnswerValue) values (" +
                                RowID + "," + strQuestionID + "," + arr1[j] + ",'" + arr2[j].Replace("'", "''") + "')").Append("\r\n");
                            }
                            else//已回答过的资料
                            {
                                Sql.Append("update CRM_InvestResult set AnswerValue='" + arr2[j].Replace("'", "''") + "' where RowID = "
                                    + RowID + " and QuestionID = " + strQuestionID +
                                " and AnswerID=" + arr1[j]).Append("\r\n");
                            }
                            _SplitsToAnswerID += arr1[j] + ",";
                        }
                    }
                }
                // The batch is built in full before this single call, so any parse error above
                // stops the save before any SQL runs.
                ReturnCode returnCode = DataSource.Execute(Sql.ToString(), null);
                if (returnCode.Code <= 0)
                {
                    throw new Exception(returnCode.Summary);
                }
                //处理调查其它项
                int investTypeValue;
                // On a non-numeric type, TryParse leaves 0.
                int.TryParse(InvestType, out investTypeValue);
                // The highest OrderID for the type is returned as "sum"; it stays 0 when there are
                // no rows.
                string Sqlstr = "select * from CRM_InvestOtherContent where InvestType=" + investTypeValue + " order by OrderID desc";
                DataTable dt = new DataTable();
                DataSource.Query(Sqlstr, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                    ordsum = PublicFuction.CNullToInt(dt.Rows[0]["OrderID"]);
            }
            catch (Exception ex)
            {
                // Strips line breaks, commas, quotes and backslashes so that the message cannot
                // break the hand-built object literal below.
                strRet = ex.Message.Replace("\r\n", "").Replace(",", "").Replace("\"", "").Replace("'", "").Replace("\\", "");
            }
            // The object literal is wrapped in parentheses and run through JScript escape before
            // it is returned.
            return GlobalObject.escape("({\"result\":\"" + strRet + "\",\"sum\":\"" + ordsum + "\"})");
        }

        /// <summary>
        /// Uses only InvestType; RowID and AnswerInfo are accepted but not read. The result field
        /// is always empty and nothing is saved.
        /// </summary>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.Read)]
        public string SaveNext(string RowID, string AnswerInfo, string InvestType)
        {
            string strRet = string.Empty;
            int ordsum = 0;
                
            //处理调查其它项
            int investTypeValue;
            // On a non-numeric type, TryParse leaves 0, and the query then looks up type 0.
            int.TryParse(InvestType, out investTypeValue);
            string Sqlstr = "select * from CRM_InvestOtherContent where InvestType=" + investTypeValue + " order by OrderID desc";
                DataTable dt = new DataTable();
                // No try block here, so a query exception reaches the AjaxPro caller instead of
                // the result field.
                DataSource.Query(Sqlstr, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                    ordsum = PublicFuction.CNullToInt(dt.Rows[0]["OrderID"]);
            return GlobalObject.escape("({\"result\":\"\",\"sum\":\"" + ordsum + "\"})");
        }
    }
}
