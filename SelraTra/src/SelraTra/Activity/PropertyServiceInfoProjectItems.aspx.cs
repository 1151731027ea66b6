/*
 * Serves a page that lists the property-service projects under one developer record, and also
 * answers the page's own AJAX calls, chosen by the method query parameter. Page_Load first
 * resolves the current user ID from the session, then dispatches on method. Most handled methods
 * write an HTML fragment, plain text or JSON and end the response; setapplygood and an absent or
 * unknown method fall through to the normal render. Branches that change records first check
 * ownership with IsMyInfo. GetProjects is the shared renderer that turns a developer's project
 * rows into table bodies, used both for the initial render and to redraw the table after AJAX
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using RegisterManager.Activity;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SelraTra.Activity
{
    public partial class PropertyServiceInfoProjectItems : SelraTra.Common.BasePage
    {
        /// <summary>
        /// Data-access object used for city lookups, saving and copying projects, error lists and
        /// area totals.
        /// </summary>
        private CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        /// <summary>
        /// Property-service data access, built over the named table; it supplies the ownership
        /// checks, the record and project queries, and project deletion.
        /// </summary>
        private WebResourcePropertyServiceInfo webResourcePropertyServiceInfoBLL = new WebResourcePropertyServiceInfo("Register_WebResource_PropertyServiceInfo");
        /// <summary>
        /// Province rows, loaded on every full render for the page markup to build its province
        /// list.
        /// </summary>
        public DataTable proTable = null;
        /// <summary>
        /// Holds the rendered project table bodies for the page markup; it is filled only when a
        /// developId query value is present.
        /// </summary>
        public StringBuilder itemsBuilder = new StringBuilder();
        public StringBuilder typeValueBuilder = new StringBuilder();
        public StringBuilder ErrorBuilder = new StringBuilder();
        public string webResourceActivityID;
        public string resourceID;
        public string comPro;
        public string comCity;
        /// <summary>
        /// Read by GetProjects for each row: when true the last cell gets edit and delete links,
        /// otherwise it shows the text 无.
        /// </summary>
        public bool canSave = true;
        public bool isAdmin = false;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidId;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidApplyGood;
        /// <summary>
        /// Taken straight from the query string on every request.
        /// </summary>
        public string jumptype = "";
        public string userID = "";

        /// <summary>
        /// Decides edit rights in two ways. With a back-office UserID in the session, the answer is
        /// the Modify flag of that authorization code. Otherwise the row's status column must not
        /// be 2, 3 or 5, and a WEBUserID must be present. For example, status "3" returns false
        /// even for a logged-in web user.
        /// </summary>
        private bool CanSave(DataRow row)
        {
            if (Session["UserID"] != null)
            {
                Authorization author = new Authorization("107515");
                return author.Modify;
            }
            else
            {
                // The variable holds the status column as text, not a user ID, and the checks
                // below compare it with string literals.
                string userId = PublicFuction.CNullToStr(row["status"]);
                return (userId != "2" && userId != "3" && userId !="5" && Session["WEBUserID"] != null);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Every request reads these query values up front; which of them matter depends on
            // method.
            string method = Request.QueryString["method"];
            string id = Request.QueryString["id"];
            string developId = Request.QueryString["developId"];
            string value = Request.QueryString["value"];
            jumptype = Request.QueryString["jumptype"];
            // WEBUserID takes precedence over UserID when both are set. If neither is set, userID
            // stays the empty string.
            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userID = Session["UserID"].ToString();
            }

            // Returns bare option elements for the province posted as pName, one per City row,
            // each using the city name as both value and text. A null table yields an empty body.
            if (method == "getCity")
            {
                string pName = Request.Form["pName"];
                DataTable table = developBll.GetCitys(pName);
                StringBuilder sb = new StringBuilder("");
                if (table != null && table.Rows != null)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        sb.AppendFormat("<option value='{0}'>{0}</option>", row["City"]);
                    }
                }
                // Response.End stops the request here, so nothing after this branch runs for
                // getCity.
                Response.Clear();
                Response.Write(sb.ToString());
                Response.End();
            }
            else if (method == "save")
            {
                // Returns code 444 as JSON when no user is in the session. Response.End ends the
                // request, so the save below runs only for a logged-in user.
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { code = 444, message = "登入失效", dev = "-1'" }));
                    Response.End();
                }
                // The dictionary is seeded with the query id, and every posted field is added
                // after it. Dictionary.Add throws ArgumentException if the form also posts a field
                // named id.
                Dictionary<string, string> formData = new Dictionary<string, string> { { "id", id } };
                foreach (var key in Request.Form.Keys)
                {
                    formData.Add(key.ToString(), Request.Form[key.ToString()]);
                }
                string developId2 = "";
                // Two checks must pass before saving: the posted developId must belong to the
                // caller, and when id is not empty, the developer record that owns that project
                // must belong to the caller too. If either fails, the result is code -1 with no
                // save. developId2 is filled by reference and returned as dev.
                ReturnCode str = webResourcePropertyServiceInfoBLL.IsMyInfo(Request.Form["developId"]) && (string.IsNullOrEmpty(id) || webResourcePropertyServiceInfoBLL.IsMyInfo(webResourcePropertyServiceInfoBLL.GetProjectInfoId(id))) ? developBll.SaveProjectItemsNew(formData ,ref developId2, "Register_CompanyProjectGy") : new ReturnCode(-1, "无权操作该记录");
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = str.Code, message = str.Summary, dev = developId2 }));
                Response.End();
            }
            else if (method == "GetOldProject")
            {
                // If the caller does not own developId, the response is cleared and ended with an
                // empty body.
                if (!webResourcePropertyServiceInfoBLL.IsMyInfo(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                // Copies projects for this user and developer and gets a count back. The count is
                // written directly in front of the refreshed table markup; for example, 3 followed
                // by <tbody... is sent as "3<tbody...", so the client must split off the leading
                // digits.
                int num = developBll.CopyProject(userID, developId, "1");
                string value2 = GetProjects(developId);
                Response.Clear();
                Response.Write("" + num + value2);
                Response.End();
            }
            else if (method == "setapplygood")
            {
                // Sets the value flag on the developer, then refreshes its area totals from the
                // returned code. There is no Response.End here, so the request continues into the
                // province load and page render below.
                if (!webResourcePropertyServiceInfoBLL.IsMyInfo(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                CompanyDeveloperInfo bll = new CompanyDeveloperInfo();
                ReturnCode code = bll.SetApplygood(value, developId);

                bll.UpdateNumArea(code, developId);
            }
            else if (method == "UpFinish")
            {
                // Same ownership guard as GetOldProject: a failing check ends the request with an
                // empty body.
                if (!webResourcePropertyServiceInfoBLL.IsMyInfo(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                StringBuilder tablestr = new StringBuilder();
                // Lists the user's project errors as numbered rows starting at 1, then copies the
                // projects and recomputes area totals. When the error table is null, none of that
                // runs and the body is empty.
                DataTable table = developBll.GetProjectError(userID);
                if (table != null)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        tablestr.Append("<tr><td>" + (i + 1) + "</td><td>" + table.Rows[i]["Content"] + "</td></tr>");
                    }
                    ParameterList paras = new ParameterList();
                    // int.Parse throws FormatException if userID or developId is not numeric,
                    // including when userID is empty because no session user exists.
                    paras.addParameter("@UserID", SqlDbType.Int, 0x8, int.Parse(userID));
                    paras.addParameter("@developid", SqlDbType.Int, 0x8, int.Parse(developId));
                    DataSource.RunProc("Register_CompanyProject_CopyUpProject", paras);   //将项目表数据复制到备案的项目表中
                    string value2 = GetProjects(developId);

                    // The client splits the response at §: error rows before it, refreshed project
                    // bodies after it.
                    tablestr.Append("§" + value2);
                    // Area totals are refreshed with a success code built here, since the stored
                    // procedure returns no ReturnCode.
                    ReturnCode code = new ReturnCode();
                    code.Code = ReturnCode.Success;
                    developBll.UpdateNumArea(code, developId);
                }
                Response.Clear();
                Response.Write(tablestr.ToString());
                Response.End();
            }
            else if (method == "GetCurProject")
            {
                // Returns the current project bodies for developId with no further checks.
                string value2 = GetProjects(developId);
                Response.Clear();
                Response.Write(value2);
                Response.End();
            }
            else if (method == "del")
            {
                // Same session check as save: code 444 as JSON and the request ends.
                if (Session["WEBUserID"] == null && Session["UserID"] == null)
                {
                    Response.Clear();
                    Response.Write(JsonConvert.SerializeObject(new { code = 444, message = "登入失效", dev = "-1'" }));
                    Response.End();
                }
                // Deletion needs the developer record that owns project id to belong to the
                // caller; otherwise the response is code -1 and nothing is deleted.
                ReturnCode rCode = webResourcePropertyServiceInfoBLL.IsMyInfo(webResourcePropertyServiceInfoBLL.GetProjectInfoId(id)) ? webResourcePropertyServiceInfoBLL.DelProject(id) : new ReturnCode(-1, "无权操作该记录");
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { code = rCode.Code, message = rCode.Summary }));
                Response.End();
            }

            // Normal page render: reached when method matched none of the branches that end the
            // response, or after setapplygood.
            proTable = developBll.GetProvinces();

            string id1 = Request.QueryString["developId"];
            string IsApplyGood = Request.QueryString["IsApplyGood"];

            // Without a developId query value, only provinces are loaded and itemsBuilder stays
            // empty.
            if (!string.IsNullOrEmpty(id1))
            {
                // The hidden fields carry the developer ID and the IsApplyGood flag back to the
                // client script for its later AJAX calls.
                hidId.Value = id1;
                hidApplyGood.Value = IsApplyGood;
                DataTable table = webResourcePropertyServiceInfoBLL.GetInfoByID(id1);
                if (table != null && table.Rows != null && table.Rows.Count > 0)
                {
                    DataRow dr = table.Rows[0];
                    webResourceActivityID = PublicFuction.CNullToStr(table.Rows[0]["WebResourceActivityID"]);
                }
                else
                {
                    // With the application at the site root, path becomes empty and the redirect
                    // goes to /TrainingReg; under "/app" it goes to /app/TrainingReg. An alert
                    // script is written, then the request ends.
                    string path = Request.ApplicationPath == "/" ? "" : Request.ApplicationPath;
                    Response.Write("<script type='text/javascript'>alert('活动不存在！');");
                    Response.Write("window.location='" + path + "/TrainingReg'");
                    Response.Write("</script>");
                    Response.End();
                }
                // The rows are rendered only when the developer record exists, because the else
                // branch ends the request.
                itemsBuilder.Append(GetProjects(id1));
            }
        }

        /// <summary>
        /// Builds one tbody per project row for a developer ID, each tagged with the row ID as its
        /// class and numbered from 1. Visible cells come first, then hidden cells the edit form
        /// reads by id. Returns an empty string when there are no rows.
        /// </summary>
        protected string GetProjects(string developId)
        {
            StringBuilder stb = new StringBuilder();
            DataTable table = webResourcePropertyServiceInfoBLL.GetProjectsByDevelopId(developId);
            if (table != null && table.Rows != null && table.Rows.Count > 0)
            {
                // Display labels indexed by the stored PropertyType value, e.g. 3 gives 公寓. The
                // stored value must lie in 0–8, since the List indexer throws
                // ArgumentOutOfRangeException otherwise.
                List<string> PropertyType = new List<string> { "", "高层住宅", "多层住宅（洋房、叠拼）", "公寓", "别墅", "其他", "高层住宅（商住）", "商业", "否" };
                // Labels for PropertyType2, indexed the same way; the stored value must lie in
                // 0–10.
                List<string> PropertyType2 = new List<string> { "", "办公楼", "写字楼", "学校", "医院", "场馆", "酒店", "产业园区", "商业综合体", "其他", "否" };
                List<string> PropertyType3 = new List<string> { "", "包干制", "酬金制" };
                List<string> PropertyType4 = new List<string> { "", "未成立", "已成立", "筹备中" };
                List<string> PropertyType5 = new List<string> { "承接所属或合作开发商项目", "外拓第三方项目" };
                List<string> PropertyType6 = new List<string> { "否", "是" };
                // Running row number for the sortNum cell, starting at 1 and raised once per row.
                int i = 1;
                foreach (DataRow dr in table.Rows)
                {
                    // Every non-null string column is HTML-encoded in place before it is formatted
                    // into the markup. This changes the row values in the table itself. Non-string
                    // columns such as dates and numbers are left as they are.
                    foreach (DataColumn col in table.Columns)
                    {
                        if (col.DataType == typeof(string) && !dr.IsNull(col))
                            dr[col] = HttpUtility.HtmlEncode((string)dr[col]);
                    }
                    // Placeholder indices follow argument order, not cell order.
                    // IsPartyOrganization is argument 100, Charge_Other is 101 and the action cell
                    // is 102, even though their cells sit earlier in the template. Adding a cell
                    // means adding an argument and using its new index. Dates go through
                    // CNullToDateString, and the two type columns are mapped through the label
                    // lists.
                    stb.AppendFormat( @"<tbody class='{0}'><tr><td class='sortNum'>{1}</td>
<td id='ProjectName'>{2}</td>
<td id='ProjectAddress'>{3}</td>
<td id='Province'>{4}<br/>{5}</td>
<td id='PropertyType'>{6}</td>
<td id='PropertyType2'>{7}</td>
<td id='OwnerSatisfactionRate'>{8}</td>
<td id='BuildTotalArea' name='buildTotalArea'>{9}</td>
<td id='BuildingNum'>{10}</td>

<td class='hid' id='ProjectManager'>{11}</td>
<td class='hid' id='ProjectManagerPhone'>{12}</td>
<td class='hid' id='CommunityName'>{13}</td>
<td class='hid' id='ConstructionUnit'>{14}</td>
<td class='hid' id='ConstructionDate'>{15}</td>
<td class='hid' id='HouseDeliveryDate'>{16}</td>
<td class='hid' id='PropertyServiceArea'>{17}</td>
<td class='hid' id='PropertyServiceContractYear'>{18}</td>
<td class='hid' id='SpecificStartDate'>{19}</td>
<td class='hid' id='SpecificEndDate'>{20}</td>
<td class='hid' id='EffectiveComplaintHandlingRate'>{21}</td>
<td class='hid' id='ResidentialArea'>{22}</td>
<td class='hid' id='NotResidentialArea'>{23}</td>
<td class='hid' id='ResidenceNum'>{24}</td>
<td class='hid' id='BusinessNum'>{25}</td>
<td class='hid' id='LiftNum'>{26}</td>
<td class='hid' id='Storey9DownNum'>{27}</td>
<td class='hid' id='Storey10UpNum'>{28}</td>
<td class='hid' id='SuperHighRiseNum'>{29}</td>
<td class='hid' id='VillaNum'>{30}</td>
<td class='hid' id='GardenHouseNum'>{31}</td>
<td class='hid' id='ApartmentNum'>{32}</td>
<td class='hid' id='OtherBuildingsNum'>{33}</td>
<td class='hid' id='IsFireFightingEquipmentPass'>{34}</td>
<td class='hid' id='IsWaterSupplyOfSecondPressure'>{35}</td>
<td class='hid' id='IsIndustryCommittee'>{36}</td>
<td class='hid' id='IndustryCommitteeName'>{37}</td>
<td class='hid' id='IndustryCommitteeDirector'>{38}</td>
<td class='hid' id='IndustryCommitteePhone'>{39}</td>
<td class='hid' id='Charge_Multilayer'>{40}</td>
<td class='hid' id='Charge_High'>{41}</td>
<td class='hid' id='Charge_Villa'>{42}</td>
<td class='hid' id='Charge_GardenHouse'>{43}</td>
<td class='hid' id='Charge_Apartment'>{44}</td>
<td class='hid' id='Charge_Business'>{45}</td>
<td class='hid' id='Charge_Office'>{46}</td>
<td class='hid' id='Charge_CommercialWriting'>{47}</td>
<td class='hid' id='Charge_School'>{48}</td>
<td class='hid' id='Charge_Park'>{49}</td>
<td class='hid' id='Charge_CaseScene'>{50}</td>
<td class='hid' id='Charge_Hospital'>{51}</td>
<td class='hid' id='Charge_Venue'>{52}</td>
<td class='hid' id='Charge_WorkArea'>{53}</td>
<td class='hid' id='Charge_Hotel'>{54}</td>
<td class='hid' id='Charge_Other'>{101}</td>
<td class='hid' id='Parking_LandNum'>{55}</td>
<td class='hid' id='Parking_LandPlanNum'>{56}</td>
<td class='hid' id='Parking_LandNewNum'>{57}</td>
<td class='hid' id='Parking_UndergroundNum'>{58}</td>
<td class='hid' id='Parking_UndergroundMachineryNum'>{59}</td>
<td class='hid' id='Parking_UndergroundNotMachineryNum'>{60}</td>
<td class='hid' id='Parking_ElectricBicycleNum'>{61}</td>
<td class='hid' id='Parking_ElectricBicycleChargingStationNum'>{62}</td>
<td class='hid' id='Parking_ElectricBicyclePointNum'>{63}</td>
<td class='hid' id='ParkingCharge_Underground'>{64}</td>
<td class='hid' id='ParkingCharge_Land'>{65}</td>
<td class='hid' id='ParkingCharge_Temporary'>{66}</td>
<td class='hid' id='Project_IsDemonstration'>{67}</td>
<td class='hid' id='Project_DemonstrationYear'>{68}</td>
<td class='hid' id='Project_IsRedProperty'>{69}</td>
<td class='hid' id='Project_RedPropertyYear'>{70}</td>
<td class='hid' id='Project_IsStarRating'>{71}</td>
<td class='hid' id='Project_StarRatingGrade'>{72}</td>
<td class='hid' id='Project_StarRatingYear'>{73}</td>
<td class='hid' id='Project_IsBeautifulHome'>{74}</td>
<td class='hid' id='Project_BeautifulHomeYear'>{75}</td>
<td class='hid' id='Project_OtherSituation'>{76}</td>
<td class='hid' id='IsPartyOrganization'>{100}</td>
<td class='hid' id='Party_PartyOrganizationName'>{77}</td>
<td class='hid' id='Party_IsParticipantsCrossAppointment'>{78}</td>
<td class='hid' id='Party_ParticipantsNum'>{79}</td>
<td class='hid' id='Party_IsPartyBuildingInstructors'>{80}</td>
<td class='hid' id='Party_IsCitySelection'>{81}</td>
<td class='hid' id='Party_CitySelectionNum'>{82}</td>
<td class='hid' id='Party_IsAreaCountySelection'>{83}</td>
<td class='hid' id='Party_AreaCountySelectionNum'>{84}</td>
<td class='hid' id='Party_IsTwoMembersAndOneSecretary'>{85}</td>
<td class='hid' id='Party_CommunityName'>{86}</td>
<td class='hid' id='Waste_ISConfigureCleaning1_300'>{87}</td>
<td class='hid' id='Waste_ResidentialQuartersTotalNum'>{88}</td>
<td class='hid' id='Waste_CleaningNum'>{89}</td>
<td class='hid' id='Waste_IsCollectionRoom'>{90}</td>
<td class='hid' id='Waste_CollectionRoomNum'>{91}</td>
<td class='hid' id='Waste_CollectionRoomArea'>{92}</td>
<td class='hid' id='Waste_IsSetBuffer'>{93}</td>
<td class='hid' id='Waste_BufferNum'>{94}</td>
<td class='hid' id='Waste_BufferArea'>{95}</td>
<td class='hid' id='Waste_TemporaryPointNum'>{96}</td>
<td class='hid' id='Waste_TemporaryPointArea'>{97}</td>
<td class='hid' id='Waste_IsTransportCompany'>{98}</td>
<td class='hid' id='Waste_TransportCompanyName'>{99}</td>
<td>{102}</td>",
                    PublicFuction.CNullToStr(dr["ID"]), i++,
                    PublicFuction.CNullToStr(dr["ProjectName"]),
                    PublicFuction.CNullToStr(dr["ProjectAddress"]),
                    PublicFuction.CNullToStr(dr["Province"]),
                    PublicFuction.CNullToStr(dr["City"]),
                    PropertyType[PublicFuction.CNullToInt(dr["PropertyType"])],
                    PropertyType2[PublicFuction.CNullToInt(dr["PropertyType2"])],
                    PublicFuction.CNullToStr(dr["OwnerSatisfactionRate"]),
                    PublicFuction.CNullToStr(dr["BuildTotalArea"]),
                    PublicFuction.CNullToStr(dr["BuildingNum"]),

                    PublicFuction.CNullToStr(dr["ProjectManager"]),
                    PublicFuction.CNullToStr(dr["ProjectManagerPhone"]),
                    PublicFuction.CNullToStr(dr["CommunityName"]),
                    PublicFuction.CNullToStr(dr["ConstructionUnit"]),
                    PublicFuction.CNullToDateString(dr["ConstructionDate"]),
                    PublicFuction.CNullToDateString(dr["HouseDeliveryDate"]),
                    PublicFuction.CNullToStr(dr["PropertyServiceArea"]),
                    PublicFuction.CNullToStr(dr["PropertyServiceContractYear"]),
                    PublicFuction.CNullToDateString(dr["SpecificStartDate"]),
                    PublicFuction.CNullToStr(dr["SpecificEndDate"]),
                    PublicFuction.CNullToStr(dr["EffectiveComplaintHandlingRate"]),
                    PublicFuction.CNullToStr(dr["ResidentialArea"]),
                    PublicFuction.CNullToStr(dr["NotResidentialArea"]),
                    PublicFuction.CNullToStr(dr["ResidenceNum"]),
                    PublicFuction.CNullToStr(dr["BusinessNum"]),
                    PublicFuction.CNullToStr(dr["LiftNum"]),
                    PublicFuction.CNullToStr(dr["Storey9DownNum"]),
                    PublicFuction.CNullToStr(dr["Storey10UpNum"]),
                    PublicFuction.CNullToStr(dr["SuperHighRiseNum"]),
                    PublicFuction.CNullToStr(dr["VillaNum"]),
                    PublicFuction.CNullToStr(dr["GardenHouseNum"]),
                    PublicFuction.CNullToStr(dr["ApartmentNum"]),
                    PublicFuction.CNullToStr(dr["OtherBuildingsNum"]),
                    PublicFuction.CNullToStr(dr["IsFireFightingEquipmentPass"]),
                    PublicFuction.CNullToStr(dr["IsWaterSupplyOfSecondPressure"]),
                    PublicFuction.CNullToStr(dr["IsIndustryCommittee"]),
                    PublicFuction.CNullToStr(dr["IndustryCommitteeName"]),
                    PublicFuction.CNullToStr(dr["IndustryCommitteeDirector"]),
                    PublicFuction.CNullToStr(dr["IndustryCommitteePhone"]),
                    PublicFuction.CNullToStr(dr["Charge_Multilayer"]),
                    PublicFuction.CNullToStr(dr["Charge_High"]),
                    PublicFuction.CNullToStr(dr["Charge_Villa"]),
                    PublicFuction.CNullToStr(dr["Charge_GardenHouse"]),
                    PublicFuction.CNullToStr(dr["Charge_Apartment"]),
                    PublicFuction.CNullToStr(dr["Charge_Business"]),
                    PublicFuction.CNullToStr(dr["Charge_Office"]),
                    PublicFuction.CNullToStr(dr["Charge_CommercialWriting"]),
                    PublicFuction.CNullToStr(dr["Charge_School"]),
                    PublicFuction.CNullToStr(dr["Charge_Park"]),
                    PublicFuction.CNullToStr(dr["Charge_CaseScene"]),
                    PublicFuction.CNullToStr(dr["Charge_Hospital"]),
                    PublicFuction.CNullToStr(dr["Charge_Venue"]),
                    PublicFuction.CNullToStr(dr["Charge_WorkArea"]),
                    PublicFuction.CNullToStr(dr["Charge_Hotel"]),
                    PublicFuction.CNullToStr(dr["Parking_LandNum"]),
                    PublicFuction.CNullToStr(dr["Parking_LandPlanNum"]),
                    PublicFuction.CNullToStr(dr["Parking_LandNewNum"]),
                    PublicFuction.CNullToStr(dr["Parking_UndergroundNum"]),
                    PublicFuction.CNullToStr(dr["Parking_UndergroundMachineryNum"]),
                    PublicFuction.CNullToStr(dr["Parking_UndergroundNotMachineryNum"]),
                    PublicFuction.CNullToStr(dr["Parking_ElectricBicycleNum"]),
                    PublicFuction.CNullToStr(dr["Parking_ElectricBicycleChargingStationNum"]),
                    PublicFuction.CNullToStr(dr["Parking_ElectricBicyclePointNum"]),
                    PublicFuction.CNullToStr(dr["ParkingCharge_Underground"]),
                    PublicFuction.CNullToStr(dr["ParkingCharge_Land"]),
                    PublicFuction.CNullToStr(dr["ParkingCharge_Temporary"]),
                    PublicFuction.CNullToStr(dr["Project_IsDemonstration"]),
                    PublicFuction.CNullToStr(dr["Project_DemonstrationYear"]),
                    PublicFuction.CNullToStr(dr["Project_IsRedProperty"]),
                    PublicFuction.CNullToStr(dr["Project_RedPropertyYear"]),
                    PublicFuction.CNullToStr(dr["Project_IsStarRating"]),
                    PublicFuction.CNullToStr(dr["Project_StarRatingGrade"]),
                    PublicFuction.CNullToStr(dr["Project_StarRatingYear"]),
                    PublicFuction.CNullToStr(dr["Project_IsBeautifulHome"]),
                    PublicFuction.CNullToStr(dr["Project_BeautifulHomeYear"]),
                    PublicFuction.CNullToStr(dr["Project_OtherSituation"]),
                    PublicFuction.CNullToStr(dr["Party_PartyOrganizationName"]),
                    PublicFuction.CNullToStr(dr["Party_IsParticipantsCrossAppointment"]),
                    PublicFuction.CNullToStr(dr["Party_ParticipantsNum"]),
                    PublicFuction.CNullToStr(dr["Party_IsPartyBuildingInstructors"]),
                    PublicFuction.CNullToStr(dr["Party_IsCitySelection"]),
                    PublicFuction.CNullToStr(dr["Party_CitySelectionNum"]),
                    PublicFuction.CNullToStr(dr["Party_IsAreaCountySelection"]),
                    PublicFuction.CNullToStr(dr["Party_AreaCountySelectionNum"]),
                    PublicFuction.CNullToStr(dr["Party_IsTwoMembersAndOneSecretary"]),
                    PublicFuction.CNullToStr(dr["Party_CommunityName"]),
                    PublicFuction.CNullToStr(dr["Waste_ISConfigureCleaning1_300"]),
                    PublicFuction.CNullToStr(dr["Waste_ResidentialQuartersTotalNum"]),
                    PublicFuction.CNullToStr(dr["Waste_CleaningNum"]),
                    PublicFuction.CNullToStr(dr["Waste_IsCollectionRoom"]),
                    PublicFuction.CNullToStr(dr["Waste_CollectionRoomNum"]),
                    PublicFuction.CNullToStr(dr["Waste_CollectionRoomArea"]),
                    PublicFuction.CNullToStr(dr["Waste_IsSetBuffer"]),
                    PublicFuction.CNullToStr(dr["Waste_BufferNum"]),
                    PublicFuction.CNullToStr(dr["Waste_BufferArea"]),
                    PublicFuction.CNullToStr(dr["Waste_TemporaryPointNum"]),
                    PublicFuction.CNullToStr(dr["Waste_TemporaryPointArea"]),
                    PublicFuction.CNullToStr(dr["Waste_IsTransportCompany"]),
                    PublicFuction.CNullToStr(dr["Waste_TransportCompanyName"]),
                    PublicFuction.CNullToStr(dr["IsPartyOrganization"]),
                    PublicFuction.CNullToStr(dr["Charge_Other"]),
                    canSave ? "<a class='update' href='javascript:void(0);'>修改</a><br/><a class='del' style='float:none' href='javascript:void(0);'>删除</a>" : "无");
                    // Each tbody holds a single row, closed here after its formatted cells.
                    stb.Append("</tr></tbody>");
                }
            }
            // The concatenated table bodies go back to itemsBuilder or straight into an AJAX
            // response.
            return stb.ToString();
        }
    }
}
