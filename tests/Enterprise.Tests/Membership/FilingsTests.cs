/*
 * Checks member pages that list records from other tables. The tests insert third-party filings,
 * star-rating activities and fees by SQL, or save directory entries through the page's save call.
 * They then match the rendered rows and the embedded JSON. One test switches a system parameter
 * that sets the association type and puts it back in a finally block, because every class in the
 * Site collection uses the same database.
 */
using System;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Membership
{
    [Collection("Site")]
    public class FilingsTests
    {
        private readonly SiteFixture _site;

        public FilingsTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>The member's third-party filings and star-rating business show with their status.</summary>
        [Fact]
        public void MyFilings_ThirdPartyAndStarRatingListedWithStatus()
        {
            using (var m = new Member(_site))
            {
                // SCOPE_IDENTITY returns the new filing's ID, which attaches the business row; the
                // filing's Status 2 is shown as 审核通过.
                long tp = Convert.ToInt64(m.Scalar("Insert Into Register_CompanyThirdParty(MemberID,WorkCompany,Province,City,Status) Values(@p0,@p1,N'浙江',N'杭州',2); Select SCOPE_IDENTITY()", m.ID, "评估所" + m.UserName));
                // The business row's Status 1 is shown as 待审核.
                m.Scalar("Insert Into Register_CompanyThirdPartyBusiness(MemberID,ThirdPartyID,EvaluateFullName,EvaluateSatisfaction,EvaluateDate,Status) Values(@p0,@p1,N'西湖物业',N'满意','2026-05-01',1)", m.ID, tp);
                string page = m.Get("SelraTra/ThirdParty/Default.aspx");
                Assert.Contains("data-count=\"1\"", page);
                Assert.Contains("<td>评估所" + m.UserName + "</td><td>浙江</td><td>杭州</td><td>审核通过</td>", page);
                Assert.Contains("<td>西湖物业</td><td>满意</td>", page);
                Assert.Contains("<td>待审核</td>", page);

                string title = "评星" + m.UserName;
                // The activity is published under KindID 9907, then ResourceID is set to the row's
                // own ID wherever it is still null, which includes the new row.
                m.Scalar("Insert Into WEB_Resource(KindID,Title,Status,PublicDate) Values('9907',@p0,1,getdate()); Update WEB_Resource Set ResourceID=ID Where ResourceID Is Null", title);
                // Links the member to that activity with Status 2, which the page shows as 已上报
                // after two zero columns.
                m.Scalar("Insert Into Register_WebResourceActivity(ResourceID,MemberID,Status) Select ResourceID,@p0,2 From WEB_Resource Where Title=@p1", m.ID, title);
                Assert.Contains("<tr><td>" + title + "</td><td>0</td><td>0</td><td>已上报</td>", m.Get("SelraTra/StarRating/Default.aspx"));
            }
        }
        /// <summary>For association type 6 the membership hub shows a member of type 2 the fee list whose Word notice is filled from the 105511 fee and the last paid year.</summary>
        [Fact]
        public void NorsalixFeeNotice_DownloadsWordWithArrears()
        {
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "会费单位" + m.UserName, "MemberType", "2");
                // The status record is set to MemberType 2, the member type the fee list is shown
                // for.
                m.Scalar("Update Register_CompanyMember_Status Set MemberType=2 Where MemberID=@p0", m.ID);
                // The last paid year is two years back, so the notice's arrears begin the year
                // after it.
                int last = DateTime.Now.Year - 2;
                m.Scalar("Insert Into Register_CompanyMemberFee(MemberID,FeeYear,Fee,Status,PayDate) Values(@p0,@p1,2000,1,getdate())", m.ID, last);
                // Logs in again after the database changes, before the hub is read.
                m.LogIn();
                // Keeps the current parameter value so the finally block can put it back.
                object regType = m.Scalar("Select ParamValue From System_ParamValue Where ParamTypeID=10403015 And ParamValueID='1'");
                m.Scalar("Update System_ParamValue Set ParamValue='6' Where ParamTypeID=10403015 And ParamValueID='1'");
                try
                {
                    string hub = m.Get("SelraTra/Association/Default.aspx");
                    Assert.Contains("<td>" + last + "</td><td>2000</td><td>已缴</td>", hub);
                    Assert.Contains("NorsalixMyFee1$LinkButton1", hub);
                    // The link button is a WebForms postback, so the hub's view state and event
                    // validation are sent back with __EVENTTARGET naming the button.
                    string viewState = System.Text.RegularExpressions.Regex.Match(hub, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
                    string validation = System.Text.RegularExpressions.Regex.Match(hub, "id=\"__EVENTVALIDATION\" value=\"([^\"]*)\"").Groups[1].Value;
                    byte[] doc = m.PostForBytes("SelraTra/Association/Default.aspx", "__VIEWSTATE", viewState, "__EVENTVALIDATION", validation, "__EVENTTARGET", "NorsalixMyFee1$LinkButton1", "__EVENTARGUMENT", "");
                    // The answer must start with "PK", the zip signature of a .docx; otherwise the
                    // body appears as text in the failure message.
                    Assert.True(doc.Length > 1 && doc[0] == 'P' && doc[1] == 'K', System.Text.Encoding.UTF8.GetString(doc));
                    using (var zip = new System.IO.Compression.ZipArchive(new System.IO.MemoryStream(doc)))
                    using (var r = new System.IO.StreamReader(zip.GetEntry("word/document.xml").Open()))
                    {
                        string xml = r.ReadToEnd();
                        Assert.Contains("会费单位" + m.UserName, xml);
                        Assert.Contains("会员单位", xml);
                        // With the last paid year two years back, the notice shows the year after
                        // it and an amount of 4000.
                        Assert.Contains(">" + (last + 1) + "<", xml);
                        Assert.Contains(">4000<", xml);
                    }
                }
                finally
                {
                    // Runs even when an assertion fails, so later tests see the original
                    // association type.
                    m.Scalar("Update System_ParamValue Set ParamValue=@p0 Where ParamTypeID=10403015 And ParamValueID='1'", regType);
                }
            }
        }
        /// <summary>A member saves the directory entry with project cases, sees them on the page, and a second save updates the entry and replaces the cases.</summary>
        [Fact]
        public void MemberDirectory_SavedShownAndUpdated()
        {
            using (var m = new Member(_site))
            {
                // ProjectItems is a JSON array of cases, each with Type, ProjectName,
                // ProjectDescription and FileID.
                string r = m.Post("SelraTra/MemberDirectory/Default.aspx?method=saveDirectory", "CompanyProfile", "专注住宅物业", "WebsiteLink", "http://wy.example", "ConcatName", "王五", "ConcatPhone", "13800000000",
                    "ProjectItems", "[{\"Type\":\"1\",\"ProjectName\":\"西溪花园\",\"ProjectDescription\":\"住宅小区\",\"FileID\":\"0\"},{\"Type\":\"2\",\"ProjectName\":\"滨江大厦\",\"ProjectDescription\":\"写字楼\",\"FileID\":\"0\"}]");
                Assert.Contains("\"Code\":100", r);
                string page = m.Get("SelraTra/MemberDirectory/Default.aspx");
                // The page embeds the saved entry as JSON, so values are matched as JSON pairs.
                Assert.Contains("\"CompanyProfile\":\"专注住宅物业\"", page);
                Assert.Contains("\"ProjectName\":\"西溪花园\"", page);
                Assert.Contains("\"ProjectName\":\"滨江大厦\"", page);

                // The second save sends a single case; the member must still have one directory
                // row, and the dropped case must be gone.
                Assert.Contains("\"Code\":100", m.Post("SelraTra/MemberDirectory/Default.aspx?method=saveDirectory", "CompanyProfile", "住宅与写字楼", "ConcatName", "王五",
                    "ProjectItems", "[{\"Type\":\"2\",\"ProjectName\":\"滨江大厦\",\"ProjectDescription\":\"写字楼\",\"FileID\":\"0\"}]"));
                Assert.Equal(1L, Convert.ToInt64(m.Scalar("Select Count(1) From Register_MemberDirectory Where MemberID=@p0", m.ID)));
                page = m.Get("SelraTra/MemberDirectory/Default.aspx");
                Assert.Contains("\"CompanyProfile\":\"住宅与写字楼\"", page);
                Assert.DoesNotContain("西溪花园", page);
                Assert.Contains("滨江大厦", page);
            }
        }
    }
}
