/*
 * Serves the association membership page and also answers form posts. Page_Load dispatches on the
 * posted method field to the submit or download handlers and returns. Otherwise it fills the
 * fields the page reads: membership years, member status and type, the member row as JSON, and a
 * developer id for registration type 5. Submit and SubmitRalvario send either the membership
 * (typeId 1) or a recommendation (5 or 6) to review and write a JSON ReturnCode. Down picks member
 * or recommendation rows, and DownWord fills a Word template's bookmarks from them, adding project
 * area totals to the member form, then streams the document. DateTimeEx and ToChinaDate write
 * numbers with Chinese numerals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SelraTra.Common;
using System.Data.SqlClient;
using COSystemLib.Base;
using COSystemLib.Ado;
using RegisterManagerLib;
using System.Text;
using System.Data;
using COSystemLib;
using Newtonsoft.Json;
using COSystemLib.Log;
using System.Web.Security;
using Aspose.Words;
namespace SelraTra.Association
{
    public partial class NorsalixDefault : BasePage
    {
        RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();
        COSystemLib.Ado.SystemParamValue pBll = new SystemParamValue();
        RegisterManager.CompanyMember.CompanyMemberRecommen cmrBll = new RegisterManager.CompanyMember.CompanyMemberRecommen();
        protected int level;
        protected int membermonth=0;
        /// <summary>
        /// Serialized on every read, so each use in the page calls GetMemberRecommand again.
        /// </summary>
        protected string MemberRecommandStatus { get { return JsonConvert.SerializeObject(pBll.GetMemberRecommand()); } }
        protected int memberType1 = 0;
        protected int memberType2 = 0;//记录用户选择的会员类型
        protected int mstatus = 0;//记录会员状态
        protected string depid = "";//企业用户
        /// <summary>
        /// Stays an empty JSON array when the user has no company member row.
        /// </summary>
        protected String JsonCompany = "[]";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Form posts are dispatched before any page setup, and the return after each handler
            // keeps the rendering code below from running for them.
            string method = Request.Form["method"];
            switch (method)
            {
                case "submit":
                    Submit();
                    return;
                case "submitRalvario":
                    SubmitRalvario();
                    return;
                case "down":
                    Down(); return;
            }
            this.NorsalixLeftMenu1.MemberServices = this.MemberServices;

            this.StepMenu1.ShowStepBox = true;
            this.StepMenu1.ShowStepMenu = true;


            // Integer division drops the remainder: a parameter of 18 gives 1, and anything under
            // 12 gives 0.
            membermonth = PublicFuction.CNullToInt(new SystemParamValue().GetParamValue((long)EnumDefine.SystemParam.MemberMonth));
            membermonth = membermonth / 12;


            // Only the first row feeds status and type, but the whole table goes into JsonCompany;
            // with no rows both ints stay 0.
            DataTable dt = cmBll.GetCompanyMember(WEBUserID);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                JsonCompany = JsonConvert.SerializeObject(dt); 
                this.mstatus = PublicFuction.CNullToInt(row["status"]);
                this.memberType2 = PublicFuction.CNullToInt(row["MemberType"]);               
            }

            // The exception from a failed lookup or an empty table is swallowed, so depid stays
            // empty in that case.
            if (RegType == 5)
            {
                try
                {
                    RegisterManager.Activity.CompanyDeveloperInfo mybll = new RegisterManager.Activity.CompanyDeveloperInfo();
                    DataTable table = mybll.GetBymemberid(Session["WEBUserID"].ToString());
                    depid = table.Rows[0]["id"].ToString();
                }
                catch (Exception exp)
                {
                }
            }
        }
        void GetMemberType()
        {
            string td = "";
            string paramtypeid = "105514";//协会会员
            // The parameter type is chosen by registration type, and the rows are turned into
            // table markup kept in td.
            if (RegType == (int)EnumDefine.RegType.Organize)//联谊会员
            {
                paramtypeid = "105513";
            }
            DataTable table = pBll.selectParam(" and  ParamTypeID='" + paramtypeid + "' and ParamFlag=1  ");
            foreach (DataRow row in table.Rows)
            {
                // Service registrations skip the row whose ParamValueID is 6, and rows whose
                // Status is not 1 are emitted hidden.
                if (row["ParamValueID"].ToString() == "6" && RegType == (int)EnumDefine.RegType.Service)
                {
                    continue;
                }
                var sType = PublicFuction.CNullToStr(row["ParamValueID"]);
                var status = PublicFuction.CNullToInt(row["Status"]);
                td += "<tr " + (status == 1 ? "" : "style=\"display:none;\"") + "><td id=\"tdMemberType"+sType+"\"><div id=\"divType"+sType+"\" style=\"text-align:center;\" >" +
                    row["ParamValueName"] + "&nbsp;</div></td><td id=\"tdOp" + sType + "\"></td></tr>";

            }

        }
        /// <summary>
        /// 下载word
        /// </summary>
        protected void Down()
        {
            // hidId selects the source (1 for the member record, 5 or 6 for recommendations), and
            // hidData is passed on to pick the template; any other id writes nothing.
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
                    // Both 5 and 6 load all of the member's recommendations; DownWord narrows them
                    // by MemberType equal to id.
                    table = cmrBll.GetRecommenByMemberID(WEBUserID);
                    if (table != null && table.Rows != null && table.Rows.Count > 0)
                    {
                        DownWord(table, id, data);
                    }
                    break;
                default:
                    break;
            }
                
            
        }
        private void DownWord(DataTable table, string id, string data)
        {
            DocumentBuilder builder = null;
            string docPath = null;
            // The download name comes from the current time, so two downloads in the same second
            // share a name.
            string memberName = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";
            DataRow dataRow = null;
            if (table != null && table.Rows != null && table.Rows.Count > 0)
            {
                if (id != "1")
                {
                    // With id 5 only a row whose MemberType is 5 is used; if none matches, dataRow
                    // stays null and nothing is sent.
                    var rows = table.Select("MemberType='" + id + "'");
                    if (rows != null && rows.Count() > 0)
                    {
                        dataRow = rows[0];
                    }
                    // For recommendations, data 1 picks the new-recommendation form, 2 the
                    // commitment letter and 3 the payment form.
                    if (data == "1")//新增推荐
                    {
                        docPath = Server.MapPath("../module/memberrecomregister.docx");
                    }
                    else if (data == "2")//承诺函
                    {
                        docPath = Server.MapPath("../module/membernotice.docx");
                    }
                    else if (data == "3")//缴费
                    {
                        docPath = Server.MapPath("../module/payadd.doc");
                    }
                }
                else//协会会员
                {
                    // The member form always uses the first row; data 1 gives the registration
                    // form, and any other value gives the commitment letter.
                    dataRow = table.Rows[0];
                    if (data == "1")//填写信息
                        docPath = Server.MapPath("../module/memberregister.docx");
                    else//承诺函
                        docPath = Server.MapPath("../module/membernotice.docx");
                }
            }
            if (dataRow != null)
            {
                try
                {
                    Document doc = new Document(docPath);
                    builder = new DocumentBuilder(doc);
                    // Column names double as bookmark names: a column's value is written only
                    // where the template has a bookmark of the same name, and other columns are
                    // ignored.
                    foreach (DataColumn column in table.Columns)
                    {
                        string colName = column.ColumnName;
                        if (builder.MoveToBookmark(colName))
                        {
                            switch (colName)
                            {
                                case "CheckerDate":
                                    // CheckerDate is written in Chinese numerals by DateTimeEx,
                                    // while FoundDate goes through CNullToDateString.
                                    builder.Write(new DateTimeEx().Format(PublicFuction.CNullToDate(dataRow[colName])));
                                    break;
                                case "FoundDate":
                                    builder.Write(PublicFuction.CNullToDateString(dataRow[colName]));
                                    break;
                                case "ConstructionQuality":
                                    builder.Write(PublicFuction.CNullToStr(dataRow[colName]));//诚信等级--->资信等级
                                    break;
                                default:
                                    builder.Write(PublicFuction.CNullToStr(dataRow[colName]));
                                    break;
                            }
                        }
                    }
                    #region 开发公司的物业面积
                    // Only the member registration form gets the project area figures.
                    if (id == "1" && data == "1")
                    {
                        DataTable dt = cmBll.GetNewProjectsByCompanyMemberId(PublicFuction.CNullToStr(dataRow["ID"]));
                        if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                        {
                            // The list is indexed by the PropertyType value, and index 0 is blank.
                            List<string> pList = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
                            Dictionary<string, decimal> propType = new Dictionary<string, decimal>();
                            Dictionary<string, decimal> pNames = new Dictionary<string, decimal>();//项目名称
                            decimal totals = 0;
                            decimal hArea = 0, pArea = 0;
                            foreach (DataRow row in dt.Rows)
                            {
                                int pType = PublicFuction.CNullToInt(row["PropertyType"]);
                                string pt = pList[pType];//物业类型
                                decimal buildArea = PublicFuction.CStrToDec(row["buildArea"].ToString());//建筑面积
                                // Types 1 to 3 count as housing area and every other type as
                                // public area. For example, rows of type 1 with 100, type 2 with
                                // 50 and type 5 with 30 give totals 180, hArea 150 and pArea 30.
                                switch (pType)
                                {
                                    case 1:
                                    case 2:
                                    case 3:
                                        hArea+=buildArea;
                                        break;
                                    default:
                                        pArea+=buildArea;
                                        break;
                                }
                                totals+=buildArea;
                                // Areas are summed per type label, so two rows of the same type
                                // add into one entry.
                                if (propType.ContainsKey(pt))//存在物业类型
                                {
                                    propType[pt]+=buildArea;
                                }
                                else
                                {
                                    propType[pt] = buildArea;
                                }

                                // Areas are also grouped by project name, so ManagerProjectNum
                                // counts distinct names: three rows under two names give 2.
                                string name = PublicFuction.CNullToStr(row["ProjectName"]);
                                if (!pNames.ContainsKey(name))
                                {
                                    pNames[name] = buildArea;
                                }
                                else
                                {
                                    pNames[name]+=buildArea;
                                }
                            }
                            if (builder.MoveToBookmark("ManagerProjectArea"))
                            {
                                builder.Write(totals.ToString());
                            }
                            if (builder.MoveToBookmark("ManagerProjectNum"))
                            {
                                builder.Write(pNames.Count.ToString());
                            }
                            if (builder.MoveToBookmark("HouseProjectArea"))
                            {
                                builder.Write(hArea.ToString());
                            }
                            if (builder.MoveToBookmark("PublicProjectArea"))
                            {
                                builder.Write(pArea.ToString());
                            }
                            // Each type's sum goes to a bookmark named after its label; labels the
                            // template lacks are skipped.
                            foreach (KeyValuePair<string, decimal> kv in propType)
                            {
                                if (builder.MoveToBookmark(kv.Key))
                                {
                                    builder.Write(kv.Value.ToString());
                                }
                            }
                        }

                    }
                    #endregion
                    // Saves as .doc and sends it through the response with OpenInApplication, so
                    // the file is the reply to this post.
                    doc.Save(memberName, SaveFormat.Doc, SaveType.OpenInApplication, Response);
                }
                catch (Exception ex)
                {
                    // Failures are logged through DBLogger and the response is ended, so the
                    // client receives no document.
                    Logger log = new DBLogger();
                    log.LogException("导出word异常", ex);
                    Response.End();
                }
                finally
                {
                }
            }
        }
        protected string ToChinaDate(string date)
        {
            // Each digit is swapped for its numeral one by one, with no tens character, so "12"
            // gives "一二"; other characters are copied unchanged.
            string[] chinese = { "Ｏ", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
            StringBuilder sb = new StringBuilder();
            foreach (char ct in date)
            {
                if (Char.IsNumber(ct))
                {
                    sb.Append(chinese[Convert.ToInt32(ct.ToString())]);
                }
                else
                {
                    sb.Append(ct);
                }
            }
            return sb.ToString();
        }
        /// <summary>请求中的推荐申请 RecommenID 是当前会员的时返回它，否则返回 0</summary>
        private long OwnRecommenID()
        {
            long id = PublicFuction.CNullToInt64(Request["RecommenID"]);
            return cmrBll.GetRecommenByMemberID(WEBUserID).Select("ID=" + id).Length > 0 ? id : 0;
        }
        /// <summary>
        /// 提交审核
        /// </summary>
        protected void Submit()
        {
            // typeId 1 submits the member's status record by its StatusID, and 5 or 6 submits the
            // recommendation checked by OwnRecommenID. A missing or unknown typeId, or no member
            // row, leaves rc null.
            string typeId = Request.Form["typeId"];

            ReturnCode rc = null;
            if (!string.IsNullOrEmpty(typeId))
            {
                switch (typeId)
                {
                    case "1":
                        DataTable dt = cmBll.GetCompanyMember(WEBUserID);
                        if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                        {
                            DataRow row = dt.Rows[0];
                            // The final argument 1 is the only difference from SubmitRalvario,
                            // which passes a resubmit-source enum value here.
                            rc = new RegisterManager.CompanyMember.CompanyMember_Status().Submit(PublicFuction.CNullToStr(row["StatusID"]), (int)EnumDefine.StatusOperType.Submit, PublicFuction.CNullToInt64(WEBUserID), 1);
                        }
                        break;
                    case "5":
                    case "6":
                        rc = new RegisterManager.CompanyMember.CompanyMemberRecommen().Recommen_Submit(OwnRecommenID(), (int)EnumDefine.StatusOperType.Submit);
                        break;
                    default:
                        break;
                }
            }
            // A null result becomes Code -1, so the client always receives a JSON ReturnCode.
            rc = rc != null ? rc : new ReturnCode() { Code = -1 };
            // Clear drops anything already buffered so the body is only the JSON, and End stops
            // the page after writing it.
            Response.Clear();

            Response.Write(JsonConvert.SerializeObject(rc));
            Response.End();

        }
        /// <summary>
        /// Same flow as Submit, except for the resubmit source passed for typeId 1.
        /// </summary>
        protected void SubmitRalvario()
        {
            string typeId = Request.Form["typeId"];

            ReturnCode rc = null;
            if (!string.IsNullOrEmpty(typeId))
            {
                switch (typeId)
                {
                    case "1":
                        DataTable dt = cmBll.GetCompanyMember(WEBUserID);
                        if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                        {
                            DataRow row = dt.Rows[0];
                            rc = new RegisterManager.CompanyMember.CompanyMember_Status().Submit(PublicFuction.CNullToStr(row["StatusID"]), (int)EnumDefine.StatusOperType.Submit, PublicFuction.CNullToInt64(WEBUserID),(int)EnumDefine.ReSubmitSource.ShanweiShowSubmit);
                        }
                        break;
                    case "5":
                    case "6":
                        rc = new RegisterManager.CompanyMember.CompanyMemberRecommen().Recommen_Submit(OwnRecommenID(), (int)EnumDefine.StatusOperType.Submit);
                        break;
                    default:
                        break;
                }
            }
            rc = rc != null ? rc : new ReturnCode() { Code = -1 };
            Response.Clear();

            Response.Write(JsonConvert.SerializeObject(rc));
            Response.End();

        }

        /// <summary>
        /// Writes a date as the year read digit by digit, then the month and day read with a tens
        /// character, each followed by its unit character.
        /// </summary>
        public class DateTimeEx
        {
            private string[] chinese = { "〇", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
            private string seperator = "十";
            private string[] ydm = { "年", "月", "日" };
            public DateTimeEx() { }
            public string Format(DateTime date)
            {
                string res = string.Empty;
                string year;
                string month;
                string day;
                year = date.Year.ToString();
                month = date.Month.ToString();
                day = date.Day.ToString();
                // The four-digit year goes digit by digit through Num2Char, while month and day
                // use the two-digit rules in Num2Chinese.
                res = Num2Chinese(year);
                res += "年" + Num2Chinese(month);
                res += "月" + Num2Chinese(day) + "日";
                return res;
            }
            private string Num2Chinese(string s)
            {
                // Two-digit values use the tens character: 10 gives 十, 15 gives 十五, 20 gives 二十
                // and 31 gives 三十一; single digits such as 7 go through Num2Char and give 七.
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
                    else
                        if (s[1].Equals('0'))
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
            /// Maps each digit to its numeral in order, so "2" gives "二"; int.Parse throws on a
            /// non-digit character.
            /// </summary>
            private string Num2Char(string s)
            {
                int len = s.Length;
                string res = string.Empty;
                for (int i = 0; i < len; i++)
                {
                    res += chinese[int.Parse(s[i].ToString())];
                }
                return res;
            }
        }
    }
}
