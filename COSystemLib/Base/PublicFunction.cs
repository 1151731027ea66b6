/*
 * Turns DataTable rows into JSON in several styles, builds Insert and Update SQL text from
 * Hashtables of column names and values, and encodes or filters text for HTML, JavaScript and SQL.
 * Str2HashTable and Str3HashTable split delimited strings into Hashtables. Those go either to
 * Hashtable2Pl for a ParameterList, or to GetInsertSql and GetUpdateSql, where SqlColumn and
 * SqlValue write each key and value as literal SQL. Conversions lean on PublicFuction's CNullTo*
 * helpers, so DBNull becomes an empty string or zero throughout.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace COSystemLib.Base
{
    /// <summary>
    /// 公共函数：结果转换
    /// </summary>
    public static partial class PublicFunction
    {
        /// <summary>结果转为 JSON：{"Code":..,"Summary":"..","Message":".."}</summary>
        public static string Code2Json(this ReturnCode code)
        {
            // Serialized with Json.NET default settings, so the property names follow ReturnCode's
            // public members.
            return JsonConvert.SerializeObject(code);
        }

        /// <summary>按扩展名判断是否图片文件（jpg、jpeg、gif、png、bmp）</summary>
        public static bool IsImg(string fileName)
        {
            // GetExtension includes the dot, and ToLower makes the check case-insensitive. "a.JPG"
            // counts as an image; null, or a name without an extension, does not.
            string ext = System.IO.Path.GetExtension(fileName ?? string.Empty).ToLower();
            return ext == ".jpg" || ext == ".jpeg" || ext == ".gif" || ext == ".png" || ext == ".bmp";
        }

        /// <summary>结果集中有 NS_Code / NS_Summary 列时，以其首行作为返回结果</summary>
        public static ReturnCode Data2Code(DataTable dt, ref ReturnCode rc)
        {
            // A null rc is replaced by a new ReturnCode, which the caller also receives through
            // ref. Only the first row is read and Message is never changed. Without an NS_Code
            // column, rc comes back untouched.
            if (rc == null) rc = new ReturnCode();
            if (dt != null && dt.Rows.Count > 0 && dt.Columns.Contains("NS_Code"))
            {
                rc.Code = PublicFuction.CNullToInt(dt.Rows[0]["NS_Code"]);
                if (dt.Columns.Contains("NS_Summary"))
                    rc.Summary = PublicFuction.CNullToStr(dt.Rows[0]["NS_Summary"]);
            }
            return rc;
        }

        /// <summary>表转为 JSON 数组：每行一个对象，列名为键</summary>
        public static string Data2Json(DataTable dt)
        {
            if (dt == null) return "[]";
            // Json.NET's DataTable converter writes one object per row with column names as keys
            // and keeps native types; DBNull becomes null.
            return JsonConvert.SerializeObject(dt);
        }

        /// <summary>表转为 JSON 数组，值一律为字符串（空值为空串，日期为 yyyy-MM-dd HH:mm:ss），供页面脚本直接填表单</summary>
        public static string Data3Json(DataTable dt)
        {
            if (dt == null) return "[]";
            System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> rows = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>();
            foreach (DataRow dr in dt.Rows)
            {
                System.Collections.Generic.Dictionary<string, string> row = new System.Collections.Generic.Dictionary<string, string>();
                foreach (DataColumn dc in dt.Columns)
                {
                    object v = dr[dc];
                    // Each value goes through CNullToStr, so numbers become text and DBNull
                    // becomes an empty string. Only DateTime gets the fixed format.
                    row[dc.ColumnName] = v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss") : PublicFuction.CNullToStr(v);
                }
                rows.Add(row);
            }
            return JsonConvert.SerializeObject(rows);
        }

        /// <summary>一行转为 JSON 对象，值一律为字符串（空值为空串，日期为 yyyy-MM-dd HH:mm:ss）</summary>
        public static string Data3Json(DataRow dr)
        {
            System.Collections.Generic.Dictionary<string, string> row = new System.Collections.Generic.Dictionary<string, string>();
            foreach (DataColumn dc in dr.Table.Columns)
            {
                object v = dr[dc];
                row[dc.ColumnName] = v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss") : PublicFuction.CNullToStr(v);
            }
            return JsonConvert.SerializeObject(row);
        }

        /// <summary>一行转为括号包着的脚本对象 ({"列":"值",...})，值按 escape 编码（日期为 yyyy-MM-dd HH:mm:ss），供页面脚本 eval 后 unescape</summary>
        public static string Data3JsonEs(DataRow dr)
        {
            System.Collections.Generic.Dictionary<string, string> row = new System.Collections.Generic.Dictionary<string, string>();
            foreach (DataColumn dc in dr.Table.Columns)
            {
                object v = dr[dc];
                row[dc.ColumnName] = escape(v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss") : PublicFuction.CNullToStr(v));
            }
            // The parentheses make eval read the braces as an object literal rather than as a
            // block.
            return "(" + JsonConvert.SerializeObject(row) + ")";
        }

        /// <summary>多条记录的分隔符（保存串中记录与记录之间）</summary>
        public static readonly char[] ars = { 'ζ' };

        /// <summary>保存串转为 Hashtable：字段名与值以 "\t" 分开，字段与字段以 "㊣" 分开</summary>
        /// <summary>“字段=值|字段=值”形式的字符串转为 Hashtable（值在第一个 = 之后）</summary>
        public static Hashtable Str3HashTable(string s)
        {
            Hashtable ht = new Hashtable();
            if (string.IsNullOrEmpty(s)) return ht;
            // Fields are split on '|', and name from value at the first '='. "a=1|b=x=y|=z|c"
            // gives a="1" and b="x=y". Fields with no name or no '=' are skipped, values keep
            // their spaces, and a repeated name keeps its last value.
            foreach (string field in s.Split('|'))
            {
                int i = field.IndexOf('=');
                if (i <= 0) continue;
                string name = field.Substring(0, i).Trim();
                if (name.Length > 0)
                    ht[name] = field.Substring(i + 1);
            }
            return ht;
        }

        public static Hashtable Str2HashTable(string s)
        {
            Hashtable ht = new Hashtable();
            if (string.IsNullOrEmpty(s)) return ht;
            foreach (string field in s.Split('㊣'))
            {
                // Same rules as Str3HashTable, with '㊣' between fields and a tab between name and
                // value.
                int i = field.IndexOf('\t');
                if (i <= 0) continue;
                string name = field.Substring(0, i).Trim();
                if (name.Length > 0)
                    ht[name] = field.Substring(i + 1);
            }
            return ht;
        }

        /// <summary>Hashtable 转为参数列表：键去掉首尾空白并补上 @，值原样传入</summary>
        public static ParameterList Hashtable2Pl(Hashtable ht)
        {
            ParameterList pl = new ParameterList();
            if (ht == null) return pl;
            foreach (DictionaryEntry e in ht)
                pl.addParameter(e.Key.ToString().Trim(), e.Value);
            return pl;
        }

        /// <summary>Hashtable 转为参数列表，键与值都原样传入</summary>
        public static ParameterList Hashtable2PlNoTrans(Hashtable ht)
        {
            ParameterList pl = new ParameterList();
            if (ht == null) return pl;
            foreach (DictionaryEntry e in ht)
                pl.addParameter(e.Key.ToString(), e.Value);
            return pl;
        }

        private static readonly Regex SqlVariable = new Regex("^@[A-Za-z_][A-Za-z0-9_]*$");

        /// <summary>值转为 SQL 常量：null 为 NULL，GetDate() 与 @变量 原样，数字原样，日期与字符串加引号</summary>
        public static string SqlValue(object v)
        {
            // true gives 1, and 3.5m gives 3.5 (invariant culture, so always '.'). "O'Neil" gives
            // N'O''Neil', " getdate() " gives getdate(), and "@ID" gives @ID, so a batch can use a
            // variable declared earlier. Dates are written to the millisecond.
            if (v == null || v == DBNull.Value) return "NULL";
            if (v is DateTime) return "'" + ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff") + "'";
            if (v is bool) return (bool)v ? "1" : "0";
            if (v is int || v is long || v is short || v is byte || v is decimal || v is double || v is float)
                return Convert.ToString(v, CultureInfo.InvariantCulture);
            string s = v.ToString();
            if (string.Equals(s.Trim(), "GetDate()", StringComparison.OrdinalIgnoreCase) || SqlVariable.IsMatch(s.Trim()))
                return s.Trim();
            return "N'" + s.Replace("'", "''") + "'";
        }

        private static string SqlColumn(object key)
        {
            // Trims, strips a leading '@' and doubles ']' so the name stays one bracketed
            // identifier: "@Name" gives [Name] and "a]b" gives [a]]b].
            return "[" + key.ToString().Trim().TrimStart('@').Replace("]", "]]") + "]";
        }

        /// <summary>Insert 语句，不带变量声明（可多条放在一个批次、块中）</summary>
        public static string GetInsertSql1(Hashtable ht, string table)
        {
            StringBuilder cols = new StringBuilder(), vals = new StringBuilder();
            // Column and value are appended in the same iteration, so they stay paired even though
            // Hashtable order is unspecified. The table name is inserted unchanged.
            foreach (DictionaryEntry e in ht)
            {
                if (cols.Length > 0) { cols.Append(','); vals.Append(','); }
                cols.Append(SqlColumn(e.Key));
                vals.Append(SqlValue(e.Value));
            }
            // The trailing newline lets several statements be joined into one batch.
            return "Insert Into " + table + "(" + cols + ") Values(" + vals + ") \n";
        }

        /// <summary>Insert 语句，新记录的标识放在变量 @ID 中</summary>
        public static string GetInsertSql(Hashtable ht, string table)
        {
            // T-SQL rejects declaring @ID twice in one batch, so a batch holds only one
            // GetInsertSql. Further rows use GetInsertSql1 and may pass "@ID" as a value to refer
            // to the new key. SCOPE_IDENTITY returns the identity from this scope's last insert.
            return "Declare @ID bigint \n" + GetInsertSql1(ht, table) + "Select @ID=SCOPE_IDENTITY() \n";
        }

        /// <summary>Update 的 Set 部分：列=值,列=值</summary>
        public static string HashTable2UpdateSql(Hashtable ht)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DictionaryEntry e in ht)
            {
                if (sb.Length > 0) sb.Append(',');
                sb.Append(SqlColumn(e.Key)).Append('=').Append(SqlValue(e.Value));
            }
            return sb.ToString();
        }

        /// <summary>按 ID 更新一条记录</summary>
        public static string GetUpdateSql(Hashtable ht, string table, long id)
        {
            // For example, id 5 gives the condition "And ID=5".
            return GetUpdateSql(ht, table, "And ID=" + id);
        }

        /// <summary>按条件（以 And 开头）更新</summary>
        public static string GetUpdateSql(Hashtable ht, string table, string where)
        {
            // The where text follows "Where 1=1", so it must start with And or Or. An empty where
            // updates every row.
            return "Update " + table + " Set " + HashTable2UpdateSql(ht) + " Where 1=1 " + where + " \n";
        }

        /// <summary>某列的值以逗号连起来</summary>
        public static string Table2Str(DataTable dt, string column)
        {
            if (dt == null || !dt.Columns.Contains(column)) return string.Empty;
            StringBuilder sb = new StringBuilder();
            foreach (DataRow dr in dt.Rows)
            {
                if (sb.Length > 0) sb.Append(',');
                // DBNull gives an empty entry, so values 1, null, 3 give "1,,3". A missing column
                // or a null table gives an empty string.
                sb.Append(PublicFuction.CNullToStr(dr[column]));
            }
            return sb.ToString();
        }

        /// <summary>空串转为 SQL 的 NULL，其他原样</summary>
        public static string IsNull(string s)
        {
            // Whitespace-only input also gives NULL; any other input is returned untrimmed and
            // unquoted.
            return string.IsNullOrEmpty(s == null ? null : s.Trim()) ? "NULL" : s;
        }

        /// <summary>按 JavaScript 的 unescape 还原：%XX 与 %uXXXX，其余字符原样</summary>
        public static string unescape(string s)
        {
            if (string.IsNullOrEmpty(s) || s.IndexOf('%') < 0) return s ?? string.Empty;
            System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
            int n;
            for (int i = 0; i < s.Length; i++)
            {
                // %uXXXX is tried first and needs four characters after 'u' (i + 5 < length). If
                // those are not hex, the %XX branch is tried. Anything else, such as "%zz" or a
                // trailing "%4", is copied as is. "%41%u0042c" gives "ABc". The loop's own i++
                // skips the last character of each escape.
                if (s[i] == '%' && i + 5 < s.Length && s[i + 1] == 'u'
                    && int.TryParse(s.Substring(i + 2, 4), System.Globalization.NumberStyles.HexNumber, null, out n))
                {
                    sb.Append((char)n);
                    i += 5;
                }
                else if (s[i] == '%' && i + 2 < s.Length
                    && int.TryParse(s.Substring(i + 1, 2), System.Globalization.NumberStyles.HexNumber, null, out n))
                {
                    sb.Append((char)n);
                    i += 2;
                }
                else
                    sb.Append(s[i]);
            }
            return sb.ToString();
        }

        private static readonly System.Text.RegularExpressions.Regex SqlWords = new System.Text.RegularExpressions.Regex(
            @"('|--|;|/\*|\*/|\b(select|insert|update|delete|drop|truncate|exec|execute|union|declare|xp_)\b)",
            System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        /// <summary>参数中没有 SQL 注入的字符与关键字时为 true</summary>
        public static bool IsSqlParam(string s)
        {
            return string.IsNullOrEmpty(s) || !SqlWords.IsMatch(s);
        }

        /// <summary>去掉参数中的 SQL 注入字符与关键字</summary>
        public static string NoSQl(string s)
        {
            // A single Replace pass removes every match, so "a;b'c" gives "abc".
            return string.IsNullOrEmpty(s) ? string.Empty : SqlWords.Replace(s, "");
        }

        /// <summary>去掉 HTML 标签与 &amp;nbsp; 等实体</summary>
        public static string NoHTML(string s)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            // Removes everything from '<' to the next '>', then only the six listed entities.
            // "<b>a</b>&nbsp;b" gives "ab", while "&copy;" stays.
            s = System.Text.RegularExpressions.Regex.Replace(s, @"<[^>]*>", "");
            return System.Text.RegularExpressions.Regex.Replace(s, @"&(nbsp|#160|lt|gt|amp|quot);", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Any '&lt;', '&gt;', double quote or single quote on its own is enough for a match. So
        /// are "javascript:", "vbscript:", an "on...=" handler and "expression(". As a result,
        /// "O'Neil" is rejected.
        /// </summary>
        private static readonly Regex XssPattern = new Regex(@"<\s*/?\s*(script|iframe|object|embed|img|svg|style|link|meta)\b|javascript\s*:|vbscript\s*:|on\w+\s*=|expression\s*\(|[<>""']", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>参数不含跨站脚本字符时返回 true（空值视为合法）</summary>
        public static bool IsNotXsslParam(string str)
        {
            if (string.IsNullOrEmpty(str)) return true;
            return !XssPattern.IsMatch(str);
        }

        /// <summary>按 JavaScript escape 编码：字母数字与 @*_+-./ 不变，其余 %XX 或 %uXXXX</summary>
        public static string escape(string str)
        {
            if (string.IsNullOrEmpty(str)) return str ?? string.Empty;
            StringBuilder sb = new StringBuilder();
            foreach (char c in str)
            {
                // Characters below 256 become two uppercase hex digits and others four, so "a b"
                // gives "a%20b". unescape reverses this exactly, since '%' itself is encoded as
                // %25.
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || "@*_+-./".IndexOf(c) >= 0)
                    sb.Append(c);
                else if (c < 256)
                    sb.Append('%').Append(((int)c).ToString("X2"));
                else
                    sb.Append("%u").Append(((int)c).ToString("X4"));
            }
            return sb.ToString();
        }


        /// <summary>表转为 JSON 数组，日期只取 yyyy-MM-dd，空值为空串（页面表单回填用）</summary>
        public static string Data2JsonNew(DataTable dt)
        {
            if (dt == null) return "[]";
            System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> rows = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
            foreach (DataRow dr in dt.Rows)
            {
                System.Collections.Generic.Dictionary<string, object> row = new System.Collections.Generic.Dictionary<string, object>();
                foreach (DataColumn dc in dt.Columns)
                {
                    object v = dr[dc];
                    // Unlike Data3Json, non-date values keep their native JSON types, so numbers
                    // stay numbers. DBNull becomes an empty string, and dates lose their time.
                    row[dc.ColumnName] = v == null || v == DBNull.Value ? (object)string.Empty : v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd") : v;
                }
                rows.Add(row);
            }
            return JsonConvert.SerializeObject(rows);
        }

        /// <summary>模板中的 {列名} 换成数据行该列的值（HTML 编码，日期为 yyyy-MM-dd）</summary>
        public static string Replace(string template, DataRow dr)
        {
            if (string.IsNullOrEmpty(template) || dr == null) return template;
            foreach (DataColumn dc in dr.Table.Columns)
            {
                object v = dr[dc];
                string s = v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd") : PublicFuction.CNullToStr(v);
                // Placeholders must match column names exactly, including case; a placeholder with
                // no matching column is left in the text. Values are HTML-encoded, so "a<b"
                // becomes "a&lt;b".
                template = template.Replace("{" + dc.ColumnName + "}", System.Web.HttpUtility.HtmlEncode(s));
            }
            return template;
        }

        /// <summary>转为数值（同 PublicFuction.CNullToDec）</summary>
        public static decimal CNullToDec(object o)
        {
            return PublicFuction.CNullToDec(o);
        }


        /// <summary>表中指定列转为 JSON 数组：[{"列":值,...},...]</summary>
        public static string Data3Json(DataTable dt, string[] columns)
        {
            System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> rows = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    System.Collections.Generic.Dictionary<string, object> row = new System.Collections.Generic.Dictionary<string, object>();
                    foreach (string c in columns)
                        row[c] = dt.Columns.Contains(c) && dr[c] != System.DBNull.Value ? dr[c] : null;
                    rows.Add(row);
                }
            }
            return JsonConvert.SerializeObject(rows);
        }

        /// <summary>文本转为 HTML：编码特殊字符，换行转为 &lt;br/&gt;</summary>
        public static string ToHtml(string s)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            // Encoding runs first so the inserted <br/> and &nbsp; are not encoded again. \r\n is
            // replaced before \n, so a Windows line break gives one <br/>, and every space becomes
            // &nbsp;.
            return System.Web.HttpUtility.HtmlEncode(s).Replace("\r\n", "<br/>").Replace("\n", "<br/>").Replace(" ", "&nbsp;");
        }

        /// <summary>转义过的文本还原为 HTML（&amp;lt; 还原为 &lt; 等）</summary>
        public static string StrToHtml(string s)
        {
            return string.IsNullOrEmpty(s) ? string.Empty : System.Web.HttpUtility.HtmlDecode(s);
        }

        /// <summary>一行数据转为 JSON 对象：{"列":值,...}</summary>
        public static string DR2Json(DataRow dr)
        {
            System.Collections.Generic.Dictionary<string, object> row = new System.Collections.Generic.Dictionary<string, object>();
            foreach (DataColumn c in dr.Table.Columns)
                row[c.ColumnName] = dr[c] == System.DBNull.Value ? null : dr[c];
            return JsonConvert.SerializeObject(row);
        }
    }
}
