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
            resourceId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO WEB_Resource (KindID, TypeID, Title, Content, PublicDate, Hits, MemberType, WarmTips, IsRadioTrainingClass, IsShowHotel, IsShowInvoice) VALUES ('10600130', 1, N'会员开放日', N'<p>活动介绍</p>', GETDATE(), 0, '0', N'请准时参加', 0, 1, 1) UPDATE WEB_Resource SET ResourceID=ID WHERE ResourceID IS NULL SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            long classId = Convert.ToInt64(ActivitySite.Sql(_site, "INSERT INTO Register_Meeting_TrainingClass (ResourceID, TrainingClassName, StudyDate, StudyDateEnd, TrainingBeginDate, TrainingEndDate, RegisterBeginDate, RegisterEndDate, StudyPlace, Price, DiscountPrice, StudentCount, HotelCount, MemberType, Status) VALUES (" + resourceId + ", N'第一批', '2099-03-01', '2099-03-02', '2099-03-01', '2099-03-02', '2000-01-01', '2099-02-28', N'会展中心', 300, 200, 2, 10, 0, 0) SELECT CAST(SCOPE_IDENTITY() AS bigint)"));
            ActivitySite.Sql(_site, "INSERT INTO Register_Resource_MeetDatePlaces (TrainingClassID, HotelID, HotelName, HotelDate, StandRoomSum, SingRoomSum, Type) VALUES (" + classId + ", 7, N'会展酒店', '2099-03-01', 5, 2, 0)");
            return classId;
        }

        private Dictionary<string, string> SignUpForm(long classId, string registerId, string students, string bills)
        {
            return new Dictionary<string, string>
            {
                { "INCID", classId + "," }, { "MID", registerId }, { "StudentID", students }, { "BillList", bills },
                { "IsHotel", "1" }, { "HotelID", "7" }, { "DateList", "2099-03-01,2,0#" }, { "Days", "1" },
                { "QRCodeSaveDir", Path.Combine(_site.SiteDir, "SelraTra", "Activity", "QCodeImg") + Path.DirectorySeparatorChar },
                { "ContactName", "王五" }, { "ContactPhone", "13900000000" },
            };
        }

        private static string Person(int i, string name, string mobile, long id = 0)
        {
            return "ID" + i + "\t" + id + "㊣MemberName" + i + "\t" + name + "㊣Mobile" + i + "\t" + mobile;
        }

        [Fact]
        public void Member_SignsUpTwoPeopleWithHotelAndInvoice_ListsAndPrintsCheckInQrCodes()
        {
            long resourceId;
            long classId = NewActivity(out resourceId);
            ActivitySite.RegisterAndLogIn(_site, "signup" + classId);

            string form = _site.Client.GetStringAsync("SelraTra/Activity/ActivitySingUpInfo.aspx?ID=" + resourceId).Result;
            Assert.Contains("name=\"CID\" id=\"C" + classId + "\"", form);
            Assert.Contains("请准时参加", form);

            string reply = ActivitySite.Post(_site, "SelraTra/Activity/ActivitySingUpInfo.aspx?method=registeredit", SignUpForm(classId, "0",
                Person(1, "张三", "13800000001") + "㊣" + Person(2, "李四", "13800000002"),
                "Invoice0\t㊣BillCompanyName0\t示例公司㊣BillTaxpayer0\t91110000㊣BillPeopleNum0\t2㊣BillMoney0\t600㊣BillAddress0\ta㊣BillPhone0\t1㊣BillBank0\tb㊣BillMail0\tc"));
            Assert.Equal("{value:0,text:\"" + "%u5B8C%u6210%u62A5%u540D" + "\"}", reply); // 完成报名

            long regId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_Meeting_MemberRegister WHERE ResourceID=" + resourceId));
            string code = (string)ActivitySite.Sql(_site, "SELECT RegisterID FROM Register_Meeting_MemberRegister WHERE ID=" + regId);
            Assert.Equal(600m, Convert.ToDecimal(ActivitySite.Sql(_site, "SELECT ShouldBalance FROM Register_Meeting_MemberRegister WHERE ID=" + regId)));
            Assert.Equal(2L, Convert.ToInt64(ActivitySite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_TrainingClassStudent WHERE MemberRegisterID=" + regId)));
            Assert.Equal(2L, Convert.ToInt64(ActivitySite.Sql(_site, "SELECT StandRoom FROM Register_Meeting_HotelList WHERE MemberRegisterID=" + regId)));
            Assert.Equal("示例公司", ActivitySite.Sql(_site, "SELECT BillCompanyName FROM Register_Invoice WHERE IsNull(Kind,0)=0 AND RegisterID=" + regId));
            Assert.True(File.Exists(Path.Combine(_site.SiteDir, "SelraTra", "Activity", "QCodeImg", code + ".jpg")));

            string list = _site.Client.GetStringAsync("SelraTra/Activity/MyActivitySingUpDefault.aspx").Result;
            Assert.Contains(code, list);
            Assert.Contains("2(0)", list);

            string print = _site.Client.GetStringAsync("SelraTra/Activity/MyActivitySingUpPrint.aspx?ID=" + regId).Result;
            Assert.Contains("张三", print);
            MatchCollection imgs = Regex.Matches(print, "src=\"(QCodeImg/[^\"]+)\"");
            Assert.Equal(2, imgs.Count);
            long stuId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT MIN(ID) FROM Register_Meeting_TrainingClassStudent WHERE MemberRegisterID=" + regId));
            byte[] img = _site.Client.GetByteArrayAsync("SelraTra/Activity/" + imgs[0].Groups[1].Value).Result;
            using (Bitmap bmp = new Bitmap(new MemoryStream(img)))
                Assert.Equal(code + "%23" + stuId, new BarcodeReader().Decode(bmp).Text);
        }

        [Fact]
        public void SignUp_RefusesAFullBatchAndASecondRegistration_AndDeletes()
        {
            long resourceId;
            long classId = NewActivity(out resourceId);
            ActivitySite.RegisterAndLogIn(_site, "full" + classId);
            string url = "SelraTra/Activity/ActivitySingUpInfo.aspx?method=registeredit";

            string reply = ActivitySite.Post(_site, url, SignUpForm(classId, "0", Person(1, "赵一", "1") + "㊣" + Person(2, "钱二", "2") + "㊣" + Person(3, "孙三", "3"), ""));
            Assert.StartsWith("{value:-1001,", reply); // only two places in the batch
            Assert.Null(ActivitySite.Sql(_site, "SELECT ID FROM Register_Meeting_MemberRegister WHERE ResourceID=" + resourceId));

            Assert.StartsWith("{value:0,", ActivitySite.Post(_site, url, SignUpForm(classId, "0", Person(1, "赵一", "1"), "")));
            Assert.StartsWith("{value:-1,", ActivitySite.Post(_site, url, SignUpForm(classId, "0", Person(1, "李四", "4"), ""))); // already registered

            long regId = Convert.ToInt64(ActivitySite.Sql(_site, "SELECT ID FROM Register_Meeting_MemberRegister WHERE ResourceID=" + resourceId));
            Assert.StartsWith("{value:0,", _site.Client.GetStringAsync("SelraTra/Activity/ActivitySingUpInfo.aspx?method=del&ID=" + regId).Result);
            Assert.Equal(0L, Convert.ToInt64(ActivitySite.Sql(_site, "SELECT COUNT(*) FROM Register_Meeting_TrainingClassStudent WHERE MemberRegisterID=" + regId)));
        }
    }
}
