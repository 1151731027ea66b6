/*
 * Shows the registration page for the meeting whose ID arrives in the query string. On a first
 * load with a positive ID, the page fills three hidden selects, then runs BindReg. BindReg either
 * writes a message into lblMsg or binds the resource row, with an HTML table of selectable
 * training classes, to Repeater1. It also fills MJSON and JsonHotel with the member's row and the
 * meeting's hotels as JSON strings. On postbacks none of this runs, so both strings keep their
 * "[]" defaults. GetFileList separately turns a file ID into download links.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using COSystemLib.Base;

namespace SelraTra.Meeting
{
    public partial class MeetingInfo : SelraTra.Common.BasePage
    {
        /// <summary>
        /// JSON of the logged-in member's row. It is replaced only on a first load with a positive
        /// ID.
        /// </summary>
        protected string MJSON = "[]";
        /// <summary>
        /// JSON of the hotels for the meeting ID. It has the same lifetime as MJSON.
        /// </summary>
        protected string JsonHotel = "[]";
        /// <summary>
        /// Parameter source read by GetMemberTypeName.
        /// </summary>
        private COSystemLib.Ado.SystemParamValue pBll = new COSystemLib.Ado.SystemParamValue();

        protected void Page_Load(object sender, EventArgs e)
        {
            LeftMenu1.MemberServices = MemberServices;
            // Only a positive ID triggers any binding. Otherwise the page renders with no message
            // and the JSON defaults.
            long ID = PublicFuction.CNullToInt64(Request.QueryString["ID"]);
            // The session member ID is used both to filter the training classes in BindReg and to
            // load the member row below.
            long MemberID = PublicFuction.CNullToInt64(Session["WebUserID"]);

            if (!this.Page.IsPostBack)
            {
                if (ID > 0)
                {
                    BindSelect();
                    BindReg(ID, MemberID);
                    // This still runs when BindReg has returned early with an error message, so
                    // MJSON and JsonHotel are filled either way.
                    DataTable pDtMember = new RegisterManagerLib.Member().Query(" and A.ID=" + MemberID);
                    MJSON = PublicFunction.Data2Json(pDtMember);

                    DataTable pDt = new RegisterManagerLib.Meeting_TrainingClass().GetMeetHotel(ID.ToString());
                    JsonHotel = PublicFunction.Data2JsonNew(pDt);
                }
            }
        }

        /// <summary>
        /// Fills each hidden select through BindData and then adjusts the last item it added.
        /// Education drops that item, while Major and JobTitle keep it relabelled "其他". Each list
        /// must hold at least one item, or the index of Count - 1 is out of range.
        /// </summary>
        private void BindSelect()
        {
            COSystemLib.BindData pBindData = new COSystemLib.BindData("5", EducationHidden, 7, "6");
            EducationHidden.Items.RemoveAt(EducationHidden.Items.Count - 1);
            pBindData = new COSystemLib.BindData("10400562", MajorHidden, 7, "");
            MajorHidden.Items[MajorHidden.Items.Count - 1].Text = "其他";
            pBindData = new COSystemLib.BindData("10400501", JobTitleHidden, 7, "");
            JobTitleHidden.Items[JobTitleHidden.Items.Count - 1].Text = "其他";
        }

        /// <summary>
        /// Runs a fixed chain of checks. The first one that fails writes its message, with a link
        /// back to Default.aspx, and returns, so the later checks and the Repeater1 binding never
        /// run.
        /// </summary>
        private void BindReg(long id, long memberID)
        {
            string sWhere = " And A.KindID='10600103' and A.ID=" + id;
            DataTable pDt = new RegisterManagerLib.Resource().Query(sWhere);
            if (pDt == null || pDt.Rows.Count <= 0)
            {
                this.lblMsg.Visible = true;
                this.lblMsg.Text = "<span class=\"red\">当前主题没有可报名的会议或已过期！</span><a href='Default.aspx'>返回会议首页</a>";
                return;
            }
            else
            {
                // Only training classes with Status 0 for this resource and member are considered.
                DataTable pDtTC = new RegisterManagerLib.Meeting_TrainingClass().GetByResourceID(id, memberID, " And A.Status IN(0) ");
                if (pDtTC.Rows.Count > 0)
                {
                    // Each flag check passes when at least one row has that flag at 0. For
                    // example, with two classes where only one has OverDate=1, the check passes.
                    DataRow[] a = pDtTC.Select("OverDate=0");
                    if (a == null || a.Length == 0)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">当前报名的会议已过期！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }
                    //RegType==3 返展用户可一次报名多场会议
                    if (RegType != 3)
                    {
                        // For every RegType except 3, at least one class must still have
                        // OverReg=0. Otherwise the member is told to add people to the existing
                        // record.
                        a = pDtTC.Select("OverReg=0");
                        if (a == null || a.Length == 0)
                        {
                            this.lblMsg.Visible = true;
                            this.lblMsg.Text = "<span class=\"red\">你已经报名,如需增加报名人员,请在已有记录中添加！</span><a href='Default.aspx'>返回会议首页</a>";
                            return;
                        }
                    }
                    a = pDtTC.Select("OverStudent=0");
                    if (a == null || a.Length == 0)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">当前报名的会议报名人数已满！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }
                    a = pDtTC.Select("OverHotel=0");
                    if (a == null || a.Length == 0)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">当前报名的会议住宿人数已满！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }

                    // The membership rule is read from the first row only. CMemberType is wrapped
                    // in commas so that Contains matches whole entries: "2,13" becomes ",2,13,",
                    // which contains ",2," but not ",3,".
                    int iMemberType = PublicFuction.CNullToInt(pDtTC.Rows[0]["MemberType"]);
                    string sCMemberType = "," + PublicFuction.CNullToStr(pDtTC.Rows[0]["CMemberType"]) + ",";
                    // A MemberType of 2 rejects a StatusType below 2 and any StatusType that is
                    // not listed. A MemberType of 1 rejects a StatusType above 1. Any other
                    // MemberType passes all three checks.
                    if (StatusType < 2 && iMemberType == 2)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">当前报名的会议只允许会员单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }
                    if (iMemberType == 2 && !sCMemberType.Contains("," + StatusType.ToString() + ","))
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">当前报名的会议只允许" + GetMemberTypeName(sCMemberType) + "参加！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }
                    if (StatusType > 1 && iMemberType == 1)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">当前报名的会议只允许非会员单位参加！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }
                    a = pDtTC.Select("OverHotel=0");
                    if (a == null || a.Length == 0)
                    {
                        this.lblMsg.Visible = true;
                        this.lblMsg.Text = "<span class=\"red\">当前报名的会议住宿人数已满！</span><a href='Default.aspx'>返回会议首页</a>";
                        return;
                    }
                    // An IsRadioTrainingClass of "1" makes GetTrainingClass render radio buttons
                    // instead of checkboxes, unless the classes have a student limit.
                    bool bRadio = pDt.Rows[0]["IsRadioTrainingClass"].ToString() == "1";
                    // The added column carries the generated HTML on the first resource row so the
                    // repeater template can read it.
                    pDt.Columns.Add("TrainingClass", System.Type.GetType("System.String"));
                    // The filter requires every flag to be 0 on the same row, which the separate
                    // checks above did not ensure. If no row passes, GetTrainingClass returns its
                    // expired notice. RegType 3 leaves out the OverReg condition.
                    if (RegType == 3)
                        pDt.Rows[0]["TrainingClass"] = GetTrainingClass(pDtTC.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 "), bRadio);
                    else
                        pDt.Rows[0]["TrainingClass"] = GetTrainingClass(pDtTC.Select(" OverDate=0 and OverStudent=0 and OverHotel=0 and OverReg=0"), bRadio);
                    Repeater1.DataSource = pDt;
                    Repeater1.DataBind();
                }
                else
                {
                    // This case means no Status-0 classes were found for the member.
                    this.lblMsg.Visible = true;
                    this.lblMsg.Text = "<span class=\"red\">当前主题没有可报名的会议或已过期！</span><a href='Default.aspx'>返回会议首页</a>";
                    return;
                }
            }
        }

        /// <summary>
        /// 获取报名人员类型
        /// </summary>
        /// <param name="str">会员类型字符串</param>
        /// <returns></returns>
        private string GetMemberTypeName(string str)
        {
            // Keeps each active parameter row whose ParamValueID is a comma-bounded entry of str
            // and appends its name plus "单位,". For example, ",2,3," with parameters 2, 3 and 4
            // gives two names joined by a comma once the trailing comma is trimmed. If nothing
            // matches, the result is empty.
            string MemberTypeName = "";
            DataTable pDt = pBll.selectParam(" and  ParamTypeID='105513' and ParamFlag=1 ");
            foreach (DataRow dr in pDt.Rows)
            {
                string ParamValueID = PublicFuction.CNullToStr(dr["ParamValueID"]);
                if (str.IndexOf("," + ParamValueID + ",") < 0)
                    continue;
                MemberTypeName += dr["ParamValueName"] + "单位,";
            }
            return MemberTypeName.TrimEnd(',');
        }

        /// <summary>
        /// Renders the class rows as an HTML table. An empty array returns only the expired notice.
        /// </summary>
        private string GetTrainingClass(DataRow[] dr, bool isRadio)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (dr.Length < 1)
            {
                sb.Append("<div class=\"red\">当前报名的会议已过期</div>");
                return sb.ToString();
            }
            sb.Append("<div class=\"textcenter\"><table class=\"gridlist\">");
            sb.Append("<tr class=\"head\"><th>报名</td><th>报名内容</td><th>报到时间</td><th>地点</td><th>收费标准</td>");
            sb.Append("</tr>");
            bool bSelected = false;
            // Whether classes have a student limit is decided from the first row alone and applied
            // to every row. Limited rows always become radio buttons, whatever isRadio says.
            bool bLimitedStudent = PublicFuction.CNullToInt64(dr[0]["StudentCount"]) > 0;
            for (int i = 0; i < dr.Length; i++)
            {
                sb.Append("<tr>");
                if (bLimitedStudent)
                {
                    // A row is disabled once its registrations reach its limit. For example,
                    // StudentCount 30 with RegisterAmount 30 gives disabled, and StudentCount 0
                    // never disables.
                    bSelected = PublicFuction.CNullToInt64(dr[i]["StudentCount"]) > 0 && PublicFuction.CNullToInt64(dr[i]["StudentCount"]) <= PublicFuction.CNullToInt64(dr[i]["RegisterAmount"]) ? true : false;
                    // Every input shares the name CID and carries the class ID as its value, with
                    // the resource ID in RID.
                    sb.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" " + (bSelected ? " disabled=disabled " : string.Empty) + " name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\"  value=\"" + dr[i]["ID"].ToString() + "\" /></td>");
                }
                else
                {
                    if (isRadio)
                    {
                        sb.Append("<td><input type=\"radio\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\" value=\"" + dr[i]["ID"].ToString() + "\" /> </td>");
                    }
                    else
                    {
                        sb.Append("<td><input type=\"checkbox\" RID=\"" + dr[i]["ResourceID"].ToString() + "\" name=\"CID\" id=\"C" + dr[i]["ID"].ToString() + "\" value=\"" + dr[i]["ID"].ToString() + "\" /> </td>");
                    }
                }
                // The remark is appended after a line break only when it is not blank after
                // trimming.
                sb.Append("<td style='text-align:left;'>" + dr[i]["TrainingClassName"].ToString() + (!dr[i]["Remark"].ToString().Trim().Equals("") ? "<br>" + dr[i]["Remark"].ToString() : "") + "</td>");
                // Empty values are written as &nbsp; so the table cells are not left empty.
                sb.Append("<td  style='text-align:left;'>" + (dr[i]["TrainingEndDateContent"].ToString().Equals("") ? "&nbsp;" : dr[i]["TrainingEndDateContent"].ToString()) + "</td>");
                sb.Append("<td style='text-align:left;'>" + (dr[i]["StudyPlace"].ToString().Equals("") ? "&nbsp;" : dr[i]["StudyPlace"].ToString()) + "</td>");
                // The discount price is shown when the session marks the user as a member or as
                // having a discount price. Otherwise the regular price is shown.
                if ((PublicFuction.CNullToInt(HttpContext.Current.Session["IsMember"]) == 1) || (PublicFuction.CNullToInt(HttpContext.Current.Session["HasDiscountPrice"]) == 1))
                {
                    sb.Append("<td>" + dr[i]["DiscountPrice"].ToString() + "</td>");
                }
                else
                {
                    sb.Append("<td>" + dr[i]["Price"].ToString() + "</td>");
                }
                sb.Append("</tr>");
            }
            sb.Append("</table></div>");
            return sb.ToString();
        }

        /// <summary>
        /// 附件列表信息
        /// </summary>
        /// <param name="oFile"></param>
        /// <returns></returns>
        public string GetFileList(object oFile)
        {
            // Returns an empty string unless oFile converts to a positive integer. It then builds
            // one link paragraph for each System_File row with that FileID.
            string sTable = "";
            if (PublicFuction.CNullToInt(oFile) > 0)
            {
                string sql = "select * from System_File where FileID=" + PublicFuction.CNullToInt(oFile);
                DataTable pDt = new DataTable();
                COSystemLib.DataSource.Query(sql, null, pDt);
                foreach (DataRow dr in pDt.Rows)
                {
                    sTable = sTable + "<p><a href='http://" + Request.Url.Authority + "/" + dr["URL"].ToString().TrimStart('/') + "' target='_blank'>" + dr["FileName"] + "</a></p>";
                }
                // The prefix and line break are added only when at least one row was found.
                if (sTable.Length > 0)
                    sTable = "附件：" + sTable + "<br />";
            }
            return sTable;
        }
    }
}
