/*
 * Runs every database call through one helper. Fill opens a fresh connection from the configured
 * provider, builds the command from the ParameterList, and reads the result sets with a data
 * adapter. It then copies output values back and turns the outcome into a ReturnCode. The public
 * Query, Execute and RunProc overloads only choose between text and stored procedure and decide
 * where results go. Exceptions are caught and returned as Code -1 with their message, so callers
 * never see them thrown.
 */
using System;
using System.Data;
using System.Data.Common;
using COSystemLib.Base;

namespace COSystemLib
{
    /// <summary>
    /// 数据访问：经 DbProviderFactories 按配置的提供程序连接数据库，执行 SQL 与存储过程。
    /// 成功返回 Code=ReturnCode.Success；出错返回 Code=-1，Summary 为错误信息；
    /// 结果集带 NS_Code/NS_Summary 或存储过程有返回值时，以其为返回码。
    /// </summary>
    public static class DataSource
    {
        private static DbProviderFactory _factory;

        /// <summary>配置的数据提供程序（其他库连接另一个同类数据库时也用它）</summary>
        public static DbProviderFactory Factory
        {
            get
            {
                // Resolved once on first use and then cached. A later change to ProviderName is
                // not picked up by this process.
                if (_factory == null)
                    _factory = DbProviderFactories.GetFactory(SysConfig.ProviderName);
                return _factory;
            }
        }

        private static DbConnection Open()
        {
            // Each call opens its own connection, which the using block in Fill closes, so no
            // connection is shared between calls.
            DbConnection conn = Factory.CreateConnection();
            conn.ConnectionString = SysConfig.ConnectionString;
            conn.Open();
            return conn;
        }

        private static DbCommand CreateCommand(DbConnection conn, string text, CommandType type, ParameterList pl)
        {
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = text;
            cmd.CommandType = type;
            // The 600-second timeout applies to every command, including paging queries and long
            // procedures.
            cmd.CommandTimeout = 600;
            if (pl != null)
            {
                foreach (Parameter p in pl)
                {
                    DbParameter dp = cmd.CreateParameter();
                    dp.ParameterName = p.Name;
                    // Without a declared type, the provider infers one from the value. Size is set
                    // only when it is positive.
                    if (p.DbType.HasValue)
                        dp.DbType = ToDbType(p.DbType.Value);
                    if (p.Size > 0)
                        dp.Size = p.Size;
                    dp.Direction = p.Direction;
                    // A null Value would leave the parameter unsupplied, so null is sent as
                    // DBNull.
                    dp.Value = p.Value ?? DBNull.Value;
                    cmd.Parameters.Add(dp);
                }
            }
            if (type == CommandType.StoredProcedure)
            {
                // Added to every procedure call so ReadBack can pick up the procedure's return
                // value.
                DbParameter rv = cmd.CreateParameter();
                rv.ParameterName = "@RETURN_VALUE";
                rv.DbType = DbType.Int32;
                rv.Direction = ParameterDirection.ReturnValue;
                cmd.Parameters.Add(rv);
            }
            return cmd;
        }

        private static DbType ToDbType(SqlDbType t)
        {
            switch (t)
            {
                case SqlDbType.BigInt: return DbType.Int64;
                case SqlDbType.Int: return DbType.Int32;
                case SqlDbType.SmallInt: return DbType.Int16;
                case SqlDbType.TinyInt: return DbType.Byte;
                case SqlDbType.Bit: return DbType.Boolean;
                case SqlDbType.Decimal:
                case SqlDbType.Money:
                case SqlDbType.SmallMoney: return DbType.Decimal;
                case SqlDbType.Float: return DbType.Double;
                case SqlDbType.Real: return DbType.Single;
                case SqlDbType.DateTime:
                case SqlDbType.SmallDateTime:
                case SqlDbType.DateTime2:
                case SqlDbType.Date: return DbType.DateTime;
                case SqlDbType.UniqueIdentifier: return DbType.Guid;
                case SqlDbType.Image:
                case SqlDbType.VarBinary:
                case SqlDbType.Binary: return DbType.Binary;
                // Unlisted types, such as the character and text types, fall back to String.
                default: return DbType.String;
            }
        }

        /// <summary>执行后把输出参数的值写回参数列表，返回存储过程的返回值</summary>
        private static int ReadBack(DbCommand cmd, ParameterList pl)
        {
            int ret = 0;
            foreach (DbParameter dp in cmd.Parameters)
            {
                // Only the ReturnValue parameter feeds the result, and text commands have none, so
                // they give 0. Output and InputOutput values are copied into the Parameter of the
                // same name.
                if (dp.Direction == ParameterDirection.ReturnValue)
                    ret = PublicFuction.CNullToInt(dp.Value);
                else if (pl != null && dp.Direction != ParameterDirection.Input)
                {
                    Parameter p = pl.Find(dp.ParameterName);
                    if (p != null) p.Value = dp.Value;
                }
            }
            return ret;
        }

        private static ReturnCode Fail(Exception ex)
        {
            return new ReturnCode(-1, ex.Message);
        }

        private static ReturnCode Done(int procReturn, DataTable last)
        {
            // A return of 0 becomes Success, and any other value is kept; for example, a procedure
            // returning -3 yields Code -3. Data2Code then receives the code together with the last
            // result table.
            ReturnCode rc = new ReturnCode(procReturn != 0 ? procReturn : ReturnCode.Success, string.Empty);
            return PublicFunction.Data2Code(last, ref rc);
        }

        private static ReturnCode Fill(string text, CommandType type, ParameterList pl, DataSet ds, DataTable dt)
        {
            try
            {
                using (DbConnection conn = Open())
                using (DbCommand cmd = CreateCommand(conn, text, type, pl))
                {
                    DbDataAdapter da = Factory.CreateDataAdapter();
                    da.SelectCommand = cmd;
                    DataTable last = null;
                    if (ds != null)
                    {
                        // A DataSet keeps each result set as its own table, and the last one is
                        // the table passed on for the code.
                        da.Fill(ds);
                        if (ds.Tables.Count > 0) last = ds.Tables[ds.Tables.Count - 1];
                    }
                    else if (dt != null)
                    {
                        // Filling a DataTable takes only the first result set, so that table is
                        // the one passed on.
                        da.Fill(dt);
                        last = dt;
                    }
                    else
                    {
                        // 调用方不要结果时，仍读取结果集，以取末一个结果集的 NS_Code/NS_Summary
                        DataSet scratch = new DataSet();
                        da.Fill(scratch);
                        if (scratch.Tables.Count > 0) last = scratch.Tables[scratch.Tables.Count - 1];
                    }
                    // ReadBack runs after the adapter has consumed the reader, which is when
                    // output and return values become available.
                    return Done(ReadBack(cmd, pl), last);
                }
            }
            catch (Exception ex)
            {
                return Fail(ex);
            }
        }

        public static ReturnCode Query(string sql, ParameterList pl, DataTable dt)
        {
            return Fill(sql, CommandType.Text, pl, null, dt);
        }

        public static ReturnCode Query(string sql, ParameterList pl, DataSet ds)
        {
            return Fill(sql, CommandType.Text, pl, ds, null);
        }

        public static ReturnCode Query(string sql, DataTable dt)
        {
            return Fill(sql, CommandType.Text, null, null, dt);
        }

        public static ReturnCode Query(string sql, DataSet ds)
        {
            return Fill(sql, CommandType.Text, null, ds, null);
        }

        public static ReturnCode Execute(string sql)
        {
            return Fill(sql, CommandType.Text, null, null, null);
        }

        public static ReturnCode Execute(string sql, ParameterList pl)
        {
            return Fill(sql, CommandType.Text, pl, null, null);
        }

        public static ReturnCode RunProc(string procName)
        {
            return Fill(procName, CommandType.StoredProcedure, null, null, null);
        }

        public static ReturnCode RunProc(string procName, ParameterList pl)
        {
            return Fill(procName, CommandType.StoredProcedure, pl, null, null);
        }

        public static ReturnCode RunProc(string procName, ParameterList pl, DataTable dt)
        {
            return Fill(procName, CommandType.StoredProcedure, pl, null, dt);
        }

        public static ReturnCode RunProc(string procName, ParameterList pl, DataSet ds)
        {
            return Fill(procName, CommandType.StoredProcedure, pl, ds, null);
        }

        /// <summary>
        /// 分页查询：from 为表及连接，fields 为列，order 为排序（必填），where 为以 And 开头的条件，
        /// pageIndex 从 1 开始；distinct 为 1 时去掉重复行。结果带行号列 RowNum 与总行数列 RecordCount。
        /// </summary>
        public static ReturnCode Query_Page(string from, string fields, string order, string where, int pageSize, int pageIndex, int distinct, out DataTable dt)
        {
            dt = new DataTable();
            // Out-of-range inputs are corrected rather than rejected: pageSize 0 becomes 20, and
            // pageIndex -1 becomes 1.
            if (pageSize <= 0) pageSize = 20;
            if (pageIndex <= 0) pageIndex = 1;
            // The inner query numbers the rows by order and adds Count(*) Over(), so every row on
            // the page also carries the full RecordCount.
            string sql = "Select T.*,Count(*) Over() As RecordCount From (Select " + (distinct == 1 ? "Distinct " : string.Empty) + fields
                + ",ROW_NUMBER() Over(Order By " + order + ") As RowNum From " + from + " Where 1=1 " + (where ?? string.Empty) + ") T \n";
            sql = "Select * From (" + sql + ") P Where P.RowNum>@RowBegin And P.RowNum<=@RowEnd Order By P.RowNum";
            ParameterList pl = new ParameterList();
            // The range is open at the start and closed at the end. For example, page 3 of size 20
            // gives RowBegin 40 and RowEnd 60, which returns RowNum 41 through 60.
            pl.addParameter("@RowBegin", SqlDbType.Int, 0, (pageIndex - 1) * pageSize);
            pl.addParameter("@RowEnd", SqlDbType.Int, 0, pageIndex * pageSize);
            return Query(sql, pl, dt);
        }
    }
}
