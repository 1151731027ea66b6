/*
 * Shared helpers for value conversion, encryption and numbering. The CNullTo* and CStrTo*
 * converters treat null and DBNull as an empty value (0, an empty string or DateTime.MinValue),
 * and numbers pass through CNullToDec, so unparsable text gives zero rather than an exception.
 * Encrypt and Decrypt form a fixed-key TripleDES round trip. ConfirmRoleCode uses the private
 * CodeRule query to read a numbering rule and advance its serial number in the database.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace COSystemLib.Base
{
    /// <summary>
    /// 公共函数：类型转换与加解密
    /// </summary>
    public static partial class PublicFuction
    {
        // 加密密钥与向量（两向加密，同一明文得到同一密文，便于比对密码）
        private static readonly byte[] CryptKey = Encoding.ASCII.GetBytes("COSysLib#2008$Key@Enterp");
        private static readonly byte[] CryptIV = Encoding.ASCII.GetBytes("CO$ysIV8");

        /// <summary>加密，返回 Base64 字符串</summary>
        public static string Encrypt(string text)
        {
            if (text == null) return null;
            using (TripleDES des = TripleDES.Create())
            using (MemoryStream ms = new MemoryStream())
            {
                // The CryptoStream is disposed before ms.ToArray because disposing writes the
                // final padded block; reading any earlier would lose it. Decrypt relies on the
                // same order.
                using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(CryptKey, CryptIV), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text);
                    cs.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>解密 Encrypt 的结果（也可是未解码的网址参数，如 Request.Url.Query 中的）；不是密文时返回空串</summary>
        public static string Decrypt(this string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            // Uri.UnescapeDataString turns %2B, %2F and %3D back into Base64 characters and leaves
            // a literal '+' untouched, so both URL-encoded and raw Base64 decrypt.
            if (text.IndexOf('%') >= 0) text = Uri.UnescapeDataString(text);
            try
            {
                // Text that is not Base64, or does not decrypt with this key, comes back as an
                // empty string, the same as empty input.
                byte[] data = Convert.FromBase64String(text);
                using (TripleDES des = TripleDES.Create())
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(CryptKey, CryptIV), CryptoStreamMode.Write))
                    {
                        cs.Write(data, 0, data.Length);
                    }
                    return Encoding.UTF8.GetString(ms.ToArray());
                }
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }

        public static string CNullToStr(this object o)
        {
            return o == null || o == DBNull.Value ? string.Empty : o.ToString();
        }

        public static int CNullToInt(this object o)
        {
            // The decimal-to-int cast truncates toward zero (3.9 gives 3, -3.9 gives -3) and
            // throws OverflowException outside the int range.
            return (int)CNullToDec(o);
        }

        public static long CNullToInt64(this object o)
        {
            return (long)CNullToDec(o);
        }

        public static decimal CNullToDec(this object o)
        {
            if (o == null || o == DBNull.Value) return 0;
            if (o is bool) return (bool)o ? 1 : 0;
            decimal d;
            // NumberStyles.Any with the invariant culture accepts '.' as the decimal point,
            // thousands commas, signs and exponents. For example, " 1,234.5 " gives 1234.5; any
            // other text gives 0.
            return decimal.TryParse(o.ToString().Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        public static DateTime CNullToDate(this object o)
        {
            // DateTime.MinValue marks "no date". The string-returning overloads test for it and
            // return an empty string.
            if (o == null || o == DBNull.Value) return DateTime.MinValue;
            if (o is DateTime) return (DateTime)o;
            // DateTime.TryParse uses the current culture, so the accepted formats depend on the
            // server's settings.
            return CStrToDate(o.ToString());
        }

        /// <summary>转为指定格式的日期字符串，空值或非日期返回空串</summary>
        public static string CNullToDate(this object o, string format)
        {
            DateTime d = CNullToDate(o);
            return d == DateTime.MinValue ? string.Empty : d.ToString(format);
        }

        /// <summary>日期字符串转为 yyyy-MM-dd，空值或非日期返回空串</summary>
        public static string CNullToDateString(string s)
        {
            return CNullToDate(s, "yyyy-MM-dd");
        }

        /// <summary>日期转为 yyyy-MM-dd HH:mm:ss</summary>
        public static string CDateToStr(this DateTime d)
        {
            return d.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 逗号分隔的编号整理为 SQL 的 IN 列表：1,2,3（去掉引号与空白，只留整数，可放在 IN() 里，也可放在字符串常量里）；
        /// 没有编号时为空串
        /// </summary>
        public static string FormatIN(string s)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
            foreach (string part in s.Split(','))
            {
                long v;
                // Each piece is trimmed, stripped of single quotes and trimmed again, then kept
                // only if it parses as a long. "'1', 2 ,abc,003" gives "1,2,3", so the output
                // holds only digits, signs and commas.
                if (long.TryParse(part.Trim().Trim('\'').Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
                    ids.Add(v.ToString(CultureInfo.InvariantCulture));
            }
            return string.Join(",", ids.ToArray());
        }

        /// <summary>数字编号补零到指定位数</summary>
        public static string GetCodeFormat(int number, int length)
        {
            // PadLeft never truncates: GetCodeFormat(7, 3) gives "007", while GetCodeFormat(12345,
            // 3) gives "12345".
            return number.ToString().PadLeft(length, '0');
        }

        /// <summary>
        /// 按编码规则生成编号。规则存在 System_CodeRule（RoleTypeID 为 roleTypeId，CodeRule 规则），
        /// 其中 {yyyy} {yy} {MM} {dd} {HH} {mm} {ss} 换为当前时间，{0} {1} {2} 换为 arg0..arg2，
        /// {N..}（N 的个数为位数）换为该规则的流水号（SerialNo 保存当前流水号）。没有规则时按时间生成。
        /// </summary>
        public static string ConfirmRoleCode(string roleTypeId, string arg0, string arg1, string arg2)
        {
            string rule = CodeRule(roleTypeId, "", "CodeRule");
            DateTime now = DateTime.Now;
            if (string.IsNullOrEmpty(rule))
                return now.ToString("yyyyMMddHHmmssfff");
            // Replacement is ordinal and case-sensitive, so {MM} (month) and {mm} (minute) stay
            // distinct. Null arguments become empty strings.
            string code = rule.Replace("{yyyy}", now.ToString("yyyy")).Replace("{yy}", now.ToString("yy"))
                .Replace("{MM}", now.ToString("MM")).Replace("{dd}", now.ToString("dd"))
                .Replace("{HH}", now.ToString("HH")).Replace("{mm}", now.ToString("mm")).Replace("{ss}", now.ToString("ss"))
                .Replace("{0}", arg0 ?? string.Empty).Replace("{1}", arg1 ?? string.Empty).Replace("{2}", arg2 ?? string.Empty);
            // Only the first {N...} token found sets the width, and every identical token gets the
            // same number. The serial advances only when such a token exists.
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(code, "\\{(N+)\\}");
            if (m.Success)
            {
                // The update and the select run in one batch through CodeRule, so the number read
                // back is the incremented one. Rule "A{0}-{NNN}" with arg0 "X" and stored SerialNo
                // 6: the update makes it 7 and the code is "AX-007".
                int next = CNullToInt(CodeRule(roleTypeId, "Update System_CodeRule Set SerialNo=IsNull(SerialNo,0)+1 Where RoleTypeID=@RoleTypeID \n", "SerialNo"));
                code = code.Replace(m.Value, GetCodeFormat(next, m.Groups[1].Value.Length));
            }
            return code;
        }

        /// <summary>在当前页面输出提示框</summary>
        public static void PopMsg(string msg)
        {
            System.Web.HttpContext ctx = System.Web.HttpContext.Current;
            if (ctx == null) return;
            // Backslashes are doubled before quotes are escaped, so the backslash added for a
            // quote is not doubled again. CR is dropped and LF becomes \n, keeping the script
            // literal on one line.
            ctx.Response.Write("<script type=\"text/javascript\">alert('" + (msg ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "").Replace("\n", "\\n") + "');</script>");
        }

        public static byte CNullToByte(object o)
        {
            // The cast truncates fractions and throws OverflowException for values outside 0 to
            // 255.
            return (byte)CNullToDec(o);
        }

        /// <summary>日期值转为 yyyy-MM-dd，空值或非日期返回空串</summary>
        public static string CNullToDateString(object o)
        {
            DateTime d = CNullToDate(o);
            return d == DateTime.MinValue ? string.Empty : d.ToString("yyyy-MM-dd");
        }

        public static DateTime CStrToDate(string s)
        {
            DateTime d;
            return DateTime.TryParse(s, out d) ? d : DateTime.MinValue;
        }

        public static int CStrToInt(string s)
        {
            return CNullToInt(s);
        }

        public static decimal CStrToDec(string s)
        {
            return CNullToDec(s);
        }

        /// <summary>转为 SQL 字符串常量的内容（单引号加倍）</summary>
        public static string CStrToSqlStr(this string s)
        {
            // Only quotes are doubled; the caller adds the surrounding quotes.
            return s == null ? string.Empty : s.Replace("'", "''");
        }

        /// <summary>转为可空日期，不是日期时为 null</summary>
        public static DateTime? CStrToNullableDate(string s)
        {
            DateTime d;
            if (string.IsNullOrWhiteSpace(s) || !DateTime.TryParse(s, out d)) return null;
            return d;
        }


        /// <summary>
        /// 取编码规则的三个参数（System_CodeRule 的 Arg0、Arg1、Arg2），以 &amp; 连接，
        /// 供 ConfirmRoleCode 换入规则中的 {0} {1} {2}；没有的参数为空串
        /// </summary>
        public static string GetRoleCode(string roleTypeId)
        {
            // A missing argument leaves an empty slot, such as "a&&c" when Arg1 is empty. Without
            // a rule the result is "&&".
            return CodeRule(roleTypeId, "", "Arg0") + "&" + CodeRule(roleTypeId, "", "Arg1") + "&" + CodeRule(roleTypeId, "", "Arg2");
        }

        /// <summary>编码规则（System_CodeRule）的一列，先执行 before（如流水号加一）；没有规则时为空串</summary>
        private static string CodeRule(string roleTypeId, string before, string column)
        {
            ParameterList pl = new ParameterList();
            // A non-numeric roleTypeId becomes 0 through CNullToInt64.
            pl.addParameter("@RoleTypeID", CNullToInt64(roleTypeId));
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(before + "Select " + column + " From System_CodeRule Where RoleTypeID=@RoleTypeID", pl, dt);
            // Only the first column of the first row is returned, as a string; DBNull gives an
            // empty string.
            return dt.Rows.Count > 0 ? CNullToStr(dt.Rows[0][0]) : string.Empty;
        }


    }
}
