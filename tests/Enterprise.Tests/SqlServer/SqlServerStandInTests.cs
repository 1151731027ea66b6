// Tests of the SQL Server stand-in, driven through DbProviderFactory as COSystemLib.DataSource drives it.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using SqlServerStandIn;
using Xunit;

namespace Enterprise.Tests.SqlServer
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own database file and its
    /// own WEB_Resource table.
    /// </summary>
    public sealed class SqlServerStandInTests : IDisposable
    {
        /// <summary>
        /// Commands, parameters and adapters all come from the factory, as a caller that knows only
        /// DbProviderFactory would make them.
        /// </summary>
        readonly DbProviderFactory factory = SqlServerStandInFactory.Instance;
        /// <summary>
        /// A new GUID in the name keeps every test's file apart under the temp folder.
        /// </summary>
        readonly string file = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N") + ".db");
        readonly DbConnection conn;

        public SqlServerStandInTests()
        {
            conn = factory.CreateConnection();
            conn.ConnectionString = "Data Source=" + file;
            conn.Open();
            // ResourceID is a bigint identity starting at 1, so the first rows get 1, 2 and 3.
            // PublicDate defaults to the current time, and Price holds two decimals.
            Execute(@"CREATE TABLE dbo.[WEB_Resource](ResourceID bigint IDENTITY(1,1) PRIMARY KEY, Title nvarchar(200) NOT NULL,
                        KindId int, PublicDate datetime DEFAULT(getdate()), Price decimal(18,2))");
        }

        public void Dispose()
        {
            conn.Dispose();
            // The side files with -wal and -shm suffixes are deleted too, if any were left.
            foreach (var f in new[] { file, file + "-wal", file + "-shm" }) if (File.Exists(f)) File.Delete(f);
        }

        /// <summary>
        /// Commands all run on the one open connection; callers add parameters before executing.
        /// </summary>
        DbCommand Command(string sql, CommandType type = CommandType.Text)
        {
            var cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            cmd.CommandType = type;
            return cmd;
        }

        int Execute(string sql) => Command(sql).ExecuteNonQuery();

        /// <summary>
        /// Direction lets the same helper build output and return-value parameters, whose Value
        /// starts as null.
        /// </summary>
        DbParameter Param(string name, DbType type, object value, ParameterDirection dir = ParameterDirection.Input)
        {
            var p = factory.CreateParameter();
            p.ParameterName = name;
            p.DbType = type;
            p.Value = value;
            p.Direction = dir;
            return p;
        }

        /// <summary>
        /// Fill yields one DataTable for each result set the command produces.
        /// </summary>
        DataSet Fill(DbCommand cmd)
        {
            var da = factory.CreateDataAdapter();
            da.SelectCommand = cmd;
            var ds = new DataSet();
            da.Fill(ds);
            return ds;
        }

        [Fact]
        public void BatchWithControlFlowReturnsScopeIdentity()
        {
            // The loop inserts three rows with IDs 1 to 3 and titles built from the counter. The
            // IF then takes its first branch because rows with @Kind exist.
            var cmd = Command(@"DECLARE @i int = 0
                WHILE @i < 3
                BEGIN
                    SET @i = @i + 1
                    INSERT INTO WEB_Resource(Title, KindId) VALUES (N'news ' + CONVERT(varchar(10), @i), @Kind)
                END
                IF EXISTS(SELECT 1 FROM WEB_Resource WITH(NOLOCK) WHERE KindId = @Kind)
                    SELECT SCOPE_IDENTITY()
                ELSE
                    SELECT -1");
            cmd.Parameters.Add(Param("@Kind", DbType.Int32, 106101));
            // SCOPE_IDENTITY comes back as a decimal, so 3m is the last identity the loop made.
            Assert.Equal(3m, cmd.ExecuteScalar());
            // Row 2's title shows that CONVERT turned the counter into text before the + joined
            // it.
            Assert.Equal("news 2", Command("SELECT Title FROM dbo.WEB_Resource WHERE ResourceID = 2").ExecuteScalar());
        }

        [Fact]
        public void ProcedureFillsOutputParameterAndTwoResultSets()
        {
            // Kind 1 holds a, b and d, dated the first, second and fourth of January; c has kind 2
            // and is filtered out.
            Execute("INSERT INTO WEB_Resource(Title, KindId, PublicDate) VALUES ('a', 1, '2024-01-01'), ('b', 1, '2024-01-02'), ('c', 2, '2024-01-03'), ('d', 1, '2024-01-04')");
            // The paging query is built as text and run by sp_executesql with @First and @Last
            // bound as parameters. They are declared after the string is set, which works because
            // the string only names them.
            Execute(@"CREATE PROCEDURE Web_NewsInfo_GetByQuery @PageIndex int, @PageSize int, @Condition nvarchar(1000), @OrderBy nvarchar(250), @Total int OUTPUT
                AS
                BEGIN
                    DECLARE @sql nvarchar(max)
                    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'A.PublicDate DESC'
                    SET @sql = N'SELECT * FROM (SELECT ROW_NUMBER() OVER(ORDER BY ' + @OrderBy + ') AS IndexID, A.* FROM WEB_Resource A WHERE 1=1 ' + @Condition
                        + ') T WHERE IndexID > @First AND IndexID <= @Last'
                    DECLARE @First int = @PageIndex * @PageSize, @Last int = (@PageIndex + 1) * @PageSize
                    EXEC sp_executesql @sql, N'@First int, @Last int', @First = @First, @Last = @Last
                    SELECT @Total = COUNT(*) FROM WEB_Resource A WHERE A.KindId = 1
                    SELECT @Total AS TotalCount
                    RETURN 5
                END");
            var cmd = Command("Web_NewsInfo_GetByQuery", CommandType.StoredProcedure);
            cmd.Parameters.Add(Param("@PageIndex", DbType.Int32, 1));
            cmd.Parameters.Add(Param("@PageSize", DbType.Int32, 2));
            cmd.Parameters.Add(Param("@Condition", DbType.String, " and A.KindId in (1)"));
            // An empty order falls back to PublicDate DESC, which ranks d, b and a as 1, 2 and 3.
            // Page 1 of size 2 keeps IndexID above 2 and up to 4, which leaves only a.
            cmd.Parameters.Add(Param("@OrderBy", DbType.String, ""));
            var total = cmd.Parameters.Add(Param("@Total", DbType.Int32, null, ParameterDirection.Output));
            var ret = Param("@RETURN_VALUE", DbType.Int32, null, ParameterDirection.ReturnValue);
            cmd.Parameters.Add(ret);
            var ds = Fill(cmd);
            Assert.Equal(2, ds.Tables.Count);
            Assert.Equal(new[] { "a" }, new[] { (string)ds.Tables[0].Rows[0]["Title"] });
            Assert.Equal(new DateTime(2024, 1, 1), ds.Tables[0].Rows[0]["PublicDate"]);
            // The second result set and the output parameter both carry the count of kind-1 rows,
            // 3, and RETURN 5 fills the return-value parameter.
            Assert.Equal(3, ds.Tables[1].Rows[0]["TotalCount"]);
            Assert.Equal(3, cmd.Parameters["@Total"].Value);
            Assert.Equal(5, ret.Value);
        }

        [Fact]
        public void PlusFollowsTsqlRules()
        {
            // Title holds the text '12', KindId holds 3 and Price holds 1.5, so each operand type
            // shows its own + rule.
            Execute("INSERT INTO WEB_Resource(Title, KindId, Price) VALUES ('12', 3, 1.5)");
            var t = Fill(Command("SELECT Title + Title AS s, KindId + KindId AS n, Title + NULL AS z, Price + 1 AS p, 'x' + CONVERT(varchar, KindId) AS c FROM WEB_Resource")).Tables[0];
            // Two strings join to "1212" and two ints add to 6. A string plus NULL gives NULL, a
            // decimal plus an int gives 2.5, and a string plus a converted int joins to "x3".
            Assert.Equal("1212", t.Rows[0]["s"]);
            Assert.Equal(6, t.Rows[0]["n"]);
            Assert.Equal(DBNull.Value, t.Rows[0]["z"]);
            Assert.Equal(2.5m, Convert.ToDecimal(t.Rows[0]["p"]));
            Assert.Equal("x3", t.Rows[0]["c"]);
        }

        [Fact]
        public void ConvertUsesDateStyles()
        {
            // Each style gives one fixed layout. Styles 20 and 120 give date and time to the
            // second, 121 adds milliseconds, 23 gives the date only and 112 digits only. Styles
            // 111 and 102 use slash and dot separators, and 108 gives the time only.
            var cmd = Command(@"SELECT CONVERT(varchar(19), @d, 20), CONVERT(varchar(10), @d, 23), CONVERT(varchar(19), @d, 120), CONVERT(varchar(23), @d, 121),
                CONVERT(varchar(8), @d, 112), CONVERT(varchar(10), @d, 111), CONVERT(varchar(10), @d, 102), CONVERT(varchar(8), @d, 108),
                CONVERT(datetime, '20240305', 112), DATEDIFF(day, '2024-02-28', @d), DATEPART(month, DATEADD(month, 1, @d))");
            cmd.Parameters.Add(Param("@d", DbType.DateTime, new DateTime(2024, 3, 5, 14, 7, 9, 123)));
            var r = Fill(cmd).Tables[0].Rows[0].ItemArray;
            // DATEDIFF counts six day boundaries from 28 February to 5 March, because 2024 has a
            // 29 February; one month after March is month 4.
            Assert.Equal(new object[] { "2024-03-05 14:07:09", "2024-03-05", "2024-03-05 14:07:09", "2024-03-05 14:07:09.123", "20240305", "2024/03/05", "2024.03.05", "14:07:09",
                new DateTime(2024, 3, 5), 6, 4 }, r);
        }

        [Fact]
        public void RowNumberPagingWithTopVariable()
        {
            Execute("INSERT INTO WEB_Resource(Title, KindId) VALUES ('a', 1), ('b', 1), ('c', 1), ('d', 1), ('e', 1)");
            // ROW_NUMBER over IDs descending ranks e, d, c, b and a as 1 to 5. RowIndex above 1
            // drops e, and TOP with @n = 2 keeps d and c.
            var cmd = Command(@"SELECT TOP (@n) T.Title FROM (SELECT ROW_NUMBER() OVER(ORDER BY A.ResourceID DESC) RowIndex, A.Title FROM WEB_Resource A) T
                WHERE T.RowIndex > 1 ORDER BY T.RowIndex");
            cmd.Parameters.Add(Param("@n", DbType.Int32, 2));
            var t = Fill(cmd).Tables[0];
            Assert.Equal(new[] { "d", "c" }, new[] { t.Rows[0][0], t.Rows[1][0] });
        }

        [Fact]
        public void ErrorRollsBackTransactionOpenedInTheBatch()
        {
            // The failing EXEC must stop the batch before COMMIT, and the error must name the
            // missing procedure.
            var ex = Assert.ThrowsAny<DbException>(() => Execute("BEGIN TRAN INSERT INTO WEB_Resource(Title) VALUES ('x') EXEC NoSuchProcedure COMMIT"));
            Assert.Contains("NoSuchProcedure", ex.Message);
            // A count of zero shows the insert in the open transaction was rolled back with the
            // error.
            Assert.Equal(0, Convert.ToInt32(Command("SELECT COUNT(*) FROM WEB_Resource").ExecuteScalar()));
            // The same connection must then accept a new batch that opens and commits its own
            // transaction.
            Execute("BEGIN TRAN DELETE WEB_Resource IF @@TRANCOUNT > 0 COMMIT");
        }

        [Fact]
        public void UpdateSetAssignsVariablesFromTheUpdatedRow()
        {
            Execute("INSERT INTO WEB_Resource(Title, KindId) VALUES ('a', 4), ('b', 9)");
            // In the first UPDATE, @old reads KindId before its assignment (4) and @new reads it
            // after (5). The second UPDATE's chained SET stores KindId * 2 = 10 in both Price and
            // @both.
            var cmd = Command(@"DECLARE @old int, @new int, @both int
                UPDATE WEB_Resource WITH(ROWLOCK) SET @old = KindId, KindId = ISNULL(KindId, 0) + 1, @new = KindId WHERE Title = @t
                UPDATE WEB_Resource SET @both = Price = KindId * 2 WHERE Title = @t
                SELECT @old, @new, @both, @@ROWCOUNT");
            cmd.Parameters.Add(Param("@t", DbType.String, "a"));
            var r = Fill(cmd).Tables[0].Rows[0].ItemArray;
            // @@ROWCOUNT reports the last UPDATE, which matched only row a.
            Assert.Equal(new object[] { 4, 5, 10, 1 }, new[] { r[0], r[1], Convert.ToInt32(r[2]), r[3] });
            Assert.Equal(10m, Command("SELECT Price FROM WEB_Resource WHERE Title = 'a'").ExecuteScalar());
        }

        [Fact]
        public void InsertWithoutColumnListSkipsIdentity()
        {
            // Without a column list, the values fill Title, KindId, PublicDate and Price in order,
            // skipping the identity; the text '1' becomes the decimal Price 1.
            Execute("INSERT INTO WEB_Resource VALUES ('x', 7, GETDATE(), '1')");
            var cmd = Command("INSERT INTO dbo.WEB_Resource VALUES (@t, 8, NULL, 2) SELECT SCOPE_IDENTITY()");
            cmd.Parameters.Add(Param("@t", DbType.String, "y"));
            // The second insert, written with the dbo prefix, takes identity 2, returned as the
            // decimal 2m.
            Assert.Equal(2m, cmd.ExecuteScalar());
            var t = Fill(Command("SELECT ResourceID, Title, KindId, Price FROM WEB_Resource ORDER BY ResourceID")).Tables[0];
            // ResourceID reads back as a long because the column is bigint.
            Assert.Equal(new object[] { 1L, "x", 7, 1m }, t.Rows[0].ItemArray);
            Assert.Equal(new object[] { 2L, "y", 8, 2m }, t.Rows[1].ItemArray);
        }
    }
}
