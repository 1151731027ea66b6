/*
 * Checks the member poll end to end. A member starts as not joined, and one postback of the poll
 * page records an agree vote, after which both ajax pages report joined. A second answer through
 * SaveInvestResult replaces the vote rather than adding one. CheckWriteStatus answers Code 200
 * until an InvestSwatch row exists for the member, and then answers with the already-filled
 * message.
 */
using System;
using System.Text.RegularExpressions;
using Enterprise.Tests.Credit;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Material
{
    /// <summary>The one-click member poll (InvestPage postback) and the survey ajax pages (InvestAjax, Invest/InvestAjax).</summary>
    [Collection("Site")]
    public class MemberSurveyTests
    {
        private readonly SiteFixture _site;

        public MemberSurveyTests(SiteFixture site)
        {
            _site = site;
        }

        private static string Field(string html, string name)
        {
            // Expects the hidden field's attributes in the order name, id, value. Any other order,
            // or a missing field, gives an empty string.
            Match m = Regex.Match(html, "name=\"" + name + "\" id=\"" + name + "\" value=\"([^\"]*)\"");
            return m.Success ? System.Net.WebUtility.HtmlDecode(m.Groups[1].Value) : "";
        }

        [Fact]
        public void Member_VotesOnce_ChangesVote_AndQuestionnaireStatusIsChecked()
        {
            CreditSite member = new CreditSite(_site, "invest1");
            Assert.Contains("未参与", member.Get("SelraTra/InvestAjax.aspx?method=CheckIfJoin"));

            string form = member.Get("SelraTra/InvestPage.aspx");
            // The three ASP.NET state fields read from the page are posted back together with the
            // agree button's value, as the browser's postback would send them.
            string answer = member.Post("SelraTra/InvestPage.aspx", "__VIEWSTATE", Field(form, "__VIEWSTATE"),
                "__VIEWSTATEGENERATOR", Field(form, "__VIEWSTATEGENERATOR"), "__EVENTVALIDATION", Field(form, "__EVENTVALIDATION"), "agree", "同意");
            Assert.Contains("感谢您的参与", answer);
            Assert.Contains("已参与", member.Get("SelraTra/InvestAjax.aspx?method=CheckIfJoin"));
            Assert.Contains("已参与", member.Get("SelraTra/Invest/InvestAjax.aspx?method=CheckIfJoin"));

            Assert.Contains("\"Code\":100", member.Get("SelraTra/Invest/InvestAjax.aspx?method=SaveInvestResult&addResult=" + Uri.EscapeDataString("不同意")));
            Assert.Equal("不同意", member.Scalar(@"SELECT A.AnswerName FROM CRM_InvestResult R JOIN CRM_InvestAnswer A ON A.ID=R.AnswerID WHERE R.MemberID=@p0", member.MemberID));
            // The count stays 1, so the second answer changed the member's row instead of adding
            // another.
            Assert.Equal(1, Convert.ToInt32(member.Scalar("SELECT COUNT(1) FROM CRM_InvestResult WHERE MemberID=@p0", member.MemberID)));

            Assert.Contains("\"Code\":200", member.Get("SelraTra/Invest/InvestAjax.aspx?method=CheckWriteStatus&InvestType=1"));
            // The InvestSwatch row is inserted with the member's ID as its ID and InvestType 1,
            // the same type the status call asks about.
            member.Scalar("INSERT INTO CRM_InvestSwatch (ID,InvestType,InvestStatus) VALUES (@p0,1,1)", member.MemberID);
            Assert.Contains("您已经填写过问卷", member.Get("SelraTra/Invest/InvestAjax.aspx?method=CheckWriteStatus&InvestType=1"));
        }
    }
}
