using System;
using System.Collections.Generic;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Credit
{
    /// <summary>Zhejiang credit declaration basic information (SelraTra/CreditManage/CreditInfoAdd): save, show again, report.</summary>
    [Collection("Site")]
    public class CreditInfoAddTests
    {
        private readonly SiteFixture _site;

        public CreditInfoAddTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_SavesBasicInfo_ThenReportsIt()
        {
            CreditSite member = new CreditSite(_site, "zjinfo1");
            string resourceId = member.Scalar(@"INSERT INTO WEB_Resource (KindID,TypeID,Title,PublicDate,MemberType,Status) VALUES ('10600115',1,N'2026年度信用信息申报',GETDATE(),'0',1)
                UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)").ToString();
            var form = new List<string> { "resourceID", resourceId, "CompanyName", "之江物业", "CreateDate", "2012-05-01", "YearCapital", "800" };
            foreach (string col in "CompanyProvince,CompanyCity,Area,Address,PostCode,CompanyRange,WebSite,CorporationCode,RegisterType,Corporation,CorporationBusiness,Telephone,CorporationMail,GeneralManager,ManagerBusiness,MobilePhone,ManagerMail,ContactName,ContactBusiness,ContactMobile,ContactMail,MainBusiness,FileBusinesslicense,FileTaxproof,Filesocialsecurity".Split(','))
            {
                form.Add(col);
                form.Add(col == "CompanyRange" ? "1" : col + "值");
            }
            const string page = "SelraTra/CreditManage/CreditInfoAdd.aspx";
            string saved = member.Post(page + "?method=save&resourceID=" + resourceId, form.ToArray());
            Assert.Contains("\"Code\":100", saved);
            string developId = member.Scalar("SELECT ID FROM Register_CompanyDeveloperInfo WHERE MemberID=@p0", member.MemberID).ToString();
            Assert.Contains("\"Data\":\"" + developId + "\"", saved);
            string activityId = member.Scalar("SELECT WebResourceActivityID FROM Register_CompanyDeveloperInfo WHERE ID=@p0", developId).ToString();

            // 同一活动不能再新建申报
            Assert.Contains("\"Code\":445", member.Post(page + "?method=save&resourceID=" + resourceId, "CompanyName", "重复"));
            Assert.Contains("value=\"之江物业\"", member.Get(page + "?id=" + activityId));

            Assert.Contains("\"Code\":100", member.Get("SelraTra/CreditManage/Default.aspx?method=upload&typeId=1&id=" + activityId));
            Assert.Equal(2, Convert.ToInt32(member.Scalar("SELECT Status FROM Register_WebResourceActivity WHERE ID=@p0", activityId)));
        }
    }
}
