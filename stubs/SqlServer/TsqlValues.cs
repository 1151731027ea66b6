// Stand-in for Microsoft SQL Server: T-SQL value semantics (types, conversions, date styles) used by the provider.
using System;
using System.Globalization;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>T-SQL value rules over the values SQLite stores (long, double, string, byte[]).</summary>
    internal static class TsqlValues
    {
        internal const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly string[] Months = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
        static readonly string[] ParseFormats =
        {
            "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss.ff", "yyyy-MM-dd HH:mm:ss.f", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm",
            "yyyy-M-d H:m:s.fff", "yyyy-M-d H:m:s", "yyyy-M-d H:m", "yyyy-M-d", "yyyy-MM-dd", "yyyy/M/d H:m:s", "yyyy/M/d H:m", "yyyy/M/d",
            "yyyy.M.d", "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss.fff", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFFK",
            "HH:mm:ss", "HH:mm", "MMM d yyyy h:mmtt", "MMM d yyyy", "yyyy-M", "yyyy年M月d日", "yyyy年M月", "yyyy-MM-dd HH:mm:ss.fffffff",
            // us_english (DATEFORMAT mdy), as DateTime.ToString() writes it
            "M/d/yyyy H:m:s", "M/d/yyyy h:m:s tt", "M/d/yyyy H:m", "M/d/yyyy"
        };

        /// <summary>The class of a T-SQL type name: 's' string, 'n' number, 'd' date, 'b' binary, '?' unknown.</summary>
        internal static char Kind(string type)
        {
            if (string.IsNullOrEmpty(type)) return '?';
            string t = BaseType(type);
            switch (t)
            {
                // A uniqueidentifier target is treated as plain text, so a malformed GUID string
                // converts without error here, while SQL Server raises a conversion error.
                case "char": case "varchar": case "nchar": case "nvarchar": case "text": case "ntext": case "xml": case "sysname": case "uniqueidentifier":
                    return 's';
                case "int": case "bigint": case "smallint": case "tinyint": case "bit": case "decimal": case "numeric": case "money": case "smallmoney": case "float": case "real":
                    return 'n';
                case "datetime": case "smalldatetime": case "date": case "datetime2": case "datetimeoffset": case "time":
                    return 'd';
                case "binary": case "varbinary": case "image": case "timestamp": case "rowversion":
                    return 'b';
            }
            return '?';
        }

        internal static string BaseType(string type)
        {
            if (type == null) return null;
            int p = type.IndexOf('(');
            return (p < 0 ? type : type.Substring(0, p)).Trim().ToLowerInvariant();
        }

        static int? TypeLength(string type)
        {
            int p = type.IndexOf('('), q = type.IndexOf(')');
            if (p < 0 || q < p) return null;
            string inner = type.Substring(p + 1, q - p - 1).Split(',')[0].Trim();
            int n;
            return int.TryParse(inner, out n) ? n : (int?)null;
        }

        static int TypeScale(string type)
        {
            int p = type.IndexOf(','), q = type.IndexOf(')');
            int n;
            if (p > 0 && q > p && int.TryParse(type.Substring(p + 1, q - p - 1).Trim(), out n)) return n;
            string b = BaseType(type);
            return b == "money" || b == "smallmoney" ? 4 : 0;
        }

        internal static bool IsNull(object v) => v == null || v is DBNull;

        internal static string FormatDate(DateTime d) => d.ToString(DateFormat, Inv);

        internal static bool TryParseDate(object v, out DateTime d)
        {
            d = default(DateTime);
            if (IsNull(v)) return false;
            if (v is DateTime dt) { d = dt; return true; }
            if (v is long || v is int || v is double)
            {
                d = new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(v, Inv));
                return true;
            }
            string s = Convert.ToString(v, Inv).Trim();
            if (s.Length == 0) { d = new DateTime(1900, 1, 1); return true; }
            if (s.Length < 4) return false;
            // A fixed list of formats is tried, and SET DATEFORMAT and SET LANGUAGE are ignored,
            // though SQL Server uses them to read ambiguous date strings.
            if (DateTime.TryParseExact(s, ParseFormats, Inv, DateTimeStyles.AllowWhiteSpaces, out d)) return true;
            return false;
        }

        /// <summary>Looks like a stored date ('yyyy-MM-dd...').</summary>
        internal static bool LooksLikeDate(object v)
        {
            string s = v as string;
            return s != null && s.Length >= 10 && s[4] == '-' && s[7] == '-' && char.IsDigit(s[0]) && char.IsDigit(s[5]) && char.IsDigit(s[8]);
        }

        internal static bool TryNumber(object v, out double d)
        {
            d = 0;
            if (IsNull(v)) return false;
            if (v is long l) { d = l; return true; }
            if (v is int i) { d = i; return true; }
            if (v is double x) { d = x; return true; }
            if (v is decimal m) { d = (double)m; return true; }
            if (v is bool b) { d = b ? 1 : 0; return true; }
            string s = Convert.ToString(v, Inv).Trim();
            return s.Length > 0 && double.TryParse(s, NumberStyles.Float, Inv, out d);
        }

        /// <summary>An integral double becomes a long, so SQLite keeps integer arithmetic.</summary>
        internal static object Num(double d)
        {
            if (Math.Abs(d) < 9e15 && d == Math.Floor(d)) return (long)d;
            return d;
        }

        internal static string ToText(object v)
        {
            if (IsNull(v)) return null;
            if (v is double d) return d.ToString("0.##############", Inv);
            if (v is DateTime dt) return FormatDate(dt);
            if (v is byte[] b) return Encoding.UTF8.GetString(b);
            return Convert.ToString(v, Inv);
        }

        /// <summary>Converts a value to a T-SQL type, as CONVERT(type, value, style) does, returning the stored form.</summary>
        internal static object ConvertTo(string type, object v, int? style)
        {
            if (IsNull(v)) return DBNull.Value;
            string bt = BaseType(type);
            switch (Kind(type))
            {
                case 's':
                    {
                        string s;
                        DateTime d;
                        if (style.HasValue && !(v is long) && !(v is double) && TryParseDate(v, out d)) s = FormatDateStyle(d, style.Value);
                        else if (v is DateTime dt) s = FormatDateStyle(dt, 0);
                        else s = ToText(v);
                        int? len = TypeLength(type);
                        if (len == null && type.IndexOf('(') < 0 && bt != "text" && bt != "ntext" && bt != "uniqueidentifier") len = 30;
                        if (len.HasValue && len.Value > 0 && s.Length > len.Value) s = s.Substring(0, len.Value);
                        if ((bt == "char" || bt == "nchar") && len.HasValue && s.Length < len.Value) s = s.PadRight(len.Value);
                        return s;
                    }
                case 'n':
                    {
                        double d;
                        if (v is bool bv) d = bv ? 1 : 0;
                        else if (!TryNumber(v, out d))
                        {
                            DateTime dt;
                            if (TryParseDate(v, out dt)) d = (dt - new DateTime(1900, 1, 1)).TotalDays;
                            else throw new StandInException("Conversion failed when converting the value '" + ToText(v) + "' to data type " + bt + ".");
                        }
                        switch (bt)
                        {
                            // A string such as 'true' or 'false' fails both parses and reaches the
                            // conversion error, while SQL Server converts it to bit 1 or 0.
                            case "bit": return d != 0 ? 1L : 0L;
                            // Integer targets truncate with no range check and accept decimal
                            // strings, so '2.7' gives 2. SQL Server raises an arithmetic overflow
                            // for out-of-range values and a conversion error for a decimal string.
                            case "int": case "bigint": case "smallint": case "tinyint": return (long)Math.Truncate(d);
                            case "float": case "real": return d;
                            // No precision check is made, so a value too large for decimal(p,s) is
                            // kept here, where SQL Server raises an arithmetic overflow.
                            default: return Num(Math.Round(d, TypeScale(type), MidpointRounding.AwayFromZero));
                        }
                    }
                case 'd':
                    {
                        DateTime d;
                        if (style.HasValue && v is string && (style.Value == 103 || style.Value == 3 || style.Value == 104 || style.Value == 105)
                            && DateTime.TryParseExact(((string)v).Trim(), new[] { "d/M/yyyy", "d.M.yyyy", "d-M-yyyy", "d/M/yy" }, Inv, DateTimeStyles.None, out d)) { }
                        else if (!TryParseDate(v, out d))
                            throw new StandInException("Conversion failed when converting date and/or time from character string.");
                        if (bt == "date") d = d.Date;
                        // Seconds are dropped, while SQL Server rounds smalldatetime to the
                        // nearest minute, so 10:00:45 gives 10:01 there but 10:00 here.
                        if (bt == "smalldatetime") d = new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, 0);
                        // Every date kind is stored to milliseconds. SQL Server keeps up to seven
                        // fractional digits for datetime2 and rounds datetime to 1/300-second
                        // steps, and neither happens here.
                        return FormatDate(d);
                    }
                case 'b':
                    // Text becomes UTF-8 bytes. SQL Server gives code-page bytes for varchar and
                    // UTF-16 bytes for nvarchar, so non-ASCII text yields different bytes.
                    return v is byte[] ? v : Encoding.UTF8.GetBytes(ToText(v));
            }
            return v;
        }

        /// <summary>CONVERT(varchar, datetime, style).</summary>
        internal static string FormatDateStyle(DateTime d, int style)
        {
            string mon = Months[d.Month - 1];
            switch (style)
            {
                case 1: return d.ToString("MM/dd/yy", Inv);
                case 101: return d.ToString("MM/dd/yyyy", Inv);
                case 2: return d.ToString("yy.MM.dd", Inv);
                case 102: return d.ToString("yyyy.MM.dd", Inv);
                case 3: return d.ToString("dd/MM/yy", Inv);
                case 103: return d.ToString("dd/MM/yyyy", Inv);
                case 4: return d.ToString("dd.MM.yy", Inv);
                case 104: return d.ToString("dd.MM.yyyy", Inv);
                case 5: return d.ToString("dd-MM-yy", Inv);
                case 105: return d.ToString("dd-MM-yyyy", Inv);
                case 6: return d.ToString("dd ", Inv) + mon + d.ToString(" yy", Inv);
                case 106: return d.ToString("dd ", Inv) + mon + d.ToString(" yyyy", Inv);
                case 7: return mon + d.ToString(" dd, yy", Inv);
                case 107: return mon + d.ToString(" dd, yyyy", Inv);
                case 8: case 24: case 108: return d.ToString("HH:mm:ss", Inv);
                case 10: return d.ToString("MM-dd-yy", Inv);
                case 110: return d.ToString("MM-dd-yyyy", Inv);
                case 11: return d.ToString("yy/MM/dd", Inv);
                case 111: return d.ToString("yyyy/MM/dd", Inv);
                case 12: return d.ToString("yyMMdd", Inv);
                case 112: return d.ToString("yyyyMMdd", Inv);
                case 14: case 114: return d.ToString("HH:mm:ss:fff", Inv);
                case 20: case 120: return d.ToString("yyyy-MM-dd HH:mm:ss", Inv);
                case 21: case 25: case 121: return d.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);
                case 23: return d.ToString("yyyy-MM-dd", Inv);
                case 126: case 127: return d.ToString("yyyy-MM-ddTHH:mm:ss.fff", Inv);
                case 9: case 109: return mon + " " + d.Day.ToString(Inv).PadLeft(2) + d.ToString(" yyyy h:mm:ss:ffftt", Inv);
                // Any style not listed falls to this default format instead of raising the
                // invalid-style error SQL Server gives.
                default: return mon + " " + d.Day.ToString(Inv).PadLeft(2) + " " + d.Year.ToString(Inv) + " " + d.ToString("h:mm", Inv).PadLeft(5) + d.ToString("tt", Inv);
            }
        }

        /// <summary>The value handed to SQLite for a value coming from .NET.</summary>
        internal static object ToStore(object v)
        {
            if (IsNull(v)) return DBNull.Value;
            switch (v)
            {
                case DateTime d: return FormatDate(d);
                case bool b: return b ? 1L : 0L;
                case decimal m: return Num((double)m);
                case Guid g: return g.ToString().ToUpperInvariant();
                case Enum e: return Convert.ToInt64(e, Inv);
                case int i: return (long)i;
                case short s: return (long)s;
                case byte by: return (long)by;
                case float f: return (double)f;
                case char c: return c.ToString();
                case TimeSpan t: return t.ToString();
            }
            return v;
        }

        /// <summary>A stored value as the .NET type of a T-SQL type (for output parameters and typed result columns).</summary>
        internal static object ToClr(string type, object v)
        {
            if (IsNull(v)) return DBNull.Value;
            try
            {
                switch (BaseType(type))
                {
                    case "int": return Convert.ToInt32(v is string ? (object)double.Parse((string)v, Inv) : v, Inv);
                    case "smallint": return Convert.ToInt16(v, Inv);
                    case "tinyint": return Convert.ToByte(v, Inv);
                    case "bigint": return Convert.ToInt64(v is string ? (object)double.Parse((string)v, Inv) : v, Inv);
                    case "bit": return v is string ? ((string)v == "1" || ((string)v).Equals("true", StringComparison.OrdinalIgnoreCase)) : Convert.ToDouble(v, Inv) != 0;
                    case "decimal": case "numeric": case "money": case "smallmoney": return Convert.ToDecimal(v, Inv);
                    case "float": return Convert.ToDouble(v, Inv);
                    case "real": return Convert.ToSingle(v, Inv);
                    case "datetime": case "smalldatetime": case "date": case "datetime2":
                        DateTime d;
                        return TryParseDate(v, out d) ? (object)d : ToText(v);
                    case "uniqueidentifier":
                        Guid g;
                        return Guid.TryParse(ToText(v), out g) ? (object)g : ToText(v);
                    case "binary": case "varbinary": case "image": case "timestamp": return v is byte[] ? v : Encoding.UTF8.GetBytes(ToText(v));
                }
            }
            catch (FormatException) { return v; }
            catch (InvalidCastException) { return v; }
            catch (OverflowException) { return v; }
            if (Kind(type) == 's') return ToText(v);
            return v;
        }

        internal static Type ClrType(string type)
        {
            switch (BaseType(type))
            {
                case "int": return typeof(int);
                case "smallint": return typeof(short);
                case "tinyint": return typeof(byte);
                case "bigint": return typeof(long);
                case "bit": return typeof(bool);
                case "decimal": case "numeric": case "money": case "smallmoney": return typeof(decimal);
                case "float": return typeof(double);
                case "real": return typeof(float);
                case "datetime": case "smalldatetime": case "date": case "datetime2": return typeof(DateTime);
                case "uniqueidentifier": return typeof(Guid);
                case "binary": case "varbinary": case "image": case "timestamp": return typeof(byte[]);
            }
            return Kind(type) == 's' ? typeof(string) : null;
        }

        /// <summary>T-SQL type of a .NET value (for parameters without a DbType).</summary>
        internal static string TypeOf(object v)
        {
            switch (v)
            {
                case int _: case short _: case byte _: return "int";
                case long _: return "bigint";
                case decimal _: return "decimal(38,10)";
                case double _: case float _: return "float";
                case bool _: return "bit";
                case DateTime _: return "datetime";
                case Guid _: return "uniqueidentifier";
                case byte[] _: return "varbinary";
            }
            return "nvarchar(max)";
        }

        // ---- date parts ----
        internal static string Part(string p)
        {
            switch (p.ToLowerInvariant())
            {
                case "year": case "yy": case "yyyy": return "year";
                case "quarter": case "qq": case "q": return "quarter";
                case "month": case "mm": case "m": return "month";
                case "dayofyear": case "dy": case "y": return "dayofyear";
                case "day": case "dd": case "d": return "day";
                case "week": case "wk": case "ww": return "week";
                case "weekday": case "dw": case "w": return "weekday";
                case "hour": case "hh": return "hour";
                case "minute": case "mi": case "n": return "minute";
                case "second": case "ss": case "s": return "second";
                case "millisecond": case "ms": return "millisecond";
            }
            // Dateparts SQL Server also accepts, such as iso_week, microsecond, nanosecond and
            // tzoffset, are not recognized here and raise this error.
            throw new StandInException("'" + p + "' is not a recognized datepart option.");
        }

        internal static DateTime DateAdd(string part, double n, DateTime d)
        {
            int i = (int)Math.Truncate(n);
            switch (Part(part))
            {
                case "year": return d.AddYears(i);
                case "quarter": return d.AddMonths(3 * i);
                case "month": return d.AddMonths(i);
                case "dayofyear": case "day": case "weekday": return d.AddDays(i);
                case "week": return d.AddDays(7 * i);
                case "hour": return d.AddHours(i);
                case "minute": return d.AddMinutes(i);
                case "second": return d.AddSeconds(i);
                default: return d.AddMilliseconds(i);
            }
        }

        internal static long DateDiff(string part, DateTime a, DateTime b)
        {
            switch (Part(part))
            {
                case "year": return b.Year - a.Year;
                case "quarter": return (b.Year - a.Year) * 4 + (b.Month - 1) / 3 - (a.Month - 1) / 3;
                case "month": return (b.Year - a.Year) * 12 + b.Month - a.Month;
                case "dayofyear": case "day": case "weekday": return (long)(b.Date - a.Date).TotalDays;
                case "week": return (long)(b.Date.AddDays(-(int)b.DayOfWeek) - a.Date.AddDays(-(int)a.DayOfWeek)).TotalDays / 7;
                case "hour": return (long)(Trunc(b, TimeSpan.TicksPerHour) - Trunc(a, TimeSpan.TicksPerHour)) / TimeSpan.TicksPerHour;
                case "minute": return (long)(Trunc(b, TimeSpan.TicksPerMinute) - Trunc(a, TimeSpan.TicksPerMinute)) / TimeSpan.TicksPerMinute;
                case "second": return (long)(Trunc(b, TimeSpan.TicksPerSecond) - Trunc(a, TimeSpan.TicksPerSecond)) / TimeSpan.TicksPerSecond;
                default: return (long)(Trunc(b, TimeSpan.TicksPerMillisecond) - Trunc(a, TimeSpan.TicksPerMillisecond)) / TimeSpan.TicksPerMillisecond;
            }
        }

        static long Trunc(DateTime d, long unit) => d.Ticks / unit * unit;

        internal static long DatePart(string part, DateTime d)
        {
            switch (Part(part))
            {
                case "year": return d.Year;
                case "quarter": return (d.Month - 1) / 3 + 1;
                case "month": return d.Month;
                case "dayofyear": return d.DayOfYear;
                case "day": return d.Day;
                case "week": return (d.DayOfYear + (int)new DateTime(d.Year, 1, 1).DayOfWeek - 1) / 7 + 1;
                // Sunday is always 1 here, while SQL Server numbers weekdays from the SET
                // DATEFIRST setting.
                case "weekday": return (int)d.DayOfWeek + 1;
                case "hour": return d.Hour;
                case "minute": return d.Minute;
                case "second": return d.Second;
                default: return d.Millisecond;
            }
        }
    }
}
