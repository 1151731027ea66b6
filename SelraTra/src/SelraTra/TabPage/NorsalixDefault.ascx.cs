/*
 * A member-service user control that handles three posted actions and otherwise prepares values
 * for display. Page_Load reads the web session and member services, then dispatches a posted
 * method of submit, submitRalvario or down. On a plain load it fills the membership period, the
 * company member JSON, the status fields and the developer id. Down picks a Word template, and
 * DownWord fills its bookmarks from a member row, adds project area totals for the company
 * registration form, and streams the document. Submit and SubmitRalvario send the member or
 * recommendation for processing and answer with a ReturnCode as JSON; DateTimeEx and ToChinaDate
 * write digits as Chinese numerals.
 */
using System;
using System.Data;
using System.Text;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib.Base;
using COSystemLib.Log;
using COSystemLib.Ado;
using SelraTra.Common;
using System.Collections.Generic;
using Aspose.Words;

namespace SelraTra.TabPage
{
    public class NorsalixDefault : System.Web.UI.UserControl
    {
        /// <summary>
        /// Company member lookups, shared by page load, download and submit.
        /// </summary>
        private RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();
        private COSystemLib.Ado.SystemParamValue pBll = new COSystemLib.Ado.SystemParamValue();
        /// <summary>
        /// Recommendation lookups used by Down and by OwnRecommenID.
        /// </summary>
        private RegisterManager.CompanyMember.CompanyMemberRecommen cmrBll = new RegisterManager.CompanyMember.CompanyMemberRecommen();
        protected int level = 0;
        protected SelraTra.UserControl.MemberNotice MemberNotice1;
        /// <summary>
        /// Copied from Util.RegType when the control is created; it decides the developer-id lookup
        /// in Page_Load and the parameter type in GetMemberType.
        /// </summary>
        public int RegType = Util.RegType;
        /// <summary>
        /// 会员服务
        /// </summary>
        protected string MemberRecommandStatus
        {
            // Serializes GetMemberRecommand afresh on every read.
            get 
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(pBll.GetMemberRecommand());
            }
        }

        private string memberServices = "";
        /// <summary>
        /// Five service flags as characters, filled in Page_Load from the padded memberServices
        /// string.
        /// </summary>
        public char[] MemberServices = null;
        protected int membermonth = 0;
        protected int memberType1 = 0; //--单位会员
        protected int memberType2 = 0; //--专业人员
        protected int mstatus = 0;//--会员状态
        protected string depid = "";//机构代表id
        /// <summary>
        /// Stays [] when the user has no company member row; otherwise holds the whole table as
        /// JSON.
        /// </summary>
        protected string JsonCompany = "[]";
        /// <summary>
        /// 当前登录用户ID
        /// </summary>
        protected string WEBUserID = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["WEBUserID"] != null)
            {
                this.WEBUserID = Session["WEBUserID"].ToString();
               
            }

            // memberServices starts empty in every control instance, so this block runs on every
            // load. The stored value is right-padded with 0 to five characters, so "101" becomes
            // "10100"; with no member row it stays "00000". A stored value longer than five
            // characters makes the pad count negative, and the string constructor throws.
            if (string.IsNullOrEmpty(memberServices))
            {
                memberServices = "00000";
                RegisterManagerLib.Member member = new RegisterManagerLib.Member();
                DataRow mDR = member.GetMember();
                if (mDR != null)
                {
                    memberServices = PublicFuction.CNullToStr(mDR["MemberServices"]);
                    memberServices += new string('0', 5 - memberServices.Length);
                }
                MemberServices = memberServices.ToCharArray();
            }


            //请求方式
            string method = Request.Form["method"];
            // Posted action handlers write their own reply, and Page_Load returns right after
            // them, skipping the display setup below. An absent or unknown method falls through.
            switch (method)
            {
                case "submit":
                    //提交会员
                    Submit();
                    return;
                case "submitRalvario":
                    //提交会员
                    SubmitRalvario();
                    return;
                case "down":
                    Down();
                    return;
            }


            // Integer division by 12: 24 gives 2, 18 gives 1, and 11 gives 0.
            membermonth = PublicFuction.CNullToInt(new SystemParamValue().GetParamValue(10552501, 1));
            membermonth = membermonth / 12;

            DataTable cmtable=cmBll.GetCompanyMember(this.WEBUserID);
            if (cmtable != null && cmtable.Rows != null && cmtable.Rows.Count > 0)
            {
                // Only the first company member row feeds mstatus and memberType2, though the
                // whole table is serialized.
                DataRow cmDR = cmtable.Rows[0];

                this.JsonCompany = Newtonsoft.Json.JsonConvert.SerializeObject(cmtable);

                mstatus = PublicFuction.CNullToInt(cmDR["status"]);
                memberType2 = PublicFuction.CNullToInt(cmDR["MemberType"]);
            }
            //会员类型
            if (RegType == 5)
            {
                // Any failure is swallowed and depid stays empty; this covers a missing session,
                // an empty table or a missing id column.
                try
                {
                    DataTable dt = new RegisterManager.Activity.CompanyDeveloperInfo().GetBymemberid(Session["WEBUserID"].ToString());
                    depid = dt.Rows[0]["id"].ToString();
                }
                catch (Exception ex)
                { }
            }
        }

        private void GetMemberType()
        {
            string temp = "";
            // Parameter type 105514 is read, or 105513 when RegType is 9. Each enabled value
            // becomes a table row, hidden unless its Status is 1, and value 6 is skipped when
            // RegType is 6.
            string typeid = "105514";
            if (RegType == 9)
            {
                typeid = "105513";
            }
            DataTable dt = pBll.selectParam(" and  ParamTypeID='" + typeid + "' and ParamFlag=1  ");
            foreach (DataRow r in dt.Rows)
            {
                if (r["ParamValueID"].ToString() == "6" && RegType == 6) { continue; }
                string val = PublicFuction.CNullToStr(r["ParamValueID"]);
                int status = PublicFuction.CNullToInt(r["Status"]);
                temp += "<tr " + (status == 1 ? "" : "style=\"display:none;\"") + "><td id=\"tdMemberType" + val + "\"><div id=\"divType" + val + "\" style=\"text-align:center;\" >" + r["ParamValueName"] + "&nbsp;</div></td><td id=\"tdOp" + val + "\"></td></tr>";
            }

        }


        /// <summary>
        /// 下载Word文档
        /// </summary>
        protected void Down()
        {
            // hidId chooses the source: 1 uses the company member table, while 5 and 6 use the
            // recommendation table. For any other value, or an empty table, nothing is downloaded
            // and Page_Load returns without the display setup.
            string id = Request.Form["hidId"];
            string data = Request.Form["hidData"];
            DataTable table = null;

            switch (id)
            {
                case "1":
                    //单位会员
                    table = cmBll.GetCompanyMember(this.WEBUserID);
                    if (table != null && table.Rows != null && table.Rows.Count > 0)
                    {
                        DownWord(table, id, data);
                    }
                    break;
                case "5":
                case "6":

                    table = cmrBll.GetRecommenByMemberID(this.WEBUserID);
                    if (table != null && table.Rows != null && table.Rows.Count > 0)
                    {
                        DownWord(table, id, data);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 下载Word文档
        /// </summary>
        /// <param name="table">数据列表</param>
        /// <param name="id">会员类型Id</param>
        private void DownWord(DataTable table, string id, string data)
        {
            //创建文档
            DocumentBuilder builder = null;
            //模板文件
            string templateName = null;
            //文件名
            string fileName = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";

            //会员
            DataRow memberRow = null;

            if ((table != null) && (table.Rows != null) && (table.Rows.Count > 0))
            {
                // For type 1 the first row is used: hidData 1 picks the registration template, and
                // anything else picks the notice. For 5 and 6, hidData 1, 2 or 3 picks the
                // recommendation, notice or payment template, and any other value leaves
                // templateName null.
                switch (id)
                {
                    case "1":
                        //单位会员
                        memberRow = table.Rows[0];
                        if (data == "1")
                        {
                            templateName = MapPath("../module/memberregister.docx");
                        }
                        else
                        {
                            templateName = MapPath("../module/membernotice.docx");
                        }
                        break;
                    default:
                        // The row whose MemberType equals the requested id is used; with no match
                        // memberRow stays null, and no document is produced.
                        DataRow[] rows = table.Select("MemberType='" + id + "'");
                        if (rows != null && rows.Count() > 0)
                        {
                            memberRow = rows[0];
                        }
                        if (data == "1")
                        {
                            templateName = MapPath("../module/memberrecomregister.docx");
                        }
                        //服务协议
                        if (data == "2")
                        {
                            templateName = MapPath("../module/membernotice.docx");
                        }
                        //汇款头寸
                        if (data == "3")
                        {
                            templateName = MapPath("../module/payadd.doc");
                        }
                        break;
                }
            }
            //如果会员存在
            if (memberRow != null)
            {

                Document doc = null;
                try
                {
                    doc = new Document(templateName);
                    builder = new DocumentBuilder(doc);
                    //循环所有列
                    foreach (DataColumn column in table.Columns)
                    {
                        //列名
                        string columnName = column.ColumnName;
                        // Every column is tried as a bookmark name, so the template alone decides
                        // which fields appear; columns without a matching bookmark are skipped.
                        if (builder.MoveToBookmark(columnName))
                        {
                            switch (columnName)
                            {
                                //到期时间
                                case "CheckerDate":
                                    // CheckerDate is written in Chinese numerals through
                                    // DateTimeEx.
                                    builder.Write((new DateTimeEx()).Format(PublicFuction.CNullToDate(memberRow[columnName])));
                                    break;
                                case "FoundDate":
                                    //成立时间
                                    builder.Write(PublicFuction.CNullToDateString(memberRow[columnName]));
                                    break;
                                case "ConstructionQuality":
                                    //企业资质
                                    builder.Write(PublicFuction.CNullToStr(memberRow[columnName]));
                                    break;
                                default:
                                    builder.Write(PublicFuction.CNullToStr(memberRow[columnName]));
                                    break;
                            }
                        }
                    }

                    // Project area totals are added only for the company registration form (type
                    // 1, hidData 1).
                    if (id == "1" && data == "1")
                    {
                        //获取管理项目信息
                        DataTable newProjectTable = cmBll.GetNewProjectsByCompanyMemberId(PublicFuction.CNullToStr(memberRow["ID"]));
                        if (newProjectTable != null && newProjectTable.Rows != null && newProjectTable.Rows.Count > 0)
                        {
                            List<string> types = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
                            Dictionary<string, decimal> areaDictionary = new Dictionary<string, decimal>();
                            //项目dic
                            Dictionary<string, decimal> numDictionary = new Dictionary<string, decimal>();
                            //总面积
                            decimal allArea = 0;
                            //住宅面积
                            decimal houseArea = 0;
                            //公用面积
                            decimal publicArea = 0;
                            foreach (DataRow row in newProjectTable.Rows)
                            {
                                // pType indexes the label list directly, so a value outside 0 to
                                // 10 throws and is handled by the catch below as an export
                                // failure.
                                int pType = PublicFuction.CNullToInt(row["PropertyType"]);
                                string type = types[pType];

                                decimal cArea = PublicFuction.CStrToDec(row["buildArea"].ToString());
                                // Types 1 to 3 count as housing area; every other type, including
                                // 0, counts as public area.
                                switch (pType)
                                {

                                    case 1:
                                    case 2:
                                    case 3:
                                        houseArea += cArea;
                                        break;
                                    default:
                                        publicArea += cArea;
                                        break;
                                }

                                //总项目
                                allArea += cArea;

                                // Areas are summed per label and per project name. For example,
                                // rows (A, type 1, 100), (A, type 4, 50) and (B, type 2, 30) give
                                // a total of 180, housing 130, public 50, two distinct projects
                                // and three label entries.
                                if (areaDictionary.ContainsKey(type))
                                {
                                    areaDictionary[type] = areaDictionary[type] + cArea;
                                }
                                else
                                {
                                    areaDictionary[type] = cArea;
                                }
                                string projectName = PublicFuction.CNullToStr(row["ProjectName"]);
                                if (!numDictionary.ContainsKey(projectName))
                                {
                                    numDictionary[projectName] = cArea;
                                }
                                else
                                {
                                    numDictionary[projectName] = numDictionary[projectName] + cArea;
                                }
                            }

                            if (builder.MoveToBookmark("ManagerProjectArea"))
                            {
                                builder.Write(allArea.ToString());
                            }
                            if (builder.MoveToBookmark("ManagerProjectNum"))
                            {
                                // The project count is the number of distinct project names, not
                                // the number of rows.
                                builder.Write(numDictionary.Count.ToString());
                            }
                            if (builder.MoveToBookmark("HouseProjectArea"))
                            {
                                builder.Write(houseArea.ToString());
                            }
                            if (builder.MoveToBookmark("PublicProjectArea"))
                            {
                                builder.Write(publicArea.ToString());
                            }
                            // Each label's area is written to a bookmark named after that label
                            // text, when the template has one.
                            foreach (KeyValuePair<string, decimal> item in areaDictionary)
                            {
                                if (builder.MoveToBookmark(item.Key))
                                {
                                    builder.Write(item.Value.ToString());
                                }
                            }
                        }

                    }

                    // Aspose writes the filled document into the HTTP response under the timestamp
                    // file name in .doc format.
                    doc.Save(fileName, Aspose.Words.SaveFormat.Doc, Aspose.Words.SaveType.OpenInApplication, Response);

                }
                catch (Exception ex)
                {
                    // Template, bookmark or data errors are logged as an export exception, and the
                    // response is ended without a file.
                    DBLogger logger = new DBLogger();
                    logger.LogException("导出word异常", ex);
                    Response.End();
                }
            }

        }
        /// <summary>
        /// Formats a date in Chinese numerals: the year digit by digit, month and day as spoken
        /// numbers built with 十.
        /// </summary>
        public class DateTimeEx
        {
            string[] chinese = new string[]{"〇", "一", "二", "三", "四", "五", "六", "七", "八", "九"};
            string seperator = "十";

            string[] ydm = new string[]{"年", "月", "日"};
            /// <summary>
            /// 构造函数
            /// </summary>

            public DateTimeEx()
            {

            }

            /// <summary>
            /// 格式化年月日为XXXX年XX月XX日
            /// </summary>
            /// <param name="date">年月日</param>
            /// <returns>格式化后的字符串</returns>
            public string Format(DateTime date)
            {
                {
                    string formatString = string.Empty;
                    string year, month, day;
                    bool isTenMonth = false;

                    year = date.Year.ToString();

                    month = date.Month.ToString();

                    day = date.Day.ToString();

                    // A four-digit year has no two-character case in Num2Chinese, so it goes digit
                    // by digit; month and day may use the 十 forms.
                    formatString = Num2Chinese(year);
                    formatString += "年" + Num2Chinese(month);
                    formatString += "月" + Num2Chinese(day) + "日";

                    return formatString;
                }
            }

            /// <summary>
            /// 数字转为汉字
            /// </summary>
            /// <param name="s">数字</param>
            /// <returns>转为的汉字</returns>
            private string Num2Chinese(string s)
            {
                // Two-digit values: 10 gives 十, 12 gives 十二, 20 gives 二十 and 31 gives 三十一. Any
                // other length falls back to digit-by-digit, so 7 gives 七.
                if (s.Length == 2)
                {
                    if (s[0].Equals('1'))
                    {
                        if (s[1].Equals('0'))
                        {
                            return seperator;
                        }
                        else
                            return seperator + chinese[int.Parse(s[1].ToString())];
                    }
                    else if (s[1].Equals('0'))
                    {
                        return chinese[int.Parse(s[0].ToString())] + seperator;
                    }
                    else
                        return chinese[int.Parse(s[0].ToString())] + seperator + chinese[int.Parse(s[1].ToString())];
                }
                else
                    return Num2Char(s);
            }

            /// <summary>
            /// 数字逐位转为汉字
            /// </summary>
            /// <param name="s">数字</param>
            /// <returns>汉字</returns>
            private string Num2Char(string s)
            {
                // Each character must be a digit from 0 to 9, since it indexes the ten-entry table
                // through int.Parse; digits 2 and 0 give 二〇.
                int length = s.Length;
                string str = string.Empty;
                for (int i = 0; i < length; i++)
                {
                    str += chinese[int.Parse(s[i].ToString())];
                }
                return str;
            }
        }

        /// <summary>
        /// 转为中文格式
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        protected string ToChinaDate(string date)
        {
            // Only digits are replaced, and other characters pass through unchanged, so separators
            // in the input stay as they are. Zero uses the fullwidth Ｏ here, not the 〇 of
            // DateTimeEx.
            string[] chinese = new string[]{"Ｏ", "一", "二", "三", "四", "五", "六", "七", "八", "九"};
            StringBuilder chinaDate = new StringBuilder();
            foreach (char item in date)
            {
                if (char.IsNumber(item))
                {
                    chinaDate.Append(chinese[Convert.ToInt32(item.ToString())]);
                }
                else
                {
                    chinaDate.Append(item);
                }
            }
            return chinaDate.ToString();
        }
        /// <summary>请求中的推荐申请 RecommenID 是当前会员的时返回它，否则返回 0</summary>
        private long OwnRecommenID()
        {
            // Request looks the key up across the query string, form, cookies and server
            // variables. Because the id is parsed as a number first, the Select filter is a plain
            // numeric comparison against the member's own recommendations.
            long id = PublicFuction.CNullToInt64(Request["RecommenID"]);
            return cmrBll.GetRecommenByMemberID(WEBUserID).Select("ID=" + id).Length > 0 ? id : 0;
        }
        /// <summary>
        /// 提交会员
        /// </summary>
        protected void Submit()
        {

            // typeId 1 submits the member's StatusID with a last argument of 1. Types 5 and 6
            // submit the recommendation from OwnRecommenID, which is 0 when the requested one is
            // not the member's.
            string id = Request.Form["typeId"];
            ReturnCode rc = null;
            if (!string.IsNullOrEmpty(id))
            {
                switch (id)
                {
                    case "1":
                        DataTable table = cmBll.GetCompanyMember(this.WEBUserID);
                        if (table != null && table.Rows != null && table.Rows.Count > 0)
                        {
                            DataRow row = table.Rows[0];
                            rc = new RegisterManager.CompanyMember.CompanyMember_Status().Submit(PublicFuction.CNullToStr(row["StatusID"]), 1, PublicFuction.CNullToInt64(WEBUserID), 1);
                        }
                        break;
                    case "5":
                    case "6":
                        rc = new RegisterManager.CompanyMember.CompanyMemberRecommen().Recommen_Submit(OwnRecommenID(), 1);
                        break;

                    default:
                        break;
                }
            }
            // Any path without a result answers Code -1: an empty typeId, an unknown type or a
            // missing member row.
            rc = rc == null ? new ReturnCode() { Code = -1 } : rc;
            Response.Clear();
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(rc));
            Response.End();

        }
        /// <summary>
        /// 提交会员
        /// </summary>
        protected void SubmitRalvario()
        {

            // Same as Submit, except the member path passes 2 as the last Submit argument; the
            // recommendation path is identical.
            string id = Request.Form["typeId"];
            ReturnCode rc = null;
            if (!string.IsNullOrEmpty(id))
            {
                switch (id)
                {
                    case "1":
                        DataTable table = cmBll.GetCompanyMember(this.WEBUserID);
                        if (table != null && table.Rows != null && table.Rows.Count > 0)
                        {
                            DataRow row = table.Rows[0];
                            rc = new RegisterManager.CompanyMember.CompanyMember_Status().Submit(PublicFuction.CNullToStr(row["StatusID"]), 1, PublicFuction.CNullToInt64(WEBUserID), 2);
                        }
                        break;
                    case "5":
                    case "6":
                        rc = new RegisterManager.CompanyMember.CompanyMemberRecommen().Recommen_Submit(OwnRecommenID(), 1);
                        break;

                    default:
                        break;
                }
            }
            rc = rc == null ? new ReturnCode() { Code = -1 } : rc;
            Response.Clear();
            Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(rc));
            Response.End();

        }

    }
}
