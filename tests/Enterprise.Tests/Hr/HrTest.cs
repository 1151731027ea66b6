/*
 * Assertion helpers for the HR tests: each fails the test unless the library reports success, and
 * Exec and Rows run raw SQL through DataSource, with Rows returning the result in a new table.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using Xunit;

namespace Enterprise.Tests.Hr
{
    /// <summary>Helpers for the HR library tests.</summary>
    internal static class HrTest
    {
        /// <summary>submit returns 0 on success</summary>
        public static void Ok(BusinessBase b, int result)
        {
            // The failure message carries the object's LastCode, or "no code" when none was set.
            Assert.True(result == 0, "submit: " + result + " " + (b.LastCode == null ? "no code" : b.LastCode.Code + " " + b.LastCode.Summary));
        }

        public static void Success(ReturnCode rc)
        {
            Assert.True(rc.Code == ReturnCode.Success, rc.Code + " " + rc.Summary);
        }

        public static void Exec(string sql)
        {
            Success(DataSource.Execute(sql));
        }

        public static DataTable Rows(string sql)
        {
            DataTable dt = new DataTable();
            Success(DataSource.Query(sql, null, dt));
            return dt;
        }
    }
}
