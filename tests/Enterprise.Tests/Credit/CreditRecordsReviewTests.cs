using System;
using System.Data;
using System.Net.Http;
using System.Text;
using Enterprise.Tests.Site;
using Newtonsoft.Json;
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
        private readonly SiteFixture _site;

        public CreditRecordsReviewTests(SiteFixture site)
        {
            _site = site;
        }

        private static string B64(string s)
        {
            return Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(s)));
        }

        private static string Ajax(CreditSite member, string type, string method, object args)
        {
            HttpRequestMessage call = new HttpRequestMessage(HttpMethod.Post, "ajaxpro/RalleDex.SelraTra.CreditManage." + type + ",SelraTra.ashx")
            {
                Content = new StringContent(JsonConvert.SerializeObject(args))
            };
            call.Headers.Add("X-AjaxPro-Method", method);
            using (HttpResponseMessage r = member.Client.SendAsync(call).Result)
            {
                // 方法返回 escape() 过的文字（%uXXXX）
                string text = System.Text.RegularExpressions.Regex.Replace(r.Content.ReadAsStringAsync().Result, "%u([0-9A-Fa-f]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
                return Uri.UnescapeDataString(text);
            }
        }

        [Fact]
        public void MemberEntersItems_CityScoresAndProvinceConfirms()
        {
            CreditSite member = new CreditSite(_site, "zjrecord1");
            string activityId = member.Scalar("INSERT INTO Register_WebResourceActivity (MemberID,Status) VALUES (@p0,2); SELECT SCOPE_IDENTITY()", member.MemberID).ToString();
            string developId = member.Scalar(@"INSERT INTO Register_CompanyDeveloperInfo (MemberID,WebResourceActivityID,CompanyName,YearCapital,Status,ProjectNum,ProjectArea)
                VALUES (@p0,@p1,N'云栖物业',3000,0,1,2500000); SELECT SCOPE_IDENTITY()", member.MemberID, activityId).ToString();
            member.Scalar("INSERT INTO Register_TypeValue_Integral (TypeCode,ParentTypeCode,TypeName,TypeValue) VALUES ('0101','01',N'市级荣誉',3)");

            // 会员填优良信息：页面列出分值类型，取分值，保存后重算自评分（基础 31 分 + 3）
            string page = member.Get("SelraTra/CreditManage/ExcellentInfo.aspx?developId=" + B64(developId) + "&UserID=" + B64(member.MemberID));
            Assert.Contains("市级荣誉-0101", page);
            Assert.Contains("3", Ajax(member, "ExcellentInfo", "GetScore", new { TypeCode = "0101" }));
            Assert.Contains("市级荣誉", Ajax(member, "ExcellentInfo", "GetIntegralID", new { IntegralType = "01", indexrow = "0", Type = "1" }));
            string save = Ajax(member, "ExcellentInfo", "SaveInfo", new
            {
                SaveString = "type1_0_Type=1|type1_0_DetailType=1|type1_0_IntegralType=01|type1_0_IntegralID=0101|type1_0_Remark=" + Uri.EscapeDataString("市优秀物业") + "|type1_0_NegativeScore=3",
                DevelopID = developId, type = "1", CheckType = "", UserID = member.MemberID, jumpType = ""
            });
            Assert.Contains("100", save);
            Assert.Equal(34m, Convert.ToDecimal(member.Scalar("SELECT CompanyScore FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId)));

            // 不良行为（NegativeInfo 页面用同一保存方法，type 10）：自评扣 2 分
            Assert.Contains("LessonTable8", member.Get("SelraTra/CreditManage/NegativeInfo.aspx?developId=" + B64(developId) + "&UserID=" + B64(member.MemberID)));
            Ajax(member, "ExcellentInfo", "SaveInfo", new
            {
                SaveString = "type6_0_Type=0|type6_0_DetailType=1|type6_0_Remark=" + Uri.EscapeDataString("业主投诉") + "|type6_0_NegativeScore=2",
                DevelopID = developId, type = "10", CheckType = "", UserID = member.MemberID, jumpType = ""
            });
            Assert.Equal(32m, Convert.ToDecimal(member.Scalar("SELECT CompanyScore FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId)));
            string negId = member.Scalar("SELECT ID FROM Register_NegativeInfo WHERE DevelopID=@p0 AND Type=0", developId).ToString();

            // 市级审核员（区县已通过）核减不良扣分为 1 分并通过：市级得分 31 + 3 - 1，转为省级得分；省级确认
            member.Scalar("UPDATE Register_CompanyDeveloperInfo SET Status=3 WHERE ID=@p0", developId);
            string reviewer = member.Scalar("INSERT INTO System_Users (UserName,AreaCode) VALUES (N'杭州市审核员','330100'); SELECT SCOPE_IDENTITY()").ToString();
            string role = member.Scalar("INSERT INTO System_Roles (RoleName) VALUES (N'市级审核员'); SELECT SCOPE_IDENTITY()").ToString();
            member.Scalar("INSERT INTO System_RoleUser (RoleID,UserID) VALUES (@p0,@p1)", role, reviewer);
            Assert.Contains("云栖物业", member.Get("SelraTra/CreditManage/CompanyInfoAuditDetail.aspx?developId=" + B64(developId) + "&type=" + B64("finalCheck") + "&UserID=" + B64(reviewer) + "&jumptype=web"));
            string audit = Ajax(member, "CompanyInfoAuditDetail", "SaveInfo", new
            {
                paramsBas = "FinalCompanyInfoScore=5", paramsNeg = "type6_0_ID=" + negId + "|type6_0_SecondAuditScore=1",
                DevelopID = developId, Type = "finalCheck", status = "5", UserID = reviewer, remark = ""
            });
            Assert.Contains("100", audit);
            DataRow row = member.Row("SELECT Status,AuditRemark,CityScore,ProvinceScore,FinalCompanyInfoScore FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId);
            Assert.Equal(5, Convert.ToInt32(row["Status"]));
            Assert.Equal("市级审核员：同意。", row["AuditRemark"]);
            Assert.Equal(33m, Convert.ToDecimal(row["CityScore"]));
            Assert.Equal(33m, Convert.ToDecimal(row["ProvinceScore"]));
            Assert.Equal(5m, Convert.ToDecimal(row["FinalCompanyInfoScore"]));

            Assert.Contains("确认成功", Ajax(member, "CompanyInfoAuditDetail", "ProvinceConfirm", new { DevelopID = developId, UserID = reviewer, remark = "" }));
            Assert.Equal(8, Convert.ToInt32(member.Scalar("SELECT Status FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId)));
            // 已确认的不能再确认
            Assert.Contains("不能确认", Ajax(member, "CompanyInfoAuditDetail", "ProvinceConfirm", new { DevelopID = developId, UserID = reviewer, remark = "" }));
        }
    }
}
