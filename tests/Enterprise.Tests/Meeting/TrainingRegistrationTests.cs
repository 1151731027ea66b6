using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Meeting
{
    [Collection("Site")]
    public class TrainingRegistrationTests
    {
        private readonly SiteFixture _site;

        public TrainingRegistrationTests(SiteFixture site)
        {
            _site = site;
        }

        private static string Bill(string company)
        {
            return MeetingSite.SaveString("Invoice0", "", "BillCompanyName0", company, "BillTaxpayer0", "9111", "BillPeopleNum0", "1", "BillMoney0", "500",
                "BillAddress0", "北京", "BillPhone0", "010", "BillBank0", "工行", "BillCredit0", "", "BillMail0", "a@b.c", "BillContact0", "王五");
        }

        [Fact]
        public void Member_RegistersStaff_SeesItListedWithInvoice_PrintsNoticeWithQr_Cancels()
        {
            long[] t = MeetingSite.AddTraining(_site, "物业培训A");
            string user = "trA" + DateTime.Now.Ticks % 1000000;
            HttpClient c = MeetingSite.NewMember(_site, user);
            long me = MeetingSite.MemberId(_site, user);
            Assert.Contains("value=\"" + t[1] + "\"", c.GetStringAsync("SelraTra/Training/TrainingInfo.aspx?ID=" + t[0]).Result);

            // first row: member, class name, class id, class id, people, fees; then one row per person
            string person = "张三,男,a@b.c,1," + user + ",1,朝阳,0,项目A,地址A,13800000001,010,,税号,电话,账号,银行,13800000001,3,项目,家,x,";
            string r = MeetingSite.Post(c, "SelraTra/Training/TrainingInfo.aspx?method=save", "rid", t[0].ToString(),
                "valList", me + ",物业培训A一班," + t[1] + "," + t[1] + ",1,500,0,0,0#" + person, "ContactName", "王五", "ContactMobile", "139", "IsShowHotel", "0", "MRegister", "0", "BillList", Bill("乙公司"));
            Assert.Equal("{\"status\":445}", r);
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "SELECT MAX(ID) FROM Register_MemberRegister WHERE ResourceID=" + t[0]));
            string regNo = Convert.ToString(MeetingSite.Sql(_site, "SELECT RegisterID FROM Register_MemberRegister WHERE ID=" + reg));
            Assert.StartsWith("PX", regNo);

            // a second registration of the same class is refused
            Assert.Contains("9010", MeetingSite.Post(c, "SelraTra/Training/TrainingInfo.aspx?method=save", "rid", t[0].ToString(),
                "valList", me + ",物业培训A一班," + t[1] + "," + t[1] + ",1,500,0,0,0#" + person.Replace("张三", "李四"), "MRegister", "0", "IsShowHotel", "0"));

            string list = c.GetStringAsync("SelraTra/Training/Default.aspx").Result;
            Assert.Contains(regNo, list);
            Assert.Contains("乙公司", c.GetStringAsync("SelraTra/Meeting/BillList.aspx").Result);
            Assert.Contains("张三", c.GetStringAsync("SelraTra/Training/TrainingInfo.aspx?method=NewList&id=" + reg).Result);

            string print = c.GetStringAsync("SelraTra/Training/MyRegisterPrint.aspx?ID=" + reg).Result;
            Match img = Regex.Match(print, "QCodeImg/([0-9a-f-]+\\.jpg)");
            Assert.True(img.Success);
            string qr = MeetingSite.DecodeQr(c.GetByteArrayAsync("SelraTra/Training/QCodeImg/" + img.Groups[1].Value).Result);
            Assert.Equal(regNo + "-01##张三##13800000001", qr);

            Assert.Contains("\"Code\":100", c.GetStringAsync("SelraTra/Training/TrainingInfo.aspx?method=del&ID=" + reg).Result);
            Assert.Equal(0L, Convert.ToInt64(MeetingSite.Sql(_site, "SELECT COUNT(*) FROM Register_MemberRegister WHERE ID=" + reg)));
        }

        [Fact]
        public void NorsalixTraining_AwardsPointsOnce_ShownInRankingAndDetail()
        {
            long[] t = MeetingSite.AddTraining(_site, "物业培训B");
            string user = "trB" + DateTime.Now.Ticks % 1000000;
            HttpClient c = MeetingSite.NewMember(_site, user);
            long me = MeetingSite.MemberId(_site, user);
            MeetingSite.Sql(_site, "INSERT INTO Register_CompanyMember(MemberID,StatusID,CompanyName) VALUES(" + me + ",0,N'积分测试公司')");
            Assert.Contains("value=\"" + t[1] + "\"", c.GetStringAsync("SelraTra/Training/TrainingInfo_norsalix.aspx?ID=" + t[0]).Result);

            string person = "张三,男,a@b.c,1,,{0},朝阳,项目A,地址A,{1},010,,税号,电话,账号,银行,{1},3,0,0,30,本科,汉,物业,1990-01-01,地址";
            for (int i = 0; i < 2; i++)
            {
                string r = MeetingSite.Post(c, "SelraTra/Training/TrainingInfo_norsalix.aspx?method=save", "rid", t[0].ToString(),
                    "valList", me + ",物业培训B一班," + t[1] + "," + t[1] + ",1,500,0,0,0#" + string.Format(person, user, "1380000000" + i),
                    "MRegister", "0", "IsShowHotel", "0", "BillList", Bill("丙公司"));
                Assert.Contains(i == 0 ? "445" : "9010", r);
            }
            Assert.Equal(5m, Convert.ToDecimal(MeetingSite.Sql(_site, "SELECT SUM(TypeValue) FROM Register_CompanyScore WHERE MemberID=" + me)));

            string rank = c.GetStringAsync("SelraTra/Integral/Default.aspx").Result;
            Assert.Matches("我的积分：<span id=\"myScore\">5(\\.00)?</span>", rank);
            Assert.Contains("积分测试公司", rank);
            Assert.Contains("参加培训：物业培训B", c.GetStringAsync("SelraTra/Integral/Detail.aspx?ID=" + me + "&Term=" + DateTime.Now.Year).Result);
        }
    }
}
