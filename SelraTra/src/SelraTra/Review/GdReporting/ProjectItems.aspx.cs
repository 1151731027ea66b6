/*
 * Edits the project items of one developer record, identified by developId. On a plain load it
 * checks who may view the record, fills hidden fields and public builders for the markup, and
 * renders the project table through GetProjects. A "method" query value turns the request into an
 * endpoint: save, copy an older project, set a flag, finish check, refresh, or delete. Most of
 * these write a raw or JSON reply and end the response. Identity comes from two session keys:
 * UserID passes every ownership check, while WEBUserID must equal the CreateUserID of the record's
 * activity. OnInit runs first, and canSave, which Page_Load sets, decides whether GetProjects
 * emits edit and delete links.
 */
namespace SelraTra.Review.GdReporting
{
    using COSystemLib.Base;
    using Newtonsoft.Json;
    using RegisterManager.Activity;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Web.UI.HtmlControls;
    using System.Xml.Linq;
    using SelraTra.Common;

    public class ProjectItems : BasePage
    {
        /// <summary>
        /// Set in Page_Load from the developer's activity row; resourceID is read from that
        /// activity.
        /// </summary>
        public string webResourceActivityID;
        public string resourceID;
        protected HtmlInputHidden hidId;
        protected HtmlInputHidden hidApplyGood;
        private CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        /// <summary>
        /// Province list loaded on every load that reaches the rendering path.
        /// </summary>
        public DataTable proTable = null;
        public StringBuilder itemsBuilder = new StringBuilder();
        /// <summary>
        /// Receives a bracketed list of ten area figures from the activity row, in a fixed order.
        /// </summary>
        public StringBuilder typeValueBuilder = new StringBuilder();
        public StringBuilder ErrorBuilder = new StringBuilder();
        /// <summary>
        /// Stays true on the endpoint branches, since only the rendering path calls CanSave. Tables
        /// returned by GetOldProject, UpFinish and GetCurProject therefore include edit and delete
        /// links.
        /// </summary>
        public bool canSave = true;
        public bool isAdmin = false;
        public string jumptype = "";

        /// <summary>
        /// Runs before Page_Load. A request counts as unidentified when it has no WEBUserID and
        /// lacks either jumptype "web" or a UserID.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];

            if (!string.IsNullOrEmpty(Request.QueryString["jumptype"]))
            {
                // Page_Load reads jumptype to pick which session key becomes MyID.
                jumptype = Request.QueryString["jumptype"].ToString();
            }

            // For non-save requests, base.OnInit is called only when the request is unidentified;
            // otherwise it is skipped.
            if (method != "save")
            {
                if (Session["WEBUserID"] == null && (jumptype != "web" || Session["UserID"] == null))
                {
                    base.OnInit(e);
                }
            }
            else
            {
                // An unidentified save gets JSON code 444 and the response ends.
                if (Session["WEBUserID"] == null && (jumptype != "web" || Session["UserID"] == null))
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { code = 444, msg = -1 }));
                    Response.End();
                }
            }
        }

        /// <summary>
        /// With an admin session, returns the Modify right of Authorization("107515"). Otherwise
        /// returns false for status "2", "3" or "5", or when there is no web user.
        /// </summary>
        private bool CanSave(DataRow row)
        {
            if (Session["UserID"] != null)
            {
                COSystemLib.Base.Authorization sqlAuth = new COSystemLib.Base.Authorization("107515");
                return sqlAuth.Modify;
            }
            else {
                string status = COSystemLib.Base.PublicFuction.CNullToStr(row["status"]);
                return status != "2" && status != "3" && status != "5" && Session["WEBUserID"] != null;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string MyID = string.Empty;
            string method = Request.QueryString["method"];
            string id = Request.QueryString["id"];
            string developId = Request.QueryString["developId"];
            string value = Request.QueryString["value"];
            string IsApplyGood = Request.QueryString["IsApplyGood"];

            if (jumptype == "web")
            {
                // jumptype "web" expects Session["UserID"]; ToString throws if it is absent.
                MyID = Session["UserID"].ToString();
            }
            else
            {
                MyID = PublicFuction.CNullToStr(Session["WEBUserID"]);
            }
            if (method == "save")
            {
                // Sends code 444 when no identity is found for the chosen key.
                if (string.IsNullOrEmpty(MyID))
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { code = 444, msg = "登入失效", output = "-1'" }));
                    Response.End();
                }
                // "id" comes from the query string and goes in first. A posted field also named
                // "id" makes Dictionary.Add throw on the duplicate key.
                Dictionary<string, string> form = new Dictionary<string, string>();
                form.Add("id", id);
                foreach (string o in Request.Form.Keys)
                {
                    form.Add(o, Request.Form[o]);
                }
                string outputId = "";

                // Saving needs ownership of the posted developId. When id is non-empty, it also
                // needs ownership of the developer that existing project belongs to. Otherwise the
                // reply is code -1.
                ReturnCode rc = OwnsDeveloper(Request.Form["developId"]) && (string.IsNullOrEmpty(id) || OwnsDeveloper(developBll.GetProjectDevelopId(id))) ? developBll.GdSaveProjectItems(form, ref outputId) : new ReturnCode(-1, "无权操作该记录");

                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = rc.Code, msg = rc.Summary, output = outputId }));
                Response.End();
            }
            else if (method == "GetOldProject")
            {
                // A non-owner gets an empty response.
                if (!OwnsDeveloper(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                // The copy's result code is written directly before the table HTML, with no
                // separator between them.
                int code = developBll.CopyProject(MyID, developId, "1");
                string content = GetProjects(developId);

                Response.Clear();
                Response.Write(code + content);
                Response.End();
            }
            else if (method == "setapplygood")
            {
                // This branch writes nothing and does not end the response, so execution continues
                // into the rendering path below.
                if (!OwnsDeveloper(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                RegisterManager.Activity.CompanyDeveloperInfo developerInfo = new RegisterManager.Activity.CompanyDeveloperInfo();
                COSystemLib.Base.ReturnCode retCode = developerInfo.SetApplygood(value, developId);
                //调用更新信息数量
                developerInfo.UpdateNumArea(retCode, developId); 
            }
            else if (method == "UpFinish")
            {
                StringBuilder ret = new StringBuilder();
                // Error rows for MyID are numbered from 1, followed by "§" and the project table
                // for developId.
                DataTable table = developBll.GetProjectError(MyID);
                if (table != null)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        ret.Append("<tr><td>" + (i + 1) + "</td><td>" + table.Rows[i]["Content"] + "</td></tr>");
                    }
                }
                string content = GetProjects(developId);
                ret.Append("§" + content);

                Response.Clear();
                Response.Write(ret.ToString());
                Response.End();
            }
            else if (method == "GetCurProject")
            {
                string content = GetProjects(developId);

                Response.Clear();
                Response.Write(content);
                Response.End();
            }
            else if (method == "del")
            {
                // Either session key is accepted here, unlike save, which uses MyID.
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { code = 444, msg = "登入失效", output = "-1'" }));
                    Response.End();
                }
                // Ownership is resolved from the developer the project itself belongs to, not from
                // a developId in the query.
                ReturnCode rc = OwnsDeveloper(developBll.GetProjectDevelopId(id)) ? developBll.DelProject(id) : new ReturnCode(-1, "无权操作该记录");
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = rc.Code, msg = rc.Summary }));
                Response.End();
            }

            // Reached by plain loads and by setapplygood requests.
            proTable = developBll.GetProvinces();
            if (!string.IsNullOrEmpty(developId))
            {
                hidId.Value = developId;
                hidApplyGood.Value = IsApplyGood;
                //获取物业信息
                DataTable questTable = developBll.GetCompanyDeveloperInfoById(developId);
                // Two lookups: the developer row gives WebResourceActivityID, and
                // GetCompanyDeveloperInfo then supplies the row holding CreateUserID and the area
                // columns.
                if (questTable != null && questTable.Rows != null && questTable.Rows.Count > 0)
                {
                    //物业总体情况
                    questTable = developBll.GetCompanyDeveloperInfo(PublicFuction.CNullToStr(questTable.Rows[0]["WebResourceActivityID"]));
                    // Assumes the second lookup returns at least one row.
                    DataRow questRow = questTable.Rows[0];
                    //不是管理员
                    if (Session["WEBUserID"] != null && Session["UserID"] == null && PublicFuction.CNullToStr(questRow["CreateUserID"]) != Session["WEBUserID"].ToString())
                    {
                        // Turns an ApplicationPath of "/" into "", so the target becomes
                        // "/TrainingReg" rather than "//TrainingReg"; "/app" becomes
                        // "/app/TrainingReg".
                        string applictPath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + applictPath + "/TrainingReg'");
                        Response.Write("</script>");
                        Response.End();
                    }
                    else
                    {
                        if (Session["UserID"] != null)
                        {
                            // Any request with an admin session is marked admin, even one that
                            // also has a web user.
                            isAdmin = true;
                        }
                        canSave = CanSave(questRow);
                    }
                    webResourceActivityID = PublicFuction.CNullToStr(questRow["WebResourceActivityID"]);
                    questTable = new WebResourceActivity().Get(PublicFuction.CNullToInt64(webResourceActivityID));
                    if (questTable != null && questTable.Rows != null && questTable.Rows.Count > 0)
                    {
                        resourceID = PublicFuction.CNullToStr(questTable.Rows[0]["ResourceID"]);
                    }
                    // Each area column appears in this exact order, so a value's position in the
                    // list identifies its column.
                    typeValueBuilder.AppendFormat("[{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}]",
                        PublicFuction.CNullToDec(questRow["MutipleFloorArea"]),//多层楼盘综合服务建筑面积
                        PublicFuction.CNullToDec(questRow["HighFloorArea"]),//高层楼盘综合服务建筑面积
                        PublicFuction.CNullToDec(questRow["OneFloorArea"]),//独栋楼盘综合服务建筑面积
                        PublicFuction.CNullToDec(questRow["OfficeArea"]),//政府机关日首面积
                        PublicFuction.CNullToDec(questRow["IndustryArea"]),//工业园区楼盘建筑面积
                        PublicFuction.CNullToDec(questRow["SchoolArea"]),//学校物业巡检服务面积
                        PublicFuction.CNullToDec(questRow["HospitalArea"]),//医院值班服务建筑面积
                        PublicFuction.CNullToDec(questRow["BusinessArea"]),//商场综合服务建筑面积
                        PublicFuction.CNullToDec(questRow["ArenaArea"]),//场馆综合服务面积
                        PublicFuction.CNullToDec(questRow["OtherArea"])//其他服务物业总面积
                        );
                }
                else
                {
                    string applictPath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                    Response.Write("<script type='text/javascript'>alert('活动不存在！');");
                    Response.Write("window.location='" + applictPath + "/TrainingReg'");
                    Response.Write("</script>");
                    Response.End();
                }
                itemsBuilder.Append(GetProjects(developId));
            }
        }


        /// <summary>
        /// Always true with an admin session. Otherwise it follows the developer to its activity
        /// row and compares CreateUserID with WEBUserID. It returns false when either lookup yields
        /// no row or there is no web user.
        /// </summary>
        private bool OwnsDeveloper(string developId)
        {
            if (Session["UserID"] != null) return true;
            DataTable t = developBll.GetCompanyDeveloperInfoById(developId);
            if (t == null || t.Rows == null || t.Rows.Count == 0) return false;
            t = developBll.GetCompanyDeveloperInfo(PublicFuction.CNullToStr(t.Rows[0]["WebResourceActivityID"]));
            return t != null && t.Rows != null && t.Rows.Count > 0 && Session["WEBUserID"] != null
                && PublicFuction.CNullToStr(t.Rows[0]["CreateUserID"]) == Session["WEBUserID"].ToString();
        }

        /// <summary>
        /// Each project row stores its property types as XML in SonProperty, one child element per
        /// type. The first child fills the project's main row, and each later child adds a row to
        /// the same tbody. rowspan equals the child count, so with 3 children the shared cells span
        /// 3 rows. Empty or invalid XML, no children, a missing attribute or a code outside a
        /// lookup list makes this throw.
        /// </summary>
        protected string GetProjects(string developId)
        {
            StringBuilder retBuilder = new StringBuilder();
            DataTable table = developBll.GetProjectsByDevelopId(developId);
            if (table != null && table.Rows != null && table.Rows.Count > 0)
            {
                // Numeric codes index these lists directly; index 0 is the empty label for code 0.
                List<string> proMain = new List<string>() { "", "住宅物业", "商写物业", "城市服务" };
                List<string> proSon = new List<string>() { "", "多层住宅物业", "高层住宅物业", "独立式住宅物业", "其他类型住宅物业", "工业园区物业", "学校物业", "医院物业", "写字楼物业", "商场物业", "酒店物业", "场馆物业", "公共交通物业", "其他类型商写物业", "城市环境卫生管理", "城市公共绿地养护", "市政基础设施养护", "城市市容市貌管理", "其他类型城市服务", "政府机关物业" };
                List<string> proType = new List<string>() { "", "全委", "顾问", "单项" };
                List<string> projcircs = new List<string>() { "", "未成立", "已成立", "筹备中" };
                // Numbering runs across all projects, starting at 1.
                int count1 = 1;
                foreach (DataRow dr in table.Rows)
                {
                    XElement root = XElement.Parse(PublicFuction.CNullToStr(dr["SonProperty"]));
                    IEnumerable<XElement> elements = root.Elements();
                    XElement headEle = elements.First();
                    retBuilder.AppendFormat(@"<tbody class='{0}'><tr>
                        <td class='sortNum' rowspan='{1}'>{2}</td>
                        <td rowspan='{1}'>{3}<br />{4}</td>
                        <td rowspan='{1}'>{5}</td>
                        <td rowspan='{1}'>{6}</td>
                        <td>{7}</td>
                        <td>{8}</td>
                        <td class='Center'>{9}</td>
                        <td rowspan='{1}'>{10}</td>
                        <td rowspan='{1}'>{11}</td>
                        <td rowspan='{1}'>{12}</td>
                        <td class='Center'>{13}</td>
                        <td class='Center'>{14}</td>
                        <td rowspan='{1}' class='Center'>{15}</td>
                        <td class='Center'>{16}</td>
                        <td class='Center'>{17}</td>
                        <td rowspan='{1}'>{18}</td>
                        </tr>",
                        Server.HtmlEncode(PublicFuction.CNullToStr(dr["ID"])),
                        elements.Count(),
                        count1++,
                        Server.HtmlEncode(PublicFuction.CNullToStr(dr["Province"])),
                        Server.HtmlEncode(PublicFuction.CNullToStr(dr["City"])),
                        PublicFuction.CNullToStr(dr["ProjectPosition"])=="1"?"是":"否",
                        Server.HtmlEncode(PublicFuction.CNullToStr(dr["ProjectName"])),
                        proMain[PublicFuction.CNullToInt(headEle.Attribute("LargePropertyType").Value)],
                        proSon[PublicFuction.CNullToInt(headEle.Attribute("PropertyType").Value)],
                        Server.HtmlEncode(headEle.Attribute("buildArea").Value),
                        Server.HtmlEncode(PublicFuction.CNullToStr(dr["ContractBeginDate"])),
                        Server.HtmlEncode(PublicFuction.CNullToStr(dr["ContractCloseDate"])),
                        proType[PublicFuction.CNullToInt(dr["ServiceType"])],
                        headEle.Attribute("CostStandard").Value,
                        headEle.Attribute("ContractCapital").Value,
                        Server.HtmlEncode(PublicFuction.CNullToStr(dr["EmployerNumber"])),
                        headEle.Attribute("HouseNumber").Value,
                        projcircs[PublicFuction.CNullToInt(headEle.Attribute("QwnersCommittee").Value)],
                        canSave ? "<a class='update' href='javascript:void(0);'>修改</a><a class='del' href='javascript:void(0);' style='float:none;margin-left:5px'>删除</a>" : "无"
                        );
                    // Starting at -1 makes the first child index 0, which is skipped because the
                    // header row already rendered it.
                    int i = -1;
                    foreach (XElement ele in elements)
                    {
                        i += 1;
                        if (i == 0) continue;
                        retBuilder.AppendFormat("<tr><td>{0}</td><td class='Center'>{1}</td><td class='Center'>{2}</td><td class='Center'>{3}</td><td class='Center'>{4}</td><td class='Center'>{5}</td><td class='Center'>{6}</td></tr>",
                            proMain[PublicFuction.CNullToInt(ele.Attribute("LargePropertyType").Value)],
                            proSon[PublicFuction.CNullToInt(ele.Attribute("PropertyType").Value)],
                            ele.Attribute("buildArea").Value,
                            ele.Attribute("CostStandard").Value,
                            ele.Attribute("ContractCapital").Value,
                            ele.Attribute("HouseNumber").Value,
                            projcircs[PublicFuction.CNullToInt(ele.Attribute("QwnersCommittee").Value)]
                            );
                    }
                    retBuilder.Append("</tbody>");
                }
            }
            return retBuilder.ToString();
        }
    }
}
