/*
 * Serves a page that lists and edits the property projects tied to one developer sign-up record,
 * and answers several AJAX calls selected by the method query parameter. OnInit and Page_Load both
 * take the user id from session, preferring the web user over the back-office user. Most AJAX
 * branches write their own reply and end the response, so the page-building code at the end runs
 * only when no such branch has stopped the request. That code loads provinces and checks ownership
 * of the developer record. It then sets canSave through CanSave before calling GetProjects, which
 * reads canSave to decide whether edit and delete links appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using RegisterManager.Activity;
using System.Xml.Linq;

namespace SelraTra.Activity
{
    public partial class Cd_ProjectItems : Common.BasePage
    {
        /// <summary>
        /// Shared business object behind every developer, project, city and province lookup in this
        /// page.
        /// </summary>
        CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        public DataTable proTable = null;
        /// <summary>
        /// Receives the table-body HTML built by GetProjects for the page render; typeValueBuilder
        /// below receives the ten area values as one bracketed, comma-separated list.
        /// </summary>
        public StringBuilder itemsBuilder = new StringBuilder();
        public StringBuilder typeValueBuilder = new StringBuilder();
        public StringBuilder ErrorBuilder = new StringBuilder();

        /// <summary>
        /// Starts true and is recomputed only on the page-building path, after the owner check
        /// passes. AJAX branches that call GetProjects therefore render with the initial true
        /// value.
        /// </summary>
        public bool canSave = true;
        /// <summary>
        /// Set to true only when a back-office UserID session exists on the page-building path.
        /// </summary>
        public bool isAdmin = false;
        public string webResourceActivityID;
        public string resourceID;
        public string comPro, comCity;
        public string jumptype = "";
        public string userID = "";

        /// <summary>
        /// Runs before Page_Load and filters requests by session state, so that a save call with no
        /// session never reaches the save logic.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            string method = Request.QueryString["method"];
            // When both sessions exist the web user id wins, because the back-office branch is
            // only an else.
            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userID = Session["UserID"].ToString();
            }
            //增加从web传过来的userid
            if (Request.QueryString["jumptype"] != null && Request.QueryString["jumptype"] != "")
            {
                jumptype = Request.QueryString["jumptype"];
            }
            // For every method except save, the base initialization runs only when there is no
            // back-office session.
            if (method != "save")
            {
                if (Session["UserID"] == null)
                    base.OnInit(e);
            }
            else
            {
                // A save call with neither session gets JSON with Code 444 and Sub -1, and the
                // response ends at this point.
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new
                    {
                        Code = 444,
                        Sub = -1,
                    }));
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Decides whether the current user may change the record's projects, using the sign-up
        /// row's status for web users.
        /// </summary>
        private bool CanSave(DataRow row)
        {
            //后台管理按查看严权限控制，未审核：0报名成功可管理，2撤销3退回5取消的数据再次报名后均是报名状态可继续管理
            if (Session["UserID"] != null)
            {
                // Back-office users get the Modify flag of this authorization, and the row status
                // is not considered for them.
                Authorization author = new Authorization("107515");
                return author.Modify;
            }
            else
            {
                string status = PublicFuction.CNullToStr(row["status"]);
                // For example, a row with status "3" returns false even when a web session exists;
                // every other status falls through to the session check.
                if (status == "2" || status == "3" || status == "5") //撤销状态  退回 状态 取消 状态 不让再修改
                    return false;
               

                // 其他操作，判断是否存在会话，不存在则未登录
                return Session["WEBUserID"] != null;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string method = Request.QueryString["method"];
            string id = Request.QueryString["id"];
            string developId = Request.QueryString["developId"];

            string applygood = Request.QueryString["value"];//是否推荐项目值
            jumptype = Request.QueryString["jumptype"];
            // Repeats the OnInit session lookup so userID is filled for the branches below, again
            // preferring the web user.
            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userID = Session["UserID"].ToString();
            }
            // Returns bare option elements for the posted province name. A city row with City "A"
            // yields "<option value='A'>A</option>", and a null table yields an empty reply.
            if (method == "getCity")
            {
                string pName = Request.Form["pName"];
                DataTable cityTable = developBll.GetCitys(pName);
                StringBuilder citys = new StringBuilder("");
                if (cityTable != null && cityTable.Rows != null)
                {
                    foreach (DataRow row in cityTable.Rows)
                    {
                        citys.AppendFormat("<option value='{0}'>{0}</option>", row["City"]);
                    }
                }
                Response.Clear();
                Response.Write(citys.ToString());
                Response.End();
            }
            else if (method == "save")
            {
                // Second session check inside the branch, with a Summary and errorList in the JSON
                // unlike the OnInit reply.
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new
                    {
                        Code = 444,
                        Summary = "登入失效",
                        errorList = "-1'",
                    }));
                    Response.End();
                }

                // Collects the query-string id plus every posted form field into one dictionary
                // for CdSaveProjectItems. An empty id is passed through as the key's value.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("id", id);
                foreach(string key in Request.Form.Keys){
                    dic.Add(key, Request.Form[key]);
                }

                string errorProList = "";
                // Saves only if the posted developId belongs to the user. When id is non-empty,
                // meaning an existing project, the project's current developer must also belong to
                // the user. Otherwise the reply carries code -1 without calling the save.
                ReturnCode rt = developBll.IsMyDevelop(Request.Form["developId"]) && (string.IsNullOrEmpty(id) || developBll.IsMyDevelop(developBll.GetProjectDevelopId(id))) ? developBll.CdSaveProjectItems(dic, ref errorProList) : new ReturnCode(-1, "无权操作该记录");
                Response.Clear();
                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    Code = rt.Code,
                    Summary = rt.Summary,
                    errorList = errorProList,
                }));
                Response.End();
            }
            else if (method == "GetOldProject")
            {
                // If the developer does not belong to the user, the response ends empty and no
                // copy is made.
                if (!developBll.IsMyDevelop(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                //复制项目
                int newId = developBll.CopyProject(userID, developId, "1");
                //获取
                string html = GetProjects(developId);
                Response.Clear();
                // The new id is written directly before the table HTML with no separator. For
                // example, id 57 gives "57<tbody ...".
                Response.Write(newId + html);
                Response.End();
            }
            else if (method == "setapplygood")
            {
                if (!developBll.IsMyDevelop(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                //设置开发商是否推荐
                RegisterManager.Activity.CompanyDeveloperInfo companybll = new RegisterManager.Activity.CompanyDeveloperInfo();
                // Passes the raw value query parameter to SetApplygood for this developer. The
                // branch writes no reply itself and continues into the page-building code below.
                ReturnCode rt = companybll.SetApplygood(applygood, developId);
            }
            else if (method == "UpFinish")
            {
                if (!developBll.IsMyDevelop(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                StringBuilder sb = new StringBuilder();
                // Any error rows for this user become numbered table rows. Two rows produce rows
                // labelled 1 and 2, and the copy below is then skipped.
                DataTable dt = developBll.GetProjectError(userID);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        sb.Append("<tr><td>" + (i + 1) + "</td><td>" + dt.Rows[i]["Content"] + "</td></tr>");
                    }
                }
                else
                {
                    //复制成功后更改复制盘项目的开发商id
                    ParameterList pl = new ParameterList();
                    // int.Parse throws if userID or developId is empty or not numeric, so both
                    // must be set before this call.
                    pl.addParameter("@UserID", SqlDbType.Int, 8, int.Parse(userID));
                    pl.addParameter("@developid", SqlDbType.Int, 8, int.Parse(developId));
                    DataSource.RunProc("Register_CompanyProject_CdCopyUpProject", pl);
                    //获取
                    string html = GetProjects(developId);
                    // On success the "§" prefix marks the reply, which separates it from the
                    // error-row reply built above.
                    sb.Append("§" + html);
                }
                ReturnCode rt = new ReturnCode();
                rt.Code = ReturnCode.Success;
                Response.Clear();
                Response.Write(sb.ToString());
                Response.End();
            }
            else if (method == "GetCurProject")
            {
                // Returns only the current table HTML for the developer, with the action links
                // controlled by canSave.
                string html = GetProjects(developId);
                Response.Clear();
                Response.Write(html);
                Response.End();
            }
            else if (method == "del")
            {
                // Same session check and 444 reply as in the save branch.
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new
                    {
                        Code = 444,
                        Summary = "登入失效",
                        errorList = "-1'",
                    }));
                    Response.End();
                }
                // Ownership is checked through the developer that owns project id; a project not
                // owned by the user gets code -1 and is not deleted.
                ReturnCode rt = developBll.IsMyDevelop(developBll.GetProjectDevelopId(id)) ? developBll.DelProject(id) : new ReturnCode(-1, "无权操作该记录");
                Response.Clear();
                Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    Code = rt.Code,
                    Summary = rt.Summary,
                }));
                Response.End();
            }

            // Provinces load for every request that reaches this point, whether or not a developer
            // id is given.
            this.proTable = developBll.GetProvinces();

            string developId2 = Request.QueryString["developId"];
            string IsApplyGood = Request.QueryString["IsApplyGood"];

            // The table and area values are built only when a developId is supplied; otherwise the
            // page renders with just the provinces.
            if (!string.IsNullOrEmpty(developId2))
            {
                this.hidId.Value = developId2;
                this.hidApplyGood.Value = IsApplyGood;
                // First confirms the developer record exists, then reloads the full sign-up row
                // through its WebResourceActivityID.
                DataTable developInfoTable = developBll.GetCompanyDeveloperInfoById(developId2); //首先判断主表数据是否存在
                if (developInfoTable != null && developInfoTable.Rows != null && developInfoTable.Rows.Count > 0)
                {
                    //得到报名信息
                    developInfoTable = developBll.GetCompanyDeveloperInfo(PublicFuction.CNullToStr(developInfoTable.Rows[0]["WebResourceActivityID"]));
                    DataRow row = developInfoTable.Rows[0];
                    //编辑操作所有开发商企业的项目
                    if (Session["WEBUserID"] != null && Session["UserID"] == null && PublicFuction.CNullToStr(row["CreateUserID"]) != Session["WEBUserID"].ToString())
                    {
                        // An application at the site root yields "" so the redirect is
                        // "/TrainingReg"; an application at "/app" yields "/app/TrainingReg".
                        string appPath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                        Response.Write("<script type='text/javascript'>alert('你没有操作的权限！');");
                        Response.Write("window.location='" + appPath + "/TrainingReg'");
                        Response.Write("</script>");
                        Response.End();
                    }
                    else
                    {
                        if (Session["UserID"] != null)
                        {
                            this.isAdmin = true;
                        }
                        // canSave must be set here, before GetProjects runs below, because
                        // GetProjects reads it for every project row.
                        this.canSave = this.CanSave(row);
                    }

                    this.webResourceActivityID = PublicFuction.CNullToStr(row["WebResourceActivityID"]);

                    // Looks up the activity by the id converted to a 64-bit integer, to obtain its
                    // ResourceID and MemberID.
                    developInfoTable = (new RegisterManager.Activity.WebResourceActivity()).Get(PublicFuction.CNullToInt64(this.webResourceActivityID));
                    if (developInfoTable != null && developInfoTable.Rows != null && developInfoTable.Rows.Count > 0)
                    {
                        this.resourceID = PublicFuction.CNullToStr(developInfoTable.Rows[0]["ResourceID"]);

                        //获取报名者所在企业地区
                        string sql = @"  select CompanyProvince,CompanyCity from Register_companyMember where memberid=@MemberID";
                        ParameterList memberParams = new ParameterList();
                        memberParams.addParameter("@MemberID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(developInfoTable.Rows[0]["MemberID"]));
                        DataTable dtpro =new DataTable();
                        DataSource.Query(sql, memberParams, dtpro);
                    }

                    // The ten areas appear in a fixed order: multiple-floor, high-floor,
                    // one-floor, office, industry, school, hospital, business, arena and other.
                    this.typeValueBuilder.AppendFormat("[{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}]"
                                                        , PublicFuction.CNullToDec(row["MutipleFloorArea"])
                                                        , PublicFuction.CNullToDec(row["HighFloorArea"])
                                                        , PublicFuction.CNullToDec(row["OneFloorArea"])
                                                        , PublicFuction.CNullToDec(row["OfficeArea"])
                                                        , PublicFuction.CNullToDec(row["IndustryArea"])
                                                        , PublicFuction.CNullToDec(row["SchoolArea"])
                                                        , PublicFuction.CNullToDec(row["HospitalArea"])
                                                        , PublicFuction.CNullToDec(row["BusinessArea"])
                                                        , PublicFuction.CNullToDec(row["ArenaArea"])
                                                        , PublicFuction.CNullToDec(row["OtherArea"])
                                                        );
                }
                else
                {
                    // Same root-path handling as above, used when the developer record is not
                    // found.
                    string appPath = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                    Response.Write("<script type='text/javascript'>alert('活动不存在！');");
                    Response.Write("window.location='" + appPath + "/TrainingReg'");
                    Response.Write("</script>");
                    Response.End();
                }


                // 某物业类型下的项目数据
                this.itemsBuilder.Append(this.GetProjects(developId2));
            }
        }
        /// <summary>
        /// Builds one tbody per project row. Each tbody has a head row with the project-wide cells
        /// spanning every property-type row, followed by one extra row per additional property
        /// type.
        /// </summary>
        protected string GetProjects(string developId)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = developBll.GetProjectsByDevelopId(developId);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                int index = 1;
                // Each list is indexed by the stored numeric code. Entry 0 is empty, so a code of
                // 0 renders as a blank cell; for example, PropertyType "2" shows the third entry.
                List<string> sonProptyList = new List<string> { 
                "", 
                "多层住宅物业", 
                "高层住宅物业", 
                "独立式住宅物业", 
                "保障性住宅物业", 
                "办公写字楼物业", 
                "产业园区物业", 
                "商业物业", 
                "学校物业", 
                "医院物业", 
                "场馆物业", 
                "城市服务", 
                "乡村服务", 
                "其他物业", 
                "公园物业"
                };
                List<string> costTypeList = new List<string> { "", "包干制", "酬金制" };
                List<string> qwnersComList = new List<string> { "", "未成立", "已成立", "筹备中" };
                // This list has no blank entry, so ProjectOrigin 0 shows the first label and 1
                // shows the second.
                List<string> proSourceList = new List<string> { "所属或合作开发商项目", "第三方外拓" };
                foreach (DataRow row in dt.Rows)
                {
                    string hasInfoYear = PublicFuction.CNullToStr(row["RewardInfoYear"]);
                    // SonProperty holds an XML element whose children each describe one property
                    // type. XElement.Parse throws on an empty value, and First throws when there
                    // are no children.
                    XElement root = XElement.Parse(PublicFuction.CNullToStr(row["SonProperty"]));
                    IEnumerable<XElement> elements = root.Elements();
                    XElement ele = elements.First();
                    // Placeholder 0 is the project ID, used as the tbody class, and 1 is the child
                    // count, used as the rowspan. The first child supplies the type, area and cost
                    // cells. For example, an area of 1234.5 prints as "1234.50", and an
                    // UpPropertyPriceRange of "5" prints as "5%".
                    sb.AppendFormat(@"<tbody class='{0}' data-HouseFold='{19}' data-ElectricLoss='{20}' data-ContractCloseDate='{21}' data-DevelopName='{22}' data-ProjectPerson='{23}' data-ProjectFinishYear='{24}'><tr>
                        <td class='sortNum' rowspan='{1}'>{2}</td>
                        <td rowspan='{1}'>{3}<br />{4}</td>
                        <td rowspan='{1}'>{5}</td>
                        <td>{6}</td>
                        <td rowspan='{1}' class='Center'>{7}</td>
                        <td name='buildArea' class='Center'>{8}</td>
                        <td class='Center'>{9}</td>
                        <td rowspan='{1}' class='Center'>{10},{11}</td>
                        <td rowspan='{1}' class='Center'>{12}</td>
                        <td rowspan='{1}' class='Center'>{13}</td>
                        <td rowspan='{1}' class='Center'>{14}</td>
                        <td rowspan='{1}' class='Center'>{15}</td>
                        <td rowspan='{1}' class='Center'>{16}{17}</td>
                        <td rowspan='{1}' class='Center'>{18}</td>
                    </tr>",
                    PublicFuction.CNullToStr(row["ID"]),
                    elements.Count(),
                    index++,
                    HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["Province"])),
                    HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["City"])),
                    HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ProjectName"])),
                    sonProptyList[PublicFuction.CNullToInt(ele.Attribute("PropertyType").Value)],
                    PublicFuction.CNullToStr(proSourceList[PublicFuction.CNullToInt(row["ProjectOrigin"])]),
                    Convert.ToDouble(ele.Attribute("buildArea").Value).ToString("f2"),
                    Convert.ToDouble(ele.Attribute("CostStandard").Value).ToString("f2"),
                    PublicFuction.CNullToStr(row["IfUpPropertyPrice"]) == "1" ? "是" : "否",
                    HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["UpPropertyPriceRange"]))+(PublicFuction.CNullToStr(row["UpPropertyPriceRange"])==""?"":"%"),
                    costTypeList[PublicFuction.CNullToInt(row["CostType"])],
                    HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["CostPercent"])),
                    qwnersComList[PublicFuction.CNullToInt(row["QwnersCommittee"])],
                    HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["ProjectPushDate"])),
                    string.IsNullOrWhiteSpace(hasInfoYear) || hasInfoYear == "无" ? "" : HttpUtility.HtmlEncode(hasInfoYear) + "年",
                    HttpUtility.HtmlEncode(PublicFuction.CNullToStr(row["RewardInfo"])),
                    this.canSave ? "<a class='update' href='javascript:void(0);'>修改</a>&nbsp;<a class='del' href='javascript:void(0);'>删除</a>" : "无",
                    HttpUtility.HtmlAttributeEncode(ele.Attribute("HouseFold") != null ? ele.Attribute("HouseFold").Value : ""),
                    HttpUtility.HtmlAttributeEncode(ele.Attribute("ElectricLoss") != null ? ele.Attribute("ElectricLoss").Value : ""),
                    HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(row["ContractCloseDate"])),
                    HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(row["DevelopName"])),
                    HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(row["ProjectPerson"])),
                    HttpUtility.HtmlAttributeEncode(PublicFuction.CNullToStr(row["ProjectFinishYear"]))
                    );

                    // Starts at -1 so the first child, already shown in the head row, gets count 0
                    // and is skipped. Three children give a rowspan of 3 and two extra rows.
                    int count = -1;
                    foreach (XElement curEle in elements)
                    {
                        count++;
                        if (count == 0)
                            continue;
                        // Extra rows write buildArea and CostStandard as stored, without the f2
                        // formatting used in the head row.
                        sb.AppendFormat("<tr><td>{0}</td><td name='buildArea' class='Center'>{1}</td><td class='Center'>{2}</td></tr>",
                            sonProptyList[PublicFuction.CNullToInt(curEle.Attribute("PropertyType").Value)],
                            curEle.Attribute("buildArea").Value,
                            curEle.Attribute("CostStandard").Value
                            );
                    }

                    // Closes the tbody opened for this project, so each project stays one group
                    // for the rowspans.
                    sb.Append("</tbody>");
                }
            }
            // Returns an empty string when the developer has no projects.
            return sb.ToString();
        }
    }
}
