/*
 * Renders an editable table of a company member's current projects and answers a project-error
 * check. Page_Load reads CompanyMemberID from the query string and loads that member's row. It
 * rejects a WEBUserID-only session that belongs to a different member, then fills typeValueBuilder
 * with ten area figures and itemsBuilder with one table row per project. Those rows use GetPType,
 * GetCostType and GetCommittee for their dropdown cells. A request with method=UpFinish is
 * answered early with a code and an HTML error fragment joined by "§". btnSubmit_Click flags the
 * member's status record as represented and redirects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using COSystemLib.Base;
using Newtonsoft.Json;
using RegisterManager.Activity;
using RegisterManager.CompanyMember;

namespace SelraTra.Association
{
    public class ProjectItems : Common.BasePage
    {
        protected Button btnSubmit;
        /// <summary>
        /// Data-access object behind every lookup on this page: provinces, the member row and its
        /// project list.
        /// </summary>
        private RegisterManager.CompanyMember.CompanyMember cBll = new RegisterManager.CompanyMember.CompanyMember();
        /// <summary>
        /// Province list, loaded on every request that gets past the UpFinish branch, whether or
        /// not a member is found.
        /// </summary>
        protected DataTable proTable = null;
        /// <summary>
        /// Accumulates one &lt;tr&gt; of markup per project; stays empty when the member has no
        /// projects.
        /// </summary>
        protected StringBuilder itemsBuilder = new StringBuilder();
        /// <summary>
        /// Holds a bracketed list of ten decimal areas, e.g. "[1200,0,350,0,0,0,0,0,0,0]". Their
        /// order matches listType indexes 1 to 10: multi-storey, high-rise, detached, office,
        /// industrial, school, hospital, commercial, arena, other.
        /// </summary>
        protected StringBuilder typeValueBuilder = new StringBuilder();
        /// <summary>
        /// Decides whether each project row gets save/delete links. It is only reassigned from
        /// CanSave(row) after the member row passes the ownership check.
        /// </summary>
        protected bool canSave = true;
        protected string CompanyMemberID = "";
        protected string RegisterType = "";
        protected long MemberID = 0;
        /// <summary>
        /// List position is the stored PropertyType code. Index 0 is an empty label, so a code of 0
        /// selects the blank option. A code above 10 matches no option, so nothing is marked
        /// selected.
        /// </summary>
        List<string> listType = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
        /// <summary>
        /// Position is the stored CostType code; 0 maps to the blank option.
        /// </summary>
        private List<string> listCostType = new List<string>() { "", "包干制", "酬金制" };
        /// <summary>
        /// Position is the stored QwnersCommittee code; 0 maps to the blank option.
        /// </summary>
        private List<string> listCommittee = new List<string>() { "", "未成立", "已成立", "筹备中" };
        /// <summary>
        /// For any method other than "save", base.OnInit runs only when Session["UserID"] is
        /// absent. For method=save, base.OnInit is not called. A save request with neither UserID
        /// nor WEBUserID in session gets a JSON reply and stops.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string mothodName = Request.QueryString["method"];
            // Reveals the submit button only when RqsType=1; otherwise it keeps its markup
            // visibility.
            if (Request.QueryString["RqsType"] == "1")
                btnSubmit.Visible = true;
            if (mothodName != "save")
            {
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                }
            }
            else
            {
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                    // Serialises to {"Code":444,"Result":-1}. Response.End stops the page
                    // lifecycle here.
                    Response.Write(JsonConvert.SerializeObject(new { Code = 444, Result = -1 }));
                    Response.End();
                }
            }
        }
        /// <summary>
        /// 判断编辑楼盘的权限
        /// </summary>
        private bool CanSave(DataRow row)
        {
            return true;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            string mothodName = Request.QueryString["method"];
            CompanyDeveloperInfo developerInfo = new CompanyDeveloperInfo();
            // The UpFinish check uses Session["companyMemberId"], not the query string.
            // Response.End below means none of the later Page_Load code runs for this method.
            if (mothodName == "UpFinish")
            {
                COSystemLib.Base.ReturnCode code1 = new COSystemLib.Base.ReturnCode();
                code1.Code = ReturnCode.Success;
                StringBuilder message = new StringBuilder();
                DataTable dtError = developerInfo.GetProjectError(Session["companyMemberId"].ToString());
                if (dtError.Rows.Count > 0)
                {
                    for (int i = 0; i < dtError.Rows.Count; i++)
                    {
                        // Rows are numbered from 1. With two error rows the fragment is
                        // "<tr><td>1</td><td>…</td></tr><tr><td>2</td><td>…</td></tr>".
                        message.Append("<tr><td>" + (i + 1) + "</td><td>" + dtError.Rows[i]["Content"] + "</td></tr>");
                    }
                    // Any error row switches the code to -100; with no rows it keeps
                    // ReturnCode.Success and the fragment after "§" is empty.
                    code1.Code = -100;
                }

                // The caller splits on "§": code first, table rows second, e.g. "-100§<tr>…</tr>".
                string result = code1.Code.ToString() + "§" + message.ToString();
                Response.Clear();
                Response.Write(result);
                Response.End();
            }
            // isAdmin=1 hides the master page's top bar, header block and page links.
            if (Request.QueryString["isAdmin"] == "1")
            {
                ((SelraTra.NorsalixMasterPage)this.Master).siteTop1.Visible = false;
                ((SelraTra.NorsalixMasterPage)this.Master).divTop.Visible = false;
                ((SelraTra.NorsalixMasterPage)this.Master).pagelink.Visible = false;
            }
            CompanyMemberID = Request.QueryString["CompanyMemberID"];
            proTable = cBll.GetProvinces();
            if (!string.IsNullOrEmpty(CompanyMemberID))
            {
                DataTable dt = cBll.GetCompanyMemberByID(CompanyMemberID);
                // Only the first returned row is used.
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    MemberID = PublicFuction.CNullToInt64(row["MemberID"]);
                    RegisterType = PublicFuction.CNullToStr(row["RegisterType"]);
                    // The ownership check applies only when the session has WEBUserID and no
                    // UserID. It compares the member row's MemberID with that session value as
                    // strings. On a mismatch, an alert script redirects to TrainingReg and the
                    // response ends.
                    if (Session["WEBUserID"] != null && Session["UserID"] == null && PublicFuction.CNullToStr(row["MemberID"]) != Session["WEBUserID"].ToString())
                    {
                        // An ApplicationPath of "/" becomes "" so the redirect is "/TrainingReg",
                        // not "//TrainingReg". An application at "/app" yields "/app/TrainingReg".
                        string path = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + path + "/TrainingReg'");
                        Response.Write("</script>");
                        Response.End();
                    }
                    else
                    {

                        // canSave is set only on this branch, because the mismatch branch above
                        // has already ended the response.
                        canSave = CanSave(row);
                    }
                    // Each area column is converted with CNullToDec and written in the fixed
                    // listType order described on typeValueBuilder.
                    typeValueBuilder.AppendFormat("[{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}]", PublicFuction.CNullToDec(row["MutipleFloorArea"]),
                                    PublicFuction.CNullToDec(row["HighFloorArea"]), PublicFuction.CNullToDec(row["OneFloorArea"]),
                                    PublicFuction.CNullToDec(row["OfficeArea"]), PublicFuction.CNullToDec(row["IndustryArea"]),
                                    PublicFuction.CNullToDec(row["SchoolArea"]), PublicFuction.CNullToDec(row["HospitalArea"]),
                                    PublicFuction.CNullToDec(row["BusinessArea"]), PublicFuction.CNullToDec(row["ArenaArea"]),
                                    PublicFuction.CNullToDec(row["OtherArea"]));
                }
                else
                {

                    // Unknown member: an alert script sends the browser to the application root
                    // and the response ends, so the project list below is not built.
                    string path = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                    Response.Write("<script type='text/javascript'>alert('会员不存在！');");
                    Response.Write("window.location='" + path + "'");
                    Response.Write("</script>");
                    Response.End();
                }
                //在管项目列表
                DataTable dtNewItems = cBll.GetNewProjectsByCompanyMemberId(CompanyMemberID);
                // Reached only with a found member whose row passed the ownership check, so
                // canSave here is the result of CanSave(row).
                if (dtNewItems != null && dtNewItems.Rows != null && dtNewItems.Rows.Count > 0)
                {

                    // When RegType is 14, the price input gets a placeholder attribute; any other
                    // value adds nothing.
                    string desc = RegType == 14 ? "placeholder='商业**、住宅**'" : "";
                    // Display number for each row, starting at 1 and rising per project.
                    int sort = 1;
                    foreach (var item in dtNewItems.Rows)
                    {
                        DataRow row = item as DataRow;


                        // Every row carries id 'cloneRow'. sort and desc are concatenated into the
                        // format string, and {0}-{11} fill from the arguments below. Free-text
                        // values pass through Server.HtmlEncode because they sit inside
                        // single-quoted value attributes. The op cell holds save and delete links
                        // whose pid is the project id, and is empty when canSave is false.
                        itemsBuilder.AppendFormat(@"<tr id='cloneRow'><td>" + sort + @"</td>
<td>{8}</td>
<td><input type='text' maxlength='50' class='pname w120' value='{0}' /></td>
<td><input type='text' maxlength='50' class='pmanager' value='{10}' /></td>
<td><input type='text' maxlength='50' class='cmobile' value='{11}' /></td>
<td>{5}</td>
<td><input type='text' maxlength='11' class='barea' value='{2}' /></td>
<td><input type='text' maxlength='50' class='pprice' value='{3}' " + desc + @" /></td>
<td><input type='text' maxlength='10' class='percost' value='{4}' /></td>
<td>{6}</td><td>{7}</td>
<td><input type='text' class='remark' value='{9}' /></td>
                        <td class='op'>" + (!canSave ? "" : string.Format("<a href='javascript:void(0)' class='save' pid='{0}'>保存</a>&nbsp;<a href='javascript:void(0)' class='del' pid='{0}'>删除</a>", PublicFuction.CNullToInt(row["id"]))) + "</td></tr>",
                            Server.HtmlEncode(PublicFuction.CNullToStr(row["ProjectName"])),
                            PublicFuction.CNullToStr(row["PropertyType"]),
                            PublicFuction.CNullToStr(row["buildArea"]),
                            Server.HtmlEncode(PublicFuction.CNullToStr(row["CostStandard"])),
                            PublicFuction.CNullToStr(row["CostPercent"]),
                            GetPType(PublicFuction.CNullToInt(row["PropertyType"])),
                            GetCostType(PublicFuction.CNullToInt(row["CostType"])),//收费方式
                            GetCommittee(PublicFuction.CNullToInt(row["QwnersCommittee"])),//业主委员会状态
                            Server.HtmlEncode(PublicFuction.CNullToStr(row["Province"]) + "(" + PublicFuction.CNullToStr(row["City"]) + ")"),
                            Server.HtmlEncode(PublicFuction.CNullToStr(row["Remark"])),
                            Server.HtmlEncode(PublicFuction.CNullToStr(row["ProjectManager"])),
                            Server.HtmlEncode(PublicFuction.CNullToStr(row["ContactMobile"])));
                        sort++;
                    }
                }
            }
            else
            {
                // No CompanyMemberID in the query string gets the same "member not found" alert
                // and redirect as an unknown id.
                string path = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                Response.Write("<script type='text/javascript'>alert('会员不存在！');");
                Response.Write("window.location='" + path + "'");
                Response.Write("</script>");
                Response.End();
            }
        }

        /// <summary>
        /// Builds a &lt;select class='ptype'&gt; where each option's value is its listType index,
        /// and the option whose index equals id is marked selected. For example, id 3 selects the
        /// fourth entry, the detached-housing label.
        /// </summary>
        protected string GetPType(int id)
        {
            StringBuilder sb = new StringBuilder();
            int i = 0;
            sb.Append("<select class='ptype'>");
            foreach (var s in listType)
            {
                sb.AppendFormat("<option value='{0}' {1}>{2}</option>", i, id == i ? "selected='selected'" : "", s);
                i++;
            }
            sb.Append("</select>");
            return sb.ToString();
        }
        /// <summary>
        /// Same index-as-value pattern as GetPType, over listCostType with class 'ctype'. For
        /// example, id 2 selects the third entry.
        /// </summary>
        protected string GetCostType(int id)
        {
            StringBuilder sb = new StringBuilder();
            int i = 0;
            sb.Append("<select class='ctype'>");
            foreach (var s in listCostType)
            {
                sb.AppendFormat("<option value='{0}' {1}>{2}</option>", i, id == i ? "selected='selected'" : "", s);
                i++;
            }
            sb.Append("</select>");
            return sb.ToString();
        }
        /// <summary>
        /// Same pattern over listCommittee with class 'committee'. For example, id 1 selects the
        /// second entry.
        /// </summary>
        protected string GetCommittee(int id)
        {
            StringBuilder sb = new StringBuilder();
            int i = 0;
            sb.Append("<select class='committee'>");
            foreach (var s in listCommittee)
            {
                sb.AppendFormat("<option value='{0}' {1}>{2}</option>", i, id == i ? "selected='selected'" : "", s);
                i++;
            }
            sb.Append("</select>");
            return sb.ToString();
        }

        /// <summary>
        /// An unparsable or missing CompanyMemberID leaves companyMemberId at 0. The update sets
        /// IsRepresent=1 and RepresentDate to the database server's time on status rows whose
        /// member matches that Register_CompanyMember id. The user is then redirected to
        /// NorsalixDefault.aspx.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            long companyMemberId = 0;
            long.TryParse(Request.QueryString["CompanyMemberID"], out companyMemberId);
            string sql = @"update a set a.IsRepresent=1 ,RepresentDate=getdate()
 from Register_CompanyMember_Status  a
 left join Register_CompanyMember b on  a.memberid=b.MemberID
 where b.id=" + companyMemberId;
            COSystemLib.Base.ReturnCode RepresentDate = COSystemLib.DataSource.Execute(sql, null);
            Response.Redirect("NorsalixDefault.aspx");

        }
    }
}
