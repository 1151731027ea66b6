using System.Collections;
using System.Data;
using HumanResourceLib.Assess.WorkCheck;
using Xunit;

namespace Enterprise.Tests.Hr
{
    /// <summary>The README's example of a call into the HR library, run as written there.</summary>
    [Collection("HrDatabase")]
    public class ReadmeExampleTests
    {
        public ReadmeExampleTests(HrDatabase db)
        {
            HrDatabase.Login(1);   // the library reads the operator from Session["UserID"], as the site sets it at login
        }

        [Fact]
        public void WorkCalendarExample()
        {
            // README: mark the National Day week as holidays in work calendar 2 and read it back
            WorkDay calendar = new WorkDay();
            calendar.Save(new Hashtable { { "@WorkID", "2" }, { "@BeginDate", "2024-10-01" }, { "@EndDate", "2024-10-07" }, { "@WorkTypeID", "3" } });
            DataTable days = calendar.Query(" And A.WorkID=2");   // 7 rows, WorkTypeName = 节假日

            Assert.Equal(7, days.Rows.Count);
            Assert.Equal("节假日", days.Rows[6]["WorkTypeName"]);
        }
    }
}
