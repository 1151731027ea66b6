/*
 * Streams registration data to the browser as downloadable documents. Page_Load reads the posted
 * method field. downCreditAll fills a credit-application template through DocumentBuilder; every
 * other value goes to Down, which reads id, typeId and activityTypeId from the request. typeId 1
 * fills a company template by bookmark, choosing the template and the filler first by
 * activityTypeId and then by RegType. typeId 2 builds an HTML project list from each project's
 * SonProperty XML and passes it to COSystemLib.Tools.Word. The fillers share the data-access
 * fields and the ToSqlId and ToSqlIdList helpers, which turn request IDs into integer text before
 * it is placed in SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using RegisterManagerLib;
using RegisterManager.Activity;
using COSystemLib;
using COSystemLib.Base;
using System.Xml.Linq;
using System.Text;
using System.IO;
using System.Drawing;
using Aspose.Words;
using RegisterManager.CompanyMember;

namespace SelraTra.Activity
{
    /// <summary>
    /// 下载
    /// </summary>
    public partial class download : Common.BasePage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        CompanyMember cmBll = new CompanyMember();
        CompanyMemberRecommen cmrBll = new CompanyMemberRecommen();
        /// <summary>
        /// Supplies the company registration row (GetByResourceId and its Gd and Wh variants) and
        /// the developer project rows behind GetProjItems, CdGetProjItems and GdGetProjItems.
        /// GetCompanyName also reads from it, so the heading of those project lists and the company
        /// forms come from the same source.
        /// </summary>
        CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        /// <summary>
        /// Credit data access used only by DownCreditAll and its three Goto helpers: the ownership
        /// check, the basic row, the project list and the two employee lists. Each query gets a
        /// filter string that ends in the numeric record ID.
        /// </summary>
        RegisterCreditInfo creBll = new RegisterCreditInfo();


        /// <summary>
        /// Constructed with the same name the company-name query in
        /// DownByTemplate_PropertyServiceBasicInfo selects from. It serves activityTypeId 12, whose
        /// row fills the basic-information template.
        /// </summary>
        WebResourcePropertyServiceInfo webResourcePropertyServiceBasicInfoBLL = new WebResourcePropertyServiceInfo("Register_WebResource_PropertyServiceBasicInfo");
        /// <summary>
        /// Same type, constructed with the property-service name. It serves activityTypeId 13 for
        /// both the company template (DownByTemplate_PropertyServiceInfo) and the flat project list
        /// (GyGetProjItems through GyDownProj).
        /// </summary>
        WebResourcePropertyServiceInfo webResourcePropertyServiceInfoBLL = new WebResourcePropertyServiceInfo("Register_WebResource_PropertyServiceInfo");

        /// <summary>
        /// Only the posted form field is consulted, so a method given in the query string is
        /// ignored and the request falls to Down. Down reads its own parameters through
        /// Request[...], which also searches the query string, so a plain GET link carrying id and
        /// typeId still produces a document. Every value other than downCreditAll, including a
        /// missing one, ends up in Down.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string method = Request.Form["method"];
            switch (method)
            {
                case "down":
                    Down();
                    break;
                case "downCreditAll":
                    DownCreditAll();
                    break;
                default:
                    Down();
                    break;
            }

        }
        /// <summary>
        /// Reads id (the activity record ID that every filler queries by), typeId (1 for the
        /// company form, 2 for the project list) and activityTypeId. A typeId other than 1 or 2
        /// matches no case, and nothing is written to the response.
        /// </summary>
        protected void Down()
        {
            string statusID = Request["id"];
            string typeId = Request["typeId"];
            string activityTypeId = Request["activityTypeId"];//活动id

            // Only empty strings are rejected here. An absent parameter arrives as null and passes
            // this test. A null typeId then matches no case in the switch below, so the page
            // returns with neither a document nor an alert.
            if (typeId == "" || statusID == "")
            {
                // The alert script is the whole response body in this branch; no document follows
                // it.
                Response.Write("<script type='text/javascript'>alert('参数有误')</script>");
            }
            else {
                switch (typeId)
                {
                    case "1": //申请填写内容
                        DownCompany(statusID, typeId, activityTypeId);                       
                        break;
                    case "2":  //申请填写内容
                        // activityTypeId 13 takes priority over the site type. Its projects come
                        // from the property-service table rather than the developer projects that
                        // the RegType branches read. activityTypeId 12 has no branch of its own
                        // here and goes through the RegType checks like any other value.
                        if (activityTypeId == "13")
                        {//物业公司申请填写
                            GyDownProj(statusID);
                        }
                        else
                        {
                            // Any RegType other than 5, 3 or 9 falls through to DownProj. This
                            // includes 1, 10 and any value the enum does not list.
                            if (RegType == (int)RegisterType.GDMember)
                            {
                                GdDownProj(statusID);
                            }
                            else if (RegType == (int)RegisterType.WHMember)
                            {
                                WhDownProject(statusID);
                            }
                            else if (RegType == (int)RegisterType.CDMember)
                            {
                                CdDownProj(statusID);
                            }
                            else
                            {
                                DownProj(statusID);
                            }
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Resolves the template and the filler in two separate if-chains that must stay in step.
        /// activityTypeId 12 and 13 win over RegType. After them, RegType 1 or 10, then 5, 3 and 9
        /// pick site templates. Example: RegType 5 selects wuyeDevelopTemplateNew_gd.doc and
        /// GdDownByTemplate. RegType 1 selects the _norsalix template but the generic
        /// DownByTemplate. An unlisted RegType keeps wuyeDevelopTemplateNew.doc and also uses
        /// DownByTemplate. typeId is passed in but does not affect the choice.
        /// </summary>
        private void DownCompany(string statusID, string typeId, string activityTypeId="")
        {
            // Default template path, resolved against the page's folder through the relative
            // ../module path. It is used only when neither activityTypeId branch nor any RegType
            // branch below replaces it.
            string template = Server.MapPath("../module/wuyeDevelopTemplateNew.doc");

            if (activityTypeId == "12")//物业企业 基本情况登记
            {
                template = Server.MapPath("../module/wuyeDevelopTemplate_PropertyServiceBasicInfo.doc");
            }
            else if (activityTypeId == "13")//物业企业情况登记
            {
                template = Server.MapPath("../module/wuyeDevelopTemplate_PropertyServiceInfo.doc");
            }
            else
            {
                // RegType 1 and 10 share one template. Both later fall to DownByTemplate, which
                // skips the SatisfiedFrequency and EvaluatOrganization marks for exactly these two
                // values.
                if (RegType == (int)RegisterType.SelraTra || RegType == (int)RegisterType.NORSALIXGreenMember)
                {
                    //物业服务企业登记表
                    template = Server.MapPath("../module/wuyeDevelopTemplateNew_norsalix.doc");
                }
                else if (RegType == (int)RegisterType.GDMember)
                {
                    //物业服务企业——数据采集
                    template = Server.MapPath("../module/wuyeDevelopTemplateNew_gd.doc");
                }
                else if (RegType == (int)RegisterType.WHMember)
                {
                    //物业服务企业——数据采集
                    template = Server.MapPath("../module/wuyeDevelopTemplateNew_wh.doc");
                }
                else if (RegType == (int)RegisterType.CDMember)
                {
                    //物业服务企业——数据采集
                    template = Server.MapPath("../module/wuyeDevelopTemplateNew_cd.doc");
                }
            }

            // The second chain picks the filler. Each filler loads a different row shape
            // (GetByResourceId, GdGetByResourceId, WhGetByResourceId or a property-service table),
            // so the template chosen above must carry bookmarks named after that shape's columns.
            if (activityTypeId == "12")
            {
                //物业公司基本情况
                DownByTemplate_PropertyServiceBasicInfo(statusID, template);
            }
            else if (activityTypeId == "13")
            {
                //物业公司情况
                DownByTemplate_PropertyServiceInfo(statusID, template);
            }
            else
            {
                // Only these three site types have fillers of their own. The final else covers
                // RegType 1, 10 and every unlisted value with DownByTemplate.
                if (RegType == (int)RegisterType.GDMember)
                {
                    GdDownByTemplate(statusID, template);
                }
                else if (RegType == (int)RegisterType.WHMember)
                {
                    WhDownByTemplate(statusID, template);
                }
                else if (RegType == (int)RegisterType.CDMember)
                {
                    CdDownByTemplate(statusID, template);
                }
                else {
                    //物业企业登记
                    DownByTemplate(statusID, template);
                }

            }
        }

        /// <summary>
        /// Minimal filler. For each column of the GetByResourceId result, it writes the first row's
        /// value at a bookmark of the same name when the template has one; checkbox columns get no
        /// special handling. The row at index 0 is read only once a matching bookmark is found.
        /// With no rows, that read throws inside the try, and the error path below runs.
        /// </summary>
        private void DownRecommen(string statusID)
        {
            string template = Server.MapPath("../module/wuyeDevelopTemplateNew.doc");

            // The four s characters still print the seconds once as two digits, because .NET
            // clamps longer seconds tokens to two. The name is therefore 14 digits plus .doc; a
            // time of 14:05:07 ends the digits in 140507.
            string name = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";

            // Fetched before the try, so a failure in this call is not handled by the catch below.
            DataTable table = developBll.GetByResourceId(statusID);
            try
            {
                Document doc = new Document(template);
                DocumentBuilder builder = new DocumentBuilder(doc);
                foreach (DataColumn dc in table.Columns)
                {
                    string fieldName = dc.ColumnName;
                    if (builder.MoveToBookmark(fieldName))
                        builder.Write(PublicFuction.CNullToStr(table.Rows[0][fieldName]));
                }
                // Streams the document into the current HTTP response in .doc format under the
                // timestamp name. The name is digits only, so it is not URL-encoded as the
                // company-named downloads are.
                doc.Save(name, SaveFormat.Doc, SaveType.OpenInWord, Response);

            }
            catch (Exception exp)
            {
                // Any failure while loading the template, filling it or saving is logged under the
                // same label. exp.Message is then placed inside a JavaScript alert, and
                // Response.End stops the request; ASP.NET ends the page by raising
                // ThreadAbortException after flushing what was written.
                new COSystemLib.Log.DBLogger().LogException("导出word异常", exp);
                Response.Write("<script type='text/javascript'>alert('" + exp.Message + "')</script>");
                Response.End();
            }
        }

        /// <summary>
        /// Reuses DownByTemplate with the member-notice template, so the download name, the
        /// checkbox marks and the RegType rules of that method apply unchanged. The .docx template
        /// is still saved in .doc format under a .doc name.
        /// </summary>
        private void DownNotice(string statusID)
        {
            string template = Server.MapPath("../module/membernotice.docx");
            DownByTemplate(statusID, template);
        }


        /// <summary>
        /// Builds the table rows for the project list shared by DownProj and WhDownProject. Each
        /// project row carries an XML SonProperty whose child elements are its property-type
        /// entries. The first entry fills the main row, and every later entry adds a short row. The
        /// per-project cells use a rowspan equal to the entry count so they cover all those rows.
        /// sumArea comes back as the sum of every entry's buildArea after each is rounded to two
        /// places.
        /// </summary>
        private string GetProjItems(string statusID, out int snum, out double sumArea)
        {
            sumArea = 0;

            // Row order decides the serial numbers assigned through indexNum, starting at 1.
            DataTable table = developBll.GetAllCompanyDeveloperProjects(statusID);
            snum = 0;
            StringBuilder sb = new StringBuilder();
            // A null or empty table returns an empty string and leaves sumArea at 0. The list then
            // shows only its header, and the total line reads 0万m2.
            if (table != null && table.Rows != null && table.Rows.Count > 0)
            {
                // Lookup lists are indexed directly by stored codes. Index 0 is an empty label, so
                // code 0 prints blank. A PropertyType above 14 or a negative code throws
                // ArgumentOutOfRangeException, and nothing in this method catches it. The same
                // holds for CostType above 2 and QwnersCommittee above 3.
                List<string> listPropertyType = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "写字楼物业", "政府机关办公物业", "产业园区物业项目", "商业物业", "学校物业", "医院物业", "场馆类物业", "公共交通类物业（除机场）", "航空物业", "其他公建类物业", "其他类型物业" };
                List<string> listTypeType = new List<string>() { "", "包干制", "酬金制" };
                List<string> listQwnersCommitteeType = new List<string>() { "", "未成立", "已成立", "筹备中" };
                // This list has no leading blank, so ProjectOrigin 0 maps to the first label and 1
                // to the second. Any other value is out of range and throws.
                List<string> ListProjectOrigin = new List<string>() { "承接所属或合作开发商项目", "外拓第三方项目" };


                int indexNum = 1;
                foreach (DataRow dr in table.Rows)
                {
                    // RewardInfoYear is placed ahead of RewardInfo in the award column. A
                    // non-empty year v prints as v年 directly before the award text; an empty one
                    // adds nothing.
                    string Year = PublicFuction.CNullToStr(dr["RewardInfoYear"]);
                    // SonProperty must be well-formed XML with at least one child element.
                    // XElement.Parse throws on malformed text, and First() throws
                    // InvalidOperationException when there are no children. Neither is caught
                    // here, so the whole list fails rather than skipping the project.
                    XElement xet = XElement.Parse(PublicFuction.CNullToStr(dr["SonProperty"]));
                    IEnumerable<XElement> xelist = xet.Elements();
                    var tmp = xelist.First();


                    // Placeholder numbers do not follow column order. {14} is the entry count used
                    // in every rowspan, {16} the running serial, {19} DevelopName, {20} the origin
                    // label, {21} the completion year and {22} the electric-loss value printed to
                    // two decimals from a default of 0. Cells without rowspan ({3}, {4}, {7}, {9})
                    // belong to the first entry only. buildArea goes through double.Parse without
                    // a guard, so a non-numeric area throws here. Example: two children give
                    // rowspan='2', and a first child with PropertyType 2 prints 高层住宅.
                    sb.AppendFormat(@"<tr><td class='sortNum' rowspan='{14}'>{16}</td><td rowspan='{14}'>{0}<br />{1}</td><td rowspan='{14}'>{2}</td><td>{3}</td><td  class='Center'>{4}</td><td rowspan='{14}'>{5}</td><td rowspan='{14}'>{19}</td><td rowspan='{14}'>{6}</td>
                        <td class='Center'>{7}</td><td rowspan='{14}' class='Center'>{8}</td><td class='Center'>{9}</td><td rowspan='{14}'>{11}</td><td rowspan='{14}'>{12}</td>
                        <td rowspan='{14}'>{17}{13}</td><td rowspan='{14}'>{20}</td><td rowspan='{14}'>{21}</td><td rowspan='{14}'>{22}</td></tr>"
                         , PublicFuction.CNullToStr(dr["Province"]),
                         PublicFuction.CNullToStr(dr["City"]),
                         PublicFuction.CNullToStr(dr["ProjectName"]),
                         listPropertyType[PublicFuction.CNullToInt(tmp.Attribute("PropertyType").Value)],
                         Math.Round(double.Parse(tmp.Attribute("buildArea").Value), 2),
                         PublicFuction.CNullToStr(dr["ContractCloseDate"]),
                         PublicFuction.CNullToStr(dr["ProjectPerson"]),
                         tmp.Attribute("CostStandard").Value,
                         PublicFuction.CNullToStr(dr["CostPercent"]),
                          tmp.Attribute("HouseFold") != null ? tmp.Attribute("HouseFold").Value : "",
                         tmp.Attribute("HouseFold") != null ? tmp.Attribute("HouseFold").Value : "",
                         listTypeType[PublicFuction.CNullToInt(dr["CostType"])],
                         listQwnersCommitteeType[PublicFuction.CNullToInt(dr["QwnersCommittee"])],
                         PublicFuction.CNullToStr(dr["RewardInfo"]), xelist.Count(), PublicFuction.CNullToStr(dr["ID"]), indexNum++, !String.IsNullOrEmpty(Year) ? Year + "年" : "", tmp.Attribute("AdjustRemark") != null ? tmp.Attribute("AdjustRemark").Value : "",
                         PublicFuction.CNullToStr(dr["DevelopName"]),
                         ListProjectOrigin[PublicFuction.CNullToInt(dr["ProjectOrigin"])],
                         PublicFuction.CNullToStr(dr["ProjectFinishYear"]),
                         PublicFuction.CNullToDec(tmp.Attribute("ElectricLoss") != null ? tmp.Attribute("ElectricLoss").Value : "0").ToString("f2")
                         );

                    // i counts entries so that the loop below can skip entry 0, which the main row
                    // has already printed.
                    int i = -1;
                    // The first entry's area is added separately; if its text fails to parse, the
                    // sum simply leaves it out. Values are rounded before summing: areas 1.234 and
                    // 0.5 add 1.23 + 0.5 = 1.73.
                    try
                    {
                        sumArea += Math.Round(double.Parse(tmp.Attribute("buildArea").Value.Trim()), 2);
                    }
                    catch (Exception ex)
                    { }
                    // Every entry after the first becomes a five-cell row: type, area, fee
                    // standard, HouseFold and electric loss. ElectricLoss is blank here when the
                    // attribute is absent, while the main row prints 0.00 in that case.
                    foreach (XElement el in xelist)
                    {
                        i++;
                        if (i == 0) continue;
                        sb.AppendFormat("<tr><td>{0}</td><td class='Center'>{1}</td><td class='Center'>{2}</td><td class='Center'>{3}</td><td class='Center'>{4}</td></tr>"
                             , listPropertyType[PublicFuction.CNullToInt(el.Attribute("PropertyType").Value)],
                        Math.Round(double.Parse(el.Attribute("buildArea").Value), 2),
                        el.Attribute("CostStandard").Value,
                        el.Attribute("HouseFold") != null ? el.Attribute("HouseFold").Value : "",
                        el.Attribute("ElectricLoss") != null ? Convert.ToDouble(PublicFuction.CNullToDec(el.Attribute("ElectricLoss") != null ? el.Attribute("ElectricLoss").Value : "0")).ToString("f2") : ""
                             );

                        // Each later entry's area is added the same way. A parse failure here
                        // leaves only that entry out of the total.
                        try
                        {
                            sumArea += Math.Round(double.Parse(el.Attribute("buildArea").Value.Trim()), 2);
                        }
                        catch (Exception ex)
                        { }
                    }
                    sb.Append("");

                }
            }
            return sb.ToString();
        }

        private string CdGetProjItems(string statusID, out int snum, out double sumArea)
        {
            sumArea = 0;

            DataTable table = developBll.GetAllCompanyDeveloperProjects(statusID);
            snum = 0;
            StringBuilder sb = new StringBuilder();
            if (table != null && table.Rows != null && table.Rows.Count > 0)
            {

                // Fifteen labels, with index 0 blank. The order differs from GetProjItems, so one
                // stored code prints differently in the two lists. Code 11 is 城市服务 here but
                // 公共交通类物业（除机场） there.
                List<string> listPropertyType = new List<string>() { "", "多层住宅物业", "高层住宅物业", "独立式住宅物业", "保障性住宅物业", "办公写字楼物业", "产业园区物业", "商业物业", "学校物业", "医院物业", "场馆物业", "城市服务","乡村服务","其他物业", "公园物业" };
                List<string> listTypeType = new List<string>() { "", "包干制", "酬金制" };
                List<string> listQwnersCommitteeType = new List<string>() { "", "未成立", "已成立", "筹备中" };
                // No blank at index 0: ProjectOrigin 0 and 1 give the two labels, and any other
                // value throws.
                List<string> ListProjectOrigin = new List<string>() { "所属或合作开发商项目", "第三方外拓" } ;


                int indexNum = 1;
                foreach (DataRow dr in table.Rows)
                {
                     // A blank year or the literal 无 prints nothing. Any other year is followed by
                     // 年, ahead of RewardInfo in the last cell.
                     string Year= PublicFuction.CNullToStr(dr["RewardInfoYear"]);
                    XElement xet = XElement.Parse(PublicFuction.CNullToStr(dr["SonProperty"]));
                    IEnumerable<XElement> xelist = xet.Elements();
                    var tmp = xelist.First();
                    sb.AppendFormat(@"<tr>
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
                    </tr>",
                     PublicFuction.CNullToStr(dr["ID"]),
                         xelist.Count(), indexNum++,
                            PublicFuction.CNullToStr(dr["Province"]),
                            PublicFuction.CNullToStr(dr["City"]),
                            PublicFuction.CNullToStr(dr["ProjectName"]),
                            listPropertyType[PublicFuction.CNullToInt(tmp.Attribute("PropertyType").Value)],
                            PublicFuction.CNullToStr(ListProjectOrigin[PublicFuction.CNullToInt(dr["ProjectOrigin"])]),
                            Convert.ToDouble(tmp.Attribute("buildArea").Value).ToString("f2"),
                            Convert.ToDouble(tmp.Attribute("CostStandard").Value).ToString("f2"),
                            PublicFuction.CNullToStr(dr["IfUpPropertyPrice"])=="1" ? "是":"否",
                            PublicFuction.CNullToStr(dr["UpPropertyPriceRange"]) + "%",
                            listTypeType[PublicFuction.CNullToInt(dr["CostType"])],
                            PublicFuction.CNullToStr(dr["CostPercent"]),
                            listQwnersCommitteeType[PublicFuction.CNullToInt(dr["QwnersCommittee"])],
                            PublicFuction.CNullToStr(dr["ProjectPushDate"]),
                            string.IsNullOrWhiteSpace(Year) || Year=="无" ? "" : Year + "年",
                            PublicFuction.CNullToStr(dr["RewardInfo"])
                         );

                    // Accumulation works as in GetProjItems: parse failures are skipped, and each
                    // area is rounded to two places before it is added.
                    int i = -1;
                    try
                    {
                        sumArea += Math.Round(double.Parse(tmp.Attribute("buildArea").Value.Trim()), 2);
                    }
                    catch (Exception ex)
                    { }
                    foreach (XElement el in xelist)
                    {
                        i++;
                        if (i == 0) continue;
                        // Later entries print their area and fee exactly as stored, without the
                        // two-decimal formatting the main row applies. A stored 1.5 stays 1.5 on
                        // these rows but would read 1.50 on a main row.
                        sb.AppendFormat("<tr><td>{0}</td><td name='buildArea' class='Center'>{1}</td><td class='Center'>{2}</td></tr>"
                             , listPropertyType[PublicFuction.CNullToInt(el.Attribute("PropertyType").Value)],
                        el.Attribute("buildArea").Value, el.Attribute("CostStandard").Value);

                        try
                        {
                            sumArea += Math.Round(double.Parse(el.Attribute("buildArea").Value.Trim()), 2);
                        }
                        catch (Exception ex)
                        { }
                    }
                    sb.Append("");
                }
            }

            return sb.ToString();
        }
        /// <summary>
        /// Flat project list for activityTypeId 13. It emits one row per project from the
        /// property-service table, with no SonProperty XML and no rowspans. Each row opens a tbody
        /// whose class is the project ID and fills nine cells. sumArea adds BuildTotalArea as
        /// stored, and GyDownProj prints that total with an m2 unit rather than the 万m2 used by the
        /// other lists.
        /// </summary>
        private string GyGetProjItems(string statusID, out int snum, out double sumArea)//物业登记项目级联
        {
            sumArea = 0;

            // Rows come from GetProjectsByActivityId on the property-service instance. They carry
            // plain columns, so each project is a single row.
            DataTable table = webResourcePropertyServiceInfoBLL.GetProjectsByActivityId(statusID);
            snum = 0;
            StringBuilder sb = new StringBuilder();
            if (table != null && table.Rows != null && table.Rows.Count > 0)
            {
                // Two independent code lists: PropertyType for the residential column and
                // PropertyType2 for the non-residential one, each with a blank label at 0. A code
                // above 6 in the first list or above 9 in the second throws
                // ArgumentOutOfRangeException.
                List<string> listPropertyType = new List<string>() { "", "高层住宅", "多层住宅（洋房、叠拼）", "公寓", "别墅", "其他", "高层住宅（商住）" };
                List<string> listPropertyType2 = new List<string>() { "", "办公楼", "写字楼", "学校", "医院", "场馆", "酒店", "产业园区", "商业综合体", "其他" };
                List<string> listTypeType = new List<string>() { "", "包干制", "酬金制" };
                List<string> listQwnersCommitteeType = new List<string>() { "", "未成立", "已成立", "筹备中" };

                List<string> ListProjectOrigin = new List<string>() { "承接所属或合作开发商项目", "外拓第三方项目" };
                List<string> ListIsAssociateProject = new List<string>() { "否", "是" };

                int indexNum = 1;
                foreach (DataRow dr in table.Rows)
                {
                    // PropertyType and PropertyType2 are looked up in their own lists.
                    // Satisfaction rate, area and building count print as stored. The area cell
                    // carries name='buildTotalArea'.
                    sb.AppendFormat(@"<tbody class='{0}'><tr><td class='sortNum'>{1}</td>
<td id='ProjectName'>{2}</td>
<td id='ProjectAddress'>{3}</td>
<td id='Province'>{4}<br/>{5}</td>
<td id='PropertyType'>{6}</td>
<td id='PropertyType2'>{7}</td>
<td id='OwnerSatisfactionRate'>{8}</td>
<td id='BuildTotalArea' name='buildTotalArea'>{9}</td>
<td id='BuildingNum'>{10}</td>"
                         , PublicFuction.CNullToStr(dr["ID"]),
                        indexNum++,
                        PublicFuction.CNullToStr(dr["ProjectName"]),
                        PublicFuction.CNullToStr(dr["ProjectAddress"]),
                        PublicFuction.CNullToStr(dr["Province"]),
                        PublicFuction.CNullToStr(dr["City"]),
                        listPropertyType[PublicFuction.CNullToInt(dr["PropertyType"])],
                        listPropertyType2[PublicFuction.CNullToInt(dr["PropertyType2"])],
                        PublicFuction.CNullToStr(dr["OwnerSatisfactionRate"]),
                        PublicFuction.CNullToStr(dr["BuildTotalArea"]),
                        PublicFuction.CNullToStr(dr["BuildingNum"])
                         );

                    int i = -1;
                    try
                    {
                        // An empty cell reads as DBNull, whose ToString gives an empty string;
                        // double.Parse rejects that. The catch then leaves the total unchanged, so
                        // projects without an area add 0.
                        sumArea += Math.Round(double.Parse(dr["BuildTotalArea"].ToString()), 2);
                    }
                    catch (Exception ex)
                    { }
                    sb.Append("");

                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Variant for GdDownProj (RegType 5). Each project becomes a tbody classed with its ID.
        /// The first SonProperty entry fills the main row, and later entries add seven-cell rows.
        /// Nothing in this method adds to sumArea, so callers receive 0.
        /// </summary>
        private string GdGetProjItems(string statusID, out int snum, out double sumArea)
        {
            sumArea = 0;

            DataTable table = developBll.GetAllCompanyDeveloperProjects(statusID);
            snum = 0;
            StringBuilder sb = new StringBuilder();
            if (table != null && table.Rows != null && table.Rows.Count > 0)
            {
                // LargePropertyType and PropertyType are looked up independently for each entry,
                // and the pair prints as stored. listPropertyType has 20 labels, so valid codes
                // run from 0 to 19.
                List<string> listLargePropertyType = new List<string>() { "", "住宅物业", "商写物业", "城市服务" };
                List<string> listPropertyType = new List<string>() { "", "多层住宅物业", "高层住宅物业", "独立式住宅物业", "其他类型住宅物业", "工业园区物业", "学校物业", "医院物业", "写字楼物业", "商场物业", "酒店物业", "场馆物业", "公共交通物业", "其他类型商写物业", "城市环境卫生管理", "城市公共绿地养护", "市政基础设施养护", "城市市容市貌管理", "其他类型城市服务", "政府机关物业" };
                // Service type comes from the project row, while the owners' committee comes from
                // each SonProperty entry. GetProjItems, by contrast, reads the committee from a
                // project column.
                List<string> listServiceType = new List<string>() { "", "全委", "顾问", "单项" };
                List<string> listQwnersCommitteeType = new List<string>() { "", "未成立", "已成立", "筹备中" };

                int indexNum = 1;
                foreach (DataRow dr in table.Rows)
                {
                    // Same precondition as GetProjItems: SonProperty must parse and hold at least
                    // one entry, or the exception leaves this method.
                    XElement xet = XElement.Parse(PublicFuction.CNullToStr(dr["SonProperty"]));
                    IEnumerable<XElement> xelist = xet.Elements();
                    var tmp = xelist.First();
                    // The cells without a rowspan are {7}–{9}, {13}, {14}, {16} and {17};
                    // everything else spans all entries through rowspan {1}. LargePropertyType,
                    // PropertyType, buildArea, CostStandard, ContractCapital, HouseNumber and
                    // QwnersCommittee are read with .Value and no null check, so every entry must
                    // carry all seven. ProjectPosition 1 prints 是, and any other value prints 否.
                    sb.AppendFormat(@"<tbody class='{0}'><tr>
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
                        </tr>",
                        PublicFuction.CNullToStr(dr["ID"]),
                        xelist.Count(), indexNum++,
                        PublicFuction.CNullToStr(dr["Province"]),
                        PublicFuction.CNullToStr(dr["City"]),
                        PublicFuction.CNullToStr(dr["ProjectPosition"]) == "1" ? "是" : "否",
                        PublicFuction.CNullToStr(dr["ProjectName"]),
                        listLargePropertyType[PublicFuction.CNullToInt(tmp.Attribute("LargePropertyType").Value)],
                        listPropertyType[PublicFuction.CNullToInt(tmp.Attribute("PropertyType").Value)],
                        tmp.Attribute("buildArea").Value,
                        PublicFuction.CNullToStr(dr["ContractBeginDate"]),
                        PublicFuction.CNullToStr(dr["ContractCloseDate"]),
                        listServiceType[PublicFuction.CNullToInt(dr["ServiceType"])],
                        tmp.Attribute("CostStandard").Value,
                        tmp.Attribute("ContractCapital").Value,
                        PublicFuction.CNullToStr(dr["EmployerNumber"]),
                        tmp.Attribute("HouseNumber").Value,
                        listQwnersCommitteeType[PublicFuction.CNullToInt(tmp.Attribute("QwnersCommittee").Value)]
                        );

                    int i = -1;
                    // Entries after the first each add a seven-cell row, matching the seven cells
                    // of the main row that have no rowspan.
                    foreach (XElement el in xelist)
                    {
                        i++;
                        if (i == 0) continue;
                        sb.AppendFormat("<tr><td>{0}</td><td class='Center'>{1}</td><td class='Center'>{2}</td><td class='Center'>{3}</td><td class='Center'>{4}</td><td class='Center'>{5}</td><td class='Center'>{6}</td></tr>",
                            listLargePropertyType[PublicFuction.CNullToInt(el.Attribute("LargePropertyType").Value)],
                            listPropertyType[PublicFuction.CNullToInt(el.Attribute("PropertyType").Value)],
                            el.Attribute("buildArea").Value,
                            el.Attribute("CostStandard").Value,
                            el.Attribute("ContractCapital").Value,
                            el.Attribute("HouseNumber").Value,
                            listQwnersCommitteeType[PublicFuction.CNullToInt(el.Attribute("QwnersCommittee").Value)]
                            );
                    }
                    // Closes the project's tbody, so each project's rows stay grouped under the
                    // class that holds its ID.
                    sb.Append("</tbody>");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Generic company-form filler, used for RegType 1, 10 and any site type without its own
        /// filler. It looks up the company name for the download name, then walks the columns of
        /// the first GetByResourceId row. Some columns first draw checkbox or radio marks at
        /// numbered bookmarks. Every column is then also written at a bookmark with its own name
        /// when the template has one, through a switch that formats dates and codes.
        /// </summary>
        private void DownByTemplate(string statusID, string template)
        {
            DataTable developDT = new DataTable();
            // ToSqlId reduces the activity ID to integer text before it enters the query; an
            // unparseable ID becomes 0. Only CompanyName is selected, and only the first returned
            // row names the file.
            string proName = $@"select a.CompanyName from Register_CompanyDeveloperInfo A   left join System_ParamValue mtype on mtype.ParamTypeID='105513' and mtype.ParamValueid=CONVERT(varchar(20), a.MemberType)
 inner join Register_WebResourceActivity B on A.WebResourceActivityID = B.ID where A.WebResourceActivityID = {ToSqlId(statusID)}";
            DataSource.Query(proName, null, developDT);
            // With no matching row, the name is just the suffix, giving 物业服务企业——数据采集表.doc.
            var outFileName = (developDT.Rows.Count > 0 ? developDT.Rows[0][0].ToString() : "") + "物业服务企业——数据采集表";

            string name = outFileName + ".doc";

            // Every value below is read from Rows[0]. With no row, the first indexed read throws
            // inside the try, and the catch ends the request with an alert.
            DataTable table = developBll.GetByResourceId(statusID);
            try
            {
                Document doc = new Document(template);
                DocumentBuilder builder = new DocumentBuilder(doc);
                foreach (DataColumn dc in table.Columns)
                {
                    string fieldName = dc.ColumnName;

                    // SatisfiedFrequency is a single choice from 1 to 4. The matching bookmark
                    // gets ● and the other three get ○; choice 4 also writes the free text
                    // SatisfiedFrequencyOther. A stored 2 gives ○●○○ across bookmarks 1 to 4. For
                    // RegType 1 and 10 the block is skipped, and no marks are drawn.
                    if (fieldName == "SatisfiedFrequency")
                    {
                        if (RegType != (int)RegisterType.SelraTra && RegType != (int)RegisterType.NORSALIXGreenMember)
                        {
                            string SatisfiedFrequency = PublicFuction.CNullToStr(table.Rows[0][fieldName]);
                            for (int i = 1; i <= 4; i++)
                            {
                                if (SatisfiedFrequency == i.ToString())
                                {
                                    builder.MoveToBookmark("SatisfiedFrequency" + i);
                                    builder.Write("●");
                                    if (i == 4)
                                    {
                                        builder.MoveToBookmark("SatisfiedFrequencyOther");
                                        builder.Write(PublicFuction.CNullToStr(table.Rows[0]["SatisfiedFrequencyOther"]));
                                    }
                                }
                                else
                                {
                                    builder.MoveToBookmark("SatisfiedFrequency" + i);
                                    builder.Write("○");
                                }
                            }
                        }
                    }
                    else if (fieldName == "SatisfiedContent")
                    {
                        // The appended comma lets each option be found as its number plus a comma.
                        // Stored 2,5,10 becomes 2,5,10, so options 2, 5 and 10 get √ and the other
                        // seven get □. Option 10 also writes SatisfiedContentOther. A single
                        // stored 3 becomes 3, and still matches option 3. Because options stop at
                        // 10, no number's search text appears inside another's.
                        string SatisfiedContent = PublicFuction.CNullToStr(table.Rows[0][fieldName]) + ",";
                        for (int i = 1; i <= 10; i++)
                        {
                            if (SatisfiedContent.IndexOf(i + ",") >= 0)
                            {
                                builder.MoveToBookmark("SatisfiedContent" + i);
                                builder.Write("√");
                                if (i == 10)
                                {
                                    builder.MoveToBookmark("SatisfiedContentOther");
                                    builder.Write(PublicFuction.CNullToStr(table.Rows[0]["SatisfiedContentOther"]));
                                }

                            }
                            else
                            {
                                builder.MoveToBookmark("SatisfiedContent" + i);
                                builder.Write("□");
                            }
                        }
                    }

                    else if (fieldName == "EvaluatOrganization")
                    {
                        // Radio choice from 1 to 3 drawn with ● and ○, skipped entirely for
                        // RegType 1 and 10. Choices 2 and 3 both take their text from the single
                        // EvaluatOrganizationOther column but write it at separate bookmarks,
                        // EvaluatOrganizationOther2 and EvaluatOrganizationOther3.
                        string EvaluatOrganization = PublicFuction.CNullToStr(table.Rows[0][fieldName]);
                        for (int i = 1; i <= 3; i++)
                        {
                            if (RegType != (int)RegisterType.SelraTra && RegType != (int)RegisterType.NORSALIXGreenMember)
                            {
                                if (EvaluatOrganization == i.ToString())
                                {
                                    builder.MoveToBookmark("EvaluatOrganization" + i);
                                    builder.Write("●");
                                    if (i == 2)
                                    {
                                        builder.MoveToBookmark("EvaluatOrganizationOther2");
                                        builder.Write(PublicFuction.CNullToStr(table.Rows[0]["EvaluatOrganizationOther"]));
                                    }
                                    else if (i == 3)
                                    {
                                        builder.MoveToBookmark("EvaluatOrganizationOther3");
                                        builder.Write(PublicFuction.CNullToStr(table.Rows[0]["EvaluatOrganizationOther"]));
                                    }
                                }
                                else
                                {
                                    builder.MoveToBookmark("EvaluatOrganization" + i);
                                    builder.Write("○");
                                }
                            }
                        }
                    }
                    else if (fieldName == "CompanyName")
                    {
                        // The company name, province and city are each written twice. They go here
                        // at a bookmark ending in 2, and again below at the bookmark named after
                        // the column, because these branches do not stop the generic step.
                        builder.MoveToBookmark("CompanyName2");
                        builder.Write(PublicFuction.CNullToStr(table.Rows[0]["CompanyName"]));
                    }
                    else if (fieldName == "CompanyProvince")
                    {
                        builder.MoveToBookmark("CompanyProvince2");
                        builder.Write(PublicFuction.CNullToStr(table.Rows[0]["CompanyProvince"]));
                    }
                    else if (fieldName == "CompanyCity")
                    {
                        builder.MoveToBookmark("CompanyCity2");
                        builder.Write(PublicFuction.CNullToStr(table.Rows[0]["CompanyCity"]));
                    }


                    // Runs for every column, including those handled above. MoveToBookmark returns
                    // false when the template has no bookmark of that name, and the column is then
                    // skipped. A column such as SatisfiedContent would get its raw stored value
                    // here as well as its marks if the template also had a bookmark named exactly
                    // that.
                    if (builder.MoveToBookmark(fieldName))
                        switch (fieldName)
                        {
                            case "CreateDate":
                                // Four-digit year, zero-padded month and day with 年月日, so month 3
                                // and day 7 print as 03月07日.
                                builder.Write(PublicFuction.CNullToDate(table.Rows[0][fieldName]).ToString("yyyy年MM月dd日"));
                                break;
                            case "CheckerDate":
                                // CheckerDate is written in Chinese numerals through
                                // DateTimeEx.Format, so month 12 reads 十二 and day 5 reads 五.
                                builder.Write(new DateTimeEx().Format(PublicFuction.CNullToDate(table.Rows[0][fieldName])));
                                break;
                            case "FoundDate":
                                builder.Write(PublicFuction.CNullToDateString(table.Rows[0][fieldName]));
                                break;
                            case "MemberType":
                                // Code columns map to labels through the lookup methods below. The
                                // raw cell object is passed, so an empty cell arrives as DBNull,
                                // whose text is empty, and gets the default label.
                                builder.Write(GetMemberTypeName(table.Rows[0][fieldName]));
                                break;
                            case "ConstructionQuality":
                                builder.Write(GetConstructionQualityName(table.Rows[0][fieldName]));
                                break;
                            case "CompanyRange":
                                builder.Write(GetCompanyRangeName(table.Rows[0][fieldName]));
                                break;
                            case "Relation":
                                builder.Write(GetRelationName(table.Rows[0][fieldName]));
                                break;
                            // Their text is written beside the chosen option in the blocks above
                            // when that option is chosen. The generic step therefore leaves their
                            // bookmarks alone instead of writing the value a second time.
                            case "SatisfiedContentOther":
                                break;
                            case "SatisfiedFrequencyOther":
                                break;
                            // Each yes/no column has its own code for yes: isCommitCommunityPower
                            // only for 2, isPartyWorkCover only for 3, and isGetAward only for 1.
                            // Every other stored value, including an empty one, prints 否.
                            case "isCommitCommunityPower":
                                builder.Write(table.Rows[0][fieldName].ToString() == "2" ? "是" : "否");
                                break;

                            case "isPartyWorkCover":
                                builder.Write(table.Rows[0][fieldName].ToString() == "3" ? "是" : "否");
                                break;
                            case "isGetAward":
                                builder.Write(table.Rows[0][fieldName].ToString() == "1" ? "是" : "否");
                                break;
                            default:
                                builder.Write(PublicFuction.CNullToStr(table.Rows[0][fieldName]));
                                break;
                        }
                }
                // Server.UrlEncode turns the Chinese company name and any spaces into URL escapes
                // before the name goes into the response as the download name.
                doc.Save(Server.UrlEncode(name), SaveFormat.Doc, SaveType.OpenInWord, Response);
            }
            catch (Exception exp)
            {
                new COSystemLib.Log.DBLogger().LogException("导出word异常", exp);
                Response.Write("<script type='text/javascript'>alert('" + exp.Message + "')</script>");
                Response.End();
            }
            finally
            { }
        }

        /// <summary>
        /// RegType 9 counterpart of DownByTemplate. It uses the same name query and column walk
        /// over GetByResourceId, with a shorter download suffix and eleven SatisfiedContent
        /// options, and draws no frequency or evaluation radios. Two-way choices tick one of a pair
        /// of bookmarks ending in 1 or 0. The generic step adds IfListedCompany and the Cd relation
        /// labels.
        /// </summary>
        private void CdDownByTemplate(string statusID, string template)
        {
            DataTable developDT = new DataTable();
            string proName = $@"select a.CompanyName from Register_CompanyDeveloperInfo A   left join System_ParamValue mtype on mtype.ParamTypeID='105513' and mtype.ParamValueid=CONVERT(varchar(20), a.MemberType)
 inner join Register_WebResourceActivity B on A.WebResourceActivityID = B.ID where A.WebResourceActivityID = {ToSqlId(statusID)}";
            DataSource.Query(proName, null, developDT);
            // With no company row, the name is just ——数据采集表.doc.
            var outFileName = (developDT.Rows.Count > 0 ? developDT.Rows[0][0].ToString() : "") + "——数据采集表";

            string name = outFileName + ".doc";

            DataTable table = developBll.GetByResourceId(statusID);
            try
            {
                Document doc = new Document(template);
                DocumentBuilder builder = new DocumentBuilder(doc);
                foreach (DataColumn dc in table.Columns)
                {
                    string fieldName = dc.ColumnName;

                    if (fieldName == "SatisfiedContent")
                    {
                        // Commas on both sides make each option an exact token: stored 1,11
                        // becomes ,1,11, and matches options 1 and 11 only. With just a trailing
                        // comma, the search for 1 plus a comma would also hit inside 11, which can
                        // occur here because options reach 11. Unchosen options get □.
                        string SatisfiedContent = "," + PublicFuction.CNullToStr(table.Rows[0][fieldName]) + ",";
                        for (int i = 1; i <= 11; i++)
                        {
                            if (SatisfiedContent.IndexOf("," + i + ",") >= 0)
                            {
                                builder.MoveToBookmark("SatisfiedContent" + i);
                                builder.Write("√");
                            }
                            else
                            {
                                builder.MoveToBookmark("SatisfiedContent" + i);
                                builder.Write("□");
                            }
                        }
                    }
                    else if (fieldName == "isPartyWorkCover")
                    {
                        // Only the stored text 1 ticks isPartyWorkCover1. Any other value,
                        // including an empty one, ticks isPartyWorkCover0, so one box of the pair
                        // gets √. The generic step later also prints 是 for the same value 1.
                        if (PublicFuction.CNullToStr(table.Rows[0]["isPartyWorkCover"]).Equals("1"))
                        {
                            builder.MoveToBookmark("isPartyWorkCover1");
                            builder.Write("√");
                        }
                        else
                        {
                            builder.MoveToBookmark("isPartyWorkCover0");
                            builder.Write("√");
                        }
                    }
                    else if (fieldName == "CompanyName")
                    {
                        // CompanyName, RegistAddress, province and city are also written at
                        // bookmarks ending in 2. They are written again at their own bookmarks
                        // through the generic step.
                        builder.MoveToBookmark("CompanyName2");
                        builder.Write(PublicFuction.CNullToStr(table.Rows[0]["CompanyName"]));
                    }
                    else if (fieldName == "RegistAddress")
                    {
                        builder.MoveToBookmark("RegistAddress2");
                        builder.Write(PublicFuction.CNullToStr(table.Rows[0]["RegistAddress"]));
                    }
                    else if (fieldName == "CompanyProvince")
                    {
                        builder.MoveToBookmark("CompanyProvince2");
                        builder.Write(PublicFuction.CNullToStr(table.Rows[0]["CompanyProvince"]));
                    }
                    else if (fieldName == "CompanyCity")
                    {
                        builder.MoveToBookmark("CompanyCity2");
                        builder.Write(PublicFuction.CNullToStr(table.Rows[0]["CompanyCity"]));
                    }
                    else if (fieldName == "IfEvaluatOrganization")
                    {
                        // Same pair pattern for IfEvaluatOrganization: the if picks the bookmark,
                        // and the single Write after it draws the tick.
                        if (PublicFuction.CNullToStr(table.Rows[0]["IfEvaluatOrganization"]).Equals("1"))
                        {
                            builder.MoveToBookmark("IfEvaluatOrganization1");
                        }
                        else
                        {
                            builder.MoveToBookmark("IfEvaluatOrganization0");
                        }
                        builder.Write("√");
                    }

                    // Same guarded write as in DownByTemplate. Columns handled above can also be
                    // written here when a bookmark with the column's own name exists.
                    if (builder.MoveToBookmark(fieldName))
                        switch (fieldName)
                        {
                            case "CreateDate":
                                builder.Write(PublicFuction.CNullToDate(table.Rows[0][fieldName]).ToString("yyyy年MM月dd日"));
                                break;
                            case "CheckerDate":
                                builder.Write(new DateTimeEx().Format(PublicFuction.CNullToDate(table.Rows[0][fieldName])));
                                break;
                            case "FoundDate":
                                builder.Write(PublicFuction.CNullToDateString(table.Rows[0][fieldName]));
                                break;
                            case "MemberType":
                                builder.Write(GetMemberTypeName(table.Rows[0][fieldName]));
                                break;
                            case "ConstructionQuality":
                                builder.Write(GetConstructionQualityName(table.Rows[0][fieldName]));
                                break;
                            case "CompanyRange":
                                builder.Write(GetCompanyRangeName(table.Rows[0][fieldName]));
                                break;
                            // GetIfListedCompany and Cd_GetRelationName are called only from this
                            // filler. Cd_GetRelationName gives code 2 a different label from
                            // GetRelationName.
                            case "IfListedCompany":
                                builder.Write(GetIfListedCompany(table.Rows[0][fieldName]));
                                break;

                            case "Relation":
                                builder.Write(Cd_GetRelationName(table.Rows[0][fieldName]));
                                break;
                            // Nothing else in this filler writes these two columns, so their
                            // bookmarks keep whatever the template holds.
                            case "SatisfiedContentOther":
                                break;
                            case "SatisfiedFrequencyOther":
                                break;
                            case "isCommitCommunityPower":
                                builder.Write(table.Rows[0][fieldName].ToString() == "2" ? "是" : "否");
                                break;

                            case "isPartyWorkCover":
                                // Here isPartyWorkCover counts 1 as yes, consistent with the tick
                                // pair above. In DownByTemplate only 3 counts as yes.
                                builder.Write(table.Rows[0][fieldName].ToString() == "1" ? "是" : "否");
                                break;
                            case "isGetAward":
                                builder.Write(table.Rows[0][fieldName].ToString() == "1" ? "是" : "否");
                                break;
                            default:
                                builder.Write(PublicFuction.CNullToStr(table.Rows[0][fieldName]));
                                break;
                        }
                }
                doc.Save(Server.UrlEncode(name), SaveFormat.Doc, SaveType.OpenInWord, Response);
            }
            catch (Exception exp)
            {
                new COSystemLib.Log.DBLogger().LogException("导出word异常", exp);
                Response.Write("<script type='text/javascript'>alert('" + exp.Message + "')</script>");
                Response.End();
            }
            finally
            { }
        }

        /// <summary>
        /// RegType 5 filler over the row from GdGetByResourceId. Each column listed in the switch
        /// draws a tick in one bookmark of a numbered set, and continue then moves to the next
        /// column. Every other column is written as text at the bookmark with its own name.
        /// continue, not break, is what keeps a handled column from also reaching that text write
        /// after the switch.
        /// </summary>
        private void GdDownByTemplate(string statusID, string template)
        {
            DataTable developDT = new DataTable();
            string proName = $@"select a.CompanyName from Register_CompanyDeveloperInfo A   left join System_ParamValue mtype on mtype.ParamTypeID='105513' and mtype.ParamValueid=CONVERT(varchar(20), a.MemberType)
 inner join Register_WebResourceActivity B on A.WebResourceActivityID = B.ID where A.WebResourceActivityID = {ToSqlId(statusID)}";
            DataSource.Query(proName, null, developDT);
            var outFileName = (developDT.Rows.Count > 0 ? developDT.Rows[0][0].ToString() : "") + "物业服务企业——数据采集表";

            string name = outFileName + ".doc";

            // The loop is driven by the column names GdGetByResourceId returns, so the template's
            // bookmarks must follow that column set.
            DataTable table = developBll.GdGetByResourceId(statusID);
            try
            {
                Document doc = new Document(template);
                DocumentBuilder builder = new DocumentBuilder(doc);
                foreach (DataColumn dc in table.Columns)
                {
                    string fieldName = dc.ColumnName;
                    switch (fieldName)
                    {
                        case "CompanyRange":
                            // CompanyRange uses 1 and 2 as bookmark suffixes: stored 1 ticks
                            // CompanyRange1, and any other value ticks CompanyRange2.
                            if (table.Rows[0][fieldName].ToString() == "1")
                            {
                                builder.MoveToBookmark("CompanyRange1");
                                builder.Write("√");
                            }
                            else
                            {
                                builder.MoveToBookmark("CompanyRange2");
                                builder.Write("√");
                            }
                            continue;
                        case "Relation":
                            // Relation has three boxes. Values 1 and 2 tick their own boxes, and
                            // everything else, including an empty cell, ticks Relation3.
                            if (table.Rows[0][fieldName].ToString() == "1")
                            {
                                builder.MoveToBookmark("Relation1");
                                builder.Write("√");
                            }
                            else if (table.Rows[0][fieldName].ToString() == "2")
                            {
                                builder.MoveToBookmark("Relation2");
                                builder.Write("√");
                            }
                            else
                            {
                                builder.MoveToBookmark("Relation3");
                                builder.Write("√");
                            }
                            continue;

                        // The C-prefixed and is-prefixed pairs are separate columns drawn the same
                        // way: 1 ticks the box ending in 1, and anything else ticks the box ending
                        // in 0.
                        case "CPartyWorkCover":
                            if (table.Rows[0][fieldName].ToString() == "1")
                            {
                                builder.MoveToBookmark("CPartyWorkCover1");
                                builder.Write("√");
                            }
                            else
                            {
                                builder.MoveToBookmark("CPartyWorkCover0");
                                builder.Write("√");
                            }
                            continue;
                        case "isPartyWorkCover":
                            if (table.Rows[0][fieldName].ToString() == "1")
                            {
                                builder.MoveToBookmark("isPartyWorkCover1");
                                builder.Write("√");
                            }
                            else
                            {
                                builder.MoveToBookmark("isPartyWorkCover0");
                                builder.Write("√");
                            }
                            continue;
                        case "CGetNationAward":
                            if (table.Rows[0][fieldName].ToString() == "1")
                            {
                                builder.MoveToBookmark("CGetNationAward1");
                                builder.Write("√");
                            }
                            else
                            {
                                builder.MoveToBookmark("CGetNationAward0");
                                builder.Write("√");
                            }
                            continue;
                        case "isGetNationAward":
                            if (table.Rows[0][fieldName].ToString() == "1")
                            {
                                builder.MoveToBookmark("isGetNationAward1");
                                builder.Write("√");
                            }
                            else
                            {
                                builder.MoveToBookmark("isGetNationAward0");
                                builder.Write("√");
                            }
                            continue;
                        case "CGetAward":
                            if (table.Rows[0][fieldName].ToString() == "1")
                            {
                                builder.MoveToBookmark("CGetAward1");
                                builder.Write("√");
                            }
                            else
                            {
                                builder.MoveToBookmark("CGetAward0");
                                builder.Write("√");
                            }
                            continue;
                        case "isGetAward":
                            if (table.Rows[0][fieldName].ToString() == "1")
                            {
                                builder.MoveToBookmark("isGetAward1");
                                builder.Write("√");
                            }
                            else
                            {
                                builder.MoveToBookmark("isGetAward0");
                                builder.Write("√");
                            }
                            continue;
                        case "ProvinceMechanic":
                            builder.MoveToBookmark("ProvinceMechanic");
                            // ProvinceMechanic goes through CNullToInt, so the template shows the
                            // integer form rather than the raw cell text.
                            builder.Write(PublicFuction.CNullToInt(table.Rows[0]["ProvinceMechanic"]).ToString());
                            continue;
                    }

                    // MoveToBookmark's result is not checked here, so every column not handled in
                    // the switch needs a bookmark of the same name in the template.
                    builder.MoveToBookmark(fieldName);
                    builder.Write(PublicFuction.CNullToStr(table.Rows[0][fieldName]));
                }
                doc.Save(Server.UrlEncode(name), SaveFormat.Doc, SaveType.OpenInWord, Response);
            }
            catch (Exception exp)
            {
                new COSystemLib.Log.DBLogger().LogException("导出word异常", exp);
                Response.Write("<script type='text/javascript'>alert('" + exp.Message + "')</script>");
                Response.End();
            }
            finally
            { }
        }


        /// <summary>
        /// Filler for activityTypeId 12. The name query reads the basic-information table, and the
        /// row comes from the basic-info instance. CompanyName is also written at CompanyName2.
        /// Other columns are written only where a same-named bookmark exists, with the two date
        /// columns in 年月日 form and five flags as 是 or 否.
        /// </summary>
        private void DownByTemplate_PropertyServiceBasicInfo(string statusID, string template)
        {
            DataTable developDT = new DataTable();
            string proName = $@"select a.CompanyName from Register_WebResource_PropertyServiceBasicInfo A with(nolock) inner join Register_WebResourceActivity B with(nolock) on A.WebResourceActivityID = B.ID where A.WebResourceActivityID = {ToSqlId(statusID)}";
            DataSource.Query(proName, null, developDT);
            var outFileName = (developDT.Rows.Count > 0 ? developDT.Rows[0][0].ToString() : "") + "-物业服务企业基本情况登记表";

            string name = outFileName + ".doc";

            // The cast binds the call to GetByResourceId as declared on ActivityBase. It changes
            // which method runs only if WebResourcePropertyServiceInfo hides that member with one
            // of its own.
            DataTable table = ((ActivityBase)webResourcePropertyServiceBasicInfoBLL).GetByResourceId(statusID);
            // Logs the output name and template path before the try, so the log shows them even
            // when loading the template fails.
            new COSystemLib.Log.DBLogger().LogMessage("导出测试:" + name + ";地址："+template);

            try
            {
                Document doc = new Document(template);
                DocumentBuilder builder = new DocumentBuilder(doc);
                foreach (DataColumn dc in table.Columns)
                {
                    string fieldName = dc.ColumnName;
                    
                     if (fieldName == "CompanyName")
                    {
                        builder.MoveToBookmark("CompanyName2");
                        builder.Write(PublicFuction.CNullToStr(table.Rows[0]["CompanyName"]));
                    }

                    // Guarded write: columns without a same-named bookmark are skipped.
                    if (builder.MoveToBookmark(fieldName))
                        switch (fieldName)
                        {
                            case "CreateDate":
                            case "RegisterDate":
                                builder.Write(PublicFuction.CNullToDate(table.Rows[0][fieldName]).ToString("yyyy年MM月dd日"));
                                break;

                            // These five flags print 是 only for stored 1. Any other value,
                            // including an empty one, prints 否.
                            case "IsNewService":
                            case "IsNewBranch":
                            case "IsCorporationChange":
                            case "IsCompanyNameChange":
                            case "IsWorkAddressChange":
                                builder.Write(table.Rows[0][fieldName].ToString() == "1" ? "是" : "否");
                                break;
                           

                            default:
                                builder.Write(PublicFuction.CNullToStr(table.Rows[0][fieldName]));
                                break;
                        }
                }
                doc.Save(Server.UrlEncode(name), SaveFormat.Doc, SaveType.OpenInWord, Response);
            }
            catch (Exception exp)
            {
                new COSystemLib.Log.DBLogger().LogException("导出word异常", exp);
                Response.Write("<script type='text/javascript'>alert('" + exp.Message + "')</script>");
                Response.End();
            }
            finally
            { }
        }

        /// <summary>
        /// Filler for activityTypeId 13. It parallels the basic-info filler but reads the
        /// property-service table and instance. It formats three date columns as 年月日 and seven
        /// flags as 是 (stored 1) or 否 (anything else).
        /// </summary>
        private void DownByTemplate_PropertyServiceInfo(string statusID, string template)
        {
            DataTable developDT = new DataTable();
            string proName = $@"select a.CompanyName from Register_WebResource_PropertyServiceInfo A with(nolock) inner join Register_WebResourceActivity B with(nolock) on A.WebResourceActivityID = B.ID where A.WebResourceActivityID = {ToSqlId(statusID)}";
            DataSource.Query(proName, null, developDT);
            var outFileName = (developDT.Rows.Count > 0 ? developDT.Rows[0][0].ToString() : "") + "-物业服务企业情况登记表";

            string name = outFileName + ".doc";

            // Same ActivityBase-bound call as in the basic-info filler, here on the
            // property-service instance.
            DataTable table = ((ActivityBase)webResourcePropertyServiceInfoBLL).GetByResourceId(statusID);
            try
            {
                Document doc = new Document(template);
                DocumentBuilder builder = new DocumentBuilder(doc);
                foreach (DataColumn dc in table.Columns)
                {
                    string fieldName = dc.ColumnName;

                    if (fieldName == "CompanyName")
                    {
                        builder.MoveToBookmark("CompanyName2");
                        builder.Write(PublicFuction.CNullToStr(table.Rows[0]["CompanyName"]));
                    }

                    if (builder.MoveToBookmark(fieldName))
                        switch (fieldName)
                        {
                            case "CreateDate":
                            case "EstablishmentDate":
                            case "EnteringTheSystemDate":
                                   builder.Write(PublicFuction.CNullToDate(table.Rows[0][fieldName]).ToString("yyyy年MM月dd日"));
                                break;

                            case "IsEnteringTheSystem":
                            case "IsPartyOrganization":
                            case "IsParticipantsCrossAppointment":
                            case "IsTwoMembersAndOneSecretary":
                            case "IsPartyBuildingInstructors":
                            case "IsCitySelection":
                            case "IsAreaCountySelection":                         
                                builder.Write(table.Rows[0][fieldName].ToString()=="1" ? "是":"否");
                                break;


                            default:
                                builder.Write(PublicFuction.CNullToStr(table.Rows[0][fieldName]));
                                break;
                        }
                }
                doc.Save(Server.UrlEncode(name), SaveFormat.Doc, SaveType.OpenInWord, Response);
            }
            catch (Exception exp)
            {
                new COSystemLib.Log.DBLogger().LogException("导出word异常", exp);
                Response.Write("<script type='text/javascript'>alert('" + exp.Message + "')</script>");
                Response.End();
            }
            finally
            { }
        }

        /// <summary>
        /// Project list for RegType 1, 10 and any site type without its own list. It builds an HTML
        /// page carrying Word document settings: a header row, the rows from GetProjItems, the area
        /// total and fixed notes. COSystemLib.Tools.Word then produces the download under the
        /// company name.
        /// </summary>
        private void DownProj(string developId)
        {
            // The page box of 841.9pt by 595.3pt is A4 turned sideways, matching
            // mso-page-orientation:landscape. GetCompanyName runs while the string is built and
            // supplies the heading. The collection-rate column is headed with the year before the
            // current one, so a list produced in year N shows N-1.
            string html = @"
                    <html xmlns:o=urn:schemas-microsoft-com:office:office
                    xmlns:w=urn:schemas-microsoft-com:office:word
                    xmlns=http://www.w3.org/TR/REC-html40>

                    <head>
                    <meta http-equiv=Content-Type content=text/html; charset=gb2312>
                    <meta name=ProgId content=Word.Document>
                    <meta name=Generator content=Microsoft Word 11>
                    <meta name=Originator content=Microsoft Word 11>
                    <link rel=File-List href=20140718221440.files/filelist.xml>
                    <!--[if gte mso 9]><xml>
                     <o:DocumentProperties>
                      <o:Author>windows7</o:Author>
                      <o:LastAuthor>windows7</o:LastAuthor>
                      <o:Revision>4</o:Revision>
                      <o:TotalTime>5</o:TotalTime>
                      <o:Created>2014-07-18T14:15:00Z</o:Created>
                      <o:LastSaved>2014-07-18T14:33:00Z</o:LastSaved>
                      <o:Pages>1</o:Pages>
                      <o:Words>23</o:Words>
                      <o:Characters>137</o:Characters>
                      <o:Company>windows7 home</o:Company>
                      <o:Lines>1</o:Lines>
                      <o:Paragraphs>1</o:Paragraphs>
                      <o:CharactersWithSpaces>159</o:CharactersWithSpaces>
                      <o:Version>11.9999</o:Version>
                     </o:DocumentProperties>a
                    </xml><![endif]--><!--[if gte mso 9]><xml>
                     <w:WordDocument>
                      <w:View>Print</w:View>
                      <w:SpellingState>Clean</w:SpellingState>
                      <w:GrammarState>Clean</w:GrammarState>
                      <w:ValidateAgainstSchemas/>
                      <w:SaveIfXMLInvalid>false</w:SaveIfXMLInvalid>
                      <w:IgnoreMixedContent>false</w:IgnoreMixedContent>
                      <w:AlwaysShowPlaceholderText>false</w:AlwaysShowPlaceholderText>
                      <w:Compatibility>
                       <w:UseFELayout/>
                      </w:Compatibility>
                      <w:BrowserLevel>MicrosoftInternetExplorer4</w:BrowserLevel>
                     </w:WordDocument>
                    </xml><![endif]--><!--[if gte mso 9]><xml>
                     <w:LatentStyles DefLockedState=false LatentStyleCount=156>
                     </w:LatentStyles>
                    </xml><![endif]-->
                    <style>
                    <!--
                     /* Font Definitions */
                    @font-face
	                    {font-family:\@仿宋;
	                    font-size:10.0pt;}
                     /* Style Definitions */
                    @page Section1
	                    {size:841.9pt 595.3pt;
	                    mso-page-orientation:landscape;
	                    margin:40pt 40.0pt 40pt 40.0pt;
	                    mso-header-margin:42.55pt;
	                    mso-footer-margin:49.6pt;
	                    mso-paper-source:0;}
                    div.Section1
	                    {page:Section1;}
                    -->
                    </style>
                    <!--[if gte mso 10]>
                    <style>
                     /* Style Definitions */
	                    td
	                    {
	                    font-size:10.0pt;mso-bidi-font-size:12.0pt;font-family:仿宋_GB2312;height:30;text-align:center;
	                    }
	                    th
	                    {
	                    font-size:10.0pt;mso-bidi-font-size:12.0pt;font-family:仿宋_GB2312;height:30;text-align:center;
	                    }
	                    p.title{font-size:18.0pt;font-family:华文中宋;}
                        p.ctitle{font-size:14.0pt;font-family:华文中宋;}
                    </style>
                    <![endif]-->

                    </head>

                    <body lang=ZH-CN style='tab-interval:21.0pt'>

                    <div class=Section1>

                    <p align=center class=title  style='text-align:center'>物业管理项目清单</p>
                    <p align=left class=ctitle  style='text-align:left'>" + GetCompanyName(developId) + @"</p>
                    <table width=100% border=1 cellpadding=0 cellspacing=0 bordercolor=#000000 style=border-collapse:collapse>
                    <tr><th style=width:3%>序号</th>
                        <th style=width:6%>项目所<br />在城市</th>
                        <th style=width:6%>项目名称</th>
                        <th style=width:6%>物业<br />类型</th>
                        <th style=width:6%>建筑面积<br />(万m2)</th>
                        <th style=width:6%>合同截<br />止日期</th>
                        <th style=width:6%>项目开发<br />企业名称</th>
                        <th style=width:6%>项目<br />负责人</th>
                        <th style=width:6%>物业费标准<br />(元/m2/月)</th>
                        <th style=width:6%>" +
                        (DateTime.Now.Year - 1).ToString() +
                        @"<br />收缴率(%)</th><th style=width:5%>二手房交易<br />均价(元/m2)</th><th style=width:6%>收费方式</th><th style=width:5%>业主委员<br />情况</th><th style=width:5%>获省级示范项目年份</th><th style=width:6%>项目来源</th><th style=width:4%>项目竣工交付年份</th><th style=width:6%>年耗电量</th></tr>";
            int snum;
            double sumArea;
            // GetProjItems must run before the closing markup is appended, because sumArea is only
            // known afterwards. With no projects, the total reads 0.
            html += GetProjItems(developId, out snum, out sumArea);
            // The footer prints the total in 万m2, followed by fixed notes for the reader.
            html += @"</table>

            </div>
                  
<br/>     <p align=left class=ctitle  style='text-align:left'>本单位建筑面积合计：" + sumArea + @"万m2</p>
          <p>注：</p>
          <p>1.物业类型按多层住宅、高层住宅、独立式住宅、写字楼物业、政府机关办公物业、产业园区物业、商业物业、学校物业、医院物业、场馆类物业、公共交通类物业（除机场）、航空物业、公建类其他物业、其他物业等填写。一个项目涉及多种业态的，请分别列出物业类型、建筑面积和物业费标准。</p>
          <p>2.建筑面积、物业费标准、调整物业费幅度等数值，保留小数点后两位。</p>
          <p>3.合同截止日期填写具体到年、月。</p>
          <p>4.获省级示范项目年份栏仅填写2019、2020年数据</p>
            </body>

            </html>
            ";

            // The download name comes from its own query. ToSqlIdList splits developId on commas,
            // so one or several IDs can be given, and the first returned name is used. A null or
            // empty developId drops the WHERE clause, and the first company in the whole table
            // names the file.
            string proName = "select A.CompanyName  from Register_CompanyDeveloperInfo A ";
            if (!String.IsNullOrEmpty(developId))
            {
                proName += " where A.WebResourceActivityID in (" + ToSqlIdList(developId) + ")";
            }
            DataTable prodt = new DataTable();
            DataSource.Query(proName, null, prodt);
            string filname = "";
            filname += prodt.Rows.Count > 0 ? prodt.Rows[0][0].ToString() : "";

            // Output is left to CreateHtmlWord, which gets the full HTML and the company name with
            // the 项目清单 suffix. No try surrounds this method, so its failures are not turned into
            // an alert.
            COSystemLib.Tools.Word dataToWord = new COSystemLib.Tools.Word();
            dataToWord.CreateHtmlWord(html, filname + "——项目清单");
        }

        /// <summary>
        /// RegType 9 project list. It uses the same page frame and name query as DownProj, with a
        /// thirteen-column header that lines up with the thirteen cells of CdGetProjItems' main
        /// rows and notes of its own. The file suffix is 物业管理项目清单.
        /// </summary>
        private void CdDownProj(string developId)
        {
            string html = @"
                    <html xmlns:o=urn:schemas-microsoft-com:office:office
                    xmlns:w=urn:schemas-microsoft-com:office:word
                    xmlns=http://www.w3.org/TR/REC-html40>

                    <head>
                    <meta http-equiv=Content-Type content=text/html; charset=gb2312>
                    <meta name=ProgId content=Word.Document>
                    <meta name=Generator content=Microsoft Word 11>
                    <meta name=Originator content=Microsoft Word 11>
                    <link rel=File-List href=20140718221440.files/filelist.xml>
                    <!--[if gte mso 9]><xml>
                     <o:DocumentProperties>
                      <o:Author>windows7</o:Author>
                      <o:LastAuthor>windows7</o:LastAuthor>
                      <o:Revision>4</o:Revision>
                      <o:TotalTime>5</o:TotalTime>
                      <o:Created>2014-07-18T14:15:00Z</o:Created>
                      <o:LastSaved>2014-07-18T14:33:00Z</o:LastSaved>
                      <o:Pages>1</o:Pages>
                      <o:Words>23</o:Words>
                      <o:Characters>137</o:Characters>
                      <o:Company>windows7 home</o:Company>
                      <o:Lines>1</o:Lines>
                      <o:Paragraphs>1</o:Paragraphs>
                      <o:CharactersWithSpaces>159</o:CharactersWithSpaces>
                      <o:Version>11.9999</o:Version>
                     </o:DocumentProperties>a
                    </xml><![endif]--><!--[if gte mso 9]><xml>
                     <w:WordDocument>
                      <w:View>Print</w:View>
                      <w:SpellingState>Clean</w:SpellingState>
                      <w:GrammarState>Clean</w:GrammarState>
                      <w:ValidateAgainstSchemas/>
                      <w:SaveIfXMLInvalid>false</w:SaveIfXMLInvalid>
                      <w:IgnoreMixedContent>false</w:IgnoreMixedContent>
                      <w:AlwaysShowPlaceholderText>false</w:AlwaysShowPlaceholderText>
                      <w:Compatibility>
                       <w:UseFELayout/>
                      </w:Compatibility>
                      <w:BrowserLevel>MicrosoftInternetExplorer4</w:BrowserLevel>
                     </w:WordDocument>
                    </xml><![endif]--><!--[if gte mso 9]><xml>
                     <w:LatentStyles DefLockedState=false LatentStyleCount=156>
                     </w:LatentStyles>
                    </xml><![endif]-->
                    <style>
                    <!--
                     /* Font Definitions */
                    @font-face
	                    {font-family:\@仿宋;
	                    font-size:10.0pt;}
                     /* Style Definitions */
                    @page Section1
	                    {size:841.9pt 595.3pt;
	                    mso-page-orientation:landscape;
	                    margin:40pt 40.0pt 40pt 40.0pt;
	                    mso-header-margin:42.55pt;
	                    mso-footer-margin:49.6pt;
	                    mso-paper-source:0;}
                    div.Section1
	                    {page:Section1;}
                    -->
                    </style>
                    <!--[if gte mso 10]>
                    <style>
                     /* Style Definitions */
	                    td
	                    {
	                    font-size:10.0pt;mso-bidi-font-size:12.0pt;font-family:仿宋_GB2312;height:30;text-align:center;
	                    }
	                    th
	                    {
	                    font-size:10.0pt;mso-bidi-font-size:12.0pt;font-family:仿宋_GB2312;height:30;text-align:center;
	                    }
	                    p.title{font-size:18.0pt;font-family:华文中宋;}
                        p.ctitle{font-size:14.0pt;font-family:华文中宋;}
                    </style>
                    <![endif]-->

                    </head>

                    <body lang=ZH-CN style='tab-interval:21.0pt'>

                    <div class=Section1>

                    <p align=center class=title  style='text-align:center'>物业管理项目清单</p>
                    <p align=left class=ctitle  style='text-align:left'>" + GetCompanyName(developId) + @"</p>
                    <table width=100% border=1 cellpadding=0 cellspacing=0 bordercolor=#000000 style=border-collapse:collapse>
                    <tr><th style=width:3%>序号</th>
                        <th style=width:6%>项目<br />所在<br />城市</th>
                        <th style=width:8%>项目名称</th>
                        <th style=width:6%>物业<br />类型</th>
                        <th style=width:8%>项目来源</th>
                        <th style=width:7%>建筑面积<br />(万m2)</th>
                        <th style=width:7%>物业费标准<br />(元/m2/月)</th>
                        <th style=width:7%>三年内是否<br />上涨物业费，<br />上涨幅度</th>
                        <th style=width:7%>收费方式</th>
                        <th style=width:8%>" +
                        (DateTime.Now.Year - 1).ToString() +
                        @"<br />收缴率(%)</th><th style=width:8%>业主委员<br />情况</th><th style=width:8%>项目交付<br />日期</th><th style=width:8%>获全国、省、市级示范项目年份</th></tr>";
            int snum;
            double sumArea;
            // CdGetProjItems returns sumArea built from the rounded entry areas. The total line
            // prints it in 万m2.
            html += CdGetProjItems(developId, out snum, out sumArea);
            html += @"</table>

            </div>
                  
<br/>     <p align=left class=ctitle  style='text-align:left'>本单位建筑面积合计：" + sumArea + @"万m2</p>
          <p>注：</p>
          <p>1.物业业态按照多层住宅物业、高层住宅物业、独立式住宅物业、保障式住宅物业、办公写字楼物业、产业园区物业、商业物业、学校物业、医院物业、场馆物业、公园物业、其他物业、城市服务、乡村服务等填写。</p>
          <p>2.一个项目涉及多种业态的，请分别列出物业业态、建筑面积和物业费标准。</p>
          <p>4.建筑面积、物业费标准、调整物业费幅度等数值，保留小数点后两位。</p>
          <p>5.获市级及以上示范项目年份栏仅填写仍在有效期内的数据。</p>
            </body>

            </html>
            ";

            string proName = "select A.CompanyName  from Register_CompanyDeveloperInfo A ";
            if (!String.IsNullOrEmpty(developId))
            {
                proName += " where A.WebResourceActivityID in (" + ToSqlIdList(developId) + ")";
            }
            DataTable prodt = new DataTable();
            DataSource.Query(proName, null, prodt);
            string filname = "";
            filname += prodt.Rows.Count > 0 ? prodt.Rows[0][0].ToString() : "";

            COSystemLib.Tools.Word dataToWord = new COSystemLib.Tools.Word();
            dataToWord.CreateHtmlWord(html, filname + "——物业管理项目清单");
        }

        /// <summary>
        /// RegType 5 project list. Its two-row header groups the two fee columns and the two
        /// residential-only columns with colspan, giving fifteen leaf columns that line up with
        /// GdGetProjItems' fifteen main-row cells. The closing markup prints no total, and
        /// GdGetProjItems leaves sumArea at 0 anyway.
        /// </summary>
        private void GdDownProj(string developId)
        {
            string html = @"
                    <html xmlns:o=urn:schemas-microsoft-com:office:office
                    xmlns:w=urn:schemas-microsoft-com:office:word
                    xmlns=http://www.w3.org/TR/REC-html40>

                    <head>
                    <meta http-equiv=Content-Type content=text/html; charset=gb2312>
                    <meta name=ProgId content=Word.Document>
                    <meta name=Generator content=Microsoft Word 11>
                    <meta name=Originator content=Microsoft Word 11>
                    <link rel=File-List href=20140718221440.files/filelist.xml>
                    <!--[if gte mso 9]><xml>
                     <o:DocumentProperties>
                      <o:Author>windows7</o:Author>
                      <o:LastAuthor>windows7</o:LastAuthor>
                      <o:Revision>4</o:Revision>
                      <o:TotalTime>5</o:TotalTime>
                      <o:Created>2014-07-18T14:15:00Z</o:Created>
                      <o:LastSaved>2014-07-18T14:33:00Z</o:LastSaved>
                      <o:Pages>1</o:Pages>
                      <o:Words>23</o:Words>
                      <o:Characters>137</o:Characters>
                      <o:Company>windows7 home</o:Company>
                      <o:Lines>1</o:Lines>
                      <o:Paragraphs>1</o:Paragraphs>
                      <o:CharactersWithSpaces>159</o:CharactersWithSpaces>
                      <o:Version>11.9999</o:Version>
                     </o:DocumentProperties>a
                    </xml><![endif]--><!--[if gte mso 9]><xml>
                     <w:WordDocument>
                      <w:View>Print</w:View>
                      <w:SpellingState>Clean</w:SpellingState>
                      <w:GrammarState>Clean</w:GrammarState>
                      <w:ValidateAgainstSchemas/>
                      <w:SaveIfXMLInvalid>false</w:SaveIfXMLInvalid>
                      <w:IgnoreMixedContent>false</w:IgnoreMixedContent>
                      <w:AlwaysShowPlaceholderText>false</w:AlwaysShowPlaceholderText>
                      <w:Compatibility>
                       <w:UseFELayout/>
                      </w:Compatibility>
                      <w:BrowserLevel>MicrosoftInternetExplorer4</w:BrowserLevel>
                     </w:WordDocument>
                    </xml><![endif]--><!--[if gte mso 9]><xml>
                     <w:LatentStyles DefLockedState=false LatentStyleCount=156>
                     </w:LatentStyles>
                    </xml><![endif]-->
                    <style>
                    <!--
                     /* Font Definitions */
                    @font-face
	                    {font-family:\@仿宋;
	                    font-size:10.0pt;}
                     /* Style Definitions */
                    @page Section1
	                    {size:841.9pt 595.3pt;
	                    mso-page-orientation:landscape;
	                    margin:40pt 40.0pt 40pt 40.0pt;
	                    mso-header-margin:42.55pt;
	                    mso-footer-margin:49.6pt;
	                    mso-paper-source:0;}
                    div.Section1
	                    {page:Section1;}
                    -->
                    </style>
                    <!--[if gte mso 10]>
                    <style>
                     /* Style Definitions */
	                    td
	                    {
	                    font-size:10.0pt;mso-bidi-font-size:12.0pt;font-family:仿宋_GB2312;height:30;text-align:center;
	                    }
	                    th
	                    {
	                    font-size:10.0pt;mso-bidi-font-size:12.0pt;font-family:仿宋_GB2312;height:30;text-align:center;
	                    }
	                    p.title{font-size:18.0pt;font-family:华文中宋;}
                        p.ctitle{font-size:14.0pt;font-family:华文中宋;}
                    </style>
                    <![endif]-->

                    </head>

                    <body lang=ZH-CN style='tab-interval:21.0pt'>

                    <div class=Section1>

                    <p align=center class=title  style='text-align:center'>物业管理项目清单</p>
                    <p align=left class=ctitle  style='text-align:left'>" + GetCompanyName(developId) + @"</p>
                    <table width=100% border=1 cellpadding=0 cellspacing=0 bordercolor=#000000 style=border-collapse:collapse>
                    <tr>
			            <th rowspan='2' style='width: 2%'>序号</th>
			            <th rowspan='2' style='width: 5%'>项目所<br />
				            在城市</th>
			            <th rowspan='2' style='width: 3%'>项目<br />
				            是否<br />
				            位于<br />
				            广东</th>
			            <th rowspan='2' style='width: 5%'>项目名称</th>
			            <th rowspan='2' style='width: 6%'>物业业态<br />
				            大类</th>
			            <th rowspan='2' style='width: 6%'>物业业态<br />
				            子类</th>
			            <th rowspan='2' style='width: 6%'>收费面积<br />
				            (万m2)</th>
			            <th rowspan='2' style='width: 6%'>合同开始<br />
				            日期</th>
			            <th rowspan='2' style='width: 6%;'>合同截止<br />
				            日期</th>

			            <th rowspan='2' style='width: 5%'>服务方案<br />
				            类型</th>

			            <th colspan='2' style='width: 12%'>物业服务费金额<br />
				            （二选一填写即可）</th>

			            <th rowspan='2' style='width: 8%'>项目所有<br />
				            员工数量<br />
				            （人）<br />
				            （包括外包人员）<br />
			            </th>
			            <th colspan='2' style='width: 12%'>以下内容，<br />
				            仅限住宅物业项目填写</th>

		            </tr>
		            <tr>
			            <th style='width: 4%'>物业费标准<br />
				            (元/m2/月)</th>
			            <th style='width: 6%'>合同总金额<br />
				            (元)</th>

			            <th style='width: 6%'>房屋总数<br />
				            （户）</th>
			            <th style='width: 6%'>业主委员会情况<br />
				            （已成立、筹备中、未成立）</th>
		            </tr>";
            int snum;
            double sumArea;
            html += GdGetProjItems(developId, out snum, out sumArea);
            html += @"</table>

            </div>
                  

            </body>

            </html>
            ";

            string proName = "select A.CompanyName  from Register_CompanyDeveloperInfo A ";
            if (!String.IsNullOrEmpty(developId))
            {
                proName += " where A.WebResourceActivityID in (" + ToSqlIdList(developId) + ")";
            }
            DataTable prodt = new DataTable();
            DataSource.Query(proName, null, prodt);
            string filname = "";
            filname += prodt.Rows.Count > 0 ? prodt.Rows[0][0].ToString() : "";

            COSystemLib.Tools.Word dataToWord = new COSystemLib.Tools.Word();
            dataToWord.CreateHtmlWord(html, filname + "——项目清单");
        }

        /// <summary>
        /// Project list for activityTypeId 13. The company name comes from the property-service
        /// table. When that name is blank, the heading keeps three non-breaking spaces after the
        /// seal label, and the file name is just the suffix. Cells use 9pt instead of 10pt. The
        /// total line prints sumArea with an m2 unit, matching the ㎡ column heading.
        /// </summary>
        private void GyDownProj(string developId)
        {
            string companyName = GyGetCompanyName(developId);
            string strhead = "企业名称（盖章）：&nbsp;&nbsp;&nbsp;"; ;
            if (!String.IsNullOrWhiteSpace(companyName))
                strhead = "企业名称（盖章）：" + companyName;
            string html = @"
                    <html xmlns:o=urn:schemas-microsoft-com:office:office
                    xmlns:w=urn:schemas-microsoft-com:office:word
                    xmlns=http://www.w3.org/TR/REC-html40>

                    <head>
                    <meta http-equiv=Content-Type content=text/html; charset=gb2312>
                    <meta name=ProgId content=Word.Document>
                    <meta name=Generator content=Microsoft Word 11>
                    <meta name=Originator content=Microsoft Word 11>
                    <link rel=File-List href=20140718221440.files/filelist.xml>
                    <!--[if gte mso 9]><xml>
                     <o:DocumentProperties>
                      <o:Author>windows7</o:Author>
                      <o:LastAuthor>windows7</o:LastAuthor>
                      <o:Revision>4</o:Revision>
                      <o:TotalTime>5</o:TotalTime>
                      <o:Created>2014-07-18T14:15:00Z</o:Created>
                      <o:LastSaved>2014-07-18T14:33:00Z</o:LastSaved>
                      <o:Pages>1</o:Pages>
                      <o:Words>23</o:Words>
                      <o:Characters>137</o:Characters>
                      <o:Company>windows7 home</o:Company>
                      <o:Lines>1</o:Lines>
                      <o:Paragraphs>1</o:Paragraphs>
                      <o:CharactersWithSpaces>159</o:CharactersWithSpaces>
                      <o:Version>11.9999</o:Version>
                     </o:DocumentProperties>a
                    </xml><![endif]--><!--[if gte mso 9]><xml>
                     <w:WordDocument>
                      <w:View>Print</w:View>
                      <w:SpellingState>Clean</w:SpellingState>
                      <w:GrammarState>Clean</w:GrammarState>
                      <w:ValidateAgainstSchemas/>
                      <w:SaveIfXMLInvalid>false</w:SaveIfXMLInvalid>
                      <w:IgnoreMixedContent>false</w:IgnoreMixedContent>
                      <w:AlwaysShowPlaceholderText>false</w:AlwaysShowPlaceholderText>
                      <w:Compatibility>
                       <w:UseFELayout/>
                      </w:Compatibility>
                      <w:BrowserLevel>MicrosoftInternetExplorer4</w:BrowserLevel>
                     </w:WordDocument>
                    </xml><![endif]--><!--[if gte mso 9]><xml>
                     <w:LatentStyles DefLockedState=false LatentStyleCount=156>
                     </w:LatentStyles>
                    </xml><![endif]-->
                    <style>
                    <!--
                     /* Font Definitions */
                    @font-face
	                    {font-family:\@仿宋;
	                    font-size:10.0pt;}
                     /* Style Definitions */
                    @page Section1
	                    {size:841.9pt 595.3pt;
	                    mso-page-orientation:landscape;
	                    margin:40pt 40.0pt 40pt 40.0pt;
	                    mso-header-margin:42.55pt;
	                    mso-footer-margin:49.6pt;
	                    mso-paper-source:0;}
                    div.Section1
	                    {page:Section1;}
                    -->
                    </style>
                    <!--[if gte mso 10]>
                    <style>
                     /* Style Definitions */
	                    td
	                    {
	                    font-size:9.0pt;mso-bidi-font-size:12.0pt;font-family:仿宋_GB2312;height:30;text-align:center;
	                    }
	                    th
	                    {
	                    font-size:9.0pt;mso-bidi-font-size:12.0pt;font-family:仿宋_GB2312;height:30;text-align:center;
	                    }
	                    p.title{font-size:18.0pt;font-family:华文中宋;}
                        p.ctitle{font-size:14.0pt;font-family:华文中宋;}
                    </style>
                    <![endif]-->

                    </head>

                    <body lang=ZH-CN style='tab-interval:21.0pt'>

                    <div class=Section1>

                    <p align=center class=title  style='text-align:center'>物业管理项目清单</p>
                    <p align=left class=ctitle  style='text-align:left'>" + strhead + @"</p>
                    <table width=100% border=1 cellpadding=0 cellspacing=0 bordercolor=#000000 style=border-collapse:collapse>
                    <tr>
                        <th style='width: 3%' >序号</th>
                        <th style='width: 5%' > 项目名称 </ th >
                        <th style='width: 5%' > 项目地址 </ th >
                        <th style='width: 5%' > 项目所在区域 </ th >
                        <th style='width: 5%' > 物业业态 - 住宅 </ th >
                        <th style='width: 5%' > 物业业态 - 非住宅 </ th >
                        <th style='width: 5%' > 业主满意率（%）</ th >
                        <th style='width: 5%' > 建筑总面积（㎡）</ th >
                        <th style='width: 5%' > 总栋数 </ th >
                    </tr>"
                    ;




            int snum;
            double sumArea;
            // GyGetProjItems returns the flat rows and the BuildTotalArea total that the closing
            // line prints.
            html += GyGetProjItems(developId, out snum, out sumArea);
            html += @"</table>
            </div>
<br/>     <p align=left class=ctitle  style='text-align:left'>本单位建筑面积合计：" + sumArea + @"m2</p>
            </body>
            </html>
            ";

            // Unlike the other lists, no second query is run. The name read for the heading also
            // names the file, so an empty name gives just ——项目清单.
            string filname = companyName;

            COSystemLib.Tools.Word dataToWord = new COSystemLib.Tools.Word();
            dataToWord.CreateHtmlWord(html, filname + "——项目清单");
        }

        /// <summary>
        /// Returns heading text, not the bare name: the seal label followed by the first row's
        /// CompanyName. When GetByResourceId returns null or no rows, the label is followed by
        /// three non-breaking spaces instead. Used for the headings of DownProj, CdDownProj,
        /// GdDownProj and WhDownProject.
        /// </summary>
        public string GetCompanyName(string statusID)
        {
            string companyName = "企业名称（盖章）：&nbsp;&nbsp;&nbsp;";
            DataTable dataTable = developBll.GetByResourceId(statusID);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                companyName = "企业名称（盖章）：" + dataTable.Rows[0]["CompanyName"].ToString();
            }
            return companyName;
        }
        /// <summary>
        /// Returns the bare CompanyName of the first property-service row for the activity, or an
        /// empty string when there is none. The ID passes through ToSqlId first, so a non-numeric
        /// ID queries activity 0.
        /// </summary>
        public string GyGetCompanyName(string statusID)
        {
            DataTable developDT = new DataTable();
            string proName = @"select a.CompanyName from Register_WebResource_PropertyServiceInfo A with(nolock) inner join Register_WebResourceActivity B with(nolock) on A.WebResourceActivityID = B.ID where A.WebResourceActivityID = " + ToSqlId(statusID);
            DataSource.Query(proName, null, developDT);
            string companyName = "";
            if (developDT != null && developDT.Rows.Count > 0)
            {
                companyName = developDT.Rows[0]["CompanyName"].ToString();
            }
            return companyName;
        }

        /// <summary>
        /// Reduces an ID to the canonical text of a 64-bit integer before it is placed in SQL text.
        /// Null is treated as empty, and surrounding spaces are trimmed. Anything that is not a
        /// whole number within long's range returns 0. Examples: ' 42 ' gives 42, '+007' gives 7,
        /// and '42;x' or an empty string gives 0.
        /// </summary>
        private static string ToSqlId(string id)
        {
            long value;
            return long.TryParse((id ?? "").Trim(), out value) ? value.ToString() : "0";
        }

        /// <summary>
        /// Splits on commas, keeps only the parts that parse as 64-bit integers and rejoins them in
        /// canonical form. '3, 5,abc' gives 3,5, and ' 7 ,7' keeps both 7s. When no part parses,
        /// the result is 0, which keeps the IN list that the callers build from being empty.
        /// </summary>
        private static string ToSqlIdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                    list.Add(value.ToString());
            }
            return list.Count > 0 ? string.Join(",", list) : "0";
        }

        #region 广东
        /// <summary>
        /// Maps member type codes 1 to 6 to their labels. null, DBNull (whose text is empty) and
        /// any unknown code all give 非会员单位, the same label as code 1.
        /// </summary>
        public string GetMemberTypeName(Object memberType)
        {
            if (memberType != null)
            {
                switch (memberType.ToString())
                {
                    case "1":
                        return "非会员单位";
                    case "2":
                        return "会员单位";
                    case "3":
                        return "副会长单位";
                    case "4":
                        return "副秘书长单位";
                    case "5":
                        return "理事单位";
                    case "6":
                        return "常务理事单位";
                    default:
                        return "非会员单位";
                }
            }
            return "非会员单位";
        }
        /// <summary>
        /// Grade codes 1 to 3 map to 一级, 二级 and 三级. Anything else, including null or an empty cell,
        /// gives 其他.
        /// </summary>
        public string GetConstructionQualityName(Object Type)
        {
            if (Type != null)
            {
                switch (Type.ToString())
                {
                    case "1":
                        return "一级";
                    case "2":
                        return "二级";
                    case "3":
                        return "三级";
                    default:
                        return "其他";
                }
            }
            return "其他";
        }

        /// <summary>
        /// Only the text 1 counts as 是; every other value, including null, gives 否.
        /// </summary>
        public string GetCompanyRangeName(Object Type)
        {
            if (Type != null)
            {
                switch (Type.ToString())
                {
                    case "1":
                        return "是";
                    default:
                        return "否";
                }
            }
            return "否";
        }
        /// <summary>
        /// Same 1-is-是 rule as GetCompanyRangeName, called for IfListedCompany by CdDownByTemplate.
        /// </summary>
        public string GetIfListedCompany(Object Type)
        {
            if (Type != null)
            {
                switch (Type.ToString())
                {
                    case "1":
                        return "是";
                    default:
                        return "否";
                }
            }
            return "否";
        }
        /// <summary>
        /// Relation codes: 1 gives 隶属, 2 gives 合作, and anything else gives 无关系. Used by
        /// DownByTemplate.
        /// </summary>
        public string GetRelationName(Object Type)
        {
            if (Type != null)
            {
                switch (Type.ToString())
                {
                    case "1":
                        return "隶属";
                    case "2":
                        return "合作";
                    default:
                        return "无关系";
                }
            }
            return "无关系";
        }
        /// <summary>
        /// Same shape as GetRelationName, but code 2 reads 同一控制人控制. Used by CdDownByTemplate.
        /// </summary>
        public string Cd_GetRelationName(Object Type)
        {
            if (Type != null)
            {
                switch (Type.ToString())
                {
                    case "1":
                        return "隶属";
                    case "2":
                        return "同一控制人控制";
                    default:
                        return "无关系";
                }
            }
            return "无关系";
        }

        /// <summary>
        /// Replaces each digit with a Chinese numeral and leaves every other character in place, so
        /// A1-09 becomes A一-Ｏ九. Zero here is the full-width letter Ｏ, not the 〇 used by DateTimeEx.
        /// Digits are expected to be ASCII 0–9, because each one becomes an array index through
        /// Convert.ToInt32.
        /// </summary>
        protected string ToChinaDate(string date)
        {
            string[] num = new string[] { "Ｏ", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
            StringBuilder cs = new StringBuilder();  //输出的中文字符串;  
            foreach (char c in date)
            {
                if (char.IsNumber(c))
                {
                    cs.Append(num[Convert.ToInt32(c.ToString())]);
                }
                else
                {
                    cs.Append(c);
                }
            }
            return cs.ToString();
        }
        /// <summary>
        /// Writes a DateTime in Chinese numerals. The year is written digit by digit, while month
        /// and day are written in spoken form with 十. The numeral and separator arrays are fixed
        /// per instance, and callers create a new instance per use.
        /// </summary>
        public class DateTimeEx
        {
            //数字对应的汉字  
            private string[] chinese = new string[] { "〇", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
            private string seperator = "十";
            private string[] ydm = new string[] { "年", "月", "日" };

            public DateTimeEx()
            { }


            /// <summary>  
            /// 将日期转换为中文日期  
            /// </summary>  
            /// <param name="date">日期值</param>  
            /// <returns>以两个汉字表示月份,两个汉字表示日期的中文日期</returns>  
            public string Format(DateTime date)
            {
                string cnDate = string.Empty;
                string year, month, day;
                bool showYear = false;
                year = date.Year.ToString();
                month = date.Month.ToString();
                day = date.Day.ToString();

                // A four-digit year goes digit by digit through Num2Char. Two-digit months and
                // days take the tens path, so month 12 gives 十二, day 30 gives 三十, and a one-digit
                // day 5 gives just 五.
                cnDate = Num2Chinese(year);
                cnDate += "年" + Num2Chinese(month);
                cnDate += "月" + Num2Chinese(day) + "日";

                return cnDate;
            }

            /// <summary>
            /// Treats only two-character strings as tens and units; every other length goes to
            /// Num2Char. Worked through: 10 gives 十, 17 gives 十七, 20 gives 二十 and 25 gives 二十五. A
            /// leading 1 drops the tens numeral, which is why 17 is 十七 rather than 一十七.
            /// </summary>
            private string Num2Chinese(string s)
            {

                if (s.Length == 2)
                {
                    if (s[0].Equals('1'))
                    {
                        if (s[1].Equals('0'))
                            return seperator;
                        else
                            return seperator + chinese[int.Parse(s[1].ToString())];
                    }
                    else
                    {
                        if (s[1].Equals('0'))
                            return chinese[int.Parse(s[0].ToString())] + seperator;
                        else
                            return chinese[int.Parse(s[0].ToString())] + seperator + chinese[int.Parse(s[1].ToString())];
                    }
                }
                else
                    return Num2Char(s);
            }

            /// <summary>
            /// Maps each character to its numeral in order, so the digits 3, 0, 7 give 三〇七. Every
            /// character must be a digit from 0 to 9, or int.Parse throws.
            /// </summary>
            private string Num2Char(string s)
            {
                int len = s.Length;
                string result = string.Empty;
                for (int i = 0; i < len; i++)
                {
                    result += chinese[int.Parse(s[i].ToString())];
                }
                return result;

            }
        }
        #endregion

        #region WH

        /// <summary>
        /// 下载
        /// </summary>
        private void WhDownByTemplate(string statusID, string template)
        {
            // RegType 3 filler over WhGetByResourceId's row. Every column goes through one switch.
            // Listed flags tick one of a pair of bookmarks, and SatisfiedContent ticks only the
            // chosen options. Every other column is written as text at its same-named bookmark
            // without checking that the bookmark exists. Nothing follows the switch, so break here
            // ends the column's handling.
            DataTable developDT = new DataTable();
            string proName = $@"select a.CompanyName from Register_CompanyDeveloperInfo A   left join System_ParamValue mtype on mtype.ParamTypeID='105513' and mtype.ParamValueid=CONVERT(varchar(20), a.MemberType)
 inner join Register_WebResourceActivity B on A.WebResourceActivityID = B.ID where A.WebResourceActivityID = {ToSqlId(statusID)}";
            DataSource.Query(proName, null, developDT);
            var outFileName = (developDT.Rows.Count > 0 ? developDT.Rows[0][0].ToString() : "") + "物业服务企业——数据采集表";

            string name = outFileName + ".doc";

            // WhGetByResourceId supplies this site's column set, which drives the loop below.
            DataTable table = developBll.WhGetByResourceId(statusID);
            try
            {
                Document doc = new Document(template);
                DocumentBuilder builder = new DocumentBuilder(doc);
                foreach (DataColumn dc in table.Columns)
                {
                    string fieldName = dc.ColumnName;
                    switch (fieldName)
                    {
                        case "isMember":
                            if (table.Rows[0][fieldName].ToString() == "1")
                            {
                                builder.MoveToBookmark("isMember1");
                                builder.Write("√");
                            }
                            else
                            {
                                builder.MoveToBookmark("isMember0");
                                builder.Write("√");
                            }
                            break;
                        case "CompanyRange":
                            if (table.Rows[0][fieldName].ToString() == "1")
                            {
                                builder.MoveToBookmark("CompanyRange1");
                                builder.Write("√");
                            }
                            else
                            {
                                builder.MoveToBookmark("CompanyRange2");
                                builder.Write("√");
                            }
                            break;
                        case "Relation":
                            if (table.Rows[0][fieldName].ToString() == "1")
                            {
                                builder.MoveToBookmark("Relation1");
                                builder.Write("√");
                            }
                            else if (table.Rows[0][fieldName].ToString() == "2")
                            {
                                builder.MoveToBookmark("Relation2");
                                builder.Write("√");
                            }
                            else
                            {
                                builder.MoveToBookmark("Relation3");
                                builder.Write("√");
                            }
                            break;

                        case "isCommonwealCompany":
                            if (table.Rows[0][fieldName].ToString() == "1")
                            {
                                builder.MoveToBookmark("isCommonwealCompany1");
                                builder.Write("√");
                            }
                            else
                            {
                                builder.MoveToBookmark("isCommonwealCompany0");
                                builder.Write("√");
                            }
                            break;
                        case "isPartyWorkCover":
                            // isPartyWorkCover is yes only for stored 3 here, and the yes box is
                            // isPartyWorkCover3. Every other value ticks isPartyWorkCover0.
                            if (table.Rows[0][fieldName].ToString() == "3")
                            {
                                builder.MoveToBookmark("isPartyWorkCover3");
                                builder.Write("√");
                            }
                            else
                            {
                                builder.MoveToBookmark("isPartyWorkCover0");
                                builder.Write("√");
                            }
                            break;
                        case "isGetAward":
                            if (table.Rows[0][fieldName].ToString() == "1")
                            {
                                builder.MoveToBookmark("isGetAward1");
                                builder.Write("√");
                            }
                            else
                            {
                                builder.MoveToBookmark("isGetAward0");
                                builder.Write("√");
                            }
                            break;
                        case "isLinkageMechanism":
                            if (table.Rows[0][fieldName].ToString() == "1")
                            {
                                builder.MoveToBookmark("isLinkageMechanism1");
                                builder.Write("√");
                            }
                            else
                            {
                                builder.MoveToBookmark("isLinkageMechanism0");
                                builder.Write("√");
                            }
                            break;
                        case "isUseIT":
                            if (table.Rows[0][fieldName].ToString() == "1")
                            {
                                builder.MoveToBookmark("isUseIT1");
                                builder.Write("√");
                            }
                            else
                            {
                                builder.MoveToBookmark("isUseIT0");
                                builder.Write("√");
                            }
                            break;
                        case "SatisfiedContent":
                            // Same trailing-comma search as DownByTemplate for options 1 to 10,
                            // but only chosen options get √. Unchosen boxes stay as the template
                            // has them, and no Other text is written. A stored 1,4 ticks options 1
                            // and 4.
                            string SatisfiedContent = PublicFuction.CNullToStr(table.Rows[0][fieldName]) + ",";
                            for (int i = 1; i <= 10; i++)
                            {
                                if (SatisfiedContent.IndexOf(i + ",") >= 0)
                                {
                                    builder.MoveToBookmark("SatisfiedContent" + i);
                                    builder.Write("√");
                                }
                            }
                            break;
                        default:
                            builder.MoveToBookmark(fieldName);
                            builder.Write(PublicFuction.CNullToStr(table.Rows[0][fieldName]));
                            break;
                    }

                }
                doc.Save(Server.UrlEncode(name), SaveFormat.Doc, SaveType.OpenInWord, Response);
            }
            catch (Exception exp)
            {
                new COSystemLib.Log.DBLogger().LogException("导出word异常", exp);
                Response.Write("<script type='text/javascript'>alert('" + exp.Message + "')</script>");
                Response.End();
            }

        }
        /// <summary>
        /// RegType 3 project list. It reuses GetProjItems, so the body rows are the ones DownProj
        /// prints, under a fourteen-column header of its own with 上年度 in place of a computed year.
        /// The total line and the name query follow DownProj, without the notes.
        /// </summary>
        private void WhDownProject(string developId)
        {
            string html = @"
                    <html xmlns:o=urn:schemas-microsoft-com:office:office
                    xmlns:w=urn:schemas-microsoft-com:office:word
                    xmlns=http://www.w3.org/TR/REC-html40>

                    <head>
                    <meta http-equiv=Content-Type content=text/html; charset=gb2312>
                    <meta name=ProgId content=Word.Document>
                    <meta name=Generator content=Microsoft Word 11>
                    <meta name=Originator content=Microsoft Word 11>
                    <link rel=File-List href=20140718221440.files/filelist.xml>
                    <!--[if gte mso 9]><xml>
                     <o:DocumentProperties>
                      <o:Author>windows7</o:Author>
                      <o:LastAuthor>windows7</o:LastAuthor>
                      <o:Revision>4</o:Revision>
                      <o:TotalTime>5</o:TotalTime>
                      <o:Created>2014-07-18T14:15:00Z</o:Created>
                      <o:LastSaved>2014-07-18T14:33:00Z</o:LastSaved>
                      <o:Pages>1</o:Pages>
                      <o:Words>23</o:Words>
                      <o:Characters>137</o:Characters>
                      <o:Company>windows7 home</o:Company>
                      <o:Lines>1</o:Lines>
                      <o:Paragraphs>1</o:Paragraphs>
                      <o:CharactersWithSpaces>159</o:CharactersWithSpaces>
                      <o:Version>11.9999</o:Version>
                     </o:DocumentProperties>a
                    </xml><![endif]--><!--[if gte mso 9]><xml>
                     <w:WordDocument>
                      <w:View>Print</w:View>
                      <w:SpellingState>Clean</w:SpellingState>
                      <w:GrammarState>Clean</w:GrammarState>
                      <w:ValidateAgainstSchemas/>
                      <w:SaveIfXMLInvalid>false</w:SaveIfXMLInvalid>
                      <w:IgnoreMixedContent>false</w:IgnoreMixedContent>
                      <w:AlwaysShowPlaceholderText>false</w:AlwaysShowPlaceholderText>
                      <w:Compatibility>
                       <w:UseFELayout/>
                      </w:Compatibility>
                      <w:BrowserLevel>MicrosoftInternetExplorer4</w:BrowserLevel>
                     </w:WordDocument>
                    </xml><![endif]--><!--[if gte mso 9]><xml>
                     <w:LatentStyles DefLockedState=false LatentStyleCount=156>
                     </w:LatentStyles>
                    </xml><![endif]-->
                    <style>
                    <!--
                     /* Font Definitions */
                    @font-face
	                    {font-family:\@仿宋;
	                    font-size:10.0pt;}
                     /* Style Definitions */
                    @page Section1
	                    {size:841.9pt 595.3pt;
	                    mso-page-orientation:landscape;
	                    margin:40pt 40.0pt 40pt 40.0pt;
	                    mso-header-margin:42.55pt;
	                    mso-footer-margin:49.6pt;
	                    mso-paper-source:0;}
                    div.Section1
	                    {page:Section1;}
                    -->
                    </style>
                    <!--[if gte mso 10]>
                    <style>
                     /* Style Definitions */
	                    td
	                    {
	                    font-size:10.0pt;mso-bidi-font-size:12.0pt;font-family:仿宋_GB2312;height:30;text-align:center;
	                    }
	                    th
	                    {
	                    font-size:10.0pt;mso-bidi-font-size:12.0pt;font-family:仿宋_GB2312;height:30;text-align:center;
	                    }
	                    p.title{font-size:18.0pt;font-family:华文中宋;}
                        p.ctitle{font-size:14.0pt;font-family:华文中宋;}
                    </style>
                    <![endif]-->

                    </head>

                    <body lang=ZH-CN style='tab-interval:21.0pt'>

                    <div class=Section1>

                    <p align=center class=title  style='text-align:center'>物业管理项目清单</p>
                    <p align=left class=ctitle  style='text-align:left'>" + GetCompanyName(developId) + @"</p>
                    <table width=100% border=1 cellpadding=0 cellspacing=0 bordercolor=#000000 style=border-collapse:collapse>
                    <tr>
                        <th style=width:3%>序号</th>
                        <th style=width:6%>项目行<br />政区域</th>
                        <th style=width:10%>项目名称</th>
                        <th style=width:8%>物业<br />类型</th>
                        <th style=width:6%>建筑面积<br />(万m2)</th>
                        <th style=width:7%>合同截<br />止日期</th>
                        <th style=width:7%>项目开发<br />企业名称</th>
                        <th style=width:6%>项目<br />负责人</th>
                        <th style=width:7%>物业费标准<br />(元/m2/月)</th>
                        <th style=width:6%>上年度<br />收缴率(%)</th>
                        <th style=width:7%>二手房交易<br />均价(元/m2)</th>
                        <th style=width:6%>收费方式</th>
                        <th style=width:7%>业主委员<br />情况</th>      
                        <th style=width:8%>获市级及以上示范项目年份</th>                                 
                   </tr>";
            int snum;
            double sumArea;
            // The same row builder as DownProj, so the SonProperty preconditions and the rounded
            // area total are identical.
            html += GetProjItems(developId, out snum, out sumArea);
            html += @"</table>

            </div>
                  
<br/>     <p align=left class=ctitle  style='text-align:left'>本单位建筑面积合计：" + sumArea + @"万m2</p>
            </body>

            </html>
            ";

            string proName = "select A.CompanyName  from Register_CompanyDeveloperInfo A ";
            if (!String.IsNullOrEmpty(developId))
            {
                proName += " where A.WebResourceActivityID in (" + ToSqlIdList(developId) + ")";
            }
            DataTable prodt = new DataTable();
            DataSource.Query(proName, null, prodt);
            string filname = "";
            filname += prodt.Rows.Count > 0 ? prodt.Rows[0][0].ToString() : "";

            COSystemLib.Tools.Word dataToWord = new COSystemLib.Tools.Word();
            dataToWord.CreateHtmlWord(html, filname + "——项目清单");
        }

        #endregion

        #region =================客户信息=================

        /// <summary>
        /// Credit-application export, reached only when the posted method is downCreditAll. After
        /// the ownership check, it opens the template that sits beside this page and fills three
        /// parts in order. Basic fields go in by bookmark, the project table in section 1, and the
        /// two employee tables in section 2. The result is saved as .docx under a timestamp name.
        /// </summary>
        protected void DownCreditAll()
        {
            // ID is a long, so every filter built from it below contains only digits.
            long ID = PublicFuction.CNullToInt64(Request["ID"]);
            long Code = PublicFuction.CNullToInt64(Request["Code"]);
            // A record that IsMyCredit rejects gets a plain-text message, and Response.End stops
            // the request before the template is opened.
            if (!creBll.IsMyCredit(ID))    //只导出自己的申报
            {
                Response.Write("活动不存在");
                Response.End();
            }

            //资质资信申报汇总
            string template = Server.MapPath("示例协会资信申报表.doc");

            try
            {
                Document doc = new Document(template);

                //多节的情况
                DocumentBuilder builder = new DocumentBuilder(doc);

                // GotoBasicInfo works by bookmark anywhere in the document. The other two helpers
                // move the builder to their own sections first, because their MoveToCell calls
                // index tables within the current section.
                GotoBasicInfo(builder, ID);
                GotoServiceProject(builder, ID);
                GotoEmployeeInfo(builder, ID);

                //把当前的document导出成文件
                string name = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".docx";
                // Saved in .docx format although the template is a .doc file. The timestamp name
                // is 14 digits long, as in DownRecommen.
                doc.Save(name, SaveFormat.Docx, SaveType.OpenInWord, Response);
            }
            catch (Exception exp)
            {
                new COSystemLib.Log.DBLogger().LogException("导出word异常", exp);
                Response.Write("<script type='text/javascript'>alert('" + exp.Message + "')</script>");
                Response.End();
            }
            finally
            { }

        }

        /// <summary>
        /// Fills the first part from the first row of getCreditPrint. The company name goes to two
        /// bookmarks, the type gets a leading space, the date is written as yyyy-MM-dd and the
        /// multi-choice company nature becomes a block of eight boxes. Any other column is written
        /// at its same-named bookmark when one exists. The named branches form one else-if chain,
        /// so the columns they handle never reach the generic write.
        /// </summary>
        private void GotoBasicInfo(DocumentBuilder builder, long id)
        {
            // The filter is appended to the query held by the credit data class; id is a long, so
            // only digits are added.
            DataTable table = creBll.getCreditPrint(" and b.ID=" + id);
            foreach (DataColumn dc in table.Columns)
            {
                string fieldName = dc.ColumnName;
                if (fieldName == "CompanyName")//单位名称  标题一行
                {
                    builder.MoveToBookmark("CompanyName0");
                    builder.Write(PublicFuction.CNullToStr(table.Rows[0][fieldName]));
                    builder.MoveToBookmark("CompanyName");
                    builder.Write(PublicFuction.CNullToStr(table.Rows[0][fieldName]));
                }
                else if (fieldName == "CreditTypeName")//单位类型
                {
                    builder.MoveToBookmark("CreditTypeName0");
                    builder.Write(" " + PublicFuction.CNullToStr(table.Rows[0][fieldName]));//这里前面加一个空格
                }
                else if (fieldName == "CreateDate")//申请日期
                {
                    builder.MoveToBookmark("CreateDate0");
                    builder.Write(PublicFuction.CNullToDate(table.Rows[0][fieldName]).ToString("yyyy-MM-dd"));
                }
                //单位性质
                //发现类型分别是：
                //1	全民所有制企业（国有企业）
                //2	集体所有制企业
                //3	联营企业
                //4	私营企业及其他企业
                //5	三资企业（其中属于：
                //6	中外合作企业
                //7	中外合资企业
                //8	外商独资企业）
                else if (fieldName == "CompanyNature") //multiple
                {
                    // Commas on both sides make each code an exact token. Stored 4,5,7 becomes
                    // ,4,5,7, and prints √ for 私营企业及其他企业, 三资企业 and 中外合资企业, and □ for the other
                    // five. Write and Writeln alternate, so the first four options come out two
                    // per line. The foreign-investment group and the closing instruction follow on
                    // one line.
                    string CompanyNature = "," + PublicFuction.CNullToStr(table.Rows[0][fieldName]) + ",";
                    builder.MoveToBookmark("CompanyNature");
                    if (CompanyNature.IndexOf(",1,") >= 0)
                        builder.Write("√全民所有制企业（国有企业）");
                    else
                        builder.Write("□全民所有制企业（国有企业）");

                    if (CompanyNature.IndexOf(",2,") >= 0)
                        builder.Writeln("√集体所有制企业");
                    else
                        builder.Writeln("□集体所有制企业");

                    if (CompanyNature.IndexOf(",3,") >= 0)
                        builder.Write("√联营企业         ");
                    else
                        builder.Write("□联营企业         ");

                    if (CompanyNature.IndexOf(",4,") >= 0)
                        builder.Writeln("√私营企业及其他企业");
                    else
                        builder.Writeln("□私营企业及其他企业");

                    if (CompanyNature.IndexOf(",5,") >= 0)
                        builder.Write("√三资企业（其中属于： ");
                    else
                        builder.Write("□三资企业（其中属于： ");
                    if (CompanyNature.IndexOf(",6,") >= 0)
                        builder.Write("√中外合作企业 ");
                    else
                        builder.Write("□中外合作企业");
                    if (CompanyNature.IndexOf(",7,") >= 0)
                        builder.Write("√中外合资企业  ");
                    else
                        builder.Write("□中外合资企业  ");
                    if (CompanyNature.IndexOf(",8,") >= 0)
                        builder.Write("√外商独资企业）请在相应选项□打“√”。");
                    else
                        builder.Write("□外商独资企业）请在相应选项□打“√”。");
                }
                else if (builder.MoveToBookmark(fieldName))
                    builder.Write(PublicFuction.CNullToStr(table.Rows[0][fieldName]));
            }
        }

        /// <summary>
        /// Fills the project table in section 1, the second section when counted from zero. It
        /// first records the widths of the 17 cells in row 3 of that section's first table. It then
        /// writes the first project into that existing row. Finally it appends one row per further
        /// project at bookmark ProjectList1 with the recorded widths, numbered 2, 3 and so on.
        /// </summary>
        private void GotoServiceProject(DocumentBuilder builder, long id)
        {
            builder.MoveToSection(1);

            //得到当前行各列的宽度
            List<double> list = new List<double>();
            // Widths are read before any rows are added, so appended rows copy the template row's
            // layout. The list must hold 17 entries because cells 0 to 16 are addressed below.
            for (int i = 0; i <= 16; i++)
            {
                builder.MoveToCell(0, 3, i, 0);
                double width = builder.CellFormat.Width;
                list.Add(width);
            }
            //======取出服务项目列表=====
            DataTable table = creBll.getProjectList(" and b.ID=" + id);
            // With no projects, the template row is left untouched and nothing is appended.
            if (table != null && table.Rows.Count > 0)
            {
                //向第一行写入值 
                WriteColumn(builder, 0, 3, 1, table.Rows[0]["ProjectName"], 10.5);
                WriteColumn(builder, 0, 3, 2, table.Rows[0]["ProjectAddress"], 10.5);
                WriteColumn(builder, 0, 3, 3, table.Rows[0]["BuildialTotalArea"], 10.5);
                WriteColumn(builder, 0, 3, 4, table.Rows[0]["ResidentialTotalArea"], 10.5);
                WriteColumn(builder, 0, 3, 5, table.Rows[0]["ResidentialMultArea"], 10.5);
                WriteColumn(builder, 0, 3, 6, table.Rows[0]["ResidentialHighArea"], 10.5);
                WriteColumn(builder, 0, 3, 7, table.Rows[0]["ResidentialvillaArea"], 10.5);
                WriteColumn(builder, 0, 3, 8, table.Rows[0]["UnResidentialTotalArea"], 10.5);
                WriteColumn(builder, 0, 3, 9, table.Rows[0]["UnResidentialOfficeArea"], 10.5);
                WriteColumn(builder, 0, 3, 10, table.Rows[0]["UnResidentialBusinessArea"], 10.5);
                WriteColumn(builder, 0, 3, 11, table.Rows[0]["UnResidentialIndustryArea"], 10.5);
                WriteColumn(builder, 0, 3, 12, table.Rows[0]["UnResidentialOtherArea"], 10.5);
                WriteColumn(builder, 0, 3, 13, table.Rows[0]["ResidentialHouseNum"], 10.5);
                WriteColumn(builder, 0, 3, 14, table.Rows[0]["UnResidentialHouseNum"], 10.5);
                // The contract-period cell gets start and end as two paragraphs through the
                // object[] overload.
                WriteColumn(builder, 0, 3, 15, new object[] { table.Rows[0]["ContractStartDate"], table.Rows[0]["ContractEndDate"] }, 10.5);
                WriteColumn(builder, 0, 3, 16, table.Rows[0]["DegreeInfo"], 10.5);
                //=========
                builder.MoveToBookmark("ProjectList1");
                // Starts at row 1 because row 0 already went into the template row. The serial
                // written is i + 1, so the second project is numbered 2.
                for (int i = 1; i < table.Rows.Count; i++)
                {
                    DataRow dr = table.Rows[i];

                    // list[0] is the width of the serial cell, and each following width belongs to
                    // the field in the same column of the template row.
                    CreateColumn(builder, list[0], i + 1);
                    CreateColumn(builder, list[1], dr["ProjectName"], 10.5);
                    CreateColumn(builder, list[2], dr["ProjectAddress"], 10.5);
                    CreateColumn(builder, list[3], dr["BuildialTotalArea"], 10.5);
                    CreateColumn(builder, list[4], dr["ResidentialTotalArea"], 10.5);
                    CreateColumn(builder, list[5], dr["ResidentialMultArea"], 10.5);
                    CreateColumn(builder, list[6], dr["ResidentialHighArea"], 10.5);
                    CreateColumn(builder, list[7], dr["ResidentialvillaArea"], 10.5);
                    CreateColumn(builder, list[8], dr["UnResidentialTotalArea"], 10.5);
                    CreateColumn(builder, list[9], dr["UnResidentialOfficeArea"], 10.5);
                    CreateColumn(builder, list[10], dr["UnResidentialBusinessArea"], 10.5);
                    CreateColumn(builder, list[11], dr["UnResidentialIndustryArea"], 10.5);
                    CreateColumn(builder, list[12], dr["UnResidentialOtherArea"], 10.5);
                    CreateColumn(builder, list[13], dr["ResidentialHouseNum"], 10.5);
                    CreateColumn(builder, list[14], dr["UnResidentialHouseNum"], 10.5);
                    CreateColumn(builder, list[15], new object[] { dr["ContractStartDate"], dr["ContractEndDate"] }, 10.5);
                    CreateColumn(builder, list[16], dr["DegreeInfo"], 10.5);
                    // EndRow closes the row of 17 cells built by the CreateColumn calls, so the
                    // next iteration starts a fresh row.
                    builder.EndRow();
                }
                builder.EndBookmark("ProjectList1");
            }
        }

        /// <summary>
        /// Fills section 2. Widths are taken from row 0 of its first and second tables, nine cells
        /// each. Employees of type 1 are then appended at EmployeeList1 with the first widths, and
        /// type 2 at EmployeeList2 with the second. Each list is numbered from 1.
        /// </summary>
        private void GotoEmployeeInfo(DocumentBuilder builder, long id)
        {
            builder.MoveToSection(2);
            //得到当前行各列的宽度
            List<double> list1 = new List<double>();
            for (int i = 0; i <= 8; i++)
            {
                builder.MoveToCell(0, 0, i, 0);
                double width = builder.CellFormat.Width;
                list1.Add(width);
            }
            List<double> list2 = new List<double>();
            for (int i = 0; i <= 8; i++)
            {
                builder.MoveToCell(1, 0, i, 0);
                double width = builder.CellFormat.Width;
                list2.Add(width);
            }

            DataTable table1 = creBll.getEmployeeList(" and a.EmployeeType=1 and b.ID=" + id);
            // The cursor is placed at the bookmark before the loop, so new rows are built where
            // the bookmark sits.
            builder.MoveToBookmark("EmployeeList1");
            if (table1 != null && table1.Rows.Count > 0)
            {
                for (int i = 0; i < table1.Rows.Count; i++)
                {
                    DataRow dr = table1.Rows[i];
                    CreateColumn(builder, list1[0], i + 1);
                    CreateColumn(builder, list1[1], dr["EmployeeName"]);
                    CreateColumn(builder, list1[2], dr["EmployeeSex"]);
                    CreateColumn(builder, list1[3], dr["EmployeeDuty"]);
                    CreateColumn(builder, list1[4], dr["IdentityNumber"]);
                    CreateColumn(builder, list1[5], dr["EducationLevel"]);
                    CreateColumn(builder, list1[6], dr["EmployeeJob"]);
                    CreateColumn(builder, list1[7], dr["JobCertificate"]);
                    CreateColumn(builder, list1[8], dr["Remark"]);
                    builder.EndRow();
                }
            }
            // EndBookmark is called whether or not any rows were added for this list.
            builder.EndBookmark("EmployeeList1");
            // Employee type 2 goes to the second table's bookmark, using the widths measured from
            // that table.
            DataTable table2 = creBll.getEmployeeList(" and a.EmployeeType=2 and b.ID=" + id);
            builder.MoveToBookmark("EmployeeList2");
            if (table2 != null && table2.Rows.Count > 0)
            {
                for (int i = 0; i < table2.Rows.Count; i++)
                {
                    DataRow dr = table2.Rows[i];
                    CreateColumn(builder, list2[0], i + 1);
                    CreateColumn(builder, list2[1], dr["EmployeeName"]);
                    CreateColumn(builder, list2[2], dr["EmployeeSex"]);
                    CreateColumn(builder, list2[3], dr["EmployeeDuty"]);
                    CreateColumn(builder, list2[4], dr["IdentityNumber"]);
                    CreateColumn(builder, list2[5], dr["EducationLevel"]);
                    CreateColumn(builder, list2[6], dr["EmployeeJob"]);
                    CreateColumn(builder, list2[7], dr["JobCertificate"]);
                    CreateColumn(builder, list2[8], dr["Remark"]);
                    builder.EndRow();
                }
            }
            builder.EndBookmark("EmployeeList2");
        }

        /// <summary>
        /// Starts a new cell at the cursor and sets single black borders with a zero-width left
        /// border, the recorded width and vertical centring before writing the value. The font size
        /// is whatever the builder last used, so it carries over from earlier calls. The caller's
        /// EndRow completes the row.
        /// </summary>
        public void CreateColumn(DocumentBuilder builder, double width, object value)
        {
            builder.InsertCell();
            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
            builder.CellFormat.Borders.Color = Color.Black;
            builder.CellFormat.Borders.Left.LineWidth = 0;
            builder.CellFormat.Width = width;
            builder.CellFormat.VerticalAlignment = Aspose.Words.Tables.CellVerticalAlignment.Center;

            builder.Write(PublicFuction.CNullToStr(value));
        }
        /// <summary>
        /// Works like the three-argument form, but also sets the builder's font size, which stays
        /// in effect for later writes, and a row height of 32 points.
        /// </summary>
        public void CreateColumn(DocumentBuilder builder, double width, object value, double size)
        {
            builder.InsertCell();
            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
            builder.CellFormat.Borders.Color = Color.Black;
            builder.CellFormat.Borders.Left.LineWidth = 0;
            builder.CellFormat.Width = width;
            builder.Font.Size = size;
            builder.CellFormat.VerticalAlignment = Aspose.Words.Tables.CellVerticalAlignment.Center;
            builder.RowFormat.Height = 32;
            builder.Write(PublicFuction.CNullToStr(value));
        }
        /// <summary>
        /// Each value is written with Writeln, so every element ends with a paragraph break. Two
        /// dates give two lines followed by an empty trailing paragraph in the cell.
        /// </summary>
        public void CreateColumn(DocumentBuilder builder, double width, object[] value, double size)
        {
            builder.InsertCell();
            builder.CellFormat.Borders.LineStyle = LineStyle.Single;
            builder.CellFormat.Borders.Color = Color.Black;
            builder.CellFormat.Borders.Left.LineWidth = 0;
            builder.CellFormat.Width = width;
            builder.Font.Size = size;
            builder.CellFormat.VerticalAlignment = Aspose.Words.Tables.CellVerticalAlignment.Center;
            builder.RowFormat.Height = 32;
            for (int i = 0; i < value.Length; i++)
            {
                builder.Writeln(PublicFuction.CNullToStr(value[i]));
            }
        }

        /// <summary>
        /// Writes into an existing cell addressed by table, row and cell index within the builder's
        /// current section, so the caller must move to the right section first. Character index 0
        /// places the cursor at the start of the cell's text.
        /// </summary>
        public void WriteColumn(DocumentBuilder builder, int tIndex, int rIndex, int cIndex, object value, double size)
        {
            builder.MoveToCell(tIndex, rIndex, cIndex, 0);
            builder.Font.Size = size;
            builder.Write(PublicFuction.CNullToStr(value));
        }
        /// <summary>
        /// Array form for the contract period: the values go on separate lines, and the row height
        /// is set to 32 points.
        /// </summary>
        public void WriteColumn(DocumentBuilder builder, int tIndex, int rIndex, int cIndex, object[] value, double size)
        {
            builder.MoveToCell(tIndex, rIndex, cIndex, 0);
            builder.Font.Size = size;
            builder.RowFormat.Height = 32;
            for (int i = 0; i < value.Length; i++)
            {
                builder.Writeln(PublicFuction.CNullToStr(value[i]));
            }
        }

        #endregion
    }
}
