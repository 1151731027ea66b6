// Stand-in for Microsoft SQL Server: the T-SQL interpreter (variables, control flow, procedures, functions) over SQLite.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    internal sealed class Variable
    {
        internal string Type;
        internal object Value = DBNull.Value;
    }

    /// <summary>The variables and table variables of one batch, procedure or function call.</summary>
    internal sealed class Scope
    {
        readonly Dictionary<string, Variable> vars = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> tables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Tables dropped when the scope ends (table variables; temp tables of procedures and dynamic SQL).</summary>
        internal readonly List<string> Owned = new List<string>();
        internal readonly bool OwnsTempTables;
        internal object ReturnValue;

        internal Scope(bool ownsTempTables) { OwnsTempTables = ownsTempTables; }

        internal Variable Get(string name)
        {
            Variable v;
            return vars.TryGetValue(name, out v) ? v : null;
        }

        internal Variable Declare(string name, string type)
        {
            if (vars.ContainsKey(name) || tables.ContainsKey(name))
                throw new StandInException("The variable name '" + name + "' has already been declared. Variable names must be unique within a query batch or stored procedure.");
            var v = new Variable { Type = type };
            vars[name] = v;
            return v;
        }

        internal string TableVariable(string name)
        {
            string t;
            return tables.TryGetValue(name, out t) ? t : null;
        }

        internal void DeclareTable(string name, string table)
        {
            if (vars.ContainsKey(name) || tables.ContainsKey(name))
                throw new StandInException("The variable name '" + name + "' has already been declared.");
            tables[name] = table;
            Owned.Add(table);
        }
    }

    /// <summary>One result set, read to the end.</summary>
    internal sealed class ResultSet
    {
        internal string[] Names;
        internal Type[] Types;
        internal string[] TypeNames;
        internal readonly List<object[]> Rows = new List<object[]>();
    }

    /// <summary>A connection's state: the SQLite connection, @@TRANCOUNT, SCOPE_IDENTITY, @@ROWCOUNT, and the interpreter.</summary>
    internal sealed class Session : IDisposable
    {
        enum Flow { Normal, Break, Continue, Return, Goto }

        [ThreadStatic] static Session current;
        static readonly ConcurrentDictionary<string, TSqlScript> ParseCache = new ConcurrentDictionary<string, TSqlScript>();
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static int tableCounter;

        readonly SqliteConnection conn;
        readonly Dictionary<string, Dictionary<string, string>> columnTypes = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, bool> identityTables = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, TSqlFragment> objects = new Dictionary<string, TSqlFragment>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> statementCleanup = new List<string>();
        readonly Stack<string> sourceText = new Stack<string>();
        List<ResultSet> results = new List<ResultSet>();
        string gotoLabel;

        internal int TranCount;
        internal long RowCount;
        internal object LastIdentity = DBNull.Value;
        internal int RecordsAffected = -1;

        internal static Session Current => current ?? throw new StandInException("No statement is running.");

        internal Session(string path)
        {
            TsqlFunctions.Register();
            conn = new SqliteConnection("Data Source=" + path + ";Version=3;Journal Mode=WAL");
            conn.Open();
            Raw("PRAGMA busy_timeout=30000");
            Raw("PRAGMA journal_mode=WAL");
            Raw("CREATE TABLE IF NOT EXISTS __tsql_objects (name TEXT PRIMARY KEY COLLATE NOCASE, kind TEXT NOT NULL, body TEXT NOT NULL)");
            // the catalog views the code queries (sysobjects / syscolumns), over SQLite's own catalog
            Raw("CREATE TEMP VIEW sysobjects AS SELECT rowid AS id, name, CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS xtype, CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS type"
                + " FROM sqlite_master WHERE type IN ('table','view') UNION ALL SELECT rowid + 1000000, name, kind, kind FROM __tsql_objects");
            // cdefault 0: SQLite keeps no named default constraints
            Raw("CREATE TEMP VIEW syscolumns AS SELECT m.rowid AS id, p.name AS name, p.cid + 1 AS colid, 0 AS cdefault FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type IN ('table','view')");
        }

        public void Dispose()
        {
            if (TranCount > 0) { TranCount = 0; try { Raw("ROLLBACK"); } catch (SqliteException) { } }
            conn.Dispose();
        }

        // ------------------------------------------------------------ entry points

        /// <summary>Runs a batch; returns its result sets. Variables of <paramref name="scope"/> are the command's parameters.</summary>
        internal List<ResultSet> Run(string sql, Scope scope)
        {
            return Enter(() => { RunBatch(sql, scope); });
        }

        internal List<ResultSet> RunProcedure(string name, List<ProcArg> args, out object returnValue)
        {
            object rv = null;
            var r = Enter(() => { rv = CallProcedure(name, args); });
            returnValue = rv;
            return r;
        }

        List<ResultSet> Enter(Action body)
        {
            var saved = current;
            current = this;
            results = new List<ResultSet>();
            RecordsAffected = -1;
            int tranAtStart = TranCount;
            try
            {
                body();
                return results;
            }
            catch (SqliteException e)
            {
                // Any error rolls back a transaction begun during this call, but never one already
                // open when the call started; SQL Server with XACT_ABORT OFF leaves the
                // transaction open after most statement errors.
                AbortTransaction(tranAtStart);
                throw new StandInException(e.Message.Replace("\n", " ").Trim(), e);
            }
            catch (StandInException)
            {
                AbortTransaction(tranAtStart);
                throw;
            }
            finally { current = saved; }
        }

        void AbortTransaction(int tranAtStart)
        {
            if (TranCount > tranAtStart && TranCount > 0)
            {
                TranCount = 0;
                try { Raw("ROLLBACK"); } catch (SqliteException) { }
            }
        }

        internal static TSqlScript Parse(string sql)
        {
            TSqlScript script;
            if (ParseCache.TryGetValue(sql, out script)) return script;
            IList<ParseError> errors;
            var parser = new TSql160Parser(true);
            var f = parser.Parse(new StringReader(sql), out errors);
            if (errors.Count > 0)
                throw new StandInException("Incorrect syntax: " + errors[0].Message + " (line " + errors[0].Line + ", column " + errors[0].Column + ").");
            script = (TSqlScript)f;
            if (ParseCache.Count > 2000) ParseCache.Clear();
            ParseCache[sql] = script;
            return script;
        }

        void RunBatch(string sql, Scope scope)
        {
            var script = Parse(sql);
            sourceText.Push(sql);
            try
            {
                foreach (var batch in script.Batches)
                {
                    var f = ExecList(batch.Statements, scope);
                    // An unknown GOTO label is found only when the GOTO runs, after the statements
                    // before it have taken effect; SQL Server rejects the whole batch before
                    // running any of it.
                    if (f == Flow.Goto) throw new StandInException("A GOTO statement references the label '" + gotoLabel + "' but the label has not been declared.");
                    if (f == Flow.Return) break;
                }
            }
            finally
            {
                sourceText.Pop();
                EndScope(scope);
            }
        }

        void EndScope(Scope scope)
        {
            foreach (var t in scope.Owned) Raw("DROP TABLE IF EXISTS " + Translator.Q(t));
            if (scope.Owned.Count > 0) Invalidate();
            scope.Owned.Clear();
        }

        // ------------------------------------------------------------ SQLite access

        internal void Raw(string sql)
        {
            using (var c = new SqliteCommand(sql, conn)) c.ExecuteNonQuery();
        }

        SqliteCommand Command(string sql, IEnumerable<KeyValuePair<string, object>> ps)
        {
            var c = new SqliteCommand(sql, conn);
            if (ps != null)
                foreach (var p in ps) c.Parameters.Add(new SqliteParameter(p.Key, p.Value ?? DBNull.Value));
            return c;
        }

        int NonQuery(string sql, Translator tr)
        {
            using (var c = Command(sql, tr.Params)) return c.ExecuteNonQuery();
        }

        static object Get(SqliteDataReader r, int i)
        {
            try { return r.GetValue(i); }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                try { return r.GetString(i); } catch (Exception) { return DBNull.Value; }
            }
        }

        ResultSet Read(string sql, Translator tr, List<string> selectTypes)
        {
            using (var c = Command(sql, tr.Params))
            using (var r = c.ExecuteReader())
            {
                int n = r.FieldCount;
                var rs = new ResultSet { Names = new string[n], Types = new Type[n], TypeNames = new string[n] };
                var decl = new string[n];
                for (int i = 0; i < n; i++)
                {
                    rs.Names[i] = r.GetName(i);
                    decl[i] = r.GetDataTypeName(i);
                }
                while (r.Read())
                {
                    var row = new object[n];
                    for (int i = 0; i < n; i++) row[i] = Get(r, i);
                    rs.Rows.Add(row);
                }
                for (int i = 0; i < n; i++)
                {
                    string tsql = selectTypes != null && selectTypes.Count == n ? selectTypes[i] : null;
                    Type t = null;
                    if (tsql != null && string.IsNullOrEmpty(decl[i])) t = TsqlValues.ClrType(tsql);
                    if (t == null && !string.IsNullOrEmpty(decl[i])) { tsql = SqlTypeOfDecl(decl[i]); t = TsqlValues.ClrType(tsql); }
                    if (t == null) t = Infer(rs.Rows, i, out tsql);
                    rs.Types[i] = t;
                    rs.TypeNames[i] = tsql;
                    foreach (var row in rs.Rows) row[i] = ToType(row[i], t);
                }
                return rs;
            }
        }

        static Type Infer(List<object[]> rows, int i, out string tsql)
        {
            bool anyLong = false, anyDouble = false, anyText = false, anyBlob = false, big = false;
            foreach (var row in rows)
            {
                var v = row[i];
                if (v is long l) { anyLong = true; if (l > int.MaxValue || l < int.MinValue) big = true; }
                else if (v is double || v is decimal) anyDouble = true;
                else if (v is byte[]) anyBlob = true;
                else if (!TsqlValues.IsNull(v)) anyText = true;
            }
            if (anyText || anyBlob && (anyLong || anyDouble)) { tsql = "nvarchar"; return typeof(string); }
            if (anyBlob) { tsql = "varbinary"; return typeof(byte[]); }
            if (anyDouble) { tsql = "decimal"; return typeof(decimal); }
            if (anyLong) { tsql = big ? "bigint" : "int"; return big ? typeof(long) : typeof(int); }
            tsql = "nvarchar";
            return typeof(string);
        }

        static object ToType(object v, Type t)
        {
            if (TsqlValues.IsNull(v)) return DBNull.Value;
            if (v.GetType() == t) return v;
            if (t == typeof(string)) return v is DateTime d ? TsqlValues.FormatDateStyle(d, 0) : TsqlValues.ToText(v);
            if (t == typeof(DateTime))
            {
                DateTime d;
                return TsqlValues.TryParseDate(v, out d) ? (object)d : DBNull.Value;
            }
            if (t == typeof(Guid))
            {
                Guid g;
                return Guid.TryParse(TsqlValues.ToText(v), out g) ? (object)g : DBNull.Value;
            }
            if (t == typeof(bool)) return TsqlValues.ToClr("bit", v);
            if (t == typeof(byte[])) return TsqlValues.ToClr("varbinary", v);
            try
            {
                object n = v is string s ? (object)double.Parse(s, NumberStyles.Float, Inv) : v is bool b ? (b ? 1L : 0L) : v;
                if (t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte)) n = Math.Truncate(Convert.ToDouble(n, Inv));
                return Convert.ChangeType(n, t, Inv);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                throw new StandInException("Conversion failed when converting the value '" + TsqlValues.ToText(v) + "' to " + t.Name + ".");
            }
        }

        /// <summary>The T-SQL type named by a SQLite declared type (see <see cref="Translator.StoreType"/>).</summary>
        static string SqlTypeOfDecl(string decl)
        {
            string d = decl.ToUpperInvariant();
            if (d == "INTEGER") return "bigint";
            if (d.StartsWith("VARCHAR") || d.StartsWith("NVARCHAR") || d.StartsWith("TEXT") || d.Contains("CHAR")) return "nvarchar";
            if (d == "BLOB") return "varbinary";
            if (d.StartsWith("NUM")) return "decimal";
            return decl.ToLowerInvariant();
        }

        // ------------------------------------------------------------ catalog

        internal void Invalidate()
        {
            columnTypes.Clear();
            identityTables.Clear();
        }

        /// <summary>The declared T-SQL type of a column (from the table's SQLite declared type), or null.</summary>
        internal string ColumnType(string table, string column)
        {
            Dictionary<string, string> cols;
            if (!columnTypes.TryGetValue(table, out cols))
            {
                cols = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                using (var c = Command("SELECT name, type FROM pragma_table_info(@t, 'temp') UNION ALL SELECT name, type FROM pragma_table_info(@t, 'main')", new[] { new KeyValuePair<string, object>("@t", table) }))
                using (var r = c.ExecuteReader())
                    while (r.Read())
                    {
                        string name = r.GetString(0), decl = r.IsDBNull(1) ? "" : r.GetString(1);
                        if (!cols.ContainsKey(name)) cols[name] = decl.Length == 0 ? null : SqlTypeOfDecl(decl);
                    }
                columnTypes[table] = cols;
            }
            string t;
            return cols.TryGetValue(column, out t) ? t : null;
        }

        bool HasIdentity(string table)
        {
            bool b;
            if (!identityTables.TryGetValue(table, out b))
            {
                using (var c = Command("SELECT sql FROM sqlite_temp_master WHERE name=@t AND type='table' UNION ALL SELECT sql FROM sqlite_master WHERE name=@t AND type='table'", new[] { new KeyValuePair<string, object>("@t", table) }))
                {
                    var sql = c.ExecuteScalar() as string;
                    b = sql != null && sql.IndexOf("AUTOINCREMENT", StringComparison.OrdinalIgnoreCase) >= 0;
                }
                identityTables[table] = b;
            }
            return b;
        }

        /// <summary>The columns an INSERT without a column list fills: all but the IDENTITY column (SQL Server's rule); null when the table has none.</summary>
        internal List<string> InsertColumns(string table)
        {
            if (!HasIdentity(table)) return null;
            var cols = new List<string>();
            string schema = table.StartsWith("#") || table.StartsWith("@") ? "'temp'" : "'main'";
            using (var c = Command("SELECT name FROM pragma_table_info(@t, " + schema + ") WHERE pk = 0 OR upper(type) <> 'INTEGER' ORDER BY cid", new[] { new KeyValuePair<string, object>("@t", table) }))
            using (var r = c.ExecuteReader())
                while (r.Read()) cols.Add(r.GetString(0));
            return cols;
        }

        static string ObjectName(string name)
        {
            string n = name.Trim();
            int dot = n.LastIndexOf('.');
            if (dot >= 0) n = n.Substring(dot + 1);
            return n.Trim('[', ']', '"');
        }

        internal object ObjectId(string name)
        {
            string n = ObjectName(name);
            string sql = n.StartsWith("#")
                ? "SELECT rowid FROM sqlite_temp_master WHERE name=@n AND type='table'"
                : "SELECT rowid FROM sqlite_master WHERE name=@n AND type IN ('table','view') UNION ALL SELECT rowid + 1000000 FROM __tsql_objects WHERE name=@n";
            using (var c = Command(sql, new[] { new KeyValuePair<string, object>("@n", n) }))
            {
                var v = c.ExecuteScalar();
                return v == null ? DBNull.Value : v;
            }
        }

        TSqlFragment GetObject(string name, string kind)
        {
            TSqlFragment f;
            string key = kind + ":" + name;
            if (objects.TryGetValue(key, out f)) return f;
            using (var c = Command("SELECT body FROM __tsql_objects WHERE name=@n AND kind=@k", new[] { new KeyValuePair<string, object>("@n", name), new KeyValuePair<string, object>("@k", kind) }))
            {
                var body = c.ExecuteScalar() as string;
                f = body == null ? null : Parse(body).Batches[0].Statements[0];
            }
            objects[key] = f;
            return f;
        }

        internal FunctionStatementBody GetFunction(string name) => GetObject(ObjectName(name), "FN") as FunctionStatementBody;

        internal static string TypeName(DataTypeReference t)
        {
            switch (t)
            {
                case null: return null;
                case SqlDataTypeReference s:
                    {
                        string n = s.SqlDataTypeOption.ToString().ToLowerInvariant();
                        if (s.Parameters.Count == 0) return n;
                        return n + "(" + string.Join(",", s.Parameters.Select(p => p is MaxLiteral ? "max" : p.Value)) + ")";
                    }
                case UserDataTypeReference u:
                    {
                        string n = u.Name.BaseIdentifier.Value.ToLowerInvariant();
                        return n == "sysname" ? "nvarchar(128)" : n;
                    }
                case XmlDataTypeReference _: return "xml";
            }
            return null;
        }

        // ------------------------------------------------------------ evaluation

        internal object Evaluate(Scope scope, ScalarExpression e)
        {
            var tr = new Translator(this, scope);
            string sql = "SELECT " + tr.Expr(e);
            using (var c = Command(sql, tr.Params))
            using (var r = c.ExecuteReader())
                return r.Read() ? TsqlValues.ToStore(Get(r, 0)) : DBNull.Value;
        }

        bool Test(Scope scope, BooleanExpression b)
        {
            var tr = new Translator(this, scope);
            string sql = "SELECT CASE WHEN " + tr.Bool(b) + " THEN 1 ELSE 0 END";
            using (var c = Command(sql, tr.Params)) return Convert.ToInt64(c.ExecuteScalar(), Inv) == 1;
        }

        /// <summary>Drops the tables of table-valued functions made since <paramref name="mark"/>.</summary>
        void CleanupTo(int mark)
        {
            if (statementCleanup.Count <= mark) return;
            for (int i = statementCleanup.Count - 1; i >= mark; i--)
            {
                Raw("DROP TABLE IF EXISTS " + Translator.Q(statementCleanup[i]));
                statementCleanup.RemoveAt(i);
            }
            Invalidate();
        }

        static object Coerce(string type, object v)
        {
            if (type == null || TsqlValues.IsNull(v)) return TsqlValues.ToStore(v);
            return TsqlValues.ConvertTo(type, TsqlValues.ToStore(v), null);
        }

        // ------------------------------------------------------------ statements

        Flow ExecList(IList<TSqlStatement> list, Scope scope)
        {
            for (int i = 0; i < list.Count; i++)
            {
                var f = Exec(list[i], scope);
                if (f == Flow.Goto)
                {
                    int target = -1;
                    for (int j = 0; j < list.Count; j++)
                        if (list[j] is LabelStatement l && string.Equals(l.Value.TrimEnd(':'), gotoLabel, StringComparison.OrdinalIgnoreCase)) target = j;
                    if (target < 0) return f;
                    i = target;
                    continue;
                }
                if (f != Flow.Normal) return f;
            }
            return Flow.Normal;
        }

        Flow Exec(TSqlStatement st, Scope scope)
        {
            int mark = statementCleanup.Count;
            try
            {
                switch (st)
                {
                    case BeginEndBlockStatement b: return ExecList(b.StatementList.Statements, scope);
                    case DeclareVariableStatement d:
                        foreach (var e in d.Declarations)
                        {
                            string type = TypeName(e.DataType);
                            // Declaring runs as a statement here. A DECLARE inside a WHILE body
                            // throws on its second pass, and a variable declared in an IF branch
                            // that was not taken stays undeclared. SQL Server handles declarations
                            // at compile time and allows both.
                            var v = scope.Declare(e.VariableName.Value, type);
                            if (e.Value != null) v.Value = Coerce(type, Evaluate(scope, e.Value));
                        }
                        return Flow.Normal;
                    case DeclareTableVariableStatement dt:
                        DeclareTable(dt.Body, scope);
                        return Flow.Normal;
                    case SetVariableStatement s: SetVariable(s, scope); return Flow.Normal;
                    case SelectStatement sel: ExecSelect(sel, scope); return Flow.Normal;
                    case IfStatement i:
                        if (Test(scope, i.Predicate)) return Exec(i.ThenStatement, scope);
                        return i.ElseStatement != null ? Exec(i.ElseStatement, scope) : Flow.Normal;
                    case WhileStatement w:
                        while (Test(scope, w.Predicate))
                        {
                            var f = Exec(w.Statement, scope);
                            if (f == Flow.Break) break;
                            if (f == Flow.Return || f == Flow.Goto) return f;
                        }
                        return Flow.Normal;
                    case ReturnStatement r:
                        scope.ReturnValue = r.Expression != null ? Evaluate(scope, r.Expression) : null;
                        return Flow.Return;
                    case BreakStatement _: return Flow.Break;
                    case ContinueStatement _: return Flow.Continue;
                    case GoToStatement g: gotoLabel = g.LabelName.Value; return Flow.Goto;
                    case LabelStatement _: return Flow.Normal;
                    case InsertStatement ins: ExecInsert(ins, scope); return Flow.Normal;
                    case UpdateStatement up:
                        {
                            var tr = new Translator(this, scope);
                            string table, varSelect;
                            string sql = tr.Update(up.UpdateSpecification, up.WithCtesAndXmlNamespaces, out table, out varSelect);
                            int rows = 0;
                            if (varSelect != null)
                            {
                                var targets = up.UpdateSpecification.SetClauses.OfType<AssignmentSetClause>().Where(c => c.Variable != null).ToList();
                                rows = AssignRows(varSelect, tr, targets.Select(t => t.Variable).ToList(), targets.Select(t => AssignmentKind.Equals).ToList(), scope);
                            }
                            if (sql != null) Affected(NonQuery(sql, tr));
                            else Affected(rows);
                            return Flow.Normal;
                        }
                    case DeleteStatement del:
                        {
                            var tr = new Translator(this, scope);
                            string table;
                            string sql = tr.Delete(del.DeleteSpecification, del.WithCtesAndXmlNamespaces, out table);
                            Affected(NonQuery(sql, tr));
                            return Flow.Normal;
                        }
                    case ExecuteStatement ex: ExecExecute(ex.ExecuteSpecification, scope); return Flow.Normal;
                    case CreateTableStatement ct: CreateTable(ct.SchemaObjectName.BaseIdentifier.Value, ct.Definition, scope, false); return Flow.Normal;
                    case AlterTableAddTableElementStatement at:
                        {
                            var tr = new Translator(this, scope);
                            string table = at.SchemaObjectName.BaseIdentifier.Value;
                            var dates = new List<string>();
                            foreach (var col in tr.Columns(at.Definition, dates)) Raw("ALTER TABLE " + Translator.Q(table) + " ADD COLUMN " + col);
                            if (dates.Count > 0) DateTriggers(table, table.StartsWith("#"));
                            Invalidate();
                            return Flow.Normal;
                        }
                    case AlterTableDropTableElementStatement ad:
                        {
                            string table = ad.SchemaObjectName.BaseIdentifier.Value;
                            foreach (var e in ad.AlterTableDropTableElements)
                            {
                                if (e.TableElementType != TableElementType.Column)   // SQLite keeps no named constraints
                                    throw new StandInException("'" + e.Name.Value + "' is not a constraint. Could not drop constraint.");
                                Raw("DROP TRIGGER IF EXISTS " + Translator.Q("__dt_" + table + "_i"));
                                Raw("DROP TRIGGER IF EXISTS " + Translator.Q("__dt_" + table + "_u"));
                                Raw("ALTER TABLE " + Translator.Q(table) + " DROP COLUMN " + Translator.Q(e.Name.Value));
                                DateTriggers(table, table.StartsWith("#"));
                            }
                            Invalidate();
                            return Flow.Normal;
                        }
                    case CreateViewStatement cv: CreateView(cv, false); return Flow.Normal;
                    case AlterViewStatement av: CreateView(av, true); return Flow.Normal;
                    case ProcedureStatementBody p:
                        // ALTER replaces the stored body without checking that the object exists,
                        // so ALTER PROCEDURE or ALTER FUNCTION on a missing name creates it here,
                        // whereas SQL Server reports that the object does not exist.
                        StoreObject(p.ProcedureReference.Name.BaseIdentifier.Value, "P", st, !(p is CreateProcedureStatement));
                        return Flow.Normal;
                    case FunctionStatementBody fn:
                        // Every function, table-valued ones included, is stored with kind FN, and
                        // sysobjects shows that kind; SQL Server marks table-valued functions TF
                        // or IF.
                        StoreObject(fn.Name.BaseIdentifier.Value, "FN", st, !(fn is CreateFunctionStatement));
                        return Flow.Normal;
                    case DropTableStatement drop:
                        foreach (var o in drop.Objects) Raw("DROP TABLE " + (drop.IsIfExists ? "IF EXISTS " : "") + Translator.Q(o.BaseIdentifier.Value));
                        Invalidate();
                        return Flow.Normal;
                    case DropViewStatement dv:
                        foreach (var o in dv.Objects) Raw("DROP VIEW " + (dv.IsIfExists ? "IF EXISTS " : "") + Translator.Q(o.BaseIdentifier.Value));
                        Invalidate();
                        return Flow.Normal;
                    case DropProcedureStatement dp: DropObjects(dp.Objects, "P", dp.IsIfExists); return Flow.Normal;
                    case DropFunctionStatement df: DropObjects(df.Objects, "FN", df.IsIfExists); return Flow.Normal;
                    // Only deletes the rows. SQLite keeps the AUTOINCREMENT counter, so new
                    // IDENTITY values keep climbing, whereas SQL Server's TRUNCATE TABLE resets
                    // the identity seed.
                    case TruncateTableStatement tt: Raw("DELETE FROM " + Translator.Q(tt.TableName.BaseIdentifier.Value)); return Flow.Normal;
                    case BeginTransactionStatement _: BeginTran(); return Flow.Normal;
                    case CommitTransactionStatement _: Commit(); return Flow.Normal;
                    // The transaction or savepoint name is ignored, so ROLLBACK to a savepoint
                    // undoes the whole transaction. SAVE TRANSACTION has no case in this switch
                    // and fails as unsupported.
                    case RollbackTransactionStatement _: Rollback(); return Flow.Normal;
                    // The message is evaluated and then discarded, while SQL Server returns it to
                    // the client as an informational message.
                    case PrintStatement pr: Evaluate(scope, pr.Expression); return Flow.Normal;
                    case TryCatchStatement tc:
                        try { return ExecList(tc.TryStatements.Statements, scope); }
                        catch (StandInException) { return ExecList(tc.CatchStatements.Statements, scope); }
                    case RaiseErrorStatement re:
                        // Every RAISERROR throws, whatever its severity, and only its first
                        // argument becomes the text, with the other arguments not substituted. In
                        // SQL Server, severity 10 or less only sends a message and does not reach
                        // CATCH.
                        throw new StandInException(TsqlValues.ToText(Evaluate(scope, re.FirstParameter)));
                    case ThrowStatement th:
                        // THROW without arguments gives a fixed message here, whereas SQL Server
                        // re-raises the error that the CATCH block caught, with its number and
                        // message.
                        throw new StandInException(th.Message != null ? TsqlValues.ToText(Evaluate(scope, th.Message)) : "Error rethrown.");
                    // These are accepted and do nothing. CREATE INDEX builds no index, so a UNIQUE
                    // index enforces nothing, and SET ROWCOUNT does not limit rows as it does in
                    // SQL Server.
                    case PredicateSetStatement _:
                    case SetIdentityInsertStatement _:
                    case SetTransactionIsolationLevelStatement _:
                    case SetRowCountStatement _:
                    case UseStatement _:
                    case CreateIndexStatement _:
                    case SetCommandStatement _:
                        return Flow.Normal;
                }
            }
            catch (SqliteException e)
            {
                throw new StandInException(e.Message.Replace("\n", " ").Trim() + " (line " + st.StartLine + ")", e);
            }
            finally { CleanupTo(mark); }
            throw new StandInException("The SQL Server stand-in does not support the statement '" + st.GetType().Name + "' (line " + st.StartLine + ").");
        }

        void Affected(int n)
        {
            RowCount = n;
            RecordsAffected = RecordsAffected < 0 ? n : RecordsAffected + n;
        }

        void SetVariable(SetVariableStatement s, Scope scope)
        {
            if (s.CursorDefinition != null || s.Variable == null) throw new StandInException("The SQL Server stand-in does not support cursors.");
            var v = scope.Get(s.Variable.Name);
            if (v == null) throw new StandInException("Must declare the scalar variable \"" + s.Variable.Name + "\".");
            object value = Evaluate(scope, s.Expression);
            if (s.AssignmentKind != AssignmentKind.Equals)
            {
                double a, b;
                if (s.AssignmentKind == AssignmentKind.AddEquals && TsqlValues.Kind(v.Type) == 's') value = TsqlValues.IsNull(v.Value) || TsqlValues.IsNull(value) ? (object)DBNull.Value : TsqlValues.ToText(v.Value) + TsqlValues.ToText(value);
                else if (TsqlValues.TryNumber(v.Value, out a) && TsqlValues.TryNumber(value, out b))
                {
                    switch (s.AssignmentKind)
                    {
                        case AssignmentKind.AddEquals: value = a + b; break;
                        case AssignmentKind.SubtractEquals: value = a - b; break;
                        case AssignmentKind.MultiplyEquals: value = a * b; break;
                        case AssignmentKind.DivideEquals: value = a / b; break;
                        default: throw new StandInException("The SQL Server stand-in does not support this assignment.");
                    }
                }
                else value = DBNull.Value;
            }
            v.Value = Coerce(v.Type, value);
            RowCount = 1;
        }

        void ExecSelect(SelectStatement sel, Scope scope)
        {
            var tr = new Translator(this, scope);
            {
                string sql = tr.Select(sel);
                var spec = sel.QueryExpression as QuerySpecification;
                if (sel.Into != null)
                {
                    var rs = Read(sql, tr, tr.SelectTypes);
                    SelectInto(sel.Into.BaseIdentifier.Value, rs, scope);
                    Affected(rs.Rows.Count);
                    return;
                }
                if (spec != null && spec.SelectElements.Any(e => e is SelectSetVariable))
                {
                    var targets = spec.SelectElements.Select(e => e as SelectSetVariable ?? throw new StandInException("A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.")).ToList();
                    RowCount = AssignRows(sql, tr, targets.Select(t => t.Variable).ToList(), targets.Select(t => t.AssignmentKind).ToList(), scope);
                    return;
                }
                var result = Read(sql, tr, tr.SelectTypes);
                results.Add(result);
                RowCount = result.Rows.Count;
            }
        }

        /// <summary>Runs a SELECT whose columns are assigned to variables, row by row (the last row's values stay); returns the row count.</summary>
        int AssignRows(string sql, Translator tr, List<VariableReference> targets, List<AssignmentKind> kinds, Scope scope)
        {
            var vars = targets.Select(t => scope.Get(t.Name) ?? throw new StandInException("Must declare the scalar variable \"" + t.Name + "\".")).ToList();
            int rows = 0;
            using (var c = Command(sql, tr.Params))
            using (var r = c.ExecuteReader())
                while (r.Read())
                {
                    rows++;
                    for (int i = 0; i < vars.Count; i++)
                    {
                        object value = TsqlValues.ToStore(Get(r, i));
                        // Only += combines with the variable's old value. Any other compound
                        // operator in a SELECT assignment, such as -=, acts as plain =, unlike SQL
                        // Server.
                        if (kinds[i] == AssignmentKind.AddEquals)
                            value = TsqlValues.Kind(vars[i].Type) == 's'
                                ? (TsqlValues.IsNull(vars[i].Value) || TsqlValues.IsNull(value) ? (object)DBNull.Value : TsqlValues.ToText(vars[i].Value) + TsqlValues.ToText(value))
                                : (object)(Convert.ToDouble(vars[i].Value, Inv) + Convert.ToDouble(value, Inv));
                        vars[i].Value = Coerce(vars[i].Type, value);
                    }
                }
            return rows;
        }

        void SelectInto(string table, ResultSet rs, Scope scope)
        {
            var cols = new List<string>();
            for (int i = 0; i < rs.Names.Length; i++)
            {
                string name = string.IsNullOrEmpty(rs.Names[i]) ? "Column" + (i + 1).ToString(Inv) : rs.Names[i];
                cols.Add(Translator.Q(name) + " " + Translator.StoreType(rs.TypeNames[i] ?? "nvarchar")
                    + (TsqlValues.Kind(rs.TypeNames[i] ?? "nvarchar") == 's' ? " COLLATE NOCASE" : ""));
            }
            bool temp = table.StartsWith("#");
            Raw("CREATE " + (temp ? "TEMP " : "") + "TABLE " + Translator.Q(table) + " (" + string.Join(", ", cols) + ")");
            if (temp && scope.OwnsTempTables) scope.Owned.Add(table);
            Invalidate();
            InsertRows("INSERT INTO " + Translator.Q(table) + " VALUES (" + string.Join(",", rs.Names.Select((n, i) => "@__r" + i.ToString(Inv))) + ")", rs);
        }

        void InsertRows(string sql, ResultSet rs)
        {
            using (var c = new SqliteCommand(sql, conn))
            {
                var ps = new SqliteParameter[rs.Names.Length];
                for (int i = 0; i < ps.Length; i++) c.Parameters.Add(ps[i] = new SqliteParameter("@__r" + i.ToString(Inv)));
                foreach (var row in rs.Rows)
                {
                    for (int i = 0; i < ps.Length; i++) ps[i].Value = TsqlValues.ToStore(row[i]);
                    c.ExecuteNonQuery();
                }
            }
        }

        void ExecInsert(InsertStatement ins, Scope scope)
        {
            var tr = new Translator(this, scope);
            {
                string table;
                int n;
                if (ins.InsertSpecification.InsertSource is ExecuteInsertSource es)
                {
                    var saved = results;
                    var captured = new List<ResultSet>();
                    results = captured;
                    try { ExecExecute(es.Execute, scope); }
                    finally { results = saved; }
                    n = 0;
                    table = tr.Target(ins.InsertSpecification.Target);
                    foreach (var rs in captured)
                    {
                        string sql = tr.InsertHead(ins.InsertSpecification, rs.Names.Length, out table);
                        InsertRows(sql, rs);
                        n += rs.Rows.Count;
                    }
                }
                else n = NonQuery(tr.Insert(ins.InsertSpecification, ins.WithCtesAndXmlNamespaces, out table), tr);
                if (n > 0 && HasIdentity(table))
                    using (var c = new SqliteCommand("SELECT last_insert_rowid()", conn)) LastIdentity = c.ExecuteScalar();
                Affected(n);
            }
        }

        void DeclareTable(DeclareTableVariableBody body, Scope scope)
        {
            string table = "@" + body.VariableName.Value.TrimStart('@') + "_" + System.Threading.Interlocked.Increment(ref tableCounter).ToString(Inv);
            // Table variables are SQLite temp tables, so a ROLLBACK also undoes their rows,
            // whereas SQL Server's table variables keep their changes through a rollback.
            CreateTable(table, body.Definition, scope, true);
            scope.DeclareTable(body.VariableName.Value, table);
        }

        void CreateTable(string name, TableDefinition def, Scope scope, bool variable)
        {
            var tr = new Translator(this, scope);
            var dates = new List<string>();
            bool temp = variable || name.StartsWith("#");
            Raw("CREATE " + (temp ? "TEMP " : "") + "TABLE " + Translator.Q(name) + " (" + string.Join(", ", tr.Columns(def, dates)) + ")");
            if (dates.Count > 0) DateTriggers(name, temp);
            if (temp && !variable && scope.OwnsTempTables) scope.Owned.Add(name);
            Invalidate();
        }

        /// <summary>Keeps the dates of a table in the stored form 'yyyy-MM-dd HH:mm:ss.fff', whatever text was written.</summary>
        void DateTriggers(string table, bool temp)
        {
            var dates = new List<string>();
            Invalidate();
            using (var c = Command("SELECT name FROM pragma_table_info(@t, " + (temp ? "'temp'" : "'main'") + ") WHERE upper(type)='DATETIME'", new[] { new KeyValuePair<string, object>("@t", table) }))
            using (var r = c.ExecuteReader())
                while (r.Read()) dates.Add(r.GetString(0));
            if (dates.Count == 0) return;
            string t = Translator.Q(table);
            string set = string.Join(", ", dates.Select(d => Translator.Q(d) + " = tsql_dt(" + Translator.Q(d) + ")"));
            string when = string.Join(" OR ", dates.Select(d => "NEW." + Translator.Q(d) + " IS NOT tsql_dt(NEW." + Translator.Q(d) + ")"));
            string kind = temp ? "TEMP " : "";
            Raw("DROP TRIGGER IF EXISTS " + Translator.Q("__dt_" + table + "_i"));
            Raw("DROP TRIGGER IF EXISTS " + Translator.Q("__dt_" + table + "_u"));
            Raw("CREATE " + kind + "TRIGGER " + Translator.Q("__dt_" + table + "_i") + " AFTER INSERT ON " + t + " WHEN " + when + " BEGIN UPDATE " + t + " SET " + set + " WHERE rowid = NEW.rowid; END");
            Raw("CREATE " + kind + "TRIGGER " + Translator.Q("__dt_" + table + "_u") + " AFTER UPDATE ON " + t + " WHEN " + when + " BEGIN UPDATE " + t + " SET " + set + " WHERE rowid = NEW.rowid; END");
        }

        void CreateView(ViewStatementBody v, bool alter)
        {
            string name = v.SchemaObjectName.BaseIdentifier.Value;
            var tr = new Translator(this, new Scope(false));
            string sql = tr.Select(v.SelectStatement);
            if (tr.Params.Count > 0) throw new StandInException("A view cannot use variables.");
            if (alter) Raw("DROP VIEW IF EXISTS " + Translator.Q(name));
            string cols = v.Columns.Count > 0 ? "(" + string.Join(",", v.Columns.Select(c => Translator.Q(c.Value))) + ")" : "";
            Raw("CREATE VIEW " + Translator.Q(name) + cols + " AS " + sql);
            Invalidate();
        }

        void StoreObject(string name, string kind, TSqlStatement st, bool replace)
        {
            string body = sourceText.Peek().Substring(st.StartOffset, st.FragmentLength);
            if (!replace && ObjectId(name) != DBNull.Value) throw new StandInException("There is already an object named '" + name + "' in the database.");
            using (var c = Command("INSERT OR REPLACE INTO __tsql_objects(name, kind, body) VALUES (@n, @k, @b)",
                new[] { new KeyValuePair<string, object>("@n", name), new KeyValuePair<string, object>("@k", kind), new KeyValuePair<string, object>("@b", body) }))
                c.ExecuteNonQuery();
            objects.Clear();
        }

        void DropObjects(IList<SchemaObjectName> names, string kind, bool ifExists)
        {
            foreach (var o in names)
                using (var c = Command("DELETE FROM __tsql_objects WHERE name=@n AND kind=@k", new[] { new KeyValuePair<string, object>("@n", o.BaseIdentifier.Value), new KeyValuePair<string, object>("@k", kind) }))
                    if (c.ExecuteNonQuery() == 0 && !ifExists)
                        throw new StandInException("Cannot drop '" + o.BaseIdentifier.Value + "', because it does not exist.");
            objects.Clear();
        }

        // ------------------------------------------------------------ transactions

        internal void BeginTran()
        {
            // BEGIN IMMEDIATE takes SQLite's write lock on the whole database at once. Another
            // session's BEGIN TRANSACTION then waits, up to the 30-second busy timeout, even when
            // the two touch different tables, unlike SQL Server's row and page locks.
            if (TranCount == 0) Raw("BEGIN IMMEDIATE");
            TranCount++;
        }

        internal void Commit()
        {
            if (TranCount == 0) throw new StandInException("The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            TranCount--;
            if (TranCount == 0) Raw("COMMIT");
        }

        internal void Rollback()
        {
            if (TranCount == 0) throw new StandInException("The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            TranCount = 0;
            Raw("ROLLBACK");
        }

        // ------------------------------------------------------------ EXEC, procedures, functions

        void ExecExecute(ExecuteSpecification spec, Scope scope)
        {
            if (spec.ExecutableEntity is ExecutableStringList sl)
            {
                string sql = string.Concat(sl.Strings.Select(s => TsqlValues.ToText(Evaluate(scope, s))));
                RunBatch(sql, new Scope(true));
                return;
            }
            var pr = spec.ExecutableEntity as ExecutableProcedureReference;
            if (pr == null) throw new StandInException("The SQL Server stand-in does not support this EXECUTE.");
            string name = pr.ProcedureReference.ProcedureReference != null
                ? pr.ProcedureReference.ProcedureReference.Name.BaseIdentifier.Value
                : TsqlValues.ToText(Evaluate(scope, pr.ProcedureReference.ProcedureVariable));
            var args = new List<ProcArg>();
            foreach (var p in pr.Parameters)
            {
                var a = new ProcArg { Name = p.Variable?.Name, Output = p.IsOutput };
                if (p.ParameterValue is ColumnReferenceExpression c && c.MultiPartIdentifier.Identifiers.Count == 1)
                    a.Value = c.MultiPartIdentifier.Identifiers[0].Value;   // EXEC p abc: a bare word is a string
                else if (p.ParameterValue is DefaultLiteral) a.UseDefault = true;
                else a.Value = Evaluate(scope, p.ParameterValue);
                if (p.IsOutput)
                {
                    var vr = p.ParameterValue as VariableReference ?? throw new StandInException("An OUTPUT argument must be a variable.");
                    a.Target = scope.Get(vr.Name) ?? throw new StandInException("Must declare the scalar variable \"" + vr.Name + "\".");
                }
                args.Add(a);
            }
            object rv;
            if (string.Equals(name, "sp_executesql", StringComparison.OrdinalIgnoreCase)) rv = ExecuteSql(args);
            else if (string.Equals(name, "sp_rename", StringComparison.OrdinalIgnoreCase)) rv = Rename(args);
            else rv = CallProcedure(name, args);
            foreach (var a in args)
                if (a.Output && a.Target != null) a.Target.Value = Coerce(a.Target.Type, a.Value);
            if (spec.Variable != null)
            {
                var v = scope.Get(spec.Variable.Name) ?? throw new StandInException("Must declare the scalar variable \"" + spec.Variable.Name + "\".");
                v.Value = Coerce(v.Type, rv);
            }
        }

        /// <summary>sp_executesql @stmt, N'@p int, ...', @p = value, ...</summary>
        object ExecuteSql(List<ProcArg> args)
        {
            if (args.Count == 0) throw new StandInException("Procedure expects parameter '@statement'.");
            string sql = TsqlValues.ToText(args[0].Value);
            var scope = new Scope(true);
            if (args.Count > 1 && !TsqlValues.IsNull(args[1].Value) && TsqlValues.ToText(args[1].Value).Trim().Length > 0)
            {
                var header = (ProcedureStatementBody)Parse("CREATE PROCEDURE __sp_executesql " + TsqlValues.ToText(args[1].Value) + " AS RETURN 0").Batches[0].Statements[0];
                Bind(header, args.Skip(2).ToList(), scope, "sp_executesql");
                RunBatch(sql, scope);
                Unbind(header, args.Skip(2).ToList(), scope);
            }
            else RunBatch(sql, scope);
            return 0L;
        }

        /// <summary>sp_rename 'table', 'new name' / sp_rename 'table.column', 'new name', 'COLUMN'</summary>
        object Rename(List<ProcArg> args)
        {
            if (args.Count < 2) throw new StandInException("Procedure or function 'sp_rename' expects parameter '@newname', which was not supplied.");
            string obj = TsqlValues.ToText(args[0].Value), to = TsqlValues.ToText(args[1].Value);
            // Any object type other than COLUMN is renamed as a table. Views, procedures and
            // functions cannot be renamed this way, as they can with SQL Server's sp_rename.
            if (args.Count > 2 && string.Equals(TsqlValues.ToText(args[2].Value).Trim(), "COLUMN", StringComparison.OrdinalIgnoreCase))
            {
                int dot = obj.LastIndexOf('.');
                if (dot < 0) throw new StandInException("Either the parameter @objname is ambiguous or the claimed @objtype (COLUMN) is wrong.");
                Raw("ALTER TABLE " + Translator.Q(ObjectName(obj.Substring(0, dot))) + " RENAME COLUMN " + Translator.Q(ObjectName(obj.Substring(dot + 1))) + " TO " + Translator.Q(to));
            }
            else Raw("ALTER TABLE " + Translator.Q(ObjectName(obj)) + " RENAME TO " + Translator.Q(to));
            Invalidate();
            return 0L;
        }

        void Bind(ProcedureStatementBodyBase proc, List<ProcArg> args, Scope scope, string name)
        {
            int positional = 0;
            foreach (var a in args) if (a.Name == null) positional++;
            for (int i = 0; i < proc.Parameters.Count; i++)
            {
                var p = proc.Parameters[i];
                string type = TypeName(p.DataType);
                ProcArg arg = i < positional ? args[i] : args.FirstOrDefault(a => a.Name != null && string.Equals(a.Name, p.VariableName.Value, StringComparison.OrdinalIgnoreCase));
                var v = scope.Declare(p.VariableName.Value, type);
                if (arg != null && !arg.UseDefault) v.Value = Coerce(type, arg.Value);
                else if (p.Value != null) v.Value = Coerce(type, Evaluate(scope, p.Value));
                else if (p.Modifier != ParameterModifier.Output || arg == null)
                    throw new StandInException("Procedure or function '" + name + "' expects parameter '" + p.VariableName.Value + "', which was not supplied.");
            }
            foreach (var a in args)
                if (a.Name != null && !proc.Parameters.Any(p => string.Equals(p.VariableName.Value, a.Name, StringComparison.OrdinalIgnoreCase)))
                    throw new StandInException(a.Name + " is not a parameter for procedure " + name + ".");
            if (positional > proc.Parameters.Count) throw new StandInException("Procedure or function " + name + " has too many arguments specified.");
        }

        static void Unbind(ProcedureStatementBodyBase proc, List<ProcArg> args, Scope scope)
        {
            int positional = args.Count(a => a.Name == null);
            for (int i = 0; i < proc.Parameters.Count; i++)
            {
                var p = proc.Parameters[i];
                if (p.Modifier != ParameterModifier.Output) continue;
                ProcArg arg = i < positional ? args[i] : args.FirstOrDefault(a => a.Name != null && string.Equals(a.Name, p.VariableName.Value, StringComparison.OrdinalIgnoreCase));
                if (arg != null && arg.Output) arg.Value = scope.Get(p.VariableName.Value).Value;
            }
        }

        internal object CallProcedure(string name, List<ProcArg> args)
        {
            var proc = GetObject(ObjectName(name), "P") as ProcedureStatementBody;
            if (proc == null) throw new StandInException("Could not find stored procedure '" + name + "'.");
            var scope = new Scope(true);
            Bind(proc, args, scope, name);
            try
            {
                if (ExecList(proc.StatementList.Statements, scope) == Flow.Goto)
                    throw new StandInException("A GOTO statement references the label '" + gotoLabel + "' but the label has not been declared.");
                Unbind(proc, args, scope);
                return scope.ReturnValue == null || TsqlValues.IsNull(scope.ReturnValue) ? 0L : Coerce("int", scope.ReturnValue);
            }
            finally { EndScope(scope); }
        }

        internal object CallScalarFunction(string name, object[] values)
        {
            var fn = GetFunction(name);
            if (fn == null || !(fn.ReturnType is ScalarFunctionReturnType rt)) throw new StandInException("Cannot find either column \"dbo\" or the user-defined function \"" + name + "\".");
            var scope = new Scope(true);
            // Parameters that have defaults may be left out of a scalar function call here, while
            // SQL Server requires every argument and needs DEFAULT for the omitted ones.
            Bind(fn, values.Select(v => new ProcArg { Value = v }).ToList(), scope, name);
            try
            {
                // The body may run any statement, including changes to tables and EXEC, which SQL
                // Server forbids inside a function.
                ExecList(fn.StatementList.Statements, scope);
                return Coerce(TypeName(rt.DataType), scope.ReturnValue ?? DBNull.Value);
            }
            finally { EndScope(scope); }
        }

        /// <summary>Runs a multi-statement table-valued function; its table lives until the statement ends.
        /// Given <paramref name="table"/> (made by <see cref="FunctionTable"/>), the rows go there, replacing what it held.</summary>
        internal string RunTableFunction(FunctionStatementBody fn, object[] values, string table = null)
        {
            var rt = (TableValuedFunctionReturnType)fn.ReturnType;
            var scope = new Scope(true);
            Bind(fn, values.Select(v => new ProcArg { Value = v }).ToList(), scope, fn.Name.BaseIdentifier.Value);
            if (table == null) table = FunctionTable(fn);
            else Raw("DELETE FROM " + Translator.Q(table));
            scope.DeclareTable(rt.DeclareTableVariableBody.VariableName.Value, table);
            scope.Owned.Remove(table);
            try { ExecList(fn.StatementList.Statements, scope); }
            finally { EndScope(scope); }
            return table;
        }

        /// <summary>A table for the rows of a table-valued function, dropped when the statement ends.</summary>
        internal string FunctionTable(FunctionStatementBody fn)
        {
            var scope = new Scope(true);
            DeclareTable(((TableValuedFunctionReturnType)fn.ReturnType).DeclareTableVariableBody, scope);
            string table = scope.Owned.Single();
            scope.Owned.Clear();
            statementCleanup.Add(table);
            return table;
        }

        /// <summary>Runs a multi-statement table-valued function for one row of a query (its arguments read that row's columns)
        /// into <paramref name="table"/>, made before the statement started (SQLite allows no new tables while it runs):
        /// its rows as a JSON array of objects, which the statement reads with json_each.</summary>
        internal string TableFunctionRows(string name, string table, object[] values)
        {
            var fn = GetFunction(name);
            RunTableFunction(fn, values, table);
            string cols = string.Join(", ", ((TableValuedFunctionReturnType)fn.ReturnType).DeclareTableVariableBody.Definition.ColumnDefinitions
                .Select(c => Translator.Lit(c.ColumnIdentifier.Value) + ", " + Translator.Q(c.ColumnIdentifier.Value)));
            using (var c = Command("SELECT json_group_array(json_object(" + cols + ")) FROM " + Translator.Q(table), null))
                return (string)c.ExecuteScalar();
        }
    }

    internal sealed class ProcArg
    {
        internal string Name;
        internal object Value = DBNull.Value;
        internal bool Output;
        internal bool UseDefault;
        internal Variable Target;
    }
}
