/*
 * Seeds a registration with two attendees and downloads the second attendee's sign-in code through
 * DownloadFile.aspx. The QR text must point at the verification page with that attendee's student,
 * registration and batch-link IDs. Only that attendee's row gets an image name, and a second
 * download returns the same bytes.
 */
using System;
using System.Net.Http;
using Enterprise.Tests.Site;
using Xunit;

namespace Enterprise.Tests.Meeting
{
    [Collection("Site")]
    public class AttendeeQrDownloadTests
    {
        private readonly SiteFixture _site;

        public AttendeeQrDownloadTests(SiteFixture site)
        {
            _site = site;
        }

        [Fact]
        public void Member_DownloadsOneAttendeesSignInCode_WhichIsKept()
        {
            long[] m = MeetingSite.AddMeeting(_site, "年会Q", 10);
            HttpClient c = MeetingSite.NewMember(_site, "mqr" + DateTime.Now.Ticks % 100000);
            // The registration is written directly for meeting m[0], with a fixed number and
            // member ID 0.
            long reg = Convert.ToInt64(MeetingSite.Sql(_site, "INSERT INTO Register_Meeting_MemberRegister(RegisterID,MemberID,ResourceID,RegisterDate,Status) VALUES('HYQ',0," + m[0] + ",GETDATE(),3) SELECT SCOPE_IDENTITY()"));
            // The batch-link row, with Amount 2, joins the registration to the meeting's batch,
            // and both student rows point at it.
            long link = Convert.ToInt64(MeetingSite.Sql(_site, "INSERT INTO Register_Meeting_MemberRegisterTrainingClass(MemberRegisterID,TrainingClassID,Amount) VALUES(" + reg + "," + m[1] + ",2) SELECT SCOPE_IDENTITY()"));
            long[] person = new long[2], stu = new long[2];
            for (int i = 0; i < 2; i++)
            {
                person[i] = Convert.ToInt64(MeetingSite.Sql(_site, "INSERT INTO Register_Member(MemberName,RegisterID) VALUES(N'人员" + i + "','qp" + reg + "_" + i + "') SELECT SCOPE_IDENTITY()"));
                stu[i] = Convert.ToInt64(MeetingSite.Sql(_site, "INSERT INTO Register_Meeting_TrainingClassStudent(MemberRegisterTrainingClassID,MemberRegisterID,MemberID) VALUES(" + link + "," + reg + "," + person[i] + ") SELECT SCOPE_IDENTITY()"));
            }

            string url = "SelraTra/Common/DownloadFile.aspx?type=2&ID=" + reg + "&MemberID=" + person[1];
            byte[] jpeg = c.GetByteArrayAsync(url).Result;
            Assert.Equal("pages-activety/sign-managment/verification?t=1&p1=" + stu[1] + "&p2=" + reg + "&p3=" + link, MeetingSite.DecodeQr(jpeg));
            string saved = Convert.ToString(MeetingSite.Sql(_site, "SELECT QRCodeImageName FROM Register_Meeting_TrainingClassStudent WHERE ID=" + stu[1]));
            Assert.EndsWith(".jpg", saved);
            // The first attendee's code was never downloaded, so its image name is still empty.
            Assert.Equal("", Convert.ToString(MeetingSite.Sql(_site, "SELECT IsNull(QRCodeImageName,'') FROM Register_Meeting_TrainingClassStudent WHERE ID=" + stu[0])));
            // The kept image is served again, byte for byte.
            Assert.Equal(jpeg, c.GetByteArrayAsync(url).Result);
        }
    }
}
