/*
 * Runs the second step of the property-service registration. It creates a WEB_Resource with KindID
 * 10600115 and logs a new account in on the shared site client. It then saves the step's form and
 * reopens the page by the saved activity's ID, expecting the saved values back.
 */
using System;
using System.Collections.Generic;
using Enterprise.Tests.Activity;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Misc
{
    [Collection("Site")]
    public class PropertyServiceInfoSecondTests
    {
        private readonly SiteFixture _site;

        public PropertyServiceInfoSecondTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void SecondStep_SavesSituationInfo_AndShowsItById()
        {
            // The batch sets ResourceID to the row's own ID wherever it is null, so the new
            // resource points at itself; the cast makes SCOPE_IDENTITY come back as a bigint.
            long resource = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', 13, N'物业服务企业情况登记第二步', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            // The account name includes the resource ID, so each run registers a distinct account.
            ActivitySite.RegisterAndLogIn(_site, "propsvcsecond" + resource);

            string saved = ActivitySite.Post(_site, "SelraTra/Activity/PropertyServiceInfoSecond.aspx?method=save", new Dictionary<string, string> { { "resourceId", resource.ToString() }, { "id", "" }, { "CompanyName", "宜居物业" }, { "EmployeeNum", "85" } });
            Assert.StartsWith("{\"Code\":100,", saved);
            // Reads the activity row the save created for this resource; the page below needs both
            // its ID and the resourceId.
            long activity = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_WebResourceActivity WHERE ResourceID=" + resource));

            string page = _site.Client.GetStringAsync("SelraTra/Activity/PropertyServiceInfoSecond.aspx?id=" + activity + "&resourceId=" + resource).Result;
            Assert.Contains("宜居物业", page);
            Assert.Contains("85", page);
        }
    }
}
