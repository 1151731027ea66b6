using System;
using System.IO;
using System.Text;
using Enterprise.Tests.Membership;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    [Collection("Site")]
    public class CreditBasicInfoFormTests
    {
        private readonly SiteFixture _site;

        public CreditBasicInfoFormTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_AgreesToDeclaration_FillsBasicInfoFromMemberData_AndSaves()
        {
            using (Member m = new Member(_site))
            {
                long resource = Convert.ToInt64(m.Scalar("INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', 1, N'信用信息申报', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
                object status = m.Scalar("INSERT INTO Register_CompanyMember_Status (MemberID, MemberType, Status) VALUES (@p0, 1, 1) SELECT CAST(SCOPE_IDENTITY() AS bigint)", m.ID);
                m.Scalar("INSERT INTO Register_CompanyMember (MemberID, StatusID, CompanyName, CreateDate, ManagerMobile) VALUES (@p0, @p1, N'之江物业', GETDATE(), '13700000002')", m.ID, status);

                string show = m.Get("SelraTra/CreditManage/Show.aspx?ID=" + resource);
                PageForm.Script(show, "goCreditInfoAdd\\('','1','" + resource + "'\\)");
                string url = "SelraTra/CreditManage/" + PageForm.Script(show, @"location.href = '([^']+)\?resourceID=").Groups[1].Value;
                PageForm form = PageForm.Get(m.Client, url + "?resourceID=" + resource, "//form[@id='formInfo']");
                string call = url + PageForm.Script(form.Html, @"post\('CreditInfoAdd.aspx(\?method=)' \+ method").Groups[1].Value;
                Assert.Contains("CompanyName§之江物业", m.Post(call + "GetCompanyMember"));
                Assert.StartsWith("2", m.Post(call + "GetOldInfo"));
                PageForm.Script(form.Html, @"post\('CreditInfoAdd.aspx\?method=getCity', b\)");
                Assert.Contains("<option value='330100'>杭州市</option>", m.Post(url + "?method=getCity", "pName", "浙江省"));

                PageForm upload = PageForm.Get(m.Client, url + "?resourceID=" + resource, "//form[@id='formFile']");
                string uploaded = upload.Set("fileName1", "jpg").SetFile("fileLogo", "logo.jpg", Encoding.UTF8.GetBytes("logo")).SubmitForText();
                string logo = PageForm.Script(uploaded, "LogoFile:'([^']+)'").Groups[1].Value;
                Assert.True(File.Exists(Path.Combine(_site.SiteDir, "TrainingReg", "upload", logo)));

                string saved = form.Set("CompanyName", "之江物业").Set("CompanyProvince", "浙江省").Set("City", "330100").Set("MainBusiness", "住宅物业").Set("LogoFile", logo).SubmitForText();
                long developId = Convert.ToInt64(m.Scalar("SELECT D.ID FROM Register_CompanyDeveloperInfo D JOIN Register_WebResourceActivity A ON D.WebResourceActivityID=A.ID WHERE A.ResourceID=@p0 AND A.MemberID=@p1", resource, m.ID));
                Assert.Equal("{\"code\":100,\"id\":\"" + developId + "\"}", saved);
                Assert.Equal(logo, m.Scalar("SELECT LogoFile FROM Register_CompanyDeveloperInfo WHERE ID=@p0 AND City='330100' AND MainBusiness=N'住宅物业'", developId));

                // 我要修改: the declaration opens again by its activity and saves the change
                long activity = Convert.ToInt64(m.Scalar("SELECT WebResourceActivityID FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId));
                PageForm.Script(m.Get("SelraTra/CreditManage/Show.aspx?ID=" + resource), "goCreditInfoAdd\\('" + activity + "','1'");
                PageForm edit = PageForm.Get(m.Client, url + "?resourceID=" + resource + "&id=" + activity, "//form[@id='formInfo']");
                Assert.Equal("住宅物业", edit["MainBusiness"]);
                Assert.Equal(saved, edit.Set("MainBusiness", "写字楼物业").SubmitForText());
                Assert.Equal("写字楼物业", m.Scalar("SELECT MainBusiness FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId));
            }
        }
    }
}
