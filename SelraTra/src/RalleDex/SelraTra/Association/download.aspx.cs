/*
 * Serves member-registration documents for download from a single ASP.NET page. Every request
 * passes through Down, which reads Code, StatusID and CompanyMemberID from the request and hands
 * control to one handler chosen by Code. Most handlers load one data row and confirm through
 * IsOwnRow that it belongs to the logged-in member, unless a back-office session is present. They
 * then open a Word template with Aspose.Words, write each column at the bookmark of the same name,
 * and stream the document through Response. Other handlers build a Word-readable HTML table and
 * pass it to CreateHtmlWord, or stream a fixed file unchanged. Template choice depends on the
 * code, on the row's RegisterType and on BasePage.RegType, and later checks override earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using COSystemLib.Tools;
using COSystemLib.Base;
using System.Xml.Linq;
using RegisterManagerLib.CompanyMember;
using System.Collections;
using RegisterManager.CompanyMember;
using COSystemLib.Ado;
using COSystemLib;
using System.IO;
using System.Data;
using COSystemLib.Log;
using SelraTra.Common;
namespace RalleDex.SelraTra.Association
{
    public class download : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// Company-member data access shared by most handlers. It looks up members by status ID
        /// (GetCompanyMemberByQuery) or by company member ID (GetCompanyMemberByID), and also
        /// supplies fee information and the project lists used by the HTML tables.
        /// </summary>
        RegisterManager.CompanyMember.CompanyMember cmBll = new RegisterManager.CompanyMember.CompanyMember();
        /// <summary>
        /// Recommendation-form lookups used by DownRecommen. CdDownRecommen and HbDownRecommen
        /// create their own instance for the same purpose.
        /// </summary>
        RegisterManager.CompanyMember.CompanyMemberRecommen cmrBll = new RegisterManager.CompanyMember.CompanyMemberRecommen();
        /// <summary>
        /// Supplies the honor rows that GetRalvarioHonor turns into table rows for Code 62.
        /// </summary>
        RegisterManagerLib.CompanyMember.CompanyHonorRalvario bllHonor = new RegisterManagerLib.CompanyMember.CompanyHonorRalvario();
        /// <summary>
        /// Supplies the project rows that GetRalvarioProject turns into table rows for Code 63.
        /// </summary>
        RegisterManagerLib.CompanyMember.CompanyProjectRalvario bllProject = new RegisterManagerLib.CompanyMember.CompanyProjectRalvario();
        /// <summary>
        /// Only the posted form field is read here. Both the "down" case and the default call Down,
        /// so the value of method never changes what the request produces.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string method = Request.Form["method"];
            switch (method)
            {
                case "down":
                    Down();
                    break;
                default:
                    Down();
                    break;
            }
        }

        /// <summary>
        /// Both IDs must be positive even for handlers that read only one of them. Code 2 uses only
        /// companyMemberID and Code 1 only statusID, yet a non-positive value for either stops the
        /// request with an alert. A Code with no matching case runs no handler, and no file is
        /// sent.
        /// </summary>
        protected void Down()
        {
            string Code = Request["Code"];//下载类型
            // The raw request values are converted to long. The check below rejects any result at
            // or below zero before any lookup is made.
            long statusID = PublicFuction.CNullToInt64(Request["StatusID"]);
            long companyMemberID = PublicFuction.CNullToInt64(Request["CompanyMemberID"]);

            if (companyMemberID <= 0 || statusID <= 0)
            {
                Response.Write("<script type='text/javascript'>alert('参数有误')</script>");
                return;
            }
            // Codes fall into families. Codes 1, 11, 111, 9, 12 and 150 fill an application
            // template by status ID through DownByTemplate. Codes 2, 33, 62 and 63 build HTML
            // tables keyed by company member ID. Codes 22–24 share one handler that picks its file
            // from the code itself; for example, Code 23 selects Wuhmembernotice2.docx.
            switch (Code)
            {
                case "1"://入会申请书
                    DownCompany(statusID);
                    break;
                case "11"://入会申请书
                    DownBjCompany(statusID);
                    break;
                case "111":
                    DownGdCompany(statusID);
                    break;
                case "2"://在营项目
                    DownProj(companyMemberID);
                    break;
                case "3"://推荐表
                    DownRecommen(statusID);
                    break;
                case "4"://入会通知
                    DownNotice(statusID);
                    break;
                case "5"://入会通知
                    // Code 5 also needs NewMemberType, which decides which fee-payment file
                    // DownPayAdd streams. An absent or unlisted value falls through to that
                    // method's default file.
                    string newmembertype = Request["NewMemberType"];
                    DownPayAdd(statusID, newmembertype);
                    break;
                case "55"://入会通知
                    // Code 55 builds the template file name directly from NewMemberType, so the
                    // value must match a Wuhmembernotice file in the module folder.
                    string newmembertype1 = Request["NewMemberType"];
                    DownQuaderioPayAdd(statusID, newmembertype1);
                    break;
                case "21"://相关单位
                    DownTemplateSecond(statusID);
                    break;
                case "22"://入会通知
                    // The code string is passed on because DownPayNoticeQuaderio2 decides its
                    // template by comparing it with "23" and "24".
                    DownPayNoticeQuaderio2(Code,statusID);
                    break;
                case "23"://入会通知
                    DownPayNoticeQuaderio2(Code, statusID);
                    break;
                case "24":
                    DownPayNoticeQuaderio2(Code, statusID);
                    break;
                case "33":
                    // Code 33 checks ownership through the company member ID, because the supplier
                    // project table is read by that ID rather than by status.
                    DownSuppProject(companyMemberID);
                    break;
                case "61"://会员企业基本情况
                    DownRalvarioCompany(statusID);
                    break;
                case "62"://企业荣誉情况
                    DownRalvarioHonor(companyMemberID);
                    break;
                case "63"://企业项目情况
                    DownRalvarioProject(companyMemberID);
                    break;
                case "64"://会员意向征求书
                    DownRalvarioNotice(statusID);
                    break;
                case "9":
                    CdDownCompany(statusID);//入会申请书
                    break;
                case "10":
                    CdDownRecommen(statusID);
                    break;
                case "150":
                    HzDownCompany(statusID);//入会申请书
                    break;
                case "12":
                    DownSolbezoCompany(statusID);//入会申请书
                    break;
                case "13":
                    HbDownRecommen(statusID);
                    break;
                case "70":
                    HzDownStarRating(statusID);
                    break;
                case "71":
                    HzDownThirdPartyInfo(statusID);
                    break;
                case "72":
                    HzDownThirdPartyBusiness(statusID);
                    break;
            }
        }

        /// <summary>
        /// 会员只能下载自己的资料（后台登录的除外）：dt 为按传入的 ID 载入的资料，其首行不是登录会员的则回答未授权操作
        /// </summary>
        private bool IsOwnRow(DataTable dt)
        {
            // Passes when the first row's MemberID, compared as text, equals the front-end
            // session's WEBUserID, or when any back-office UserID is present in the session. An
            // empty table never passes, not even for back-office users, because the row count is
            // tested first.
            if (dt.Rows.Count > 0 && (PublicFuction.CNullToStr(dt.Rows[0]["MemberID"]) == PublicFuction.CNullToStr(Session["WEBUserID"]) || Session["UserID"] != null))
                return true;
            // On failure an alert is written and the response ended. Callers still test the false
            // result and return, so no template work starts.
            Response.Write("<script type='text/javascript'>alert('未授权操作')</script>");
            Response.End();
            return false;
        }

        #region 成长型
        private void CdDownCompany(long statusID)
        {
            // Type 9 makes DownByTemplate use memberregisterCd2.doc for suppliers. It also tells
            // the satisfaction-checkbox step to leave unchosen boxes untouched instead of writing
            // empty text into them.
            string template = Server.MapPath("../module/memberregisterCd.doc");
            DownByTemplate(statusID, template, 9);
        }
        /// <summary>
        /// Loads the recommendation row for the status ID, checks ownership, then fills
        /// memberrecomregisterCd.doc. Two columns act as choices: their value selects which
        /// bookmark gets a tick, so WillingPosition = 2 puts "√" at bookmark WillingPosition2.
        /// Every other column with a same-named bookmark is written as text.
        /// </summary>
        private void CdDownRecommen(long statusID)
        {
            string template = Server.MapPath("../module/memberrecomregisterCd.doc");
            // The pattern carries the seconds field twice, so the download name is sixteen digits
            // plus the extension.
            string outfile = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";
            string hidRegisterType = COSystemLib.Base.PublicFunction.unescape(Request["hidRegisterType"]);
            string RegisterType = COSystemLib.Base.PublicFunction.unescape(Request["RegisterType"]);
            // The condition fragment restricts the recommendation lookup to the row whose F.ID
            // equals statusID. An unknown ID yields an empty table, which IsOwnRow refuses.
            DataTable dt = new RegisterManager.CompanyMember.CompanyMemberRecommen().CdGetRecommenByCondition(" and F.ID=" + statusID);
            if (!IsOwnRow(dt)) return;
            try
            {
                Aspose.Words.Document doc = new Aspose.Words.Document(template);
                Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(doc);
                foreach (DataColumn item in dt.Columns)
                {
                    string colname = item.ColumnName;
                    // The tick is written before the plain bookmark test below. It therefore
                    // happens even when the template has no bookmark named exactly
                    // WillingPosition.
                    if (colname.Equals("WillingPosition"))
                    {
                        builder.MoveToBookmark("WillingPosition" + dt.Rows[0][colname]); builder.Write("√");
                    }
                    if (colname.Equals("ExistBuildParty"))
                    {
                        builder.MoveToBookmark("ExistBuildParty" + dt.Rows[0][colname]); builder.Write("√");
                    }
                    // A column writes text only if the template has a bookmark of exactly its
                    // name. For the two choice columns the switch writes nothing, so their raw
                    // code never appears next to the tick.
                    if (!builder.MoveToBookmark(colname))
                        continue;
                    switch (colname)
                    {
                        case "WillingPosition":
                            break;
                        case "ExistBuildParty":
                            break;
                        default:
                            builder.Write(COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0][colname])); break;
                    }

                }
                // Saves in Word .doc format directly into Response, with outfile as the download
                // name. Only the first row of dt is ever used.
                doc.Save(outfile, Aspose.Words.SaveFormat.Doc, Aspose.Words.SaveType.OpenInWord, Response);
            }
            catch (Exception ex)
            {
                (new DBLogger()).LogException("导出word异常", ex);
                // After the exception is logged, its message is shown as an alert and the response
                // is ended, so a failed fill sends no document.
                Response.Write("<script type='text/javascript'>alert('" + ex.Message + "')</script>");
                Response.End();
            }
        }
        #endregion  
        #region 河北省物管协会
        /// <summary>
        /// 入会申请书-河北
        /// </summary>
        private void DownSolbezoCompany(long statusID)
        {
            // Type 12 is not 6, 9 or 150, so DownByTemplate treats it like the default type. The
            // template can still be replaced by the RegisterType and RegType rules there; for
            // example, RegType 11 with RegisterType 相关单位 gives memberregisterSolbezo2.doc.
            string template = Server.MapPath("../module/memberregisterSolbezo.doc");
            DownByTemplate(statusID, template, 12);
        }
        /// <summary>
        /// 推荐表-河北
        /// </summary>
        private void HbDownRecommen(long statusID)
        {
            // Performs the same fill as CdDownRecommen, from the same lookup, with the Hb
            // template. The tick rules for WillingPosition and ExistBuildParty are written out in
            // both methods, so a change to one belongs in the other.
            string template = Server.MapPath("../module/memberrecomregisterHb.doc");
            string outfile = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";
            string hidRegisterType = COSystemLib.Base.PublicFunction.unescape(Request["hidRegisterType"]);
            string RegisterType = COSystemLib.Base.PublicFunction.unescape(Request["RegisterType"]);
            // Uses the same Cd lookup as CdDownRecommen, so both forms receive identical columns
            // and only the template's bookmarks decide what appears.
            DataTable dt = new RegisterManager.CompanyMember.CompanyMemberRecommen().CdGetRecommenByCondition(" and F.ID=" + statusID);
            if (!IsOwnRow(dt)) return;
            try
            {
                Aspose.Words.Document doc = new Aspose.Words.Document(template);
                Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(doc);
                foreach (DataColumn item in dt.Columns)
                {
                    string colname = item.ColumnName;
                    // The choice value is appended to the bookmark name; a value of 1 ticks
                    // ExistBuildParty1 or WillingPosition1.
                    if (colname.Equals("WillingPosition"))
                    {
                        builder.MoveToBookmark("WillingPosition" + dt.Rows[0][colname]); builder.Write("√");
                    }
                    if (colname.Equals("ExistBuildParty"))
                    {
                        builder.MoveToBookmark("ExistBuildParty" + dt.Rows[0][colname]); builder.Write("√");
                    }
                    if (!builder.MoveToBookmark(colname))
                        continue;
                    switch (colname)
                    {
                        case "WillingPosition":
                            break;
                        case "ExistBuildParty":
                            break;
                        default:
                            builder.Write(COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0][colname])); break;
                    }

                }
                // Streams the filled form as .doc under the timestamp name, as in the other
                // recommendation handlers.
                doc.Save(outfile, Aspose.Words.SaveFormat.Doc, Aspose.Words.SaveType.OpenInWord, Response);
            }
            catch (Exception ex)
            {
                (new DBLogger()).LogException("导出word异常", ex);
                Response.Write("<script type='text/javascript'>alert('" + ex.Message + "')</script>");
                Response.End();
            }
        }
        #endregion
        #region 会员
        /// <summary>
        /// 入会申请书
        /// </summary>
        private void DownCompany(long statusID)
        {
            // A DownStatus of "1" adds an SQL pre-check before any template work: the session
            // member must own a company record with this status ID. Other values skip the
            // pre-check and rely only on IsOwnRow inside DownByTemplate.
            string DownStatus = Request["DownStatus"];
            if (DownStatus == "1")
            {
                // The join needs a Register_CompanyMember row for the member from WEBUserID whose
                // StatusID matches. Any returned row counts as permission; the selected RegisterID
                // itself is never read.
                string sql = @"
select a.RegisterID from Register_Member a with(nolock) 
inner join Register_CompanyMember b with(nolock) on a.ID=b.MemberID
where  a.ID = " + Session["WEBUserID"].ToString() + " and b.StatusID = " + statusID;
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                if (dt.Rows != null && dt.Rows.Count > 0)
                {
                    string template = Server.MapPath("../module/memberregister.doc");
                    // Type 0 keeps memberregister.doc unless the RegisterType or RegType rules in
                    // DownByTemplate replace it.
                    DownByTemplate(statusID, template, 0);
                }
                else
                {
                    Response.Write("<script type='text/javascript'>alert('未授权操作')</script>");
                    Response.End();
                }
            }
            else
            {
                string template = Server.MapPath("../module/memberregister.doc");
                DownByTemplate(statusID, template, 0);
            }
        }
        /// <summary>
        /// 入会申请书-北京
        /// </summary>
        private void DownBjCompany(long statusID)
        {
            // Among the RegisterType rules, type 6 matters only for 物业管理供应商, where DownByTemplate
            // swaps in memberregisterFenmerex3.doc. The RegType blocks can still override the
            // choice afterwards.
            string template = Server.MapPath("../module/memberregisterFenmerex.docx");
            DownByTemplate(statusID, template, 6);
        }

        private void DownGdCompany(long statusID)
        {
            // Type 7 triggers no type-specific template rule, so only RegisterType and RegType can
            // replace memberregisterGdwx.doc.
            string template = Server.MapPath("../module/memberregisterGdwx.doc");
            DownByTemplate(statusID, template, 7);
        }


        private void HzDownCompany(long statusID)
        {
            // Runs the same ownership pre-check as DownCompany. Type 150 makes DownByTemplate pick
            // the HzD family when RegType is 15; for example, RegisterType 白蚁防治 gives
            // memberregisterHzD2.doc.
            string DownStatus = Request["DownStatus"];
            if (DownStatus == "1")
            {
                string sql = @"
select a.RegisterID from Register_Member a with(nolock) 
inner join Register_CompanyMember b with(nolock) on a.ID=b.MemberID
where  a.ID = " + Session["WEBUserID"].ToString() + " and b.StatusID = " + statusID;
                DataTable dt = new DataTable();
                DataSource.Query(sql, null, dt);
                if (dt.Rows != null && dt.Rows.Count > 0)
                {
                    string template = Server.MapPath("../module/memberregister.doc");
                    DownByTemplate(statusID, template, 150);
                }
                else
                {
                    Response.Write("<script type='text/javascript'>alert('未授权操作')</script>");
                    Response.End();
                }
            }
            else
            {
                string template = Server.MapPath("../module/memberregister.doc");
                DownByTemplate(statusID, template, 150);
            }
        }
        /// <summary>
        /// 在营项目
        /// </summary>
        /// <param name="companyMemberID"></param>
        private void DownProj(long companyMemberID)
        {
            // The head of a Word-readable HTML page sets a landscape page, the fonts, the title
            // and the opening of the project table. GetProjItems or GetProjItems_Gd supply the
            // rows, and a summary table is appended after them.
            string htmlStr = @"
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
                    <table width=100% border=1 cellpadding=0 cellspacing=0 bordercolor=#000000 style=border-collapse:collapse>";

            // The chosen row builder fills count and sumInfo. sumInfo[0] is the total area and
            // sumInfo[n] the area for property type n. Its length, 15 or 11, must match the
            // summary layout chosen further down.
            int count = 0;
            decimal[] sumInfo;

            string TableHtmls =  "";

            // RegType 5 lists projects through the session member's developer records. That path
            // skips the ownership check because its query is bound to WEBUserID. Every other
            // RegType checks ownership of companyMemberID first.
            if (new BasePage().RegType == 5)
            {
                TableHtmls = GetProjItems_Gd(companyMemberID, out sumInfo, out count);
            }
            else
            {
                if (!IsOwnRow(cmBll.GetCompanyMemberByID(companyMemberID.ToString()))) return;
                TableHtmls = GetProjItems(companyMemberID, out sumInfo, out count);
            } 
                // The rows string already starts with its own header row, so it is appended
                // directly after the table opening in the head.
                htmlStr = htmlStr + TableHtmls;

                htmlStr = htmlStr + "</table>";

            // The RegType test is repeated because the summary must use the same layout as the row
            // builder. Only the RegType 5 builder returns fifteen slots; the other builders return
            // eleven, and reading slots 11–14 from them would throw.
            if (new BasePage().RegType == 5)
            {
                // The residential total adds slots 1–3; for example, areas 1.25, 2 and 0.5 print
                // as 3.75. The public total adds slots 4–14. Slot 10 is printed last so that the
                // 其它物业 total sits under 其他物业, while slots 11–14 fall under 大厦, 酒店, 政府办公楼 and 码头 in
                // that order.
                htmlStr = htmlStr + @"<p align=center class=title  style='text-align:center'>物业管理在管项目统计</p>
                    <table width=100% border=1 cellpadding=0 cellspacing=0 bordercolor=#000000 style=border-collapse:collapse>
                    <thead>
                        <th>管理总面积</th>
                        <th>管理项目数</th>
                        <th>居住物业（合计）</th>
                        <th colspan=2>多层住宅</th>
                        <th colspan=2>高层住宅</th>
                        <th colspan=3>狡立式住宅</th>
                    </thead>
                    <tbody>
                        <tr>
                            <td rowspan=3 id=tdAreaSum>" + sumInfo[0].ToString("F2") + @"</td>
                            <td  rowspan=3 id=tdCount>" + count + @"</td>
                            <td id=tdAreaSum1>" + (sumInfo[1] + sumInfo[2] + sumInfo[3]).ToString("F2") + @"</td>
                            <td colspan=2 id=tdArea1>" + sumInfo[1].ToString("F2") + @"</td>
                            <td colspan=2 id=tdArea2>" + sumInfo[2].ToString("F2") + @"</td>
                            <td colspan=3 id=tdArea3>" + sumInfo[3].ToString("F2") + @"</td>
                        </tr>
                        <tr id=secHead>
                            <th>公共物业（合计）</th>
                            <th>写字楼</th>
                            <th>工业物业</th>
                            <th>学校物业</th>
                            <th>医院物业</th>
                            <th>商业物业</th>
                            <th>场馆物业</th>
                            <th>大厦</th>
                            <th>酒店</th>
                            <th>政府办公楼</th>
                            <th>码头</th>
                            <th>其他物业</th>
                        </tr>
                        <tr>
                            <td  id=tdAreaSum2>" + (sumInfo[4] + sumInfo[5] + sumInfo[6] + sumInfo[7] + sumInfo[8] + sumInfo[9] + sumInfo[10] + sumInfo[11] + sumInfo[12] + sumInfo[13] + sumInfo[14]).ToString("F2") + @"</td>
                            <td id=tdArea4>" + sumInfo[4].ToString("F2") + @"</td>
                            <td id=tdArea5>" + sumInfo[5].ToString("F2") + @"</td>
                            <td id=tdArea6>" + sumInfo[6].ToString("F2") + @"</td>
                            <td id=tdArea7>" + sumInfo[7].ToString("F2") + @"</td>
                            <td id=tdArea8>" + sumInfo[8].ToString("F2") + @"</td>
                            <td id=tdArea9>" + sumInfo[9].ToString("F2") + @"</td>
                            <td id=tdArea11>" + sumInfo[11].ToString("F2") + @"</td>
                            <td id=tdArea12>" + sumInfo[12].ToString("F2") + @"</td>
                            <td id=tdArea13>" + sumInfo[13].ToString("F2") + @"</td>
                            <td id=tdArea14>" + sumInfo[14].ToString("F2") + @"</td>
                            <td id=tdArea10>" + sumInfo[10].ToString("F2") + @"</td>
                        </tr>
                    </tbody>
                    </table>

            </div>
                  
            </body>

            </html>
            ";
            }
            else
            {
                // This is the eleven-slot layout: the public total adds slots 4–10, and each slot
                // prints in index order. F2 always shows two decimals, so 3.5 prints as 3.50 and 0
                // as 0.00.
                htmlStr = htmlStr + @"<p align=center class=title  style='text-align:center'>物业管理在管项目统计</p>
                    <table width=100% border=1 cellpadding=0 cellspacing=0 bordercolor=#000000 style=border-collapse:collapse>
                    <thead>
                        <th>管理总面积</th>
                        <th>管理项目数</th>
                        <th>居住物业（合计）</th>
                        <th colspan=2>多层住宅</th>
                        <th colspan=2>高层住宅</th>
                        <th colspan=3>狡立式住宅</th>
                    </thead>
                    <tbody>
                        <tr>
                            <td rowspan=3 id=tdAreaSum>" + sumInfo[0].ToString("F2") + @"</td>
                            <td  rowspan=3 id=tdCount>" + count + @"</td>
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
            }

            // The finished HTML goes to CreateHtmlWord with a fourteen-digit timestamp as its
            // name. Unlike the template handlers, this pattern does not repeat the seconds.
            new Word().CreateHtmlWord(htmlStr, DateTime.Now.ToString("yyyyMMddHHmmss"));
        }

        /// <summary>
        /// 推荐表
        /// </summary>
        /// <param name="statusID"></param>
        private void DownRecommen(long statusID)
        {
            // Starts from the default template and lets RegType replace it. For RegType 15, the
            // member type and the registration type together pick one of fifteen Hz files; for
            // example, NewMemberType "6" with RegisterType 供应商 gives memberrecomregisterHz6.doc.
            string template = Server.MapPath("../module/memberrecomregister.docx");
             
            int RegType = new BasePage().RegType;
            // RegisterType is passed through unescape before it is compared with the Chinese type
            // names, both here and in the Wuhan test below.
            string UIRegisterType = PublicFunction.unescape(Request["RegisterType"]);
            if (RegType == 1)
            {
                template = Server.MapPath("../module/memberrecomregisterF.docx");
            }
            else if (RegType == 10)
            {
                template = Server.MapPath("../module/memberrecomregisterHf.docx");
            }
            else if (RegType == 6)
            {
                template = Server.MapPath("../module/memberrecomregisterBJ.doc");
            } 
            else if (RegType == 9)
            {
                template = Server.MapPath("../module/memberrecomregisterCd.docx");//成都
            }
            else if (RegType == 11)
            {
                template = Server.MapPath("../module/memberrecomregisterHb.doc");//河北物协
            }
            else if (RegType == 15)
            {//浙江
                // Any NewMemberType other than 4, 5 or 6, or a registration type not listed, keeps
                // memberrecomregisterHz.doc.
                template = Server.MapPath("../module/memberrecomregisterHz.doc");
                string NewMemberType = PublicFunction.unescape(Request["NewMemberType"]);
                if (NewMemberType == "5")
                {
                    switch (UIRegisterType)
                    {
                        case "物业企业":
                            template = Server.MapPath("../module/memberrecomregisterHz.doc"); break;
                        case "供应商":
                            template = Server.MapPath("../module/memberrecomregisterHz1.doc"); break;
                        case "第三方机构":
                            template = Server.MapPath("../module/memberrecomregisterHz2.doc"); break;
                        case "白蚁防治":
                            template = Server.MapPath("../module/memberrecomregisterHz3.doc"); break;
                        case "其他":
                            template = Server.MapPath("../module/memberrecomregisterHz4.doc"); break;
                    
                    }
                }
                else if (NewMemberType == "6")
                {
                    switch (UIRegisterType)
                    {
                        case "物业企业":
                            template = Server.MapPath("../module/memberrecomregisterHz5.doc"); break;
                        case "供应商":
                            template = Server.MapPath("../module/memberrecomregisterHz6.doc"); break;
                        case "第三方机构":
                            template = Server.MapPath("../module/memberrecomregisterHz7.doc"); break;
                        case "白蚁防治":
                            template = Server.MapPath("../module/memberrecomregisterHz8.doc"); break;
                        case "其他":
                            template = Server.MapPath("../module/memberrecomregisterHz9.doc"); break;
                    
                    }
                }
                // This is a separate if rather than else-if. NewMemberType has a single value, so
                // at most one of the three blocks applies.
                if (NewMemberType == "4")
                {
                    switch (UIRegisterType)
                    {
                        case "物业企业":
                            template = Server.MapPath("../module/memberrecomregisterHz10.doc"); break;
                        case "供应商":
                            template = Server.MapPath("../module/memberrecomregisterHz11.doc"); break;
                        case "第三方机构":
                            template = Server.MapPath("../module/memberrecomregisterHz12.doc"); break;
                        case "白蚁防治":
                            template = Server.MapPath("../module/memberrecomregisterHz13.doc"); break;
                        case "其他":
                            template = Server.MapPath("../module/memberrecomregisterHz14.doc"); break;

                    }
                }
            }

            string outfile = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";
            string hidRegisterType = COSystemLib.Base.PublicFunction.unescape(Request["hidRegisterType"]);
            // The three Wuhan registration types override whatever the RegType ladder chose, for
            // any RegType.
            if ( UIRegisterType == "武汉协会物业企业" || UIRegisterType == "武汉协会关联单位" || UIRegisterType == "武汉协会个人会员")
                template = Server.MapPath("../module/memberrecomregisterQuaderio.docx");
            // The recommendation row is fetched by status ID. Its MemberID drives IsOwnRow, and
            // its columns drive the bookmark loop.
            DataTable dt = cmrBll.GetRecommenByCondition(" and F.ID=" + statusID);
            if (!IsOwnRow(dt)) return;
            try
            {
                Aspose.Words.Document doc = new Aspose.Words.Document(template);
                Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(doc);
                foreach (DataColumn item in dt.Columns)
                {
                    string colname = item.ColumnName;
                    // Only columns with a bookmark of the same name are written. Every other
                    // column is ignored without error.
                    if (!builder.MoveToBookmark(colname))
                        continue;
                    switch (colname)
                    {
                        // For RegType 1 the value 其他 is left blank. The continue here moves on to
                        // the next column rather than only leaving the switch.
                        case "CompanyType":
                            if (RegType == 1 && PublicFuction.CNullToStr(dt.Rows[0][colname]) == "其他")
                                continue;
                             builder.Write(PublicFuction.CNullToStr(dt.Rows[0][colname])); break;
                        case "OtherContact":
                            // OtherContact holds XML whose child elements are honor entries. The
                            // n-th child fills HonorDate n, HonorName n and HonorIssuingCompany n,
                            // so the second child writes to HonorDate2. Missing attributes become
                            // empty strings, and missing bookmarks are skipped. This case only
                            // runs if the template itself has an OtherContact bookmark.
                            string xml = PublicFuction.CNullToStr(dt.Rows[0]["OtherContact"]);
                            if (!string.IsNullOrEmpty(xml))
                            {
                                XElement doc1 = XElement.Parse(xml);//XML对象的创建
                                IEnumerable<XElement> datas = doc1.Elements();
                                if (datas != null && datas.Count()>0)
                                {
                                    int i = 1;
                                    foreach (XElement item1 in datas)
                                    {
                                        string HonorDate = item1.Attribute("HonorDate") != null ? item1.Attribute("HonorDate").Value : "";
                                        string HonorName = item1.Attribute("HonorName") != null ? item1.Attribute("HonorName").Value : "";
                                        string HonorIssuingCompany = item1.Attribute("HonorIssuingCompany") != null ? item1.Attribute("HonorIssuingCompany").Value : "";
                                        if (builder.MoveToBookmark("HonorDate" + i)) builder.Write(HonorDate);
                                        if (builder.MoveToBookmark("HonorName" + i)) builder.Write(HonorName);
                                        if (builder.MoveToBookmark("HonorIssuingCompany" + i)) builder.Write(HonorIssuingCompany);
                                        i++;
                                    }
                                }
                            }
                            break;
                        case "PartyBranchRegisterDate":
                             // Date columns go through CNullToDateString instead of the plain text
                             // conversion used by the default case.
                             builder.Write(PublicFuction.CNullToDateString(dt.Rows[0][colname])); break;
                        case "HasBuiltParty":
                            // The value is compared as text, so only the string "True" prints 是.
                            // Anything else, including an empty value, prints 否.
                            string hasbuild = PublicFuction.CNullToStr(dt.Rows[0][colname]);
                            builder.Write(hasbuild == "True" ? "是" : "否");
                            break;
                        default:
                             builder.Write(PublicFuction.CNullToStr(dt.Rows[0][colname])); break;
                    }
                }
                doc.Save(outfile, Aspose.Words.SaveFormat.Doc, Aspose.Words.SaveType.OpenInWord, Response);
            }
            catch (Exception ex)
            {
                (new DBLogger()).LogException("导出word异常", ex);
                Response.Write("<script type='text/javascript'>alert('" + ex.Message + "')</script>");
                Response.End();
            }
        }
        /// <summary>
        /// 入会通知书(拟)
        /// </summary>
        /// <param name="statusID"></param>
        private void DownNotice(long statusID)
        {
            // Delegates directly, so Code 4 yields whatever DownPayNotice sends for the current
            // RegType.
            DownPayNotice(statusID);
        }
        /// <summary>
        /// 入会通知书(缴纳会费)
        /// </summary>
        /// <param name="statusID"></param>
        private void DownPayNotice(long statusID)
        {
            // The PDF template and the .pdf name are defaults that each RegType branch may
            // replace. RegType 15 and the final else stream a fixed PDF unchanged, while RegTypes
            // 6, 9 and 10 fill a Word template. Only branch 9 reads statusID.
            string template = Server.MapPath("../module/membernotice.pdf");
            string outfile = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".pdf";
            if (new BasePage().RegType == 6)
            {
                template = Server.MapPath("../module/membernotice_bj.doc");
                outfile = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";
                // RegType 6 reads fee data for the session's WEBUserID rather than for statusID,
                // so no IsOwnRow test is made in this branch.
                DataTable dt = cmBll.GetPayFeeInfo(Session["WEBUserID"].ToString());
                try
                {
                    Aspose.Words.Document doc = new Aspose.Words.Document(template);
                    Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(doc);
                    foreach (DataColumn item in dt.Columns)
                    {
                        string colname = item.ColumnName;
                        // Each column moves to its bookmark without testing the result. The
                        // template therefore needs one bookmark per column returned by
                        // GetPayFeeInfo; if one is missing, the cursor stays where it was and the
                        // value is written there. Only the first row is used.
                        builder.MoveToBookmark(colname);
                        builder.Write(PublicFuction.CNullToStr(dt.Rows[0][colname]));
                    }
                    doc.Save(outfile, Aspose.Words.SaveFormat.Doc, Aspose.Words.SaveType.OpenInWord, Response);
                }
                catch (Exception ex)
                {
                    (new DBLogger()).LogException("导出word异常", ex);
                    Response.Write("<script type='text/javascript'>alert('" + ex.Message + "')</script>");
                    Response.End();
                }
            }
            else if (new BasePage().RegType == 9)
            {
                // Ownership of the status row is checked before the submission date is read.
                if (!IsOwnRow(cmBll.GetCompanyMemberByQuery(" and B.ID=" + statusID))) return;
                 string SubmitApplyDate = new RegisterManager.CompanyMember.CompanyMember_Status().GetSubmitApplyDate(statusID);
                 // The date text is split on "-", and the first three parts fill ApplyDate, so
                 // parts a, b, c become "a年b月c日". A value with fewer than three parts throws
                 // IndexOutOfRangeException.
                 string[] newArray = SubmitApplyDate.Split('-');

                // A one-row table is built in memory so the same column-to-bookmark loop can fill
                // the notice. The row is added before the columns, which DataTable allows; each
                // new column starts as DBNull in that row and is then assigned below.
                DataTable dt1 = new DataTable();
                DataRow NewRow = dt1.NewRow();
                dt1.Rows.Add(NewRow);
                dt1.Columns.Add("CompanyName");
                dt1.Columns.Add("Year");
                dt1.Columns.Add("Month");
                dt1.Columns.Add("Day");
                dt1.Columns.Add("ApplyDate");
                dt1.Rows[0]["CompanyName"] = Session["MemberName"].ToString();
                // Year, month and day are taken from the current clock, not from the submission
                // date, and are written as plain digits.
                dt1.Rows[0]["Year"] = DateTime.Now.Year.ToString();
                dt1.Rows[0]["Month"] = DateTime.Now.Month.ToString();
                dt1.Rows[0]["Day"] = DateTime.Now.Day.ToString();
                dt1.Rows[0]["ApplyDate"] = string.Format("{0}年{1}月{2}日", newArray[0], newArray[1], newArray[2]);

                template = Server.MapPath("../module/membernotice_cd.doc");
                outfile = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";
                
                    Aspose.Words.Document doc = new Aspose.Words.Document(template);
                    Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(doc);
                    foreach (DataColumn item in dt1.Columns)
                    {
                        string colname = item.ColumnName;
                        // Here, unlike branch 6, only bookmarks that exist receive a value.
                        if (builder.MoveToBookmark(colname))
                            builder.Write(PublicFuction.CNullToStr(dt1.Rows[0][colname]));

                    }
                    doc.Save(outfile, Aspose.Words.SaveFormat.Doc, Aspose.Words.SaveType.OpenInWord, Response);


            }
            else if (new BasePage().RegType == 10)
            {
                // RegType 10 fills only CompanyName, from the session's MemberName. The download
                // name is that member name followed by 入会通知.docx.
                DataTable dt1 = new DataTable();
                DataRow NewRow = dt1.NewRow();
                dt1.Rows.Add(NewRow);
                dt1.Columns.Add("CompanyName"); 
                dt1.Rows[0]["CompanyName"] = Session["MemberName"].ToString(); 

                template = Server.MapPath("../module/hfmembernotice.docx");
                outfile = Session["MemberName"].ToString() + "入会通知.docx";
                
                    Aspose.Words.Document doc = new Aspose.Words.Document(template);
                    Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(doc);
                    foreach (DataColumn item in dt1.Columns)
                    {
                        string colname = item.ColumnName;
                        if (builder.MoveToBookmark(colname))
                            builder.Write(PublicFuction.CNullToStr(dt1.Rows[0][colname]));

                    }
                    doc.Save(outfile, Aspose.Words.SaveFormat.Doc, Aspose.Words.SaveType.OpenInWord, Response);
                 
            }
            else if (new BasePage().RegType == 15)
            {//浙江
                // RegType 15 streams a fixed PDF unchanged. It keeps the default .pdf timestamp
                // name set at the top of the method.
                template = Server.MapPath("../module/membernotice_hz.pdf");
                FileInfo file = new FileInfo(template);
                // Clearing content and headers first removes anything the page already buffered,
                // so only the file bytes follow. Content-Length is the file's size on disk.
                Response.Clear();
                Response.ClearContent();
                Response.ClearHeaders();
                Response.AddHeader("Content-Disposition", "attachment;filename=" + outfile);
                Response.AddHeader("Content-Length", file.Length.ToString());
                Response.AddHeader("Content-Transfer-Encoding", "binary");

                Response.ContentType = "application/pdf";
                Response.ContentEncoding = System.Text.Encoding.GetEncoding("gb2312");
                // WriteFile sends the file, Flush pushes it to the client, and End stops any
                // further page output.
                Response.WriteFile(file.FullName);
                Response.Flush();
                Response.End();
            }
            else
            {
                // For RegTypes not handled above, membernotice.pdf is sent unchanged with the
                // default name.
                FileInfo file = new FileInfo(template);
                Response.Clear();
                Response.ClearContent();
                Response.ClearHeaders();
                Response.AddHeader("Content-Disposition", "attachment;filename=" + outfile);
                Response.AddHeader("Content-Length", file.Length.ToString());
                Response.AddHeader("Content-Transfer-Encoding", "binary");

                Response.ContentType = "application/pdf";
                Response.ContentEncoding = System.Text.Encoding.GetEncoding("gb2312");
                Response.WriteFile(file.FullName);
                Response.Flush();
                Response.End();
            }
        }
        /// <summary>
        /// 入会通知(拟)
        /// </summary>
        /// <param name="code"></param>
        /// <param name="statusID"></param>
        private void DownPayNoticeQuaderio(string code, long statusID)
        {
            // Picks one of three fixed .doc notices by code: "23" gives file 2, "24" gives file 3,
            // and anything else file 1. The file is streamed unchanged with a generic
            // application/doc content type.
            string template = Server.MapPath("../module/Wuhmembernotice1.doc");
            if (code == "23")
                template = Server.MapPath("../module/Wuhmembernotice2.doc");
            else if (code == "24")
                template = Server.MapPath("../module/Wuhmembernotice3.doc");
            else
                template = Server.MapPath("../module/Wuhmembernotice1.doc"); 

            string outfile = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";
             
            
                FileInfo file = new FileInfo(template);
                Response.Clear();
                Response.ClearContent();
                Response.ClearHeaders();
                Response.AddHeader("Content-Disposition", "attachment;filename=" + outfile);
                Response.AddHeader("Content-Length", file.Length.ToString());
                Response.AddHeader("Content-Transfer-Encoding", "binary");

                Response.ContentType = "application/doc";
                Response.ContentEncoding = System.Text.Encoding.GetEncoding("gb2312");
                Response.WriteFile(file.FullName);
                Response.Flush();
                Response.End();
                 

        } 

        private void DownPayNoticeQuaderio2(string code, long statusID)
        {


            // Uses the same code-to-file rule as DownPayNoticeQuaderio but with .docx templates.
            // Code 22 falls to the else branch and gets Wuhmembernotice1.docx, and the company
            // name is then written at bookmark CompanyName.
            string template = Server.MapPath("../module/Wuhmembernotice1.docx");
            if (code == "23")
                template = Server.MapPath("../module/Wuhmembernotice2.docx");
            else if (code == "24")
                template = Server.MapPath("../module/Wuhmembernotice3.docx");
            else
                template = Server.MapPath("../module/Wuhmembernotice1.docx"); 
            string outfile = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".docx";
            // The status row serves both the ownership check and the company name.
            DataTable dt = cmBll.GetCompanyMemberByQuery(" and B.ID=" + statusID);
            if (!IsOwnRow(dt)) return;
            try
            {
                Aspose.Words.Document doc = new Aspose.Words.Document(template);
                Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(doc);
                // IsOwnRow has already guaranteed at least one row. The column test covers a
                // lookup that does not return CompanyName; in that case the template is sent
                // unfilled.
                if (dt != null && dt.Rows.Count > 0 && dt.Columns.Contains("CompanyName"))
                {
                    if (builder.MoveToBookmark("CompanyName"))
                    {
                        builder.Write(PublicFuction.CNullToStr(dt.Rows[0]["CompanyName"]));
                    }
                }
                doc.Save(outfile, Aspose.Words.SaveFormat.Doc, Aspose.Words.SaveType.OpenInWord, Response);
            }
            catch (Exception ex)
            {
                (new DBLogger()).LogException("导出word异常", ex);
                Response.Write("<script type='text/javascript'>alert('" + ex.Message + "')</script>");
                Response.End();
            }

        }

        /// <summary>
        /// 入会通知(缴纳会费)
        /// </summary>
        /// <param name="statusID"></param>
        /// <param name="newmembertype"></param>
        private void DownPayAdd(long statusID, string newmembertype)
        {
            // Chooses a fixed file to stream. RegType 10 always gets hfpayaddpdf.pdf. Otherwise
            // NewMemberType 3 gives payaddpdf3.pdf, 5 or 6 give payaddjpg5.jpg or payaddjpg6.jpg
            // with a .jpg download name, and any other value gives payaddpdf6.pdf.
            string outfile = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".pdf";
            string payaddTemplate = "../module/payaddpdf6.pdf";
            if (new BasePage().RegType == 10)
            {
                payaddTemplate = "../module/hfpayaddpdf.pdf";
            }
            else
            {
                if (newmembertype == "3")
                {
                    payaddTemplate = "../module/payaddpdf" + newmembertype + ".pdf";
                }
                else if (newmembertype == "5" || newmembertype == "6")
                {
                    payaddTemplate = "../module/payaddjpg" + newmembertype + ".jpg";
                    outfile = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".jpg";
                }
            }

            // The relative path is resolved against the page's folder only now, after every branch
            // has set it.
            string template = Server.MapPath(payaddTemplate);
            FileInfo file = new FileInfo(template);
            Response.Clear();
            Response.ClearContent();
            Response.ClearHeaders();
            Response.AddHeader("Content-Disposition", "attachment;filename=" + outfile);
            Response.AddHeader("Content-Length", file.Length.ToString());
            Response.AddHeader("Content-Transfer-Encoding", "binary");
            // The content type depends on NewMemberType alone, whichever RegType branch chose the
            // file.
            if (newmembertype == "5" || newmembertype == "6")
                Response.ContentType = "application/jpg";
            else
                Response.ContentType = "application/pdf";
            Response.ContentEncoding = System.Text.Encoding.GetEncoding("gb2312");
            Response.WriteFile(file.FullName);
            Response.Flush();
            Response.End();
        }
        private void DownQuaderioPayAdd(long statusID, string newmembertype)
        {
            // The file name is built from NewMemberType, so "3" gives Wuhmembernotice3.docx and a
            // null value gives Wuhmembernotice.docx. A file that does not exist makes the Document
            // constructor throw, and the catch below reports it.
            string payaddTemplate = "../module/Wuhmembernotice" + newmembertype + ".docx";

            string template = Server.MapPath(payaddTemplate);
            string outfile = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".docx";
            // The status row is used for both the ownership check and the company name, as in
            // DownPayNoticeQuaderio2.
            DataTable dt = cmBll.GetCompanyMemberByQuery(" and B.ID=" + statusID);
            if (!IsOwnRow(dt)) return;
            try
            {
                Aspose.Words.Document doc = new Aspose.Words.Document(template);
                Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(doc);
                if (dt != null && dt.Rows.Count > 0 && dt.Columns.Contains("CompanyName"))
                {
                    if (builder.MoveToBookmark("CompanyName"))
                    {
                        builder.Write(PublicFuction.CNullToStr(dt.Rows[0]["CompanyName"]));
                    }
                }
                doc.Save(outfile, Aspose.Words.SaveFormat.Doc, Aspose.Words.SaveType.OpenInWord, Response);
            }
            catch (Exception ex)
            {
                (new DBLogger()).LogException("导出word异常", ex);
                Response.Write("<script type='text/javascript'>alert('" + ex.Message + "')</script>");
                Response.End();
            }
        }

        private string GetProjItems_Gd(long companyMemberID, out decimal[] sumInfo, out int num)
        {
            // Selects the projects whose developer record belongs to a web resource activity of
            // the session member with resource ID 0. SELECT pro.* returns only project columns,
            // including SonProperty, which holds the per-project property XML.
            string sql = @"
select pro.*from Register_CompanyProject pro
left
            join Register_CompanyDeveloperInfo A  on pro.developId = a.ID
       inner
            join Register_WebResourceActivity B on A.WebResourceActivityID = B.ID
where b.resourceid = 0 and B.memberid = " + Session["WEBUserID"].ToString();
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            // sumArea collects every row, and sum1–sum14 collect rows by property type. A type
            // outside 1–14 adds to sumArea only, so the total can exceed the sum of the category
            // cells.
            decimal sumArea = 0; decimal sum1= 0;
            decimal sum2 = 0;
            decimal sum3 = 0;
            decimal sum4= 0;
            decimal sum5 = 0;
            decimal sum6 = 0;
            decimal sum7 = 0;
            decimal sum8 = 0;
            decimal sum9 = 0;
            decimal sum10 = 0;
            decimal sum11= 0;
            decimal sum12 = 0;
            decimal sum13 = 0;
             decimal sum14 = 0;
            // num counts emitted rows and becomes count in DownProj. It starts at zero so an empty
            // result reports 0 projects.
            num = 0;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The header row carries sixteen columns in the same order as the cells written for
            // each project below.
            sb.Append(@"<tr><th style=width: 2 % >序号</th>
<th style = width:5% > 项目所  在城市 </th>
<th style = width:8% > 项目名称 </th>
<th style = width:6% > 物业类型 </th>
<th style = width:6% > 建筑面积  (万m2) </th>
<th style = width:6% > 合同开  始日期 </th>
<th style = width:6% > 合同截  止日期 </th>
<th style = width:6% > 项目开发  企业名称 </th>
<th style = width:5% > 项目负责人 </th>
        <th style = width:7% > 物业费标准  (元 / m2 / 月) </th>
         <th style = width:6% > 2015年  收缴率(%) </th>
              <th style = width:7% > 最近一次调整物业费的  时间及幅度 </th>
               <th style = width:7% > 二手房交易  均价(元 / m2) </th>
                <th style = width:6% > 收费方式 </th>
                 <th style = width:6% > 业主委员  会情况 </th>
                  <th style = width:8% > 获全国和省级示范项目年份 </th></tr>");
            // DataTable.Rows is never null, so an empty result yields only the header row, zero
            // totals and num 0.
            if (dt != null && dt.Rows != null)
            {
                // CompanyType maps PropertyType 1–14 to names, and 11–14 are the extra categories
                // only this layout shows. chinaList maps CostType 1–2 and chinaList2 maps
                // QwnersCommittee 1–3. Index 0 is an empty label in each list, and a value past a
                // list's end throws ArgumentOutOfRangeException.
                List<string> CompanyType = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业", "大厦", "酒店", "政府办公楼", "码头" };
                List<string> chinaList = new List<string>() { "", "包干制", "酬金制" };
                List<string> chinaList2 = new List<string>() { "", "未成立", "已成立", "筹备中" };
                foreach (DataRow dr in dt.Rows)
                {
                    num += 1;
                    string RewardInfoYear = PublicFuction.CNullToStr(dr["RewardInfoYear"]);//奖励年份

                    // SonProperty must be XML with at least one child element. The first child
                    // supplies the property type, building area and fee standard, plus the
                    // optional HouseFold and AdjustRemark attributes. The number of children is
                    // used as the rowspan.
                    XElement root = XElement.Parse(PublicFuction.CNullToStr(dr["SonProperty"]));
                    IEnumerable<XElement> datas = root.Elements();
                    var firstElement = datas.First();
                    // Placeholder map: {16} row number; {0}/{1} province and city; {2} name;
                    // {3}/{4} type and area; {21}/{5} contract start and end; {20} developer; {6}
                    // person in charge; {7} fee standard; {8} collection rate; {22} adjustment
                    // year and amount; {9} HouseFold; {11} charging method; {12} owners'
                    // committee; {17}{13} reward year with 调整, followed by the reward info.
                    sb.AppendFormat(@"<tr>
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
                        </tr>", PublicFuction.CNullToStr(dr["Province"]),
                             PublicFuction.CNullToStr(dr["City"]),
                             PublicFuction.CNullToStr(dr["ProjectName"]),
                             CompanyType[PublicFuction.CNullToInt(firstElement.Attribute("PropertyType").Value)],//物业类型
                             firstElement.Attribute("buildArea").Value,
                             PublicFuction.CNullToStr(dr["ContractCloseDate"]),
                             PublicFuction.CNullToStr(dr["ProjectPerson"]),
                             firstElement.Attribute("CostStandard").Value,
                             PublicFuction.CNullToStr(dr["CostPercent"]),
                             firstElement.Attribute("HouseFold") != null ? firstElement.Attribute("HouseFold").Value : "",
                             firstElement.Attribute("HouseFold") != null ? firstElement.Attribute("HouseFold").Value : "",
                            chinaList[PublicFuction.CNullToInt(dr["CostType"])],
 chinaList2[PublicFuction.CNullToInt(dr["QwnersCommittee"])],
                             PublicFuction.CNullToStr(dr["RewardInfo"]),
                             datas.Count(),
                             PublicFuction.CNullToStr(dr["ID"]),
                            num,
                         RewardInfoYear != null && RewardInfoYear != "" ? RewardInfoYear + "调整" : "",
                         firstElement.Attribute("AdjustRemark") != null ? firstElement.Attribute("AdjustRemark").Value : "",
                         "",
                         PublicFuction.CNullToStr(dr["DevelopName"]),
                         PublicFuction.CNullToStr(dr["ContractBeginDate"]),
                         (PublicFuction.CNullToStr(dr["PropAdjustYear"]) == "" ? "" : PublicFuction.CNullToStr(dr["PropAdjustYear"]) + "年" + PublicFuction.CNullToStr(dr["PropAdjustCost"]))
                                    );

                    // buildArea is converted once and used for both totals; a missing attribute
                    // counts as 0. For example, PropertyType 12 with buildArea 3.5 adds 3.5 to
                    // sumArea and to sum12, which DownProj prints under 酒店.
                    decimal buildAreaItems = firstElement.Attribute("buildArea") != null ? PublicFuction.CNullToDec(firstElement.Attribute("buildArea").Value) : 0;//使用面积
                    sumArea += buildAreaItems;
                    switch (PublicFuction.CNullToInt(firstElement.Attribute("PropertyType").Value))
                    {
                        case 1:
                            sum1 += buildAreaItems;
                            break;
                        case 2:
                            sum2 += buildAreaItems;
                            break;
                        case 3:
                            sum3 += buildAreaItems;
                            break;
                        case 4:
                            sum4 += buildAreaItems;
                            break;
                        case 5:
                            sum5 += buildAreaItems;
                            break;
                        case 6:
                            sum6 += buildAreaItems;
                            break;
                        case 7:
                            sum7 += buildAreaItems;
                            break;
                        case 8:
                            sum8 += buildAreaItems;
                            break;
                        case 9:
                            sum9 += buildAreaItems;
                            break;
                        case 10:
                            sum10 += buildAreaItems;
                            break;
                        case 11:
                            sum11 += buildAreaItems;
                            break;
                        case 12:
                            sum12 += buildAreaItems;
                            break;
                        case 13:
                            sum13 += buildAreaItems;
                            break;
                        case 14:
                            sum14 += buildAreaItems;
                            break;
                    }
                }
            }
             // The slot order is the contract with DownProj: slot 0 is the grand total and slot n
             // the total for type n, fifteen slots in all.
             sumInfo = new decimal[] { 
                 sumArea,sum1,sum2,sum3,sum4,sum5,sum6,sum7,sum8,sum9,sum10,sum11,sum12,sum13,sum14
             };
            return sb.ToString();
        } 

        /// <summary>
        /// 组装表格数据
        /// </summary>
        private string GetProjItems(long companyMemberID, out decimal[] sumInfo, out int num)
        {
            // Offers three layouts. RegisterType 武汉协会物业企业 uses the Wuhan project list with seven
            // columns. Otherwise RegType 9 gives eight columns with the area, and every other type
            // nine columns with the collection rate. Each branch returns eleven slots: the grand
            // total and types 1–10.
            DataTable dt = cmBll.GetCompanyMemberByID(companyMemberID.ToString());

            // Reading Rows[0] relies on DownProj having passed IsOwnRow on this same lookup, which
            // requires at least one row.
            if (PublicFuction.CNullToStr(dt.Rows[0]["RegisterType"]) == "武汉协会物业企业")
            {
                // The Wuhan projects are looked up by a condition fragment on CompanyMemberId
                // rather than by the new-projects lookup used in the other branches.
                DataTable dt1 = cmBll.GetQuaderioProjectsByCompanyMemberId(" and CompanyMemberId=" + companyMemberID.ToString());

                decimal sumArea = 0; decimal sum1 = 0; decimal sum2 = 0; decimal sum3 = 0; decimal sum4 = 0; decimal sum5 = 0; decimal sum6 = 0;
                decimal sum7 = 0; decimal sum8 = 0; decimal sum9 = 0; decimal sum10 = 0; num = 0;
                StringBuilder sb = new StringBuilder();
                sb.Append(@"<tr><th style=width:3%>序号</th><th style=width:12%>城区名称</th><th style=width:19%>项目名称</th>
                                                        <th style=width:9%>项目类型</th><th style=width:9%>项目面积<br />(万m2)</th>
                                                        <th style=width:9%>物业费标准<br />(元/m2/月)</th><th style=width:19%>建设单位名称</th></tr>");
                if (dt1 != null && dt1.Rows != null)
                {
                    // Only types 1–10 have names here, so PropertyType in these rows must lie
                    // within 0–10 for the lookup to succeed.
                    List<string> CompanyType = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
                    List<string> chinaList = new List<string>() { "", "包干制", "酬金制" };
                    List<string> chinaList2 = new List<string>() { "", "未成立", "已成立", "筹备中" };
                    foreach (DataRow dr in dt1.Rows)
                    {
                        num += 1;
                        
                        // The location reads "city(county)"; for example, ProjectCity X and
                        // ProjectCounty Y give "X(Y)".
                        sb.AppendFormat(@"<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td><td>{5}</td><td>{6}</td></tr>", num,
                                    PublicFuction.CNullToStr(dr["ProjectCity"]) + "(" + PublicFuction.CNullToStr(dr["ProjectCounty"])+")",
                                     PublicFuction.CNullToStr(dr["ProjectName"]), CompanyType[PublicFuction.CNullToInt(dr["PropertyType"])],
                                    PublicFuction.CNullToStr(dr["ProjectArea"]), PublicFuction.CNullToStr(dr["CostStandard"]),
                                  PublicFuction.CNullToStr(dr["BuildName"])
                                    );

                        // ProjectArea is converted again for the type total, so both totals always
                        // receive the same value.
                        sumArea += PublicFuction.CNullToDec(dr["ProjectArea"]);//使用面积
                        switch (PublicFuction.CNullToInt(dr["PropertyType"]))
                        {
                            case 1:
                                sum1 += PublicFuction.CNullToDec(dr["ProjectArea"]);
                                break;
                            case 2:
                                sum2 += PublicFuction.CNullToDec(dr["ProjectArea"]);
                                break;
                            case 3:
                                sum3 += PublicFuction.CNullToDec(dr["ProjectArea"]);
                                break;
                            case 4:
                                sum4 += PublicFuction.CNullToDec(dr["ProjectArea"]);
                                break;
                            case 5:
                                sum5 += PublicFuction.CNullToDec(dr["ProjectArea"]);
                                break;
                            case 6:
                                sum6 += PublicFuction.CNullToDec(dr["ProjectArea"]);
                                break;
                            case 7:
                                sum7 += PublicFuction.CNullToDec(dr["ProjectArea"]);
                                break;
                            case 8:
                                sum8 += PublicFuction.CNullToDec(dr["ProjectArea"]);
                                break;
                            case 9:
                                sum9 += PublicFuction.CNullToDec(dr["ProjectArea"]);
                                break;
                            case 10:
                                sum10 += PublicFuction.CNullToDec(dr["ProjectArea"]);
                                break;

                        }
                    }
                }
                // Slots 11–14 do not exist here, which is why DownProj uses its eleven-slot
                // summary for every RegType except 5.
                sumInfo = new decimal[] { 
                 sumArea,sum1,sum2,sum3,sum4,sum5,sum6,sum7,sum8,sum9,sum10
             };
                return sb.ToString();
            }
            else
            {
                if (new BasePage().RegType == 9)
                {//成长型     


                    // This branch lists the same new projects as the general branch but drops the
                    // collection-rate column.
                    System.Data.DataTable dt1 = cmBll.GetNewProjectsByCompanyMemberId(companyMemberID.ToString());

                    decimal sumArea = 0; decimal sum1 = 0; decimal sum2 = 0; decimal sum3 = 0; decimal sum4 = 0; decimal sum5 = 0; decimal sum6 = 0;
                    decimal sum7 = 0; decimal sum8 = 0; decimal sum9 = 0; decimal sum10 = 0; num = 0;
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append(@"<tr><th style=width:3%>序号</th><th style=width:5%>所在<br />城市</th><th style=width:14%>名称</th>
                                                        <th style=width:5%>物业<br />类型</th><th style=width:7%>建筑面积<br />(万m2)</th>
                                                        <th style=width:9%>物业费标准<br />(元/m2/月)</th>
                                                        <th style=width:7%>收费方式</th><th style=width:5%>业主<br />委员会<br />情况</th></tr>");
                    if (dt1 != null && dt1.Rows != null)
                    {
                        List<string> CompanyType = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
                        List<string> chinaList = new List<string>() { "", "包干制", "酬金制" };
                        List<string> chinaList2 = new List<string>() { "", "未成立", "已成立", "筹备中" };
                        foreach (DataRow dr in dt1.Rows)
                        {
                            num += 1;
                            
                            // Inside this branch the RegType test always holds, so the location
                            // reads "Province(City)(Area)"; for example, P, C and A give
                            // "P(C)(A)".
                            sb.AppendFormat(@"<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td><td>{5}</td><td>{6}</td><td>{7}</td></tr>", num,
                                    PublicFuction.CNullToStr(dr["Province"]) + "(" + PublicFuction.CNullToStr(dr["City"]) + ")" + (new BasePage().RegType == 9 ? "(" + PublicFuction.CNullToStr(dr["Area"]) + ")" : ""),
                                     PublicFuction.CNullToStr(dr["ProjectName"]), CompanyType[PublicFuction.CNullToInt(dr["PropertyType"])],
                                    PublicFuction.CNullToStr(dr["buildArea"]), PublicFuction.CNullToStr(dr["CostStandard"]),
                                  chinaList[PublicFuction.CNullToInt(dr["CostType"])], chinaList2[PublicFuction.CNullToInt(dr["QwnersCommittee"])]
                                    );

                            // buildArea is the area column in this list, in place of ProjectArea
                            // in the Wuhan list.
                            sumArea += PublicFuction.CNullToDec(dr["buildArea"]);//使用面积
                            switch (PublicFuction.CNullToInt(dr["PropertyType"]))
                            {
                                case 1:
                                    sum1 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;
                                case 2:
                                    sum2 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;
                                case 3:
                                    sum3 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;
                                case 4:
                                    sum4 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;
                                case 5:
                                    sum5 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;
                                case 6:
                                    sum6 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;
                                case 7:
                                    sum7 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;
                                case 8:
                                    sum8 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;
                                case 9:
                                    sum9 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;
                                case 10:
                                    sum10 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;

                            }
                        }
                    }
                    sumInfo = new decimal[] { 
                 sumArea,sum1,sum2,sum3,sum4,sum5,sum6,sum7,sum8,sum9,sum10
             };
                    return sb.ToString();
                }

                else
                {
                    // This is the general layout for every RegType except 9 when the registration
                    // is not the Wuhan enterprise type.
                    System.Data.DataTable dt1 = cmBll.GetNewProjectsByCompanyMemberId(companyMemberID.ToString());

                    decimal sumArea = 0; decimal sum1 = 0; decimal sum2 = 0; decimal sum3 = 0; decimal sum4 = 0; decimal sum5 = 0; decimal sum6 = 0;
                    decimal sum7 = 0; decimal sum8 = 0; decimal sum9 = 0; decimal sum10 = 0; num = 0;
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append(@"<tr><th style=width:3%>序号</th><th style=width:5%>所在<br />城市</th><th style=width:14%>名称</th>
                                                        <th style=width:5%>物业<br />类型</th><th style=width:7%>建筑面积<br />(万m2)</th>
                                                        <th style=width:9%>物业费标准<br />(元/m2/月)</th><th style=width:8%>上年度<br />收缴率(%)</th>
                                                        <th style=width:7%>收费方式</th><th style=width:5%>业主<br />委员会<br />情况</th></tr>");
                    if (dt1 != null && dt1.Rows != null)
                    {

                        List<string> CompanyType = new List<string>() { "", "多层住宅", "高层住宅", "独立式住宅", "办公物业", "工业物业", "学校物业", "医院物业", "商业物业", "场馆物业", "其它物业" };
                        List<string> chinaList = new List<string>() { "", "包干制", "酬金制" };
                        List<string> chinaList2 = new List<string>() { "", "未成立", "已成立", "筹备中" };
                        foreach (DataRow dr in dt1.Rows)
                        {
                            num += 1;

                            // Nine cells are written: number, "Province(City)", name, type, area,
                            // fee standard, CostPercent, charging method, owners' committee.
                            sb.AppendFormat(@"<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td><td>{5}</td><td>{6}</td><td>{7}</td><td>{8}</td></tr>", num,
                                        PublicFuction.CNullToStr(dr["Province"]) + "(" + PublicFuction.CNullToStr(dr["City"]) + ")",
                                         PublicFuction.CNullToStr(dr["ProjectName"]), CompanyType[PublicFuction.CNullToInt(dr["PropertyType"])],
                                        PublicFuction.CNullToStr(dr["buildArea"]), PublicFuction.CNullToStr(dr["CostStandard"]),
                                      PublicFuction.CNullToStr(dr["CostPercent"]), chinaList[PublicFuction.CNullToInt(dr["CostType"])],
                                        chinaList2[PublicFuction.CNullToInt(dr["QwnersCommittee"])]);

                            sumArea += PublicFuction.CNullToDec(dr["buildArea"]);//使用面积
                            switch (PublicFuction.CNullToInt(dr["PropertyType"]))
                            {
                                case 1:
                                    sum1 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;
                                case 2:
                                    sum2 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;
                                case 3:
                                    sum3 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;
                                case 4:
                                    sum4 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;
                                case 5:
                                    sum5 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;
                                case 6:
                                    sum6 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;
                                case 7:
                                    sum7 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;
                                case 8:
                                    sum8 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;
                                case 9:
                                    sum9 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;
                                case 10:
                                    sum10 += PublicFuction.CNullToDec(dr["buildArea"]);
                                    break;

                            }
                        }
                    }
                    // The summary uses the same eleven-slot shape as the other two branches.
                    sumInfo = new decimal[] { 
                 sumArea,sum1,sum2,sum3,sum4,sum5,sum6,sum7,sum8,sum9,sum10
             };
                    return sb.ToString();
                }

            }
        }
        #endregion

        #region 地方物业管理协会模板下载
        /// <summary>
        /// 通用模板下载
        /// </summary>
        /// <param name="statusID"></param>
        /// <param name="template"></param>
        /// <param name="type"></param>
        private void DownByTemplate(long statusID, string template, int type)
        {
            // Loads the company-member row for the status ID and checks ownership before any
            // template decision. The type argument only steers template choice and one checkbox
            // rule.
            string outfile = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";
            DataTable dt = cmBll.GetCompanyMemberByQuery(" and B.ID=" + statusID);
            if (!IsOwnRow(dt)) return;

            // The template rules run in a fixed order, and each later match replaces the earlier
            // choice: RegisterType first, then RegType 10, 11, 14 and 15, and RegType 15 with type
            // 150 last. For example, RegType 15, type 150 and RegisterType 供应商 match nothing in
            // the first ladder, become memberregisterHz1.doc, then memberregisterHzD1.doc.
            string RegisterType = PublicFuction.CNullToStr(dt.Rows[0]["RegisterType"]);
            if (RegisterType == "地方物业管理协会")
            {
                template = Server.MapPath("../module/memberregister2.doc");
            }
            else if (RegisterType == "物业管理供应商")
            {
                // Within the supplier branch, types 6 and 9 pick association-specific forms, and
                // every other type gets memberregister3.doc.
                if (type == 6)
                    template = Server.MapPath("../module/memberregisterFenmerex3.doc");
                else if (type == 9)
                    template = Server.MapPath("../module/memberregisterCd2.doc");
                else
                template = Server.MapPath("../module/memberregister3.doc");
            }
            else if (RegisterType == "专委会会员单位" )
            {
                 
                template = Server.MapPath("../module/zwhMemberRegister.doc");//专委会
            }
            else if (RegisterType == "武汉协会物业企业" )
                template = Server.MapPath("../module/Wuhmemberregister11.doc");
            else if (RegisterType == "武汉协会关联单位")
                template = Server.MapPath("../module/Wuhmemberregister21.doc");
            else if (RegisterType == "武汉协会个人会员")
                template = Server.MapPath("../module/Wuhmemberregister22.doc");
            // For RegType 10 every registration type is replaced. 物业企业 and 物业管理供应商 have their own
            // forms, and all others get a committee form chosen by ZwhName.
            if (new BasePage().RegType == 10)
            {
                if (RegisterType == "物业企业")
                {
                    template = Server.MapPath("../module/memberregisterHf.doc");
                }
                else if (RegisterType == "物业管理供应商")
                {
                    template = Server.MapPath("../module/memberregister3Hf.doc");
                }
                
                else
                {
                    if (new BasePage().ZwhName == "清洗保洁专业委员会")
                        template = Server.MapPath("../module/HfZwhMember1.doc");
                    else
                      template = Server.MapPath("../module/HfZwhMember2.doc");
                } 
            }
            // RegTypes 11 and 14 replace only the registration types they list; any other type
            // keeps the earlier choice.
            if (new BasePage().RegType == 11)
            {//河北物协
                if (RegisterType == "物业企业")
                {
                    template = Server.MapPath("../module/memberregisterSolbezo.doc");
                }
                else if (RegisterType == "相关单位")
                {
                    template = Server.MapPath("../module/memberregisterSolbezo2.doc");
                }
            }
            if (new BasePage().RegType == 14)
            {//广元
                if (RegisterType == "物业企业")
                {
                    template = Server.MapPath("../module/memberregisterGy.doc");
                }
                else if (RegisterType == "物业管理供应商")
                {
                    template = Server.MapPath("../module/memberregisterGy2.doc");
                }
               
            }
            // The Zhejiang type names differ from the first ladder's (供应商 versus 物业管理供应商). For
            // RegType 15 these types are therefore decided only here and in the type 150 block.
            if (new BasePage().RegType == 15)
            {//浙江
                if (RegisterType == "物业企业")
                {
                    template = Server.MapPath("../module/memberregisterHz.doc");
                }
               else if (RegisterType == "供应商")
                {
                    template = Server.MapPath("../module/memberregisterHz1.doc");
                }
               else if (RegisterType == "白蚁防治")
                {
                    template = Server.MapPath("../module/memberregisterHz2.doc");
                }
               else if (RegisterType == "第三方机构")
               {
                   template = Server.MapPath("../module/memberregisterHz3.doc");
               }
               else if (RegisterType == "其他")
               {
                   template = Server.MapPath("../module/memberregisterHz4.doc");
               }
            }
            // Type 150 comes only from HzDownCompany. It selects the HzD forms over the Hz forms
            // just chosen.
            if (new BasePage().RegType == 15&&type==150)
            {//浙江
                if (RegisterType == "物业企业")
                {
                    template = Server.MapPath("../module/memberregisterHzD.doc");
                }
                else if (RegisterType == "供应商")
                {
                    template = Server.MapPath("../module/memberregisterHzD1.doc");
                }
                else if (RegisterType == "白蚁防治")
                {
                    template = Server.MapPath("../module/memberregisterHzD2.doc");
                }
                else if (RegisterType == "第三方机构")
                {
                    template = Server.MapPath("../module/memberregisterHzD3.doc");
                }
                else if (RegisterType == "其他")
                {
                    template = Server.MapPath("../module/memberregisterHzD4.doc");
                }
            }
            try
            {
                Aspose.Words.Document doc = new Aspose.Words.Document(template);
                Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(doc);
                foreach (DataColumn item in dt.Columns)
                {
                    string colname = item.ColumnName;
                    // PartyOrganization is a choice column: a non-empty value n puts a tick at
                    // bookmark PartyOrganization n, so 3 ticks PartyOrganization3. If the column's
                    // own bookmark exists, it still receives the number through the default case
                    // below.
                    if (colname.Equals("PartyOrganization") && !dt.Rows[0][colname].ToString().Equals(""))
                    {
                        int partyOrganization = PublicFuction.CNullToInt(dt.Rows[0][colname]);
                        builder.MoveToBookmark("PartyOrganization" + partyOrganization);
                        builder.Write("√");
                    }
                    // Any column whose name is not a bookmark in the chosen template is skipped.
                    // The same data row therefore serves every template variant.
                    if (!builder.MoveToBookmark(colname))
                        continue;
                    switch (colname)
                    {
                        case "ConstructionQuality":
                            builder.Write(GetConstructionQualityName(PublicFuction.CNullToStr(dt.Rows[0][colname]))); break;
                        // ConstructionQualityName has no value of its own; it shows the name
                        // looked up from the ConstructionQuality column.
                        case "ConstructionQualityName":
                            builder.Write(GetConstructionQualityName(PublicFuction.CNullToStr(dt.Rows[0]["ConstructionQuality"]))); break;
                        case "CheckerDate":
                            // CheckerDate is spelled out in Chinese numerals by DateTimeEx, while
                            // the two columns below use CNullToDateString.
                            builder.Write(new DateTimeEx().Format(PublicFuction.CNullToDate(dt.Rows[0][colname]))); break;
                        case "FoundDate":
                        case "PartyBranchRegisterDate":
                            builder.Write(PublicFuction.CNullToDateString(dt.Rows[0][colname])); break;
                        case "SatisfiedContentOther":
                            // This case runs only when the template has a SatisfiedContentOther
                            // bookmark, and ticks are written only for the three registration
                            // cases listed.
                            if (RegisterType == "相关单位" || RegisterType == "物业管理供应商" || (RegisterType == "专委会会员单位" && new BasePage().RegType == 10))
                            {
                                 //满意项目
                                string satisfiedContent = PublicFuction.CNullToStr(dt.Rows[0]["SatisfiedContent"]) + ",";
                                // A comma is appended so each choice can be found as "i,". For
                                // example, a stored "1,3,9" becomes "1,3,9," and ticks boxes 1, 3
                                // and 9, with box 9 also receiving the free text from
                                // SatisfiedContentOther. Unchosen boxes get an empty write, except
                                // for type 9, where they are left untouched.
                                for (int i = 1; i <= 9; i++)
                                {
                                    if (!(satisfiedContent.IndexOf(i + ",") < 0))
                                    {
                                        builder.MoveToBookmark("SatisfiedContent" + i);
                                        builder.Write("√");
                                        if (i == 9)
                                        {
                                            builder.MoveToBookmark("SatisfiedContentOther");
                                            builder.Write(PublicFuction.CNullToStr(dt.Rows[0]["SatisfiedContentOther"]));
                                        }
                                    }
                                    else
                                    {
                                        if (type != 9)
                                        {
                                            builder.MoveToBookmark("SatisfiedContent" + i);
                                            builder.Write("");
                                        }
                                    }
                                }
                            }
                            break;
                        case "OtherContact":
                            // OtherContact is rendered in two ways: suppliers get a table built at
                            // the bookmark, and every other registration type fills numbered
                            // contact and honor bookmarks.
                            string xml = PublicFuction.CNullToStr(dt.Rows[0]["OtherContact"]);
                            if (RegisterType == "物业管理供应商")
                            {//供应商
                                // Column widths are fractions of the cell width at the bookmark,
                                // so 400 points gives 180, 100 and 120. The rows are a bold
                                // header, the main contact from the row's own columns, one row per
                                // XML child, and finally three empty cells.
                                double Width = builder.CellFormat.Width;
                                SetCell(builder, Width * 0.45, true, "2014年提供服务的全部物业公司名称");
                                SetCell(builder, Width * 0.25, true, "物业联系人姓名");
                                SetCell(builder, Width * 0.3, true, "签订的年合同金额(万元)");
                                builder.EndRow();
                                SetCell(builder, Width * 0.45, false, PublicFuction.CNullToStr(dt.Rows[0]["ContactOtherJobTitle"]));
                                SetCell(builder, Width * 0.25, false, PublicFuction.CNullToStr(dt.Rows[0]["ContactName"]));
                                SetCell(builder, Width * 0.3, false, PublicFuction.CNullToStr(dt.Rows[0]["ContactMobile"]));
                                builder.EndRow();
                                if (!string.IsNullOrEmpty(xml))
                                {
                                    XElement doc1 = XElement.Parse(xml);//XML对象的创建
                                    IEnumerable<XElement> datas = doc1.Elements();
                                    if (datas != null && datas.Count()>0)
                                    {
                                        foreach (XElement item1 in datas)
                                        {
                                            string ContactPanyName = item1.Attribute("ContactPanyName") != null ? item1.Attribute("ContactPanyName").Value : "";
                                            string ContactName = item1.Attribute("ContactName") != null ? item1.Attribute("ContactName").Value : "";
                                            string ContactMobile = item1.Attribute("ContactMobile") != null ? item1.Attribute("ContactMobile").Value : "";
                                            SetCell(builder, Width * 0.45, false, ContactPanyName);
                                            SetCell(builder, Width * 0.25, false, ContactName);
                                            SetCell(builder, Width * 0.3, false, ContactMobile);
                                            builder.EndRow();
                                        }
                                    }
                                }
                                SetCell(builder, Width * 0.45, false, "");
                                SetCell(builder, Width * 0.25, false, "");
                                SetCell(builder, Width * 0.3, false, "");
                            }
                            else//其他联系人
                            {
                                if (!string.IsNullOrEmpty(xml))
                                {
                                    XElement doc1 = XElement.Parse(xml);//XML对象的创建
                                    IEnumerable<XElement> datas = doc1.Elements();
                                    if (datas != null && datas.Count() > 0)
                                    {
                                        // The n-th XML child fills ContactName n through
                                        // HonorIssuingCompany n. Only bookmarks that exist are
                                        // written, so a template may carry just some of these
                                        // numbered fields.
                                        int i = 1;
                                        foreach (XElement item1 in datas)
                                        {
                                            string ContactName = item1.Attribute("ContactName") != null ? item1.Attribute("ContactName").Value : "";
                                            string ContactMobile = item1.Attribute("ContactMobile") != null ? item1.Attribute("ContactMobile").Value : "";
                                            string ContactTelephone = item1.Attribute("ContactTelephone") != null ? item1.Attribute("ContactTelephone").Value : "";
                                            string ContactMail = item1.Attribute("ContactMail") != null ? item1.Attribute("ContactMail").Value : "";
                                            string ContactJob = item1.Attribute("ContactJob") != null ? item1.Attribute("ContactJob").Value : "";
                                            string HonorDate = item1.Attribute("HonorDate") != null ? item1.Attribute("HonorDate").Value : "";
                                            string HonorName = item1.Attribute("HonorName") != null ? item1.Attribute("HonorName").Value : "";
                                            string HonorIssuingCompany = item1.Attribute("HonorIssuingCompany") != null ? item1.Attribute("HonorIssuingCompany").Value : "";
                                            if (builder.MoveToBookmark("ContactName" + i)) builder.Write(ContactName);
                                            if (builder.MoveToBookmark("ContactMobile" + i)) builder.Write(ContactMobile);
                                            if (builder.MoveToBookmark("ContactTelephone" + i)) builder.Write(ContactTelephone);
                                            if (builder.MoveToBookmark("ContactMail" + i)) builder.Write(ContactMail);
                                            if (builder.MoveToBookmark("ContactJob" + i)) builder.Write(ContactJob);
                                            if (builder.MoveToBookmark("HonorDate" + i)) builder.Write(HonorDate);
                                            if (builder.MoveToBookmark("HonorName" + i)) builder.Write(HonorName);
                                           if (builder.MoveToBookmark("HonorIssuingCompany" + i)) builder.Write(HonorIssuingCompany);
                                            i++;
                                        }
                                    }
                                }
                            }
                            break;
                        case "RelationRmark":
                            // The remark is suppressed when Relation is 3 and written for every
                            // other value.
                            int Relation = PublicFuction.CNullToInt(dt.Rows[0]["Relation"]);
                            if (Relation != 3)
                            {
                                builder.Write(PublicFuction.CNullToStr(dt.Rows[0]["RelationRmark"]));
                            }
                            break;
                        case "ServedSex":
                            // Only code 2 prints 女, and any other value prints 男. ServedJobStatus
                            // below follows the same rule, with 2 giving 离退休.
                            int sex = PublicFuction.CNullToInt(dt.Rows[0][colname]);
                            builder.Write( sex == 2 ? "女" : "男");
                            break;
                        case "ServedJobStatus":
                            int jobstatus = PublicFuction.CNullToInt(dt.Rows[0][colname]);
                            builder.Write(jobstatus == 2 ? "离退休" : "在职");
                            break;
                        case "HasBuiltParty":
                            string hasbuild = PublicFuction.CNullToStr(dt.Rows[0][colname]);
                            builder.Write(hasbuild == "True" ? "是" : "否");
                            break;
                        case "CompanyRange":
                            builder.Write(GetCompanyRangeName(dt.Rows[0][colname])); break;
                        case "Relation":
                            builder.Write(GetRelationName(dt.Rows[0][colname])); break;
                        case "IsFullTime":
                            // The raw cell is compared through ToString, so only the text "1"
                            // prints 是.
                            string isfulltime = dt.Rows[0][colname].ToString();
                            builder.Write(isfulltime == "1" ? "是" : "否");
                            break; 
                        default:
                            builder.Write(PublicFuction.CNullToStr(dt.Rows[0][colname])); break;

                    }
                }
                // The whole document is built before this single save, so a failure in any column
                // sends nothing and reaches the catch below.
                doc.Save(outfile, Aspose.Words.SaveFormat.Doc, Aspose.Words.SaveType.OpenInWord, Response);
            }
            catch (Exception ex)
            {
                (new DBLogger()).LogException("导出word异常", ex);
                Response.Write("<script type='text/javascript'>alert('" + ex.Message + "')</script>");
                Response.End();
            }
        }
        #endregion
        #region 相关单位
        /// <summary>
        /// 相关单位
        /// </summary>
        /// <param name="statusID"></param>
        private void DownTemplateSecond(long statusID)
        {
            // Fills the fixed Wuhan related-unit form from GetCompanyMemberSecond. Unlike
            // DownByTemplate, the template never changes and no tick columns exist.
            string outfile = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";
            DataTable dt = cmBll.GetCompanyMemberSecond(" and B.ID=" + statusID);
            if (!IsOwnRow(dt)) return;

            string template = Server.MapPath("../module/Wuhmemberregister12.doc");
            try
            {
                Aspose.Words.Document doc = new Aspose.Words.Document(template);
                Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(doc);
                foreach (DataColumn item in dt.Columns)
                {
                    string colname = item.ColumnName;
                    if (!builder.MoveToBookmark(colname))
                        continue;
                    switch (colname)
                    {
                        case "ConstructionQuality":
                            builder.Write(GetConstructionQualityName(PublicFuction.CNullToStr(dt.Rows[0][colname]))); break;
                        case "CheckerDate":
                            builder.Write(new DateTimeEx().Format(PublicFuction.CNullToDate(dt.Rows[0][colname]))); break;
                        case "FoundDate":
                            builder.Write(PublicFuction.CNullToDateString(dt.Rows[0][colname])); break;
                        case "OrganizationValid":
                            builder.Write(PublicFuction.CNullToDateString(dt.Rows[0][colname])); break;
                        case "ConstructionQualityDate":
                            builder.Write(PublicFuction.CNullToDateString(dt.Rows[0][colname])); break;
                        case "MemberType":
                            // MemberType codes 1–6 are turned into names by GetMemberTypeName.
                            builder.Write(GetMemberTypeName(dt.Rows[0][colname])); break;
                        case "CompanyRange":
                            builder.Write(GetCompanyRangeName(dt.Rows[0][colname])); break;
                        case "Relation":
                            builder.Write(GetRelationName(dt.Rows[0][colname])); break;
                        default:
                            builder.Write(PublicFuction.CNullToStr(dt.Rows[0][colname])); break;
                    }
                }
                doc.Save(outfile, Aspose.Words.SaveFormat.Doc, Aspose.Words.SaveType.OpenInWord, Response);
            }
            catch (Exception ex)
            {
                (new DBLogger()).LogException("导出word异常", ex);
                Response.Write("<script type='text/javascript'>alert('" + ex.Message + "')</script>");
                Response.End();
            }
        }
        #endregion

        #region 供应商服务项目
        protected string ToChinaDate(string date)
        {
            // Replaces each digit with its Chinese numeral and keeps every other character, so
            // "12-3" becomes "一二-三". Digits are spelled one by one, never as tens, and 0 maps to
            // the first entry.
            string[] chinese = { "Ｏ", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
            StringBuilder sb = new StringBuilder();
            foreach (var item in date)
            {
                if (char.IsNumber(item))
                {
                    sb.Append(chinese[Convert.ToInt32(item.ToString())]);
                }
                else
                {
                    sb.Append(item);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 装配数据
        /// </summary>
        /// <param name="companyMemberID"></param>
        private string GetSuppProject(long companyMemberID)
        {
            // The supplier contacts come from the company-member row itself: the main contact
            // columns first, then the entries of its OtherContact XML.
            System.Data.DataTable dt = cmBll.GetCompanyMemberByID(companyMemberID.ToString());
            int num = 1;
            StringBuilder sb = new StringBuilder();
            if (dt != null && dt.Rows.Count > 0)
            {
                // The first data row comes from the row's own contact columns and is numbered 1.
                // num++ yields the number and then advances, so the XML entries continue from 2.
                sb.AppendFormat(@"<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td></tr>",
                    num++,
                    dt.Rows[0]["ContactOtherJobTitle"],
                    dt.Rows[0]["ContactName"],
                    dt.Rows[0]["ContactMobile"]
                    );

                if (PublicFuction.CNullToStr(dt.Rows[0]["OtherContact"]) != "")
                {
                    // Each child must carry ContactPanyName, ContactName and ContactMobile,
                    // because .Value is read without a null test.
                    XElement doc = XElement.Parse(PublicFuction.CNullToStr(dt.Rows[0]["OtherContact"]));
                    IEnumerable<XElement> datas = doc.Elements();
                    foreach (var item in datas)
                    {
                        sb.AppendFormat(@"<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td></tr>",
                                            num++,
                                            item.Attribute("ContactPanyName").Value,
                                            item.Attribute("ContactName").Value,
                                            item.Attribute("ContactMobile").Value
                                            );
                    }
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// 供应商服务项目下载
        /// </summary>
        /// <param name="companyMemberID"></param>
        private void DownSuppProject(long companyMemberID)
        {
            // Ownership is checked by company member ID before the HTML is built.
            if (!IsOwnRow(cmBll.GetCompanyMemberByID(companyMemberID.ToString()))) return;
            string htmlStr = @"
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

                    <p align=center class=title  style='text-align:center'>服务项目情况表</p>
                    <table width=100% border=1 cellpadding=0 cellspacing=0 bordercolor=#000000 style=border-collapse:collapse>
                    <tr>
                        <th style=width:3%>序号</th>
                        <th style=width:30%>服务的物业公司名称</th>
                        <th style=width:25%>物业联系人姓名</th>
                        <th style=width:25%>签订的年合同金额(万元)</th>
                    </tr>";

            // Rows are appended between the header row in the literal and the closing tags below.
            htmlStr = htmlStr + GetSuppProject(companyMemberID);

            htmlStr = htmlStr + @"</table>
            </div>
            </body>
            </html>
            ";
            new Word().CreateHtmlWord(htmlStr, DateTime.Now.ToString("yyyyMMddHHmmss"));
        }
        #endregion

        #region 绍兴物业
        private void DownRalvarioCompany(long statusID)
        {
            // The template path goes to DownRalvarioTemplate unchanged; no RegisterType rule
            // applies on this path.
            string template = Server.MapPath("../module/RalvarioMemberregister.docx");
            DownRalvarioTemplate(statusID, template);
        }


        private void DownRalvarioTemplate(long statusID, string template)
        {
            // Unlike DownByTemplate, the template is used as given, and OtherContact always
            // renders the supplier-style table whatever RegisterType is.
            string outfile = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";
            DataTable dt = cmBll.GetCompanyMemberByQuery(" and B.ID=" + statusID);
            if (!IsOwnRow(dt)) return;
            try
            {
                Aspose.Words.Document doc = new Aspose.Words.Document(template);
                Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(doc);
                foreach (DataColumn item in dt.Columns)
                {
                    string colname = item.ColumnName;
                    // The if governs the whole switch, so columns without a bookmark are skipped.
                    if (builder.MoveToBookmark(colname))
                        switch (colname)
                        {
                            case "ConstructionQuality":
                                builder.Write(GetConstructionQualityName(PublicFuction.CNullToStr(dt.Rows[0][colname]))); break;
                            case "CheckerDate":
                                builder.Write(new DateTimeEx().Format(PublicFuction.CNullToDate(dt.Rows[0][colname]))); break;
                            case "FoundDate":
                                builder.Write(PublicFuction.CNullToDateString(dt.Rows[0][colname])); break;
                            case "OtherContact":
                                //供应商
                                double Width = builder.CellFormat.Width;
                                // The header row and the main-contact row are always written, even
                                // when OtherContact itself is empty.
                                SetCell(builder, Width * 0.45, true, "2014年提供服务的全部物业公司名称");
                                SetCell(builder, Width * 0.25, true, "物业联系人姓名");
                                SetCell(builder, Width * 0.3, true, "签订的年合同金额(万元)");
                                builder.EndRow();
                                SetCell(builder, Width * 0.45, false, PublicFuction.CNullToStr(dt.Rows[0]["ContactOtherJobTitle"]));
                                SetCell(builder, Width * 0.25, false, PublicFuction.CNullToStr(dt.Rows[0]["ContactName"]));
                                SetCell(builder, Width * 0.3, false, PublicFuction.CNullToStr(dt.Rows[0]["ContactMobile"]));
                                builder.EndRow();
                                string xml = PublicFuction.CNullToStr(dt.Rows[0]["OtherContact"]);
                                if (!string.IsNullOrEmpty(xml))
                                {
                                    XElement doc1 = XElement.Parse(xml);//XML对象的创建
                                    IEnumerable<XElement> datas = doc1.Elements();
                                    if (datas != null && datas.Count()>0)
                                    {
                                        foreach (XElement item1 in datas)
                                        {
                                            string ContactPanyName = item1.Attribute("ContactPanyName") != null ? item1.Attribute("ContactPanyName").Value : "";
                                            string ContactName = item1.Attribute("ContactName") != null ? item1.Attribute("ContactName").Value : "";
                                            string ContactMobile = item1.Attribute("ContactMobile") != null ? item1.Attribute("ContactMobile").Value : "";
                                            SetCell(builder, Width * 0.45, false, ContactPanyName);
                                            SetCell(builder, Width * 0.25, false, ContactName);
                                            SetCell(builder, Width * 0.3, false, ContactMobile);
                                            builder.EndRow();
                                        }
                                    }
                                }
                                SetCell(builder, Width * 0.45, false, "");
                                SetCell(builder, Width * 0.25, false, "");
                                SetCell(builder, Width * 0.3, false, "");
                                break;
                            default:
                                builder.Write(PublicFuction.CNullToStr(dt.Rows[0][colname])); break;
                        }
                }
                doc.Save(outfile, Aspose.Words.SaveFormat.Doc, Aspose.Words.SaveType.OpenInWord, Response);
            }
            catch (Exception ex)
            {
                (new DBLogger()).LogException("导出word异常", ex);
                Response.Write("<script type='text/javascript'>alert('" + ex.Message + "')</script>");
                Response.End();
            }
        }

        private void DownRalvarioHonor(long companyMemberID)
        {
            // Ownership is checked by company member ID, which also keys the honor lookup.
            if (!IsOwnRow(cmBll.GetCompanyMemberByID(companyMemberID.ToString()))) return;
            string htmlStr = @"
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

                    <p align=center class=title  style='text-align:center'>企业荣誉情况表</p>
                    <table width=100% border=1 cellpadding=0 cellspacing=0 bordercolor=#000000 style=border-collapse:collapse>
                    <tr>
                        <th style=width:40%>企业所获荣誉</th>
                        <th style=width:15%>荣誉级别</th>
                        <th style=width:30%>颁证部门</th>
                        <th style=width:15%>时效或颁证日期</th>
                    </tr>";

            htmlStr = htmlStr + GetRalvarioHonor(companyMemberID);

            htmlStr = htmlStr + @"</table>
            </div>
            </body>
            </html>
            ";

            new Word().CreateHtmlWord(htmlStr, DateTime.Now.ToString("yyyyMMddHHmmss"));
        }


        private string GetRalvarioHonor(long companyMemberID)
        {
            // Rows appear in the order GetHonor returns them. Values are inserted unformatted, and
            // DBNull cells print as empty text.
            var dt = bllHonor.GetHonor(companyMemberID);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (DataRow dr in dt.Rows)
            {
                sb.AppendFormat(@"<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td></tr>",
                                           dr["RespectName"],
                                            dr["Degree"],
                                            dr["DepartName"],
                                            dr["OnTime"]
                                           );

            }
            return sb.ToString();
        }


        private void DownRalvarioProject(long companyMemberID)
        {
            // The ownership check uses the company-member lookup, while the rows come from the
            // separate project source keyed by the same ID.
            if (!IsOwnRow(cmBll.GetCompanyMemberByID(companyMemberID.ToString()))) return;
            string htmlStr = @"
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

                    <p align=center class=title  style='text-align:center'>企业项目情况表</p>
                    <table width=100% border=1 cellpadding=0 cellspacing=0 bordercolor=#000000 style=border-collapse:collapse>
                    <tr>
                        <th style=width:25%>项目名称</th>
                        <th style=width:10%>类型</th>
                        <th style=width:10%>区域</th>
                        <th style=width:13%>面积(平方米)</th>
                        <th style=width:15%>小区经理</th>
                        <th style=width:12%>联系电话</th>
                        <th style=width:15%>所获荣誉</th>
                    </tr>";

            htmlStr = htmlStr + GetRalvarioProject(companyMemberID);

            htmlStr = htmlStr + @"</table>
            </div>
            </body>
            </html>
            ";

            new Word().CreateHtmlWord(htmlStr, DateTime.Now.ToString("yyyyMMddHHmmss"));
        }

        private string GetRalvarioProject(long companyMemberID)
        {
            // Seven cells per project, in the header's order: name, type, region, area, manager,
            // phone and honors.
            var dt = bllProject.GetProject(companyMemberID);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (DataRow dr in dt.Rows)
            {
                sb.AppendFormat(@"<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td><td>{5}</td><td>{6}</td></tr>",
                                           dr["ProjectName"],
                                            dr["ProjectType"],
                                            dr["Region"],
                                            dr["Area"],
                                            dr["Manager"],
                                            dr["Telphone"],
                                            dr["Respect"]
                                           );

            }
            return sb.ToString();
        }

        private void DownRalvarioNotice(long statusID)
        {
            // Streams RalvarioMembernotice.docx unchanged under a timestamp name, with the same
            // header sequence as the other fixed-file downloads.
            string template = Server.MapPath("../module/RalvarioMembernotice.docx");
            string outfile = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".docx";
            FileInfo file = new FileInfo(template);
            Response.Clear();
            Response.ClearContent();
            Response.ClearHeaders();
            Response.AddHeader("Content-Disposition", "attachment;filename=" + outfile);
            Response.AddHeader("Content-Length", file.Length.ToString());
            Response.AddHeader("Content-Transfer-Encoding", "binary");

            Response.ContentType = "application/doc";
            Response.ContentEncoding = System.Text.Encoding.GetEncoding("gb2312");
            Response.WriteFile(file.FullName);
            Response.Flush();
            Response.End();
        }
        #endregion

        #region 浙江协会
        /// <summary>
        /// 浙江物业企业资质评级下载
        /// </summary>
        private void HzDownStarRating(long statusID)
        {
            // Fills the star-rating form from three lookups on the assessment ID: the main row,
            // which IsOwnRow checks, and two honor lists fetched with flags 1 and 2.
            string template = Server.MapPath("../module/memberstarratingSRR.doc");
            string outfile = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";
            string companyMemberID = Request["companyMemberID"];
            DataTable dataSource = null;
            DataTable dataSourceP = null;
            DataTable dataSourceC = null;
            // The constructor argument names the table the assessment data comes from, as a text
            // parameter.
            var resourceActivityWebResourceStarRating = new RegisterManager.Activity.WebResourceStarRating("Register_WebResourceActivity_LevelAssessment");
            dataSource = resourceActivityWebResourceStarRating.GetInfoByResourceActivityIDNew(statusID.ToString());
            if (!IsOwnRow(dataSource)) return;
            dataSourceP = resourceActivityWebResourceStarRating.GetStarRating_HonorByLevelAssessmentID(statusID.ToString(), 1);
            dataSourceC = resourceActivityWebResourceStarRating.GetStarRating_HonorByLevelAssessmentID(statusID.ToString(), 2);
            try
            {
                Aspose.Words.Document doc = new Aspose.Words.Document(template);
                Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(doc);
                foreach (DataColumn item in dataSource.Columns)
                {
                    string colname = item.ColumnName;
                    // Five long column names are written to shorter bookmark names. These moves
                    // are not checked, so the template must contain each of those bookmarks.
                    if (colname == "ParticipateInResearchAndStudyActivitiesNum") //组织会员单位开展学习交流活动的情况
                    {
                        builder.MoveToBookmark( "ActivitiesNum");
                        builder.Write(PublicFuction.CNullToStr(dataSource.Rows[0][colname]));
                    }
                    else if (colname == "ParticipateInVocationalEducationAndTrainingNum")//参加职业教育培训人员情况 总人数
                    {
                        builder.MoveToBookmark( "TrainingNum");
                        builder.Write(PublicFuction.CNullToStr(dataSource.Rows[0][colname]));
                    }
                    else if (colname == "ParticipateInVocationalEducationAndTrainingRate")//参加职业教育培训人员情况  占比
                    {
                        builder.MoveToBookmark( "TrainingRate");
                        builder.Write(PublicFuction.CNullToStr(dataSource.Rows[0][colname]));
                    }
                    else if (colname == "PropertyProjectManagementProjectLeaderNum")//物业管理项目负责人取证情况  总人数
                    {
                        builder.MoveToBookmark( "ProjectManagementProjectLeaderNum");
                        builder.Write(PublicFuction.CNullToStr(dataSource.Rows[0][colname]));
                    }
                    else if (colname == "PropertyProjectManagementProjectLeaderRate")//物业管理项目负责人取证情况  占比
                    {
                        builder.MoveToBookmark( "ProjectLeaderRate");
                        builder.Write(PublicFuction.CNullToStr(dataSource.Rows[0][colname]));
                    }
                    else
                    {
                        // Every other column is written only where a bookmark of the same name
                        // exists.
                        if (!builder.MoveToBookmark(colname))
                        continue;
                        builder.Write(PublicFuction.CNullToStr(dataSource.Rows[0][colname]));
                    }
                         
                }
                // Each honor list fills at most twelve numbered slots, and later rows are skipped;
                // with 15 rows, the last three are dropped. Rows fetched with flag 1 go to the _C
                // bookmarks and rows with flag 2 to the _P bookmarks.
                int i = 1;
                foreach (DataRow item in dataSourceP.Rows)
                {
                    if (i > 12)
                    {
                        continue;
                    }
                    
                        builder.MoveToBookmark( "HonorLevel_C" + i);
                        builder.Write(PublicFuction.CNullToStr(item["HonorLevel"]));
                   
                        builder.MoveToBookmark( "HonorName_C" + i);
                        builder.Write(PublicFuction.CNullToStr(item["HonorName"]));
                
                        builder.MoveToBookmark( "HonorAwardingCompany_C" + i);
                        builder.Write(PublicFuction.CNullToStr(item["HonorAwardingCompany"]));
                    i++;
                }
                // The counter is reset so the second list also starts at slot 1.
                i = 1;
                foreach (DataRow item in dataSourceC.Rows)
                {
                    if (i > 12)
                    {
                        continue;
                    }
                     
                        builder.MoveToBookmark( "HonorLevel_P" + i);
                        builder.Write(PublicFuction.CNullToStr(item["HonorLevel"]));
                   
                        builder.MoveToBookmark( "HonorName_P" + i);
                        builder.Write(PublicFuction.CNullToStr(item["HonorName"]));
                 
                        builder.MoveToBookmark( "HonorAwardingCompany_P" + i);
                        builder.Write(PublicFuction.CNullToStr(item["HonorAwardingCompany"]));
                    i++;
                }
                doc.Save(outfile, Aspose.Words.SaveFormat.Doc, Aspose.Words.SaveType.OpenInWord, Response);
            }
            catch (Exception ex)
            {
                (new DBLogger()).LogException("导出word异常", ex);
                Response.Write("<script type='text/javascript'>alert('" + ex.Message + "')</script>");
                Response.End();
            }

        }
        /// <summary>
        /// 物业服务企业第三方机构信息情况表下载
        /// </summary>
        /// <param name="statusID"></param>
        private void HzDownThirdPartyInfo(long statusID)
        {
            // Every column goes through the switch, so the XML columns are handled even when the
            // template lacks a bookmark of their own name.
            string template = Server.MapPath("../module/memberthirdpartyinfoHz.doc");
            string outfile = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";
            RegisterManager.CompanyMember.CompanyThirdParty thirdParty = new RegisterManager.CompanyMember.CompanyThirdParty();
            DataTable dtSource = thirdParty.GetThirdPartyByID(statusID.ToString());
            if (!IsOwnRow(dtSource)) return;
            try
            {
                Aspose.Words.Document doc = new Aspose.Words.Document(template);
                Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(doc);
                foreach (DataColumn item in dtSource.Columns)
                {
                    string colname = item.ColumnName;
                    switch (colname)
                    {
                        case "RegionContent":
                            // In the RegionContent XML, the n-th child fills RegionProvince n
                            // through RegionStreet n. An entry with no matching bookmarks writes
                            // nothing.
                            string RegionContentxml = PublicFuction.CNullToStr(dtSource.Rows[0]["RegionContent"]);
                            if (!string.IsNullOrEmpty(RegionContentxml))
                            {
                                XElement root = XElement.Parse(RegionContentxml);//XML对象的创建
                                IEnumerable<XElement> datas = root.Elements();
                                if (datas != null && datas.Count()>0)
                                {
                                    int i = 1;
                                    if (i <= 10)
                                    foreach (XElement item1 in datas)
                                    {
                                        string StrProvince = item1.Attribute("RegionProvince") != null ? item1.Attribute("RegionProvince").Value : "";
                                        string StrCity = item1.Attribute("RegionCity") != null ? item1.Attribute("RegionCity").Value : "";
                                        string StrDistrict = item1.Attribute("RegionDistrict") != null ? item1.Attribute("RegionDistrict").Value : "";
                                        string StrStreet = item1.Attribute("RegionStreet") != null ?item1.Attribute("RegionStreet").Value : "";

                                        if (builder.MoveToBookmark("RegionProvince" + i)) builder.Write(StrProvince);
                                        if (builder.MoveToBookmark("RegionCity" + i)) builder.Write(StrCity);
                                        if (builder.MoveToBookmark("RegionDistrict" + i)) builder.Write(StrDistrict);
                                        if (builder.MoveToBookmark("RegionStreet" + i)) builder.Write(StrStreet);
                                        i++;
                                    }
                                }
                            }
                            break;
                        case "MainAchievements":
                            // In the MainAchievements XML, the n-th child fills ServiceType n
                            // through ServiceDescription n, and the description passes through
                            // StrToHtml first.
                            string HonorInfoxml = PublicFuction.CNullToStr(dtSource.Rows[0]["MainAchievements"]);
                            if (!string.IsNullOrEmpty(HonorInfoxml))
                            {
                                XElement root1 = XElement.Parse(HonorInfoxml);//XML对象的创建
                                IEnumerable<XElement> datas1 = root1.Elements();
                                if (datas1 != null && datas1.Count() > 0)
                                {
                                    int i = 1;
                                    if (i <= 10)
                                    foreach (XElement item1 in datas1)
                                    {
                                        string ServiceType = item1.Attribute("ServiceType") != null ? item1.Attribute("ServiceType").Value : "";
                                        string ServiceProject = item1.Attribute("ServiceProject") != null ? item1.Attribute("ServiceProject").Value : "";
                                        string ServiceDate = item1.Attribute("ServiceDate") != null ? item1.Attribute("ServiceDate").Value : "";
                                        string ServiceDescription = item1.Attribute("ServiceDescription") != null ? COSystemLib.Base.PublicFunction.StrToHtml(item1.Attribute("ServiceDescription").Value) : "";

                                        if (builder.MoveToBookmark("ServiceType" + i)) builder.Write(ServiceType);
                                        if (builder.MoveToBookmark("ServiceProject" + i)) builder.Write(ServiceProject);
                                        if (builder.MoveToBookmark("ServiceDate" + i)) builder.Write(ServiceDate);
                                        if (builder.MoveToBookmark("ServiceDescription" + i)) builder.Write(ServiceDescription);
                                        i++;
                                    }
                                }
                            }
                            break; 
                        case "FoundDate":
                        case "FillingDate":
                            // The two date columns move to their bookmarks without testing the
                            // result, so the template must contain both.
                            builder.MoveToBookmark(colname);
                            builder.Write(PublicFuction.CNullToDateString(dtSource.Rows[0][colname]));
                            break;
                        default:
                            // Here continue moves on to the next column when no bookmark exists.
                            if (!builder.MoveToBookmark(colname))
                        continue;
                        builder.Write(PublicFuction.CNullToStr(dtSource.Rows[0][colname]));
                            break;
                          
                    }
                }
                doc.Save(outfile, Aspose.Words.SaveFormat.Doc, Aspose.Words.SaveType.OpenInWord, Response);
            }
            catch (Exception ex)
            {
                (new DBLogger()).LogException("导出word异常", ex);
                Response.Write("<script type='text/javascript'>alert('" + ex.Message + "')</script>");
                Response.End();
            }

        }
        /// <summary>
        /// 物业服务企业第三方机构业务开展情况表下载
        /// </summary>
        /// <param name="statusID"></param>
        private void HzDownThirdPartyBusiness(long statusID)
        {
            // Fills the business form from one row keyed by the status ID. Only the two entrust
            // dates get date formatting.
            string template = Server.MapPath("../module/memberthirdpartybusinessHz.doc");
            string outfile = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";
            RegisterManager.CompanyMember.CompanyThirdParty thirdParty = new RegisterManager.CompanyMember.CompanyThirdParty();
            DataTable dtSource = thirdParty.GetThirdPartyBusinessByID(statusID.ToString());
            if (!IsOwnRow(dtSource)) return;
            try
            {
                Aspose.Words.Document doc = new Aspose.Words.Document(template);
                Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(doc);
                foreach (DataColumn item in dtSource.Columns)
                {
                    string colname = item.ColumnName;
                    if (builder.MoveToBookmark(colname))
                        switch (colname)
                        {
                            // The second move to the same bookmark repeats the one already made by
                            // the if above.
                            case "EntrustStartDate":
                                builder.MoveToBookmark(colname);
                                builder.Write(PublicFuction.CNullToDateString(dtSource.Rows[0][colname])); break;
                            case "EntrustEndDate":
                                builder.MoveToBookmark(colname);
                                builder.Write(PublicFuction.CNullToDateString(dtSource.Rows[0][colname])); break;
                            default:
                                builder.Write(PublicFuction.CNullToStr(dtSource.Rows[0][colname])); break;
                        }
                }
                doc.Save(outfile, Aspose.Words.SaveFormat.Doc, Aspose.Words.SaveType.OpenInWord, Response);
            }
            catch (Exception ex)
            {
                (new DBLogger()).LogException("导出word异常", ex);
                Response.Write("<script type='text/javascript'>alert('" + ex.Message + "')</script>");
                Response.End();
            }

        }

        #endregion
        private static void SetCell(Aspose.Words.DocumentBuilder builder, double width, bool Bold, string value)
        {
            // Inserts a cell at the builder's position and then sets its formatting before
            // writing. Builder formatting carries over between calls, so every call resets
            // borders, alignment, bold, width and merge, and one cell's style does not leak into
            // the next.
            builder.InsertCell();
            builder.CellFormat.Borders.Color = System.Drawing.Color.Black;
            builder.CellFormat.Borders.LineStyle = Aspose.Words.LineStyle.Single;
            builder.ParagraphFormat.Alignment = Aspose.Words.ParagraphAlignment.Center;
            builder.Bold = Bold;
            builder.CellFormat.Width = width;
            builder.CellFormat.VerticalMerge = Aspose.Words.Tables.CellMerge.None;
            builder.Write(value);
        }

        /// <summary>
        /// 质量保证体系
        /// </summary>
        public string GetConstructionQualityName(string value)
        {
            // Looks the stored code up in a system parameter list identified by a fixed key, and
            // returns its display name.
            return new COSystemLib.Ado.SystemParamValue().getParamValueName("10400568", value);
        }

        /// <summary>
        /// 会员类型
        /// </summary>
        public string GetMemberTypeName(object memberType)
        {
            // Codes 1–6 map to names. Null and any other code give 非会员单位, the same as code 1.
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
        /// 范围 1是2否
        /// </summary>
        public string GetCompanyRangeName(object Type)
        {
            // Only the text "1" gives 是; null and every other value give 否.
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
        /// 关系类型:1隶属2合作3无关系
        /// </summary>
        public string GetRelationName(object Type)
        {
            // "1" and "2" name the relation, and every other value, including null, gives 无关系.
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

        public class DateTimeEx
        {
            /// <summary>
            /// Digit glyphs indexed by value, so chinese[7] is 七.
            /// </summary>
            private string[] chinese = new string[] { "〇", "一", "二", "三", "四", "五", "六", "七", "八", "九" };

            /// <summary>
            /// The tens character used by Num2Chinese for two-digit numbers.
            /// </summary>
            private string seperator = "十";

            private string[] ydm = new string[] { "年", "月", "日" };

            public string Format(DateTime date)
            {
                // The four-digit year is always spelled digit by digit, while month and day follow
                // the tens rule of Num2Chinese; month 12 gives 十二月 and day 5 gives 五日.
                string result = string.Empty;
                string StrYear, StrMonth, StrDay;
                StrYear = date.Year.ToString();
                StrMonth = date.Month.ToString();
                StrDay = date.Day.ToString();

                result = Num2Chinese(StrYear);
                result = result + "年" + Num2Chinese(StrMonth);

                result = result + "月" + Num2Chinese(StrDay) + "日";

                return result;
            }

            private string Num2Chinese(string s)
            {
                // Two-digit numbers use tens: "10" gives 十, "1x" gives 十x (12 gives 十二), "x0"
                // gives x十 (20 gives 二十), and anything else gives x十y (31 gives 三十一). Any other
                // length is spelled digit by digit.
                if (s.Length == 2)
                {
                    if (s[0].Equals('1'))
                    {
                        if (s[1].Equals('0'))
                        {
                            return seperator;
                        }
                        else
                            return seperator + chinese[int.Parse(s[1].ToString())];
                    }
                    else if (s[1].Equals('0'))
                    {
                        return chinese[int.Parse(s[0].ToString())] + seperator;
                    }
                    else
                        return chinese[int.Parse(s[0].ToString())] + seperator + chinese[int.Parse(s[1].ToString())];

                }
                else
                    return Num2Char(s);
            }

            private string Num2Char(string s)
            {
                // Spells each digit separately, so "7" gives 七 and "3047" gives 三〇四七. A non-digit
                // character makes int.Parse throw.
                int i = s.Length;
                string result = string.Empty;
                for (int j = 0; j < i; j++)
                {
                    result += chinese[int.Parse(s[j].ToString())];
                }
                return result;
            }
        }
    }
}
