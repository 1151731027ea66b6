/*
 * Tests two property-service registration forms, each tied to a resource of its own TypeID. The
 * basic form, once submitted with saveType 2, refuses later edits. The situation form has a
 * project list that other members cannot change, plus Word downloads of the form and of that list.
 * A second test checks that saving the basic form's second step marks the member's services.
 * Resources come from the Resource helper, and the member is logged in on the fixture client.
 */
using System;
using System.Collections.Generic;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Activity
{
    [Collection("Site")]
    public class PropertyServiceRegistrationTests
    {
        private readonly SiteFixture _site;

        public PropertyServiceRegistrationTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Inserts a resource of the given TypeID and returns its id; the title is placed inside an
        /// N'...' literal, so it must not contain a single quote.
        /// </summary>
        private long Resource(int typeId, string title)
        {
            return Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, PublicDate, MemberType, LimitDay, StartDate) VALUES ('10600115', " + typeId + ", N'" + title + "', GETDATE(), '0', 0, GETDATE()) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
        }

        [Fact]
        public void Member_RegistersBasicAndSituationInfo_WithProjects()
        {
            // TypeID 12 backs the basic form and TypeID 13 the situation form; the member name
            // takes the first id.
            long basicResource = Resource(12, "物业服务企业基本情况登记"), infoResource = Resource(13, "物业服务企业情况登记");
            ActivitySite.RegisterAndLogIn(_site, "propsvc" + basicResource);

            // An empty id makes this a new record; saveType 2 submits it.
            string saved = ActivitySite.Post(_site, "SelraTra/Activity/PropertyServiceBasicInfo.aspx?method=save&saveType=2", new Dictionary<string, string> { { "resourceId", basicResource.ToString() }, { "id", "" }, { "CompanyName", "安居物业" }, { "IsNewService", "1" } });
            long basicActivity = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_WebResourceActivity WHERE ResourceID=" + basicResource));
            Assert.StartsWith("{\"Code\":100,", saved);
            // After the submit the activity status is 2, and with IsNewService 1 the stored
            // ContinuityNumber is 1.
            Assert.Equal("2", Convert.ToString(ActivitySite.Sql(_site, "SELECT Status FROM Register_WebResourceActivity WHERE ID=" + basicActivity)));
            Assert.Equal("1", Convert.ToString(ActivitySite.Sql(_site, "SELECT ContinuityNumber FROM Register_WebResource_PropertyServiceBasicInfo WHERE WebResourceActivityID=" + basicActivity)));
            Assert.Contains("安居物业", _site.Client.GetStringAsync("SelraTra/Activity/PropertyServiceBasicInfo.aspx?resourceId=" + basicResource).Result);
            // submitted: the member can no longer change it
            long basicId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_WebResource_PropertyServiceBasicInfo WHERE WebResourceActivityID=" + basicActivity));
            // A later save by id with saveType 1 must be refused with Code -1.
            Assert.StartsWith("{\"Code\":-1,", ActivitySite.Post(_site, "SelraTra/Activity/PropertyServiceBasicInfo.aspx?method=save&saveType=1&id=" + basicId, new Dictionary<string, string> { { "CompanyName", "改名物业" } }));

            Assert.StartsWith("{\"Code\":100,", ActivitySite.Post(_site, "SelraTra/Activity/PropertyServiceInfo.aspx?method=save", new Dictionary<string, string> { { "resourceId", infoResource.ToString() }, { "id", "" }, { "CompanyName", "安居物业" }, { "EmployeeNum", "120" } }));
            // The situation row's ID, not the activity's, is what the project list uses as
            // developId.
            long infoId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT A.ID FROM Register_WebResource_PropertyServiceInfo A JOIN Register_WebResourceActivity B ON A.WebResourceActivityID=B.ID WHERE B.ResourceID=" + infoResource));
            Assert.Contains("120", _site.Client.GetStringAsync("SelraTra/Activity/PropertyServiceInfo.aspx?resourceId=" + infoResource).Result);

            // The save is posted with developId set to that situation row ID.
            string project = ActivitySite.Post(_site, "SelraTra/Activity/PropertyServiceInfoProjectItemsSecond.aspx?method=save", new Dictionary<string, string> { { "developId", infoId.ToString() }, { "ProjectName", "安居小区" }, { "PropertyType", "1" }, { "BuildTotalArea", "42000" } });
            Assert.StartsWith("{\"Code\":100,", project);
            string list = _site.Client.GetStringAsync("SelraTra/Activity/PropertyServiceInfoProjectItemsSecond.aspx?developId=" + infoId).Result;
            Assert.Contains("安居小区", list);
            // PropertyType 1 is listed by its type name rather than by its code.
            Assert.Contains("高层住宅", list);
            long projectId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_CompanyProjectGy WHERE developId=" + infoId));
            // A second Member with its own client tries the owner's project by its id.
            using (Membership.Member other = new Membership.Member(_site)) // another member's save or delete by the project's id leaves it as it was
            {
                Assert.StartsWith("{\"Code\":-1,", other.Post("SelraTra/Activity/PropertyServiceInfoProjectItemsSecond.aspx?method=save&id=" + projectId, "developId", infoId.ToString(), "ProjectName", "别家小区"));
                Assert.StartsWith("{\"Code\":-1,", other.Get("SelraTra/Activity/PropertyServiceInfoProjectItemsSecond.aspx?method=del&id=" + projectId));
            }
            Assert.Equal("安居小区", Convert.ToString(ActivitySite.Sql(_site, "SELECT ProjectName FROM Register_CompanyProjectGy WHERE ID=" + projectId)));

            // 登记表上的导出链接：登记表与项目清单的 Word 版
            string page = _site.Client.GetStringAsync("SelraTra/Activity/PropertyServiceInfo.aspx?resourceId=" + infoResource).Result;
            // The href is HTML-decoded because the ampersands in its query are encoded in the
            // page; typeId=1 is the form's export.
            string form = System.Net.WebUtility.HtmlDecode(PageForm.Script(page, "href=\"(download\\.aspx\\?typeId=1[^\"]*)\"").Groups[1].Value);
            // WordText gives the document's text; the assertions expect the form title, then the
            // employee label followed by "|" and the value 120.
            string word = ActivitySite.WordText(_site, "SelraTra/Activity/" + form);
            Assert.Contains("物业服务企业情况登记表", word);
            Assert.Contains("员工人数：|120", word);
            // The typeId=2 link exports the project list, which is read here as plain text.
            string projects = System.Net.WebUtility.HtmlDecode(PageForm.Script(page, "href=\"(download\\.aspx\\?typeId=2[^\"]*)\"").Groups[1].Value);
            Assert.Contains("安居小区", _site.Client.GetStringAsync("SelraTra/Activity/" + projects).Result);
        }

        [Fact]
        public void BasicInfoSecondStep_OpensThePropertyServiceOfTheMember()
        {
            long resource = Resource(12, "物业服务企业基本情况登记第二步");
            ActivitySite.RegisterAndLogIn(_site, "propbasic2" + resource);
            // The second step is posted directly as a new record.
            Assert.StartsWith("{\"Code\":100,", ActivitySite.Post(_site, "SelraTra/Activity/PropertyServiceBasicInfoSecond.aspx?method=save", new Dictionary<string, string> { { "resourceId", resource.ToString() }, { "id", "" }, { "CompanyName", "乐居物业" } }));
            // SQL substring is 1-based, so this reads the second character of MemberServices,
            // which the save must set to "1".
            Assert.Equal("1", Convert.ToString(ActivitySite.Sql(_site, "SELECT substring(M.MemberServices, 2, 1) FROM Register_Member M JOIN Register_WebResourceActivity A ON A.MemberID=M.ID WHERE A.ResourceID=" + resource)));
        }
    }
}
