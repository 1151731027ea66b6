/*
 * Renders a survey questionnaire as raw HTML and saves the answers through Ajax calls. Page_Load
 * reads the survey type, the respondent row and the read-only flag from the query string and
 * session, then calls GetInvestItem. GetInvestItem walks four layers in turn: top-level items,
 * question groups, questions and answer options, querying each layer and appending LiteralControl
 * fragments to dataHolder and script lines to jsHolder. Stored results for the current RowID are
 * left-joined at every layer, so options render checked and text fields prefilled. SaveAnswer
 * parses a delimited answer string into one batched SQL script that replaces each question's
 * results. Fields such as RowID, InvestType, canEdit and QuestionNum are shared by all rendering
 * methods, so Page_Load must set them before any rendering happens.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AjaxPro;
using System.Text;

using COSystemLib;
using COSystemLib.Base;
using Microsoft.JScript;

namespace RalleDex.SelraTra.Invest
{
/// <summary>
/// Page whose public [AjaxMethod] members become callable from client script once Page_Load
/// registers the type with AjaxPro.
/// </summary>
public class InvestCustomerNorsalix : System.Web.UI.Page
{
    protected HtmlHead Head1;
    protected PlaceHolder jsHolder;
    protected HtmlForm paramForm;
    protected HtmlInputButton btnSave;
    protected HtmlGenericControl Title;
    protected PlaceHolder dataHolder;
    protected HtmlAnchor prev_link;
    protected HtmlInputButton btnSave2;
   
    /// <summary>
    /// bolRead is true whenever the OnlyCanRead query key is present, whatever its value. canEdit
    /// is then spliced verbatim into every generated input tag to disable it; it stays empty when
    /// the page is editable.
    /// </summary>
    public bool bolRead = false;
    public string canEdit = "";
    /// <summary>
    /// Survey type kept as a string because it is concatenated into SQL. Page_Load sets it to "2"
    /// when empty and to "1" when it is not numeric. BindAnswer also checks for "2" to choose the
    /// taller question-title layout.
    /// </summary>
    protected string InvestType = "2";
    /// <summary>
    /// Read from the OrderID query value through CNullToInt.
    /// </summary>
    protected int NextOrderID = 0;
    protected string PageNum = "1";
    /// <summary>
    /// Respondent key taken from session WebUserID and matched against CRM_InvestResult.RowID.
    /// Page_Load forces it to "0" when it is empty or not numeric.
    /// </summary>
    protected string RowID = string.Empty;
    /// <summary>
    /// Falls back to the label 匿名 in Page_Load when empty.
    /// </summary>
    protected string CustomerName = string.Empty;
    protected string InvestName = string.Empty;
    protected string InvestRemark = string.Empty;
    protected string UserInfo = string.Empty;
    /// <summary>
    /// Answered and expected question counts, held as strings and filled by BindAnswerRate.
    /// HasAnswered is capped so it never exceeds ShouldAnswered.
    /// </summary>
    protected string HasAnswered = "0";
    protected string ShouldAnswered = "0";
    /// <summary>
    /// Running number printed before every main question across all items and groups. GetInvestItem
    /// resets it before rendering.
    /// </summary>
    protected int QuestionNum = 0;
    private void Page_Load(object sender, EventArgs e)
    {
        // Emits the AjaxPro client proxy so page script can call SaveAnswer and SaveNext.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(InvestCustomerNorsalix));
        InvestType = PublicFuction.CNullToStr(Request.QueryString["InvestType"]);
        NextOrderID = COSystemLib.Base.PublicFuction.CNullToInt(Request.QueryString["OrderID"]);
        RowID = PublicFuction.CNullToStr(Session["WebUserID"]);
        // The InvestName query value arrives escape-encoded, so it is unescaped here. When it is
        // still empty, GetInvestItem replaces it with the plan's PlanName.
        InvestName = COSystemLib.Base.PublicFunction.unescape(COSystemLib.Base.PublicFuction.CNullToStr(Request.QueryString["InvestName"]));
        bolRead = (Request.QueryString["OnlyCanRead"] != null);
        if (bolRead) canEdit = "disabled='disabled'";
       
        if (InvestType.Length == 0)
        {
            InvestType = "2";
        }
        // Convert.ToInt64 is used only as a check. Non-numeric text such as "2a", or a value too
        // large for a long, throws here and falls back to "1". An empty value never gets this far
        // because it was already set to "2".
        try
        {
            System.Convert.ToInt64(InvestType);
        }
        catch
        {
            InvestType = "1";
        }

        if (RowID.Length == 0)
        {
            RowID = "0";
        }
        // Same check for the respondent key. For example, a session value of "abc" becomes "0",
        // which then matches no stored results.
        try
        {
            System.Convert.ToInt64(RowID);
        }
        catch
        {
            RowID = "0";
        }

        if (CustomerName.Length == 0)
        {
            CustomerName = "匿名";
        }
        // Builds the entire questionnaire body. It runs on every request, postbacks included.
        GetInvestItem();
    }

    /// <summary>
    /// Writes a status value to one CRM_InvestSwatch row. A ReturnCode whose Code is zero or
    /// negative means failure, and its Summary is thrown as the exception message.
    /// </summary>
    private void SetInvestStatus(string RowID, string InvestStatus)
    {
        string sql = "update CRM_InvestSwatch set InvestStatus = " + InvestStatus + " where ID = " + RowID;
        ReturnCode rtn = DataSource.Execute(sql, null);
        if (rtn.Code <= 0)
        {
            throw new Exception(rtn.Summary);
        }
    }

    /// <summary>
    /// Loads the layer-1 items of the plan matching InvestType. Plan-level fields come from the
    /// first row. Each item is then rendered by BindInvestItem, which opens the table markup,
    /// followed by BindQuestionGroup, which fills it and closes it. The two calls must stay paired
    /// and in this order.
    /// </summary>
    private void GetInvestItem()
    {
        string sql = @"select a.ID, b.InvestItemName ParentName, a.InvestItemName,c.PlanName,c.IsAnonymous,c.InvestTarget,c.InvestRemark
from CRM_InvestItem a
inner join CRM_InvestPlan c on a.InvestID = C.ID
left join CRM_InvestItem b on a.ParentID = b.ID
where a.Layer = 1 and c.InvestType = " + InvestType;
        DataTable tab = new DataTable();
        ReturnCode result = DataSource.Query(sql, null, tab);
        if (result.Code <= 0)
        {
            throw new Exception(result.Summary);
        }
        // With no items, a message box is raised and nothing is rendered, so QuestionNum and
        // UserInfo keep their defaults.
        if (tab.Rows.Count == 0)
        {
            PublicFuction.PopMsg("目前没有调查的内容！");
            return;
        }

        QuestionNum = 0;
        // Line breaks in the remark become <br /> so they show in HTML.
        InvestRemark =tab.Rows[0]["InvestRemark"].ToString().Replace("\r\n","<br />");
        if(InvestName.Length<1)InvestName=tab.Rows[0]["PlanName"].ToString();
        // Builds the greeting with the respondent's ordinal from GetSumPerson.
        UserInfo = "贵单位是第 " + GetSumPerson() + " 位参加调研的企业，感谢您对示例机构工作的支持！";
        string[] fatherID = new string[tab.Rows.Count];
        for (int i = 0; i < tab.Rows.Count; i++)
        {
            fatherID[i] = tab.Rows[i][0].ToString();
            BindInvestItem(fatherID[i]);
            BindQuestionGroup(fatherID[i]);
        }
    }

    /// <summary>
    /// 获取调研人数
    /// </summary>
    /// <returns>返回的人数加1</returns>
    private int GetSumPerson()
    {
        // Counts result rows recorded against the single question picked by top 1 from the plan of
        // this survey type. That count serves as the number of respondents so far.
        string sqlstring = string.Format(@"select count(1) from CRM_InvestResult
                                                    where QuestionID in (
                                                    select top 1 d.ID from CRM_InvestPlan a
                                                    inner join CRM_InvestItem b on b.InvestID=a.ID
                                                    inner join CRM_InvestQuestionGroup c on c.InvestItemID=b.ID
                                                    inner join CRM_InvestQuestion d on d.QuestionGroupID=c.ID
                                                    where a.InvestType={0}
                                                    )", InvestType);
        DataTable dt = new DataTable();
        ReturnCode rss = DataSource.Query(sqlstring.ToString(),null,dt);

        // Adds 1 so the value is the current respondent's position. For example, 41 stored rows
        // gives 42.
        return dt != null ? COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0][0])+1 : 1;
    }

    /// <summary>
    /// 计算答题比例
    /// </summary>
    private void BindAnswerRate()
    {
        // Number of distinct questions this RowID already has results for.
        string sql = "select count(distinct QuestionID) from CRM_InvestResult where RowID = " + RowID;
        DataTable tab = new DataTable();
        ReturnCode result = DataSource.Query(sql, null, tab);
        if (tab.Rows.Count > 0)
        {
            HasAnswered = tab.Rows[0][0].ToString();
        }

        // Counts every shown question except the main questions of group type 2. In those grid
        // groups, the inputs are the sub-question rows that HandleTwoDim renders.
        sql =
@"select count(ID) from CRM_InvestQuestion
where ID not in (
select a.ID 
from CRM_InvestQuestion a
left join CRM_InvestQuestionGroup b on b.ID = a.QuestionGroupID 
where b.QuestionGroupType = 2 and a.IsMainQuestion = 1
) and IsShow = 1";
        tab = new DataTable();
        result = DataSource.Query(sql, null, tab);
        if (tab.Rows.Count > 0)
        {
            ShouldAnswered = tab.Rows[0][0].ToString();
        }

        // Clamps the answered count. For example, 12 answered against 10 expected becomes 10.
        if (int.Parse(HasAnswered) > int.Parse(ShouldAnswered))
        {
            HasAnswered = ShouldAnswered;
        }
    }

    /// <summary>
    /// Opens an outer row and cell, a nested table and a title row holding the item name. All of
    /// these are left open for BindQuestionGroup to close.
    /// </summary>
    private void BindInvestItem(string InvestItemID)
    {
        DataTable tab = new DataTable();
        string sql =
@"select a.ID, b.InvestItemName ParentName, a.InvestItemName
from CRM_InvestItem a
left join CRM_InvestItem b on a.ParentID = b.ID
where a.Layer = 1 and a.ID = " + InvestItemID;
        ReturnCode result = DataSource.Query(sql, null, tab);
        if (result.Code <= 0)
        {
            throw new Exception(result.Summary);
        }
        if (tab.Rows.Count > 0)
        {
            dataHolder.Controls.Add(new LiteralControl("<tr><td style=\"margin-top:3px\">\r\n"));
            dataHolder.Controls.Add(new LiteralControl("<table height='100%' cellSpacing='0' cellPadding='0' width='100%' style='border:none'>\r\n"));
            dataHolder.Controls.Add(new LiteralControl("<tr>\r\n"));
            dataHolder.Controls.Add(new LiteralControl("<td colspan='2' class=\"Label\">"));
            dataHolder.Controls.Add(new LiteralControl(tab.Rows[0]["InvestItemName"].ToString()));
            dataHolder.Controls.Add(new LiteralControl("</td>"));
            dataHolder.Controls.Add(new LiteralControl("</tr>\r\n"));
        }
    }

    private void BindQuestionGroup(string InvestItemID)
    {
        // Groups render in orderByID order, with ID as the tie-breaker.
        string sql = "select * from CRM_InvestQuestionGroup where InvestItemID = " + InvestItemID + " order by orderByID ,ID";
        DataTable tab = new DataTable();
        ReturnCode result = DataSource.Query(sql, null, tab);
        if (result.Code <= 0)
        {
            throw new Exception(result.Summary);
        }
        if (tab.Rows.Count > 0)
        {
            foreach (DataRow row in tab.Rows)
            {
                string QuestionGroupID = row["ID"].ToString();
                string QuestionGroupType = row["QuestionGroupType"].ToString();
                string QuestionGroupName = row["QuestionGroupName"].ToString();
                string ForwardGroupID = row["ForwardGroupID"].ToString();
                string DependenceGroupID = row["DependenceGroupID"].ToString();
                BindQuestion(QuestionGroupID, QuestionGroupType, QuestionGroupName, ForwardGroupID, DependenceGroupID);
            }
        }
        // Closes the nested table, cell and row opened by BindInvestItem, then adds a spacer row.
        dataHolder.Controls.Add(new LiteralControl("</table>\r\n"));

        dataHolder.Controls.Add(new LiteralControl("</td>"));
        dataHolder.Controls.Add(new LiteralControl("</tr>\r\n"));
        dataHolder.Controls.Add(new LiteralControl("<tr><td height=\"10\">&nbsp;</td></tr>\r\n"));
    }

    /// <summary>
    /// Renders the visible main questions (IsShow 1, IsMainQuestion '1') of one group. Only the
    /// first question gets FirstColInQuestionGroup true, so the group title prints once.
    /// </summary>
    private void BindQuestion(string QuestionGroupID, string QuestionGroupType, string QuestionGroupName, string ForwardGroupID, string DependenceGroupID)
    {
        string sql = "select * from CRM_InvestQuestion where IsShow = 1 and IsMainQuestion = '1' and QuestionGroupID = " + QuestionGroupID;
        DataTable tab = new DataTable();
        ReturnCode result = DataSource.Query(sql, null, tab);
        int CountInQuestionGroup = tab.Rows.Count;

        bool FirstColInQuestionGroup = true;

        foreach (DataRow row in tab.Rows)
        {
            string QuestionID = row["ID"].ToString();
            string QuestionOrder = row["QuestionOrder"].ToString();
            string QuestionName = row["QuestionName"].ToString();
            string QuestionKind = row["QuestionKind"].ToString();
            string IsGotta = row["IsGotta"].ToString();
            string MinAnswerCount = row["MinAnswerCount"].ToString();
            string MaxAnswerCount = row["MaxAnswerCount"].ToString();
            string MaxInputLength = row["MaxInputLength"].ToString();
            // A stored length of 0 is treated as unset and becomes a 100-character limit on
            // generated inputs.
            if (MaxInputLength.Equals("0"))
            {
                MaxInputLength = "100";
            }
            string ValidateExpression = row["ValidateExpression"].ToString();
            BindAnswer(QuestionGroupID, QuestionGroupType, QuestionGroupName, ForwardGroupID, DependenceGroupID, QuestionID, QuestionOrder,
                QuestionName, QuestionKind, IsGotta, MinAnswerCount, MaxAnswerCount, MaxInputLength, ValidateExpression,
                FirstColInQuestionGroup, CountInQuestionGroup);
            // Cleared after the first question so later questions skip the group title row.
            FirstColInQuestionGroup = false;
        }
    }

    /// <summary>
    /// Writes one question: a title row carrying client-side validation attributes, then an option
    /// row whose markup depends on QuestionKind and the group type, then a dotted separator.
    /// </summary>
    private void BindAnswer(string QuestionGroupID, string QuestionGroupType, string QuestionGroupName, string ForwardGroupID, string DependenceGroupID, string QuestionID, string QuestionOrder, string QuestionName, string QuestionKind, string IsGotta, string MinAnswerCount, string MaxAnswerCount, string MaxInputLength, string ValidateExpression, bool FirstColInQuestionGroup, int CountInQuestionGroup)
    {
        // Group title row, printed only before the group's first question.
        if (FirstColInQuestionGroup && CountInQuestionGroup > 0)
        {
            dataHolder.Controls.Add(new LiteralControl("<tr><td colspan='2' class=\"QuestionTitle\">" + QuestionGroupName + "</td></tr>\r\n"));
        }

        string sStr = string.Empty;

        // Substring test on a string of kind digits: kinds 3 to 7 load the first non-empty stored
        // AnswerValue into sStr, which prefills text fields.
        if ("34567".IndexOf(QuestionKind) != -1)
        {
            DataTable TableResult = new DataTable();
            DataSource.Query("select AnswerValue from CRM_InvestResult where QuestionID = " + QuestionID + " and RowID = " + RowID + " and AnswerValue <> ''", null, TableResult);
            sStr = TableResult.Rows.Count > 0 ? TableResult.Rows[0][0].ToString() : string.Empty;
        }

        string sStr4Input = string.Empty;

        if ("258".IndexOf(QuestionKind) != -1)
        {
            DataTable TableResult = new DataTable();
            DataSource.Query("select AnswerString from CRM_InvestResult where QuestionID = " + QuestionID + " and RowID = " + RowID + " and AnswerString <> ''", null, TableResult);
            sStr4Input = TableResult.Rows.Count > 0 ? TableResult.Rows[0][0].ToString() : string.Empty;
        }


        // For kind 7, each "[]" placeholder in the question text becomes an inline text input
        // named after the question.
        if (QuestionKind.Equals("7"))
        {
            string ss_str = "<input type=text " + canEdit + " class=S_UTB maxlength=" + MaxInputLength + " name=AnswersFor_" + QuestionID + ">";
            QuestionName = QuestionName.Replace("[]", ss_str);
        }

        // A name of "*", or one containing "/", is hidden so that only the order number shows.
        string front = "<font>" + QuestionOrder + ((QuestionName == "*" || QuestionName.Contains("/")) ? "" : QuestionName) + "</font>";

        // These attributes on the title row carry the required flag, the kind and the answer-count
        // limits to client script.
        string front4HTML = " IsGotta=\"" + IsGotta + "\" QuestionKind=\"" + QuestionKind + "\" MinAnswerCount=\"" + MinAnswerCount + "\" MaxAnswerCount=\"" + MaxAnswerCount + "\"";
        if (QuestionKind.Equals("7"))
        {
            // Kind 7 puts its input inside the question text with no value set, so the stored
            // value is exposed as an AnswerValue attribute instead.
            front4HTML += " AnswerValue=\"" + sStr + "\"";
        }

        if (IsGotta.Equals("1"))
        {
            front += "<font color=red>&nbsp;*</font>";
        }

        QuestionNum += 1;//题头的问题数累加
        // Survey type "2" adds blank lines under each title. Other types use a compact row.
        if (InvestType.Equals("2"))
        {
            this.dataHolder.Controls.Add(new LiteralControl("<tr" + front4HTML + " id=tr_" + QuestionID + "><td class=\"QuestionContent\"> " + QuestionNum + "、" + front + " <br/><br/></td></tr>\r\n"));
            dataHolder.Controls.Add(new LiteralControl("\r\n"));
        }
        else
        {
            this.dataHolder.Controls.Add(new LiteralControl("<tr" + front4HTML + " id=tr_" + QuestionID + "><td class=\"QuestionContent\" >" + QuestionNum + "、" + front + "</td></tr> \r\n"));
        }

        // For group type 1, adds the question ID to the client-side PageQuestion array through a
        // script statement in jsHolder.
        if (QuestionGroupType.Equals("1"))
        {
            jsHolder.Controls.Add(new LiteralControl("PageQuestion[PageQuestion.length] = \"" + QuestionID + "\"; \r\n"));
        }

        if (QuestionGroupType.Equals("2"))
        {
            // Group type 2 opens a bordered grid whose first header cell reads 问题. Option names
            // later fill the other header cells, and HandleTwoDim adds one row per sub-question.
            dataHolder.Controls.Add(new LiteralControl("<table cellSpacing=0 cellPadding=0 width=100% align=center border=1 class=TABLE><tr><td class=TD align=center><b>问题</b></td> \r\n"));
        }

        // Top-level options (ParentID 0) left-joined to this respondent's results. IsChecked is
        // the matched RowID, or 0 when there is no match, so a value above 0 means the option was
        // chosen before. With RowID "0" nothing ever renders checked.
        string sql = "select a.*, isnull(b.RowID,0) IsChecked,b.AnswerValue\r\nfrom CRM_InvestAnswer a\r\nleft join CRM_InvestResult b on b.RowID = " + RowID + " and b.AnswerID = a.ID\r\nwhere a.QuestionID = " + QuestionID + " and a.ParentID = 0 order by a.ID ";
        DataTable tab = new DataTable();
        ReturnCode result = DataSource.Query(sql, null, tab);
        if (result.Code <= 0)
        {
            throw new Exception(result.Summary);
        }

        bool isPersonSearch = false;
        bool isSuggest = false;
        bool isNumber = false;
        bool isInteger = false;
        bool isDouble = false;
        bool isDate = false;

        // Company or association name questions are prefilled from session MemberName when no
        // stored value exists, and they are rendered read-only.
        if ((QuestionName == "企业名称" || QuestionName == "协会名称"))  
        {
            isPersonSearch = true;

            if (sStr == "")
                sStr = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["MemberName"]);
        }
        // Province and founding-date questions switch kind-8 options to the input-then-label
        // layout.
        if (QuestionName.Contains("所在省市") || QuestionName.Contains("成立时间") || QuestionName.Contains("成立日期"))
            isSuggest = true;

        // Money, area and percentage unit markers in the question name mark the field as a decimal
        // number.
        if (QuestionName.Contains("（元/人·年）") || QuestionName.Contains("（万㎡）") || QuestionName.Contains("(元/月*㎡)") || QuestionName.Contains("(%)") || QuestionName.Contains("(万元)") || QuestionName.Contains("(元)"))
        {
            isNumber = true;
            isDouble = true;
        }

        // Person, case and item count markers mark the field as an integer.
        if (QuestionName.Contains("（人）") || QuestionName.Contains("（起）") || QuestionName.Contains("（个）") || QuestionName.Contains("(人)") || QuestionName.Contains("(起)") || QuestionName.Contains("(个)"))
        {
            isNumber = true;
            isInteger = true;
        }

        if (QuestionName.Contains("成立时间") || QuestionName.Contains("成立日期"))
            isDate = true;

        string snum = "";
        // The phrase 请选择N项以内, with N from 1 to 5, becomes an snum attribute on checkboxes. The
        // first matching N wins.
        if (QuestionName.Contains("请选择1项以内")) snum = " snum=\"1\" ";
        else if (QuestionName.Contains("请选择2项以内")) snum = " snum=\"2\" ";
        else if (QuestionName.Contains("请选择3项以内")) snum = " snum=\"3\" ";
        else if (QuestionName.Contains("请选择4项以内")) snum = " snum=\"4\" ";
        else if (QuestionName.Contains("请选择5项以内")) snum = " snum=\"5\" ";


        if (tab.Rows.Count > 0)
        {

            string sName = string.Empty;
            string name = string.Empty;
            string id = string.Empty;
            string onClick = string.Empty;
            string sExist = string.Empty;
            string html = string.Empty;
            // Opens the option row. Options are appended to it one after another.
            this.dataHolder.Controls.Add(new LiteralControl("<tr" + "><td class=\"QuestionItem\">\r\n"));

            bool firstFound = true;
            // picI counts options rendered so far. When it equals the row count, the current
            // option is the last one, which the width rule below uses.
            int picI = 0;
            foreach (DataRow row in tab.Rows)
            {
                string AnswerID = row["ID"].ToString();
                string AnswerType = row["AnswerType"].ToString();
                string AnswerOrder = row["AnswerOrder"].ToString();
                string AnswerName = row["AnswerName"].ToString();
                string AnswerImage = row["AnswerImage"].ToString();
                string DisplayType = row["DisplayType"].ToString();
                string LinkQuestionID = row["LinkQuestionID"].ToString();
                string AnswerSonType = row["AnswerSonType"].ToString();
                string ParentID = row["ParentID"].ToString();
                string IsLeaf = row["IsLeaf"].ToString();
                // A stored match turns into the checked attribute.
                string IsChecked = int.Parse(row["IsChecked"].ToString()) > 0 ? "checked" : "";
                string AnswerValue = row["AnswerValue"].ToString();
                // Fills the DisplayType template. [Order] is dropped here, while HandleTwoDim
                // substitutes AnswerOrder for it.
                sName = DisplayType.Replace("[Order]", "").Replace("[Name]", AnswerName).Replace("[Image]", AnswerImage);
                name = "AnswersFor_" + QuestionID;
                // Input ids encode question, answer and linked question as Answer_Q_A_L. Every
                // option of a question shares the name AnswersFor_Q.
                id = "Answer_" + QuestionID + "_" + AnswerID + "_" + LinkQuestionID;
                onClick = "onclick=cb_onclick()";
                sExist = string.Empty;
                html = "tr_" + QuestionID;
                string datatypehtml = "";
                // Per-option datatype from unit markers in the option text. Count markers are
                // tested later, so they override decimal ones, and a founding-date question
                // overrides both with Date.
                if (sName.Contains("（元/人·年）") || sName.Contains("（万㎡）") || sName.Contains("(元/月*㎡)") || sName.Contains("(%)") || sName.Contains("(万元)") || sName.Contains("(元)"))
                {
                    isNumber = true;
                    datatypehtml = " datatype=\"Double\" ";
                }

                if (sName.Contains("（人）") || sName.Contains("（起）") || sName.Contains("（个）") || sName.Contains("(人)") || sName.Contains("(起)") || sName.Contains("(个)"))
                {
                    isNumber = true;
                    datatypehtml = " datatype=\"Number\" ";
                }
                if (QuestionName.Contains("成立时间") || QuestionName.Contains("成立日期"))
                    datatypehtml = " datatype=\"Date\" ";

                picI++;
                // An AnswerOrder of ENTER inserts a line break before the option.
                if (AnswerOrder.ToUpper().Equals("ENTER"))
                {
                    this.dataHolder.Controls.Add(new LiteralControl("<br>\r\n"));
                }
                firstFound = false;

                // int.Parse throws on a non-numeric kind, which aborts the page render.
                switch (int.Parse(QuestionKind))
                {
                    case 1://单选一列
                    case 4:
                        // Inside a grid group, kind 1 and 4 options become column header cells
                        // instead of radios.
                        if (QuestionGroupType.Equals("2"))
                        {
                            this.dataHolder.Controls.Add(new LiteralControl("<td class=TD align=center>" + AnswerName + "</td> \r\n"));
                        }
                        else
                        {
                            sExist = "<input type=radio " + canEdit + " id=" + id + " name=" + name + " " + IsChecked + "><label for=" + id + ">&nbsp;" + sName + "</label>";
                        }
                        break;
                    case 2://多选一列
                    case 5:
                        // Checkboxes carry pid=tr_Q, pointing to their question row, plus any snum
                        // selection cap.
                        sExist = "<input type=checkbox " + canEdit + snum + " pid=\"" + html + "\"  id=" + id + " name=" + name + " " + onClick + " " + IsChecked + "><label for=" + id + ">&nbsp;" + sName + "</label>";
                        break;
                    case 7://单选两列(图片)
                        {
                            // Kind 7 only shows the option text, because its input already sits in
                            // the question title.
                            sExist = sName;
                        }
                        break;
                    case 8:
                        // Kind 8 mixes widgets per option. AnswerSonType 1 gives a label plus text
                        // box, 3 gives a checkbox plus text box, and any other value gives a
                        // checkbox only. With isSuggest the label follows the text box instead of
                        // preceding it.
                        if (AnswerSonType != "1")
                        {
                            sExist = "<input type=checkbox " + canEdit + " id=" + id + " name=" + name + " " + onClick + " " + IsChecked + "><label for=" + id + ">&nbsp;" + sName + "</label>\r\n";
                        }
                        else if (!isSuggest)
                            sExist = "<label>&nbsp;" + sName + "</label>\r\n";


                        if (AnswerSonType.Equals("3") || AnswerSonType.Equals("1"))
                        {//文本框
                            if (isSuggest)
                            {
                                sExist = sExist + @"<input type=text " + canEdit + datatypehtml + @" class=""Short"" id=" + id + @" name=" + name + @" maxlength=" + MaxInputLength + @" " + ValidateExpression + @" value=""" + HttpUtility.HtmlEncode(AnswerValue) + "\">\r\n"
                                    + "<label>&nbsp;" + sName + "</label>\r\n";
                            }
                            else
                                sExist = sExist + "<input type=text " + canEdit + (isNumber ? " class=\"Short\"" : "") + datatypehtml + " id=" + id + @" name=" + name + @" maxlength=" + MaxInputLength + " " + ValidateExpression + " value=\"" + HttpUtility.HtmlEncode(AnswerValue) + "\">\r\n";
                        }

                        // Options with IsLeaf "1" get their child options appended in parentheses
                        // by HandleSonAnswer.
                        if (IsLeaf.Equals("1"))
                        {
                            sExist += HandleSonAnswer(AnswerID, QuestionID);
                        }
                        break;
                }

                if (sExist.Length > 0)
                {
                    // Multi-select option widths: a last option under 6 characters uses div10, a
                    // last option over 18 uses div64, and everything else uses div32. For example,
                    // a final option 其他 of length 2 gets div10.
                    if (QuestionKind == "2" || QuestionKind == "5")
                    {
                        if (picI == tab.Rows.Count && sName.Length < 6)
                            this.dataHolder.Controls.Add(new LiteralControl(("<div class=\"div10\">" + sExist + "</div>&nbsp;&nbsp;\r\n")));
                        else if (picI == tab.Rows.Count && sName.Length > 18)
                            this.dataHolder.Controls.Add(new LiteralControl(("<div class=\"div64\">" + sExist + "</div>&nbsp;&nbsp;\r\n")));
                        else
                            this.dataHolder.Controls.Add(new LiteralControl(("<div class=\"div32\">" + sExist + "</div>&nbsp;&nbsp;\r\n")));
                    }
                    else
                        this.dataHolder.Controls.Add(new LiteralControl((sExist + "&nbsp;&nbsp;\r\n")));
                }
            }

            sExist = "";
            // After the options, kinds 4 and 5 add a free-text box with answer ID 0, prefilled
            // from sStr.
            id = "Answer_" + QuestionID + "_0_0";
            name = "AnswersFor_" + QuestionID;

            switch (int.Parse(QuestionKind))
            {
                case 4://表格单选多列
                case 5://表格多选多列

                    sExist = "<input type=text " + canEdit + " class=UTB id=" + id + " name=" + name + " maxlength=" + MaxInputLength + " " + ValidateExpression + " value=" + sStr + " >";
                    break;
            }

            if (sExist.Length > 0)
            {
                this.dataHolder.Controls.Add(new LiteralControl((sExist + "&nbsp;&nbsp;\r\n")));
            }
            // Grid groups append the sub-question rows, then close the grid.
            if (QuestionGroupType.Equals("2"))
            {
                HandleTwoDim(QuestionGroupID);
                this.dataHolder.Controls.Add(new LiteralControl("</tr></table>"));
            }

            this.dataHolder.Controls.Add(new LiteralControl("</td></tr>\r\n"));
        }
        else
        {
        
                // Questions without options render a single field with answer ID 0. Only kinds 3
                // and 6 produce one; any other kind leaves the cell empty.
                string id = "Answer_" + QuestionID + "_0_0";
                string name = "AnswersFor_" + QuestionID;
                string sExist = string.Empty;
                this.dataHolder.Controls.Add(new LiteralControl("<tr><td class=\"QuestionItem\" >\r\n"));

                switch (int.Parse(QuestionKind))
                {
                    case 3://单行文本
                        // Single-line input whose datatype attributes come from the unit and date
                        // flags, made read-only for name questions.
                        sExist = "<input type=text " + canEdit + (isNumber ? " class=\"Short\" " : "") + (isInteger ? " datatype=\"Number\" " : "") + (isDouble ? " datatype=\"Double\" " : "") + (isDate ? " datatype=\"Date\" " : "") + " id=" + id + " name=" + name + " maxlength=" + MaxInputLength + " " + ValidateExpression + (isPersonSearch ? @"  readonly=""true""" : "") + "  value=\"" + HttpUtility.HtmlEncode(sStr) + "\"  >";

                        break;
                    case 6://多行文本
                        // Multi-line box prefilled with the stored value as encoded element text.
                        sExist = "<textarea " + canEdit + " id=" + id + " name=" + name + (isPersonSearch ? @"  readonly=""true""" : "") + "  value=\"" + HttpUtility.HtmlEncode(sStr) + "\">" + HttpUtility.HtmlEncode(sStr) + "</textarea>";
                        break;
                }

                if (sExist.Length > 0)
                {

                    this.dataHolder.Controls.Add(new LiteralControl((sExist + "&nbsp;&nbsp;\r\n")));
                }

                this.dataHolder.Controls.Add(new LiteralControl("</td></tr>\r\n"));
           
        }

        // Dotted separator row after every question, whatever its kind.
        this.dataHolder.Controls.Add(new LiteralControl("<tr><td style='height: 5px;border-top: 1px dotted #000;line-height: 1px;'>&nbsp;</td></tr>\r\n"));
    }

    /// <summary>
    /// Renders one row per sub-question (IsMainQuestion '0') of a grid group, with one cell per
    /// answer option under the header cells that BindAnswer wrote.
    /// </summary>
    private void HandleTwoDim(string QuestionGroupID)
    {
        //处理二维表格
        string sql = @"select a.*, isnull(c.RowID,0) IsChecked
from CRM_InvestQuestion a
left join CRM_InvestAnswer b on b.LinkQuestionID = a.ID
left join CRM_InvestResult c on c.RowID = " + RowID + @" and c.AnswerID = b.ID
where a.QuestionGroupID = " + QuestionGroupID + @" and a.IsMainQuestion = '0'
order by a.ID";
        DataTable tab = new DataTable();
        ReturnCode result = DataSource.Query(sql, null, tab);
        if (result.Code <= 0)
        {
            throw new Exception(result.Summary);
        }
        foreach (DataRow row in tab.Rows)
        {
            string QuestionID = row["ID"].ToString();
            string QuestionOrder = row["QuestionOrder"].ToString();
            string QuestionName = row["QuestionName"].ToString();
            string QuestionKind = row["QuestionKind"].ToString();
            string IsGotta = row["IsGotta"].ToString();
            string MinAnswerCount = row["MinAnswerCount"].ToString();
            string MaxAnswerCount = row["MaxAnswerCount"].ToString();
            string MaxInputLength = row["MaxInputLength"].ToString();
            string ValidateExpression = row["ValidateExpression"].ToString();
            string IsChecked = (row["IsChecked"].ToString().Length > 0 ? "" : "disabled");

            string front4HTML = " IsGotta=\"" + IsGotta + "\" QuestionKind=\"" + QuestionKind + "\" MinAnswerCount=\"" + MinAnswerCount + "\" MaxAnswerCount=\"" + MaxAnswerCount + "\"";

            // Sub-question row carrying the same validation attributes as a main question title,
            // followed by its name cell in green.
            this.dataHolder.Controls.Add(new LiteralControl("<tr" + front4HTML + " id=tr_" + QuestionID + " " + IsChecked + "><td class=TD><font color=green>" + QuestionName + "</font></td> \r\n"));

            // Every sub-question is registered in PageQuestion, whatever the group type.
            jsHolder.Controls.Add(new LiteralControl("PageQuestion[PageQuestion.length] = \"" + QuestionID + "\"; \r\n"));

            // Loads every option of the sub-question, not only the top-level ones, joined to this
            // respondent's results.
            sql = "select a.*, isnull(b.RowID,0) IsChecked\r\nfrom CRM_InvestAnswer a\r\nleft join CRM_InvestResult b on b.RowID = " + RowID + " and b.AnswerID = a.ID\r\nwhere a.QuestionID = " + QuestionID + " order by a.ID";
            DataTable TableAnswer = new DataTable();
            DataSource.Query(sql, null, TableAnswer);

            foreach (DataRow answerRow in TableAnswer.Rows)
            {
                string AnswerID = answerRow["ID"].ToString();
                string AnswerType = answerRow["AnswerType"].ToString();
                string AnswerOrder = answerRow["AnswerOrder"].ToString();
                string AnswerName = answerRow["AnswerName"].ToString();
                string AnswerImage = answerRow["AnswerImage"].ToString();
                string DisplayType = answerRow["DisplayType"].ToString();
                string LinkQuestionID = answerRow["LinkQuestionID"].ToString();
                string IsChecked2 = int.Parse(answerRow["IsChecked"].ToString()) > 0 ? "checked" : "";
                // Unlike BindAnswer, [Order] is replaced here by the option's AnswerOrder.
                string sName = DisplayType.Replace("[Order]", AnswerOrder).Replace("[Name]", AnswerName).Replace("[Image]", AnswerImage);
                string name = "AnswersFor_" + QuestionID;
                string id = "Answer_" + QuestionID + "_" + AnswerID + "_" + LinkQuestionID;
                string onClick = "onclick=cb_onclick()";
                string sExist = string.Empty;

                // Only kinds 1, 2 and 3 produce an input. Any other kind leaves an empty cell so
                // the columns stay aligned.
                switch (int.Parse(QuestionKind))
                {
                    case 1://单选一列
                        sExist = "<input type=radio " + canEdit + " id=" + id + " name=" + name + " " + IsChecked2 + " " + IsChecked + ">";
                        break;
                    case 2://多选一列
                        sExist = "<input type=checkbox " + canEdit + " id=" + id + " name=" + name + " " + onClick + " " + IsChecked2 + " " + IsChecked + ">";
                        break;
                    case 3://单列文本
                        sExist = "<input type=text " + canEdit + " class=S_UTB id=" + id + " name=" + name + " maxlength=" + MaxInputLength + " " + IsChecked + ">";
                        break;
                }

                this.dataHolder.Controls.Add(new LiteralControl("<td class=TD align=center>" + sExist + "</td>\r\n"));
            }
            this.dataHolder.Controls.Add(new LiteralControl("</tr> \r\n"));
        }
    }

    /// <summary>
    /// Returns the HTML for the child options of one parent option, wrapped in full-width
    /// parentheses. It returns an empty string when the parent has no children.
    /// </summary>
    private string HandleSonAnswer(string ParentAnswerID, string QuestionID)
    {
        string result = "";
        string sql = @"select a.*, isnull(b.RowID,0) IsChecked,b.AnswerValue
from CRM_InvestAnswer a
left join CRM_InvestResult b on b.RowID = " + RowID + @" and b.AnswerID = a.ID
where a.QuestionID = " + QuestionID + " and a.ParentID = " + ParentAnswerID + " order by a.ID ";
        DataTable tab = new DataTable();
        ReturnCode rtn = DataSource.Query(sql, null, tab);
        if (rtn.Code <= 0)
        {
            throw new Exception(rtn.Summary);
        }

        if (tab.Rows.Count > 0)
        {
            string sName = string.Empty;
            string name = string.Empty;
            string id = string.Empty;
            string onClick = "onclick=cb_onclick()";
            string sExist = string.Empty;
            result += "（";

            foreach (DataRow row in tab.Rows)
            {
                string AnswerID = row["ID"].ToString();
                string AnswerType = row["AnswerType"].ToString();
                string AnswerOrder = row["AnswerOrder"].ToString();
                string AnswerName = row["AnswerName"].ToString();
                string AnswerImage = row["AnswerImage"].ToString();
                string DisplayType = row["DisplayType"].ToString();
                string LinkQuestionID = row["LinkQuestionID"].ToString();
                string AnswerSonType = row["AnswerSonType"].ToString();
                string ParentID = row["ParentID"].ToString();
                string IsLeaf = row["IsLeaf"].ToString();
                string IsChecked = int.Parse(row["IsChecked"].ToString()) > 0 ? "checked" : "";
                string AnswerValue = row["AnswerValue"].ToString();
                sName = DisplayType.Replace("[Order]", "").Replace("[Name]", AnswerName).Replace("[Image]", AnswerImage);
                name = "AnswersFor_" + QuestionID;
                id = "Answer_" + QuestionID + "_" + AnswerID + "_" + LinkQuestionID;
                onClick = "onclick=cb_onclick()";
                sExist = string.Empty;
                // ENTER order breaks the line before the child option.
                if (AnswerOrder.ToUpper().Equals("ENTER"))
                {
                    result += "<br> \n\r";
                }

                // AnswerSonType 1 gives label text plus a text box, 2 gives a checkbox, and 3
                // gives a checkbox followed by a text box. int.Parse throws when the type is not
                // numeric.
                switch (int.Parse(AnswerSonType))
                {
                    case 1:
                        result += sName + "<input type=text " + canEdit + " class=UTB id=" + id + " name=" + name + " maxlength=200  value=" + AnswerValue + ">&nbsp;\r\n";
                        break;
                    case 2://多选一列
                        result += "<input type=checkbox " + canEdit + " id=" + id + " name=" + name + " " + onClick + " " + IsChecked + "><label for=" + id + ">&nbsp;" + sName + "</label>&nbsp;\r\n";
                        break;
                    case 3:
                        result += "<input type=checkbox " + canEdit + " id=" + id + " name=" + name + " " + onClick + " " + IsChecked + "><label for=" + id + ">&nbsp;" + sName + "</label>\r\n";
                        result += "<input type=text " + canEdit + " class=UTB id=" + id + " name=" + name + " maxlength=200  value=" + AnswerValue + ">&nbsp;\r\n";
                        break;
                }
            }
            result += "）";
        }
        return result;
	}

    /// <summary>
    /// Accepts anything long.TryParse accepts. For example, "12" and "-3" pass, while "1.5", "" and
    /// values beyond the long range fail.
    /// </summary>
    private static bool IsNumeric(string value)
    {
        long number;
        return long.TryParse(value, out number);
    }

    /// <summary>
    /// Returns the value unchanged when it parses as a long, and otherwise throws 参数格式错误.
    /// SaveAnswer catches this and reports it as its result text.
    /// </summary>
    private static string SqlNumber(string value)
    {
        if (!IsNumeric(value))
        {
            throw new Exception("参数格式错误");
        }
        return value;
    }

    /// <summary>
    /// Doubles single quotes for SQL string literals, for example O'Neil becomes O''Neil. Null
    /// comes back as null.
    /// </summary>
    private static string SqlText(string value)
    {
        return value == null ? value : value.Replace("'", "''");
    }

	/// <summary>
	/// Saves the submitted answers for one respondent and returns an escaped object literal with a
	/// result message and the sum value.
	/// </summary>
	[AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
	public string SaveAnswer(string RowID, string AnswerInfo, string InvestType)
	{
		string result = string.Empty;
        int sum = 0;
        try
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The RowID argument must be numeric and must equal the session WebUserID. A
            // non-numeric session value becomes "0". A mismatch throws 参数错误.
            RowID = SqlNumber(RowID);
            string sessionRowID = PublicFuction.CNullToStr(HttpContext.Current.Session["WebUserID"]);
            if (!IsNumeric(sessionRowID)) sessionRowID = "0";
            if (RowID != sessionRowID) throw new Exception("参数错误");
			// Answers are separated by ￥. Each answer is split by ￡ into a question ID, the
			// checked answer IDs joined by §, and the input values joined by § in the same order.
			// For example, 15￡101§102￡§abc means question 15, answer 101 with "" and answer 102
			// with "abc".
			string[] Answers = AnswerInfo.Split(new char[] { '￥' });
			foreach (string answer in Answers)
			{
				string[] answerElements = answer.Split(new char[] { '￡' });
				string QuestionID = SqlNumber(answerElements[0]);
				string AnswerChecked = answerElements[1];
				string InputValue = answerElements[2];
				string delimiter = ",";
				
                // Each question's old results are deleted first, so saving replaces them. An empty
                // checked list leaves the question with no results.
                sb.Append("delete from CRM_InvestResult where RowID = " + RowID + " and QuestionID = " + QuestionID).Append("\r\n");
				if (AnswerChecked.Length > 0)
				{
					if (AnswerChecked.IndexOf("§") != -1)
					{
                        // When more than one answer is checked, the whole list is also stored as
                        // one AnswerString row with a trailing §. In the example, that row holds
                        // "101§102§".
                        sb.Append("insert into CRM_InvestResult (RowID, QuestionID, AnswerString) values (" + RowID + "," + QuestionID + ",'" + SqlText(AnswerChecked) + "§')").Append("\r\n");
					}
					string[] fCheck = (AnswerChecked).Split(new char[] { '§' }); 
					string[] Values = InputValue.Split(new char[] { '§' }); 
					for (int i = 0; i < fCheck.Length; i++)
					{
						// delimiter records the IDs already handled as ",101,102,". A repeated ID
						// updates the value of the row inserted earlier instead of inserting a
						// second row.
						if (delimiter.IndexOf("," + fCheck[i] + ",") == -1)
						{
							sb.Append("insert into CRM_InvestResult (RowID, QuestionID, AnswerID,AnswerValue) values (" + RowID + "," + QuestionID + "," + SqlNumber(fCheck[i]) + ",'" + SqlText(Values[i]) + "')").Append("\r\n");
						}
						else
						{
							sb.Append("update CRM_InvestResult set AnswerValue='" + SqlText(Values[i]) + "' where RowID = " + RowID + " and QuestionID = " + QuestionID + " and AnswerID=" + SqlNumber(fCheck[i])).Append("\r\n");
						}
						delimiter += fCheck[i] + ",";
					}
				}
			}

            // All deletes, inserts and updates run as one script in a single Execute call. A Code
            // of zero or less throws the Summary.
            ReturnCode rtn = DataSource.Execute(sb.ToString(), null);
			if (rtn.Code <= 0)
			{
				throw new Exception(rtn.Summary);
			}
            // sum is the highest OrderID in CRM_InvestOtherContent for this type. It stays 0 when
            // there are no rows or when InvestType is not numeric, because the query is skipped.
            string sql = "select * from CRM_InvestOtherContent where InvestType=" + InvestType + " order by OrderID desc";
            DataTable tab = new DataTable();
            if (IsNumeric(InvestType))
                DataSource.Query(sql, null, tab);
            if (tab != null && tab.Rows.Count > 0)
                sum = COSystemLib.Base.PublicFuction.CNullToInt(tab.Rows[0]["OrderID"]);
        }
		catch (Exception e)
		{
			// Removes line breaks, commas, quotes and backslashes so the message fits inside the
			// quoted literal built below.
			result = e.Message.Replace("\r\n", "").Replace(",", "").Replace("\"", "").Replace("'", "").Replace("\\", "");
		}
        // The reply is a parenthesized object literal encoded with JScript escape, so the client
        // has to unescape it before use.
        return GlobalObject.escape("({\"result\":\"" + result + "\",\"sum\":\"" + sum + "\"})");
	}

    /// <summary>
    /// Performs only the sum lookup of SaveAnswer and returns a reply of the same shape with an
    /// empty result.
    /// </summary>
    [AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
    public string SaveNext(string RowID, string AnswerInfo, string InvestType)
    {
        string result = string.Empty;
        int sum = 0; 
        string sql = "select * from CRM_InvestOtherContent where InvestType=" + InvestType + " order by OrderID desc";
        DataTable tab = new DataTable();
        if (IsNumeric(InvestType))
            DataSource.Query(sql, null, tab);
        if (tab != null && tab.Rows.Count > 0)
            sum = COSystemLib.Base.PublicFuction.CNullToInt(tab.Rows[0]["OrderID"]);
        return GlobalObject.escape("({\"result\":\"" + result + "\",\"sum\":\"" + sum + "\"})");
    }
}
}
