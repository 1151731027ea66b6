/*
 * Checks an attendance machine end to end. A machine is added for department 2 and limited to that
 * department's staff. Sync is then switched on through system parameters that point at a temporary
 * database file, built from the repository's db/zk/tables.sql. A single AutoRun pushes the
 * machine, its area and the allowed staff out and pulls the seeded punch back in. App keeps its
 * connection string and sync flag in static state, and Dispose clears the string and deletes the
 * file.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using COSystemLib.Base;
using HumanResourceLib.Assess.WorkCheck;
using Xunit;
using static Enterprise.Tests.Hr.HrTest;

namespace Enterprise.Tests.Hr
{
    /// <summary>Attendance machines, their access rules, and the sync with the ZKTeco attendance database.</summary>
    [Collection("HrDatabase")]
    public class AttendanceMachineTests : IDisposable
    {
        /// <summary>
        /// A fresh file name for each test instance keeps runs from sharing the machine-side
        /// database.
        /// </summary>
        private readonly string zk = Path.Combine(Path.GetTempPath(), "zk-test-" + Guid.NewGuid().ToString("N") + ".db");

        public AttendanceMachineTests(HrDatabase db)
        {
            HrDatabase.Login(1);
            // Creates the machine-side tables in the file before any sync call.
            HrDatabase.RunScripts(zk, new[] { Path.Combine(Enterprise.Tests.Site.SiteFixture.RepoRoot, "db", "zk", "tables.sql") });
        }

        public void Dispose()
        {
            // Clears the static connection string set during the test so it no longer names the
            // deleted file.
            App.ConnectionString = string.Empty;
            if (File.Exists(zk)) File.Delete(zk);
        }

        private DataTable Zk(string sql)
        {
            // Zk goes through App's own connection, which after the switch below points at the
            // temporary file.
            return App.DataQuery(sql);
        }

        [Fact]
        public void MachineRulesAndTwoWaySync()
        {
            Exec("Insert Into System_Users(UserName,certificateName,DepartmentID,UserStatus) Values(N'打卡甲','KF001',2,'1')");
            Exec("Insert Into System_Users(UserName,certificateName,DepartmentID,UserStatus) Values(N'打卡乙','ZB001',1,'1')");
            // Only 打卡甲 is in department 2; 打卡乙 in department 1 is the employee the machine must
            // refuse.
            long a = Convert.ToInt64(Rows("Select UserID From System_Users Where certificateName='KF001'").Rows[0][0]);

            App app = new App();
            long id; string code;
            Success(app.Add(new Hashtable { { "AppName", "客服部前台" }, { "DepartmentID", "2" }, { "Status", "1" }, { "CreateUserID", "1" } }, out id, out code));
            Assert.True(id > 0);
            // The serial number is set directly so the punch below can name SN-KF-01.
            Exec("Update HR_WorkCheckInstallation Set AppCode='SN-KF-01' Where ID=" + id);

            // only the department's staff may punch on this machine
            Success(app.SetMethod(new Hashtable { { "@AppID", id.ToString() }, { "@TypeID", "2" }, { "@CID", "2" } }));
            // TypeID 2 with CID 2 limits the machine to department 2, which is shown with its full
            // path.
            Assert.Equal("总部/客服部", app.QueryMethod(" And A.AppID=" + id).Rows[0]["CName"]);
            DataTable allowed = app.QueryMethodUser(" And A.AppID=" + id);
            Assert.Single(allowed.Rows);
            Assert.Equal("打卡甲", allowed.Rows[0]["UserName"]);

            // switch the sync on, pointing at the attendance software's database
            Exec("Update System_ParamValue Set ParamValue='1' Where ParamTypeID=10401551 And ParamValueID=1");
            // Parameter 10401551/2 holds the encrypted connection string of the temporary file;
            // parameter 1 switched sync on just before.
            Exec("Update System_ParamValue Set ParamValue='" + PublicFuction.Encrypt("Data Source=" + zk) + "' Where ParamTypeID=10401551 And ParamValueID=2");
            // With the string emptied and IsSync set, the next DataQuery runs against the
            // temporary file, where the punch is seeded with Flag 0.
            App.ConnectionString = string.Empty;
            App.IsSync = true;
            ReturnCode zkInsert;
            App.DataQuery("Insert Into HR_WorkCheckRecord(UserCode,UserID,CheckTime,IP,SN,Flag) Values('KF001'," + a + ",'2024-12-02 08:55:00','10.0.0.9','SN-KF-01',0)", out zkInsert);
            Success(zkInsert);

            // One run works both ways: it pushes the machine, area and users out and pulls punches
            // in.
            App.AutoRun();

            // the machine, its area and the allowed employee are in the attendance database
            Assert.Equal("客服部前台", Zk("Select AppName From HR_WorkCheckInstallation Where SN='SN-KF-01'").Rows[0][0]);
            Assert.Equal("客服部", Zk("Select AreaName From HR_WorkCheckArea Where AreaID='2'").Rows[0][0]);
            Assert.Equal("KF001", Zk("Select UserCode From System_Users Where UserID=" + a).Rows[0][0]);
            Assert.Single(Zk("Select * From HR_WorkCheckUserArea Where UserID=" + a + " And AreaID='2'").Rows);
            // ZB001 may not punch on this machine, so it is not pushed.
            Assert.Empty(Zk("Select * From System_Users Where UserCode='ZB001'").Rows);
            Assert.Equal("已同步", app.QueryMethodUser(" And A.AppID=" + id).Rows[0]["SyncName"]);

            // the punch came back, tied to the machine, and is marked taken over
            DataTable punch = Rows("Select * From HR_WorkCheckRecord Where UserID=" + a);
            Assert.Single(punch.Rows);
            Assert.Equal(id, Convert.ToInt64(punch.Rows[0]["AppID"]));
            // On the machine side the punch's Flag goes from 0 to 1.
            Assert.Equal(1, Convert.ToInt32(Zk("Select Flag From HR_WorkCheckRecord").Rows[0][0]));
            Assert.Equal("0", Rows("Select ParamValue From System_ParamValue Where ParamTypeID=10401551 And ParamValueID=3").Rows[0][0]);

            // an employee is sent to the machine again; one who may not punch there is refused
            Success(app.ResetUserFlag(id.ToString(), a.ToString()));
            // ResetUserFlag returns -1 for 打卡乙, who is outside the machine's department.
            Assert.Equal(-1, app.ResetUserFlag(id.ToString(), Rows("Select UserID From System_Users Where certificateName='ZB001'").Rows[0][0].ToString()).Code);

            // a machine with punches cannot be deleted
            Assert.Equal(-100, app.Del(id.ToString()).Code);
        }
    }
}
