/*
 * Covers the member hub of the Association area: the public notice pages, messages filtered by
 * member type, feedback saved through AjaxPro, and the Word payment notice. Messages and fees are
 * seeded directly with Member.Scalar. The fee-notice tests change the shared System_ParamValue row
 * for 10403015 and always put the old value back in finally, so later tests see the site
 * unchanged. The Word notice is fetched by replaying the hub's WebForms postback and is read as
 * the .docx zip it is.
 */
using System;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Membership
{
    [Collection("Site")]
    public class MemberServiceTests
    {
        private readonly SiteFixture _site;

        public MemberServiceTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>The application notice pages open without login and carry the association type.</summary>
        [Fact]
        public void NoticePages_OpenWithoutLoginAndCarryRegType()
        {
            using (var m = new Member(_site))
            {
                // The regex accepts hidRegType with its attributes in either order, as long as the
                // value is all digits.
                foreach (string page in new[] { "Notice", "NoticeForGD", "HfNotice", "HzNotice", "GyNotice" })
                    Assert.Matches("id=\"hidRegType\"[^>]*value=\"\\d+\"|value=\"\\d+\"[^>]*id=\"hidRegType\"", _site.Client.GetStringAsync("SelraTra/Association/" + page + ".aspx").Result);
                Assert.Contains("申报须知", _site.Client.GetStringAsync("SelraTra/Association/FenmerexNotice.aspx").Result);
            }
        }

        /// <summary>A message the association sent is listed on the hub for its member type and opens in detail.</summary>
        [Fact]
        public void MemberMessage_ListedForMemberTypeAndShownInDetail()
        {
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "消息测试公司", "MemberType", "2");
                // PowerType '2,5' includes member type 2, so the hub must list this message for
                // the company registered above.
                m.Scalar("Insert Into Register_CompanyMember_Message(Title,Content,PowerType,StartDate,ValidDays,FileID) Values(@p0,@p1,'2,5',getdate(),30,0)", "年会通知" + m.UserName, "<p>请按时参加年会</p>");
                // A message for PowerType '6' only must stay off this member's hub.
                m.Scalar("Insert Into Register_CompanyMember_Message(Title,Content,PowerType,StartDate,ValidDays) Values(@p0,'x','6',getdate(),30)", "理事通知" + m.UserName);
                long id = Convert.ToInt64(m.Scalar("Select ID From Register_CompanyMember_Message Where Title=@p0", "年会通知" + m.UserName));

                string hub = m.Get("SelraTra/Association/Default.aspx");
                Assert.Contains("NoticeDetail.aspx?id=" + id, hub);
                Assert.DoesNotContain("理事通知" + m.UserName, hub);
                // The detail page must render the content's HTML as given.
                string detail = m.Get("SelraTra/Association/NoticeDetail.aspx?id=" + id);
                Assert.Contains("年会通知" + m.UserName, detail);
                Assert.Contains("<p>请按时参加年会</p>", detail);
            }
        }

        /// <summary>A member saves feedback through AjaxPro, sees it in the list, and deletes it.</summary>
        [Fact]
        public void Feedback_SavedListedAndDeleted()
        {
            using (var m = new Member(_site))
            {
                // The AjaxPro call names the page class and its method. iD 0 asks for a new
                // feedback row.
                string r = m.Ajax("SelraTra.Association.MyFeedbackList", "Save",
                    "{\"iD\":0,\"memberID\":" + m.ID + ",\"feedbackTitle\":\"建议\",\"feedbackContent\":\"增加培训场次\"}");
                // The answer is checked for the 100 code in the encoded form that the AjaxPro
                // answer carries it.
                Assert.Contains("\"100%23", r);
                Assert.Contains("增加培训场次", m.Get("SelraTra/Association/MyFeedbackList.aspx"));

                // The single feedback row of this member gives the ID that Delete needs.
                long id = Convert.ToInt64(m.Scalar("Select ID From Register_Feedback Where MemberID=@p0", m.ID));
                Assert.Contains("\"100%23", m.Ajax("SelraTra.Association.MyFeedbackList", "Delete", "{\"iD\":" + id + "}"));
                Assert.DoesNotContain("增加培训场次", m.Get("SelraTra/Association/MyFeedbackList.aspx"));
            }
        }

        /// <summary>For association type 6 the hub's fee list offers the Word payment notice, filled for the member's type.</summary>
        [Fact]
        public void FeeNotice_DownloadsWordFilledForMemberType()
        {
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "缴费公司", "MemberType", "5");
                m.Scalar("Insert Into Register_CompanyMemberFee(MemberID,FeeYear,Fee,Status,PayDate) Values(@p0,2023,6000,1,getdate())", m.ID);
                // The current value is saved so that finally can restore it, because the row is
                // shared by every test on the site.
                object regType = m.Scalar("Select ParamValue From System_ParamValue Where ParamTypeID=10403015 And ParamValueID='1'");
                m.Scalar("Update System_ParamValue Set ParamValue='6' Where ParamTypeID=10403015 And ParamValueID='1'");
                try
                {
                    string hub = m.Get("SelraTra/Association/Default.aspx");
                    Assert.Contains("<td>2023</td><td>6000</td><td>已缴</td>", hub);
                    // The hub's __VIEWSTATE is posted back with __EVENTTARGET naming the fee
                    // list's LinkButton1, which is how WebForms runs a link click on the server.
                    string viewState = System.Text.RegularExpressions.Regex.Match(hub, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
                    byte[] doc = m.PostForBytes("SelraTra/Association/Default.aspx", "__VIEWSTATE", viewState, "__EVENTTARGET", "MyFee1$LinkButton1", "__EVENTARGUMENT", "");
                    // A .docx file is a zip archive, and its body text is in word/document.xml.
                    using (var zip = new System.IO.Compression.ZipArchive(new System.IO.MemoryStream(doc)))
                    using (var r = new System.IO.StreamReader(zip.GetEntry("word/document.xml").Open()))
                    {
                        string xml = r.ReadToEnd();
                        Assert.Contains("缴费公司", xml);
                        // The same 24000 is expected in the next test, where no fee row is
                        // inserted at all.
                        Assert.Contains("24000", xml);
                    }
                }
                finally
                {
                    m.Scalar("Update System_ParamValue Set ParamValue=@p0 Where ParamTypeID=10403015 And ParamValueID='1'", regType);
                }
            }
        }

        /// <summary>A unit member that has paid no year yet still gets its notice: the unit notice shows no paid year.</summary>
        [Fact]
        public void FeeNotice_UnitMemberWithNoPaidYear_StillDownloads()
        {
            using (var m = new Member(_site))
            {
                m.Post("SelraTra/PrireVan/PropMemberAdd.aspx?method=save1", "CompanyName", "新入会公司", "MemberType", "5");
                object regType = m.Scalar("Select ParamValue From System_ParamValue Where ParamTypeID=10403015 And ParamValueID='1'");
                m.Scalar("Update System_ParamValue Set ParamValue='6' Where ParamTypeID=10403015 And ParamValueID='1'");
                try
                {
                    string hub = m.Get("SelraTra/Association/Default.aspx");
                    string viewState = System.Text.RegularExpressions.Regex.Match(hub, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
                    byte[] doc = m.PostForBytes("SelraTra/Association/Default.aspx", "__VIEWSTATE", viewState, "__EVENTTARGET", "MyFee1$LinkButton1", "__EVENTARGUMENT", "");
                    // A zip file starts with "PK". If the answer doesn't, it is decoded as UTF-8
                    // into the failure message, so an error page shows up in the test output.
                    Assert.True(doc.Length > 1 && doc[0] == 'P' && doc[1] == 'K', System.Text.Encoding.UTF8.GetString(doc));
                    using (var zip = new System.IO.Compression.ZipArchive(new System.IO.MemoryStream(doc)))
                    using (var r = new System.IO.StreamReader(zip.GetEntry("word/document.xml").Open()))
                    {
                        string xml = r.ReadToEnd();
                        Assert.Contains("新入会公司", xml);
                        Assert.Contains("24000", xml);
                    }
                }
                finally
                {
                    m.Scalar("Update System_ParamValue Set ParamValue=@p0 Where ParamTypeID=10403015 And ParamValueID='1'", regType);
                }
            }
        }
    }
}
