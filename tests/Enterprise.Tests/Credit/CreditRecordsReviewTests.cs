/*
 * Exercises the declaration item pages and the review page by reading each page's HTML and script,
 * pulling out the arguments the browser would pass, and calling the same AjaxPro methods through
 * member.Ajax with them. Declaration rows are inserted straight into the database; the member then
 * saves an award item and a misconduct item with an uploaded attachment, and the test checks the
 * recomputed self-score, reopening, download and removal of the file. It then checks that IDs
 * placed in the address or arguments neither switch the session to another member nor to a
 * back-office reviewer: another member's save is refused, and review calls from the member's
 * session leave status and scores unchanged.
 */
using System;
using System.Text.RegularExpressions;
using System.Data;
using System.Net.Http;
using System.Text;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>
    /// Award and misconduct items of a declaration (CreditManage/ExcellentInfo, NegativeInfo) and the city and province review
    /// (CreditManage/CompanyInfoAuditDetail), through the pages' AjaxPro methods.
    /// </summary>
    [Collection("Site")]
    public class CreditRecordsReviewTests
    {
        /// <summary>
        /// One fixture for the whole Site collection; tests stay apart by member name.
        /// </summary>
        private readonly SiteFixture _site;

        public CreditRecordsReviewTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Page addresses take their IDs as Base64 of the UTF-8 text, then escaped for the query
        /// string because Base64 may contain '+', '/' and '='.
        /// </summary>
        private static string B64(string s)
        {
            return Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(s)));
        }

        /// <summary>
        /// AjaxPro methods are addressed by full class name; this adds the CreditManage namespace
        /// so callers pass only the page class.
        /// </summary>
        private static string Ajax(CreditSite member, string type, string method, object args)
        {
            return member.Ajax("RalleDex.SelraTra.CreditManage." + type, method, args);
        }

        [Fact]
        public void MemberEntersItems_CityReviewTakesBackOfficeLogin()
        {
            CreditSite member = new CreditSite(_site, "zjrecord1");
            // The declaration row hangs off a resource activity row; both IDs come back from
            // SCOPE_IDENTITY as the identities just inserted.
            string activityId = member.Scalar("INSERT INTO Register_WebResourceActivity (MemberID,Status) VALUES (@p0,2); SELECT SCOPE_IDENTITY()", member.MemberID).ToString();
            string developId = member.Scalar(@"INSERT INTO Register_CompanyDeveloperInfo (MemberID,WebResourceActivityID,CompanyName,YearCapital,Status,ProjectNum,ProjectArea)
                VALUES (@p0,@p1,N'云栖物业',3000,0,1,2500000); SELECT SCOPE_IDENTITY()", member.MemberID, activityId).ToString();
            // One integral type, code 0101 under parent 01 worth 3 points, feeds both the type
            // dropdown and GetScore.
            member.Scalar("INSERT INTO Register_TypeValue_Integral (TypeCode,ParentTypeCode,TypeName,TypeValue) VALUES ('0101','01',N'市级荣誉',3)");

            // 会员填优良信息：新增行选类别（GetIntegralID 给出分值类型）、分值类型（GetScore 给出分值），保存后重算自评分（基础 31 分 + 3）
            string page = member.Get("SelraTra/CreditManage/ExcellentInfo.aspx?developId=" + B64(developId) + "&UserID=" + B64(member.MemberID));
            Assert.Contains("市级荣誉-0101", page);
            // Finds the GetIntegralID call in the page script before invoking the method directly
            // with arguments of the same shape.
            PageForm.Script(page, "page\\.GetIntegralID\\(s\\.value, s\\.id\\.split\\(\"_\"\\)\\[1\\], String\\(n\\)\\)");
            Assert.Contains("<option value='0101'>市级荣誉</option>", Ajax(member, "ExcellentInfo", "GetIntegralID", new { IntegralType = "01", indexrow = "1000", Type = "1" }));
            PageForm.Script(page, "page\\.GetScore\\(s\\.value\\)");
            Assert.Equal("{\"value\":\"3\",\"error\":null}", Ajax(member, "ExcellentInfo", "GetScore", new { TypeCode = "0101" }));
            // Captures the four literals the page passes to SaveInfo: declaration ID, check type,
            // user ID and jump type, with type fixed at 1 by the pattern.
            Match call = PageForm.Script(page, "page\\.SaveInfo\\(f\\.join\\(\"\\|\"\\), \"(\\d+)\", \"1\", \"([^\"]*)\", \"(\\d+)\", \"([^\"]*)\"\\)");
            // SaveString joins field=value pairs with '|', every key prefixed by the row prefix
            // type1_1000_; the Remark is %u-escaped as JavaScript escape writes it and is stored
            // unescaped, as the Remark check shows.
            string save = Ajax(member, "ExcellentInfo", "SaveInfo", new
            {
                SaveString = "type1_1000_Type=01|type1_1000_DetailType=01|type1_1000_IntegralType=01|type1_1000_IntegralID=0101|type1_1000_Remark=%u5E02%u4F18%u79C0|type1_1000_NegativeScore=3",
                DevelopID = call.Groups[1].Value, type = "1", CheckType = call.Groups[2].Value, UserID = call.Groups[3].Value, jumpType = call.Groups[4].Value
            });
            Assert.Contains("100", save);
            Assert.Equal(34m, Convert.ToDecimal(member.Scalar("SELECT CompanyScore FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId)));
            Assert.Equal("市优秀", member.Scalar("SELECT Remark FROM Register_NegativeInfo WHERE DevelopID=@p0 AND Type=1", developId));
            // 重开的行：分值类型按原样存的代码 0101 选中
            string reopened = member.Get("SelraTra/CreditManage/ExcellentInfo.aspx?developId=" + B64(developId) + "&UserID=" + B64(member.MemberID));
            Assert.Contains("<option value='0101'>市级荣誉</option>", reopened);
            // The reopened page's script sets the row's IntegralID select to the stored code 0101.
            Assert.Contains("_IntegralID\").value='0101'", reopened);

            // 不良行为（NegativeInfo 页面用同一保存方法，type 10）：新增的行取新附件组，填写后保存，自评扣 2 分
            string negative = "SelraTra/CreditManage/NegativeInfo.aspx?developId=" + B64(developId) + "&UserID=" + B64(member.MemberID);
            page = member.Get(negative);
            PageForm.Script(page, "onclick=\"addRow11\\(LessonTable,1\\);\"");
            PageForm.Script(page, "src=\"CreditItems\\.js\"");
            // The add-row function is matched through its uploadFile call to the hidden Type and
            // DetailType inputs; the groups give those field names and the values 00 and 0
            // followed by the row number, reused in the save string below.
            Match added = PageForm.Script(page, "function addRow11\\(t, n\\)[\\s\\S]+?page\\.uploadFile\\(\\)[\\s\\S]+?id='\" \\+ p \\+ \"(Type)' value='(00)'[\\s\\S]+?id='\" \\+ p \\+ \"(DetailType)' value='0\" \\+ n");
            // uploadFile answers with a new attachment group number in the value field of the
            // AjaxPro reply.
            string group = Regex.Match(Ajax(member, "ExcellentInfo", "uploadFile", new { }), "\"value\":\"(\\d+)\"").Groups[1].Value;
            // 行的上传按钮（CreditItems.js 的 ns_swfupload）：选的文件随组号交上传处，存入行的附件组
            PageForm.Script(page, "new ns_swfupload\\(\\{ ID: \"BtnUpLoad\" \\+ n \\+ \"_\" \\+ i, UploadProgress: \"fsUploadProgress\" \\+ n \\+ \"_\" \\+ i, FileID: file \\}\\)");
            // From CreditItems.js the pattern takes the form field that carries the group
            // (FileID), the field name of the file, and the POST target of the upload.
            Match upload = PageForm.Script(member.Get("SelraTra/CreditManage/CreditItems.js"), "d\\.append\\(\"(FileID)\", o\\.FileID\\);[\\s\\S]+?d\\.append\\(\"(\\w+)\", f\\)[\\s\\S]+?x\\.open\\(\"POST\", \"([^\"]+)\"");
            using (MultipartFormDataContent files = new MultipartFormDataContent())
            {
                files.Add(new StringContent(group), upload.Groups[1].Value);
                files.Add(new ByteArrayContent(Encoding.ASCII.GetBytes("%PDF-1.4")), upload.Groups[2].Value, "complaint.pdf");
                // The upload target is relative, so it is resolved against the NegativeInfo page
                // address as the browser would do.
                Uri endpoint = new Uri(new Uri(member.Client.BaseAddress, negative), upload.Groups[3].Value);
                Assert.Contains("\"Code\":100", member.Client.PostAsync(endpoint, files).Result.Content.ReadAsStringAsync().Result);
            }
            // Same SaveInfo call on the misconduct page, with type 10 captured from the page
            // itself.
            call = PageForm.Script(page, "page\\.SaveInfo\\(f\\.join\\(\"\\|\"\\), \"(\\d+)\", \"(10)\", \"([^\"]*)\", \"(\\d+)\", \"([^\"]*)\"\\)");
            Assert.Contains("100", Ajax(member, "ExcellentInfo", "SaveInfo", new
            {
                SaveString = "type1_1000_" + added.Groups[1].Value + "=" + added.Groups[2].Value + "|type1_1000_" + added.Groups[3].Value + "=01|type1_1000_Remark=" + Uri.EscapeDataString("业主投诉")
                    + "|type1_1000_FileID=" + group + "|type1_1000_NegativeScore=2",
                DevelopID = call.Groups[1].Value, type = call.Groups[2].Value, CheckType = call.Groups[3].Value, UserID = call.Groups[4].Value, jumpType = call.Groups[5].Value
            }));
            Assert.Equal(32m, Convert.ToDecimal(member.Scalar("SELECT CompanyScore FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId)));
            // This row's ID is needed later for the review's paramsNeg.
            string negId = member.Scalar("SELECT ID FROM Register_NegativeInfo WHERE DevelopID=@p0 AND Type=0 AND DetailType=1 AND FileID=@p1", developId, group).ToString();
            // 组内有上传的文件；重开时行列出它，上传按钮用行的附件组
            Assert.Equal("complaint.pdf", member.Scalar("SELECT FileName FROM System_File WHERE FileID=@p0", group));
            string reopenedNegative = member.Get(negative);
            Assert.Contains("complaint.pdf", reopenedNegative);
            string fileLink = PageForm.Script(reopenedNegative, "<a href='/(SystemManager/system/downFile\\.aspx\\?ID=[^']+)' target='_blank'>complaint\\.pdf</a>").Groups[1].Value;
            // The header stays on the member's client for every later request in this test.
            member.Client.DefaultRequestHeaders.Add("User-Agent", "Mozilla/5.0");
            // The download returns exactly the eight bytes uploaded earlier.
            Assert.Equal("%PDF-1.4", member.Get(fileLink));
            Assert.Contains("FileID: " + group + ", Encrypt: false });", reopenedNegative);
            // 删除 beside the file (class delFile, handled by CreditItems.js) opens downFile.aspx?Action=del in a hidden frame: the file
            // leaves the group, and the answer hands the page (parent._File.Reload) the group's list without it
            string fileId = PageForm.Script(reopenedNegative, "<a href='javascript:void\\(0\\);' class='delFile' data-id='(\\d+)'>删除</a>").Groups[1].Value;
            string items = member.Get("SelraTra/CreditManage/CreditItems.js");
            // Reload inserts the unescaped HTML after the list element and then removes the old
            // element, so an empty string leaves no list behind.
            PageForm.Script(items, "Reload: function \\(iHTML\\) \\{[\\s\\S]+?l\\.insertAdjacentHTML\\(\"afterend\", unescape\\(iHTML\\)\\);\\s+l\\.parentNode\\.removeChild\\(l\\);");
            // The delete address prefix comes from the delFile click handler; the file's data-id
            // is appended and resolved against the page address.
            string del = PageForm.Script(items, "e\\.target\\.className != 'delFile'[\\s\\S]+?frame\\.src = \"([^\"]+)\" \\+ e\\.target\\.getAttribute\\(\"data-id\"\\)").Groups[1].Value;
            string deleted = member.Get(new Uri(new Uri(member.Client.BaseAddress, negative), del + fileId).ToString());
            // Carriage returns are stripped so the match holds whatever line endings the server
            // writes; iHTML is empty because the group's only file was deleted.
            Assert.Contains("var iHTML=\"\";\nif(typeof(parent._File)==\"object\")parent._File.Reload(iHTML);", deleted.Replace("\r", ""));
            Assert.Equal(0, Convert.ToInt32(member.Scalar("SELECT COUNT(*) FROM System_File WHERE FileID=@p0", group)));
            Assert.DoesNotContain("complaint.pdf", member.Get(negative));
            // 地址中带别的会员的 ID，页面仍是本会员的，本会话也不会换成那个会员
            CreditSite other = new CreditSite(_site, "zjrecord2");
            // The hidden UserID keeps the logged-in member's ID even though the address names the
            // other member.
            Assert.Contains("id=\"UserID\" value=\"" + member.MemberID + "\"", member.Get("SelraTra/CreditManage/NegativeInfo.aspx?developId=" + B64(developId) + "&UserID=" + B64(other.MemberID)));
            // 别的会员带这份申报的编号保存优良信息，申报的记录不变
            Assert.Contains("无权操作该记录", Ajax(other, "ExcellentInfo", "SaveInfo", new
            {
                SaveString = "type1_1000_Type=01|type1_1000_DetailType=01|type1_1000_Remark=%u522B%u5BB6", DevelopID = developId, type = "1", CheckType = "", UserID = member.MemberID, jumpType = ""
            }));
            Assert.Equal("市优秀", member.Scalar("SELECT Remark FROM Register_NegativeInfo WHERE DevelopID=@p0 AND Type=1", developId));

            // 市级审核员（区县已通过）的审核页：核减不良扣分为 1 分并通过、省级确认的提交
            member.Scalar("UPDATE Register_CompanyDeveloperInfo SET Status=3 WHERE ID=@p0", developId);
            // The reviewer exists only as System_Users and role rows; nothing here logs a
            // back-office session in as that user.
            string reviewer = member.Scalar("INSERT INTO System_Users (UserName,AreaCode) VALUES (N'杭州市审核员','3301'); SELECT SCOPE_IDENTITY()").ToString();
            string role = member.Scalar("INSERT INTO System_Roles (RoleName) VALUES (N'市级审核员'); SELECT SCOPE_IDENTITY()").ToString();
            member.Scalar("INSERT INTO System_RoleUser (RoleID,UserID) VALUES (@p0,@p1)", role, reviewer);
            string auditPage = member.Get("SelraTra/CreditManage/CompanyInfoAuditDetail.aspx?developId=" + B64(developId) + "&type=" + B64("finalCheck") + "&UserID=" + B64(reviewer) + "&jumptype=web");
            Assert.Contains("云栖物业", auditPage);
            // 地址中的审核员不会成为会员这一会话的后台登录
            Assert.Contains("id=\"UserID\" value=\"\"", member.Get("SelraTra/CreditManage/ExcellentInfo.aspx?developId=" + B64(developId) + "&jumptype=web"));
            // Captures the declaration ID, type and user ID the page passes to SaveInfo; s and r
            // are the page's status and remark variables.
            Match audit = PageForm.Script(auditPage, "page\\.SaveInfo\\(escape\\(bas\\.join\\(\"\\|\"\\)\\), neg\\.join\\(\"\\|\"\\), \"(\\d+)\", \"(\\w+)\", s, \"(\\d+)\", r\\)");
            Assert.Contains("<option value=\"5\">市级审核通过</option>", auditPage);
            // 复审得分：不良行为行的 ID 与其审核得分（页面写出的值，核减为 1）
            Assert.Contains("id='type6_0_ID'", auditPage);
            // 审核与确认取后台登录的审核员：会员这一会话带着审核员的编号提交，申报的状态与得分都不变
            Assert.Contains("登陆失效", Ajax(member, "CompanyInfoAuditDetail", "SaveInfo", new
            {
                paramsBas = "FinalCompanyInfoScore=5", paramsNeg = "type6_0_ID=" + negId + "|type6_0_SecondAuditScore=1",
                DevelopID = audit.Groups[1].Value, Type = audit.Groups[2].Value, status = "5", UserID = audit.Groups[3].Value, remark = ""
            }));
            Match confirm = PageForm.Script(auditPage, "page\\.ProvinceConfirm\\(\"(\\d+)\", \"(\\d+)\", document\\.getElementById\\(\"remark\"\\)\\.value\\)");
            Assert.Contains("登陆失效", Ajax(member, "CompanyInfoAuditDetail", "ProvinceConfirm", new { DevelopID = confirm.Groups[1].Value, UserID = confirm.Groups[2].Value, remark = "" }));
            // Status still 3 and both scores DBNull show neither refused call wrote anything.
            DataRow row = member.Row("SELECT Status,FinalCompanyInfoScore FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId);
            Assert.Equal(3, Convert.ToInt32(row["Status"]));
            Assert.Equal(DBNull.Value, row["FinalCompanyInfoScore"]);
            Assert.Equal(DBNull.Value, member.Scalar("SELECT SecondAuditScore FROM Register_NegativeInfo WHERE ID=@p0", negId));
        }
    }
}
