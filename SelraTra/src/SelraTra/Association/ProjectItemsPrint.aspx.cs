/*
 * Builds a printable list of a company member's managed property projects and, when the form posts
 * method=downword, turns it into Office-flavoured HTML for the Word helper. Page_Load reads the
 * member ID. DownWord writes the fixed page head and column headings, then calls BindItems.
 * BindItems appends one table row per project to the shared itemsBuilder and returns area totals
 * by property type through an out array. DownWord then closes the list table and writes a summary
 * table whose cells index into that array, so the array's order binds the two methods together.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using COSystemLib.Base;

namespace SelraTra.Association
{
    public class ProjectItemsPrint : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form2;
        private RegisterManager.CompanyMember.CompanyMember cBll = new RegisterManager.CompanyMember.CompanyMember();
        /// <summary>
        /// Collects the project rows; BindItems appends to it and returns its full text.
        /// </summary>
        protected StringBuilder itemsBuilder = new StringBuilder();
        protected void Page_Load(object sender, EventArgs e)
        {
            long CompanyMemberID = 0;
            // TryParse leaves CompanyMemberID at 0 when the parameter is missing or not a whole
            // number, and that 0 is passed on unchanged.
            long.TryParse(Request["CompanyMemberID"], out CompanyMemberID);
            // Only a posted method of downword produces the document; any other request just runs
            // the normal page lifecycle.
            if (Request.Form["method"] == "downword")
            {
                DownWord(CompanyMemberID);
            }
        }

        /// <summary>
        /// Loads the member's new projects, renders each as a nine-cell table row and adds its
        /// buildArea to the grand total and to one per-type bucket; num returns the row count and
        /// sumInfo the eleven totals.
        /// </summary>
        private string BindItems(long companyMemberID, out decimal[] sumInfo, out int num)
        {
            DataTable dt = cBll.GetCompanyMemberByID(companyMemberID.ToString());
            DataTable dtNewItems = cBll.GetNewProjectsByCompanyMemberId(companyMemberID.ToString());

            //物业管理总面积
            decimal allArea = 0;
            //多层住宅物业管理总面积
            decimal multipleFloorArea = 0;
            //高层住宅物业管理总面积
            decimal highFloorArea = 0;
            //别墅型住宅物业管理总面积
            decimal oneFloorArea = 0;
            //办公楼物业管理总面积
            decimal officeArea = 0;
            //工业物业管理总面积
            decimal industryArea = 0;
            //学校/教育建筑住宅物业管理总面积
            decimal schoolArea = 0;
            //医院物业管理总面积
            decimal hospitalArea = 0;
            //商业物业管理总面积
            decimal businessArea = 0;
            //场馆物业管理总面积
            decimal arenaArea = 0;
            //其他类型物业管理总面积
            decimal otherArea = 0;
            //在管项目数
            num = 0;
            // When the project table is null, no rows are written, num stays 0 and every total
            // stays 0.
            if (dtNewItems != null && dtNewItems.Rows != null)
            {


                //物业类型 1:多层住宅 2:高层住宅 3:独立式住宅 4:办公物业 5:工业物业 6:学校物业 7:医院物业 8:商业物业 9:场馆物业 10:其他物业
                List<string> listType = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
                //收费方式 CostType：1包干制 2酬金制
                List<string> listCostType = new List<string>() { "", "包干制", "酬金制" };
                //业主委员会状况QwnersCommittee：0未成立 1已成立 2筹备中
                List<string> listCommittee = new List<string>() { "", "未成立", "已成立", "筹备中" };
                foreach (DataRow row in dtNewItems.Rows)
                {
                    // num is incremented before the row is written, so the first row is numbered 1
                    // and after the loop num equals the number of rows.
                    num = num + 1;
                    // The nine cells must keep the same order and count as the nine header cells
                    // DownWord writes before calling this method.
                    itemsBuilder.AppendFormat("<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td><td>{5}</td><td>{6}</td><td>{7}</td><td>{8}</td></tr>",
                            num, PublicFuction.CNullToStr(row["Province"]) + "(" + PublicFuction.CNullToStr(row["City"]) + ")", PublicFuction.CNullToStr(row["ProjectName"]), listType[PublicFuction.CNullToInt(row["PropertyType"])],
                            PublicFuction.CNullToStr(row["buildArea"]), PublicFuction.CNullToStr(row["CostStandard"]), PublicFuction.CNullToStr(row["CostPercent"]),
                            listCostType[PublicFuction.CNullToInt(row["CostType"])], listCommittee[PublicFuction.CNullToInt(row["QwnersCommittee"])]);
                    // Every row adds to the grand total, including rows whose PropertyType matches
                    // no case below, so sumInfo[0] can exceed the sum of the ten type buckets.
                    allArea = allArea + PublicFuction.CNullToDec(row["buildArea"]);
                    // Example: a row of type 1 with area 2.5 and a row of type 4 with area 1.0
                    // leave multipleFloorArea 2.5, officeArea 1.0 and allArea 3.5.
                    switch (PublicFuction.CNullToInt(row["PropertyType"]))
                    {
                        case 1:
                            multipleFloorArea = multipleFloorArea + PublicFuction.CNullToDec(row["buildArea"]);
                            break;
                        case 2:
                            highFloorArea = highFloorArea + PublicFuction.CNullToDec(row["buildArea"]);
                            break;
                        case 3:
                            oneFloorArea = oneFloorArea + PublicFuction.CNullToDec(row["buildArea"]);
                            break;
                        case 4:
                            officeArea = officeArea + PublicFuction.CNullToDec(row["buildArea"]);
                            break;
                        case 5:
                            industryArea = industryArea + PublicFuction.CNullToDec(row["buildArea"]);
                            break;
                        case 6:
                            schoolArea = schoolArea + PublicFuction.CNullToDec(row["buildArea"]);
                            break;
                        case 7:
                            hospitalArea = hospitalArea + PublicFuction.CNullToDec(row["buildArea"]);
                            break;
                        case 8:
                            businessArea = businessArea + PublicFuction.CNullToDec(row["buildArea"]);
                            break;
                        case 9:
                            arenaArea = arenaArea + PublicFuction.CNullToDec(row["buildArea"]);
                            break;
                        case 10:
                            otherArea = otherArea + PublicFuction.CNullToDec(row["buildArea"]);
                            break;

                    }
                }
            }
            // The order is fixed: index 0 is the grand total, 1 to 3 are the residential types and
            // 4 to 10 the other types, which is how DownWord groups its two subtotals.
            sumInfo = new decimal[]{
                allArea ,     //总面积
   multipleFloorArea ,//多层住宅物业管理总面积
   highFloorArea ,   //高层住宅物业管理总面积
   oneFloorArea ,    //别墅型住宅物业管理总面积
   officeArea ,      //办公楼物业管理总面积
   industryArea ,    //工业物业管理总面积
   schoolArea ,      //学校/教育建筑住宅物业管理总面积
   hospitalArea ,    //医院物业管理总面积
   businessArea ,    //商业物业管理总面积
   arenaArea ,       //场馆物业管理总面积
   otherArea
            };
            // Returns only the data rows, without the header row, for DownWord to splice between
            // the table's opening markup and its closing tag.
            return itemsBuilder.ToString();
        }

        /// <summary>
        /// Assembles the whole document string in three parts: the static head and list table
        /// header, the rows from BindItems, then the summary table built from its totals.
        /// </summary>
        private void DownWord(long companyMemberID)
        {
            // The head sets a landscape page section and the table fonts through Office
            // conditional comments; the nine th cells here line up with the nine td cells of each
            // project row.
            string content = @"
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
</style>
<![endif]-->
</head>

<body lang=ZH-CN style='tab-interval:21.0pt'>

<div class=Section1>












<p align=center class=title  style='text-align:center'>物业管理在管项目</p>
                    <table width=100% border=1 cellpadding=0 cellspacing=0 bordercolor=#000000 style=border-collapse:collapse>
                    <tr>
                        <th style=width:3%>序号</th>
                        <th style=width:5%>所在<br />城市</th>
                        <th style=width:14%>名称</th>
                        <th style=width:5%>物业<br />类型</th>
                        <th style=width:7%>建筑面积<br />(万m2)</th>
                        <th style=width:9%>物业费标准<br />(元/m2/月)</th>
                        <th style=width:8%>上年度<br />收缴率(%)</th>
                        <th style=width:7%>收费方式</th>
                        <th style=width:5%>业主<br />委员会<br />情况</th>                                       
                   </tr>";

            int num = 0;
            decimal[] sumInfo;
            // BindItems must run before the summary table is built, since that table reads sumInfo
            // and num, which are only assigned there.
            content += BindItems(companyMemberID, out sumInfo, out num);

            content += @"</table>";
            // The grand total and count cells use rowspan 3, so they span the residential values
            // row, the second heading row and the public values row; F2 prints two decimals, so
            // with the example rows the total shows 3.50, the residential subtotal 2.50 and the
            // public subtotal 1.00.
            content += @"<p align=center class=title  style='text-align:center'>物业管理在管项目统计</p>
                    <table width=100% border=1 cellpadding=0 cellspacing=0 bordercolor=#000000 style=border-collapse:collapse>
                    <thead>
                        <th>管理总面积</th>
                        <th>管理项目数</th>
                        <th>居住物业（合计）</th>
                        <th colspan=2>多层住宅</th>
                        <th colspan=2>高层住宅</th>
                        <th colspan=3>独立式住宅</th>
                    </thead>
                    <tbody>
                        <tr>
                            <td rowspan=3 id=tdAreaSum>"
                                 + sumInfo[0].ToString("F2") + @"</td>
                            <td  rowspan=3 id=tdCount>" + num + @"</td>
                            <td id=tdAreaSum1>" + (sumInfo[1] + sumInfo[2] + sumInfo[3]).ToString("F2") + @"</td>
                            <td colspan=2 id=tdArea1>" + sumInfo[1].ToString("F2") + @"</td>
                            <td colspan=2 id=tdArea2>" + sumInfo[2].ToString("F2") + @"</td>
                            <td colspan=3 id=tdArea3>" + sumInfo[3].ToString("F2") + @"</td>
                        </tr>
                        <tr id=secHead>
                            <th>公共物业（合计）</th>
                            <th>办公物业</th>
                            <th>工业物业</th>
                            <th>学校物业</th>
                            <th>医院物业</th>
                            <th>商业物业</th>
                            <th>场馆物业</th>
                            <th>其他物业</th>
                        </tr>
                        <tr>
                            <td  id=tdAreaSum2>" + (sumInfo[4] + sumInfo[5] + sumInfo[6] + sumInfo[7] + sumInfo[8] + sumInfo[9] + sumInfo[10]).ToString("F2") + @"</td>
                            <td id=tdArea4>" + sumInfo[4].ToString("F2") + @"</td>
                            <td id=tdArea5>" + sumInfo[5].ToString("F2") + @"</td>
                            <td id=tdArea6>" + sumInfo[6].ToString("F2") + @"</td>
                            <td id=tdArea7>" + sumInfo[7].ToString("F2") + @"</td>
                            <td id=tdArea8>" + sumInfo[8].ToString("F2") + @"</td>
                            <td id=tdArea9>" + sumInfo[9].ToString("F2") + @"</td>
                            <td id=tdArea10>" + sumInfo[10].ToString("F2") + @"</td>
                        </tr>
                    </tbody>
                    </table>

</div>
      
</body>

</html>
";
            // The second argument is the current local time as a 14-digit yyyyMMddHHmmss string,
            // so two downloads in the same second pass the same value.
            new COSystemLib.Tools.Word().CreateHtmlWord(content, System.DateTime.Now.ToString("yyyyMMddHHmmss"));

        }
    }
}
