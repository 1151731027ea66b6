/*
 * Builds a questionnaire plan directly in the database and answers it the way the page's script
 * does. The test reads the AjaxPro call from the page, sends the same JSON through the meeting
 * helper's AjaxJson, and checks the saved answer and the page that follows. Id and Plan chain the
 * inserts, each row pointing at the ID of the one before it: plan, item, question group, question,
 * then its two answers.
 */
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Xunit;
using static Enterprise.Tests.Material.MaterialSite;

namespace Enterprise.Tests.Material
{
    [Collection("Site")]
    public class SurveyTests
    {
        private readonly SiteFixture _site;

        public SurveyTests(SiteFixture site)
        {
            _site = site;
        }

        private long Id(string sql, params object[] args)
        {
            // The identity select is appended to the caller's insert, so the value read back is
            // the ID of the row just inserted.
            return Convert.ToInt64(Sql(_site, sql + "; SELECT SCOPE_IDENTITY()", args).Rows[0][0]);
        }

        /// <summary>A plan with one single-choice question; returns the question ID and the first answer ID.</summary>
        private long[] Plan(string name, int investType, string answer1, string answer2)
        {
            long plan = Id("INSERT INTO CRM_InvestPlan (PlanName, InvestType, IsAnonymous, InvestRemark) VALUES (@p0, @p1, 0, '')", name, investType);
            long item = Id("INSERT INTO CRM_InvestItem (InvestID, InvestItemName, Layer) VALUES (@p0, '服务', 1)", plan);
            long group = Id("INSERT INTO CRM_InvestQuestionGroup (InvestItemID, QuestionGroupType, QuestionGroupName) VALUES (@p0, 1, '第一部分')", item);
            long question = Id("INSERT INTO CRM_InvestQuestion (QuestionGroupID, QuestionOrder, QuestionName, QuestionKind) VALUES (@p0, '1', '您是否满意', 1)", group);
            long firstAnswer = Id("INSERT INTO CRM_InvestAnswer (QuestionID, AnswerName, LinkQuestionID) VALUES (@p0, @p1, 0)", question, answer1);
            Id("INSERT INTO CRM_InvestAnswer (QuestionID, AnswerName, LinkQuestionID) VALUES (@p0, @p1, 0)", question, answer2);
            return new[] { question, firstAnswer };
        }

        [Fact]
        public void Questionnaire_AnswerIsSavedAndShownChecked()
        {
            // Types run from 900 to 998, and each run's plan is found by its own type and a name
            // that carries it.
            int type = 900 + new Random().Next(99);
            long[] q = Plan("满意度调查" + type, type, "满意", "不满意");
            HttpClient c = NewClient(_site);
            long member = Login(_site, c);

            Assert.Contains("InvestList.aspx?InvestType=" + type, Get(c, "SelraTra/Invest/InvestDefault.aspx"));
            string page = Get(c, "SelraTra/Invest/InvestCustomer.aspx?InvestType=" + type);
            Assert.Contains("name=AnswersFor_" + q[0], page);

            // The page writes the member's row ID and the questionnaire type into its SaveAnswer
            // call, and the test checks that the first is the logged-in member.
            Match call = PageForm.Script(page, "InvestCustomer\\.SaveAnswer\\(\"(\\d+)\", answerInfo\\(\\), \"(\\d+)\"");
            Assert.Equal(member.ToString(), call.Groups[1].Value);
            // AnswerInfo lists question and answer IDs, each followed by ￡: for example "12￡34￡"
            // for answer 34 of question 12.
            string json = "{\"RowID\":\"" + call.Groups[1].Value + "\",\"AnswerInfo\":\"" + q[0] + "￡" + q[1] + "￡\",\"InvestType\":\"" + call.Groups[2].Value + "\"}";
            string saved = Uri.UnescapeDataString(Meeting.MeetingSite.AjaxJson(c, "RalleDex.SelraTra.Invest.InvestCustomer", "SaveAnswer", json));
            Assert.Contains("\"result\":\"\"", saved);

            // The reloaded page marks the saved answer's radio as checked; its id joins the
            // question ID, the answer ID and 0.
            Assert.Contains("id=Answer_" + q[0] + "_" + q[1] + "_0 name=AnswersFor_" + q[0] + " checked", Get(c, "SelraTra/Invest/InvestCustomer.aspx?InvestType=" + type));
        }

        [Theory]
        [InlineData("InvestCustomer")]
        [InlineData("InvestCustomerNorsalix")]
        public void Questionnaire_NextGoesToTheClosingPage(string page)
        {
            int type = 900 + new Random().Next(99);
            long[] q = Plan("下一页调查" + type, type, "是", "否");
            // A closing text with OrderID 1 follows the only question page, which is opened with
            // OrderID 0.
            Sql(_site, "INSERT INTO CRM_InvestOtherContent (InvestType, OrderID, Content) VALUES (@p0, 1, @p1)", type, "感谢参与" + type);
            HttpClient c = NewClient(_site);
            Login(_site, c);

            string html = Get(c, "SelraTra/Invest/" + page + ".aspx?InvestType=" + type + "&OrderID=0");
            Match call = PageForm.Script(html, "RalleDex\\.SelraTra\\.Invest\\." + page + "\\.SaveNext\\(\"(\\d+)\", answerInfo\\(\\), \"(\\d+)\"");
            Assert.Contains("ajaxpro/RalleDex.SelraTra.Invest." + page + ",SelraTra.ashx", html);
            PageForm.Script(html, "function cb_onclick\\(\\) \\{"); // a multiple-choice answer's onclick keeps the ticks within MaxAnswerCount
            // The answer part after the question ID is left empty, and the page still answers with
            // sum 1.
            string json = "{\"RowID\":\"" + call.Groups[1].Value + "\",\"AnswerInfo\":\"" + q[0] + "￡￡\",\"InvestType\":\"" + call.Groups[2].Value + "\"}";
            Assert.Contains("\"sum\":\"1\"", Uri.UnescapeDataString(Meeting.MeetingSite.AjaxJson(c, "RalleDex.SelraTra.Invest." + page, "SaveNext", json)));
            // The closing page's address is taken from the script's location assignment rather
            // than built by the test.
            Assert.Contains("感谢参与" + type, Get(c, "SelraTra/Invest/" + PageForm.Script(html, "location = \"([^\"]+)\"").Groups[1].Value));
        }
    }
}
