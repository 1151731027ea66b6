/*
 * Checks the GetDepartment action of GetData.ashx: a name search returns every matching department
 * as JSON, and with Child=1 only departments that have no child.
 */
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Portal
{
    [Collection("Site")]
    public class DepartmentLookupTests
    {
        private readonly SiteFixture _site;

        public DepartmentLookupTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void GetDepartment_FindsByNameAndWithChildOnlyLeaves()
        {
            // SCOPE_IDENTITY answers the parent's new ID, which becomes the child's
            // FatherDepartmentID; AncestorName holds the path joined with '/'.
            object parent = PortalData.Run(_site, "INSERT INTO System_Department (DepartmentName, FatherDepartmentID, AncestorName) VALUES (N'查询上级部', 0, N'查询上级部'); SELECT SCOPE_IDENTITY()");
            PortalData.Run(_site, "INSERT INTO System_Department (DepartmentName, FatherDepartmentID, AncestorName) VALUES (N'查询下级部', @p0, N'查询上级部/查询下级部')", parent);

            // value=查询
            string all = _site.Client.GetStringAsync("script/Control/GetData.ashx?Action=GetDepartment&value=%E6%9F%A5%E8%AF%A2").Result;
            Assert.Contains("\"DepartmentName\":\"查询上级部\"", all);
            Assert.Contains("\"DepartmentName\":\"查询下级部\"", all);

            string leaves = _site.Client.GetStringAsync("script/Control/GetData.ashx?Action=GetDepartment&value=%E6%9F%A5%E8%AF%A2&Child=1").Result;
            // The closing quote matters: the child's AncestorName starts with the parent's name
            // followed by '/', so this matches only a field that ends with the parent's name.
            Assert.DoesNotContain("查询上级部\"", leaves);
            Assert.Contains("\"DepartmentName\":\"查询下级部\"", leaves);
        }
    }
}
