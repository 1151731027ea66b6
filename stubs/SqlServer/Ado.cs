// Stand-in for Microsoft SQL Server: the ADO.NET provider classes (in place of System.Data.SqlClient).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SqlServerStandIn
{
    /// <summary>Provider factory registered as invariant name "SqlServerStandIn".</summary>
    public sealed class SqlServerStandInFactory : DbProviderFactory
    {
        public static readonly SqlServerStandInFactory Instance = new SqlServerStandInFactory();

        SqlServerStandInFactory() { }

        public override DbConnection CreateConnection() => new StandInConnection();
        public override DbCommand CreateCommand() => new StandInCommand();
        public override DbParameter CreateParameter() => new StandInParameter();
        public override DbDataAdapter CreateDataAdapter() => new StandInDataAdapter();
        /// <summary>
        /// This returns a plain DbConnectionStringBuilder, whereas SqlClientFactory returns a
        /// SqlConnectionStringBuilder. CreateCommandBuilder is not overridden, so it gives null
        /// from the base class instead of a SqlCommandBuilder.
        /// </summary>
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() => new DbConnectionStringBuilder();
    }

    /// <summary>An error reported by the database (T-SQL error or SQLite error).</summary>
    [Serializable]
    public sealed class StandInException : DbException
    {
        public StandInException(string message) : base(message) { }
        public StandInException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>A connection: "Data Source=&lt;path of the SQLite file&gt;".</summary>
    public sealed class StandInConnection : DbConnection
    {
        string connectionString = "";
        internal Session Session;

        public StandInConnection() { }
        public StandInConnection(string connectionString) { this.connectionString = connectionString ?? ""; }

        public override string ConnectionString
        {
            get => connectionString;
            set
            {
                if (Session != null) throw new InvalidOperationException("The connection is open.");
                connectionString = value ?? "";
            }
        }

        /// <summary>
        /// The database name is fixed, and ChangeDatabase below accepts only that same name,
        /// whereas SqlConnection can switch to any database on the server.
        /// </summary>
        public override string Database => "main";
        public override string DataSource => Path.GetFullPath(FilePath());
        /// <summary>
        /// The version string is fixed, whereas SqlConnection reports the version the server sends
        /// when the connection opens.
        /// </summary>
        public override string ServerVersion => "11.00.0000";
        public override ConnectionState State => Session != null ? ConnectionState.Open : ConnectionState.Closed;

        string FilePath()
        {
            var b = new DbConnectionStringBuilder { ConnectionString = connectionString };
            foreach (var key in new[] { "Data Source", "DataSource", "Server", "Filename" })
            {
                object v;
                if (b.TryGetValue(key, out v) && !string.IsNullOrWhiteSpace(Convert.ToString(v, CultureInfo.InvariantCulture)))
                    return ExpandDataDirectory(Convert.ToString(v, CultureInfo.InvariantCulture));
            }
            throw new InvalidOperationException("The connection string names no Data Source.");
        }

        /// <summary>|DataDirectory| stands for the application's data folder (App_Data under ASP.NET), as in SqlClient.</summary>
        static string ExpandDataDirectory(string path)
        {
            const string token = "|DataDirectory|";
            if (!path.StartsWith(token, StringComparison.OrdinalIgnoreCase)) return path;
            string dir = AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? AppDomain.CurrentDomain.BaseDirectory;
            return Path.Combine(dir, path.Substring(token.Length).TrimStart('/', '\\'));
        }

        public override void Open()
        {
            if (Session != null) throw new InvalidOperationException("The connection is already open.");
            try { Session = new Session(DataSource); }
            catch (Mono.Data.Sqlite.SqliteException e) { throw new StandInException("Cannot open database '" + DataSource + "': " + e.Message, e); }
        }

        public override void Close()
        {
            if (Session == null) return;
            Session.Dispose();
            Session = null;
        }

        public override void ChangeDatabase(string databaseName)
        {
            if (!string.Equals(databaseName, Database, StringComparison.OrdinalIgnoreCase))
                throw new StandInException("Database '" + databaseName + "' does not exist.");
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            var s = OpenSession();
            if (s.TranCount > 0) throw new InvalidOperationException("SqlConnection does not support parallel transactions.");
            s.BeginTran();
            // The isolation level is only stored and reported back, whereas SqlClient sets it on
            // the server for the transaction.
            return new StandInTransaction(this, isolationLevel);
        }

        protected override DbCommand CreateDbCommand() => new StandInCommand { Connection = this };

        internal Session OpenSession() => Session ?? throw new InvalidOperationException("ExecuteReader requires an open and available Connection. The connection's current state is closed.");

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }
    }

    public sealed class StandInTransaction : DbTransaction
    {
        readonly StandInConnection connection;
        readonly IsolationLevel level;
        bool done;

        internal StandInTransaction(StandInConnection connection, IsolationLevel level)
        {
            this.connection = connection;
            this.level = level;
        }

        protected override DbConnection DbConnection => connection;
        public override IsolationLevel IsolationLevel => level;

        public override void Commit()
        {
            if (done) throw new InvalidOperationException("This SqlTransaction has completed; it is no longer usable.");
            done = true;
            var s = connection.OpenSession();
            if (s.TranCount == 0) throw new InvalidOperationException("This SqlTransaction has completed; it is no longer usable.");
            while (s.TranCount > 0) s.Commit();
        }

        public override void Rollback()
        {
            if (done) throw new InvalidOperationException("This SqlTransaction has completed; it is no longer usable.");
            done = true;
            var s = connection.OpenSession();
            if (s.TranCount > 0) s.Rollback();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !done && connection.Session != null && connection.Session.TranCount > 0)
            {
                done = true;
                connection.Session.Rollback();
            }
            base.Dispose(disposing);
        }
    }

    public sealed class StandInParameter : DbParameter
    {
        DbType dbType = DbType.String;
        bool dbTypeSet;
        string name = "";
        object value;

        public StandInParameter() { }
        public StandInParameter(string name, object value) { ParameterName = name; Value = value; }

        public override DbType DbType
        {
            get => dbTypeSet || value == null || value is DBNull ? dbType : InferDbType(value);
            set { dbType = value; dbTypeSet = true; }
        }

        public override void ResetDbType()
        {
            dbType = DbType.String;
            dbTypeSet = false;
        }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get => name; set => name = value ?? ""; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get => value; set => this.value = value; }
        public override byte Precision { get; set; }
        public override byte Scale { get; set; }

        static DbType InferDbType(object v)
        {
            switch (v)
            {
                case int _: return DbType.Int32;
                case long _: return DbType.Int64;
                case short _: return DbType.Int16;
                case byte _: return DbType.Byte;
                case bool _: return DbType.Boolean;
                case decimal _: return DbType.Decimal;
                case double _: return DbType.Double;
                case float _: return DbType.Single;
                case DateTime _: return DbType.DateTime;
                case Guid _: return DbType.Guid;
                case byte[] _: return DbType.Binary;
            }
            return DbType.String;
        }

        /// <summary>The T-SQL type of the parameter's variable.</summary>
        internal string SqlType()
        {
            switch (DbType)
            {
                case DbType.Int16: case DbType.Int32: case DbType.Byte: case DbType.SByte: case DbType.UInt16: return "int";
                case DbType.Int64: case DbType.UInt32: case DbType.UInt64: return "bigint";
                case DbType.Decimal: case DbType.Currency: case DbType.VarNumeric:
                    return Scale > 0 ? "decimal(38," + Scale.ToString(CultureInfo.InvariantCulture) + ")" : "decimal(38,10)";
                case DbType.Double: case DbType.Single: return "float";
                case DbType.Boolean: return "bit";
                case DbType.Date: case DbType.DateTime: case DbType.DateTime2: case DbType.DateTimeOffset: case DbType.Time: return "datetime";
                case DbType.Guid: return "uniqueidentifier";
                case DbType.Binary: return "varbinary(max)";
                case DbType.Object: return TsqlValues.TypeOf(value);
            }
            return "nvarchar(max)";
        }
    }

    public sealed class StandInParameterCollection : DbParameterCollection
    {
        readonly List<StandInParameter> items = new List<StandInParameter>();

        public override int Count => items.Count;
        public override object SyncRoot => ((ICollection)items).SyncRoot;

        public override int Add(object value)
        {
            items.Add((StandInParameter)value);
            return items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (var v in values) Add(v);
        }

        public override void Clear() => items.Clear();
        public override bool Contains(object value) => items.Contains(value as StandInParameter);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);
        public override IEnumerator GetEnumerator() => items.GetEnumerator();
        public override int IndexOf(object value) => items.IndexOf(value as StandInParameter);

        public override int IndexOf(string parameterName)
        {
            string n = (parameterName ?? "").TrimStart('@');
            return items.FindIndex(p => string.Equals(p.ParameterName.TrimStart('@'), n, StringComparison.OrdinalIgnoreCase));
        }

        public override void Insert(int index, object value) => items.Insert(index, (StandInParameter)value);
        public override void Remove(object value) => items.Remove(value as StandInParameter);
        public override void RemoveAt(int index) => items.RemoveAt(index);

        public override void RemoveAt(string parameterName)
        {
            int i = IndexOf(parameterName);
            if (i < 0) throw new IndexOutOfRangeException("No parameter named '" + parameterName + "'.");
            items.RemoveAt(i);
        }

        protected override DbParameter GetParameter(int index) => items[index];

        protected override DbParameter GetParameter(string parameterName)
        {
            int i = IndexOf(parameterName);
            if (i < 0) throw new IndexOutOfRangeException("No parameter named '" + parameterName + "'.");
            return items[i];
        }

        protected override void SetParameter(int index, DbParameter value) => items[index] = (StandInParameter)value;

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            int i = IndexOf(parameterName);
            if (i < 0) items.Add((StandInParameter)value);
            else items[i] = (StandInParameter)value;
        }

        internal IEnumerable<StandInParameter> Items => items;
    }

    public sealed class StandInCommand : DbCommand
    {
        readonly StandInParameterCollection parameters = new StandInParameterCollection();
        StandInConnection connection;

        public override string CommandText { get; set; } = "";
        /// <summary>
        /// The timeout is kept but never enforced, whereas SqlCommand aborts a command that runs
        /// past it.
        /// </summary>
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get => connection;
            set => connection = (StandInConnection)value;
        }

        protected override DbParameterCollection DbParameterCollection => parameters;
        protected override DbTransaction DbTransaction { get; set; }

        /// <summary>Checks the command text parses as T-SQL.</summary>
        public override void Prepare()
        {
            // This only parses the text and needs no connection, whereas SqlCommand.Prepare throws
            // when the connection is not set or not open.
            if (CommandType == CommandType.Text) Session.Parse(CommandText);
        }

        public override void Cancel()
        {
            // This always throws, whereas SqlCommand.Cancel does nothing when there is nothing to
            // cancel and does not throw if the cancel fails.
            throw new NotSupportedException("The SQL Server stand-in runs commands to completion.");
        }

        protected override DbParameter CreateDbParameter() => new StandInParameter();

        static string VarName(StandInParameter p) => p.ParameterName.StartsWith("@") ? p.ParameterName : "@" + p.ParameterName;

        List<ResultSet> Run(out int recordsAffected)
        {
            if (connection == null) throw new InvalidOperationException("ExecuteReader: Connection property has not been initialized.");
            var session = connection.OpenSession();
            List<ResultSet> results;
            if (CommandType == CommandType.StoredProcedure)
            {
                var args = new List<ProcArg>();
                var map = new List<KeyValuePair<StandInParameter, ProcArg>>();
                foreach (var p in parameters.Items)
                {
                    if (p.Direction == ParameterDirection.ReturnValue) continue;
                    var a = new ProcArg
                    {
                        Name = VarName(p),
                        Output = p.Direction != ParameterDirection.Input,
                        Value = p.Direction == ParameterDirection.Output ? DBNull.Value : TsqlValues.ToStore(p.Value)
                    };
                    args.Add(a);
                    map.Add(new KeyValuePair<StandInParameter, ProcArg>(p, a));
                }
                object rv;
                results = session.RunProcedure(CommandText.Trim(), args, out rv);
                foreach (var kv in map)
                    if (kv.Key.Direction != ParameterDirection.Input) kv.Key.Value = TsqlValues.ToClr(kv.Key.SqlType(), kv.Value.Value);
                foreach (var p in parameters.Items)
                    if (p.Direction == ParameterDirection.ReturnValue) p.Value = Convert.ToInt32(rv, CultureInfo.InvariantCulture);
            }
            else
            {
                var scope = new Scope(false);
                var vars = new List<KeyValuePair<StandInParameter, Variable>>();
                foreach (var p in parameters.Items)
                {
                    if (p.Direction == ParameterDirection.ReturnValue) continue;
                    var v = scope.Declare(VarName(p), p.SqlType());
                    if (p.Direction != ParameterDirection.Output)
                    {
                        object stored = TsqlValues.ToStore(p.Value);
                        try { v.Value = TsqlValues.ConvertTo(v.Type, stored, null); }
                        catch (StandInException) { v.Value = stored; }
                    }
                    vars.Add(new KeyValuePair<StandInParameter, Variable>(p, v));
                }
                results = session.Run(CommandText, scope);
                foreach (var kv in vars)
                    if (kv.Key.Direction != ParameterDirection.Input) kv.Key.Value = TsqlValues.ToClr(kv.Key.SqlType(), kv.Value.Value);
            }
            recordsAffected = session.RecordsAffected;
            return results;
        }

        public override int ExecuteNonQuery()
        {
            int n;
            Run(out n);
            return n;
        }

        public override object ExecuteScalar()
        {
            int n;
            var results = Run(out n);
            if (results.Count == 0 || results[0].Rows.Count == 0 || results[0].Names.Length == 0) return null;
            return results[0].Rows[0][0];
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            int n;
            var results = Run(out n);
            // Only CloseConnection is honoured. Flags such as SchemaOnly, SingleRow or
            // SequentialAccess change nothing here, and the command always runs in full before the
            // reader is returned.
            return new StandInDataReader(results, n, (behavior & CommandBehavior.CloseConnection) != 0 ? connection : null);
        }
    }

    /// <summary>Reads the result sets of a command (all rows are read when the command runs).</summary>
    public sealed class StandInDataReader : DbDataReader
    {
        readonly List<ResultSet> sets;
        readonly int recordsAffected;
        readonly StandInConnection closeWith;
        int set;
        int row = -1;
        bool closed;

        internal StandInDataReader(List<ResultSet> sets, int recordsAffected, StandInConnection closeWith)
        {
            this.sets = sets;
            this.recordsAffected = recordsAffected;
            this.closeWith = closeWith;
        }

        ResultSet Current => set < sets.Count ? sets[set] : null;

        object[] Row
        {
            get
            {
                var c = Current;
                if (c == null || row < 0 || row >= c.Rows.Count) throw new InvalidOperationException("Invalid attempt to read when no data is present.");
                return c.Rows[row];
            }
        }

        public override int Depth => 0;
        public override int FieldCount => Current?.Names.Length ?? 0;
        public override bool HasRows => Current != null && Current.Rows.Count > 0;
        public override bool IsClosed => closed;
        public override int RecordsAffected => recordsAffected;
        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));

        public override bool Read()
        {
            var c = Current;
            if (c == null) return false;
            if (row < c.Rows.Count) row++;
            return row < c.Rows.Count;
        }

        public override bool NextResult()
        {
            if (set >= sets.Count) return false;
            set++;
            row = -1;
            return set < sets.Count;
        }

        public override void Close()
        {
            if (closed) return;
            closed = true;
            closeWith?.Close();
        }

        public override string GetName(int ordinal) => Current.Names[ordinal];

        public override int GetOrdinal(string name)
        {
            var names = Current?.Names ?? new string[0];
            int i = Array.FindIndex(names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) throw new IndexOutOfRangeException(name);
            return i;
        }

        public override Type GetFieldType(int ordinal) => Current.Types[ordinal];
        public override string GetDataTypeName(int ordinal) => Current.TypeNames[ordinal] ?? "nvarchar";
        public override object GetValue(int ordinal) => Row[ordinal];

        public override int GetValues(object[] values)
        {
            var r = Row;
            int n = Math.Min(values.Length, r.Length);
            Array.Copy(r, values, n);
            return n;
        }

        public override bool IsDBNull(int ordinal) => Row[ordinal] is DBNull;
        /// <summary>
        /// Each typed getter converts the stored value with Convert, so GetInt32 on a column
        /// holding the string 5 returns 5 and GetString on an integer column returns its digits;
        /// SqlDataReader throws InvalidCastException when the column's type does not match.
        /// </summary>
        public override bool GetBoolean(int ordinal) => Convert.ToBoolean(Row[ordinal], CultureInfo.InvariantCulture);
        public override byte GetByte(int ordinal) => Convert.ToByte(Row[ordinal], CultureInfo.InvariantCulture);
        public override char GetChar(int ordinal) => Convert.ToChar(Row[ordinal], CultureInfo.InvariantCulture);
        public override DateTime GetDateTime(int ordinal) => Convert.ToDateTime(Row[ordinal], CultureInfo.InvariantCulture);
        public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(Row[ordinal], CultureInfo.InvariantCulture);
        public override double GetDouble(int ordinal) => Convert.ToDouble(Row[ordinal], CultureInfo.InvariantCulture);
        public override float GetFloat(int ordinal) => Convert.ToSingle(Row[ordinal], CultureInfo.InvariantCulture);
        public override Guid GetGuid(int ordinal) => Row[ordinal] is Guid g ? g : Guid.Parse(Convert.ToString(Row[ordinal], CultureInfo.InvariantCulture));
        public override short GetInt16(int ordinal) => Convert.ToInt16(Row[ordinal], CultureInfo.InvariantCulture);
        public override int GetInt32(int ordinal) => Convert.ToInt32(Row[ordinal], CultureInfo.InvariantCulture);
        public override long GetInt64(int ordinal) => Convert.ToInt64(Row[ordinal], CultureInfo.InvariantCulture);
        public override string GetString(int ordinal) => Convert.ToString(Row[ordinal], CultureInfo.InvariantCulture);

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            var b = (byte[])Row[ordinal];
            if (buffer == null) return b.Length;
            int n = (int)Math.Max(0, Math.Min(length, b.Length - dataOffset));
            Array.Copy(b, dataOffset, buffer, bufferOffset, n);
            return n;
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            var s = GetString(ordinal);
            if (buffer == null) return s.Length;
            int n = (int)Math.Max(0, Math.Min(length, s.Length - dataOffset));
            s.CopyTo((int)dataOffset, buffer, bufferOffset, n);
            return n;
        }

        public override IEnumerator GetEnumerator() => new DbEnumerator(this, closeWith != null);

        /// <summary>
        /// The schema table has only these seven columns, with ColumnSize fixed at -1, AllowDBNull
        /// always true and IsKey always false, whereas SqlDataReader fills many more columns from
        /// the server's metadata.
        /// </summary>
        public override DataTable GetSchemaTable()
        {
            var c = Current;
            if (c == null) return null;
            var t = new DataTable("SchemaTable");
            t.Columns.Add("ColumnName", typeof(string));
            t.Columns.Add("ColumnOrdinal", typeof(int));
            t.Columns.Add("ColumnSize", typeof(int));
            t.Columns.Add("DataType", typeof(Type));
            t.Columns.Add("DataTypeName", typeof(string));
            t.Columns.Add("AllowDBNull", typeof(bool));
            t.Columns.Add("IsKey", typeof(bool));
            for (int i = 0; i < c.Names.Length; i++)
                t.Rows.Add(c.Names[i], i, -1, c.Types[i], GetDataTypeName(i), true, false);
            return t;
        }
    }

    public sealed class StandInDataAdapter : DbDataAdapter
    {
        public StandInDataAdapter() { }
        public StandInDataAdapter(DbCommand selectCommand) { SelectCommand = selectCommand; }
    }
}
