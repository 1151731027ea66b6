/*
 * Checks two member lookups against the running site that the "Site" collection shares. One is an
 * anonymous getinfo query that answers a parenthesised object of escaped values. The other is the
 * certificate page together with its logged-in search by company name. Each test makes a throwaway
 * Member, registers its company through PropMemberAdd save1, and seeds or reads rows directly with
 * Member.Scalar before calling the pages.
 */
using System;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Membership
{
    /// <summary>
    /// Every class in the "Site" collection gets the same SiteFixture, and xUnit runs the tests of
    /// one collection one at a time, so rows seeded here can't collide with a parallel test.
    /// </summary>
    [Collection("Site")]
    public class MemberLookupTests
    {
        private readonly SiteFixture _site;

        public MemberLookupTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Without login, ?Action=getinfo&amp;ID= answers one company member as a JSONP-style object of escaped values, which
        /// the page's script shows unescaped; an unknown ID answers ID 0.
        /// </summary>
        [Fact]
        public void CompanyMemberInfo_AnsweredWithoutLogin()
        {
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "信息查询公司", "MemberType", "2");
                // The query page looks members up by StatusID, not by MemberID, so the test reads
                // that column to know which ID to send.
                long statusId = Convert.ToInt64(m.Scalar("Select StatusID From Register_CompanyMember Where MemberID=@p0", m.ID));
                PageForm page = PageForm.Get(_site.Client, "SelraTra/MemberInfoQuaderio.aspx");
                // Script only asserts that the page's script matches this pattern: the form goes
                // as a query string, the answer is run with eval, and each value is unescaped
                // before it is shown. The direct submit below then reproduces exactly what the
                // browser would do.
                PageForm.Script(page.Html, @"fetch\(f\.action \+ '\?' \+ new URLSearchParams\(new FormData\(f\)\)\)[\s\S]*eval\(t\)[\s\S]*textContent = unescape\(r\[k\]\)");
                string r = page.Set("ID", statusId.ToString()).SubmitForText();
                Assert.StartsWith("({", r);
                // The answer is wrapped in parentheses for eval, so one character is cut from each
                // end; "({...})" becomes "{...}", which JObject can parse.
                var info = Newtonsoft.Json.Linq.JObject.Parse(r.Substring(1, r.Length - 2));
                Assert.Equal("信息查询公司", COSystemLib.Base.PublicFunction.unescape((string)info["CompanyName"]));
                Assert.Equal(statusId.ToString(), (string)info["StatusID"]);
                // A new form is fetched and submitted with an ID that no member is expected to
                // have, and the whole answer must be exactly the ID 0 object.
                Assert.Equal("({'ID':0})", PageForm.Get(_site.Client, "SelraTra/MemberInfoQuaderio.aspx").Set("ID", "999999").SubmitForText());
            }
        }

        /// <summary>A formal member's certificate shows by its number with type and fee year; the logged-in search finds it by name.</summary>
        [Fact]
        public void MemberCertificate_ShownByNumberAndFoundByName()
        {
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "证书公司" + m.UserName, "MemberType", "5");
                string no = "HY" + m.UserName;
                // The certificate page is addressed by MemberNo, so a unique one is built from the
                // member's user name.
                m.Scalar("Update Register_CompanyMember Set MemberNo=@p0 Where MemberID=@p1", no, m.ID);
                m.Scalar("Update Register_CompanyMember_Status Set Status=6,CheckerDate='2022-03-01' Where MemberID=@p0", m.ID);
                // A paid fee row for 2024 is what the page is expected to render as "2024-12".
                m.Scalar("Insert Into Register_CompanyMemberFee(MemberID,FeeYear,Fee,Status,PayDate) Values(@p0,2024,6000,1,getdate())", m.ID);
                m.Scalar("Insert Into System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) Values(10403015,0,'1',N'单位会员显示名称')");
                try
                {
                    string page = _site.Client.GetStringAsync("SelraTra/Association/MemberCertificate.aspx?memberNumber=" + no).Result;
                    Assert.Contains(">证书公司" + m.UserName + "<", page);
                    Assert.Contains(">理事<", page);
                    Assert.Contains(">2024-12<", page);
                }
                finally
                {
                    // The inserted parameter row is removed even when an assertion fails, so later
                    // tests on the shared site don't see it.
                    m.Scalar("Delete From System_ParamValue Where ParamTypeID=10403015 And ParamValueID=0");
                }
                string found = m.Get("SelraTra/Association/MemberCertificateAjax.aspx?method=SearchMemberInfo&memberName=" + Uri.EscapeDataString("证书公司" + m.UserName));
                Assert.Contains("\"MemberNo\":\"" + no + "\"", found);
                // Without a memberName the search answers an empty JSON array rather than every
                // member.
                Assert.Equal("[]", m.Get("SelraTra/Association/MemberCertificateAjax.aspx?method=SearchMemberInfo"));
            }
        }
    }
}
