// Stand-in for Microsoft SQL Server: the T-SQL built-in functions the project uses, registered as SQLite functions.
using System;
using System.Globalization;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    internal static class TsqlFunctions
    {
        static bool registered;
        static readonly object Sync = new object();

        internal static void Register()
        {
            lock (Sync)
            {
                if (registered) return;
                foreach (var t in typeof(TsqlFunctions).GetNestedTypes(System.Reflection.BindingFlags.NonPublic))
                    if (typeof(SqliteFunction).IsAssignableFrom(t)) SqliteFunction.RegisterFunction(t);
                registered = true;
            }
        }

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static bool N(object v) => TsqlValues.IsNull(v);
        static string S(object v) => TsqlValues.ToText(v);
        static long L(object v)
        {
            double d;
            if (!TsqlValues.TryNumber(v, out d)) throw new StandInException("Conversion failed when converting the value '" + S(v) + "' to data type int.");
            return (long)Math.Truncate(d);
        }
        static DateTime D(object v)
        {
            DateTime d;
            if (!TsqlValues.TryParseDate(v, out d)) throw new StandInException("Conversion failed when converting date and/or time from character string.");
            return d;
        }

        /// <summary>T-SQL '+': strings concatenate, numbers add, a date plus a number adds days; NULL yields NULL.</summary>
        [SqliteFunction(Name = "tsql_add", Arguments = 2, FuncType = FunctionType.Scalar)]
        sealed class Add : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                object x = a[0], y = a[1];
                if (N(x) || N(y)) return DBNull.Value;
                bool xs = x is string, ys = y is string;
                if (xs && ys) return (string)x + (string)y;
                if (xs && TsqlValues.LooksLikeDate(x)) return TsqlValues.FormatDate(D(x).AddDays(Convert.ToDouble(y, Inv)));
                if (ys && TsqlValues.LooksLikeDate(y)) return TsqlValues.FormatDate(D(y).AddDays(Convert.ToDouble(x, Inv)));
                if (x is byte[] || y is byte[]) return S(x) + S(y);
                if (x is long lx && y is long ly) return lx + ly;
                double dx, dy;
                if (TsqlValues.TryNumber(x, out dx) && TsqlValues.TryNumber(y, out dy)) return x is double || y is double ? (object)(dx + dy) : TsqlValues.Num(dx + dy);
                // When either operand is text that is not a date and is not numeric, this stub
                // joins both as text ('abc' + 1 gives 'abc1'). SQL Server instead converts the
                // text to the number's type and raises a conversion error.
                return S(x) + S(y);
            }
        }

        /// <summary>T-SQL '-': a date minus a number subtracts days.</summary>
        [SqliteFunction(Name = "tsql_sub", Arguments = 2, FuncType = FunctionType.Scalar)]
        sealed class Sub : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                object x = a[0], y = a[1];
                if (N(x) || N(y)) return DBNull.Value;
                if (TsqlValues.LooksLikeDate(x) && !TsqlValues.LooksLikeDate(y)) return TsqlValues.FormatDate(D(x).AddDays(-Convert.ToDouble(y, Inv)));
                if (x is long lx && y is long ly) return lx - ly;
                double dx, dy;
                if (!TsqlValues.TryNumber(x, out dx) || !TsqlValues.TryNumber(y, out dy)) throw new StandInException("Operand data type is invalid for subtract operator.");
                return dx - dy;
            }
        }

        [SqliteFunction(Name = "tsql_convert", Arguments = 3, FuncType = FunctionType.Scalar)]
        sealed class ConvertFn : SqliteFunction
        {
            public override object Invoke(object[] a) => TsqlValues.ConvertTo(S(a[0]), a[1], N(a[2]) ? (int?)null : (int)L(a[2]));
        }

        /// <summary>Normalises a date to the stored form (used by the date triggers and date comparisons).</summary>
        [SqliteFunction(Name = "tsql_dt", Arguments = 1, FuncType = FunctionType.Scalar)]
        sealed class Dt : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                DateTime d;
                if (!(a[0] is string)) return a[0];
                return TsqlValues.TryParseDate(a[0], out d) ? TsqlValues.FormatDate(d) : a[0];
            }
        }

        [SqliteFunction(Name = "tsql_dateadd", Arguments = 3, FuncType = FunctionType.Scalar)]
        sealed class DateAddFn : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (N(a[1]) || N(a[2])) return DBNull.Value;
                return TsqlValues.FormatDate(TsqlValues.DateAdd(S(a[0]), Convert.ToDouble(L(a[1])), D(a[2])));
            }
        }

        [SqliteFunction(Name = "tsql_datediff", Arguments = 3, FuncType = FunctionType.Scalar)]
        sealed class DateDiffFn : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (N(a[1]) || N(a[2])) return DBNull.Value;
                return TsqlValues.DateDiff(S(a[0]), D(a[1]), D(a[2]));
            }
        }

        [SqliteFunction(Name = "tsql_datepart", Arguments = 2, FuncType = FunctionType.Scalar)]
        sealed class DatePartFn : SqliteFunction
        {
            public override object Invoke(object[] a) => N(a[1]) ? (object)DBNull.Value : TsqlValues.DatePart(S(a[0]), D(a[1]));
        }

        [SqliteFunction(Name = "tsql_len", Arguments = 1, FuncType = FunctionType.Scalar)]
        sealed class Len : SqliteFunction
        {
            public override object Invoke(object[] a) => N(a[0]) ? (object)DBNull.Value : (long)S(a[0]).TrimEnd(' ').Length;
        }

        /// <summary>T-SQL LIKE for patterns with character classes ([abc], [a-c], [^a], [[] for a literal '['), which SQLite's LIKE lacks; case-insensitive.</summary>
        [SqliteFunction(Name = "tsql_like", Arguments = 2, FuncType = FunctionType.Scalar)]
        sealed class Like : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (N(a[0]) || N(a[1])) return DBNull.Value;
                string p = S(a[1]);
                var re = new System.Text.StringBuilder("^");
                for (int i = 0; i < p.Length; i++)
                {
                    char c = p[i];
                    int close = c == '[' && i + 2 < p.Length ? p.IndexOf(']', i + 2) : -1;
                    if (c == '%') re.Append(".*");
                    else if (c == '_') re.Append('.');
                    else if (close < 0) re.Append(System.Text.RegularExpressions.Regex.Escape(c.ToString()));
                    else
                    {
                        string cls = p.Substring(i + 1, close - i - 1);
                        re.Append('[');
                        if (cls.StartsWith("^")) { re.Append('^'); cls = cls.Substring(1); }
                        foreach (char ch in cls) re.Append(ch == '-' || ch == '_' || char.IsLetterOrDigit(ch) ? ch.ToString() : "\\" + ch);   // a word character takes no escape
                        re.Append(']');
                        i = close;
                    }
                }
                re.Append('$');
                return System.Text.RegularExpressions.Regex.IsMatch(S(a[0]), re.ToString(),
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline) ? 1L : 0L;
            }
        }

        [SqliteFunction(Name = "tsql_charindex", Arguments = -1, FuncType = FunctionType.Scalar)]
        sealed class CharIndex : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (N(a[0]) || N(a[1])) return DBNull.Value;
                string find = S(a[0]), s = S(a[1]);
                int start = a.Length > 2 && !N(a[2]) ? Math.Max(1, (int)L(a[2])) : 1;
                if (start > s.Length) return 0L;
                // An empty search string gives the start position here, because IndexOf finds the
                // empty string at start - 1 (CHARINDEX('', 'abc') gives 1). SQL Server returns 0
                // for an empty search string.
                return (long)(s.IndexOf(find, start - 1, StringComparison.OrdinalIgnoreCase) + 1);
            }
        }

        [SqliteFunction(Name = "tsql_left", Arguments = 2, FuncType = FunctionType.Scalar)]
        sealed class Left : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (N(a[0]) || N(a[1])) return DBNull.Value;
                string s = S(a[0]);
                int n = (int)L(a[1]);
                if (n < 0) throw new StandInException("Invalid length parameter passed to the left function.");
                return n >= s.Length ? s : s.Substring(0, n);
            }
        }

        [SqliteFunction(Name = "tsql_right", Arguments = 2, FuncType = FunctionType.Scalar)]
        sealed class Right : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (N(a[0]) || N(a[1])) return DBNull.Value;
                string s = S(a[0]);
                int n = (int)L(a[1]);
                if (n < 0) throw new StandInException("Invalid length parameter passed to the right function.");
                return n >= s.Length ? s : s.Substring(s.Length - n);
            }
        }

        [SqliteFunction(Name = "tsql_newid", Arguments = 0, FuncType = FunctionType.Scalar)]
        sealed class NewId : SqliteFunction
        {
            public override object Invoke(object[] a) => Guid.NewGuid().ToString().ToUpperInvariant();
        }

        [SqliteFunction(Name = "tsql_floor", Arguments = 1, FuncType = FunctionType.Scalar)]
        sealed class Floor : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                double d;
                // A value that is not a number gives NULL in this stub. SQL Server raises a
                // conversion error for non-numeric text; only a NULL input gives NULL there.
                return TsqlValues.TryNumber(a[0], out d) ? TsqlValues.Num(Math.Floor(d)) : DBNull.Value;
            }
        }

        [SqliteFunction(Name = "tsql_ceiling", Arguments = 1, FuncType = FunctionType.Scalar)]
        sealed class Ceiling : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                double d;
                // As in tsql_floor, non-numeric input gives NULL here, where SQL Server raises a
                // conversion error.
                return TsqlValues.TryNumber(a[0], out d) ? TsqlValues.Num(Math.Ceiling(d)) : DBNull.Value;
            }
        }

        [SqliteFunction(Name = "tsql_round", Arguments = -1, FuncType = FunctionType.Scalar)]
        sealed class Round : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                double d;
                // As in tsql_floor, non-numeric input gives NULL here, where SQL Server raises a
                // conversion error.
                if (!TsqlValues.TryNumber(a[0], out d)) return DBNull.Value;
                int n = a.Length > 1 && !N(a[1]) ? (int)L(a[1]) : 0;
                bool truncate = a.Length > 2 && !N(a[2]) && L(a[2]) != 0;
                double f = Math.Pow(10, n);
                double r = truncate ? Math.Truncate(d * f) / f : Math.Round(d * f, MidpointRounding.AwayFromZero) / f;
                return a[0] is long ? (object)(long)r : r;
            }
        }

        [SqliteFunction(Name = "tsql_isnumeric", Arguments = 1, FuncType = FunctionType.Scalar)]
        sealed class IsNumeric : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                double d;
                return TsqlValues.TryNumber(a[0], out d) ? 1L : 0L;
            }
        }

        [SqliteFunction(Name = "tsql_isdate", Arguments = 1, FuncType = FunctionType.Scalar)]
        sealed class IsDate : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                DateTime d;
                return a[0] is string s && s.Trim().Length > 0 && TsqlValues.TryParseDate(s, out d) ? 1L : 0L;
            }
        }

        [SqliteFunction(Name = "tsql_str", Arguments = -1, FuncType = FunctionType.Scalar)]
        sealed class Str : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                double d;
                if (!TsqlValues.TryNumber(a[0], out d)) return DBNull.Value;
                int len = a.Length > 1 ? (int)L(a[1]) : 10, dec = a.Length > 2 ? (int)L(a[2]) : 0;
                string s = Math.Round(d, dec, MidpointRounding.AwayFromZero).ToString("F" + dec, Inv);
                return s.Length > len ? new string('*', len) : s.PadLeft(len);
            }
        }

        [SqliteFunction(Name = "tsql_replicate", Arguments = 2, FuncType = FunctionType.Scalar)]
        sealed class Replicate : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (N(a[0]) || N(a[1])) return DBNull.Value;
                var sb = new System.Text.StringBuilder();
                // A zero or negative count leaves the loop body unrun, so the result is an empty
                // string. SQL Server's REPLICATE returns NULL for a negative count.
                for (long i = 0; i < L(a[1]); i++) sb.Append(S(a[0]));
                return sb.ToString();
            }
        }

        [SqliteFunction(Name = "tsql_stuff", Arguments = 4, FuncType = FunctionType.Scalar)]
        sealed class Stuff : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (N(a[0]) || N(a[1]) || N(a[2])) return DBNull.Value;
                string s = S(a[0]);
                int start = (int)L(a[1]), len = (int)L(a[2]);
                if (start < 1 || start > s.Length || len < 0) return DBNull.Value;
                return s.Substring(0, start - 1) + (S(a[3]) ?? "") + (start - 1 + len >= s.Length ? "" : s.Substring(start - 1 + len));
            }
        }

        [SqliteFunction(Name = "tsql_reverse", Arguments = 1, FuncType = FunctionType.Scalar)]
        sealed class Reverse : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (N(a[0])) return DBNull.Value;
                char[] c = S(a[0]).ToCharArray();
                Array.Reverse(c);
                return new string(c);
            }
        }

        /// <summary>A user-defined scalar function, interpreted by the session running the statement.</summary>
        [SqliteFunction(Name = "tsql_udf", Arguments = -1, FuncType = FunctionType.Scalar)]
        sealed class Udf : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                var args = new object[a.Length - 1];
                Array.Copy(a, 1, args, 0, args.Length);
                return TsqlValues.ToStore(Session.Current.CallScalarFunction(S(a[0]), args));
            }
        }

        /// <summary>A multi-statement table-valued function called with columns of the query: its rows as JSON (see <see cref="Session.TableFunctionRows"/>).</summary>
        [SqliteFunction(Name = "tsql_tvf", Arguments = -1, FuncType = FunctionType.Scalar)]
        sealed class TableFunctionRows : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                var args = new object[a.Length - 2];
                Array.Copy(a, 2, args, 0, args.Length);
                return Session.Current.TableFunctionRows(S(a[0]), S(a[1]), args);
            }
        }

        /// <summary>A value as the text of an XML attribute (FOR XML): &amp; &lt; &gt; and the double quote escaped.</summary>
        [SqliteFunction(Name = "tsql_xmlattr", Arguments = 1, FuncType = FunctionType.Scalar)]
        sealed class XmlAttr : SqliteFunction
        {
            public override object Invoke(object[] a) => N(a[0]) ? DBNull.Value
                : (object)S(a[0]).Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }

        [SqliteFunction(Name = "tsql_object_id", Arguments = -1, FuncType = FunctionType.Scalar)]
        sealed class ObjectId : SqliteFunction
        {
            public override object Invoke(object[] a) => N(a[0]) ? DBNull.Value : Session.Current.ObjectId(S(a[0]));
        }
    }
}
