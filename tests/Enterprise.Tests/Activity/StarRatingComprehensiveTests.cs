/*
 * Runs the comprehensive-strength star rating application end to end for one member. The test
 * seeds a resource row and follows the listing page's link to the form. It then gets a file group
 * from the page's uploadFile ajax method and posts the form with that group and a file. Afterwards
 * it checks the stored record, the file name and the reloaded page. A second member then names the
 * first member's group, and the test expects a refusal with the group still holding one file.
 */
using System;
using System.Text;
using Enterprise.Tests.Membership;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Activity
{
    [Collection("Site")]
    public class StarRatingComprehensiveTests
    {
        private readonly SiteFixture _site;

        public StarRatingComprehensiveTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_AppliesForComprehensiveStrength_WithAttachment()
        {
            using (Member m = new Member(_site))
            {
                // The UPDATE sets ResourceID to the row's own ID wherever it is null, and
                // SCOPE_IDENTITY returns the new row's ID as bigint, so Convert.ToInt64 gets the
                // resource ID.
                long resource = Convert.ToInt64(m.Scalar("INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('9907', 30, N'综合实力星级评定', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
                // The link is read from the listing page rather than built here, so the test fails
                // if Default.aspx does not list the new resource.
                string link = PageForm.Script(m.Get("SelraTra/StarRating/Default.aspx"), "SRComprehensive.aspx\\?resourceid=" + resource).Value;
                PageForm form = PageForm.Get(m.Client, "SelraTra/StarRating/" + link, "//form[contains(@action,'method=save')]");
                // a new attachment first takes a file group from the page's uploadFile, which goes into the hidden field of the same name
                PageForm.Script(form.Html, @"SelraTra\.StarRating\.SRComprehensive\.uploadFile\(function \(res\) \{ group\(e\)\.value = unescape\(res\.value\)");
                // The group is the first run of digits in the ajax answer.
                string group = System.Text.RegularExpressions.Regex.Match(Meeting.MeetingSite.AjaxJson(m.Client, "SelraTra.StarRating.SRComprehensive", "uploadFile", "{}"), "\\d+").Value;
                form.Set("CompanyName", "综合物业").Set("IntermediateProfessionalNum", "12").Set("HasBuiltParty", "1")
                    .Set("File_HasBuiltParty", group).SetFile("File_HasBuiltParty", "party.txt", Encoding.UTF8.GetBytes("党支部"));
                PageForm.Script(form.Html, @"fetch\(f\.action, \{ method: 'POST', body: new FormData\(f\)[\s\S]*alert\(r\.code == 200 \? '保存成功'");
                string saved = form.SubmitForText();
                long activity = Convert.ToInt64(m.Scalar("SELECT ID FROM Register_WebResourceActivity WHERE ResourceID=@p0 AND MemberID=@p1", resource, m.ID));
                // The answer must match exactly, carrying the ID of the activity row for this
                // resource and member.
                Assert.Equal("{\"code\":200,\"id\":\"" + activity + "\"}", saved);
                Assert.Equal(12, Convert.ToInt32(m.Scalar("SELECT IntermediateProfessionalNum FROM Register_WebResourceActivity_StarRating_Comprehensive WHERE WebResourceActivityID=@p0", activity)));
                Assert.Equal("party.txt", m.Scalar("SELECT FileName FROM System_File WHERE FileID=@p0", group));

                string page = m.Get("SelraTra/StarRating/" + link);
                Assert.Contains("value=\"综合物业\"", page);
                Assert.Contains("party.txt", page);

                // another member naming this member's file group, with or without a file, gets 无权操作该文件, and the group keeps its one file
                using (Member other = new Member(_site))
                {
                    // This form carries the first member's group but no file part yet, so the
                    // first refusal covers naming the group alone.
                    PageForm theirs = PageForm.Get(other.Client, "SelraTra/StarRating/" + link, "//form[contains(@action,'method=save')]").Set("CompanyName", "别家物业").Set("File_HasBuiltParty", group);
                    Assert.Contains("无权操作该文件", theirs.SubmitForText());
                    Assert.Contains("无权操作该文件", theirs.SetFile("File_HasBuiltParty", "other.txt", Encoding.UTF8.GetBytes("别家")).SubmitForText());
                }
                // A count of 1 shows that neither refused post added a file to the first member's
                // group.
                Assert.Equal(1, Convert.ToInt32(m.Scalar("SELECT COUNT(1) FROM System_File WHERE FileID=@p0", group)));
            }
        }
    }
}
