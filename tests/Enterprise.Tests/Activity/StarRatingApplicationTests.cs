using System;
using System.Text;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Activity
{
    [Collection("Site")]
    public class StarRatingApplicationTests
    {
        private readonly SiteFixture _site;

        public StarRatingApplicationTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_AppliesForResidentialStarRating_FromThePage_WithAttachment()
        {
            long resourceId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('9907', 30, N'住宅物业服务星级评定', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            ActivitySite.RegisterAndLogIn(_site, "star" + resourceId);
            PageForm form = PageForm.Get(_site.Client, "SelraTra/StarRating/SRResidential.aspx?resourceid=" + resourceId, "//form[contains(@action,'method=save')]");
            // a new attachment first takes a file group from the page's uploadFile, which goes into the hidden field of the same name
            PageForm.Script(form.Html, @"SelraTra\.StarRating\.SRResidential\.uploadFile\(function \(res\) \{ group\(e\)\.value = unescape\(res\.value\)");
            string group = System.Text.RegularExpressions.Regex.Match(Meeting.MeetingSite.AjaxJson(_site.Client, "SelraTra.StarRating.SRResidential", "uploadFile", "{}"), "\\d+").Value;
            // the honour table's add button calls addRow11, which the page's script defines: a row of "index_R_Honor*" fields
            PageForm.Script(form.Html, @"onclick=""addRow11\(LessonTable,1\);""");
            string honor = _site.Client.GetStringAsync("SelraTra/StarRating/" + PageForm.Script(form.Html, "<script[^>]+src=\"(SRHonor\\.js)\"").Groups[1].Value).Result;
            PageForm.Script(honor, @"function addRow11\(table, n\) \{ addHonorRow\(table, n, '_R_'\); \}");
            PageForm.Script(honor, @"name='"" \+ i \+ prefix \+ ""HonorName'");
            form.Set("CompanyName", "星级物业").Set("R_YearCapital", "1500").Set("status", "0").Set("File_R_YearCapital", group)
                .Add("0_R_HonorName", "省级示范项目").Add("0_R_HonorLevel", "省级").Add("0_R_HonorDate", "2024-05-06")
                .SetFile("File_R_YearCapital", "income.txt", Encoding.UTF8.GetBytes("营业收入"));
            Assert.StartsWith("{\"code\":200,\"data\":\"", form.SubmitForText());
            long activityId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_WebResourceActivity WHERE ResourceID=" + resourceId));
            Assert.Equal("1", Convert.ToString(ActivitySite.Sql(_site, "SELECT Status FROM Register_WebResourceActivity WHERE ID=" + activityId)));
            Assert.Equal(group, Convert.ToString(ActivitySite.Sql(_site, "SELECT File_R_YearCapital FROM Register_WebResourceActivity_StarRating_Residential WHERE WebResourceActivityID=" + activityId)));
            Assert.Equal("income.txt", ActivitySite.Sql(_site, "SELECT FileName FROM System_File WHERE FileID=" + group));

            string page = _site.Client.GetStringAsync("SelraTra/StarRating/SRResidential.aspx?resourceid=" + resourceId).Result;
            Assert.Contains("value=\"星级物业\"", page);
            Assert.Contains("income.txt", page);
            Assert.Contains("name = '0_R_HonorName' id = '0_R_HonorName' value='省级示范项目'", page);
            string home = _site.Client.GetStringAsync(ActivitySite.MenuLink(_site, "星级评定")).Result;
            Assert.Contains("SRResidential.aspx?resourceid=" + resourceId, home);
            Assert.Contains("<td>住宅物业服务星级评定</td><td>待上报</td>", home);
            // the non-residential form posts from its script and shows the answer as a message
            PageForm non = PageForm.Get(_site.Client, "SelraTra/StarRating/SRNonResidential.aspx?resourceid=" + resourceId, "//form[contains(@action,'method=save')]");
            PageForm.Script(non.Html, @"fetch\(f\.action, \{ method: 'POST', body: new FormData\(f\)[\s\S]*alert\(r\.code == 200 \? '保存成功'");
            Assert.Equal("{\"code\":200}", non.Set("CompanyName", "非住宅物业").Set("status", "0").SubmitForText());
            Assert.Equal("非住宅物业", ActivitySite.Sql(_site, "SELECT N.CompanyName FROM Register_WebResourceActivity_StarRating_NonResidential N JOIN Register_WebResourceActivity B ON N.WebResourceActivityID=B.ID WHERE B.ResourceID=" + resourceId));
            // another member naming the first one's file group, with or without a file, gets 无权操作该文件, and the group keeps its one file
            ActivitySite.RegisterAndLogIn(_site, "starother" + resourceId);
            PageForm theirs = PageForm.Get(_site.Client, "SelraTra/StarRating/SRResidential.aspx?resourceid=" + resourceId, "//form[contains(@action,'method=save')]").Set("CompanyName", "别家物业").Set("status", "0").Set("File_R_YearCapital", group);
            Assert.Contains("无权操作该文件", theirs.SubmitForText());
            Assert.Contains("无权操作该文件", theirs.SetFile("File_R_YearCapital", "other.txt", Encoding.UTF8.GetBytes("别家")).SubmitForText());
            Assert.Equal(1, Convert.ToInt32(ActivitySite.Sql(_site, "SELECT COUNT(1) FROM System_File WHERE FileID=" + group)));
        }

        [Fact]
        public void Member_ResidentialStarRating_RefusedAttachmentShowsItsMessage_AndSavesNothing()
        {
            long resourceId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('9907', 30, N'住宅物业服务星级评定', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            ActivitySite.RegisterAndLogIn(_site, "starrefused" + resourceId);
            PageForm form = PageForm.Get(_site.Client, "SelraTra/StarRating/SRResidential.aspx?resourceid=" + resourceId, "//form[contains(@action,'method=save')]");
            // the page's script shows 保存成功 unless the answer's data is '0', else the answer's message
            PageForm.Script(form.Html, @"alert\(r\.data != '0' \? '保存成功' : r\.message \|\| '保存失败'\)");
            string group = System.Text.RegularExpressions.Regex.Match(Meeting.MeetingSite.AjaxJson(_site.Client, "SelraTra.StarRating.SRResidential", "uploadFile", "{}"), "\\d+").Value;
            form.Set("CompanyName", "星级物业").Set("status", "1").Set("File_R_YearCapital", group).SetFile("File_R_YearCapital", "income.exe", Encoding.UTF8.GetBytes("MZ"));
            string answer = form.SubmitForText();
            Assert.Contains("\"data\":\"0\"", answer);
            Assert.Contains("个文件超出范围，请上传", answer);
            Assert.Equal(0, Convert.ToInt32(ActivitySite.Sql(_site, "SELECT COUNT(1) FROM Register_WebResourceActivity WHERE ResourceID=" + resourceId)));
        }

        [Fact]
        public void Member_AppliesForLevelAssessment_ThenSubmitsSignedForm()
        {
            long resourceId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate, EndDate) VALUES ('10600115', 31, N'物业服务企业等级评定', GETDATE(), '0', 0, GETDATE(), DATEADD(dd, 10, GETDATE())) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            ActivitySite.RegisterAndLogIn(_site, "level" + resourceId);
            // 上报 before the application is made answers a message too
            Assert.Contains("\"Summary\":\"请上传申报表盖章扫描件(PDF)\"", PageForm.Get(_site.Client, "SelraTra/StarRating/SRReportingFile.aspx?resourceid=" + resourceId, "//form[contains(@action,'method=save')]").SubmitForText());
            // the honour table's add button calls addRow11, which the page's script defines: a row of "index_Honor*_C" fields
            PageForm form = PageForm.Get(_site.Client, "SelraTra/StarRating/SRLevelAssessment.aspx?resourceid=" + resourceId, "//form[contains(@action,'method=save')]");
            PageForm.Script(form.Html, @"onclick=""addRow11\(LessonTable,1\);""");
            PageForm.Script(form.Html, @"function addRow11\(table, n\) \{ addHonorRow\(table, n\); \}");
            PageForm.Script(form.Html, @"name='"" \+ i \+ ""_HonorName"" \+ t \+ ""'");
            // the form posts from its script and shows the answer as a message
            PageForm.Script(form.Html, @"onsubmit=""return save\(this\);""[\s\S]*fetch\(f\.action, \{ method: 'POST', body: new FormData\(f\)[\s\S]*alert\(r\.code == 200 \? '保存成功'");
            form.Set("CompanyName", "等级物业").Set("status", "0").Add("0_HonorName_C", "省级示范项目").Add("0_HonorLevel_C", "省级表彰");
            Assert.StartsWith("{\"code\":200,", form.SubmitForText());
            string page = _site.Client.GetStringAsync("SelraTra/StarRating/SRLevelAssessment.aspx?resourceid=" + resourceId).Result;
            Assert.Contains("value=\"等级物业\"", page);
            Assert.Contains("省级示范项目", page);
            // a saved honour's level radios call ChangeHonorLevel1, which the page defines
            PageForm.Script(page, "onclick='ChangeHonorLevel1\\(0, 1\\)'");
            PageForm.Script(page, @"function ChangeHonorLevel1\(i, n\) \{ document\.getElementById\(i \+ '_HonorLevel_C' \+ n\)\.checked = true; \}");

            // the signed form first takes a file group from the page's uploadFile, which goes into the hidden field of the same name
            PageForm signed = PageForm.Get(_site.Client, "SelraTra/StarRating/SRReportingFile.aspx?resourceid=" + resourceId, "//form[contains(@action,'method=save')]");
            PageForm.Script(signed.Html, @"SelraTra\.StarRating\.SRReportingFile\.uploadFile\(function \(res\) \{ group\.value = unescape\(res\.value\)");
            string group = System.Text.RegularExpressions.Regex.Match(Meeting.MeetingSite.AjaxJson(_site.Client, "SelraTra.StarRating.SRReportingFile", "uploadFile", "{}"), "\\d+").Value;
            // 上报 posts from the page's script and shows the answer as a message: 上报成功, else the answer's Summary (no file chosen)
            PageForm.Script(signed.Html, @"fetch\(f\.action, \{ method: 'POST', body: new FormData\(f\)[\s\S]*alert\(r\.Code == 100 \? '上报成功' : r\.Summary \|\| '上报失败'\)");
            Assert.Contains("\"Summary\":\"请上传申报表盖章扫描件(PDF)\"", signed.SubmitForText());
            // a file of a type the page refuses answers the refusal, and the application stays unsent
            signed.Set("ReportingFile", group).SetFile("ReportingFile", "level.exe", Encoding.UTF8.GetBytes("MZ"));
            Assert.Contains("个文件超出范围，请上传", signed.SubmitForText());
            Assert.Equal("1", Convert.ToString(ActivitySite.Sql(_site, "SELECT Status FROM Register_WebResourceActivity WHERE ResourceID=" + resourceId)));
            signed.SetFile("ReportingFile", "level.pdf", Encoding.UTF8.GetBytes("%PDF-1.4"));
            Assert.StartsWith("{\"Code\":100,", signed.SubmitForText());
            Assert.Equal("2", Convert.ToString(ActivitySite.Sql(_site, "SELECT Status FROM Register_WebResourceActivity WHERE ResourceID=" + resourceId)));
            Assert.Contains("level.pdf", _site.Client.GetStringAsync("SelraTra/StarRating/SRReportingFile.aspx?resourceid=" + resourceId).Result);
            // another member naming that signed form's file group gets 无权操作该文件, and the group keeps its one file
            ActivitySite.RegisterAndLogIn(_site, "levelother" + resourceId);
            PageForm theirs = PageForm.Get(_site.Client, "SelraTra/StarRating/SRReportingFile.aspx?resourceid=" + resourceId, "//form[contains(@action,'method=save')]");
            Assert.Contains("无权操作该文件", theirs.Set("ReportingFile", group).SetFile("ReportingFile", "other.pdf", Encoding.UTF8.GetBytes("%PDF-1.4")).SubmitForText());
            Assert.Equal(1, Convert.ToInt32(ActivitySite.Sql(_site, "SELECT COUNT(1) FROM System_File WHERE FileID=" + group)));
            // nor does a file under a saved honour's group name ("组号_HonorFile_C") of that application
            ActivitySite.Sql(_site, "UPDATE Register_WebResourceActivity_StarRating_Honor SET HonorFile=" + group + " WHERE ResourceID=" + resourceId);
            var honorFile = new System.Net.Http.MultipartFormDataContent { { new System.Net.Http.StringContent("0"), "status" }, { new System.Net.Http.ByteArrayContent(Encoding.UTF8.GetBytes("%PDF-1.4")), group + "_HonorFile_C", "other.pdf" } };
            using (var r = _site.Client.PostAsync(form.Action, honorFile).Result)
                Assert.Contains("无权操作该文件", r.Content.ReadAsStringAsync().Result);
            Assert.Equal(1, Convert.ToInt32(ActivitySite.Sql(_site, "SELECT COUNT(1) FROM System_File WHERE FileID=" + group)));
        }
    }
}
