/*
 * Creates activities straight in the database, has ActivitySite register and log in a member, and
 * posts the sign-up form of ActivitySingUpInfo.aspx with the packed fields its script would send.
 * Results are checked through the rows written, the member's list and print pages, and the QR
 * images. A second member built from Membership.Member tries to read, change and delete the same
 * registration, and the test checks that nothing changes. Batch dates lie in 2099 with
 * registration open since 2000, so the batch is open whenever the tests run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using Enterprise.Tests.Site;
using Xunit;
using ZXing;

namespace Enterprise.Tests.Activity
{
    [Collection("Site")]
    public class ActivitySignUpTests
    {
        private readonly SiteFixture _site;

        public ActivitySignUpTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>An activity (KindID 10600130) with one batch for two people and a hotel; returns the batch ID.</summary>
        private long NewActivity(out long resourceId)
        {
            // The SQL batch inserts the resource, sets ResourceID to ID where it is still null,
            // and answers SCOPE_IDENTITY as a bigint. That value is both the out value and the
            // ResourceID the batch links to.
            resourceId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, Content, PublicDate, Hits, MemberType, WarmTips, IsRadioTrainingClass, IsShowHotel, IsShowInvoice) VALUES ('10600130', 1, N'会员开放日', N'<p>活动介绍</p>', GETDATE(), 0, '0', N'请准时参加', 0, 1, 1) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            // StudentCount 2 gives the batch two places, which the full-batch test goes past with
            // three people. The registration window from 2000 to 2099-02-28 is open now.
            long classId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO Register_Meeting_TrainingClass (ResourceID, TrainingClassName, StudyDate, StudyDateEnd, TrainingBeginDate, TrainingEndDate, RegisterBeginDate, RegisterEndDate, StudyPlace, Price, DiscountPrice, StudentCount, HotelCount, MemberType, Status) VALUES (" + resourceId + ", N'第一批', '2099-03-01', '2099-03-02', '2099-03-01', '2099-03-02', '2000-01-01', '2099-02-28', N'会展中心', 300, 200, 2, 10, 0, 0) SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            // Hotel 7 on 2099-03-01 is the hotel and date the sign-up form picks.
            ActivitySite.Sql(_site, "INSERT INTO Register_Resource_MeetDatePlaces (TrainingClassID, HotelID, HotelName, HotelDate, StandRoomSum, SingRoomSum, Type) VALUES (" + classId + ", 7, N'会展酒店', '2099-03-01', 5, 2, 0)");
            return classId;
        }

        /// <summary>The sign-up form of the activity page, filled as its script sends it (StudentID and BillList packed from the person and invoice rows).</summary>
        private PageForm SignUpForm(long resourceId, long classId, string students, string bills)
        {
            // The form is read from the page in the shared client, so its hidden fields and action
            // are the page's own.
            PageForm form = PageForm.Get(_site.Client, "SelraTra/Activity/ActivitySingUpInfo.aspx?ID=" + resourceId, "//form[@id='signup']");
            // Checks that the page's script packs StudentID from the people rows, so the value set
            // below has the shape the script sends.
            PageForm.Script(form.Html, @"f\.StudentID\.value = pack\('people'\)");
            // INCID ends with a comma after the batch ID. The DateList entry names the hotel date,
            // and the test later expects StandRoom 2 from it.
            return form.Set("INCID", classId + ",").Set("StudentID", students).Set("BillList", bills).Set("IsHotel", "1").Set("HotelID", "7")
                .Set("DateList", "2099-03-01,2,0#").Set("Days", "1").Set("ContactName", "王五").Set("ContactPhone", "13900000000");
        }

        private static string Person(int i, string name, string mobile, long id = 0)
        {
            // For example, Person(1, "张三", "13800000001") gives
            // "ID1\t0㊣MemberName1\t张三㊣Mobile1\t13800000001". ID 0 adds a new person, and a given
            // ID names one already on the registration.
            return "ID" + i + "\t" + id + "㊣MemberName" + i + "\t" + name + "㊣Mobile" + i + "\t" + mobile;
        }

        [Fact]
        public void Member_SignsUpTwoPeopleWithHotelAndInvoice_ListsAndPrintsCheckInQrCodes()
        {
            long resourceId;
            long classId = NewActivity(out resourceId);
            // The account name carries the batch ID, so each run of the test registers a new
            // account.
            ActivitySite.RegisterAndLogIn(_site, "signup" + classId);

            PageForm form = SignUpForm(resourceId, classId, Person(1, "张三", "13800000001") + "㊣" + Person(2, "李四", "13800000002"),
                "Invoice0\t㊣BillCompanyName0\t示例公司㊣BillTaxpayer0\t91110000㊣BillPeopleNum0\t2㊣BillMoney0\t600㊣BillAddress0\ta㊣BillPhone0\t1㊣BillBank0\tb㊣BillMail0\tc");
            // The batch must appear as a CID choice whose id is "C" followed by the batch ID, and
            // the activity's warm tips must be on the page.
            Assert.Contains("name=\"CID\" id=\"C" + classId + "\"", form.Html);
            Assert.Contains("请准时参加", form.Html);
            string reply = form.SubmitForText();
            Assert.Equal("{value:0,text:\"" + "%u5B8C%u6210%u62A5%u540D" + "\"}", reply); // 完成报名

            // Only one registration exists for the new resource, so ExecuteScalar finds it.
            long regId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_Meeting_MemberRegister WHERE ResourceID=" + resourceId));
            string code = (string)ActivitySite.Sql(_site, "SELECT RegisterID FROM Register_Meeting_MemberRegister WHERE ID=" + regId);
            // 600 is two people at the batch Price of 300.
            Assert.Equal(600m, Convert.ToDecimal(ActivitySite.Sql(_site, "SELECT ShouldBalance FROM Register_Meeting_MemberRegister WHERE ID=" + regId)));
            Assert.Equal(2L, Convert.ToInt64(ActivitySite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_TrainingClassStudent WHERE MemberRegisterID=" + regId)));
            Assert.Equal(2L, Convert.ToInt64(ActivitySite.Sql(_site, "SELECT StandRoom FROM Register_Meeting_HotelList WHERE MemberRegisterID=" + regId)));
            Assert.Equal("示例公司", ActivitySite.Sql(_site, "SELECT BillCompanyName FROM Register_Invoice WHERE IsNull(Kind,0)=0 AND RegisterID=" + regId));
            // The sign-up writes a QR image named after the registration's RegisterID.
            Assert.True(File.Exists(Path.Combine(_site.SiteDir, "SelraTra", "Activity", "QCodeImg", code + ".jpg")));

            string list = _site.Client.GetStringAsync("SelraTra/Activity/MyActivitySingUpDefault.aspx").Result;
            Assert.Contains(code, list);
            // The list shows the registration's code and "2(0)".
            Assert.Contains("2(0)", list);

            string print = _site.Client.GetStringAsync("SelraTra/Activity/MyActivitySingUpPrint.aspx?ID=" + regId).Result;
            Assert.Contains("张三", print);
            // One QR image is expected for each of the two people.
            MatchCollection imgs = Regex.Matches(print, "src=\"(QCodeImg/[^\"]+)\"");
            Assert.Equal(2, imgs.Count);
            // The lowest student ID belongs to the first person, whose image comes first.
            long stuId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT MIN(ID) FROM Register_Meeting_TrainingClassStudent WHERE MemberRegisterID=" + regId));
            // The image path in the src is relative to the Activity folder.
            byte[] img = _site.Client.GetByteArrayAsync("SelraTra/Activity/" + imgs[0].Groups[1].Value).Result;
            using (Bitmap bmp = new Bitmap(new MemoryStream(img)))
                Assert.Equal(code + "%23" + stuId, new BarcodeReader().Decode(bmp).Text);
        }

        [Fact]
        public void SignUp_RefusesAFullBatch_EditsDeletesInvoiceAndDeletes()
        {
            long resourceId;
            long classId = NewActivity(out resourceId);
            ActivitySite.RegisterAndLogIn(_site, "full" + classId);
            string bill = "Invoice0\t㊣BillCompanyName0\t甲公司㊣BillTaxpayer0\t1㊣BillPeopleNum0\t1㊣BillMoney0\t200㊣BillAddress0\ta㊣BillPhone0\t1㊣BillBank0\tb㊣BillMail0\tc";

            // Nothing is expected to be written for the refused sign-up, as the next line checks.
            Assert.StartsWith("{value:-1001,", SignUpForm(resourceId, classId, Person(1, "赵一", "1") + "㊣" + Person(2, "钱二", "2") + "㊣" + Person(3, "孙三", "3"), "").SubmitForText()); // only two places
            Assert.Null(ActivitySite.Sql(_site, "SELECT ID FROM Register_Meeting_MemberRegister WHERE ResourceID=" + resourceId));
            // One person with one invoice fits and is taken.
            Assert.StartsWith("{value:0,", SignUpForm(resourceId, classId, Person(1, "赵一", "1"), bill).SubmitForText());
            long regId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_Meeting_MemberRegister WHERE ResourceID=" + resourceId));

            // the list's 修改 opens the page in edit mode with the registration's people and invoices
            string list = _site.Client.GetStringAsync("SelraTra/Activity/MyActivitySingUpDefault.aspx").Result;
            // The 修改 call carries the registration ID, and the script's location prefix plus that
            // ID opens the edit page.
            Assert.Contains("NewEdit(" + regId + ")", list);
            PageForm edit = PageForm.Get(_site.Client, "SelraTra/Activity/" + PageForm.Script(list, @"location = '([^']+)' \+ id").Groups[1].Value + regId, "//form[@id='signup']");
            // MID holds the registration being edited.
            Assert.Equal(regId.ToString(), edit["MID"]);
            Assert.Contains("赵一", edit.Html);
            // The first invoice's ID is read from the BillJSON the page embeds.
            string billId = System.Text.RegularExpressions.Regex.Match(edit.Html, "BillJSON = \\[\\{\"ID\":\"(\\d+)\"").Groups[1].Value;
            // The delete address prefix comes from the script's fetch call, which appends the ID.
            string delBill = PageForm.Script(edit.Html, @"fetch\('([^']+)' \+ id").Groups[1].Value;
            // another member deleting this invoice by its id leaves it in place
            using (var other = new Membership.Member(_site))
                other.Get("SelraTra/Activity/" + delBill + billId);
            // The other member's delete left the invoice in place.
            Assert.Equal(1L, Convert.ToInt64(ActivitySite.Sql(_site, "SELECT COUNT(*) FROM Register_Invoice WHERE IsNull(Kind,0)=0 AND RegisterID=" + regId)));
            string answer = _site.Client.GetStringAsync("SelraTra/Activity/" + delBill + billId).Result; // the script reads code 100 from it and shows 删除成功
            // The regular expression is taken from the page's own script and applied to the
            // answer, and its first group must be "100".
            Assert.Equal("100", System.Text.RegularExpressions.Regex.Match(answer, PageForm.Script(edit.Html, @"var r = /(.+?)/\.exec\(t\), done").Groups[1].Value).Groups[1].Value);
            // Checks that the script shows 删除成功 when that match succeeds.
            PageForm.Script(edit.Html, @"alert\(done \? '删除成功'");
            // The owner's delete removed the invoice.
            Assert.Equal(0L, Convert.ToInt64(ActivitySite.Sql(_site, "SELECT COUNT(*) FROM Register_Invoice WHERE IsNull(Kind,0)=0 AND RegisterID=" + regId)));
            using (var other = new Membership.Member(_site))
                other.Get("SelraTra/Activity/ActivitySingUpInfo.aspx?method=del&ID=" + regId);
            // The other member's delete of the registration left it in place.
            Assert.Equal(1L, Convert.ToInt64(ActivitySite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_MemberRegister WHERE ID=" + regId)));
            // another member opening this registration's 修改 does not see its people, and their save leaves them as they were
            using (var other = new Membership.Member(_site))
            {
                // The edit page opened by the other member must not show this registration's
                // person.
                Assert.DoesNotContain("赵一", other.Get("SelraTra/Activity/" + PageForm.Script(list, @"location = '([^']+)' \+ id").Groups[1].Value + regId));
                // The other member posts to the form's action with this registration's MID.
                other.Post(edit.Action.ToString(), "MID", regId.ToString(), "INCID", classId + ",", "StudentID", Person(1, "孙三", "3"));
            }
            // The person on the registration is still the one the owner entered.
            Assert.Equal("赵一", ActivitySite.Sql(_site, "SELECT P.MemberName FROM Register_Meeting_TrainingClassStudent T INNER JOIN Register_Member P ON P.ID=T.MemberID WHERE T.MemberRegisterID=" + regId));
            // The existing person's member ID is passed, so the edit renames that person instead
            // of adding a new one.
            long memberId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT MIN(MemberID) FROM Register_Meeting_TrainingClassStudent WHERE MemberRegisterID=" + regId));
            // The owner's edit renames the first person, adds a second, and clears BillList.
            Assert.StartsWith("{value:0,", edit.Set("INCID", classId + ",").Set("StudentID", Person(1, "赵一一", "1", memberId) + "㊣" + Person(2, "钱二", "2")).Set("BillList", "").SubmitForText());
            // After the edit the registration holds two people.
            Assert.Equal(2L, Convert.ToInt64(ActivitySite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_TrainingClassStudent WHERE MemberRegisterID=" + regId)));

            // where the site serves another association (here 4), the list's activity link calls that association's edit, which opens the same page
            object regType = ActivitySite.Sql(_site, "SELECT ParamValue FROM System_ParamValue WHERE ParamTypeID=10403015 AND ParamValueID='1'");
            // Switches to association type 4, and the finally block writes the saved value back.
            ActivitySite.Sql(_site, "UPDATE System_ParamValue SET ParamValue='4' WHERE ParamTypeID=10403015 AND ParamValueID='1'");
            try
            {
                string zzs = _site.Client.GetStringAsync("SelraTra/Activity/MyActivitySingUpDefault.aspx").Result;
                // Under type 4 the list's link calls ZzsEdit with the registration ID.
                Assert.Contains("onclick=\"_trclass.ZzsEdit(" + regId + ");\"", zzs);
                // The script maps ZzsEdit to NewEdit, so the same edit page opens.
                PageForm.Script(zzs, @"ZzsEdit: NewEdit,");
                // The edit page reached this way must hold the same MID.
                Assert.Equal(regId.ToString(), PageForm.Get(_site.Client, "SelraTra/Activity/" + PageForm.Script(zzs, @"location = '([^']+)' \+ id").Groups[1].Value + regId, "//form[@id='signup']")["MID"]);
            }
            finally
            {
                ActivitySite.Sql(_site, "UPDATE System_ParamValue SET ParamValue='" + regType + "' WHERE ParamTypeID=10403015 AND ParamValueID='1'");
            }

            // the list's 删除
            Assert.Contains("_trclass.del(" + regId + ")", list);
            // The delete prefix comes from the list script's fetch call.
            string del = PageForm.Script(list, @"fetch\('([^']+)' \+ id").Groups[1].Value;
            // The registration is deleted through the list's own address.
            Assert.StartsWith("{value:0,", _site.Client.GetStringAsync("SelraTra/Activity/" + del + regId).Result);
            // Deleting the registration also removes its people.
            Assert.Equal(0L, Convert.ToInt64(ActivitySite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_TrainingClassStudent WHERE MemberRegisterID=" + regId)));
        }
    }
}
