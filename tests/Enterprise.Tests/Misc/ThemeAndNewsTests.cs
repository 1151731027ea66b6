using System;
using System.Net.Http;
using Enterprise.Tests.Membership;
using Enterprise.Tests.Portal;
using Enterprise.Tests.Site;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.Misc
{
    [Collection("Site")]
    public class ThemeAndNewsTests
    {
        private readonly SiteFixture _site;

        public ThemeAndNewsTests(SiteFixture site)
        {
            _site = site;
        }

        private string Get(string url)
        {
            using (HttpResponseMessage r = _site.Client.GetAsync(url).Result)
            {
                string body = r.Content.ReadAsStringAsync().Result;
                Assert.True(r.IsSuccessStatusCode, url + ": " + body);
                return body;
            }
        }

        [Fact]
        public void ThemeYear_ListsSubKindsOfTheme110000WithTheirNews()
        {
            if (Convert.ToInt32(PortalData.Run(_site, "SELECT COUNT(*) FROM WEB_ResourceKind WHERE KindID='110000'")) == 0)
                PortalData.Run(_site, "INSERT INTO WEB_ResourceKind (KindID, KindName) VALUES ('110000', N'主题年')");
            string year = PortalData.NewKind(_site, "主题年" + Guid.NewGuid().ToString("N").Substring(0, 6), "110000");
            PortalData.AddNews(_site, year, "主题年活动启动");
            long hidden = PortalData.AddNews(_site, year, "已撤下的信息");
            PortalData.Run(_site, "UPDATE WEB_Resource SET Status=0 WHERE ResourceID=@p0", hidden);

            JArray kinds = JArray.Parse(Get("SelraTra/SpecialThemePage/AjaxThemePage.aspx?method=GetThemeYearInfo"));
            JToken kind = Assert.Single(kinds, k => (string)k["KindID"] == year);
            JToken news = Assert.Single((JArray)kind["NewsList"]);
            Assert.Equal("主题年活动启动", (string)news["Title"]);
            Assert.Contains("themeYear", Get("SelraTra/SpecialThemePage/PrimaryThemeYear.aspx"));
        }

        [Fact]
        public void SkillMatch_HandlerAndListShowTheKindsNews()
        {
            string kind = PortalData.NewKind(_site, "推荐");
            PortalData.AddNews(_site, kind, "较早的推荐", daysAgo: 3);
            PortalData.AddNews(_site, kind, "最新的推荐");

            JArray byKind = JArray.Parse(Get("SelraTra/News/Interface_SkillMatch.ashx?Action=GetNewsListByKindId&KindId=" + kind));
            Assert.Equal(2, byKind.Count);

            JArray paged = JArray.Parse(Get("SelraTra/News/Interface_SkillMatch.ashx?Action=GetNewsList&KindId=" + kind + "&PageSize=1&PageIndex=1"));
            Assert.Equal(1, (int)paged[0]["Code"]);
            Assert.Equal(2, (int)paged[0]["Result"]["RecordCount"]);
            Assert.Equal("最新的推荐", (string)paged[0]["Result"]["RecordList"][0]["Title"]);

            using (Member m = new Member(_site))
            {
                string page = m.Get("SelraTra/News/SkillMatchList.aspx?NewsClassID=" + kind);
                Assert.Contains("最新的推荐", page);
                Assert.Contains("较早的推荐", page);
            }
        }

        [Fact]
        public void PagesWithNoJobOfTheirOwnOpen()
        {
            foreach (string url in new[] { "SelraTra/RetakePassword.aspx", "SelraTra/RetakePassword_Cre.aspx", "SelraTra/RetakePassword_Norsalix.aspx", "MovPerson/web/default.aspx" })
                Get(url);
            using (Member m = new Member(_site))
            {
                foreach (string url in new[] { "SelraTra/StudyCentre.aspx", "SelraTra/StudyCentreDetail.aspx" })
                {
                    using (HttpResponseMessage r = m.Client.GetAsync(url).Result)
                        Assert.True(r.IsSuccessStatusCode, url + ": " + r.Content.ReadAsStringAsync().Result);
                }
            }
        }
        [Fact]
        public void UploadFile_SavesThePostedFileUnderANewFileIdAndReplacesByOrderNo()
        {
            using (Member m = new Member(_site))
            {
                long fileId = long.Parse(Upload(m, "", "a.txt", "first"));
                Assert.Equal("a.txt", m.Scalar("Select FileName From System_File Where FileID=@p0", fileId));
                Assert.Equal(fileId.ToString(), Upload(m, "?FileID=" + fileId + "&OrderNo=1", "b.txt", "second"));
                Assert.Equal("b.txt", m.Scalar("Select FileName From System_File Where FileID=@p0", fileId));
                Assert.Equal(1L, Convert.ToInt64(m.Scalar("Select Count(*) From System_File Where FileID=@p0", fileId)));
            }
        }

        [Fact]
        public void Down_SendsTheAttachmentAndHoldsPaidMaterialForUnpaidMembers()
        {
            using (Member m = new Member(_site))
            {
                long fileId = long.Parse(Upload(m, "", "notice.txt", "attachment text"));
                long id = Convert.ToInt64(m.Scalar("Select ID From System_File Where FileID=@p0", fileId));
                using (HttpResponseMessage r = m.Client.GetAsync("SelraTra/Common/down.aspx?ID=" + id).Result)
                {
                    Assert.Equal("attachment text", r.Content.ReadAsStringAsync().Result);
                    Assert.Contains("notice.txt", r.Content.Headers.ContentDisposition.ToString());
                }

                if (Convert.ToInt32(PortalData.Run(_site, "SELECT COUNT(*) FROM WEB_ResourceKind WHERE KindID='106030'")) == 0)
                    PortalData.Run(_site, "INSERT INTO WEB_ResourceKind (KindID, KindName, Flag) VALUES ('106030', N'会员资料', 1)");
                PortalData.Run(_site, "INSERT INTO WEB_Resource (KindID, Title, FileID) VALUES ('106030', N'会员资料', @p0)", fileId);
                Assert.Contains("付款确认后才可下载", m.Get("SelraTra/Common/down.aspx?ID=" + id));
                m.Scalar("Insert Into Register_CompanyMemberFee(MemberID,FeeYear,Fee,Status,PayDate) Values(@p0,@p1,6000,1,getdate())", m.ID, DateTime.Now.Year);
                Assert.Equal("attachment text", m.Get("SelraTra/Common/down.aspx?ID=" + id));
            }
        }

        [Fact]
        public void ImgShow_ShowsAnUploadedImageByGroupOrByEncryptedId()
        {
            using (Member m = new Member(_site))
            {
                byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
                long fileId;
                using (var form = new MultipartFormDataContent())
                {
                    form.Add(new ByteArrayContent(png), "file1", "logo.png");
                    using (HttpResponseMessage r = m.Client.PostAsync("BPMSite/XMLService/UploadFile.aspx", form).Result)
                        fileId = long.Parse(r.Content.ReadAsStringAsync().Result.Trim());
                }
                long id = Convert.ToInt64(m.Scalar("Select ID From System_File Where FileID=@p0", fileId));
                Assert.Equal(png, m.Client.GetByteArrayAsync("OfficeManagement/SystemManager/system/ImgShow.aspx?FileID=" + fileId).Result);
                Assert.Equal(png, m.Client.GetByteArrayAsync("OfficeManagement/SystemManager/system/ImgShow.aspx?ID=" + COSystemLib.Base.PublicFuction.Encrypt(id.ToString())).Result);
            }
        }

        private static string Upload(Member m, string query, string name, string text)
        {
            using (var form = new MultipartFormDataContent())
            {
                form.Add(new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(text)), "file1", name);
                using (HttpResponseMessage r = m.Client.PostAsync("BPMSite/XMLService/UploadFile.aspx" + query, form).Result)
                {
                    string body = r.Content.ReadAsStringAsync().Result;
                    Assert.True(r.IsSuccessStatusCode, body);
                    return body.Trim();
                }
            }
        }
    }
}
