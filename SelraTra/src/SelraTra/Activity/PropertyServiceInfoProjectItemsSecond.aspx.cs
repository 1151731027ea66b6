/*
 * Serves a Web Forms page that lists the property-service projects under one developer record and
 * also answers background requests selected by the "method" query value. Page_Load first resolves
 * the current user from the session. It then dispatches to a handler that reads or changes project
 * data, and most handlers write a short reply and end the response. When no handler ends the
 * request, the page loads provinces and, given a developId, fills the hidden fields and the
 * project table. GetProjects builds the table-row markup used by both the handlers and the
 * full-page render. Write handlers first check ownership through IsMyInfo.
 */
using COSystemLib;
using COSystemLib.Base;
using Newtonsoft.Json;
using RegisterManager.Activity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using SelraTra.Common;

namespace SelraTra.Activity
{
    public partial class PropertyServiceInfoProjectItemsSecond : BasePage
    {
        /// <summary>
        /// Business object used for the city and province lookups, project saving and copying,
        /// error listing and the area-count updates.
        /// </summary>
        private CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        /// <summary>
        /// Built with a table name and used for the ownership checks, for loading the developer
        /// record, and for listing and deleting its projects.
        /// </summary>
        private WebResourcePropertyServiceInfo webResourcePropertyServiceInfoBLL = new WebResourcePropertyServiceInfo("Register_WebResource_PropertyServiceInfo");
        /// <summary>
        /// Taken from the first row that GetInfoByID returns when a developId is in the query
        /// string; it stays null on any other request.
        /// </summary>
        public string webResourceActivityID;
        /// <summary>
        /// Provinces are loaded only on the full-page path. Handlers that call Response.End never
        /// reach that assignment.
        /// </summary>
        public DataTable proTable = null;
        /// <summary>
        /// Receives the markup that GetProjects returns for the developId in the query string.
        /// </summary>
        public StringBuilder itemsBuilder = new StringBuilder();
        public StringBuilder typeValueBuilder = new StringBuilder();
        public StringBuilder ErrorBuilder = new StringBuilder();
        /// <summary>
        /// Read by GetProjects to choose between the edit and delete links and the plain "无" cell
        /// for every row.
        /// </summary>
        public bool canSave = true;
        public string resourceID;
        public string comPro;
        public string comCity;
        /// <summary>
        /// Set to true only when the session UserID is the string "1".
        /// </summary>
        public bool isAdmin = false;
        /// <summary>
        /// Holds the WEBUserID session value, or the UserID session value when WEBUserID is absent.
        /// It stays empty when neither is present.
        /// </summary>
        public string userID = "";
        /// <summary>
        /// Set from the developId query value on full-page renders.
        /// </summary>
        protected HtmlInputHidden hidId;
        /// <summary>
        /// Set from the IsApplyGood query value in the same step as hidId.
        /// </summary>
        protected HtmlInputHidden hidApplyGood;
        /// <summary>
        /// base.OnInit runs only when the session has no UserID or the query UserID is blank. When
        /// both are present, BasePage initialisation is skipped for that request.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (Session["UserID"] == null || string.IsNullOrWhiteSpace(Request.QueryString["UserID"]))
            {
                base.OnInit(e);
            }
        }

        /// <summary>
        /// 能不能修改保存
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private bool CanSave(DataRow row)
        {
            // A session UserID takes precedence: the answer is then the Modify flag of the
            // authorization built for code "107515", and the row's status is not read.
            if (Session["UserID"] != null)
            {
                Authorization auth = new Authorization("107515");
                return auth.Modify;
            }
            else
            {
                // Status comes from the row as a string, so a null value compares as text. For
                // example, status "4" with a WEBUserID in the session gives true, while "2", "3"
                // or "5" gives false whatever the session holds.
                string status = PublicFuction.CNullToStr(row["status"]);
                return status != "2" && status != "3" && status != "5" && Session["WEBUserID"] != null;

            }
        }


        protected void Page_Load(object sender, EventArgs e)
        {
            // A UserID of "1" marks the administrator. Any other value, or none, leaves isAdmin
            // false.
            if (Session["UserID"] != null && PublicFuction.CNullToStr(Session["UserID"]) == "1")
                isAdmin = true;
            string strFunction = Request.QueryString["method"];
            string id = Request.QueryString["id"];
            string developId = Request.QueryString["developId"];
            string value = Request.QueryString["value"];

            // WEBUserID is preferred over UserID. The handlers below that parse userID as an
            // integer need one of the two.
            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userID = Session["UserID"].ToString();
            }
            // Returns option tags for the province posted as pName, using each City value as both
            // value and text. If the lookup yields no table, the body is empty.
            if (strFunction == "getCity")
            {
                string pName = Request.Form["pName"];
                DataTable dt = developBll.GetCitys(pName);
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
                // Response.End stops the request here, so the page setup below does not run for
                // this method.
                Response.End();
            }
            else if (strFunction == "save")
            {
                // The query id is added before the form fields. A form field also named "id" would
                // make Dictionary.Add throw an ArgumentException.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("id", id);
                foreach (string key in Request.Form.Keys)
                {
                    dic.Add(key, Request.Form[key]);
                }
                string showInfo = "";
                // The posted developId must belong to the user. When id is non-empty, the
                // project's parent record, found through GetProjectInfoId, must belong to the user
                // as well. Only then does SaveProjectItemsNew run with the
                // "Register_CompanyProjectGy" name; otherwise the code is -1 with a refusal
                // message. SaveProjectItemsNew fills showInfo through ref.
                ReturnCode rc = webResourcePropertyServiceInfoBLL.IsMyInfo(Request.Form["developId"]) && (string.IsNullOrEmpty(id) || webResourcePropertyServiceInfoBLL.IsMyInfo(webResourcePropertyServiceInfoBLL.GetProjectInfoId(id))) ? developBll.SaveProjectItemsNew(dic, ref showInfo,"Register_CompanyProjectGy") : new ReturnCode(-1, "无权操作该记录");
                Response.Clear();
                // The client receives Code, Summary and ShowInfo as one JSON object. ShowInfo
                // stays empty when the ownership check fails.
                Response.Write(JsonConvert.SerializeObject(new { Code = rc.Code, Summary = rc.Summary, ShowInfo = showInfo }));
                Response.End();
            }
            else if (strFunction == "GetOldProject")
            {
                // A failed ownership check ends the response with an empty body before anything is
                // copied.
                if (!webResourcePropertyServiceInfoBLL.IsMyInfo(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                // The copy count and the refreshed rows are written back to back with no
                // separator. A result of 3 gives a body of "3<tbody class=...". The client must
                // split off the leading number.
                int result = developBll.CopyProject(userID, developId, "1");
                string projects = GetProjects(developId);
                Response.Clear();
                Response.Write(result + projects);
                Response.End();
            }
            else if (strFunction == "setapplygood")
            {
                // Same ownership gate as above, ending with an empty body on failure.
                if (!webResourcePropertyServiceInfoBLL.IsMyInfo(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                CompanyDeveloperInfo bll = new CompanyDeveloperInfo();
                // The value query string is stored for the developer, and the returned code is
                // passed on to UpdateNumArea.
                ReturnCode result = bll.SetApplygood(value, developId);
                // No Response.End follows, so this request continues into the full-page setup
                // below and returns the whole page.
                bll.UpdateNumArea(result, developId);
            }
            else if (strFunction == "UpFinish")
            {
                // Ownership is checked before the error list is read and before the copy procedure
                // runs.
                if (!webResourcePropertyServiceInfoBLL.IsMyInfo(developId))
                {
                    Response.Clear();
                    Response.End();
                }
                StringBuilder str = new StringBuilder();
                // Errors are read for the user before the procedure runs. Each error becomes a
                // numbered table row that starts at 1.
                DataTable data = developBll.GetProjectError(userID);
                if (data != null)
                {
                    for (int i = 0; i < data.Rows.Count; i++)
                    {
                        str.Append("<tr><td>" + (i + 1) + "</td><td>" + data.Rows[i]["Content"] + "</td></tr>");
                    }
                }
                ParameterList paramList = new ParameterList();
                // int.Parse throws a FormatException if userID is empty or developId is not
                // numeric. The procedure is then never reached.
                paramList.addParameter("@UserID", SqlDbType.Int, 8, int.Parse(userID));
                paramList.addParameter("@developid", SqlDbType.Int, 8, int.Parse(developId));
                // Runs the stored procedure with the user and developer ids. The project list is
                // read only after it returns.
                DataSource.RunProc("Register_CompanyProject_CopyUpProject", paramList);

                string projects = GetProjects(developId);
                // The "§" character separates the error rows from the refreshed project rows. The
                // client splits the body on it.
                str.Append("§" + projects);
                // A success code is built by hand so UpdateNumArea treats this run as a successful
                // change.
                ReturnCode rc = new ReturnCode();
                rc.Code = ReturnCode.Success;
                developBll.UpdateNumArea(rc, developId);
                Response.Clear();
                Response.Write(str.ToString());
                Response.End();

            }
            else if (strFunction == "GetCurProject")
            {
                // Returns only the current row markup for developId, with no wrapper.
                string projects = GetProjects(developId);
                Response.Clear();
                Response.Write(projects);
                Response.End();
            }
            else if (strFunction == "del")
            {
                // Ownership is judged on the parent record of project id. A refused delete returns
                // -1 and the message, and nothing is removed.
                ReturnCode rc = webResourcePropertyServiceInfoBLL.IsMyInfo(webResourcePropertyServiceInfoBLL.GetProjectInfoId(id)) ? webResourcePropertyServiceInfoBLL.DelProject(id) : new ReturnCode(-1, "无权操作该记录");
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { Code = rc.Code, Summary = rc.Summary }));
                Response.End();
            }

            // Full-page path, reached when no handler above ended the response.
            proTable = developBll.GetProvinces();
            string resourceActivityID = Request.QueryString["developId"];
            string resApplygood = Request.QueryString["IsApplyGood"];
            // Without a developId the page renders with provinces only, and the project table
            // stays empty.
            if (!string.IsNullOrEmpty(resourceActivityID))
            {
                hidId.Value = resourceActivityID;
                hidApplyGood.Value = resApplygood;

                DataTable dtTmp = webResourcePropertyServiceInfoBLL.GetInfoByID(resourceActivityID);
                // A missing developer record triggers an alert and a redirect to TrainingReg.
                // ApplicationPath "/" becomes "", so the target is "/TrainingReg"; "/site" gives
                // "/site/TrainingReg".
                if (dtTmp != null && dtTmp.Rows != null && dtTmp.Rows.Count > 0)
                {
                    webResourceActivityID = PublicFuction.CNullToStr(dtTmp.Rows[0]["WebResourceActivityID"]);
                }
                else
                {
                    string apppath = (Request.ApplicationPath == "/" ? "" : Request.ApplicationPath);
                    Response.Write("<script type='text/javascript'>alert('活动不存在！');");
                    Response.Write("window.location='" + apppath + "/TrainingReg'");
                    Response.Write("</script>");
                    Response.End();
                }

                // Row markup for the same developId goes into itemsBuilder.
                itemsBuilder.Append(GetProjects(resourceActivityID));
            }




        }

        /// <summary>
        /// 获取修改页
        /// </summary>
        /// <param name="developId"></param>
        /// <returns></returns>
        protected string GetProjects(string developId)
        {
            // When the lookup returns no rows, the method returns an empty string.
            StringBuilder builder = new StringBuilder();
            DataTable dt = webResourcePropertyServiceInfoBLL.GetProjectsByDevelopId(developId);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                // PropertyType and PropertyType2 are integer indexes into these lists, and index 0
                // gives an empty cell. An index past the end, such as 9 for types, throws
                // ArgumentOutOfRangeException.
                List<string> types = new List<string> { "", "高层住宅", "多层住宅（洋房、叠拼）", "公寓", "别墅", "其他", "高层住宅（商住）", "商业", "否" };
                List<string> types2 = new List<string> { "", "办公楼", "写字楼", "学校", "医院", "场馆", "酒店", "产业园区", "商业综合体", "其他", "否" };

                // The display number starts at 1 and increases once per row, independent of the
                // ID.
                int i = 1;
                foreach (DataRow row in dt.Rows)
                {
                    // String columns are HTML-encoded in place within the DataTable before
                    // formatting. Numeric and date columns go through the CNullTo conversions
                    // unencoded.
                    foreach (DataColumn col in dt.Columns)
                    {
                        if (col.DataType == typeof(string) && !row.IsNull(col))
                            row[col] = HttpUtility.HtmlEncode((string)row[col]);
                    }
                    // Argument order must match the placeholder numbers. {0} is the row ID used as
                    // the tbody class, and {1} is the display number. {100} (IsPartyOrganization)
                    // and {101} (Charge_Other) appear mid-template but are the last data
                    // arguments, and {102} is the action cell. Adding a column means appending an
                    // argument and using the next free index. A placeholder with no matching
                    // argument throws a FormatException.
                    builder.AppendFormat(@"<tbody class='{0}'><tr><td class='sortNum'>{1}</td>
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
    PublicFuction.CNullToStr(row["ID"]),
    i++,
    PublicFuction.CNullToStr(row["ProjectName"]),
    PublicFuction.CNullToStr(row["ProjectAddress"]),
    PublicFuction.CNullToStr(row["Province"]),
    PublicFuction.CNullToStr(row["City"]),
    types[PublicFuction.CNullToInt(row["PropertyType"])],
    types2[PublicFuction.CNullToInt(row["PropertyType2"])],
    PublicFuction.CNullToStr(row["OwnerSatisfactionRate"]),
    PublicFuction.CNullToStr(row["BuildTotalArea"]),
    PublicFuction.CNullToStr(row["BuildingNum"]),
    PublicFuction.CNullToStr(row["ProjectManager"]),
    PublicFuction.CNullToStr(row["ProjectManagerPhone"]),
    PublicFuction.CNullToStr(row["CommunityName"]),
    PublicFuction.CNullToStr(row["ConstructionUnit"]),
    PublicFuction.CNullToDateString(row["ConstructionDate"]),
    PublicFuction.CNullToDateString(row["HouseDeliveryDate"]),
    PublicFuction.CNullToStr(row["PropertyServiceArea"]),
    PublicFuction.CNullToStr(row["PropertyServiceContractYear"]),
    PublicFuction.CNullToDateString(row["SpecificStartDate"]),
    PublicFuction.CNullToStr(row["SpecificEndDate"]),
    PublicFuction.CNullToStr(row["EffectiveComplaintHandlingRate"]),
    PublicFuction.CNullToStr(row["ResidentialArea"]),
    PublicFuction.CNullToStr(row["NotResidentialArea"]),
    PublicFuction.CNullToStr(row["ResidenceNum"]),
    PublicFuction.CNullToStr(row["BusinessNum"]),
    PublicFuction.CNullToStr(row["LiftNum"]),
    PublicFuction.CNullToStr(row["Storey9DownNum"]),
    PublicFuction.CNullToStr(row["Storey10UpNum"]),
    PublicFuction.CNullToStr(row["SuperHighRiseNum"]),
    PublicFuction.CNullToStr(row["VillaNum"]),
    PublicFuction.CNullToStr(row["GardenHouseNum"]),
    PublicFuction.CNullToStr(row["ApartmentNum"]),
    PublicFuction.CNullToStr(row["OtherBuildingsNum"]),
    PublicFuction.CNullToStr(row["IsFireFightingEquipmentPass"]),
    PublicFuction.CNullToStr(row["IsWaterSupplyOfSecondPressure"]),
    PublicFuction.CNullToStr(row["IsIndustryCommittee"]),
    PublicFuction.CNullToStr(row["IndustryCommitteeName"]),
    PublicFuction.CNullToStr(row["IndustryCommitteeDirector"]),
    PublicFuction.CNullToStr(row["IndustryCommitteePhone"]),
    PublicFuction.CNullToStr(row["Charge_Multilayer"]),
    PublicFuction.CNullToStr(row["Charge_High"]),
    PublicFuction.CNullToStr(row["Charge_Villa"]),
    PublicFuction.CNullToStr(row["Charge_GardenHouse"]),
    PublicFuction.CNullToStr(row["Charge_Apartment"]),
    PublicFuction.CNullToStr(row["Charge_Business"]),
    PublicFuction.CNullToStr(row["Charge_Office"]),
    PublicFuction.CNullToStr(row["Charge_CommercialWriting"]),
    PublicFuction.CNullToStr(row["Charge_School"]),
    PublicFuction.CNullToStr(row["Charge_Park"]),
    PublicFuction.CNullToStr(row["Charge_CaseScene"]),
    PublicFuction.CNullToStr(row["Charge_Hospital"]),
    PublicFuction.CNullToStr(row["Charge_Venue"]),
    PublicFuction.CNullToStr(row["Charge_WorkArea"]),
    PublicFuction.CNullToStr(row["Charge_Hotel"]),
    PublicFuction.CNullToStr(row["Parking_LandNum"]),
    PublicFuction.CNullToStr(row["Parking_LandPlanNum"]),
    PublicFuction.CNullToStr(row["Parking_LandNewNum"]),
    PublicFuction.CNullToStr(row["Parking_UndergroundNum"]),
    PublicFuction.CNullToStr(row["Parking_UndergroundMachineryNum"]),
    PublicFuction.CNullToStr(row["Parking_UndergroundNotMachineryNum"]),
    PublicFuction.CNullToStr(row["Parking_ElectricBicycleNum"]),
    PublicFuction.CNullToStr(row["Parking_ElectricBicycleChargingStationNum"]),
    PublicFuction.CNullToStr(row["Parking_ElectricBicyclePointNum"]),
    PublicFuction.CNullToStr(row["ParkingCharge_Underground"]),
    PublicFuction.CNullToStr(row["ParkingCharge_Land"]),
    PublicFuction.CNullToStr(row["ParkingCharge_Temporary"]),
    PublicFuction.CNullToStr(row["Project_IsDemonstration"]),
    PublicFuction.CNullToStr(row["Project_DemonstrationYear"]),
    PublicFuction.CNullToStr(row["Project_IsRedProperty"]),
    PublicFuction.CNullToStr(row["Project_RedPropertyYear"]),
    PublicFuction.CNullToStr(row["Project_IsStarRating"]),
    PublicFuction.CNullToStr(row["Project_StarRatingGrade"]),
    PublicFuction.CNullToStr(row["Project_StarRatingYear"]),
    PublicFuction.CNullToStr(row["Project_IsBeautifulHome"]),
    PublicFuction.CNullToStr(row["Project_BeautifulHomeYear"]),
    PublicFuction.CNullToStr(row["Project_OtherSituation"]),
    PublicFuction.CNullToStr(row["Party_PartyOrganizationName"]),
    PublicFuction.CNullToStr(row["Party_IsParticipantsCrossAppointment"]),
    PublicFuction.CNullToStr(row["Party_ParticipantsNum"]),
    PublicFuction.CNullToStr(row["Party_IsPartyBuildingInstructors"]),
    PublicFuction.CNullToStr(row["Party_IsCitySelection"]),
    PublicFuction.CNullToStr(row["Party_CitySelectionNum"]),
    PublicFuction.CNullToStr(row["Party_IsAreaCountySelection"]),
    PublicFuction.CNullToStr(row["Party_AreaCountySelectionNum"]),
    PublicFuction.CNullToStr(row["Party_IsTwoMembersAndOneSecretary"]),
    PublicFuction.CNullToStr(row["Party_CommunityName"]),
    PublicFuction.CNullToStr(row["Waste_ISConfigureCleaning1_300"]),
    PublicFuction.CNullToStr(row["Waste_ResidentialQuartersTotalNum"]),
    PublicFuction.CNullToStr(row["Waste_CleaningNum"]),
    PublicFuction.CNullToStr(row["Waste_IsCollectionRoom"]),
    PublicFuction.CNullToStr(row["Waste_CollectionRoomNum"]),
    PublicFuction.CNullToStr(row["Waste_CollectionRoomArea"]),
    PublicFuction.CNullToStr(row["Waste_IsSetBuffer"]),
    PublicFuction.CNullToStr(row["Waste_BufferNum"]),
    PublicFuction.CNullToStr(row["Waste_BufferArea"]),
    PublicFuction.CNullToStr(row["Waste_TemporaryPointNum"]),
    PublicFuction.CNullToStr(row["Waste_TemporaryPointArea"]),
    PublicFuction.CNullToStr(row["Waste_IsTransportCompany"]),
    PublicFuction.CNullToStr(row["Waste_TransportCompanyName"]),
    PublicFuction.CNullToStr(row["IsPartyOrganization"]),
    PublicFuction.CNullToStr(row["Charge_Other"]),
    canSave ? "<a class='update' href='javascript:void(0);'>修改</a><br/><a class='del' style='float:none' href='javascript:void(0);'>删除</a>" : "无");

                    builder.Append("</body>");
                }
            }

            // Returns the row markup for every row concatenated, with no enclosing table tag.
            return builder.ToString();
        }

    }
}
