/*
 * Serves a page that lists the project records of one developer entry, and answers AJAX calls
 * picked by the "method" query value: city options, saving, copying, flag updates, refreshing and
 * deleting records. OnInit settles userID and jumptype and decides whether base initialisation
 * runs. Page_Load then sends each AJAX branch to its own response, which Response.End stops. On an
 * ordinary load it checks that the current user owns the entry, sets canSave and the area values,
 * and renders the table. GetProjects builds the table HTML from each record's SonProperty XML and
 * reads the shared canSave flag, so canSave must be set before the page-level call.
 */
using COSystemLib.Base;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using SelraTra.Common;

namespace SelraTra.Review
{
    /// <summary>
    /// 企业资质，项目档案
    /// </summary>
    public class ProjectItems : BasePage
    {
        /// <summary>
        /// One instance shared by every branch and by GetProjects; the setapplygood branch creates
        /// its own second instance.
        /// </summary>
        private RegisterManager.Activity.CompanyDeveloperInfo developBll = new RegisterManager.Activity.CompanyDeveloperInfo();
        /// <summary>
        /// Filled with province rows only when no AJAX branch has ended the response first.
        /// </summary>
        public DataTable proTable = null;
        /// <summary>
        /// Receives the project table HTML only when the query carries a developId whose entry was
        /// found.
        /// </summary>
        public StringBuilder itemsBuilder = new StringBuilder();
        /// <summary>
        /// Receives ten decimal area values in a fixed column order, written like
        /// "[0,1200.5,0,0,0,0,0,0,0,0]".
        /// </summary>
        public StringBuilder typeValueBuilder = new StringBuilder();
        public StringBuilder ErrorBuilder = new StringBuilder();
        public string jumptype = "";
        /// <summary>
        /// Starts true and is changed only on a full page load with a found entry, so GetProjects
        /// calls made from AJAX branches see true and emit edit and delete links.
        /// </summary>
        public bool canSave = true;
        /// <summary>
        /// Set to true on a full page load when a back-office UserID session exists.
        /// </summary>
        public bool isAdmin = false;
        /// <summary>
        /// The WEBUserID session value wins over UserID when both exist.
        /// </summary>
        public string userID = "";
        public string webResourceActivityID;
        public string resourceID;
        /// <summary>
        /// These hidden inputs carry the developId and IsApplyGood query values back to the page.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidId;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidApplyGood;
        /// <summary>
        /// 验证是否登录。
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];
            // Same precedence as in Page_Load: the web session first, then the back-office
            // session.
            if (Session["WEBUserID"] != null) userID = Session["WEBUserID"].ToString();
            else if (Session["UserID"] != null) userID = Session["UserID"].ToString();
            // jumptype changes only for a non-empty value here, while Page_Load later overwrites
            // it even with null.
            if (Request.QueryString["jumptype"] != null && Request.QueryString["jumptype"] != "")
            {
                jumptype = Request.QueryString["jumptype"];
            }
            // Base initialisation runs only when there is no back-office session and the request
            // is not a web jump with a web session; for example, jumptype "web" with WEBUserID set
            // skips it.
            if (method != "save")
            {
                if (Session["UserID"] == null && (jumptype != "web" || Session["WEBUserID"] == null))
                {
                    base.OnInit(e);
                }
            }
            else
            {
                // A save with no session at all and no web jump gets a Code 444 JSON reply. A
                // web-jump save without a session falls through to the login check in Page_Load.
                if (Session["WEBUserID"] == null && Session["UserID"] == null && jumptype != "web")
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { Code = 444, Summary = -1 }));
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Back-office users get the Modify right of the Authorization built with the given code.
        /// Web users may save only with a web session and a status other than "2", "3" or "5"; for
        /// example, status "3" returns false.
        /// </summary>
        private bool CanSave(DataRow row)
        {
            if (Session["UserID"] != null)
            {
                Authorization auth = new Authorization("107515");
                return auth.Modify;
            }
            else
            {
                string statu = PublicFuction.CNullToStr(row["status"]);
                return statu != "2" && statu != "3" && statu != "5" && Session["WEBUserID"] != null;
            }
        }


        protected void Page_Load(object sender, EventArgs e)
        {
            string method = Request.QueryString["method"];
            string id = Request.QueryString["id"];
            string developId = Request.QueryString["developId"];
            string applyGoodValue = Request.QueryString["value"];

            // Unlike OnInit, this assignment is unconditional, so jumptype becomes null when the
            // query lacks it.
            jumptype = Request.QueryString["jumptype"];
            if (Session["WEBUserID"] != null) userID = Session["WEBUserID"].ToString();
            else if (Session["UserID"] != null) userID = Session["UserID"].ToString();

            #region ajax请求处理部分

            // Returns a bare list of option tags, using each City value as both value and text.
            // The reply is empty when the lookup gives no rows.
            if (method == "getCity")
            {
                string pName = Request.Form["pName"];
                DataTable tableData = developBll.GetCitys(pName);
                StringBuilder options = new StringBuilder("");
                if (tableData != null && tableData.Rows != null)
                {
                    foreach (DataRow tableRow in tableData.Rows)
                    {
                        options.AppendFormat("<option value='{0}'>{0}</option>", tableRow["City"]);
                    }
                }

                Response.Clear();
                Response.Write(options.ToString());
                Response.End();
            }
            else if (method == "save")
            {
                // Response.End stops the request here, so the later save logic never runs without
                // a session.
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { Code = 444, Summary = "登入失效", Id = "-1'" }));
                    Response.End();
                }


                // The query id goes in first. A posted form field also named "id" would make
                // Dictionary.Add throw on the duplicate key.
                Dictionary<string, string> items = new Dictionary<string, string>();
                items.Add("id", id);
                foreach (string key in Request.Form.Keys)
                {
                    items.Add(key, Request.Form[key]);
                }
                string rtnMsg = "";
                // The posted developId must belong to the current user. For an existing record
                // (non-empty id), the record's own developer must also belong to them. Otherwise a
                // -1 code is returned and nothing is saved. rtnMsg is sent back as Id.
                ReturnCode rtn = developBll.IsMyDevelop(Request.Form["developId"]) && (string.IsNullOrEmpty(id) || developBll.IsMyDevelop(developBll.GetProjectDevelopId(id))) ? developBll.SaveProjectItems(items, ref rtnMsg) : new ReturnCode(-1, "无权操作该记录");
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { Code = rtn.Code, Summary = rtn.Summary, Id = rtnMsg }));
                Response.End();
            }
            else if (method == "GetOldProject")
            {
                // A caller who does not own the entry gets an empty response body.
                if (!developBll.IsMyDevelop(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                int tmpReturn = developBll.CopyProject(userID, developId, "1");
                string newProject = GetProjects(developId);
                Response.Clear();
                // The CopyProject result is written directly in front of the table HTML with no
                // separator between them.
                Response.Write(tmpReturn + newProject);
                Response.End();
            }
            else if (method == "setapplygood")
            {
                // This branch writes no reply of its own. After UpdateNumArea, execution continues
                // into the full-page section below, which uses the same developId query value.
                if (!developBll.IsMyDevelop(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                RegisterManager.Activity.CompanyDeveloperInfo bll = new RegisterManager.Activity.CompanyDeveloperInfo();
                ReturnCode rtn = bll.SetApplygood(applyGoodValue, developId);
                // UpdateNumArea receives the ReturnCode produced by SetApplygood for the same
                // developer entry.
                bll.UpdateNumArea(rtn, developId);
            }
            else if (method == "UpFinish")
            {
                if (!developBll.IsMyDevelop(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                #region 获取存储过程返回的错误日志，并拼接成table标签内容
                StringBuilder builder = new StringBuilder();

                // The error log is read before the stored procedure runs, so it reflects the state
                // before this copy. Rows are numbered from 1.
                DataTable tableError = developBll.GetProjectError(userID);
                if (tableError != null)
                {
                    for (int i = 0; i < tableError.Rows.Count; i++)
                    {
                        builder.Append("<tr><td>" + (i + 1) + "</td><td>" + tableError.Rows[i]["Content"] + "</td></tr>");
                    }
                }
                #endregion

                #region 执行存储过程更新，并获取能显示的项目档案信息

                ParameterList parmas = new ParameterList();
                // int.Parse throws a FormatException when userID or developId is empty or not
                // numeric, before the procedure runs.
                parmas.addParameter("@UserID", System.Data.SqlDbType.Int, 8, int.Parse(userID));
                parmas.addParameter("@developid", System.Data.SqlDbType.Int, 8, int.Parse(developId));

                COSystemLib.DataSource.RunProc("Register_CompanyProject_CopyUpProject", parmas);

                // The table is rebuilt after the procedure, so it shows the records as updated.
                string tmpData = GetProjects(developId);
                //拼接html标签。
                builder.Append("§" + tmpData); 
                #endregion
                // The reply is the error rows, then "§", then the table, such as
                // "<tr>…</tr>§<tbody …>"; with no errors it starts with "§".
                Response.Clear();
                Response.Write(builder.ToString());
                Response.End();
            }
            else if (method == "GetCurProject")
            {
                // Returns the current table HTML for the given developId, or an empty string when
                // it has no records.
                string tmpData = GetProjects(developId);
                Response.Clear();
                Response.Write(tmpData);
                Response.End();

            }
            else if (method == "del")
            {
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { Code = 444, Summary = "登入失效", Id = "-1'" }));
                    Response.End();
                }
                // Ownership is checked through the developer entry the record belongs to, taken
                // from the record id.
                ReturnCode rtn = developBll.IsMyDevelop(developBll.GetProjectDevelopId(id)) ? developBll.DelProject(id) : new ReturnCode(-1, "无权操作该记录");
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { Code = rtn.Code, Summary = rtn.Summary }));
                Response.End();
            }
            #endregion
            #region 默认条件
            //从development视图读取省份放到省份的select中

            proTable = developBll.GetProvinces();


            // This section runs on ordinary loads and also after setapplygood, because that branch
            // does not end the response.
            string strDevelopId = Request.QueryString["developId"];
            string applyGood = Request.QueryString["IsApplyGood"];
            if (!string.IsNullOrEmpty(strDevelopId))
            {
                hidId.Value = strDevelopId;
                hidApplyGood.Value = applyGood;



                #region 验证是否登录，是否有数据。

                // The entry is first found by id, then reloaded by its WebResourceActivityID, and
                // row is the first row of that second result.
                DataTable devData = developBll.GetCompanyDeveloperInfoById(strDevelopId);
                if (devData != null && devData.Rows != null && devData.Rows.Count > 0)
                {
                    devData = developBll.GetCompanyDeveloperInfo(PublicFuction.CNullToStr(devData.Rows[0]["WebResourceActivityID"]));
                    DataRow row = devData.Rows[0];
                    // A web user who did not create the entry is alerted and redirected. A
                    // back-office session skips this ownership check.
                    if (Session["WEBUserID"] != null && Session["UserID"]==null && PublicFuction.CNullToStr(row["CreateUserID"]) != Session["WEBUserID"].ToString())
                    {
                        // At the application root the prefix is empty, so the redirect becomes
                        // "/TrainingReg" rather than "//TrainingReg".
                        string AppPath = (Request.ApplicationPath == "/") ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + AppPath + "/TrainingReg'");
                        Response.Write("</script>");
                        Response.End();
                    }
                    else
                    {
                        if (Session["UserID"] != null)
                        {
                            isAdmin = true;
                        }

                        // canSave must be computed here, before the GetProjects call below,
                        // because that call decides from it whether edit and delete links appear.
                        canSave = CanSave(row);
                    }

                    webResourceActivityID = PublicFuction.CNullToStr(row["WebResourceActivityID"]);
                    // devData is reused for the activity lookup. resourceID stays null when that
                    // lookup returns no rows.
                    devData = new RegisterManager.Activity.WebResourceActivity().Get(PublicFuction.CNullToInt64(webResourceActivityID));
                    if (devData != null && devData.Rows != null && devData.Rows.Count > 0)
                    {
                        resourceID = PublicFuction.CNullToStr(devData.Rows[0]["ResourceID"]);
                    }

                    // The ten area columns are read in this fixed order, so the array position
                    // identifies the property type.
                    typeValueBuilder.AppendFormat("[{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}]",
                        PublicFuction.CNullToDec(row["MutipleFloorArea"]),
                        PublicFuction.CNullToDec(row["HighFloorArea"]),
                        PublicFuction.CNullToDec(row["OneFloorArea"]),
                        PublicFuction.CNullToDec(row["OfficeArea"]),
                        PublicFuction.CNullToDec(row["IndustryArea"]),
                        PublicFuction.CNullToDec(row["SchoolArea"]),
                        PublicFuction.CNullToDec(row["HospitalArea"]),
                        PublicFuction.CNullToDec(row["BusinessArea"]),
                        PublicFuction.CNullToDec(row["ArenaArea"]),
                        PublicFuction.CNullToDec(row["OtherArea"]));
                }
                else
                {
                    // When no entry matches the developId, the user gets an alert and a redirect
                    // instead of a table.
                    string AppPath = (Request.ApplicationPath == "/") ? "" : Request.ApplicationPath;
                    Response.Write("<script type='text/javascript'>alert('活动不存在！');");
                    Response.Write("window.location='" + AppPath + "/TrainingReg'");
                    Response.Write("</script>");
                    Response.End();
                }
                #endregion
                // The table is built only after canSave and the ownership checks above.
                itemsBuilder.Append(GetProjects(strDevelopId));
            }
            #endregion
        }

        /// <summary>
        /// Emits one tbody per record, with the record ID as its class. The first row holds the
        /// record-wide cells, each spanning as many rows as the record has property elements. Each
        /// further property element adds a four-cell row. With no records the result is an empty
        /// string.
        /// </summary>
        protected string GetProjects(string developId)
        {
            StringBuilder builder = new StringBuilder();
            DataTable tableData = developBll.GetProjectsByDevelopId(developId);
            if (tableData != null && tableData.Rows != null && tableData.Rows.Count > 0)
            {
                // Stored codes index these lists directly. Index 0 renders as empty, and a code
                // past the end throws ArgumentOutOfRangeException.
                List<string> propertyTypeList = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "写字楼", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业", "大厦", "酒店", "政府办公楼", "码头" };
                List<string> costTypeList = new List<string>() { "", "包干制", "酬金制" };
                List<string> QwnersCommitteeList = new List<string>() { "", "未成立", "已成立", "筹备中" };
                // The row number shown in the first column is 1-based and follows the order of the
                // query result.
                int sortNum = 1;
                foreach (DataRow tableRow in tableData.Rows)
                {
                    string rewardInfoYear = PublicFuction.CNullToStr(tableRow["RewardInfoYear"]);
                    // SonProperty must hold well-formed XML whose root has at least one child
                    // element. XElement.Parse throws on invalid text, and First throws when there
                    // are no children.
                    XElement rootProperty = XElement.Parse(PublicFuction.CNullToStr(tableRow["SonProperty"]));
                    IEnumerable<XElement> propertyElements = rootProperty.Elements();
                    XElement firstProperty = propertyElements.First();
                    // {14} is the rowspan taken from the property count. {16} is the running row
                    // number. {17} is the reward year followed by "调整" when that year is present.
                    // The three data attributes are attribute-encoded.
                    builder.AppendFormat(@"<tbody class='{15}' data-ProjectOrigin='{23}' data-ProjectFinishYear='{24}' data-ElectricLoss='{25}'><tr>
                        <td class='sortNum' rowspan='{14}'>{16}</td>
                        <td rowspan='{14}'>{0}<br />{1}</td>
                        <td rowspan='{14}'>{2}</td>
                        <td>{3}</td><td  class='Center'>{4}</td>
                        <td rowspan='{14}'>{21}</td>
                        <td rowspan='{14}'>{5}</td>
                        <td rowspan='{14}'>{20}</td>
                        <td rowspan='{14}'>{6}</td>
                        <td class='Center'>{7}</td>
                        <td rowspan='{14}' class='Center'>{8}</td>
                        <td class='Center'>{22}</td>
                        <td class='Center'>{9}</td>
                        <td rowspan='{14}'>{11}</td>
                        <td rowspan='{14}'>{12}</td>
                        <td rowspan='{14}'>{17}{13}</td>
                        <td rowspan='{14}'>{19} </td></tr>", Server.HtmlEncode(PublicFuction.CNullToStr(tableRow["Province"])), Server.HtmlEncode(PublicFuction.CNullToStr(tableRow["City"])),
                         Server.HtmlEncode(PublicFuction.CNullToStr(tableRow["ProjectName"])), propertyTypeList[PublicFuction.CNullToInt(firstProperty.Attribute("PropertyType").Value)],
                         firstProperty.Attribute("buildArea").Value, Server.HtmlEncode(PublicFuction.CNullToStr(tableRow["ContractCloseDate"]))
                         , Server.HtmlEncode(PublicFuction.CNullToStr(tableRow["ProjectPerson"]))
                         , firstProperty.Attribute("CostStandard").Value,
                         Server.HtmlEncode(PublicFuction.CNullToStr(tableRow["CostPercent"])),
                          firstProperty.Attribute("HouseFold") != null ? firstProperty.Attribute("HouseFold").Value : "",
                          firstProperty.Attribute("HouseFold") != null ? firstProperty.Attribute("HouseFold").Value : "",
                         costTypeList[PublicFuction.CNullToInt(tableRow["CostType"])],
                         QwnersCommitteeList[PublicFuction.CNullToInt(tableRow["QwnersCommittee"])],
                         Server.HtmlEncode(PublicFuction.CNullToStr(tableRow["RewardInfo"])), propertyElements.Count(),
                         PublicFuction.CNullToStr(tableRow["ID"]), (sortNum++)
                         , (!string.IsNullOrEmpty(rewardInfoYear) ? rewardInfoYear + "调整" : "")
                         ,
                         firstProperty.Attribute("AdjustRemark") != null ? firstProperty.Attribute("AdjustRemark").Value : "",
                         canSave ? "<a class='update' href='javascript:void(0);'>修改</a>&nbsp;<a class='del' href='javascript:void(0);'>删除</a>" : "无",
                         Server.HtmlEncode(PublicFuction.CNullToStr(tableRow["DevelopName"])),
                         Server.HtmlEncode(PublicFuction.CNullToStr(tableRow["ContractBeginDate"]))
                         ,
                         string.IsNullOrEmpty(PublicFuction.CNullToStr(tableRow["PropAdjustYear"])) ? "" : (PublicFuction.CNullToStr(tableRow["PropAdjustYear"]) +
                         "年" + PublicFuction.CNullToStr(tableRow["PropAdjustCost"])),
                         System.Web.HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(tableRow["ProjectOrigin"])),
                         System.Web.HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(tableRow["ProjectFinishYear"])),
                         System.Web.HttpUtility.HtmlAttributeEncode(firstProperty.Attribute("ElectricLoss") != null ? firstProperty.Attribute("ElectricLoss").Value : ""));
                    // The first property element is skipped because the first row above already
                    // rendered it. For example, three properties give rowspan 3 plus two extra
                    // rows.
                    int index = -1;
                    foreach (XElement propertyElement in propertyElements)
                    {
                        ++index;
                        if (index == 0)
                        {
                            continue;
                        }
                        builder.AppendFormat("<tr><td>{0}</td><td class='Center'>{1}</td><td class='Center'>{2}</td><td class='Center'>{3}</td></tr>",
                            propertyTypeList[PublicFuction.CNullToInt(propertyElement.Attribute("PropertyType").Value)], propertyElement.Attribute("buildArea").Value
                           , propertyElement.Attribute("CostStandard").Value, propertyElement.Attribute("HouseFold") != null ? propertyElement.Attribute("HouseFold").Value : "",
                           propertyElement.Attribute("HouseFold") != null ? propertyElement.Attribute("HouseFold").Value : "");
                    }
                    // Each record's tbody is closed after all of its property rows.
                    builder.Append("</tbody>");
                }
            }
            return builder.ToString();
        }

    }
}
