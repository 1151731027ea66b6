/*
 * Checks that a member's saved data-collection form downloads as a Word document whose template
 * follows a site-wide parameter. For each of two parameter values, the test rebuilds the download
 * URL from the member home page and checks the document's title and saved values. The earlier
 * parameter value is read first and restored in the finally block, so the shared Site fixture is
 * left as found even if an assertion fails.
 */
using System;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Activity
{
    /// <summary>The 导出Word版 link of a member's filled data-collection form (我的申报 on the member home) downloads it in the template of the association the site serves.</summary>
    [Collection("Site")]
    public class DataReportingWordTests
    {
        private readonly SiteFixture _site;

        public DataReportingWordTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void FilledForm_DownloadsAsWord_ForEachAssociation()
        {
            // One batch inserts the resource, copies ID into ResourceID where it is still null,
            // and returns the new identity; that id also makes the login name unique.
            long resourceId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', 1, N'2026 年数据采集（导出）', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            ActivitySite.RegisterAndLogIn(_site, "wordexport" + resourceId);
            PageForm form = PageForm.Get(_site.Client, "SelraTra/Activity/DevelopInfoAdd.aspx?resourceID=" + resourceId, "//form[@id='formInfo']");
            Assert.Contains("\"code\":100", form.Set("CompanyName", "粤海物业服务公司").Set("Corporation", "陈法人").Set("LinkMan", "李联系").Set("MobilePhone", "13900000001").SubmitForText());

            object regType = ActivitySite.Sql(_site, "Select ParamValue From System_ParamValue Where ParamTypeID=10403015 And ParamValueID='1'");
            try
            {
                // Each pair is a parameter value and a title its template must contain, e.g. value
                // 5 expects the second title.
                foreach (string[] c in new[] { new[] { "1", "物业服务企业登记表" }, new[] { "5", "数据采集表（广东）" } })
                {
                    ActivitySite.Sql(_site, "Update System_ParamValue Set ParamValue='" + c[0] + "' Where ParamTypeID=10403015 And ParamValueID='1'");
                    string home = _site.Client.GetStringAsync("SelraTra/Default.aspx").Result;
                    // The page name comes from the script's own URL builder, and typeId and trId
                    // come from the row whose resourceId matches this resource, so the request
                    // matches the one the link sends.
                    string page = PageForm.Script(home, @"'([^']*download\.aspx)\?typeId=1&activityTypeId=' \+ tr\.getAttribute\('typeId'\) \+ '&id=' \+ tr\.getAttribute\('trId'\)").Groups[1].Value;
                    Match row = Regex.Match(home, "<tr typeId='(\\d+)' trId='(\\d+)'[^>]*resourceId='" + resourceId + "'>.*?</tr>");
                    Assert.Contains("class=\"Pdownload\"", row.Value);
                    string text = ActivitySite.WordText(_site, page + "?typeId=1&activityTypeId=" + row.Groups[1].Value + "&id=" + row.Groups[2].Value);
                    Assert.Contains(c[1], text);
                    Assert.Contains("粤海物业服务公司", text);
                    Assert.Contains("陈法人", text);
                    Assert.Contains("13900000001", text);
                }
            }
            finally
            {
                ActivitySite.Sql(_site, "Update System_ParamValue Set ParamValue='" + regType + "' Where ParamTypeID=10403015 And ParamValueID='1'");
            }
        }
    }
}
