using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Membership
{
    [Collection("Site")]
    public class FormVariantTests
    {
        private readonly SiteFixture _site;

        public FormVariantTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Every per-association application form shows the member's saved application; the personal form saves
        /// both steps; the representative request posts back and sets IsRepresent.
        /// </summary>
        [Fact]
        public void ApplicationFormVariants_ShowSaveAndRequestRepresentative()
        {
            using (var m = new Member(_site))
            {
                Assert.StartsWith("0§", m.Post("SelraTra/PrireVan/PersonMemberAdd.aspx?method=save1", "CompanyMemberID", "", "CompanyName", "多协会物业公司", "MemberType", "2"));
                foreach (string page in new[] { "Association/MemberAdd", "Association/FenmerexMemberAdd", "Association/GdMemberAdd", "Association/GyMemberAdd",
                    "Association/RalvarioMemberAdd", "Association/SocMemberAdd", "Association/NorsalixSocMemberAdd", "Association/SuppMemberAdd",
                    "Association/NorsalixSuppMemberAdd", "Association/HzYwhMemberAdd", "Association/jyhqSchMemberAdd", "Association/jyhqSocMemberAdd",
                    "Association/HzMemberAdd", "Association/HfZwhMember", "Association/SolbezoMemberAdd", "Association/ZwhMemberAdd",
                    "QualeRa/CdMemberAdd", "QualeRa/SuppMemberAdd", "PrireVan/PersonMemberAdd", "PrireVan/RelateMemberAdd" })
                    Assert.Contains("value=\"多协会物业公司\"", m.Get("SelraTra/" + page + ".aspx"));

                string statusId = m.Scalar("Select StatusID From Register_CompanyMember Where MemberID=@p0", m.ID).ToString();
                Assert.Contains("444", m.Post("SelraTra/PrireVan/PersonMemberAdd.aspx?method=save2", "StatusID", statusId, "ctype", "1", "EmployeeNum", "35"));
                Assert.Contains("name=\"EmployeeNum\" value=\"35\"", m.Get("SelraTra/PrireVan/PropMemberSecond.aspx?type=1"));
                Assert.Contains("多协会物业公司", m.Get("SelraTra/Association/MemberInfoPrint.aspx?id=" + m.Scalar("Select ID From Register_CompanyMember Where MemberID=@p0", m.ID)));

                string form = m.Get("SelraTra/Association/SocMemberAdd.aspx");
                m.Post("SelraTra/Association/SocMemberAdd.aspx", "__VIEWSTATE", Regex.Match(form, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value,
                    "__EVENTVALIDATION", Regex.Match(form, "id=\"__EVENTVALIDATION\" value=\"([^\"]*)\"").Groups[1].Value, "btnSubmit", "申请成为代表企业");
                Assert.Equal(1L, System.Convert.ToInt64(m.Scalar("Select IsRepresent From Register_CompanyMember_Status Where ID=@p0", statusId)));
            }
        }
    
        /// <summary>The Norsalix status hub (Association/NorsalixDefault.aspx) submits the application and shows the new status.</summary>
        [Fact]
        public void NorsalixHub_SubmitsAndShowsStatus()
        {
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyMemberID", "", "CompanyName", "枢纽测试公司", "MemberType", "2");
                Assert.Contains("data-status=\"0\"", m.Get("SelraTra/Association/NorsalixDefault.aspx"));
                Assert.Contains("\"Code\":100", m.Post("SelraTra/Association/NorsalixDefault.aspx", "method", "submit", "typeId", "1"));
                Assert.Contains("data-status=\"1\"", m.Get("SelraTra/Association/NorsalixDefault.aspx"));
            }
        }
    }
}
