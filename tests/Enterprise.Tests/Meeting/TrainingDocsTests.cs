/*
 * Checks the Word files the training side produces after a registration. The receipt form and the
 * tax declaration are downloaded as .docx zips from the links on the member's training list. Their
 * document.xml text is searched for the class, person, project, dates, amounts and capital-letter
 * totals. The receipt's embedded image is decoded as a QR code that must begin with the student
 * number, and a second test raises the class price to check a ten-thousands amount in capitals.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Meeting
{
    [Collection("Site")]
    public class TrainingDocsTests
    {
        private readonly SiteFixture _site;

        public TrainingDocsTests(SiteFixture site)
        {
            _site = site;
        }

        private static ZipArchive Word(HttpClient c, string url)
        {
            byte[] bytes = c.GetByteArrayAsync(url).Result;
            // A zip file begins with the byte 'P'; if it does not, the failure message prints the
            // whole response, so a server error page shows up in the test output.
            Assert.True(bytes[0] == (byte)'P', Encoding.UTF8.GetString(bytes));
            return new ZipArchive(new MemoryStream(bytes));
        }

        private static string Body(ZipArchive doc)
        {
            // The body text of a .docx is kept in word/document.xml, read here as UTF-8.
            using (StreamReader r = new StreamReader(doc.GetEntry("word/document.xml").Open(), Encoding.UTF8))
                return r.ReadToEnd();
        }

        [Fact]
        public void RegisteredTraining_DownloadsReceiptWithQr_AndTaxDeclaration()
        {
            long[] t = MeetingSite.AddTraining(_site, "物业培训D");
            string user = "trD" + DateTime.Now.Ticks % 1000000;
            HttpClient c = MeetingSite.NewMember(_site, user);
            Assert.Equal("{\"status\":445}", TrainingRegistrationTests.RegForm(c, "SelraTra/Training/TrainingInfo.aspx?ID=" + t[0], "MemberName", "赵六", "JobTitle", "1",
                "Mobile", "13800000004", "OfficeProjectName", "项目D", "TaxRegistNo", "税号D").SubmitForText());
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_MemberRegister WHERE ResourceID=" + t[0]));
            // The student number is read now to compare with the QR code text later.
            string stuNo = Convert.ToString(MeetingSite.Sql(_site, "SELECT StudentNo FROM Register_TrainingClassStudent WHERE MemberRegisterID=" + reg));

            // my trainings list links each registration to its Word form (typeId 1) and tax declaration (typeId 2)
            string list = c.GetStringAsync("SelraTra/Training/Default.aspx").Result;
            // Builds the HTML-decoded download path for a given typeId of this registration, taken
            // from the list page's link.
            Func<int, string> link = type => System.Net.WebUtility.HtmlDecode(PageForm.Script(list, "href=\"[^\"]*/SelraTra/(Training/download\\.aspx\\?method=down&amp;typeId=" + type + "&amp;id=" + reg + ")\"").Groups[1].Value);
            ZipArchive receipt = Word(c, "SelraTra/" + link(1));
            string body = Body(receipt);
            Assert.Contains("物业培训D一班", body);
            Assert.Contains("赵六", body);
            Assert.Contains("项目D", body);
            Assert.Contains("2030-06-01~2030-06-03", body);
            // The first entry under word/media/ is taken as the QR image.
            ZipArchiveEntry img = receipt.Entries.First(e => e.FullName.StartsWith("word/media/"));
            using (MemoryStream ms = new MemoryStream())
            {
                img.Open().CopyTo(ms);
                // The QR text must begin with the student number followed by #.
                Assert.StartsWith(stuNo + "#", MeetingSite.DecodeQr(ms.ToArray()));
            }

            string tax = Body(Word(c, "SelraTra/" + link(2)));
            Assert.Contains("税号D", tax);
            Assert.Contains("培训报名费", tax);
            // 485.00 and 15.00 are expected beside the total in capitals, 伍佰元整, since 485 + 15 =
            // 500.
            Assert.Contains("485.00", tax);
            Assert.Contains("15.00", tax);
            Assert.Contains("伍佰元整", tax);
        }

        [Fact]
        public void TaxDeclaration_WritesTenThousandsInCapitals()
        {
            long[] t = MeetingSite.AddTraining(_site, "物业培训W");
            // With the price set to 100000, the declaration must write 壹拾万元整.
            MeetingSite.Sql(_site, "UPDATE Register_TrainingClass SET Price=100000 WHERE ID=" + t[1]);
            string user = "trW" + DateTime.Now.Ticks % 1000000;
            HttpClient c = MeetingSite.NewMember(_site, user);
            Assert.Equal("{\"status\":445}", TrainingRegistrationTests.RegForm(c, "SelraTra/Training/TrainingInfo.aspx?ID=" + t[0], "MemberName", "钱七", "JobTitle", "1",
                "Mobile", "13800000005", "OfficeProjectName", "项目W", "TaxRegistNo", "税号W").SubmitForText());
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_MemberRegister WHERE ResourceID=" + t[0]));
            // The download path is built directly here instead of being read from the list page.
            Assert.Contains("壹拾万元整", Body(Word(c, "SelraTra/Training/download.aspx?method=down&typeId=2&id=" + reg)));
        }
    }
}
