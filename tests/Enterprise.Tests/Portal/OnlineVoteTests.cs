/*
 * Checks the online vote through its phone page and its desktop page. Each one loads the voter
 * mark, counts one support, refuses a second support because MaxCount is 1, and then lists the
 * supported item with 取消支持. The voter is marked by the client's IP, so the desktop part runs on a
 * second vote of its own. Get fetches a page as a string.
 */
using System;
using Enterprise.Tests.Site;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.Portal
{
    [Collection("Site")]
    public class OnlineVoteTests
    {
        private readonly SiteFixture _site;

        public OnlineVoteTests(SiteFixture site)
        {
            _site = site;
        }

        private string Get(string url)
        {
            return _site.Client.GetStringAsync(url).Result;
        }

        [Fact]
        public void Vote_CountsSupportUpToTheLimitPerVoter()
        {
            // Each call makes a vote that is open from yesterday until tomorrow, with MaxCount 1.
            Func<long> newVote = () => Convert.ToInt64(PortalData.Run(_site, @"INSERT INTO Vote_Info (Title, Content, EndContent, VoteMark, MaxCount, BeginDate, EndDate) VALUES (N'最美物业人', N'投票说明', N'结束语', 1, 1, DATEADD(d,-1,GETDATE()), DATEADD(d,1,GETDATE())); SELECT SCOPE_IDENTITY()"));
            long vote = newVote();
            long a = Convert.ToInt64(PortalData.Run(_site, "INSERT INTO Vote_Item (VoteID, ItemName, PageURL) VALUES (@p0, N'候选甲', 'http://a.example'); SELECT SCOPE_IDENTITY()", vote));
            long b = Convert.ToInt64(PortalData.Run(_site, "INSERT INTO Vote_Item (VoteID, ItemName) VALUES (@p0, N'候选乙'); SELECT SCOPE_IDENTITY()", vote));
            string phone = "VoteManage/RalvarioDefaultPhone.aspx?ID=" + vote + "&Action=";

            // LoadContent answers Content, EndContent and Title joined by §.
            Assert.Equal("投票说明§结束语§最美物业人", Get(phone + "LoadContent"));
            // LoadVote wraps its JSON in parentheses, which are trimmed before parsing.
            Assert.Equal("127.0.0.1", JObject.Parse(Get(phone + "LoadVote").Trim('(', ')')).Value<string>("FigerStr")); // voter marked by IP
            Assert.Equal("({code1:1,code2:1,VoteCount:1})", Get(phone + "Supp&Type=1&ItemID=" + a));
            // code1 -2 with a VoteCount of 0: the voter's one support is already used.
            Assert.Equal("({code1:-2,code2:0,VoteCount:0})", Get(phone + "Supp&Type=1&ItemID=" + b)); // one item per voter
            Assert.Contains("取消支持", Get(phone + "LoadItem"));
            // Visit with Type 3 counts a view of the item; PopCount is 1 after the first view.
            Assert.Equal("({code:1,PopCount:1})", Get(phone + "Visit&Type=3&ItemID=" + a));

            // the desktop page asks LoadVote for the voter mark (the IP here) and sends it with each support
            vote = newVote(); // a vote of its own: the phone page above marked this voter by the same IP
            a = Convert.ToInt64(PortalData.Run(_site, "INSERT INTO Vote_Item (VoteID, ItemName) VALUES (@p0, N'候选丙'); SELECT SCOPE_IDENTITY()", vote));
            b = Convert.ToInt64(PortalData.Run(_site, "INSERT INTO Vote_Item (VoteID, ItemName) VALUES (@p0, N'候选丁'); SELECT SCOPE_IDENTITY()", vote));
            string page = Get("VoteManage/RalvarioDefault.aspx?ID=" + vote);
            // The script's url variable holds the handler address, relative to VoteManage, in a
            // form where the action name can be appended directly.
            string url = "VoteManage/" + PageForm.Script(page, "url = \"([^\"]+)\"").Groups[1].Value;
            PageForm.Script(page, "get\\(\"LoadVote\"");
            string mark = JObject.Parse(Get(url + "LoadVote&ID=" + vote).Trim('(', ')')).Value<string>("FigerStr");
            Assert.Equal("127.0.0.1", mark);
            // The mark read from LoadVote goes back as FigerID with each support and LoadItem
            // call.
            Assert.Equal("({code1:1,code2:1,VoteCount:1})", Get(url + "Supp&ItemID=" + b + "&Type=1&ID=" + vote + "&FigerID=" + mark));
            Assert.Equal("({code1:-2,code2:0,VoteCount:0})", Get(url + "Supp&ItemID=" + a + "&Type=1&ID=" + vote + "&FigerID=" + mark));
            Assert.Contains("取消支持", Get(url + "LoadItem&ID=" + vote + "&FigerID=" + mark));
        }
    }
}
