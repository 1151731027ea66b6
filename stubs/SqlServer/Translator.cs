// Stand-in for Microsoft SQL Server: turns plain T-SQL statements (ScriptDom syntax trees) into SQLite SQL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    /// <summary>
    /// Translates one T-SQL statement to SQLite SQL. Variables become bound parameters holding their current values;
    /// T-SQL functions become SQLite built-ins or the functions of <see cref="TsqlFunctions"/>.
    /// </summary>
    internal sealed class Translator
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        const string Now = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";

        readonly Session session;
        readonly Scope scope;
        internal readonly List<KeyValuePair<string, object>> Params = new List<KeyValuePair<string, object>>();
        /// <summary>Inline table-valued function parameters: variable name to the SQL of the argument.</summary>
        Dictionary<string, KeyValuePair<string, string>> substitutions;
        /// <summary>The T-SQL types of the outermost select list (null where unknown).</summary>
        internal List<string> SelectTypes;
        /// <summary>Tables in scope for column type lookups: alias to table name, innermost query last.</summary>
        readonly List<List<KeyValuePair<string, string>>> froms = new List<List<KeyValuePair<string, string>>>();
        int queryDepth;
        /// <summary>While translating SET @v = ... of an UPDATE: the columns assigned before it (name to new value SQL) and the target's alias.</summary>
        Dictionary<string, string> newValues;
        string newValuesAlias;
        /// <summary>OUTER APPLY (query) alias of the queries in scope: alias to its query, read column by column as correlated subqueries.</summary>
        Dictionary<string, QueryExpression> applies = new Dictionary<string, QueryExpression>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Column types of the derived tables in scope, under the name their alias maps to in <see cref="froms"/>.</summary>
        readonly Dictionary<string, Dictionary<string, string>> derivedColumns = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>Names and types of the select list of the query last translated (the first arm of a UNION).</summary>
        List<KeyValuePair<string, string>> lastColumns;

        internal Translator(Session session, Scope scope)
        {
            this.session = session;
            this.scope = scope;
        }

        internal static string Q(string id) => "\"" + id.Replace("\"", "\"\"") + "\"";

        internal static string Lit(string s) => "'" + s.Replace("'", "''") + "'";

        internal string Param(object value)
        {
            string name = "@__p" + Params.Count.ToString(Inv);
            Params.Add(new KeyValuePair<string, object>(name, TsqlValues.ToStore(value)));
            return name;
        }

        Exception NotSupported(TSqlFragment f) => new StandInException("The SQL Server stand-in does not support '" + f.GetType().Name + "' (line " + f.StartLine + ").");

        // ------------------------------------------------------------ names

        /// <summary>SQLite name of a table (schema and database prefixes dropped; #temp kept as its name).</summary>
        internal string TableName(SchemaObjectName n) => n.BaseIdentifier.Value;

        string TableVar(string name)
        {
            string t = scope.TableVariable(name);
            if (t == null) throw new StandInException("Must declare the table variable \"" + name + "\".");
            return t;
        }

        // ------------------------------------------------------------ statements

        internal string Select(SelectStatement s)
        {
            return Ctes(s.WithCtesAndXmlNamespaces) + Query(s.QueryExpression, true);
        }

        string Ctes(WithCtesAndXmlNamespaces w)
        {
            if (w == null || w.CommonTableExpressions.Count == 0) return "";
            var parts = new List<string>();
            foreach (var c in w.CommonTableExpressions)
            {
                string cols = c.Columns.Count > 0 ? "(" + string.Join(",", c.Columns.Select(x => Q(x.Value))) + ")" : "";
                parts.Add(Q(c.ExpressionName.Value) + cols + " AS (" + Query(c.QueryExpression, false) + ")");
            }
            return "WITH RECURSIVE " + string.Join(", ", parts) + " ";
        }

        internal string Query(QueryExpression q, bool outermost)
        {
            queryDepth++;
            try
            {
                if (q is QuerySpecification qs) return QuerySpec(qs, outermost && queryDepth == 1);
                if (q is QueryParenthesisExpression qp)
                {
                    string inner = Query(qp.QueryExpression, outermost);
                    return qp.OrderByClause == null ? inner : "SELECT * FROM (" + inner + ")" + OrderBy(qp.OrderByClause) + Offset(qp.OffsetClause);
                }
                if (q is BinaryQueryExpression b)
                {
                    string op = b.BinaryQueryExpressionType == BinaryQueryExpressionType.Union ? "UNION" : b.BinaryQueryExpressionType == BinaryQueryExpressionType.Except ? "EXCEPT" : "INTERSECT";
                    if (b.All) op += " ALL";
                    string first = Arm(b.FirstQueryExpression, outermost);
                    var firstColumns = lastColumns;
                    string r = first + " " + op + " " + Arm(b.SecondQueryExpression, false) + OrderBy(b.OrderByClause) + Offset(b.OffsetClause);
                    lastColumns = firstColumns;
                    return r;
                }
                throw NotSupported(q);
            }
            finally { queryDepth--; }
        }

        string Arm(QueryExpression q, bool outermost)
        {
            string s = Query(q, outermost);
            bool plain = q is QuerySpecification qs && qs.OrderByClause == null && qs.TopRowFilter == null || q is BinaryQueryExpression;
            return plain ? s : "SELECT * FROM (" + s + ")";
        }

        string QuerySpec(QuerySpecification q, bool outermost)
        {
            var ctx = new List<KeyValuePair<string, string>>();
            froms.Add(ctx);
            var savedApplies = applies;
            applies = new Dictionary<string, QueryExpression>(applies, StringComparer.OrdinalIgnoreCase);
            try
            {
                var sb = new StringBuilder("SELECT ");
                string from = "";
                if (q.FromClause != null) from = " FROM " + string.Join(", ", q.FromClause.TableReferences.Select(t => TableRef(t, ctx)));
                if (q.UniqueRowFilter == UniqueRowFilter.Distinct) sb.Append("DISTINCT ");
                if (outermost) SelectTypes = q.SelectElements.Any(x => x is SelectStarExpression) ? null : new List<string>();
                outermost = outermost && SelectTypes != null;
                var elems = new List<string>();
                var columns = new List<KeyValuePair<string, string>>();
                foreach (var e in q.SelectElements)
                {
                    string type;
                    elems.Add(SelectElement(e, out type));
                    if (outermost) SelectTypes.Add(type);
                    var sc = e as SelectScalarExpression;
                    string name = sc?.ColumnName?.Value ?? (sc?.Expression as ColumnReferenceExpression)?.MultiPartIdentifier?.Identifiers.Last().Value;
                    columns.Add(new KeyValuePair<string, string>(name, type));
                }
                bool xml = q.ForClause is XmlForClause xf && xf.Options.Count == 1 && xf.Options[0].OptionKind == XmlForClauseOptions.Auto;
                if (xml) elems = new List<string> { XmlAutoElement(q, elems, ctx) + " AS x" };
                else if (q.ForClause != null) throw NotSupported(q.ForClause);
                sb.Append(string.Join(", ", elems));
                sb.Append(from);
                if (q.WhereClause != null) sb.Append(" WHERE ").Append(Bool(q.WhereClause.SearchCondition));
                if (q.GroupByClause != null)
                    sb.Append(" GROUP BY ").Append(string.Join(", ", q.GroupByClause.GroupingSpecifications.Select(g =>
                        g is ExpressionGroupingSpecification eg ? Expr(eg.Expression) : throw NotSupported(g))));
                if (q.HavingClause != null) sb.Append(" HAVING ").Append(Bool(q.HavingClause.SearchCondition));
                sb.Append(OrderBy(q.OrderByClause));
                // TOP n PERCENT adds no LIMIT in this stub, so every row comes back, unlike SQL
                // Server, which returns only that percentage of the rows. TOP ... WITH TIES is
                // ignored here too, whereas SQL Server also returns the rows that tie with the
                // last one.
                if (q.TopRowFilter != null && !q.TopRowFilter.Percent) sb.Append(" LIMIT ").Append(Expr(q.TopRowFilter.Expression));
                else sb.Append(Offset(q.OffsetClause));
                lastColumns = columns;
                return xml ? "SELECT group_concat(x, '') FROM (" + sb + ")" : sb.ToString();
            }
            finally
            {
                froms.RemoveAt(froms.Count - 1);
                applies = savedApplies;
            }
        }

        /// <summary>FOR XML AUTO of the columns of one table: per row an element named by the table's alias, the columns as attributes (NULL ones left out).</summary>
        string XmlAutoElement(QuerySpecification q, List<string> elems, List<KeyValuePair<string, string>> ctx)
        {
            string element = null;
            var attrs = new StringBuilder();
            for (int i = 0; i < q.SelectElements.Count; i++)
            {
                var sc = q.SelectElements[i] as SelectScalarExpression;
                var ids = (sc?.Expression as ColumnReferenceExpression)?.MultiPartIdentifier?.Identifiers;
                if (ids == null) throw NotSupported(q.SelectElements[i]);
                string col = ids.Last().Value, table = null;
                foreach (var kv in ctx)
                    if (ids.Count > 1 ? string.Equals(kv.Key, ids[ids.Count - 2].Value, StringComparison.OrdinalIgnoreCase)
                        : kv.Value != null && (derivedColumns.ContainsKey(kv.Value) ? derivedColumns[kv.Value].ContainsKey(col) : session.ColumnType(kv.Value, col) != null))
                    { table = kv.Key; break; }
                if (table == null || element != null && !string.Equals(element, table, StringComparison.OrdinalIgnoreCase)) throw NotSupported(q.ForClause);   // nested elements: not needed
                element = table;
                string value = elems[i].Substring(0, elems[i].LastIndexOf(" AS ", StringComparison.Ordinal));
                attrs.Append(" || coalesce(' " + (sc.ColumnName?.Value ?? col) + "=\"' || tsql_xmlattr(" + value + ") || '\"', '')");
            }
            return "'<" + element + "'" + attrs + " || '/>'";
        }

        string Offset(OffsetClause o)
        {
            if (o == null) return "";
            return " LIMIT " + (o.FetchExpression != null ? Expr(o.FetchExpression) : "-1") + " OFFSET " + Expr(o.OffsetExpression);
        }

        string OrderBy(OrderByClause o)
        {
            if (o == null) return "";
            return " ORDER BY " + string.Join(", ", o.OrderByElements.Select(e => Expr(e.Expression) + (e.SortOrder == SortOrder.Descending ? " DESC" : "")));
        }

        string SelectElement(SelectElement e, out string type)
        {
            type = null;
            if (e is SelectStarExpression star)
                return star.Qualifier == null ? "*" : Q(star.Qualifier.Identifiers.Last().Value) + ".*";
            if (e is SelectScalarExpression sc)
            {
                string x = Expr(sc.Expression, out type);
                if (sc.ColumnName != null) return x + " AS " + Q(sc.ColumnName.Value);
                if (sc.Expression is ColumnReferenceExpression cr && cr.MultiPartIdentifier != null)
                    return x + " AS " + Q(cr.MultiPartIdentifier.Identifiers.Last().Value);
                if (sc.Expression is VariableReference || sc.Expression is GlobalVariableExpression || sc.Expression is FunctionCall || sc.Expression is Literal)
                    return x + " AS " + Q("");
                return x;
            }
            if (e is SelectSetVariable sv) return Expr(sv.Expression, out type);
            throw NotSupported(e);
        }

        string TableRef(TableReference t, List<KeyValuePair<string, string>> ctx)
        {
            switch (t)
            {
                case NamedTableReference n:
                    {
                        string name = TableName(n.SchemaObject);
                        string cte = name;
                        ctx.Add(new KeyValuePair<string, string>(n.Alias?.Value ?? name, name));
                        return Q(cte) + (n.Alias != null ? " AS " + Q(n.Alias.Value) : "");
                    }
                case VariableTableReference v:
                    {
                        string name = TableVar(v.Variable.Name);
                        string alias = v.Alias?.Value ?? v.Variable.Name;
                        ctx.Add(new KeyValuePair<string, string>(alias, name));
                        return Q(name) + " AS " + Q(alias);
                    }
                case QualifiedJoin j:
                    {
                        string kind;
                        switch (j.QualifiedJoinType)
                        {
                            case QualifiedJoinType.LeftOuter: kind = "LEFT JOIN"; break;
                            case QualifiedJoinType.RightOuter: kind = "RIGHT JOIN"; break;
                            case QualifiedJoinType.FullOuter: kind = "FULL JOIN"; break;
                            default: kind = "JOIN"; break;
                        }
                        string a = TableRef(j.FirstTableReference, ctx), b = TableRef(j.SecondTableReference, ctx);
                        return a + " " + kind + " " + b + " ON " + Bool(j.SearchCondition);
                    }
                case UnqualifiedJoin u when u.UnqualifiedJoinType == UnqualifiedJoinType.OuterApply && u.SecondTableReference is QueryDerivedTable ad && ad.Alias != null:
                    // OUTER APPLY (SELECT TOP 1 ...) b: SQLite has no lateral join; each b.col becomes a correlated subquery (at most one row, as the code uses it)
                    {
                        string first = TableRef(u.FirstTableReference, ctx);
                        applies[ad.Alias.Value] = ad.QueryExpression;
                        return first;
                    }
                case UnqualifiedJoin u:
                    if (u.UnqualifiedJoinType != UnqualifiedJoinType.CrossJoin) throw NotSupported(u);
                    return TableRef(u.FirstTableReference, ctx) + " CROSS JOIN " + TableRef(u.SecondTableReference, ctx);
                case JoinParenthesisTableReference jp:
                    return "(" + TableRef(jp.Join, ctx) + ")";
                case QueryDerivedTable d:
                    {
                        string cols = "";
                        string inner = Query(d.QueryExpression, false);
                        if (d.Columns.Count > 0)
                            inner = "SELECT * FROM (" + inner + ")";
                        if (d.Alias != null)
                        {
                            // the derived table's columns keep the types of its select list (SQL Server types them so)
                            string key = "(derived " + derivedColumns.Count.ToString(Inv) + ")";
                            var types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                            for (int i = 0; lastColumns != null && i < lastColumns.Count; i++)
                            {
                                string name = i < d.Columns.Count ? d.Columns[i].Value : lastColumns[i].Key;
                                if (name != null && !types.ContainsKey(name)) types[name] = lastColumns[i].Value;
                            }
                            derivedColumns[key] = types;
                            ctx.Add(new KeyValuePair<string, string>(d.Alias.Value, key));
                        }
                        return "(" + inner + ")" + cols + (d.Alias != null ? " AS " + Q(d.Alias.Value) : "");
                    }
                case SchemaObjectFunctionTableReference f:
                    {
                        string alias = f.Alias?.Value ?? f.SchemaObject.BaseIdentifier.Value;
                        ctx.Add(new KeyValuePair<string, string>(alias, null));
                        return TableFunction(f.SchemaObject.BaseIdentifier.Value, f.Parameters) + " AS " + Q(alias);
                    }
            }
            throw NotSupported(t);
        }

        /// <summary>A table-valued function in FROM: inline ones become a subquery, multi-statement ones are run now.</summary>
        string TableFunction(string name, IList<ScalarExpression> args)
        {
            var fn = session.GetFunction(name);
            if (fn == null) throw new StandInException("Invalid object name '" + name + "'.");
            if (fn.ReturnType is SelectFunctionReturnType sel)
            {
                var subs = new Dictionary<string, KeyValuePair<string, string>>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < fn.Parameters.Count; i++)
                {
                    string type;
                    string sql = i < args.Count ? Expr(args[i], out type) : fn.Parameters[i].Value != null ? Expr(fn.Parameters[i].Value) : "NULL";
                    subs[fn.Parameters[i].VariableName.Value] = new KeyValuePair<string, string>(sql, Session.TypeName(fn.Parameters[i].DataType));
                }
                var saved = substitutions;
                substitutions = subs;
                try { return "(" + Select(sel.SelectStatement) + ")"; }
                finally { substitutions = saved; }
            }
            if (fn.ReturnType is TableValuedFunctionReturnType rt)
            {
                if (args.Any(ReadsColumns))
                {
                    // f(A.col, ...): run for each row of the query, its rows read back from JSON
                    var cols = rt.DeclareTableVariableBody.Definition.ColumnDefinitions.Select(c => c.ColumnIdentifier.Value);
                    return "(SELECT " + string.Join(", ", cols.Select(c => "json_extract(value, " + Lit("$.\"" + c + "\"") + ") AS " + Q(c)))
                        + " FROM json_each(tsql_tvf(" + Lit(name) + ", " + Lit(session.FunctionTable(fn)) + (args.Count > 0 ? ", " + Args(args) : "") + ")))";
                }
                var values = args.Select(a => session.Evaluate(scope, a)).ToArray();
                return Q(session.RunTableFunction(fn, values));
            }
            throw new StandInException("'" + name + "' is not a table-valued function.");
        }

        sealed class ColumnFinder : TSqlFragmentVisitor
        {
            internal bool Found;
            public override void Visit(ColumnReferenceExpression node) { Found = true; }
        }

        static bool ReadsColumns(ScalarExpression e)
        {
            var v = new ColumnFinder();
            e.Accept(v);
            return v.Found;
        }

        // ------------------------------------------------------------ DML

        internal string Insert(InsertSpecification ins, WithCtesAndXmlNamespaces ctes, out string table)
        {
            table = Target(ins.Target);
            string cols = InsertColumns(ins, table);
            string head = Ctes(ctes) + "INSERT INTO " + Q(table) + cols + " ";
            switch (ins.InsertSource)
            {
                case ValuesInsertSource v:
                    if (v.IsDefaultValues) return head + "DEFAULT VALUES";
                    return head + "VALUES " + string.Join(", ", v.RowValues.Select(r => "(" + string.Join(", ", r.ColumnValues.Select(x => Expr(x))) + ")"));
                case SelectInsertSource s:
                    return head + Query(s.Select, false);
            }
            throw NotSupported(ins.InsertSource);
        }

        /// <summary>The column list of an INSERT; without one, every column but the IDENTITY column.</summary>
        string InsertColumns(InsertSpecification ins, string table)
        {
            var names = ins.Columns.Count > 0 ? ins.Columns.Select(c => c.MultiPartIdentifier.Identifiers.Last().Value).ToList() : session.InsertColumns(table);
            return names != null ? " (" + string.Join(",", names.Select(Q)) + ")" : "";
        }

        internal string InsertHead(InsertSpecification ins, int columnCount, out string table)
        {
            table = Target(ins.Target);
            string cols = InsertColumns(ins, table);
            return "INSERT INTO " + Q(table) + cols + " VALUES (" + string.Join(",", Enumerable.Range(0, columnCount).Select(i => "@__r" + i.ToString(Inv))) + ")";
        }

        internal string Target(TableReference t)
        {
            if (t is NamedTableReference n) return TableName(n.SchemaObject);
            if (t is VariableTableReference v) return TableVar(v.Variable.Name);
            throw NotSupported(t);
        }

        /// <summary>Finds the FROM entry an UPDATE/DELETE target names: returns its alias (or name) and real table.</summary>
        bool FindTarget(TableReference t, string target, out string alias, out string table)
        {
            alias = table = null;
            switch (t)
            {
                case NamedTableReference n:
                    {
                        string name = TableName(n.SchemaObject);
                        string a = n.Alias?.Value ?? name;
                        if (string.Equals(a, target, StringComparison.OrdinalIgnoreCase) || n.Alias != null && string.Equals(name, target, StringComparison.OrdinalIgnoreCase) && false)
                        { alias = a; table = name; return true; }
                        return false;
                    }
                case VariableTableReference v:
                    {
                        string a = v.Alias?.Value ?? v.Variable.Name;
                        if (string.Equals(a, target, StringComparison.OrdinalIgnoreCase) || string.Equals(v.Variable.Name, target, StringComparison.OrdinalIgnoreCase))
                        { alias = a; table = TableVar(v.Variable.Name); return true; }
                        return false;
                    }
                case QualifiedJoin j:
                    return FindTarget(j.FirstTableReference, target, out alias, out table) || FindTarget(j.SecondTableReference, target, out alias, out table);
                case UnqualifiedJoin u:
                    return FindTarget(u.FirstTableReference, target, out alias, out table) || FindTarget(u.SecondTableReference, target, out alias, out table);
                case JoinParenthesisTableReference jp:
                    return FindTarget(jp.Join, target, out alias, out table);
            }
            return false;
        }

        string TargetKey(TableReference t) => t is NamedTableReference n ? TableName(n.SchemaObject) : ((VariableTableReference)t).Variable.Name;

        bool FromTarget(FromClause from, TableReference target, out string alias, out string table)
        {
            alias = table = null;
            string key = TargetKey(target);
            foreach (var t in from.TableReferences)
                if (FindTarget(t, key, out alias, out table)) return true;
            // the target named by its table name while FROM gives it an alias: as in SQL Server, the target is
            // that FROM entry when the table appears there exactly once
            var named = new List<NamedTableReference>();
            foreach (var t in from.TableReferences) CollectNamed(t, named);
            var same = named.Where(n => string.Equals(TableName(n.SchemaObject), key, StringComparison.OrdinalIgnoreCase)).ToList();
            if (target is NamedTableReference && same.Count == 1 && same[0].Alias != null)
            {
                alias = same[0].Alias.Value;
                table = TableName(same[0].SchemaObject);
                return true;
            }
            return false;
        }

        static void CollectNamed(TableReference t, List<NamedTableReference> named)
        {
            switch (t)
            {
                case NamedTableReference n: named.Add(n); break;
                case QualifiedJoin j: CollectNamed(j.FirstTableReference, named); CollectNamed(j.SecondTableReference, named); break;
                case UnqualifiedJoin u: CollectNamed(u.FirstTableReference, named); CollectNamed(u.SecondTableReference, named); break;
                case JoinParenthesisTableReference jp: CollectNamed(jp.Join, named); break;
            }
        }

        /// <summary>
        /// UPDATE; <paramref name="varSelect"/> gets the SELECT of the values that SET @v = ... assigns (null when none), read before the update:
        /// a column assigned earlier in the SET list stands for its new value there, as SQL Server gives it.
        /// Returns null when the SET list only assigns variables.
        /// </summary>
        internal string Update(UpdateSpecification u, WithCtesAndXmlNamespaces ctes, out string table, out string varSelect)
        {
            string alias;
            var sets = u.SetClauses.Select(c => c as AssignmentSetClause ?? throw NotSupported(c)).ToList();
            var cols = sets.Where(s => s.Column != null).ToList();
            varSelect = null;
            if (u.FromClause == null || !FromTarget(u.FromClause, u.Target, out alias, out table))
            {
                table = Target(u.Target);
                var ctx = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(table, table) };
                froms.Add(ctx);
                try
                {
                    string from = "";
                    if (u.FromClause != null)
                    {
                        var fctx = new List<KeyValuePair<string, string>>();
                        from = " FROM " + string.Join(", ", u.FromClause.TableReferences.Select(t => TableRef(t, fctx)));
                        ctx.AddRange(fctx);
                    }
                    string where = u.WhereClause != null ? " WHERE " + Bool(u.WhereClause.SearchCondition) : "";
                    if (sets.Any(s => s.Variable != null)) varSelect = Ctes(ctes) + "SELECT " + VariableValues(sets, table) + " FROM " + Q(table) + (from.Length > 0 ? ", " + from.Substring(6) : "") + where;
                    if (cols.Count == 0) return null;
                    string set = string.Join(", ", cols.Select(s => Q(s.Column.MultiPartIdentifier.Identifiers.Last().Value) + " = " + SetValue(s)));
                    return Ctes(ctes) + "UPDATE " + Q(table) + " SET " + set + from + where;
                }
                finally { froms.RemoveAt(froms.Count - 1); }
            }
            var fc = new List<KeyValuePair<string, string>>();
            froms.Add(fc);
            try
            {
                string src = string.Join(", ", u.FromClause.TableReferences.Select(t => TableRef(t, fc)));
                string where = u.WhereClause != null ? " WHERE " + Bool(u.WhereClause.SearchCondition) : "";
                if (sets.Any(s => s.Variable != null)) varSelect = Ctes(ctes) + "SELECT " + VariableValues(sets, alias) + " FROM " + src + where;
                if (cols.Count == 0) return null;
                var vals = new List<string>();
                for (int i = 0; i < cols.Count; i++) vals.Add(SetValue(cols[i]) + " AS " + Q("__v" + i.ToString(Inv)));
                string inner = "SELECT " + Q(alias) + ".rowid AS " + Q("__rid") + ", " + string.Join(", ", vals) + " FROM " + src + where;
                string set = string.Join(", ", cols.Select((s, i) => Q(s.Column.MultiPartIdentifier.Identifiers.Last().Value) + " = " + Q("__s") + "." + Q("__v" + i.ToString(Inv))));
                return Ctes(ctes) + "UPDATE " + Q(table) + " SET " + set + " FROM (" + inner + ") AS " + Q("__s") + " WHERE " + Q(table) + ".rowid = " + Q("__s") + "." + Q("__rid");
            }
            finally { froms.RemoveAt(froms.Count - 1); }
        }

        /// <summary>The values of the SET list's variable assignments, in order; a column assigned before stands for its new value.</summary>
        string VariableValues(List<AssignmentSetClause> sets, string alias)
        {
            var values = new List<string>();
            var assigned = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var s in sets)
            {
                if (s.Variable != null && s.Column == null)
                {
                    newValues = assigned;
                    newValuesAlias = alias;
                    try { values.Add(Expr(s.NewValue)); }
                    finally { newValues = null; }
                    continue;
                }
                string v = SetValue(s);
                assigned[s.Column.MultiPartIdentifier.Identifiers.Last().Value] = v;
                if (s.Variable != null) values.Add(v);   // SET @v = col = expr
            }
            return string.Join(", ", values);
        }

        string SetValue(AssignmentSetClause s)
        {
            string v = Expr(s.NewValue);
            string col = Q(s.Column.MultiPartIdentifier.Identifiers.Last().Value);
            switch (s.AssignmentKind)
            {
                case AssignmentKind.AddEquals: return "tsql_add(" + col + ", " + v + ")";
                case AssignmentKind.SubtractEquals: return "(" + col + " - " + v + ")";
                case AssignmentKind.MultiplyEquals: return "(" + col + " * " + v + ")";
                case AssignmentKind.DivideEquals: return "(" + col + " / " + v + ")";
            }
            return v;
        }

        internal string Delete(DeleteSpecification d, WithCtesAndXmlNamespaces ctes, out string table)
        {
            string alias;
            if (d.FromClause == null || !FromTarget(d.FromClause, d.Target, out alias, out table))
            {
                table = Target(d.Target);
                var ctx = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(table, table) };
                froms.Add(ctx);
                try
                {
                    if (d.FromClause != null)
                    {
                        // DELETE T FROM T JOIN ...: the target named by table name inside FROM
                        var fctx = new List<KeyValuePair<string, string>>();
                        froms.Add(fctx);
                        try
                        {
                            string src = string.Join(", ", d.FromClause.TableReferences.Select(t => TableRef(t, fctx)));
                            return Ctes(ctes) + "DELETE FROM " + Q(table) + " WHERE rowid IN (SELECT " + Q(table) + ".rowid FROM " + src
                                + (d.WhereClause != null ? " WHERE " + Bool(d.WhereClause.SearchCondition) : "") + ")";
                        }
                        finally { froms.RemoveAt(froms.Count - 1); }
                    }
                    return Ctes(ctes) + "DELETE FROM " + Q(table) + (d.WhereClause != null ? " WHERE " + Bool(d.WhereClause.SearchCondition) : "");
                }
                finally { froms.RemoveAt(froms.Count - 1); }
            }
            var fc = new List<KeyValuePair<string, string>>();
            froms.Add(fc);
            try
            {
                string src = string.Join(", ", d.FromClause.TableReferences.Select(t => TableRef(t, fc)));
                return Ctes(ctes) + "DELETE FROM " + Q(table) + " WHERE rowid IN (SELECT " + Q(alias) + ".rowid FROM " + src
                    + (d.WhereClause != null ? " WHERE " + Bool(d.WhereClause.SearchCondition) : "") + ")";
            }
            finally { froms.RemoveAt(froms.Count - 1); }
        }

        // ------------------------------------------------------------ DDL

        /// <summary>Column definitions of CREATE TABLE / DECLARE @t TABLE / ALTER TABLE ADD, in SQLite form.</summary>
        internal List<string> Columns(TableDefinition def, List<string> dateColumns)
        {
            var parts = new List<string>();
            string identity = def.ColumnDefinitions.FirstOrDefault(c => c.IdentityOptions != null)?.ColumnIdentifier.Value;
            foreach (var c in def.ColumnDefinitions) parts.Add(Column(c, identity, dateColumns));
            if (def.TableConstraints != null)
                foreach (var tc in def.TableConstraints)
                    if (tc is UniqueConstraintDefinition uc)
                    {
                        var cols = uc.Columns.Select(x => x.Column.MultiPartIdentifier.Identifiers.Last().Value).ToList();
                        if (uc.IsPrimaryKey && identity != null && cols.Count == 1 && string.Equals(cols[0], identity, StringComparison.OrdinalIgnoreCase)) continue;
                        parts.Add((uc.IsPrimaryKey && identity == null ? "PRIMARY KEY" : "UNIQUE") + " (" + string.Join(",", cols.Select(Q)) + ")");
                    }
            return parts;
        }

        string Column(ColumnDefinition c, string identity, List<string> dateColumns)
        {
            string name = c.ColumnIdentifier.Value;
            var sb = new StringBuilder(Q(name)).Append(' ');
            if (c.ComputedColumnExpression != null)
                return sb.Append("AS (").Append(Expr(c.ComputedColumnExpression)).Append(")").ToString();
            string type = Session.TypeName(c.DataType);
            // An IDENTITY column becomes an SQLite AUTOINCREMENT primary key in this stub. Its
            // seed and increment are ignored and the numbers follow SQLite's rowid rules, unlike
            // SQL Server, which starts at the seed and steps by the increment. The column is also
            // made the primary key even when none is declared.
            if (c.IdentityOptions != null) return sb.Append("INTEGER PRIMARY KEY AUTOINCREMENT").ToString();
            sb.Append(StoreType(type));
            if (TsqlValues.Kind(type) == 'd' && dateColumns != null) dateColumns.Add(name);
            foreach (var k in c.Constraints)
            {
                if (k is NullableConstraintDefinition nc && !nc.Nullable) sb.Append(" NOT NULL");
                else if (k is UniqueConstraintDefinition uc) sb.Append(uc.IsPrimaryKey && identity == null ? " PRIMARY KEY" : " UNIQUE");
            }
            if (c.DefaultConstraint != null) sb.Append(" DEFAULT (").Append(ConstExpr(c.DefaultConstraint.Expression)).Append(")");
            if (TsqlValues.Kind(type) == 's' && TsqlValues.BaseType(type) != "uniqueidentifier") sb.Append(" COLLATE NOCASE");
            return sb.ToString();
        }

        /// <summary>A default value: no parameters allowed in SQLite DDL, so literals are written inline.</summary>
        string ConstExpr(ScalarExpression e)
        {
            while (e is ParenthesisExpression p) e = p.Expression;
            switch (e)
            {
                case StringLiteral s: return Lit(s.Value);
                case IntegerLiteral i: return i.Value;
                case NumericLiteral n: return n.Value;
                case MoneyLiteral m: return m.Value;
                case NullLiteral _: return "NULL";
                case UnaryExpression u when u.UnaryExpressionType == UnaryExpressionType.Negative: return "-" + ConstExpr(u.Expression);
            }
            int before = Params.Count;
            string x = Expr(e);
            if (Params.Count != before) throw NotSupported(e);
            return x;
        }

        /// <summary>The declared type SQLite keeps (its name tells the reader which .NET type to return).</summary>
        internal static string StoreType(string type)
        {
            string b = TsqlValues.BaseType(type);
            switch (b)
            {
                case "int": case "smallint": case "tinyint": return "INT";
                case "bigint": return "BIGINT";
                case "bit": return "BIT";
                case "decimal": case "numeric": return type.ToUpperInvariant().Replace(" ", "");
                case "money": case "smallmoney": return "MONEY";
                case "float": return "FLOAT";
                case "real": return "REAL";
                case "datetime": case "smalldatetime": case "datetime2": case "date": return "DATETIME";
                case "uniqueidentifier": return "UNIQUEIDENTIFIER";
                case "binary": case "varbinary": case "image": case "timestamp": case "rowversion": return "BLOB";
                case "text": case "ntext": case "xml": return "TEXT";
            }
            return TsqlValues.Kind(type) == 's' ? (b == "nvarchar" || b == "nchar" ? "NVARCHAR" : "VARCHAR") : "TEXT";
        }

        // ------------------------------------------------------------ expressions

        internal string Expr(ScalarExpression e)
        {
            string t;
            return Expr(e, out t);
        }

        internal string Expr(ScalarExpression e, out string type)
        {
            type = null;
            switch (e)
            {
                case IntegerLiteral i: type = "int"; return i.Value;
                case NumericLiteral n: type = "decimal"; return n.Value;
                case RealLiteral r: type = "float"; return r.Value;
                case MoneyLiteral m: type = "money"; return m.Value.TrimStart('$');
                case StringLiteral s: type = s.IsNational ? "nvarchar" : "varchar"; return Lit(s.Value);
                case NullLiteral _: return "NULL";
                case BinaryLiteral bl: type = "varbinary"; return "X'" + bl.Value.Substring(2) + "'";
                // DEFAULT in a VALUES list is written as NULL in this stub, unlike SQL Server,
                // which inserts the column's default value and uses NULL only when the column has
                // no default.
                case DefaultLiteral _: return "NULL";
                case VariableReference v: return Variable(v.Name, out type);
                case GlobalVariableExpression g: return Global(g.Name, out type);
                case ColumnReferenceExpression c: return ColumnRef(c, out type);
                case ParenthesisExpression p: return "(" + Expr(p.Expression, out type) + ")";
                case UnaryExpression u:
                    {
                        string x = Expr(u.Expression, out type);
                        return (u.UnaryExpressionType == UnaryExpressionType.Negative ? "-" : u.UnaryExpressionType == UnaryExpressionType.BitwiseNot ? "~" : "+") + x;
                    }
                case BinaryExpression b: return Binary(b, out type);
                case FunctionCall f: return Function(f, out type);
                case LeftFunctionCall lf: type = "varchar"; return "tsql_left(" + Expr(lf.Parameters[0]) + ", " + Expr(lf.Parameters[1]) + ")";
                case RightFunctionCall rf: type = "varchar"; return "tsql_right(" + Expr(rf.Parameters[0]) + ", " + Expr(rf.Parameters[1]) + ")";
                case CastCall cc:
                    type = Session.TypeName(cc.DataType);
                    return "tsql_convert(" + Lit(type) + ", " + Expr(cc.Parameter) + ", NULL)";
                case TryCastCall tc:
                    type = Session.TypeName(tc.DataType);
                    return "tsql_convert(" + Lit(type) + ", " + Expr(tc.Parameter) + ", NULL)";
                case ConvertCall cv:
                    type = Session.TypeName(cv.DataType);
                    return "tsql_convert(" + Lit(type) + ", " + Expr(cv.Parameter) + ", " + (cv.Style != null ? Expr(cv.Style) : "NULL") + ")";
                case ParameterlessCall pc:
                    if (pc.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp) { type = "datetime"; return Now; }
                    // Every parameterless call other than CURRENT_TIMESTAMP (USER, CURRENT_USER,
                    // SESSION_USER, SYSTEM_USER) gives the fixed text 'dbo' here, unlike SQL
                    // Server, which returns the name of the current user or login.
                    type = "nvarchar"; return "'dbo'";
                case SearchedCaseExpression sc:
                    {
                        var sb = new StringBuilder("CASE");
                        foreach (var w in sc.WhenClauses)
                        {
                            string t;
                            sb.Append(" WHEN ").Append(Bool(w.WhenExpression)).Append(" THEN ").Append(Expr(w.ThenExpression, out t));
                            type = type ?? t;
                        }
                        if (sc.ElseExpression != null) { string t; sb.Append(" ELSE ").Append(Expr(sc.ElseExpression, out t)); type = type ?? t; }
                        return sb.Append(" END").ToString();
                    }
                case SimpleCaseExpression sc2:
                    {
                        var sb = new StringBuilder("CASE ").Append(Expr(sc2.InputExpression));
                        foreach (var w in sc2.WhenClauses)
                        {
                            string t;
                            sb.Append(" WHEN ").Append(Expr(w.WhenExpression)).Append(" THEN ").Append(Expr(w.ThenExpression, out t));
                            type = type ?? t;
                        }
                        if (sc2.ElseExpression != null) { string t; sb.Append(" ELSE ").Append(Expr(sc2.ElseExpression, out t)); type = type ?? t; }
                        return sb.Append(" END").ToString();
                    }
                case CoalesceExpression co:
                    {
                        var parts = new List<string>();
                        foreach (var x in co.Expressions) { string t; parts.Add(Expr(x, out t)); type = type ?? t; }
                        return "coalesce(" + string.Join(", ", parts) + ")";
                    }
                case NullIfExpression ni: return "nullif(" + Expr(ni.FirstExpression, out type) + ", " + Expr(ni.SecondExpression) + ")";
                case IIfCall iif:
                    {
                        string t;
                        string r = "CASE WHEN " + Bool(iif.Predicate) + " THEN " + Expr(iif.ThenExpression, out type) + " ELSE " + Expr(iif.ElseExpression, out t) + " END";
                        type = type ?? t;
                        return r;
                    }
                case ScalarSubquery sq: return "(" + Query(sq.QueryExpression, false) + ")";
            }
            throw NotSupported(e);
        }

        string Variable(string name, out string type)
        {
            KeyValuePair<string, string> sub;
            if (substitutions != null && substitutions.TryGetValue(name, out sub)) { type = sub.Value; return "(" + sub.Key + ")"; }
            var v = scope.Get(name);
            if (v == null) throw new StandInException("Must declare the scalar variable \"" + name + "\".");
            type = v.Type;
            return Param(v.Value);
        }

        string Global(string name, out string type)
        {
            type = "int";
            switch (name.ToUpperInvariant())
            {
                case "@@ROWCOUNT": return Param((long)session.RowCount);
                case "@@IDENTITY": type = "decimal(38,0)"; return Param(session.LastIdentity);
                // @@ERROR is always 0 in this stub, unlike SQL Server, which gives the error
                // number of the statement just run and 0 only when that statement succeeded.
                case "@@ERROR": return "0";
                case "@@TRANCOUNT": return Param((long)session.TranCount);
                // @@FETCH_STATUS is always -1 in this stub, unlike SQL Server, which reports the
                // outcome of the last cursor FETCH, for example 0 when it returned a row.
                case "@@FETCH_STATUS": return "-1";
                // @@SPID is the fixed value 1 here, unlike SQL Server, which returns the session
                // ID of the current connection.
                case "@@SPID": return "1";
            }
            throw new StandInException("The SQL Server stand-in does not support " + name + ".");
        }

        string ColumnRef(ColumnReferenceExpression c, out string type)
        {
            type = null;
            if (c.ColumnType == Microsoft.SqlServer.TransactSql.ScriptDom.ColumnType.Wildcard) return "*";
            var ids = c.MultiPartIdentifier.Identifiers;
            string nv;
            if (newValues != null && (ids.Count == 1 || string.Equals(ids[ids.Count - 2].Value, newValuesAlias, StringComparison.OrdinalIgnoreCase))
                && newValues.TryGetValue(ids.Last().Value, out nv)) return "(" + nv + ")";
            if (ids.Count == 1)
            {
                type = ColumnType(null, ids[0].Value);
                return Q(ids[0].Value);
            }
            string qual = ids[ids.Count - 2].Value, col = ids[ids.Count - 1].Value;
            QueryExpression apply;
            if (applies.TryGetValue(qual, out apply)) return "(SELECT " + Q(col) + " FROM (" + Query(apply, false) + "))";
            type = ColumnType(qual, col);
            return Q(qual) + "." + Q(col);
        }

        /// <summary>Declared T-SQL type of a column of the tables in scope (null when unknown).</summary>
        string ColumnType(string qualifier, string column)
        {
            for (int i = froms.Count - 1; i >= 0; i--)
                foreach (var kv in froms[i])
                {
                    if (kv.Value == null) continue;
                    if (qualifier != null && !string.Equals(kv.Key, qualifier, StringComparison.OrdinalIgnoreCase)) continue;
                    Dictionary<string, string> derived;
                    string t = derivedColumns.TryGetValue(kv.Value, out derived) ? (derived.TryGetValue(column, out t) ? t : null) : session.ColumnType(kv.Value, column);
                    if (t != null || qualifier != null) return t;
                }
            return null;
        }

        string Binary(BinaryExpression b, out string type)
        {
            string ta, tb;
            string x = Expr(b.FirstExpression, out ta), y = Expr(b.SecondExpression, out tb);
            char ka = TsqlValues.Kind(ta), kb = TsqlValues.Kind(tb);
            switch (b.BinaryExpressionType)
            {
                case BinaryExpressionType.Add:
                    if (ka == 's' || kb == 's')
                    {
                        if (ka == 'n' && kb != 's' || kb == 'n' && ka != 's') { type = ka == 'n' ? ta : tb; return "tsql_add(" + x + ", " + y + ")"; }
                        type = ka == 's' ? ta : tb;
                        return "(" + x + " || " + y + ")";
                    }
                    if (ka == 'n' && kb == 'n') { type = Wider(ta, tb); return "(" + x + " + " + y + ")"; }
                    type = ka == 'd' ? ta : kb == 'd' ? tb : ta ?? tb;
                    return "tsql_add(" + x + ", " + y + ")";
                case BinaryExpressionType.Subtract:
                    if (ka == 'n' && kb == 'n') { type = Wider(ta, tb); return "(" + x + " - " + y + ")"; }
                    type = ka == 'd' ? ta : ta ?? tb;
                    return "tsql_sub(" + x + ", " + y + ")";
                case BinaryExpressionType.Multiply: type = Wider(ta, tb); return "(" + x + " * " + y + ")";
                case BinaryExpressionType.Divide: type = Wider(ta, tb); return "(" + x + " / " + y + ")";
                case BinaryExpressionType.Modulo: type = Wider(ta, tb); return "(" + x + " % " + y + ")";
                case BinaryExpressionType.BitwiseAnd: type = ta; return "(" + x + " & " + y + ")";
                case BinaryExpressionType.BitwiseOr: type = ta; return "(" + x + " | " + y + ")";
                case BinaryExpressionType.BitwiseXor: type = ta; return "((" + x + " | " + y + ") - (" + x + " & " + y + "))";
            }
            throw NotSupported(b);
        }

        static string Wider(string a, string b)
        {
            if (a == null || b == null) return a ?? b;
            string[] order = { "bit", "tinyint", "smallint", "int", "bigint", "money", "decimal", "numeric", "float" };
            int ia = Array.IndexOf(order, TsqlValues.BaseType(a)), ib = Array.IndexOf(order, TsqlValues.BaseType(b));
            return ia >= ib ? a : b;
        }

        static string PartName(ScalarExpression e)
        {
            if (e is ColumnReferenceExpression c && c.MultiPartIdentifier.Identifiers.Count == 1) return TsqlValues.Part(c.MultiPartIdentifier.Identifiers[0].Value);
            if (e is IdentifierLiteral il) return TsqlValues.Part(il.Value);
            if (e is StringLiteral s) return TsqlValues.Part(s.Value);
            throw new StandInException("Invalid date part.");
        }

        string Args(IList<ScalarExpression> ps, int from = 0) => string.Join(", ", ps.Skip(from).Select(p => Expr(p)));

        string Function(FunctionCall f, out string type)
        {
            type = null;
            string name = f.FunctionName.Value.ToLowerInvariant();
            var ps = f.Parameters;
            bool schemaCall = f.CallTarget is MultiPartIdentifierCallTarget;
            if (f.OverClause != null)
            {
                string call;
                if (name == "row_number" || name == "rank" || name == "dense_rank") { type = "bigint"; call = name + "()"; }
                else call = (name == "count_big" ? "count" : name) + "(" + (f.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "") + Args(ps) + ")";
                if (name == "count") type = "int";
                var o = f.OverClause;
                var over = new List<string>();
                if (o.Partitions.Count > 0) over.Add("PARTITION BY " + string.Join(", ", o.Partitions.Select(p => Expr(p))));
                if (o.OrderByClause != null) over.Add(OrderBy(o.OrderByClause).Trim());
                return call + " OVER (" + string.Join(" ", over) + ")";
            }
            if (!schemaCall)
                switch (name)
                {
                    case "isnull":
                        {
                            string secondType;
                            string r = "ifnull(" + Expr(ps[0], out type) + ", " + Expr(ps[1], out secondType) + ")";
                            type = type ?? secondType;
                            return r;
                        }
                    case "getdate": case "sysdatetime": case "current_timestamp": type = "datetime"; return Now;
                    case "getutcdate": type = "datetime"; return "strftime('%Y-%m-%d %H:%M:%f','now')";
                    case "dateadd": type = "datetime"; return "tsql_dateadd(" + Lit(PartName(ps[0])) + ", " + Args(ps, 1) + ")";
                    case "datediff": type = "int"; return "tsql_datediff(" + Lit(PartName(ps[0])) + ", " + Args(ps, 1) + ")";
                    case "datepart": type = "int"; return "tsql_datepart(" + Lit(PartName(ps[0])) + ", " + Args(ps, 1) + ")";
                    // DATENAME gives the DATEPART value cast to text in this stub, unlike SQL
                    // Server, which gives the name of the month or weekday for those parts, such
                    // as 'January' rather than '1'.
                    case "datename": type = "nvarchar"; return "CAST(tsql_datepart(" + Lit(PartName(ps[0])) + ", " + Args(ps, 1) + ") AS TEXT)";
                    case "year": case "month": case "day": type = "int"; return "tsql_datepart(" + Lit(name) + ", " + Args(ps) + ")";
                    case "len": type = "int"; return "tsql_len(" + Args(ps) + ")";
                    case "datalength": type = "int"; return "length(CAST(" + Args(ps) + " AS BLOB))";
                    case "charindex": type = "int"; return "tsql_charindex(" + Args(ps) + ")";
                    case "substring": type = "varchar"; return "substr(" + Args(ps) + ")";
                    case "left": case "right": type = "varchar"; return "tsql_" + name + "(" + Args(ps) + ")";
                    // REPLACE maps to SQLite's replace, which matches case-sensitively, unlike SQL
                    // Server under a case-insensitive collation, where REPLACE('ABC','b','x')
                    // gives 'AxC'.
                    case "replace": case "upper": case "lower": case "ltrim": case "rtrim": type = "varchar"; return name + "(" + Args(ps) + ")";
                    case "trim": type = "varchar"; return "trim(" + Args(ps) + ")";
                    case "newid": type = "uniqueidentifier"; return "tsql_newid()";
                    case "abs": case "sign": Expr(ps[0], out type); return name + "(" + Args(ps) + ")";
                    case "floor": case "ceiling": case "round": Expr(ps[0], out type); return "tsql_" + name + "(" + Args(ps) + ")";
                    case "isnumeric": case "isdate": type = "int"; return "tsql_" + name + "(" + Args(ps) + ")";
                    case "str": case "replicate": case "stuff": case "reverse": type = "varchar"; return "tsql_" + name + "(" + Args(ps) + ")";
                    case "space": type = "varchar"; return "tsql_replicate(' ', " + Args(ps) + ")";
                    case "char": case "nchar": type = "varchar"; return "char(" + Args(ps) + ")";
                    case "ascii": case "unicode": type = "int"; return "unicode(" + Args(ps) + ")";
                    // QUOTENAME only wraps its argument in brackets here, unlike SQL Server, which
                    // doubles each ']' inside the name and takes an optional second argument
                    // choosing the quote character.
                    case "quotename": type = "nvarchar"; return "('[' || " + Args(ps) + " || ']')";
                    // IDENT_CURRENT ignores its table argument in this stub and, like
                    // SCOPE_IDENTITY, returns the session's last identity. In SQL Server,
                    // IDENT_CURRENT gives the last identity generated for the named table in any
                    // session, and SCOPE_IDENTITY counts only the current scope.
                    case "scope_identity": case "ident_current": type = "decimal(38,0)"; return Param(session.LastIdentity);
                    case "object_id": type = "int"; return "tsql_object_id(" + Args(ps) + ")";
                    case "object_name": type = "nvarchar"; return "(SELECT name FROM sysobjects WHERE id = " + Args(ps) + ")";
                    // DB_NAME always gives 'main' here, whatever database ID is passed, unlike SQL
                    // Server, which names the current database or the one whose ID is given.
                    case "db_name": type = "nvarchar"; return "'main'";
                    case "count": case "count_big":
                        type = "int";
                        return "count(" + (f.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "") + Args(ps) + ")";
                    case "sum": case "max": case "min": case "avg":
                        {
                            string a = Expr(ps[0], out type);
                            return name + "(" + (f.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "") + a + ")";
                        }
                }
            var fn = session.GetFunction(f.FunctionName.Value);
            if (fn == null) throw new StandInException("'" + f.FunctionName.Value + "' is not a recognized built-in function name.");
            if (fn.ReturnType is ScalarFunctionReturnType sr) type = Session.TypeName(sr.DataType);
            return "tsql_udf(" + Lit(f.FunctionName.Value) + (ps.Count > 0 ? ", " + Args(ps) : "") + ")";
        }

        // ------------------------------------------------------------ predicates

        internal string Bool(BooleanExpression b)
        {
            switch (b)
            {
                case BooleanBinaryExpression bb:
                    return Bool(bb.FirstExpression) + (bb.BinaryExpressionType == BooleanBinaryExpressionType.And ? " AND " : " OR ") + Bool(bb.SecondExpression);
                case BooleanParenthesisExpression bp: return "(" + Bool(bp.Expression) + ")";
                case BooleanNotExpression bn: return "NOT (" + Bool(bn.Expression) + ")";
                case BooleanIsNullExpression isn: return Expr(isn.Expression) + (isn.IsNot ? " IS NOT NULL" : " IS NULL");
                case BooleanComparisonExpression c:
                    {
                        string op;
                        switch (c.ComparisonType)
                        {
                            case BooleanComparisonType.Equals: op = "="; break;
                            case BooleanComparisonType.GreaterThan: op = ">"; break;
                            case BooleanComparisonType.LessThan: op = "<"; break;
                            case BooleanComparisonType.GreaterThanOrEqualTo: case BooleanComparisonType.NotLessThan: op = ">="; break;
                            case BooleanComparisonType.LessThanOrEqualTo: case BooleanComparisonType.NotGreaterThan: op = "<="; break;
                            case BooleanComparisonType.NotEqualToBrackets: case BooleanComparisonType.NotEqualToExclamation: op = "<>"; break;
                            default: throw NotSupported(c);
                        }
                        string ta, tb;
                        string x = Expr(c.FirstExpression, out ta), y = Expr(c.SecondExpression, out tb);
                        DateOperands(ref x, ta, ref y, tb);
                        return x + " " + op + " " + y;
                    }
                case InPredicate ip:
                    {
                        string t;
                        string x = Expr(ip.Expression, out t);
                        string list = ip.Subquery != null ? Query(ip.Subquery.QueryExpression, false)
                            : string.Join(", ", ip.Values.Select(v => { string tv; string s = Expr(v, out tv); if (TsqlValues.Kind(t) == 'd' && TsqlValues.Kind(tv) != 'd') s = "tsql_dt(" + s + ")"; return s; }));
                        return x + (ip.NotDefined ? " NOT IN (" : " IN (") + list + ")";
                    }
                case ExistsPredicate ep: return "EXISTS (" + Query(ep.Subquery.QueryExpression, false) + ")";
                case LikePredicate lp:
                    {
                        string v = Expr(lp.FirstExpression), pattern = Expr(lp.SecondExpression);
                        if (lp.EscapeExpression == null && pattern.Contains("["))   // character classes: SQLite's LIKE has none
                            return (lp.NotDefined ? "NOT " : "") + "tsql_like(" + v + ", " + pattern + ")";
                        return v + (lp.NotDefined ? " NOT LIKE " : " LIKE ") + pattern
                            + (lp.EscapeExpression != null ? " ESCAPE " + Expr(lp.EscapeExpression) : "");
                    }
                case BooleanTernaryExpression bt:
                    {
                        string ta, tb, tc;
                        string x = Expr(bt.FirstExpression, out ta), y = Expr(bt.SecondExpression, out tb), z = Expr(bt.ThirdExpression, out tc);
                        DateOperands(ref x, ta, ref y, tb);
                        DateOperands(ref x, ta, ref z, tc);
                        return x + (bt.TernaryExpressionType == BooleanTernaryExpressionType.NotBetween ? " NOT BETWEEN " : " BETWEEN ") + y + " AND " + z;
                    }
            }
            throw NotSupported(b);
        }

        /// <summary>A date compared with a string: the string is read as a date; a number compared with a string:
        /// the string is read as a number (datepart(yy,D)=@Year with @Year nvarchar), as SQL Server converts them.</summary>
        static void DateOperands(ref string x, string tx, ref string y, string ty)
        {
            char kx = TsqlValues.Kind(tx), ky = TsqlValues.Kind(ty);
            if (kx == 'd' && ky != 'd' && ky != 'n') y = "tsql_dt(" + y + ")";
            else if (ky == 'd' && kx != 'd' && kx != 'n') x = "tsql_dt(" + x + ")";
            else if (kx == 'n' && ky == 's') y = "CAST(" + y + " AS NUMERIC)";
            else if (ky == 'n' && kx == 's') x = "CAST(" + x + " AS NUMERIC)";
        }
    }
}
