/*
 * Lists and edits the projects attached to a developer record, for a back-office session
 * ("UserID") or a web session ("WEBUserID"). Page_Load branches on the "method" query value. The
 * getCity, save, GetOldProject, UpFinish, GetCurProject and del branches write an AJAX reply and
 * end the response. The setapplygood branch does not end the response, so it continues into the
 * page-building code, as does a request with no method. That code fills the hidden fields,
 * canSave, isAdmin, typeValueBuilder and itemsBuilder for the markup to read. GetProjects renders
 * project rows as HTML; several branches reuse it, and it reads canSave, so CanSave must run
 * before it for the edit links to match the user's rights.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using COSystemLib;
using COSystemLib.Base;
using RegisterManager;
using System.Text;
using RegisterManager.Activity;
using System.Xml.Linq;
using Newtonsoft.Json;
using SelraTra.Common;



namespace SelraTra.SyriTo
{
    public class ProjectItems : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Set from the developId query value when the page state is built.
        /// </summary>
        protected HtmlInputHidden hidId;
        /// <summary>
        /// Set from the IsApplyGood query value alongside hidId.
        /// </summary>
        protected HtmlInputHidden hidApplyGood;
        private CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        /// <summary>
        /// Province list, loaded on every request that gets past the method branches.
        /// </summary>
        public DataTable proTable = null;
        /// <summary>
        /// Project table HTML from GetProjects for the page's initial render.
        /// </summary>
        public StringBuilder itemsBuilder = new StringBuilder();
        /// <summary>
        /// The ten area figures of the developer record, written as an array literal such as
        /// "[120.5,0,0,...]".
        /// </summary>
        public StringBuilder typeValueBuilder = new StringBuilder();
        public StringBuilder ErrorBuilder = new StringBuilder();
        /// <summary>
        /// Starts true and is replaced by CanSave only when the developer record is found;
        /// GetProjects uses it to choose between edit/delete links and "无".
        /// </summary>
        public bool canSave = true;
        public bool isAdmin = false;
        public string webResourceActivityID;
        public string resourceID;
        /// <summary>
        /// OnInit stores the query value only when it is non-empty; Page_Load later overwrites it
        /// with the raw query value, which may be null.
        /// </summary>
        public string jumptype = "";
        public string userID = "";
        /// <summary>
        /// For any method other than "save", base.OnInit runs only when there is no back-office
        /// session and not both jumptype "web" and a web session; a logged-in request skips it. For
        /// "save" with neither session and jumptype not "web", the request ends at once with JSON
        /// code 444.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];
            if (Request.QueryString["jumptype"] != null && Request.QueryString["jumptype"] != "")
            {
                jumptype = Request.QueryString["jumptype"];
            }
            if (method != "save")
            {
                if (Session["UserID"] == null && (jumptype != "web" || Session["WEBUserID"] == null))
                {
                    base.OnInit(e);
                }
            }
            else
            {
                if (Session["WEBUserID"] == null && Session["UserID"] == null && jumptype != "web")
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { code = 444, id = -1 }));
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Back-office users get the Modify flag of authorization "107515". Everyone else needs a
        /// web session and a record status other than "2", "3" or "5"; for example, status "3"
        /// returns false even with a web session.
        /// </summary>
        private bool CanSave(DataRow row)
        {
            if (Session["UserID"] != null)
            {
                COSystemLib.Base.Authorization authorization = new Authorization("107515");
                return authorization.Modify;
            }
            else
            {
                string status = PublicFuction.CNullToStr(row["status"]);
                return (status != "2" && status != "3" && status != "5" && Session["WEBUserID"] != null);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string method = Request.QueryString["method"];
            string id = Request.QueryString["id"];
            string developId = Request.QueryString["developId"];
            string value = Request.QueryString["value"];
            jumptype = Request.QueryString["jumptype"];
            // When both sessions exist, the web user id wins.
            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userID = Session["UserID"].ToString();
            }
            // Returns one option element per city of the posted province, with the same value and
            // text.
            if (method == "getCity")
            {
                string pName = Request.Form["pName"];
                DataTable cityTable = developBll.GetCitys(pName);
                StringBuilder citys = new StringBuilder("");
                if (cityTable != null && cityTable.Rows != null)
                {
                    foreach (DataRow dr in cityTable.Rows)
                    {
                        citys.AppendFormat("<option value='{0}'>{0}</option>", dr["City"]);
                    }
                }
                Response.Clear();
                Response.Write(citys.ToString());
                Response.End();
            }
            else if (method == "save")
            {
                // Both sessions empty means the login has expired; the reply carries code 444.
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { code = 444, message = "登入失效", dev = "-1'" }));
                    Response.End();
                }
                
                // The query "id" goes in first, followed by every posted form field; the form must
                // not post a field named "id", since Dictionary.Add throws on a duplicate key.
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("id", id);
                foreach (var key in Request.Form.Keys)
                {
                    dict.Add(key.ToString(), Request.Form[key.ToString()]);
                }
                string strFid = "";
                // The posted developId must belong to the current user; when id is non-empty (an
                // existing project), the developer owning that project must also belong to the
                // user. WhSaveProjectItems fills strFid through ref, and it is returned as "dev".
                ReturnCode rturn = developBll.IsMyDevelop(Request.Form["developId"]) && (string.IsNullOrEmpty(id) || developBll.IsMyDevelop(developBll.GetProjectDevelopId(id))) ? developBll.WhSaveProjectItems(dict, ref strFid) : new ReturnCode(-1, "无权操作该记录");
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = rturn.Code, message = rturn.Summary, dev = strFid }));
                Response.End();
            }
            else if (method == "GetOldProject")
            {
                // A developer that is not the user's gets an empty response.
                if (!developBll.IsMyDevelop(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                // The integer from CopyProject is written directly before the project HTML with no
                // separator, for example "1<tbody ...".
                int result = developBll.CopyProject(userID, developId, "1");
                string sb = GetProjects(developId);
                Response.Clear();
                Response.Write(result + sb);
                Response.End();
            }
            else if (method == "setapplygood")
            {
                if (!developBll.IsMyDevelop(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                // A fresh CompanyDeveloperInfo is used here, and the ReturnCode from SetApplygood
                // is passed on to WhUpdateNumArea with the same developId.
                CompanyDeveloperInfo bll = new CompanyDeveloperInfo();
                ReturnCode Rturn = bll.SetApplygood(value, developId);
                bll.WhUpdateNumArea(Rturn, developId);
            }
            else if (method == "UpFinish")
            {
                if (!developBll.IsMyDevelop(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                StringBuilder sb = new StringBuilder();
                // Each error row becomes a numbered table row, counting from 1.
                DataTable dtError = developBll.GetProjectError(userID);
                if (dtError != null)
                {
                    for (int i = 0; i < dtError.Rows.Count; i++)
                    {
                        sb.Append("<tr><td>" + (i + 1) + "</td><td>" + dtError.Rows[i]["Content"] + "</td></tr>");

                    }
                }
                ParameterList plist = new ParameterList();
                // int.Parse needs both ids to be numeric; an empty userID, as with no session,
                // throws FormatException.
                plist.addParameter("@UserID", System.Data.SqlDbType.Int, 8, int.Parse(userID));
                plist.addParameter("@developid", System.Data.SqlDbType.Int, 8, int.Parse(developId));
                COSystemLib.DataSource.RunProc("Register_CompanyProject_CopyUpProject", plist);
                string sb1 = GetProjects(developId);
                // "§" separates the error rows from the refreshed project list, e.g.
                // "<tr>...</tr>§<tbody ...>", so the client can split the two.
                sb.Append("§" + sb1);
                // The stored procedure's outcome is not read; UpdateNumArea is handed a ReturnCode
                // preset to Success.
                ReturnCode rturn = new ReturnCode();
                rturn.Code = ReturnCode.Success;
                developBll.UpdateNumArea(rturn, developId);
                Response.Clear();
                Response.Write(sb.ToString());
                Response.End();
            }
            else if (method == "GetCurProject")
            {
                // Returns only the project table HTML for the given developer.
                string sb1 = GetProjects(developId);
                Response.Clear();
                Response.Write(sb1);
                Response.End();
            }
            else if (method == "del")
            {
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { code = 444, message = "登入失效", dev = "-1'" }));
                    Response.End();
                }
                // Ownership is checked against the developer that owns the project id, not against
                // a developId from the query.
                ReturnCode rturn = developBll.IsMyDevelop(developBll.GetProjectDevelopId(id)) ? developBll.WhDelProject(id) : new ReturnCode(-1, "无权操作该记录");
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = rturn.Code, message = rturn.Summary }));
                Response.End();
            }
            // Reached by plain page loads and by setapplygood, because those branches do not end
            // the response.
            proTable = developBll.GetProvinces();
            string userdevelopId = Request.QueryString["developId"];
            string userIsApplyGood = Request.QueryString["IsApplyGood"];
            // Without a developId none of the page state below is built.
            if (!string.IsNullOrEmpty(userdevelopId))
            {
                hidId.Value = userdevelopId;
                hidApplyGood.Value = userIsApplyGood;
                DataTable dtInfo = developBll.GetCompanyDeveloperInfoById(userdevelopId);
                if (dtInfo != null && dtInfo.Rows != null && dtInfo.Rows.Count > 0)
                {
                    // The record is fetched again by its WebResourceActivityID, and dr is the
                    // first row of this second result.
                    dtInfo = developBll.GetCompanyDeveloperInfo(PublicFuction.CNullToStr(dtInfo.Rows[0]["WebResourceActivityID"]));
                    DataRow dr = dtInfo.Rows[0];
                    // A web-only user who did not create the record is shown an alert and sent
                    // back to TrainingReg.
                    if (Session["WEBUserID"] != null && Session["UserID"] == null && PublicFuction.CNullToStr(dr["CreateUserID"]) != Session["WEBUserID"].ToString())
                    {
                        // A root application path "/" becomes empty so the redirect reads
                        // "/TrainingReg" rather than "//TrainingReg".
                        string ApplicationPath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + ApplicationPath + "/TrainingReg'");
                        Response.Write("</script>");
                        Response.End();
                    }
                    else
                    {
                        // Any back-office session counts as admin.
                        if (Session["UserID"] != null)
                        {
                            this.isAdmin = true;
                        }
                        this.canSave = CanSave(dr);
                    }
                    webResourceActivityID = PublicFuction.CNullToStr(dr["WebResourceActivityID"]);
                    // The activity row is looked up by the record's WebResourceActivityID
                    // converted to Int64.
                    dtInfo = new RegisterManager.Activity.WebResourceActivity().Get(PublicFuction.CNullToInt64(webResourceActivityID));
                    if (dtInfo != null && dtInfo.Rows != null && dtInfo.Rows.Count > 0)
                    {
                        resourceID = PublicFuction.CNullToStr(dtInfo.Rows[0]["ResourceID"]);
                        string xsql = "  select CompanyProvince,CompanyCity from Register_companyMember where memberid=@MemberID";
                        ParameterList xplist = new ParameterList();
                        xplist.addParameter("@MemberID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(dtInfo.Rows[0]["MemberID"]));
                        DataTable dt1 = new DataTable();
                        DataSource.Query(xsql, xplist, dt1);
                    }
                    // The order of the array is fixed: multi-storey, high-rise, single-floor,
                    // office, industry, school, hospital, business, arena, other.
                    typeValueBuilder.AppendFormat("[{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}]",
                        PublicFuction.CNullToDec(dr["MutipleFloorArea"]),
                        PublicFuction.CNullToDec(dr["HighFloorArea"]),
                        PublicFuction.CNullToDec(dr["OneFloorArea"]),
                        PublicFuction.CNullToDec(dr["OfficeArea"]),
                        PublicFuction.CNullToDec(dr["IndustryArea"]),
                        PublicFuction.CNullToDec(dr["SchoolArea"]),
                        PublicFuction.CNullToDec(dr["HospitalArea"]),
                        PublicFuction.CNullToDec(dr["BusinessArea"]),
                        PublicFuction.CNullToDec(dr["ArenaArea"]),
                        PublicFuction.CNullToDec(dr["OtherArea"]));
                }
                else
                {
                    // No developer row for the given id: alert and redirect to TrainingReg.
                    string ApplicationPath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                    Response.Write("<script type='text/javascript'>alert('活动不存在！');");
                    Response.Write("window.location='" + ApplicationPath + "/TrainingReg'");
                    Response.Write("</script>");
                    Response.End();
                }
                // This runs after canSave is set, so the rendered links reflect the user's rights.
                itemsBuilder.Append(GetProjects(userdevelopId));
            }

        }

        /// <summary>
        /// Each project row becomes one tbody. The first child of its SonProperty XML fills the
        /// main row, whose shared cells span item.Count() rows, and each further child adds a short
        /// row with type, area, cost standard and house fold.
        /// </summary>
        protected string GetProjects(string developId)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dataTable = developBll.GetProjectsByDevelopId(developId);
            if (dataTable != null && dataTable.Rows != null && dataTable.Rows.Count > 0)
            {
                // Index 0 of each list is empty, so stored codes start at 1; PropertyType "2" maps
                // to "高层住宅". A code past the end of a list throws ArgumentOutOfRangeException.
                List<string> proTyps = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
                List<string> costTypes = new List<string>() { "", "包干制", "酬金制" };
                List<string> ownerCommitTypes = new List<string>() { "", "未成立", "已成立", "筹备中" };

                int index = 1;
                foreach (DataRow dr in dataTable.Rows)
                {
                    var year = PublicFuction.CNullToStr(dr["RewardInfoYear"]);
                    #region 组成property
                    // SonProperty must parse as XML with at least one child element; First throws
                    // InvalidOperationException when there is none.
                    XElement xe = XElement.Parse(PublicFuction.CNullToStr(dr["SonProperty"]));
                    IEnumerable<XElement> item = xe.Elements();
                    XElement firstElement = item.First();  //原type
                    #endregion
                    // {14} is the rowspan (the child count), {15} puts the project ID in the tbody
                    // class for client-side lookup, {16} is the running number, {17} the year with
                    // "年", {19} the action links and {20} the developer name. Area and cost
                    // standard are formatted to two decimals, e.g. 1234.5 becomes "1234.50".
                    sb.AppendFormat(@"<tbody class='{15}'><tr><td class='sortNum' rowspan='{14}'>{16}</td><td rowspan='{14}'>{0}<br />{1}</td><td rowspan='{14}'>{2}</td><td>{3}</td><td name='buildArea' class='Center'>{4}</td><td rowspan='{14}'>{5}</td><td rowspan='{14}'>{20}</td><td rowspan='{14}'>{6}</td>
                        <td class='Center'>{7}</td><td rowspan='{14}' class='Center'>{8}</td><td class='Center'>{9}</td><td rowspan='{14}'>{11}</td><td rowspan='{14}'>{12}</td>
                        <td rowspan='{14}'>{17}{13}</td><td rowspan='{14}'>
                          {19} </td></tr>",
                             Server.HtmlEncode(PublicFuction.CNullToStr(dr["Province"])),
                              Server.HtmlEncode(PublicFuction.CNullToStr(dr["City"])),
                              Server.HtmlEncode(PublicFuction.CNullToStr(dr["ProjectName"])),
                              proTyps[PublicFuction.CNullToInt(firstElement.Attribute("PropertyType").Value)],
                              Convert.ToDouble(firstElement.Attribute("buildArea").Value).ToString("f2"),
                              Server.HtmlEncode(PublicFuction.CNullToStr(dr["ContractCloseDate"])),
                              Server.HtmlEncode(PublicFuction.CNullToStr(dr["ProjectPerson"])),
                              (Convert.ToDouble(firstElement.Attribute("CostStandard").Value).ToString("f2")),
                              Server.HtmlEncode(PublicFuction.CNullToStr(dr["CostPercent"])),
                              firstElement.Attribute("HouseFold") != null ? firstElement.Attribute("HouseFold").Value : "",
                              firstElement.Attribute("HouseFold") != null ? firstElement.Attribute("HouseFold").Value : "",
                              costTypes[PublicFuction.CNullToInt(dr["CostType"])],
                              ownerCommitTypes[PublicFuction.CNullToInt(dr["QwnersCommittee"])],
                              Server.HtmlEncode(PublicFuction.CNullToStr(dr["RewardInfo"])),
                              item.Count(),
                              PublicFuction.CNullToStr(dr["ID"]),
                              index++,
                              !string.IsNullOrEmpty(year) ? year + "年" : "",
                              firstElement.Attribute("AdjustRemark") != null ? firstElement.Attribute("AdjustRemark").Value : "",
                              canSave ? "<a class='update' href='javascript:void(0);'>修改</a>&nbsp;<a class='del' href='javascript:void(0);'>删除</a>" : "无",
                              Server.HtmlEncode(PublicFuction.CNullToStr(dr["DevelopName"])));
                    // The first child was already written in the main row, so it is skipped. The
                    // other children print their raw attribute text, without the two-decimal
                    // formatting.
                    int itemindex = -1;
                    foreach (var i in item)
                    {
                        itemindex += 1;
                        if (itemindex == 0)
                        {
                            continue;
                        }

                        sb.AppendFormat(@"<tr><td>{0}</td><td name='buildArea' class='Center'>{1}</td><td class='Center'>{2}</td><td class='Center'>{3}</td></tr>",
                            proTyps[PublicFuction.CNullToInt(i.Attribute("PropertyType").Value)],
                            i.Attribute("buildArea").Value,
                            i.Attribute("CostStandard").Value,
                            i.Attribute("HouseFold") != null ? i.Attribute("HouseFold").Value : "",
                            i.Attribute("HouseFold") != null ? i.Attribute("HouseFold").Value : "");

                    }
                    // Closes the tbody, so each project and its extra rows stay grouped for
                    // sorting and row lookup.
                    sb.Append("</tbody>");
                }
            }
            return sb.ToString();
        }
    }
}
