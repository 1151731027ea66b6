/*
 * Serves a page that lists the project items of one developer record, and answers request kinds
 * chosen by the method query parameter. OnInit checks the session before anything loads. Page_Load
 * either answers getCity, save or del and ends the response with an HTML fragment or JSON, or goes
 * on to build the page. CanOperateDeveloper ties a web user without an admin session to the
 * activity record that user created, and CanSave decides whether edit and delete links appear. The
 * page build fills proTable, typeValueBuilder and itemsBuilder for the markup to emit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Text;
using System.Xml.Linq;
using COSystemLib.Base;
using Newtonsoft.Json;
using RegisterManager.Activity;
using RegisterManager;
namespace SelraTra.Activity
{
    public partial class ProjectItemsSecond : SelraTra.Common.BasePage
    {
        /// <summary>
        /// One data-access object shared by the permission checks and every request branch below.
        /// </summary>
        private CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        protected DataTable proTable = null;
        /// <summary>
        /// Gets one tbody per project. It is filled only when developId is given and the developer
        /// has projects.
        /// </summary>
        protected StringBuilder itemsBuilder = new StringBuilder();
        /// <summary>
        /// Holds the ten area columns of the activity record as a bracketed, comma-separated list,
        /// in the fixed order written in Page_Load.
        /// </summary>
        protected StringBuilder typeValueBuilder = new StringBuilder();
        /// <summary>
        /// Starts true and is replaced by CanSave only when the record is found and the viewer
        /// passes the ownership check. Each project row shows edit and delete links only while it
        /// is true.
        /// </summary>
        protected bool canSave = true;
        /// <summary>
        /// Set true only when an admin session (UserID) exists.
        /// </summary>
        protected bool isAdmin = false;
        protected string jumptype = "";
        protected string webResourceActivityID;
        protected string resourceID;
        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];
            if (Request.QueryString["jumptype"] != null && Request.QueryString["jumptype"] != "")
            {
                jumptype = Request.QueryString["jumptype"];
            }
            else
            {
                jumptype = "";
            }
            if (method != "save")
            {
                if (Session["UserID"] == null && (jumptype != "web" || Session["WEBUserID"] == null))
                    base.OnInit(e);
            }
            else
            {
                // A save with neither session is rejected here with JSON type 444 unless jumptype
                // is web. Response.End stops the request, so Page_Load never runs.
                if (Session["WEBUserID"] == null && Session["UserID"] == null && jumptype != "web")
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { type = 444, message = -1 })); Response.End();
                }
            }
        }

        /// <summary>
        /// Decides whether the current viewer may edit the projects of the given activity row.
        /// </summary>
        private bool CanSave(DataRow row)
        {
            // For an admin session the answer comes only from the Modify flag of the Authorization
            // object, and the row status is ignored.
            if (Session["UserID"] != null)
            {
                COSystemLib.Base.Authorization author = new COSystemLib.Base.Authorization("107515");
                return author.Modify;
            }
            string status = COSystemLib.Base.PublicFuction.CNullToStr(row["status"]);
            // A web user may edit unless the status is 2, 3 or 5. For example, status "1" with a
            // web session gives true, and status "3" gives false.
            return status != "2" && status != "3" && status != "5" && Session["WEBUserID"] != null;
        }

        /// <summary>
        /// Admins may operate any developer. A web user may operate one only if the activity record
        /// behind that developer was created by the same WEBUserID.
        /// </summary>
        private bool CanOperateDeveloper(string developId)
        {
            if (Session["UserID"] != null)
                return true;
            if (Session["WEBUserID"] == null || string.IsNullOrEmpty(developId))
                return false;
            // Two lookups: the developer row by id gives the WebResourceActivityID, and that id
            // gives the activity row whose CreateUserID is compared. Any empty result denies
            // access.
            var ds = developBll.GetCompanyDeveloperInfoById(developId);
            if (ds == null || ds.Rows == null || ds.Rows.Count == 0)
                return false;
            ds = developBll.GetCompanyDeveloperInfo(PublicFuction.CNullToStr(ds.Rows[0]["WebResourceActivityID"]));
            return ds != null && ds.Rows != null && ds.Rows.Count > 0
                && PublicFuction.CNullToStr(ds.Rows[0]["CreateUserID"]) == Session["WEBUserID"].ToString();
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            string method = Request.QueryString["method"];
            string sId = Request.QueryString["id"];
            string developId = Request.QueryString["developId"];
            string value = Request.QueryString["value"];
            jumptype = Request.QueryString["jumptype"];
            // Returns the option tags for the cities of the posted province name pName. An empty
            // or null table gives an empty body.
            if (method == "getCity")
            {
                string pName = Request.Form["pName"];
                DataTable citys = developBll.GetCitys(pName);
                StringBuilder sb = new StringBuilder("");
                if (citys != null && citys.Rows != null)
                {
                    foreach (DataRow row in citys.Rows)
                    {
                        // Each city name serves as both the option value and its text.
                        sb.AppendFormat("<option value='{0}'>{0}</option>", row["City"]);
                    }
                }
                Response.Clear();
                Response.Write(sb.ToString());
                // Response.End stops the rest of Page_Load, so the page itself is not rendered for
                // this request.
                Response.End();
            }
            else if (method == "save")
            {
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { type = 444, message = "登入失效", data = "-1'" }));
                    Response.End();
                }
                // The query-string id is added first, so a posted form field also named id would
                // make Dictionary.Add throw ArgumentException.
                var dict = new Dictionary<string, string>();
                dict.Add("id", sId);
                foreach (string key in Request.Form.Keys)
                {
                    dict.Add(key, Request.Form[key]);

                }
                string returnId = "";
                // Saving needs rights on the developer named in the posted developId. For an
                // update, where sId is not empty, it also needs rights on the developer that owns
                // the existing project. Otherwise ReturnCode -1 is sent, nothing is saved and
                // returnId stays "".
                var result = CanOperateDeveloper(Request.Form["developId"]) && (string.IsNullOrEmpty(sId) || CanOperateDeveloper(developBll.GetProjectDevelopId(sId))) ? developBll.SaveProjectItems(dict, ref returnId) : new ReturnCode(-1, "无权操作该记录");
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { type = result.Code, message = result.Summary, data = returnId }));
                Response.End();
            }
            else if (method == "setapplygood")
            {
                // Only a viewer allowed to operate this developer may change the apply-good value.
                // Others get JSON type 444.
                if (!CanOperateDeveloper(developId))
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { type = 444, message = "登入失效", data = "-1'" }));
                    Response.End();
                }
                var cDevelop = new CompanyDeveloperInfo();
                // The result of SetApplygood feeds UpdateNumArea for the same developer. This
                // branch has no Response.End, so the full page is still built afterwards.
                var result = cDevelop.SetApplygood(value, developId);
                cDevelop.UpdateNumArea(result, developId);
            }
            else if (method == "del")
            {
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { type = 444, message = "登入失效", data = "-1'" }));
                    Response.End();
                }
                // Deleting is allowed only if the viewer can operate the developer that owns
                // project sId.
                var result = CanOperateDeveloper(developBll.GetProjectDevelopId(sId)) ? developBll.DelProject(sId) : new ReturnCode(-1, "无权操作该记录");
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { type = result.Code, message = result.Summary }));
                Response.End();
            }
            //省份名称，这里从数据库去读取省份的数据，防止新增了省份
            proTable = developBll.GetProvinces();
            var id = Request.QueryString["developId"];
            var isAppGood = Request.QueryString["IsApplyGood"];
            // The page body is built only when developId is present. Otherwise only proTable is
            // filled.
            if (!string.IsNullOrEmpty(id))
            {
                // Hidden fields carry the developer id and the IsApplyGood flag into the form.
                hidId.Value = id;
                hidApplyGood.Value = isAppGood;
                var ds = developBll.GetCompanyDeveloperInfoById(id);
                if (ds != null && ds.Rows != null && ds.Rows.Count > 0)
                {
                    //这里还要查询询中ResourceId
                    ds = developBll.GetCompanyDeveloperInfo(PublicFuction.CNullToStr(ds.Rows[0]["WebResourceActivityID"]));
                    // This activity-level row supplies CreateUserID, WebResourceActivityID and all
                    // ten area columns used below.
                    var drow = ds.Rows[0];
                    // A web user without an admin session who did not create the record gets an
                    // alert and is sent to TrainingReg. Response.End stops the rest.
                    if (Session["WEBUserID"] != null && Session["UserID"] == null && PublicFuction.CNullToStr(drow["CreateUserID"]) != Session["WEBUserID"].ToString())
                    {
                        // An application root of "/" becomes "", so the target is "/TrainingReg"
                        // and not "//TrainingReg". A root of "/app" gives "/app/TrainingReg".
                        string hostName = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + hostName + "/TrainingReg'");
                        Response.Write("</script>");
                        Response.End();
                    }
                    else
                    {
                        if (Session["UserID"] != null)
                        {
                            isAdmin = true;
                        }
                        canSave = CanSave(drow);
                    }
                    webResourceActivityID = PublicFuction.CNullToStr(drow["WebResourceActivityID"]);
                    // resourceID stays null when no WebResourceActivity row is found.
                    ds = new WebResourceActivity().Get(PublicFuction.CNullToInt64(webResourceActivityID));
                    if (ds != null && ds.Rows != null && ds.Rows.Count > 0)
                    {
                        resourceID = PublicFuction.CNullToStr(ds.Rows[0]["ResourceID"]);
                    }

                    //结果保存
                    typeValueBuilder.AppendFormat("[{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}]",
                        PublicFuction.CNullToDec(drow["MutipleFloorArea"]), PublicFuction.CNullToDec(drow["HighFloorArea"]),
                        PublicFuction.CNullToDec(drow["OneFloorArea"]), PublicFuction.CNullToDec(drow["OfficeArea"]),
                        PublicFuction.CNullToDec(drow["IndustryArea"]), PublicFuction.CNullToDec(drow["SchoolArea"]),
                        PublicFuction.CNullToDec(drow["HospitalArea"]), PublicFuction.CNullToDec(drow["BusinessArea"]),
                        PublicFuction.CNullToDec(drow["ArenaArea"]), PublicFuction.CNullToDec(drow["OtherArea"]));
                }
                else
                {
                    // If developId matches no developer row, the viewer gets an alert and is sent
                    // back to TrainingReg.
                    string hostName = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                    Response.Write("<script type='text/javascript'>alert('活动不存在！');");
                    Response.Write("window.location='" + hostName + "/TrainingReg'");
                    Response.Write("</script>");
                    Response.End();
                }
                //计算项目列表
                var dt = developBll.GetProjectsByDevelopId(id);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    // Stored integer codes index these lists directly, and index 0 is blank. For
                    // example, PropertyType 1 shows 多层住宅 and CostType 2 shows 酬金制. A code outside
                    // the list range makes the indexer throw ArgumentOutOfRangeException.
                    var propertyTypes = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
                    var feeType = new List<string>() { "", "包干制", "酬金制" };
                    var hasCommittees = new List<string>() { "", "未成立", "已成立", "筹备中" };
                    // Running serial number shown in the first cell. It starts at 1 and grows by
                    // one per project.
                    int a = 1;
                    foreach (DataRow row in dt.Rows)
                    {
                        var rewardYear = PublicFuction.CNullToStr(row["RewardInfoYear"]);
                        // SonProperty must hold XML with a root element. An empty or null column
                        // gives "", and XElement.Parse throws on it.
                        var properties = XElement.Parse(PublicFuction.CNullToStr(row["SonProperty"]));
                        var eles = properties.Elements();
                        //取第一条记录作为主表记录
                        var ele = eles.First();
                        // The tbody class carries the project ID, and the data attributes are
                        // attribute-encoded. Every project-wide cell spans eles.Count() rows. Only
                        // the property type, build area, cost standard and HouseFold cells have no
                        // rowspan, so later rows fill just those four. For example, three child
                        // elements give rowspan 3: this row plus two sub-rows.
                        itemsBuilder.AppendFormat("<tbody class='{15}' data-ProjectOrigin='{21}' data-ProjectFinishYear='{22}' data-ElectricLoss='{23}'><tr><td class='sortNum' rowspan='{14}'>{16}</td><td rowspan='{14}'>{0}<br />{1}</td><td rowspan='{14}'>{2}</td><td>{3}</td><td  class='Center'>{4}</td><td rowspan='{14}'>{5}</td>"
                            + "<td rowspan='{14}'>{20}</td><td rowspan='{14}'>{6}</td>\r\n                        "
                            + "<td class='Center'>{7}</td><td rowspan='{14}' class='Center'>{8}</td><td class='Center'>{9}</td><td rowspan='{14}'>{11}</td><td rowspan='{14}'>{12}</td>\r\n                        "
                            + "<td rowspan='{14}'>{17}{13}</td><td rowspan='{14}'>\r\n"
                            + "                          {19} </td></tr>",
                            HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Province"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["City"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ProjectName"])),
                            propertyTypes[PublicFuction.CNullToInt(ele.Attribute("PropertyType").Value)], HttpUtility.HtmlEncode(ele.Attribute("buildArea").Value),
                            HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ContractCloseDate"])), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ProjectPerson"])),
                            HttpUtility.HtmlEncode(ele.Attribute("CostStandard").Value), HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["CostPercent"])),
                            ele.Attribute("HouseFold")!=null?HttpUtility.HtmlEncode(ele.Attribute("HouseFold").Value): "",
                            ele.Attribute("HouseFold")!=null?HttpUtility.HtmlEncode(ele.Attribute("HouseFold").Value): "",
                            feeType[PublicFuction.CNullToInt(row["CostType"])], hasCommittees[PublicFuction.CNullToInt(row["QwnersCommittee"])],
                            HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["RewardInfo"])), eles.Count(),
                            HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ID"])), a++,
                            !string.IsNullOrEmpty(rewardYear) ? HttpUtility.HtmlEncode(rewardYear) + "年" : "",
                            ele.Attribute("AdjustRemark") != null ? HttpUtility.HtmlEncode(ele.Attribute("AdjustRemark").Value) : "",
                            canSave ? "<a class='update' href='javascript:void(0);'>修改</a>&nbsp;<a class='del' href='javascript:void(0);'>删除</a>" : "无",
                            HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["DevelopName"])),
                            HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(row["ProjectOrigin"])),
                            HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(row["ProjectFinishYear"])),
                            HttpUtility.HtmlAttributeEncode(ele.Attribute("ElectricLoss") != null ? ele.Attribute("ElectricLoss").Value : "")
                            );

                        // Starting at -1 makes the first element index 0, which is skipped because
                        // the main row already shows it.
                        int inx = -1;
                        foreach (XElement elem in eles)
                        {
                            inx++;
                            if (inx == 0)
                                continue;
                            // These four cells line up with the four non-spanning columns of the
                            // main row.
                            itemsBuilder.AppendFormat("<tr><td>{0}</td><td class='Center'>{1}</td><td class='Center'>{2}</td><td class='Center'>{3}</td></tr>",
                                propertyTypes[PublicFuction.CNullToInt(elem.Attribute("PropertyType").Value)], HttpUtility.HtmlEncode(elem.Attribute("buildArea").Value),
                                HttpUtility.HtmlEncode(elem.Attribute("CostStandard").Value),
                                elem.Attribute("HouseFold") != null ? HttpUtility.HtmlEncode(elem.Attribute("HouseFold").Value) : "",
                                elem.Attribute("HouseFold") != null ? HttpUtility.HtmlEncode(elem.Attribute("HouseFold").Value) : "");
                        }
                        // Closes the tbody so each project's rows stay grouped for the row-level
                        // links and data attributes.
                        itemsBuilder.Append("</tbody>");
                    }
                }
            }
        }
    }
}
