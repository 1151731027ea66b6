/*
 * Serves a member's registration dashboard. A normal load shows the step menu chosen by RegType,
 * reads the member record into fields used by the markup, and renders the member-type rows. A post
 * whose form field method is set is routed instead to a handler: the three review-submission
 * handlers write a JSON ReturnCode and end the response, and the Word export fills template
 * bookmarks from member or recommendation data with Aspose.Words and streams the file. The nested
 * DateTimeEx writes one bookmark's date in Chinese numerals. An AjaxPro method sets IsRepresent to
 * 2 on the member's status row.
 */
using AjaxPro;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using Newtonsoft.Json;
using RegisterManager.CompanyMember;
using RegisterManager.Activity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using SelraTra.Common;

namespace SelraTra.Association
{
    public partial class Default : BasePage
    {
        protected int level;
        /// <summary>
        /// Holds parameter 10552501 after integer division by 12.
        /// </summary>
        protected int membermonth = 0;
        CompanyMember cmBll = new CompanyMember();
        SystemParamValue pBll = new SystemParamValue();
        CompanyMemberRecommen cmrBll = new CompanyMemberRecommen();
        /// <summary>
        /// Only memberType2 is assigned in the shown code; it limits the rows that GetMemberType
        /// renders when RegType is 15.
        /// </summary>
        protected int memberType1 = 0;
        protected int memberType2 = 0;
        protected int mstatus = 0;
        protected string depid = "";
        /// <summary>
        /// JSON array of the member table; stays "[]" when the member has no record.
        /// </summary>
        protected string JsonCompany = "[]";

        protected void Page_Load(object sender, EventArgs e)
        {

            AjaxPro.Utility.RegisterTypeForAjax(typeof(Default));

            string method = Request.Form["method"];
            // Each handled method returns before the normal page setup; the submit handlers also
            // end the response themselves.
            switch (method)
            {
                case "submit":

                    Submit();

                    return;
                case "submitRalvario":
                    SubmitRalvario();
                    return;
                case "submitHz":
                    SubmitHz();
                    return;
                case "down":
                    Down();
                    return;
            }
            LeftMenu1.MemberServices = MemberServices;
            // RegType 2 and 15 each have their own step menu; any other value uses StepMenu1.
            if (RegType == 2)
            {
                this.StepMenu2.Visible = true;
                this.StepMenu2.ShowStepBox = true;
                this.StepMenu2.ShowStepMenu = true;
            }
            else if (RegType == 15)
            {
                this.StepMenu15.Visible = true;
                this.StepMenu15.ShowStepBox = true;
                this.StepMenu15.ShowStepMenu = true;
            }
            else
            {
                this.StepMenu1.Visible = true;
                this.StepMenu1.ShowStepBox = true;
                this.StepMenu1.ShowStepMenu = true;
            }

            membermonth = PublicFuction.CNullToInt(new SystemParamValue().GetParamValue(10552501, 1));
            // Integer division, e.g. 30 becomes 2 and 11 becomes 0.
            membermonth = membermonth / 12;
            // Only the first row supplies status and member type, but the whole table is
            // serialized.
            DataTable table = cmBll.GetCompanyMember(WEBUserID);
            if (table != null && table.Rows != null && table.Rows.Count > 0)
            {
                DataRow row = table.Rows[0];

                JsonCompany = JsonConvert.SerializeObject(table);

                mstatus = PublicFuction.CNullToInt(row["status"]);

                memberType2 = PublicFuction.CNullToInt(row["MemberType"]);
            }
            if (RegType == 5)
            {
                // Any failure here, such as no WEBUserID in session or no developer row, is
                // swallowed and leaves depid empty.
                try
                {
                    DataTable tEmp = new CompanyDeveloperInfo().GetBymemberid(Session["WEBUserID"].ToString());

                    depid = tEmp.Rows[0]["id"].ToString();
                }
                catch (Exception)
                {
                }
            }




            this.GetMemberType();
        }

        /// <summary>
        /// Emits one table row per enabled parameter of type 105514, or 105513 for RegType 9 and
        /// 11. Value 6 is left out for RegType 6, and for RegType 15 only the member's own type is
        /// kept. Rows whose Status is not 1 are still emitted, but hidden. Each row carries ids
        /// tdzMemberType, divType and tdOp suffixed with the value id, and the tdOp cell starts
        /// empty.
        /// </summary>
        private void GetMemberType()
        {
            string txt = "";

            string paramid = "105514";
            if (RegType == 9 || RegType == 11)
            {
                paramid = "105513";
            }
            DataTable tb = pBll.selectParam(" and  ParamTypeID='" + paramid + "' and ParamFlag=1  ");
            foreach (DataRow dr in tb.Rows)
            {
                if (dr["ParamValueID"].ToString() == "6" && RegType == 6)
                {
                    continue;
                }
                string ParamValueID = PublicFuction.CNullToStr(dr["ParamValueID"]);

                int sta = PublicFuction.CNullToInt(dr["Status"]);
                if (RegType == 15 && memberType2.ToString() != ParamValueID)
                {

                    continue;
                }
                txt += "<tr " + (sta == 1 ? "" : "style=\"display:none;\"") + "><td id=\"tdzMemberType" + ParamValueID +
                    "\"><div id=\"divType" + ParamValueID + "\" style=\"float:left;\" >" + dr["ParamValueName"] + "&nbsp;</div></td><td id=\"tdOp" + ParamValueID + "\"></td></tr>";


            }

            this.MemberTypeList.InnerHtml = txt;
        }


        protected void Down()
        {
            // hidId picks the data source ("1" member record, "5" or "6" recommendation records)
            // and hidData picks the template; any other id writes nothing.
            string id = Request.Form["hidId"];
            string data = Request.Form["hidData"];

            DataTable table = null;
            switch (id)
            {
                case "1":
                    table = cmBll.GetCompanyMember(WEBUserID);
                    if (table != null && table.Rows != null && table.Rows.Count > 0)
                    {
                        DownWord(table, id, data);
                    }
                    break;
                case "5":
                case "6":
                    table = cmrBll.GetRecommenByMemberID(WEBUserID);
                    if (table != null && table.Rows != null && table.Rows.Count > 0)
                    {
                        DownWord(table, id, data);
                    }
                    break;
            }
        }

        private void DownWord(DataTable table, string id, string data)
        {
            Aspose.Words.DocumentBuilder builder = null;
            string wordName = null;
            // The format repeats ss, so the seconds appear twice: a time ending in 56 seconds
            // gives a name ending 5656.
            string fileName = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";
            DataRow row = null;
            if (table != null && table.Rows != null && table.Rows.Count > 0)
            {
                if (id != "1")
                {
                    // For recommendations, the row is the first one whose MemberType equals the
                    // id; with no match, row stays null and nothing is exported. hidData 1, 2 and
                    // 3 select the three templates.
                    DataRow[] select = table.Select("MemberType='" + id + "'");
                    if (select != null && select.Count() > 0)
                    {
                        row = select[0];
                    }

                    if (data == "1")
                    {
                        wordName = Server.MapPath("../module/memberrecomregister.docx");
                    }
                    else if (data == "2")
                    {
                        wordName = Server.MapPath("../module/membernotice.docx");
                    }
                    else if (data == "3")
                    {
                        wordName = Server.MapPath("../module/payadd.doc");
                    }
                }
                else
                {
                    row = table.Rows[0];
                    // Member export uses the register template for hidData 1 and the notice
                    // template otherwise.
                    wordName = data == "1" ? Server.MapPath("../module/memberregister.docx") : Server.MapPath("../module/membernotice.docx");
                }
            }
            if (row != null)
            {
                try
                {
                    Aspose.Words.Document doc = new Aspose.Words.Document(wordName);
                    builder = new Aspose.Words.DocumentBuilder(doc);

                    // Every column name is tried as a bookmark, and columns without a matching
                    // bookmark are skipped. CheckerDate is written in Chinese numerals, and
                    // FoundDate through the date-string helper.
                    foreach (DataColumn column in table.Columns)
                    {
                        string bookmarkName = column.ColumnName;
                        if (builder.MoveToBookmark(bookmarkName))
                        {

                            switch (bookmarkName)
                            {
                                case "CheckerDate":
                                    builder.Write(new DateTimeEx().Format(PublicFuction.CNullToDate(row[bookmarkName])));
                                    break;
                                case "FoundDate":
                                    builder.Write(PublicFuction.CNullToDateString(row[bookmarkName]));
                                    break;
                                case "ConstructionQuality":
                                    builder.Write(PublicFuction.CNullToStr(row[bookmarkName]));
                                    break;
                                default:
                                    builder.Write(PublicFuction.CNullToStr(row[bookmarkName]));
                                    break;
                            }
                        }
                    }

                    #region 写业绩方面的内容

                    // Project totals are written only for the member register export (hidId 1,
                    // hidData 1).
                    if (id == "1")
                    {
                        if (data == "1")
                        {
                            DataTable dprojects = cmBll.GetNewProjectsByCompanyMemberId(PublicFuction.CNullToStr(row["ID"]));
                            if (dprojects != null && dprojects.Rows != null && dprojects.Rows.Count > 0)
                            {
                                // Index equals the PropertyType code, with 0 as an empty name; a
                                // code outside 0 to 10 makes the indexer throw, and the catch
                                // below handles it.
                                List<string> plist = new List<string>
                            {
                                "",
                                "多层住宅",
                                "高层住宅",
                                "独立式住宅",
                                "办公物业",
                                "工业物业",
                                "学校物业",
                                "医院物业",
                                "商业物业",
                                "场馆物业",
                                "其它物业"
                            };
                                Dictionary<string, decimal> dict = new Dictionary<string, decimal>();
                                Dictionary<string, decimal> projectdict = new Dictionary<string, decimal>();
                                decimal allam = 0;
                                decimal houseam = 0;
                                decimal publicam = 0;
                                foreach (DataRow item in dprojects.Rows)
                                {
                                    int pKey = PublicFuction.CNullToInt(item["PropertyType"]);
                                    string pkyText = plist[pKey];
                                    decimal pm = PublicFuction.CStrToDec(item["buildArea"].ToString());
                                    // Codes 1 to 3 count as residential area; every other code,
                                    // including 0, counts as public area.
                                    if (pKey == 1 || pKey == 2 || pKey == 3)
                                    {
                                        houseam += pm;
                                    }
                                    else
                                    {
                                        publicam += pm;
                                    }
                                    allam += pm;

                                    // Sums area per type name, and that name is also the bookmark
                                    // written below. Example: two type-2 rows of 1.5 and 2.0 give
                                    // 3.5 under that name and add 3.5 to houseam.
                                    if (dict.ContainsKey(pkyText))
                                    {
                                        dict[pkyText] = dict[pkyText] + pm;
                                    }
                                    else
                                    {
                                        dict[pkyText] = pm;
                                    }
                                    var projectName = PublicFuction.CNullToStr(item["ProjectName"]);
                                    // Grouping by name makes ManagerProjectNum count distinct
                                    // project names: three rows, two sharing a name, count as 2.
                                    if (!projectdict.ContainsKey(projectName))
                                    {
                                        projectdict[projectName] = pm;
                                    }
                                    else
                                    {
                                        projectdict[projectName] = projectdict[projectName] + pm;
                                    }
                                }
                                if (builder.MoveToBookmark("ManagerProjectArea"))
                                {
                                    builder.Write(allam.ToString());
                                }
                                if (builder.MoveToBookmark("ManagerProjectNum"))
                                {
                                    builder.Write(projectdict.Count.ToString());
                                }
                                if (builder.MoveToBookmark("HouseProjectArea"))
                                {
                                    builder.Write(houseam.ToString());
                                }
                                if (builder.MoveToBookmark("PublicProjectArea"))
                                {
                                    builder.Write(publicam.ToString());
                                }
                                foreach (var item in dict)
                                {
                                    if (builder.MoveToBookmark(item.Key))
                                    {
                                        builder.Write(item.Value.ToString());
                                    }
                                }
                            }
                        }
                    }

                    #endregion

                    // Sends the document through Response as a .doc meant to open in the client
                    // application.
                    doc.Save(fileName, Aspose.Words.SaveFormat.Doc, Aspose.Words.SaveType.OpenInApplication, Response);
                }
                catch (Exception ex)
                {
                    // On failure the error is logged and the response ends without a document.
                    new DBLogger().LogException("导出word异常", ex);
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Replaces each numeric character through the table and keeps everything else, e.g. "12-3"
        /// becomes "一二-三".
        /// </summary>
        protected string ToChinaDate(string date)
        {

            string[] chineseNumbers = { "Ｏ", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
            StringBuilder sb = new StringBuilder();
            foreach (char c in date)
            {
                if (char.IsNumber(c))
                {

                    sb.Append(chineseNumbers[Convert.ToInt32(c.ToString())]);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>请求中的推荐申请 RecommenID 是当前会员的时返回它，否则返回 0</summary>
        private long OwnRecommenID()
        {
            // Request searches query string, form, cookies and server variables. The id is
            // returned only when one of the current member's recommendation rows has that ID;
            // otherwise the result is 0.
            long id = PublicFuction.CNullToInt64(Request["RecommenID"]);
            return cmrBll.GetRecommenByMemberID(WEBUserID).Select("ID=" + id).Length > 0 ? id : 0;
        }

        /// <summary>
        /// 复核申请
        /// </summary>
        protected void Submit()
        {
            // typeId 1 submits the member's status row with a final argument of 1; 5 and 6 submit
            // the checked recommendation. Any other case is answered with Code -1.
            string typeId = Request.Form["typeId"];
            ReturnCode returnCode = null;
            if (!string.IsNullOrEmpty(typeId))
            {
                switch (typeId)
                {
                    case "1":
                        DataTable table = cmBll.GetCompanyMember(WEBUserID);
                        if (table != null && table.Rows != null && table.Rows.Count > 0)
                        {
                            DataRow row = table.Rows[0];
                            returnCode = new CompanyMember_Status().Submit(PublicFuction.CNullToStr(row["StatusID"]), 1, PublicFuction.CNullToInt64(WEBUserID), 1);
                        }
                        break;
                    case "5":
                    case "6":
                        returnCode = new CompanyMemberRecommen().Recommen_Submit(OwnRecommenID(), 1);
                        break;
                }
            }
            // Response.End stops the page, so nothing after the JSON is rendered.
            returnCode = returnCode == null ? new ReturnCode { Code = -1 } : returnCode;
            Response.Clear();
            Response.Write(JsonConvert.SerializeObject(returnCode));
            Response.End();
        }

        /// <summary>
        /// UPOPS复核
        /// </summary>
        protected void SubmitRalvario()
        {
            string typeId = Request.Form["typeId"];
            ReturnCode returnCode = null;
            if (!string.IsNullOrEmpty(typeId))
            {
                switch (typeId)
                {
                    case "1":
                        DataTable table = cmBll.GetCompanyMember(WEBUserID);
                        if (table != null && table.Rows != null && table.Rows.Count > 0)
                        {
                            DataRow row = table.Rows[0];
                            // Same flow as Submit, except the member status call passes 2 as its
                            // final argument.
                            returnCode = new CompanyMember_Status().Submit(PublicFuction.CNullToStr(row["StatusID"]), 1, PublicFuction.CNullToInt64(WEBUserID), 2);
                        }
                        break;
                    case "5":
                    case "6":
                        returnCode = new CompanyMemberRecommen().Recommen_Submit(OwnRecommenID(), 1);
                        break;
                }
            }
            returnCode = returnCode == null ? new ReturnCode { Code = -1 } : returnCode;
            Response.Clear();
            Response.Write(JsonConvert.SerializeObject(returnCode));
            Response.End();
        }



        /// <summary>
        /// UPOPS复核
        /// </summary>
        protected void SubmitHz()
        {
            string typeId = Request.Form["typeId"];
            string RegisterType = Request.Form["RegisterType"]; //是否资质资信
            ReturnCode returnCode = null;
            if (!string.IsNullOrEmpty(typeId))
            {
                switch (typeId)
                {
                    case "1":


                        DataTable table = cmBll.GetCompanyMember(WEBUserID);

                        if (table != null && table.Rows != null && table.Rows.Count > 0)
                        {
                            DataRow row = table.Rows[0];
                            // All four attachment fields must be non-blank; otherwise Code -1 with
                            // a summary is written, and Response.End aborts the thread, so the
                            // status submit below is not reached.
                            if (string.IsNullOrWhiteSpace(PublicFuction.CNullToStr(row["BusinessLicenseFile"])) || string.IsNullOrWhiteSpace(PublicFuction.CNullToStr(row["GeneralManagerFile"])) || string.IsNullOrWhiteSpace(PublicFuction.CNullToStr(row["ApplicationFormFile"])) || string.IsNullOrWhiteSpace(PublicFuction.CNullToStr(row["CompanyInfoFile"])))
                            {
                                returnCode = new ReturnCode { Code = -1, Summary = "附件未上传" };
                                Response.Clear();
                                Response.Write(JsonConvert.SerializeObject(returnCode));
                                Response.End();
                            }
                            returnCode = new CompanyMember_Status().Submit(PublicFuction.CNullToStr(row["StatusID"]), 1, PublicFuction.CNullToInt64(WEBUserID), 1);
                        }
                        break;
                    case "5":
                    case "6":
                        returnCode = new CompanyMemberRecommen().Recommen_Submit(OwnRecommenID(), 1);
                        break;
                }
            }
            returnCode = returnCode == null ? new ReturnCode { Code = -1 } : returnCode;
            Response.Clear();
            Response.Write(JsonConvert.SerializeObject(returnCode));
            Response.End();
        }


        /// <summary>
        /// 申请代表民企
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void SetIsRepresent()
        {

            // Marks the status row of the member whose record id equals
            // Session["CompanyMemberID"], stamping RepresentDate with the server time.
            string sql = @"update a set a.IsRepresent=2 ,RepresentDate=getdate()
                         from Register_CompanyMember_Status  a
                         left join Register_CompanyMember b on  a.memberid=b.MemberID
                         where b.id=" + PublicFuction.CNullToInt64(Session["CompanyMemberID"]);
            COSystemLib.DataSource.Execute(sql, null);
        }

        /// <summary>
        /// 日期转换扩展类
        /// </summary>
        public class DateTimeEx
        {
            /// <summary>
            /// 转换的中文大写数值 0-9
            /// </summary>
            private string[] chinese = new string[] { "〇", "一", "二", "三", "四", "五", "六", "七", "八", "九" };

            /// <summary>
            /// 中文分割符
            /// </summary>
            private string seperator = "十";

            /// <summary>
            /// 年月日符号
            /// </summary>
            private string[] ydm = new string[] { "年", "月", "日" };

            /// <summary>
            /// 构造函数，初始化对象
            /// </summary>
            public DateTimeEx()
            {
            }

            /// <summary>
            /// 把指定的日期转换成中文大写
            /// </summary>
            /// <param name="date">指定的日期</param>
            /// <returns>返回x年x月x日格式</returns>
            public string Format(DateTime date)
            {
                // The year is converted digit by digit through Num2Char, while month and day go
                // through Num2Chinese; e.g. month 10 and day 25 give 十月二十五日.
                string result = string.Empty;
                string year, month, day;

                year = date.Year.ToString();
                month = date.Month.ToString();
                day = date.Day.ToString();

                result = Num2Chinese(year);
                result += ydm[0] + Num2Chinese(month);
                result += ydm[1] + Num2Chinese(day) + ydm[2];

                return result;
            }

            /// <summary>
            /// 把数字字符转换成中文大写
            /// </summary>
            /// <param name="s">需要转换的数字字符串</param>
            /// <returns>返回转换好的中文大写</returns>
            private string Num2Chinese(string s)
            {
                // Two-digit values use tens wording: "10" gives 十, "15" gives 十五, "20" gives 二十,
                // "25" gives 二十五.
                if (s.Length == 2)
                {
                    if (s[0].Equals('1'))
                    {
                        if (s[1].Equals('0'))
                        {
                            return seperator;
                        }
                        else return seperator + chinese[int.Parse(s[1].ToString())];
                    }
                    else if (s[1].Equals('0'))
                    {
                        return chinese[int.Parse(s[0].ToString())] + seperator;
                    }
                    else return chinese[int.Parse(s[0].ToString())] + seperator + chinese[int.Parse(s[1].ToString())];
                }
                else
                    return Num2Char(s);
            }

            /// <summary>
            /// 把指定的数字字符转换成中文大写
            /// </summary>
            /// <param name="s">需要转换的数字字符串</param>
            /// <returns></returns>
            private string Num2Char(string s)
            {
                int len = s.Length;
                string result = string.Empty;
                for (int i = 0; i < len; i++)
                {
                    result += chinese[int.Parse(s[i].ToString())];
                }
                return result;
            }
        }
    }
}
