/*
 * Serves a developer record's property-management projects, both as a full page and as AJAX
 * endpoints chosen by the "method" query value. OnInit first decides whether BasePage's own
 * initialization runs, or whether a save request is answered with a JSON code 444. Page_Load then
 * either runs one endpoint (city options, save, copy, apply-good, finish, reload, delete) and ends
 * the response, or goes on to load provinces, check the caller against the record, collect area
 * totals and render the project rows. GetProjects builds the table HTML for both paths, and userID
 * comes from session WEBUserID before UserID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SelraTra.Common;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using RegisterManager.Activity;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Xml.Linq;

namespace SelraTra.Activity
{
    public class ProjectItems : BasePage
    {
        /// <summary>
        /// One instance is shared by every endpoint and by GetProjects within a request.
        /// </summary>
        CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        /// <summary>
        /// Filled with provinces only when Page_Load reaches the full-page path, after no endpoint
        /// has ended the response.
        /// </summary>
        public DataTable proTable = null;
        /// <summary>
        /// Holds the rendered project rows for the developId in the query string, appended once at
        /// the end of the full-page path.
        /// </summary>
        public StringBuilder itemsBuilder = new StringBuilder();
        /// <summary>
        /// Receives a ten-number array literal of area values in a fixed order, from
        /// MutipleFloorArea to OtherArea, for example "[0,1200.50,0,0,0,0,0,0,0,0]".
        /// </summary>
        public StringBuilder typeValueBuilder = new StringBuilder();
        public StringBuilder ErrorBuilder = new StringBuilder();
        /// <summary>
        /// Starts true and is overwritten by CanSave only on the full-page path; GetProjects reads
        /// it to choose between the edit and delete links and "无", so endpoint calls to GetProjects
        /// see the starting value.
        /// </summary>
        public bool canSave = true;
        /// <summary>
        /// Set true on the full-page path when the session holds UserID.
        /// </summary>
        public bool isAdmin = false;

        /// <summary>
        /// The value "web" relaxes the session checks in OnInit.
        /// </summary>
        public string jumptype = "";
        public string webResourceActivityID;
        public string resourceID;
        public string comPro;
        public string comCity;
        public string userID = "";

        /// <summary>
        /// Both hidden fields are filled from the developId and IsApplyGood query values on the
        /// full-page path.
        /// </summary>
        protected HtmlInputHidden hidId;
        protected HtmlInputHidden hidApplyGood;

        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];

            // WEBUserID wins when both session keys are set; Page_Load repeats the same order.
            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userID = Session["UserID"].ToString();
            }

            if (Request.QueryString["jumptype"] != null && Request.QueryString["jumptype"] != "")
            {
                jumptype = Request.QueryString["jumptype"];
            }

            if (method != "save")
            {
                // BasePage initialization is skipped when an admin UserID session exists, or when
                // jumptype is "web" and a WEBUserID session exists. Example: no UserID, jumptype
                // "web" and no WEBUserID means base.OnInit runs.
                if (Session["UserID"] == null && (jumptype!="web" || Session["WEBUserID"] == null))
                {
                    base.OnInit(e);
                }
            }
            else
            {
                // A save request never calls base.OnInit. With jumptype "web" and no session it is
                // not stopped here, and reaches the session check in the save branch of Page_Load.
                if (Session["WEBUserID"] == null && Session["UserID"]==null && jumptype != "web")
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { code = 444, show = -1 }));
                    Response.End();
                }
            }

        }



        /// <summary>
        /// Admin sessions get their answer from the Modify flag of an Authorization object. Web
        /// users may save only while the row's status is not "2", "3" or "5"; status "3" gives
        /// false.
        /// </summary>
        private bool CanSave(DataRow row)
        {
            
            if (Session["UserID"] != null)
            {

                Authorization au = new Authorization("107515");
                return au.Modify;
            }
            else
            {
                // Status is compared as text, so a null column becomes a string that none of the
                // blocked values match.
                string status = PublicFuction.CNullToStr(row["status"]);
                return status != "2" && status != "3" && status != "5" && Session["WEBUserID"] != null;
            }
            
        }

        /// <summary>
        /// Each endpoint branch except setapplygood ends the response. setapplygood writes nothing
        /// itself, so control continues into the page-rendering code after the branches.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string method = Request.QueryString["method"];
            string id = Request.QueryString["id"];
            string developId = Request.QueryString["developId"];
            string applyGood = Request.QueryString["value"];
            // Unlike OnInit, this sets jumptype to null when the query value is absent.
            jumptype = Request.QueryString["jumptype"];

            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userID = Session["UserID"].ToString();
            }


            if (method == "getCity")
            {
                // Each City becomes an option whose value and text are both the city name.
                string proName = Request.Form["pName"];
                DataTable dt = developBll.GetCitys(proName);
                StringBuilder sb = new StringBuilder("");
                if (dt != null && dt.Rows != null)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        sb.AppendFormat("<option value='{0}'>{0}</option>", row["City"]);
                    }
                }
                Response.Clear();
                Response.Write(sb.ToString());
                Response.End();
            }
            else if (method == "save")
            {
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { code = 444, message = "登入失效", dev = "-1'" }));
                    Response.End();
                }
                // The dictionary starts with the query-string id and then gets every form key. A
                // posted form key named "id" would make Add throw on the duplicate key.
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("id", id);
                foreach (string key in Request.Form.Keys)
                {
                    dict.Add(key, Request.Form[key]);

                }
                string devId = "";
                // Saving requires the posted developId to belong to the caller. When id is
                // non-empty, the existing project's developer must belong to the caller as well,
                // so new records with an empty id skip this second check. SaveProjectItems fills
                // devId through ref.
                ReturnCode rt = developBll.IsMyDevelop(Request.Form["developId"]) && (string.IsNullOrEmpty(id) || developBll.IsMyDevelop(developBll.GetProjectDevelopId(id))) ? developBll.SaveProjectItems(dict, ref devId) : new ReturnCode(-1, "无权操作该记录");
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = rt.Code, message = rt.Summary, dev = devId }));
                Response.End();
            }
            else if (method == "GetOldProject")
            {
                if (!developBll.IsMyDevelop(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                // The response is the copy result followed directly by the project HTML, for
                // example "1<tbody ...".
                int res = developBll.CopyProject(userID, developId, "1");
                string str = GetProjects(developId);
                Response.Clear();
                Response.Write(res + str);
                Response.End();
            }

            else if (method == "setapplygood")
            {
                if (!developBll.IsMyDevelop(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                CompanyDeveloperInfo ins = new CompanyDeveloperInfo();

                // The ReturnCode from SetApplygood is passed to UpdateNumArea, so the area update
                // sees the outcome of the apply-good change.
                ReturnCode rt = ins.SetApplygood(applyGood, developId);
                ins.UpdateNumArea(rt, developId);

            }
            else if (method == "UpFinish")
            {
                if (!developBll.IsMyDevelop(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                StringBuilder builder = new StringBuilder();
                // Error rows are numbered from 1. The stored procedure runs after these rows are
                // read, and the project HTML follows a "§" separator so the client can split the
                // two parts.
                DataTable dt = developBll.GetProjectError(userID);
                if (dt != null)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        builder.Append("<tr><td>" + (i + 1) + "</td><td>" + dt.Rows[i]["Content"] + "</td></tr>");
                    }
                }
                ParameterList pl = new ParameterList();
                // int.Parse throws when userID or developId is empty or not numeric.
                pl.addParameter("@UserID", SqlDbType.Int, 8, int.Parse(userID));
                pl.addParameter("@developid", SqlDbType.Int, 8, int.Parse(developId));
                DataSource.RunProc("Register_CompanyProject_CopyUpProject", pl);
                string str = GetProjects(developId);
                builder.Append("§" + str);

                // A ReturnCode is set to success by hand so UpdateNumArea runs as it would after a
                // successful change.
                ReturnCode rt = new ReturnCode();
                rt.Code = ReturnCode.Success;
                developBll.UpdateNumArea(rt, developId);


                Response.Clear();
                Response.Write(builder.ToString());
                Response.End();
            }
            else if (method == "GetCurProject")
            {
                // Returns only the current rows, with no copy or update step.
                string str = GetProjects(developId);
                Response.Clear();
                Response.Write(str);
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
                
                // A project is deleted only when its developer, looked up from the project id,
                // belongs to the caller.
                ReturnCode code = developBll.IsMyDevelop(developBll.GetProjectDevelopId(id)) ? developBll.DelProject(id) : new ReturnCode(-1, "无权操作该记录");
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = code.Code, message = code.Summary }));
                Response.End();
            }
            // The full-page path begins here and runs only when no endpoint branch has ended the
            // response.
            proTable = developBll.GetProvinces();
            string curDevelopId = Request.QueryString["developId"];
            string curIsApplyGood = Request.QueryString["IsApplyGood"];
            if (!string.IsNullOrEmpty(curDevelopId))
            {
                hidId.Value = curDevelopId;
                hidApplyGood.Value = curIsApplyGood;

                DataTable dt = developBll.GetCompanyDeveloperInfoById(curDevelopId);
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {

                    // The developer row is reloaded through its WebResourceActivityID, and the
                    // first row of that result is used.
                    dt = developBll.GetCompanyDeveloperInfo(PublicFuction.CNullToStr(dt.Rows[0]["WebResourceActivityID"]));
                    DataRow row = dt.Rows[0];

                    // A web user who did not create the record is alerted and redirected. An admin
                    // UserID session skips this comparison.
                    if (Session["WEBUserID"] != null && Session["UserID"] == null && PublicFuction.CNullToStr(row["CreateUserID"]) != Session["WEBUserID"].ToString())
                    {
                        // An application path of "/" becomes "" so the link does not start with a
                        // double slash. For example "/app" gives "/app/TrainingReg".
                        string path = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + path + "/TrainingReg'");
                        Response.Write("</script>");
                        Response.End();
                    }
                    else
                    {
                        if (Session["UserID"] != null)
                        {
                            this.isAdmin = true;
                        }
                        this.canSave = CanSave(row);
                    }

                    webResourceActivityID = PublicFuction.CNullToStr(row["WebResourceActivityID"]);
                    // resourceID comes from the first row of the activity record; it stays null
                    // when no row is found.
                    dt = new WebResourceActivity().Get(PublicFuction.CNullToInt64(webResourceActivityID));
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        this.resourceID = PublicFuction.CNullToStr(dt.Rows[0]["ResourceID"]);

                        string sqlString = "  select CompanyProvince,CompanyCity from Register_companyMember where memberid=@MemberID";
                        ParameterList memberParams = new ParameterList();
                        memberParams.addParameter("@MemberID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(dt.Rows[0]["MemberID"]));
                        DataTable dtCom = new DataTable();
                        DataSource.Query(sqlString, memberParams, dtCom);
                    }
                    // Null area columns pass through CNullToDec before being written into the
                    // array.
                    this.typeValueBuilder.AppendFormat("[{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}]",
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
                    // A developId that finds no developer record gets an alert and a redirect.
                    string path = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                    Response.Write("<script type='text/javascript'>alert('活动不存在！');");
                    Response.Write("window.location='" + path + "/TrainingReg'");
                    Response.Write("</script>");
                    Response.End();
                }
                // Rendering runs after CanSave, so the edit and delete links follow the rights
                // worked out above.
                itemsBuilder.Append(GetProjects(curDevelopId));

            }
        }

        /// <summary>
        /// Each project becomes one tbody whose class is its ID. The first row carries the
        /// project-wide cells with a rowspan equal to the number of SonProperty children, and each
        /// further child gets its own row. Example: three children give rowspan 3, the first tr,
        /// and two more tr rows.
        /// </summary>
        protected string GetProjects(string developId)
        {
            StringBuilder builder = new StringBuilder();

            DataTable dt = developBll.GetProjectsByDevelopId(developId);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                // These lists are indexed by stored codes, and index 0 is blank for an unset
                // value. projectFrom has no blank entry, so ProjectOrigin 0 maps to its first
                // text. A code past the end of a list throws.
                List<string> propertyTypes = new List<string> { "", "多层住宅", "高层住宅", "独立式住宅", "写字楼物业", "政府机关办公物业", "产业园区物业项目", "商业物业", "学校物业", "医院物业", "场馆类物业", "公共交通类物业（除机场）", "航空物业", "其他公建类物业", "其他类型物业" };
                List<string> costType = new List<string> { "", "包干制", "酬金制" };
                List<string> qwnersCommittee = new List<string> { "", "未成立", "已成立", "筹备中" };
                List<string> projectFrom = new List<string> { "承接所属或合作开发商项目", "外拓第三方项目" };
                int index = 1;
                foreach (DataRow row in dt.Rows)
                {

                    string str = PublicFuction.CNullToStr(row["RewardInfoYear"]);

                    // SonProperty must parse as XML and have at least one child element; otherwise
                    // Parse or First throws.
                    XElement xelement = XElement.Parse(PublicFuction.CNullToStr(row["SonProperty"]));
                    IEnumerable<XElement> elements = xelement.Elements();
                    XElement first = elements.First();
                    // {16} is the running number from 1. {17} adds the reward year with a "年"
                    // suffix unless it is blank or "无". {4}, {7} and the electric loss in {23} are
                    // formatted to two decimals, so "1200" shows as "1200.00".
                    builder.AppendFormat("<tbody class='{15}'><tr><td class='sortNum' rowspan='{14}'>{16}</td><td rowspan='{14}'>{0}<br />{1}</td><td rowspan='{14}'>{2}</td><td>{3}</td><td name='buildArea' class='Center'>{4}</td><td rowspan='{14}' class='Center'>{5}</td><td rowspan='{14}' class='Center'>{20}</td><td rowspan='{14}' class='Center'>{6}</td><td class='Center'>{7}</td><td rowspan='{14}' class='Center'>{8}</td><td class='Center'>{9}</td><td rowspan='{14}' class='Center'>{11}</td><td rowspan='{14}' class='Center'>{12}</td><td rowspan='{14}' class='Center'>{17}{13}</td><td rowspan='{14}' class='Center'>{21}</td><td rowspan='{14}' class='Center'>{22}</td><td class='Center'>{23} </td><td rowspan='{14}' class='Center'>{19} </td></tr>",
                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Province"])),
                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["City"])),
                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ProjectName"])),
                        propertyTypes[PublicFuction.CNullToInt(first.Attribute("PropertyType").Value)],
                        Convert.ToDouble(first.Attribute("buildArea").Value).ToString("f2"),
                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ContractCloseDate"])),
                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ProjectPerson"])),
                        Convert.ToDouble(first.Attribute("CostStandard").Value).ToString("f2"),
                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["CostPercent"])),
                        first.Attribute("HouseFold") != null ? HttpUtility.HtmlEncode(first.Attribute("HouseFold").Value) : "",
                        first.Attribute("HouseFold") != null ? HttpUtility.HtmlEncode(first.Attribute("HouseFold").Value) : "",
                        costType[PublicFuction.CNullToInt(row["CostType"])],
                        qwnersCommittee[PublicFuction.CNullToInt(row["QwnersCommittee"])],
                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["RewardInfo"])),
                        elements.Count(),
                        PublicFuction.CNullToStr(row["ID"]),
                        index++,
                        !(string.IsNullOrWhiteSpace(str) || str == "无") ? HttpUtility.HtmlEncode(str) + "年" : "",
                        first.Attribute("AdjustRemark") != null ? first.Attribute("AdjustRemark").Value : "",
                        canSave ? "<a class='update' href='javascript:void(0);'>修改</a><br/><a class='del' style='float:none' href='javascript:void(0);'>删除</a>" : "无",
                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["DevelopName"])),
                        PublicFuction.CNullToStr(projectFrom[PublicFuction.CNullToInt(row["ProjectOrigin"])]),
                        HttpUtility.HtmlEncode(PublicFuction.CNullToStr(PublicFuction.CNullToStr(row["ProjectFinishYear"]))),
                        PublicFuction.CNullToDec(first.Attribute("ElectricLoss") != null ? first.Attribute("ElectricLoss").Value : "0").ToString("f2")
                        );
                    // curIn starts at -1 so the first child, already shown in the opening row, is
                    // skipped.
                    int curIn = -1;
                    foreach (XElement element in elements)
                    {
                        curIn++;
                        if (curIn > 0)
                        {
                            // Later rows show buildArea and CostStandard as raw encoded text
                            // rather than two-decimal numbers. A missing ElectricLoss gives an
                            // empty cell here, while the first row shows "0.00".
                            builder.AppendFormat("<tr><td>{0}</td><td name='buildArea' class='Center'>{1}</td><td class='Center'>{2}</td><td class='Center'>{3}</td><td class='Center'>{4}</td></tr>",
                                propertyTypes[PublicFuction.CNullToInt(element.Attribute("PropertyType").Value)],
                                HttpUtility.HtmlEncode(element.Attribute("buildArea").Value),
                                HttpUtility.HtmlEncode(element.Attribute("CostStandard").Value),
                                element.Attribute("HouseFold") != null ? HttpUtility.HtmlEncode(element.Attribute("HouseFold").Value) : "",
                                element.Attribute("ElectricLoss") != null ? Convert.ToDouble(PublicFuction.CNullToDec(element.Attribute("ElectricLoss") != null ? element.Attribute("ElectricLoss").Value : "0")).ToString("f2") : ""
                                );
                        }

                    }

                    // Closing the tbody after every child row keeps each project's rows grouped
                    // under its ID class.
                    builder.Append("</tbody>");
                }

            }
            return builder.ToString();
        }

    }
}
